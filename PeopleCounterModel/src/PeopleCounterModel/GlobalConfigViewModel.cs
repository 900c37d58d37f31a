/*
 * Exposes the settings held in the flash tables of the model's current group of virtual units.
 * Getters read from the group's master, and most setters write to every unit in the group. Each
 * setter validates its input, clears the Programmed flags, raises a change notification and
 * records the field as valid in m_validFields. Bad input instead sets the units' Programmed flags,
 * flags the field invalid and throws a translated message. GetUnitSettings loads the tables in the
 * background, ProgramUnits re-runs every setter before writing the units, and PermanentUnits
 * starts the permanent step; each background step is relayed to listeners as percent-progress and
 * pass/fail events.
 */
using System;
using Translations;
using DorlaTia.BlackfinCore;
using IxtaRia;
using Helpers;

namespace PeopleCounterModel
{
    public class GlobalConfigViewModel : ViewModelBase
    {
        //func and public members
        public event GetFlashTableCompleteDelegate GetFlashTableCompleteEvent;
        public event GetFlashTableProgressDelegate GetFlashTableProgressEvent;
        public event ProgramWorkerCompleteDelegate ProgramWorkerCompleteEvent;
        public event ProgramWorkerProgressDelegate ProgramWorkerProgressEvent;
        public event PermanentWorkerCompleteDelegate PermanentWorkerCompleteEvent;
        public event PermanentWorkerProgressDelegate PermanentWorkerProgressEvent;
        /// <summary>
        /// Every complete event passes one flag that is true only when its worker finished without
        /// error, was not cancelled and returned a non-null result; every progress event passes the
        /// worker's percentage unchanged.
        /// </summary>
        public delegate void GetFlashTableCompleteDelegate(bool pass);
        public delegate void GetFlashTableProgressDelegate(int percent);
        public delegate void ProgramWorkerCompleteDelegate(bool pass);
        public delegate void ProgramWorkerProgressDelegate(int percent);
        public delegate void PermanentWorkerCompleteDelegate(bool pass);
        public delegate void PermanentWorkerProgressDelegate(int percent);


        //props
        public string SiteName
        {
            // Each getter in this group falls back to a default when there is no model, group or
            // master, so bindings can read before any unit is loaded.
            get 
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.FlashTable.SiteName;
                }
                return string.Empty; 
            }
            set
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    // Null or empty input is rejected through ThrowValidationException, which
                    // throws, so the name is never written; a non-empty value is copied to every
                    // unit's flash table, not just the master's.
                    if (value != null && value != string.Empty)
                    {
                        foreach (VirtualBlackfin  virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                            virtBlackfin.FlashTable.SiteName = value;
                        NotifyPropertyChanged("SiteName");
                        UpdateProgrammedStatus(INVALID_FIELDS.SITE_NAME);
                    }
                    else ThrowValidationException(INVALID_FIELDS.SITE_NAME, Translations.Resources.Translations.VALIDATION_CC_SITE_NAME);
                }
            }
        }

        public bool TimeZoneSupported
        {
            get
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    string[] buildVersion = Model.CurrentVirtualBlackfinGroup.Master.Build.Split('.');
                    int firstPart = int.Parse(buildVersion[0]);
                    int secondPart = int.Parse(buildVersion[1]);
                    int thirdPart = int.Parse(buildVersion[2]);
                    int fourthPart = int.Parse(buildVersion[3]);

                    if (fourthPart < 378)
                        return false;
                    else
                        return true;
                }
                return false;
            }
        }

        public IxtaRiaZone TimeZone
        {
            get
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    bool daylightSavings;
                    // The stored value encodes both the zone and a daylight-savings flag; the flag
                    // is decoded here but discarded, and DaylightSavings reads it separately.
                    return IxtaRiaZone.FromFlashTable(Model.CurrentVirtualBlackfinGroup.Master.FlashTable.TimeZone, out daylightSavings);
                }
                return null;
            }
            set
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    // The new zone is encoded together with the current DaylightSavings value so
                    // that the flag already stored is kept. Only the master's table is written and
                    // marked not programmed.
                    Model.CurrentVirtualBlackfinGroup.Master.FlashTable.TimeZone = value.ToFlashTable(DaylightSavings);
                    Model.CurrentVirtualBlackfinGroup.Master.FlashTable.Programmed = false;
                    UpdateProgrammedStatus(INVALID_FIELDS.TIME_ZONE);
                    NotifyPropertyChanged("TimeZone");
                }
            }
        }

        public bool DaylightSavings
        {
            get
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    bool daylightSavings;
                    IxtaRiaZone.FromFlashTable(Model.CurrentVirtualBlackfinGroup.Master.FlashTable.TimeZone, out daylightSavings);
                    return daylightSavings;
                }
                // With no master loaded this reports true rather than false.
                return true;
            }
            set
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    // Re-encodes the current zone with the new flag, mirroring the TimeZone
                    // setter, so that changing one never resets the other.
                    Model.CurrentVirtualBlackfinGroup.Master.FlashTable.TimeZone = TimeZone.ToFlashTable(value);
                    Model.CurrentVirtualBlackfinGroup.Master.FlashTable.Programmed = false;
                    UpdateProgrammedStatus(INVALID_FIELDS.TIME_ZONE);
                    NotifyPropertyChanged("DaylightSavings");
                }
            }
        }
        
        public string SiteID
        {
            get 
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.FlashTable.SiteID;
                }
                return string.Empty; 
            }
            set
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    if (value != null && value != string.Empty)
                    {
                        foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                        {
                            // Every unit gets the same ID and is marked not programmed, so
                            // Programmed reads false until a program run sets the flags again.
                            virtBlackfin.FlashTable.SiteID = value;
                            virtBlackfin.FlashTable.Programmed = false;
                        }
                        NotifyPropertyChanged("SiteID");
                        UpdateProgrammedStatus(INVALID_FIELDS.SITE_ID);
                    }
                    else ThrowValidationException(INVALID_FIELDS.SITE_ID, Translations.Resources.Translations.VALIDATION_CC_SITE_ID);
                }
            }
        }

        public string LocaleDescription
        {
            get 
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.FlashTable.LocaleDescription;
                }
                return string.Empty; 
            }
            set
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    if (value != null && value != string.Empty)
                    {
                        foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                        {
                            virtBlackfin.FlashTable.LocaleDescription = value;
                            virtBlackfin.FlashTable.Programmed = false;
                        }
                        NotifyPropertyChanged("LocaleDescription");
                        UpdateProgrammedStatus(INVALID_FIELDS.LOCALE_DESCRIPTION);
                    }
                    else ThrowValidationException(INVALID_FIELDS.LOCALE_DESCRIPTION, Translations.Resources.Translations.VALIDATION_CC_LOCALE);
                }
            }
        }

        /// <summary>
        /// Exposed as a string so free text can be bound; the getter formats the stored unsigned
        /// value.
        /// </summary>
        public string LogInterval
        { 
            get 
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.FlashTable.LogInterval.ToString();
                }
                return ""; 
            }
            set
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    uint logInterval = 0;
                    // ValidateLogInterval decides both whether the text is acceptable and the
                    // numeric value written; when it fails, no unit is changed before the
                    // exception is thrown.
                    if (Model.ValidateLogInterval(value, out logInterval))
                    {
                        foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                        {
                            virtBlackfin.FlashTable.LogInterval = logInterval;
                            virtBlackfin.FlashTable.Programmed = false;
                        }
                        NotifyPropertyChanged("LogInterval");
                        UpdateProgrammedStatus(INVALID_FIELDS.LOG_INTERVAL);
                    }
                    else ThrowValidationException(INVALID_FIELDS.LOG_INTERVAL, Translations.Resources.Translations.VALIDATION_GC_LOGPERIOD);
                }
            }
        }

        public UInt32 UnitTime
        {
            get
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    // Unit time is a property of the virtual unit itself, not of its flash table.
                    return Model.CurrentVirtualBlackfinGroup.Master.UnitTime;
                }
                return 0;
            }
            set
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null &&
                    Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                        virtBlackfin.UnitTime = value;
                    // Only the master's Programmed flag is cleared here, which is enough for the
                    // Programmed property to read false, since one unprogrammed unit makes it
                    // false.
                    Model.CurrentVirtualBlackfinGroup.Master.FlashTable.Programmed = false;
                    NotifyPropertyChanged("UnitTime");
                    UpdateProgrammedStatus(INVALID_FIELDS.UNIT_TIME);
                }
            }
        }

        bool m_dateTimeValid;
        public bool DateTimeValid
        {
            get { return m_dateTimeValid; }
            set
            {
                m_dateTimeValid = value;
                // When the date and time become invalid, UNIT_TIME is flagged and every unit is
                // marked programmed, the same steps ThrowValidationException takes. Until a
                // UnitTime assignment marks the field valid again, AllFieldsValid fails and
                // UpdateProgrammedStatus raises no notifications. The group is not null-checked
                // here.
                if (!m_dateTimeValid)
                {
                    m_validFields[(int)INVALID_FIELDS.UNIT_TIME] = false;

                    foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                        virtBlackfin.FlashTable.Programmed = true;
                    NotifyPropertyChanged("Programmed");
                }
                NotifyPropertyChanged("DateTimeValid");
            }
        }

        /// <summary>
        /// True only when every unit in the group is programmed. An empty group gives true, because
        /// the loop never runs, while a missing model or group gives false. Permanent and Invalid
        /// follow the same rule for their own flags.
        /// </summary>
        public bool Programmed
        {
            get
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null)
                {
                    foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                    {
                        if (!virtBlackfin.FlashTable.Programmed)
                            return false;
                    }
                    return true;
                }
                return false;
            }
        }

        public bool Permanent
        {
            get
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null)
                {
                    foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                    {
                        if (!virtBlackfin.FlashTable.Permanent)
                            return false;
                    }
                    return true;
                }
                return false;
            }
        }

        public bool Invalid
        {
            get
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null)
                {
                    foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                    {
                        if (!virtBlackfin.FlashTable.Invalid)
                            return false;
                    }
                    return true;
                }
                return false;
            }
        }

        //helpers
        GlobalCounterConfigWorkerHelper m_globalCounterConfigWorkerHelper = new GlobalCounterConfigWorkerHelper();

        //fields
        bool[] m_validFields = new bool[(int)INVALID_FIELDS.MAX_ENTRY];

        //ctor
        public GlobalConfigViewModel()
        {
            //wire the global counter config worker helper
            m_globalCounterConfigWorkerHelper.AddCompleteHandler(GlobalCounterConfigWorkerHelper.WorkerType.GET_FLASH_TABLE, GetFlashTableComplete);
            m_globalCounterConfigWorkerHelper.AddProgressHandler(GlobalCounterConfigWorkerHelper.WorkerType.GET_FLASH_TABLE, GetFlashTableProgress);

            // Each worker type has its own complete and progress handler, and each handler only
            // forwards to its public event and refreshes state, so listeners must subscribe to the
            // events, not to the helper.
            m_globalCounterConfigWorkerHelper.AddCompleteHandler(GlobalCounterConfigWorkerHelper.WorkerType.PROGRAM_UNIT, ProgramWorkerComplete);
            m_globalCounterConfigWorkerHelper.AddProgressHandler(GlobalCounterConfigWorkerHelper.WorkerType.PROGRAM_UNIT, ProgramWorkerProgress);

            m_globalCounterConfigWorkerHelper.AddCompleteHandler(GlobalCounterConfigWorkerHelper.WorkerType.PERMANENT_UNIT, PermanentWorkerComplete);
            m_globalCounterConfigWorkerHelper.AddProgressHandler(GlobalCounterConfigWorkerHelper.WorkerType.PERMANENT_UNIT, PermanentWorkerProgress);
        }

        /// <summary>
        /// Must run before the validity tracking works: it is the only place that sets index 0
        /// (NOT_USED) to true. Until then AllFieldsValid is always false and UpdateProgrammedStatus
        /// never raises its notifications.
        /// </summary>
        public void GetUnitSettings()
        {
            if (Model == null)
                throw new Exception("GlobalConfigViewModel GetUnitSettings Model null");

            //start with all fields valid
            for (int i = 0; i < m_validFields.Length; i++)
                m_validFields[i] = true;
            // The group is passed without a null check. The read finishes in
            // GetFlashTableComplete, which then refreshes every binding.
            m_globalCounterConfigWorkerHelper.StartGetFlashTableWorker(Model.CurrentVirtualBlackfinGroup);
        }
        
        /// <summary>
        /// Assigning each property to itself sends the master's current values back through the
        /// setters. This re-validates them, copies the shared values to every unit, clears the
        /// Programmed flags and marks each field valid. The first value that fails makes its setter
        /// throw, so the remaining assignments are skipped.
        /// </summary>
        protected void UpdateAllUnitsInfo()
        {
            DaylightSavings = DaylightSavings;
            LocaleDescription = LocaleDescription;
            LogInterval = LogInterval;
            SiteID = SiteID;
            SiteName = SiteName;
            TimeZone = TimeZone;
            UnitTime = UnitTime;
        }

        public void ProgramUnits()
        {
            if (Model == null)
                throw new Exception("GlobalConfigViewModel ProgramUnits Model null");

            //validation
            UpdateAllUnitsInfo();

            m_globalCounterConfigWorkerHelper.StartProgramWorker(Model.CurrentVirtualBlackfinGroup);
        }

        public void PermanentUnits()
        {
            if (Model == null)
                throw new Exception("GlobalConfigViewModel PermanentUnits Model null");

            // No setters are re-run first, so the units are made permanent with whatever their
            // flash tables hold at this point.
            m_globalCounterConfigWorkerHelper.StartPermanentWorker(Model.CurrentVirtualBlackfinGroup);
        }

        /// <summary>
        /// Counts the units whose flash table is not marked programmed: for a group of four units
        /// where one was edited after programming, this returns 1. The group is not null-checked,
        /// only the model.
        /// </summary>
        public int NumberOfUnitsNotProgrammed()
        {
            int unitsNotProgrammed = 0;

            if (Model == null)
                throw new Exception("GlobalConfigViewModel NumberOfUnitsProgrammed Model null");

            foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
            {                        
                if (!virtBlackfin.FlashTable.Programmed)
                    unitsNotProgrammed++;
            }
            return unitsNotProgrammed;
        }

        /// <summary>
        /// Same counting as NumberOfUnitsNotProgrammed, applied to the Permanent flag.
        /// </summary>
        public int NumberOfUnitsNotPermanented()
        {
            int unitsNotPermanented = 0;

            if (Model == null)
                throw new Exception("GlobalConfigViewModel NumberOfUnitsNotPermanented Model null");

            foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
            {
                if (!virtBlackfin.FlashTable.Permanent)
                    unitsNotPermanented++;
            }
            return unitsNotPermanented;
        }

        /// <summary>
        /// Each value is an index into m_validFields. NOT_USED and MAX_ENTRY are not real fields:
        /// UpdateProgrammedStatus treats both as "mark nothing", and MAX_ENTRY (7) sizes the array,
        /// so a new field must take a value below it and MAX_ENTRY must be raised with it.
        /// </summary>
        private enum INVALID_FIELDS
        {
            NOT_USED = 0,
            SITE_NAME = 1,
            SITE_ID = 2,
            LOCALE_DESCRIPTION = 3,
            LOG_INTERVAL = 4,
            UNIT_TIME = 5,
            TIME_ZONE = 6,
            MAX_ENTRY = 7
        };

        /// <summary>
        /// Checks every slot, index 0 included, so the result depends on GetUnitSettings having set
        /// that slot. Returns false at the first flagged field.
        /// </summary>
        private bool AllFieldsValid()
        {
            foreach (bool validField in m_validFields)
            {
                if (!validField)
                    return false;
            }
            return true;
        }

        private void GetFlashTableComplete(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (GetFlashTableCompleteEvent != null)
                GetFlashTableCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);

            //invoke property changed
            NotifyPropertyChanged(null);
        }

        private void GetFlashTableProgress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (GetFlashTableProgressEvent != null)
                GetFlashTableProgressEvent(e.ProgressPercentage);
        }

        private void ProgramWorkerComplete(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (ProgramWorkerCompleteEvent != null)
                ProgramWorkerCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);

            // NOT_USED marks no field and only re-raises Programmed, Permanent and Invalid when
            // every field is valid, so the UI picks up flags that the program run changed.
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }

        private void ProgramWorkerProgress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (ProgramWorkerProgressEvent != null)
                ProgramWorkerProgressEvent(e.ProgressPercentage);
        }

        private void PermanentWorkerComplete(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (PermanentWorkerCompleteEvent != null)
                PermanentWorkerCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);

            // Same refresh as after programming, so the Permanent state shown follows the worker's
            // result.
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }

        private void PermanentWorkerProgress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (PermanentWorkerProgressEvent != null)
                PermanentWorkerProgressEvent(e.ProgressPercentage);
        }

        /// <summary>
        /// Marks the given field valid, then notifies the three status properties only if no field
        /// is still flagged. For example, after an empty SiteID flagged SITE_ID, a later SiteName
        /// edit marks SITE_NAME valid but raises nothing until a valid SiteID clears SITE_ID.
        /// </summary>
        private void UpdateProgrammedStatus(INVALID_FIELDS validFields)
        {
            switch (validFields)
            {
                case INVALID_FIELDS.NOT_USED:
                    //do not validate this setting
                    break;
                case INVALID_FIELDS.MAX_ENTRY:
                    //do not validate this setting
                    break;
                default:
                    m_validFields[(int)validFields] = true;
                    break;
            }

            // Any other flagged field blocks these notifications, so the status shown stays frozen
            // until every flagged field is corrected.
            if (AllFieldsValid())
            {
                NotifyPropertyChanged("Programmed");
                NotifyPropertyChanged("Permanent");
                NotifyPropertyChanged("Invalid");
            }
        }

        /// <summary>
        /// Sets every unit's Programmed flag, flags the field, refreshes the UI and always ends by
        /// throwing, so callers never return normally.
        /// </summary>
        private void ThrowValidationException(INVALID_FIELDS invalidField, string errorMessage)
        {
            foreach (VirtualBlackfin virtBlackfin in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                virtBlackfin.FlashTable.Programmed = true;

            //invalidate field
            m_validFields[(int)invalidField] = false;

            //update ui
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
            // This explicit notification is what updates the Programmed display, since the call
            // above was suppressed by the flagged field.
            NotifyPropertyChanged("Programmed");

            //throw exception to popup to user
            throw new Exception(errorMessage);
        }
    }
}

/*
 * Presents one people-counting device's flash table settings (height, X and Y position, comms ID,
 * names, site and locale) as string properties for binding, and checks every value written to
 * them. A failed check stores nothing, marks that field invalid in a bool array and throws an
 * exception carrying a translated message. Long device operations run through a worker helper. The
 * constructor wires the helper's completion and progress callbacks, and they are passed on to
 * subscribers through events with explicit add and remove accessors. Some completions start the
 * next worker: programming can save the node list and then the video IDs, making the unit
 * permanent goes on to the video IDs, and defaults part 1 goes on to part 2. Programmed, Permanent
 * and Invalid are announced only while every tracked field is valid.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;

using DorlaTia.BlackfinCore;

namespace PeopleCounterModel
{
    /// <summary>
    /// This is the view model for the counter configuration control. It requires the PeopleCounterModelMain
    /// model which it will use to communicate with the devices.
    /// </summary>
    public class CounterConfigViewModel : ViewModelBase
    {
        #region Private Fields

        // Delegates
        public delegate void GetFlashTableCompleteDelegate(bool pass);
        public delegate void GetFlashTableProgressDelegate(int percent);
        /// <summary>
        /// Each private delegate field holds the subscribers of one public event below. Handlers
        /// invoke a field only when it is non-null, so an operation still runs and chains when
        /// nobody has subscribed.
        /// </summary>
        private GetFlashTableCompleteDelegate m_getFlashTableCompleteEvent;
        private GetFlashTableProgressDelegate m_getFlashTableProgressEvent;

        /// <summary>
        /// On failure the program worker reports pass=false with VALIDATION_RESULT.PASS as the
        /// validation value. Subscribers must test pass before reading validationResult.
        /// </summary>
        public delegate void ProgramWorkerCompleteDelegate(bool pass, PeopleCounterModelMain.VALIDATION_RESULT validationResult);
        public delegate void ProgramWorkerProgressDelegate(int percent);
        private ProgramWorkerCompleteDelegate m_programWorkerCompleteEvent;
        private ProgramWorkerProgressDelegate m_programWorkerProgressEvent;

        /// <summary>
        /// Three paths raise the permanent complete event: a failed permanent write, the end of the
        /// PERM_VIDEO_IDS worker, and nothing else. A successful permanent write is reported only
        /// after the video IDs have been made permanent as well.
        /// </summary>
        public delegate void PermanentWorkerCompleteDelegate(bool pass);
        public delegate void PermanentWorkerProgressDelegate(int percent);
        private PermanentWorkerCompleteDelegate m_permanentWorkerCompleteEvent;
        private PermanentWorkerProgressDelegate m_permanentWorkerProgressEvent;

        /// <summary>
        /// Several chains end by raising the save node list complete event: ProgramWorkerComplete
        /// when the ID is unchanged, SaveNodeListWorkerComplete for a non-master, and
        /// SaveVideoIDsComplete for a master.
        /// </summary>
        public delegate void SaveNodeListWorkerCompleteDelegate(bool pass);
        public delegate void SaveNodeListWorkerProgressDelegate(int percent);
        private SaveNodeListWorkerCompleteDelegate m_saveNodeListWorkerCompleteEvent;
        private SaveNodeListWorkerProgressDelegate m_saveNodeListWorkerProgressEvent;

        public delegate void ResetErrorsAndWarningsWorkerCompleteDelegate(bool pass);
        public delegate void ResetErrorsAndWarningsWorkerProgressDelegate(int percent);
        private ResetErrorsAndWarningsWorkerCompleteDelegate m_resetErrorsAndWarningsWorkerCompleteEvent;
        private ResetErrorsAndWarningsWorkerProgressDelegate m_resetErrorsAndWarningsWorkerProgressEvent;

        /// <summary>
        /// Defaults part 1 and part 2 share one progress delegate, so subscribers see the
        /// percentage run through twice, once for each worker.
        /// </summary>
        public delegate void DefaultsPart1WorkerCompleteDelegate(bool pass);
        public delegate void DefaultsWorkerProgressDelegate(int percent);
        private DefaultsPart1WorkerCompleteDelegate m_defaultsPart1WorkerCompleteEvent;
        private DefaultsWorkerProgressDelegate m_defaultsWorkerProgressEvent;

        public delegate void DefaultsPart2WorkerCompleteDelegate(bool pass);
        private DefaultsPart2WorkerCompleteDelegate m_defaultsPart2WorkerCompleteEvent;

        /// <summary>
        /// Progress from the SAVE_VIDEO_IDS worker arrives here. Its completion is reported through
        /// the save node list complete event.
        /// </summary>
        public delegate void SaveVideoIDsWorkerProgressDelegate(int percent);
        private SaveVideoIDsWorkerProgressDelegate m_saveVideoIDsWorkerProgressEvent;

        public delegate void SaveVideoIDsWorkerCompleteDelegate(bool pass);
        private SaveVideoIDsWorkerCompleteDelegate m_saveVideoIDsWorkerCompleteEvent;
        
        // helpers
        private Helpers.CounterConfigWorkerHelper m_counterConfigWorkerHelper = new Helpers.CounterConfigWorkerHelper();

        // fields
        private bool m_heightWarning;
        /// <summary>
        /// Set only when the ID setter stores a different value, and cleared by GetUnitSettings.
        /// After a successful program it decides whether the group's node list, and for a master
        /// the video IDs, must be written back.
        /// </summary>
        private bool m_idChanged;
        /// <summary>
        /// NOT_USED and MAX_ENTRY are not real fields. NOT_USED asks UpdateProgrammedStatus to
        /// re-check validity without marking anything, and MAX_ENTRY (10) sets the size of the
        /// array.
        /// </summary>
        private enum INVALID_FIELDS { NOT_USED, HEIGHT, X, Y, ID, NAME, DEVICE_ID, SITE_NAME, SITE_ID, LOCALE_DESCRIPTION, MAX_ENTRY };
        /// <summary>
        /// Ten flags, indexed 0 to 9 by INVALID_FIELDS. They start false, so AllFieldsValid returns
        /// false and no Programmed, Permanent or Invalid notification fires until GetUnitSettings
        /// sets them all true.
        /// </summary>
        private bool[] m_validFields = new bool[(int)CounterConfigViewModel.INVALID_FIELDS.MAX_ENTRY];

        #endregion

        #region Constructors

        // constructor
        public CounterConfigViewModel()
        {
            // sets up the events from the threaded helper
            m_counterConfigWorkerHelper.AddCompleteHandler(Helpers.CounterConfigWorkerHelper.WorkerType.GET_FLASH_TABLE, new RunWorkerCompletedEventHandler(GetFlashTableComplete));
            // Each worker type gets one complete handler and one progress handler. The helper uses
            // these to call back into this class when the background work ends.
            m_counterConfigWorkerHelper.AddProgressHandler(Helpers.CounterConfigWorkerHelper.WorkerType.GET_FLASH_TABLE, new ProgressChangedEventHandler(GetFlashTableProgress));
            m_counterConfigWorkerHelper.AddCompleteHandler(Helpers.CounterConfigWorkerHelper.WorkerType.PROGRAM_UNIT, new RunWorkerCompletedEventHandler(ProgramWorkerComplete));
            m_counterConfigWorkerHelper.AddProgressHandler(Helpers.CounterConfigWorkerHelper.WorkerType.PROGRAM_UNIT, new ProgressChangedEventHandler(ProgramWorkerProgress));
            m_counterConfigWorkerHelper.AddCompleteHandler(Helpers.CounterConfigWorkerHelper.WorkerType.PERMANENT_UNIT, new RunWorkerCompletedEventHandler(PermanentWorkerComplete));
            m_counterConfigWorkerHelper.AddProgressHandler(Helpers.CounterConfigWorkerHelper.WorkerType.PERMANENT_UNIT, new ProgressChangedEventHandler(PermanentWorkerProgress));
            m_counterConfigWorkerHelper.AddCompleteHandler(Helpers.CounterConfigWorkerHelper.WorkerType.SAVE_NODE_LIST, new RunWorkerCompletedEventHandler(SaveNodeListWorkerComplete));
            m_counterConfigWorkerHelper.AddProgressHandler(Helpers.CounterConfigWorkerHelper.WorkerType.SAVE_NODE_LIST, new ProgressChangedEventHandler(SaveNodeListWorkerProgress));
            m_counterConfigWorkerHelper.AddCompleteHandler(Helpers.CounterConfigWorkerHelper.WorkerType.RESET_ERRORS_AND_WARNINGS, new RunWorkerCompletedEventHandler(ResetErrorsAndWarningsWorkerComplete));
            m_counterConfigWorkerHelper.AddProgressHandler(Helpers.CounterConfigWorkerHelper.WorkerType.RESET_ERRORS_AND_WARNINGS, new ProgressChangedEventHandler(ResetErrorsAndWarningsWorkerProgress));
            m_counterConfigWorkerHelper.AddCompleteHandler(Helpers.CounterConfigWorkerHelper.WorkerType.DEFAULT_UNIT_PART1, new RunWorkerCompletedEventHandler(DefaultsPart1WorkerComplete));
            // Part 1 and part 2 of the defaults sequence both send progress to
            // DefaultsWorkerProgress.
            m_counterConfigWorkerHelper.AddProgressHandler(Helpers.CounterConfigWorkerHelper.WorkerType.DEFAULT_UNIT_PART1, new ProgressChangedEventHandler(DefaultsWorkerProgress));
            m_counterConfigWorkerHelper.AddCompleteHandler(Helpers.CounterConfigWorkerHelper.WorkerType.DEFAULT_UNIT_PART2, new RunWorkerCompletedEventHandler(DefaultsPart2WorkerComplete));
            m_counterConfigWorkerHelper.AddProgressHandler(Helpers.CounterConfigWorkerHelper.WorkerType.DEFAULT_UNIT_PART2, new ProgressChangedEventHandler(DefaultsWorkerProgress));
            m_counterConfigWorkerHelper.AddCompleteHandler(Helpers.CounterConfigWorkerHelper.WorkerType.SAVE_VIDEO_IDS, new RunWorkerCompletedEventHandler(SaveVideoIDsComplete));
            m_counterConfigWorkerHelper.AddProgressHandler(Helpers.CounterConfigWorkerHelper.WorkerType.SAVE_VIDEO_IDS, new ProgressChangedEventHandler(SaveVideoIDsWorkerProgress));
            // The PERM_VIDEO_IDS worker reports through the permanent handlers, so it can close
            // the chain that PermanentUnit starts.
            m_counterConfigWorkerHelper.AddCompleteHandler(Helpers.CounterConfigWorkerHelper.WorkerType.PERM_VIDEO_IDS, new RunWorkerCompletedEventHandler(PermVideoIDsComplete));
            m_counterConfigWorkerHelper.AddProgressHandler(Helpers.CounterConfigWorkerHelper.WorkerType.PERM_VIDEO_IDS, new ProgressChangedEventHandler(PermVideoIDsWorkerProgress));
        }
        #endregion

        #region Events

        /// <summary>
        /// The accessors add and remove subscribers on the private delegate fields. The worker
        /// handlers can then check those fields for null and call them directly.
        /// </summary>
        public event GetFlashTableCompleteDelegate GetFlashTableCompleteEvent
        {
            add { m_getFlashTableCompleteEvent += value; }
            remove { m_getFlashTableCompleteEvent -= value; }
        }

        public event GetFlashTableProgressDelegate GetFlashTableProgressEvent
        {
            add { m_getFlashTableProgressEvent += value; }
            remove { m_getFlashTableProgressEvent -= value; }
        }

        public event ProgramWorkerCompleteDelegate ProgramWorkerCompleteEvent
        {
            add { m_programWorkerCompleteEvent += value; }
            remove { m_programWorkerCompleteEvent -= value; }
        }

        public event ProgramWorkerProgressDelegate ProgramWorkerProgressEvent
        {
            add { m_programWorkerProgressEvent += value; }
            remove { m_programWorkerProgressEvent -= value; }
        }

        public event PermanentWorkerCompleteDelegate PermanentWorkerCompleteEvent
        {
            add { m_permanentWorkerCompleteEvent += value; }
            remove { m_permanentWorkerCompleteEvent -= value; }
        }

        public event PermanentWorkerProgressDelegate PermanentWorkerProgressEvent
        {
            add { m_permanentWorkerProgressEvent += value; }
            remove { m_permanentWorkerProgressEvent -= value; }
        }

        public event SaveNodeListWorkerCompleteDelegate SaveNodeListWorkerCompleteEvent
        {
            add { m_saveNodeListWorkerCompleteEvent += value; }
            remove { m_saveNodeListWorkerCompleteEvent -= value; }
        }

        public event SaveNodeListWorkerProgressDelegate SaveNodeListWorkerProgressEvent
        {
            add { m_saveNodeListWorkerProgressEvent += value; }
            remove { m_saveNodeListWorkerProgressEvent -= value; }
        }

        public event ResetErrorsAndWarningsWorkerCompleteDelegate ResetErrorsAndWarningsWorkerCompleteEvent
        {
            add { m_resetErrorsAndWarningsWorkerCompleteEvent += value; }
            remove { m_resetErrorsAndWarningsWorkerCompleteEvent -= value; }
        }

        public event ResetErrorsAndWarningsWorkerProgressDelegate ResetErrorsAndWarningsWorkerProgressEvent
        {
            add { m_resetErrorsAndWarningsWorkerProgressEvent += value; }
            remove { m_resetErrorsAndWarningsWorkerProgressEvent -= value; }
        }

        public event DefaultsPart1WorkerCompleteDelegate DefaultsPart1WorkerCompleteEvent
        {
            add { m_defaultsPart1WorkerCompleteEvent += value; }
            remove { m_defaultsPart1WorkerCompleteEvent -= value; }
        }

        public event DefaultsWorkerProgressDelegate DefaultsWorkerProgressEvent
        {
            add { m_defaultsWorkerProgressEvent += value; }
            remove { m_defaultsWorkerProgressEvent -= value; }
        }

        public event DefaultsPart2WorkerCompleteDelegate DefaultsPart2WorkerCompleteEvent
        {
            add { m_defaultsPart2WorkerCompleteEvent += value; }
            remove { m_defaultsPart2WorkerCompleteEvent -= value; }
        }

        public event SaveVideoIDsWorkerProgressDelegate SaveVideoIDsWorkerProgressEvent
        {
            add { m_saveVideoIDsWorkerProgressEvent += value; }
            remove { m_saveVideoIDsWorkerProgressEvent -= value; }
        }

        public event SaveVideoIDsWorkerCompleteDelegate SaveVideoIDsWorkerCompleteEvent
        {
            add { m_saveVideoIDsWorkerCompleteEvent += value; }
            remove { m_saveVideoIDsWorkerCompleteEvent -= value; }
        }

        #endregion

        #region Public Properties

        // this is bound to the height textbox
        public bool HeightWarning
        {
            // The setter raises a notification even when the value is unchanged. The Height getter
            // calls it, so every read of Height also raises a HeightWarning notification.
            set
            {
                m_heightWarning = value;
                NotifyPropertyChanged("HeightWarning");
            }
            get
            {
                return m_heightWarning;
            }
        }

        public string Height
        {
            get
            {
                // The getter validates the stored height again on each read, so the warning flag
                // follows values that were loaded from the device as well as values typed in.
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    short val;
                    // The stored short is turned back into a string so that the same string
                    // validator used by the setter can judge it.
                    if (Model.ValidateHeight(Convert.ToString(Model.CurrentVirtualBlackfin.FlashTable.Height), out val) == PeopleCounterModelMain.HEIGHT_VALIDATION_RESULT.WARNING)
                    {
                        HeightWarning = true;
                    }
                    else
                    {
                        HeightWarning = false;
                    }
                    return Convert.ToString(Model.CurrentVirtualBlackfin.FlashTable.Height);
                }
                // With no Model or no current device the getter returns "0", and the setter
                // ignores any value it is given.
                return "0";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    short val;
                    // ValidateHeight parses the text into val and grades the result. Both PASS and
                    // WARNING are accepted and stored, and WARNING also turns on HeightWarning.
                    PeopleCounterModelMain.HEIGHT_VALIDATION_RESULT result = Model.ValidateHeight(value, out val);
                    if (result == PeopleCounterModelMain.HEIGHT_VALIDATION_RESULT.WARNING)
                    {
                        HeightWarning = true;
                    }
                    else
                    {
                        HeightWarning = false;
                    }
                    if (result == PeopleCounterModelMain.HEIGHT_VALIDATION_RESULT.PASS || result == PeopleCounterModelMain.HEIGHT_VALIDATION_RESULT.WARNING)
                    {
                        // The value is stored only when it differs, but the notification and the
                        // valid flag are updated every time. Re-entering the same good height
                        // therefore clears an earlier invalid mark.
                        if (Model.CurrentVirtualBlackfin.FlashTable.Height != val)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.Height = val;
                        }
                        NotifyPropertyChanged("Height");
                        UpdateProgrammedStatus(INVALID_FIELDS.HEIGHT);
                    }
                    else
                    {
                        // Rejected input never reaches the flash table. ThrowValidationException
                        // marks HEIGHT invalid and throws, so the setter ends with an exception.
                        ThrowValidationException(INVALID_FIELDS.HEIGHT, Translations.Resources.Translations.VALIDATION_CC_HEIGHT);
                    }
                }
            }
        }

        public string X
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Convert.ToString(Model.CurrentVirtualBlackfin.FlashTable.X);
                }
                return "0";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    short val;
                    // Only text that ValidateShort accepts is parsed into val and stored. Any
                    // other text marks X invalid and throws.
                    if (PeopleCounterModelMain.ValidateShort(value, out val) == true)
                    {
                        if (Model.CurrentVirtualBlackfin.FlashTable.X != val)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.X = val;
                        }
                        NotifyPropertyChanged("X");
                        UpdateProgrammedStatus(INVALID_FIELDS.X);
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.X, Translations.Resources.Translations.VALIDATION_CC_X_POS);
                    }
                }
            }
        }

        public string Y
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Convert.ToString(Model.CurrentVirtualBlackfin.FlashTable.Y);
                }
                return "0";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    short val;
                    // Y behaves like X: the value is stored only when it differs, and the
                    // notification and valid flag are updated on every accepted write.
                    if (PeopleCounterModelMain.ValidateShort(value, out val) == true)
                    {
                        if (Model.CurrentVirtualBlackfin.FlashTable.Y != val)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.Y = val;
                        }
                        NotifyPropertyChanged("Y");
                        UpdateProgrammedStatus(INVALID_FIELDS.Y);
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.Y, Translations.Resources.Translations.VALIDATION_CC_Y_POS);
                    }
                }
            }
        }

        public string ID
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Convert.ToString(Model.CurrentVirtualBlackfin.FlashTable.ID);
                }
                return "0";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    short val;
                    // The model's ValidateCommsID decides which IDs are allowed.
                    if (Model.ValidateCommsID(value, out val) == true)
                    {
                        // Unlike X and Y, ID notifies, sets m_idChanged and marks its field valid
                        // only when the new value differs from the one stored.
                        if (Model.CurrentVirtualBlackfin.FlashTable.ID != val)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.ID = val;
                            m_idChanged = true;
                            NotifyPropertyChanged("ID");
                            UpdateProgrammedStatus(INVALID_FIELDS.ID);
                        }
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.ID, Translations.Resources.Translations.VALIDATION_CC_COMMS_ID);
                    }
                }
            }
        }

        public string Name
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.FlashTable.Name;
                }
                return string.Empty;
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    // Null and empty text are rejected. A string that contains only spaces passes
                    // this check.
                    if (value != null && value != string.Empty)
                    {
                        // Name is stored, announced and marked valid only when it changes.
                        // DeviceID, SiteName, SiteID and LocaleDescription below follow the same
                        // pattern.
                        if (Model.CurrentVirtualBlackfin.FlashTable.Name != value)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.Name = value;
                            NotifyPropertyChanged("Name");
                            UpdateProgrammedStatus(INVALID_FIELDS.NAME);
                        }
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.NAME, Translations.Resources.Translations.VALIDATION_CC_NAME);
                    }
                }
            }
        }

        public string DeviceID
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.FlashTable.DeviceID;
                }
                return string.Empty;
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    // DeviceID is rejected when it is null or empty, as Name is, and reports under
                    // the DEVICE_ID flag.
                    if (value != null && value != string.Empty)
                    {
                        if (Model.CurrentVirtualBlackfin.FlashTable.DeviceID != value)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.DeviceID = value;
                            NotifyPropertyChanged("DeviceID");
                            UpdateProgrammedStatus(INVALID_FIELDS.DEVICE_ID);
                        }
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.DEVICE_ID, Translations.Resources.Translations.VALIDATION_CC_DEVICE_ID);
                    }
                }
            }
        }

        public string SiteName
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.FlashTable.SiteName;
                }
                return string.Empty;
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    // SiteName has the same null and empty check and reports under SITE_NAME.
                    if (value != null && value != string.Empty)
                    {
                        if (Model.CurrentVirtualBlackfin.FlashTable.SiteName != value)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.SiteName = value;
                            NotifyPropertyChanged("SiteName");
                            UpdateProgrammedStatus(INVALID_FIELDS.SITE_NAME);
                        }
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.SITE_NAME, Translations.Resources.Translations.VALIDATION_CC_SITE_NAME);
                    }
                }
            }
        }

        public string SiteID
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.FlashTable.SiteID;
                }
                return string.Empty;
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    // SiteID has the same null and empty check and reports under SITE_ID.
                    if (value != null && value != string.Empty)
                    {
                        if (Model.CurrentVirtualBlackfin.FlashTable.SiteID != value)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.SiteID = value;
                            NotifyPropertyChanged("SiteID");
                            UpdateProgrammedStatus(INVALID_FIELDS.SITE_ID);
                        }
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.SITE_ID, Translations.Resources.Translations.VALIDATION_CC_SITE_ID);
                    }
                }
            }
        }

        public string LocaleDescription
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.FlashTable.LocaleDescription;
                }
                return string.Empty;
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    // LocaleDescription has the same null and empty check and reports under
                    // LOCALE_DESCRIPTION.
                    if (value != null && value != string.Empty)
                    {
                        if (Model.CurrentVirtualBlackfin.FlashTable.LocaleDescription != value)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.LocaleDescription = value;
                            NotifyPropertyChanged("LocaleDescription");
                            UpdateProgrammedStatus(INVALID_FIELDS.LOCALE_DESCRIPTION);
                        }
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.LOCALE_DESCRIPTION, Translations.Resources.Translations.VALIDATION_CC_LOCALE);
                    }
                }
            }
        }

        /// <summary>
        /// Lens is read-only here. Without a current device it reports TRK_LENS_40.
        /// </summary>
        public LensType Lens
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.FlashTable.Lens;
                }
                return LensType.TRK_LENS_40;
            }
        }

        public string SerialNumber
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    // The numeric serial from the device is formatted by ConvertSerialNumber into
                    // one letter followed by six digits.
                    return ConvertSerialNumber(Model.CurrentVirtualBlackfin.SerialNumber);
                }
                return string.Empty;
            }
        }

        public UInt16 DisableFlag
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.DisableFlag; 
                }
                return 0;
            }
        }

        public string Board
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.Board; 
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Refreshed through NotifyPropertyChanged("DeviceLogEntries") after errors and warnings
        /// are reset.
        /// </summary>
        public Dictionary<uint, LogEntry> DeviceLogEntries
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.DeviceLog.Entries;
                }
                // Without a device the getter returns a new empty dictionary on every read, so
                // anything added to it is not kept.
                return new Dictionary<uint, LogEntry>();
            }
        }

        public string Build
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.Build;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Programmed, Permanent and Invalid read the local flash table flags. They are announced
        /// from UpdateProgrammedStatus only when all fields are valid, and Programmed is also
        /// announced from ThrowValidationException.
        /// </summary>
        public bool Programmed
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.FlashTable.Programmed;
                }
                return false;
            }
        }

        public bool Permanent
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.FlashTable.Permanent;
                }
                return false;
            }
        }

        public bool Invalid
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    return Model.CurrentVirtualBlackfin.FlashTable.Invalid;
                }
                return false;
            }
        }
        #endregion

        #region Public Methods

        // Get current settings from the unit.
        public void GetUnitSettings()
        {
            // Only Model is checked. CurrentVirtualBlackfin must also be non-null, because it is
            // used directly on the next lines.
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel GetUnitSettings Model null");
            }
            // The local state is reset before the read so that results from an earlier device do
            // not carry over: the warning is off, Programmed is true and no ID change is pending.
            HeightWarning = false;
            Model.CurrentVirtualBlackfin.FlashTable.Programmed = true;
            m_idChanged = false;

            // mark all fields as valid
            for (int index = 0; index < m_validFields.Length; index++)
            {
                // Every flag is set true, index 0 (NOT_USED) included, and GetUnitSettings is the
                // only place that sets index 0. The flash table is then read in the background,
                // and the result arrives in GetFlashTableComplete.
                m_validFields[index] = true;
            }

            // get the flash table in the background
            m_counterConfigWorkerHelper.StartGetFlashTableWorker(Model.CurrentVirtualBlackfin);
        }

        // Defaults unit to the current settings.
        public void DefaultUnit()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel DefaultUnit Model null");
            }

            // Only part 1 is started here. DefaultsPart1WorkerComplete blanks the count lines and
            // starts part 2 when part 1 succeeds.
            m_counterConfigWorkerHelper.StartDefaultsWorkerPart1(Model.CurrentVirtualBlackfin);
        }

        // programs the unit with the settings.
        public void ProgramUnit()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel ProgramUnit Model null");
            }

            // The outcome arrives in ProgramWorkerComplete. After a passing group validation, that
            // handler may go on to save the node list and the video IDs.
            m_counterConfigWorkerHelper.StartProgramWorker(Model.CurrentVirtualBlackfin);
        }

        public void PermanentUnit()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel PermanentUnit Model null");
            }

            // PermanentWorkerComplete calls PermVideoIDs when the write succeeds, so subscribers
            // hear a single permanent complete at the very end.
            m_counterConfigWorkerHelper.StartPermanentWorker(Model.CurrentVirtualBlackfin);

        }

        public void SaveVideoIDs()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel SaveVideoIDs Model null");
            }

            // SaveVideoIDs works on every video unit in the current group, so
            // CurrentVirtualBlackfinGroup must be set. SaveNodeListWorkerComplete calls it when
            // the current device is the master.
            m_counterConfigWorkerHelper.StartSaveVideoIDs(Model.CurrentVirtualBlackfinGroup.VideoUnits);

        }
        public void PermVideoIDs()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel PermVideoIDs Model null");
            }

            // Its completion goes through PermVideoIDsComplete, which raises the permanent
            // complete event.
            m_counterConfigWorkerHelper.StartPermVideoIDs(Model.CurrentVirtualBlackfinGroup.VideoUnits);
        }

        // resets the errors and warnings on the device
        public void ResetErrorsAndWarnings()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel ResetErrorsAndWarnings Model null");
            }

            // When the worker finishes, ResetErrorsAndWarningsWorkerComplete refreshes
            // DeviceLogEntries.
            m_counterConfigWorkerHelper.StartResetErrorsAndWarningsWorker(Model.CurrentVirtualBlackfin);
        }

        public void TurnOnLEDS()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel TurnOnLEDS Model null");
            }
            // The LED writes are called straight on the current device rather than through the
            // worker helper, and they raise no progress or complete events.
            Model.CurrentVirtualBlackfin.WriteFlashLEDs();
        }

        public void TurnOffLEDS()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel TurnOffLEDS Model null");
            }
            Model.CurrentVirtualBlackfin.WriteTurnOffLEDs();
        }

        public void ClearProgrammedFlag()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel ClearProgrammedFlag Model null");
            }

            // Sets the local flash table's Programmed flag to true. The UI learns of this only
            // when a later UpdateProgrammedStatus or ThrowValidationException sends a
            // notification.
            Model.CurrentVirtualBlackfin.FlashTable.Programmed = true;
        }

        #endregion

        #region Private Methods

        // invalid fields need to be updated when the user changes a field
        private void UpdateProgrammedStatus(INVALID_FIELDS validFields)
        {
            // NOT_USED and MAX_ENTRY skip the marking step. For MAX_ENTRY this also avoids index
            // 10, which lies past the end of the ten-entry array.
            switch (validFields)
            {
                case INVALID_FIELDS.NOT_USED:
                case INVALID_FIELDS.MAX_ENTRY:
                    break;
                default:
                    m_validFields[(int)validFields] = true;
                    break;
            }

            // The status notifications are held back while any field is invalid. For example,
            // after a bad height sets index 1 false, a valid X sets index 2 true, but nothing is
            // announced until a good height clears index 1.
            if (AllFieldsValid())
            {
                NotifyPropertyChanged("Programmed");
                NotifyPropertyChanged("Permanent");
                NotifyPropertyChanged("Invalid");
            }
        }

        // returns true if all fields are valid
        private bool AllFieldsValid()
        {
            // Every flag must be true, index 0 included. Before GetUnitSettings has run, this
            // returns false.
            foreach (bool valid in m_validFields)
            {
                if (valid == false)
                {
                    return false;
                }
            }
            return true;
        }

        #region Worker Event Handlers

        // Handler for GetFlashTable worker
        private void GetFlashTableComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (m_getFlashTableCompleteEvent != null)
            {
                // The same pass test is used throughout: no error, not cancelled, and a non-null
                // result. Subscribers are told before the properties are refreshed.
                m_getFlashTableCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }

            if (e.Error == null && !e.Cancelled && e.Result != null)
            {
                // A null property name follows the INotifyPropertyChanged convention for "all
                // properties changed", so every bound field reloads from the newly read flash
                // table.
                NotifyPropertyChanged(null);
            }

            // NOT_USED only re-checks validity. After a fresh read all flags are true, so
            // Programmed, Permanent and Invalid are announced.
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }

        // handles the GetFlashTable progress event
        private void GetFlashTableProgress(object sender, ProgressChangedEventArgs e)
        {
            if (m_getFlashTableProgressEvent != null)
            {
                m_getFlashTableProgressEvent(e.ProgressPercentage);
            }
        }


        // handler for the program worker
        private void ProgramWorkerComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker succeeded, so the group model is validated next. Subscribers receive
            // pass=true together with that validation result, even if the result later blocks any
            // further saving.
            if (e.Error == null && !e.Cancelled && e.Result != null)
            {
                // The local starts as PASS and is immediately replaced by the result of
                // ValidateGroupingModel.
                PeopleCounterModelMain.VALIDATION_RESULT validationResult = PeopleCounterModelMain.VALIDATION_RESULT.PASS;

                // validate the grouping
                validationResult = Model.ValidateGroupingModel();

                // On success the complete event is raised here, before the node list is saved.
                if (m_programWorkerCompleteEvent != null)
                {
                    m_programWorkerCompleteEvent(true, validationResult);
                }

                // With a passing validation the group is refreshed. If the ID changed, the
                // master's node list (and, for a master device, the video IDs) is rebuilt and
                // written in the background. Otherwise the node-list stage counts as done at once.
                if (validationResult == PeopleCounterModelMain.VALIDATION_RESULT.PASS)
                {
                    Model.CurrentVirtualBlackfinGroup.RefreshVirtualBlackfinGroup();

                    if (m_idChanged)
                    {
                        Model.CurrentVirtualBlackfinGroup.SetMastersNodeList();
                        if (Model.CurrentVirtualBlackfin.WorldPosition.Master)
                        {
                            Model.CurrentVirtualBlackfinGroup.SetVideoIDs();
                        }
                        // The node list is written to the group's master, not necessarily to the
                        // device being edited. The result arrives in SaveNodeListWorkerComplete.
                        m_counterConfigWorkerHelper.StartSaveNodeListWorker(Model.CurrentVirtualBlackfinGroup.Master);
                    }
                    else
                    {
                        if (m_saveNodeListWorkerCompleteEvent != null)
                        {
                            // No node list needs saving, so the save node list complete event is
                            // raised straight away with true. Subscribers then see the same end as
                            // the chained path.
                            m_saveNodeListWorkerCompleteEvent(true);
                        }

                        Model.CurrentVirtualBlackfin.FlashTable.Permanent = false;
                        UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
                    }
                }
                else
                {
                    // A failed group validation sets the local Permanent flag to true, and nothing
                    // more is written to the device.
                    Model.CurrentVirtualBlackfin.FlashTable.Permanent = true;
                }
            }
            else
            {
                if (m_programWorkerCompleteEvent != null)
                {
                    m_programWorkerCompleteEvent(false, PeopleCounterModelMain.VALIDATION_RESULT.PASS);
                }
            }

            // Runs on every path, so the status flags are announced once the handler's changes are
            // made.
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }

        // handles the program worker progress event
        private void ProgramWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            if (m_programWorkerProgressEvent != null)
            {
                m_programWorkerProgressEvent(e.ProgressPercentage);
            }
        }

        private void SaveVideoIDsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Ends the program, node list and video IDs chain for a master. The result is reported
            // on the save node list complete event, not on a separate video-ID event.
            if (m_saveNodeListWorkerCompleteEvent != null)
            {
                m_saveNodeListWorkerCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }

            // Permanent is set false on this path whatever the result. The following status check
            // announces it when all fields are valid.
            Model.CurrentVirtualBlackfin.FlashTable.Permanent = false;
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }

        private void SaveVideoIDsWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            if (m_saveVideoIDsWorkerProgressEvent != null)
            {
                m_saveVideoIDsWorkerProgressEvent(e.ProgressPercentage);
            }
        }

        private void PermVideoIDsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // The last step of the permanent chain started by PermanentUnit. Its result is
            // reported as the result of the whole permanent operation.
            if (m_permanentWorkerCompleteEvent != null)
            {
                m_permanentWorkerCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }

        private void PermVideoIDsWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            if (m_permanentWorkerProgressEvent != null)
            {
                m_permanentWorkerProgressEvent(e.ProgressPercentage);
            }

        }

        /// <summary>
        /// Making the unit permanent continues into making the video IDs permanent; a failed
        /// write is reported here and stops the chain.
        /// </summary>
        private void PermanentWorkerComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled || e.Result == null)
            {
                if (m_permanentWorkerCompleteEvent != null)
                {
                    m_permanentWorkerCompleteEvent(false);
                }
                return;
            }
            // PermVideoIDs checks Model again and starts the PERM_VIDEO_IDS worker on the group's
            // video units. PermVideoIDsComplete then reports the outcome.
            PermVideoIDs();
        }

        private void PermanentWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            if (m_permanentWorkerProgressEvent != null)
            {
                m_permanentWorkerProgressEvent(e.ProgressPercentage);
            }
        }

        // handles the event when the save node list is complete
        private void SaveNodeListWorkerComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // For a master the node-list result is not reported here. SaveVideoIDs starts next,
            // and SaveVideoIDsComplete raises the save node list complete event when the video IDs
            // are done.
            if (Model.CurrentVirtualBlackfin.WorldPosition.Master)
            {
                SaveVideoIDs();
                return;
            }

            if (m_saveNodeListWorkerCompleteEvent != null)
            {
                // A non-master ends the chain here with the node-list worker's own pass or fail.
                m_saveNodeListWorkerCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }

            // After a program and node-list save, the local Permanent flag is set false. The
            // status check then announces it when all fields are valid.
            Model.CurrentVirtualBlackfin.FlashTable.Permanent = false;
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }

        // handles the event to provide progress update for SaveNodeList
        private void SaveNodeListWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            if (m_saveNodeListWorkerProgressEvent != null)
            {
                m_saveNodeListWorkerProgressEvent(e.ProgressPercentage);
            }
        }

        // handles the event when the error reset worker is complete
        private void ResetErrorsAndWarningsWorkerComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // raise the notify event
            NotifyPropertyChanged("DeviceLogEntries");

            // DeviceLogEntries was announced just before, whether or not the reset succeeded.
            // Subscribers then learn whether it passed.
            if (m_resetErrorsAndWarningsWorkerCompleteEvent != null)
            {
                m_resetErrorsAndWarningsWorkerCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }
        }

        // handles the events to indicate the progress of the reset
        private void ResetErrorsAndWarningsWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            if (m_resetErrorsAndWarningsWorkerProgressEvent != null)
            {
                m_resetErrorsAndWarningsWorkerProgressEvent(e.ProgressPercentage);
            }
        }

        // handles the event when the Defaults worker part1 is complete
        private void DefaultsPart1WorkerComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Part 2 starts only if part 1 passed. A failed part 1 reports false and ends the
            // defaults sequence.
            if (e.Error == null && !e.Cancelled && e.Result != null)
            {
                // Update the Node Lists for each node to remove nodes
                foreach (VirtualBlackfin blackfin in Model.CurrentVirtualBlackfinGroup.Nodes)
                {
                    // The two zero bytes are shared by every count line entry written on this
                    // node.
                    byte[] emptyBytes = new byte[2];
                    emptyBytes[0] = 0x00;
                    emptyBytes[1] = 0x00;

                    // Blanks eight two-byte count line entries, 7168 to 7175, on every node in the
                    // group. This runs only in the local flash table copies, before part 2 is
                    // started.
                    for (ushort countlineKey = (ushort)Flash_Key.Counter_Linedef0; countlineKey < 7176; countlineKey++)
                    {
                        // Each entry is updated with a length of 2 so that it matches the two-byte
                        // array.
                        blackfin.FlashTable.UpdateEntry(countlineKey, 2, emptyBytes);
                    }
                }


                if (m_defaultsPart1WorkerCompleteEvent != null)
                {
                    // Part 1 success is reported before part 2 starts, so subscribers get a part 1
                    // and a part 2 completion for one DefaultUnit call.
                    m_defaultsPart1WorkerCompleteEvent(true);
                }

                // start the part 2 worker
                m_counterConfigWorkerHelper.StartDefaultsWorkerPart2(Model.CurrentVirtualBlackfin);

            }
            else
            {
                if (m_defaultsPart1WorkerCompleteEvent != null)
                {
                    m_defaultsPart1WorkerCompleteEvent(false);
                }
            }
            // Runs after both outcomes of part 1 so that status flags are announced again once all
            // fields are valid.
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }

        // handles the event when the Defaults worker part2 is complete
        private void DefaultsPart2WorkerComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (m_defaultsPart2WorkerCompleteEvent != null)
            {
                // Part 2's pass or fail is sent to subscribers before the local flags change.
                m_defaultsPart2WorkerCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }

            // the unit has been updated so set permanent and send notification of changes
            Model.CurrentVirtualBlackfin.FlashTable.Permanent = true;
            // Permanent is set true whatever part 2's result was. A null property name then
            // reloads every bound property from the flash table.
            NotifyPropertyChanged(null);
        }

        // this event is for both the defaults part 1 and part 2 workers
        private void DefaultsWorkerProgress(object sender, ProgressChangedEventArgs e)
        {
            if (m_defaultsWorkerProgressEvent != null)
            {
                m_defaultsWorkerProgressEvent(e.ProgressPercentage);
            }
        }

        #endregion

        // method to force consistancy with validation (will throw exceptions)
        private void ThrowValidationException(INVALID_FIELDS invalidField, string errorMessage)
        {
            // Before throwing, the method sets Programmed to true and marks the given field
            // invalid. The caller must pass a real field, because passing NOT_USED would clear
            // index 0, which only GetUnitSettings sets again.
            Model.CurrentVirtualBlackfin.FlashTable.Programmed = true;
            m_validFields[(int)invalidField] = false;
            // The field has just been marked invalid, so AllFieldsValid is false and this call
            // announces nothing. That is why Programmed is announced on its own on the next line.
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
            NotifyPropertyChanged("Programmed");
            // A plain Exception carrying the translated message ends the calling setter before
            // anything is stored.
            throw new Exception(errorMessage);
        }

        /// <summary>
        /// Turns a device serial into a 7-character string: one letter, a two-digit product ID and
        /// a four-digit unit number. For example, 3051234 gives prime 3 ('C'), product 5 ("05") and
        /// unit 1234, so the result is "C051234".
        /// </summary>
        private string ConvertSerialNumber(long serialNumber)
        {
            // Convert.ToUInt32 throws OverflowException for a negative serial or one above
            // uint.MaxValue. The top bit is then cleared, so serial is at most 2147483647.
            uint serial = Convert.ToUInt32(serialNumber);
            // Clear the MSB.
            serial &= 0x7FFFFFFF;

            // First character is based on prime serial number (max of 26, starting at 65)
            uint primeSerialNumber = serial / 1000000;
            // Removes the millions so that only the last six digits remain. For example, 3051234
            // leaves 51234.
            serial -= (primeSerialNumber * 1000000);

            //Next 4 Digits based on product ID and unit serial
            uint productID = serial / 10000;
            // The product ID is the ten-thousands part, from 0 to 99, and the unit number is the
            // remainder, from 0 to 9999.
            serial -= (productID * 10000);

            uint unitSerialNumber = serial;

            // Sets the first alphanumeric
            byte alphaVal = Convert.ToByte((primeSerialNumber + 65) - 1);
            // The letter is primeSerialNumber + 64, so 1 gives 'A' and 26 gives 'Z'. A prime of 0
            // gives '@', and a prime above 191 makes Convert.ToByte throw OverflowException.
            char alphaNumeric = Convert.ToChar(alphaVal);
            string alphaString = Convert.ToString(alphaNumeric);

            // sets the 2 production ID numbers	
            string productIDString = Convert.ToString(productID);
            // Product IDs below 10 are padded to two digits. For example, 5 becomes "05".
            if (productIDString.Length < 2)
            {
                productIDString = AddExtraZeros(productIDString, 2);
            }

            string unitNumber = Convert.ToString(unitSerialNumber);
            // Unit numbers are padded to four digits. For example, 42 becomes "0042".
            if (unitNumber.Length < 4)
            {
                unitNumber = AddExtraZeros(unitNumber, 4);
            }

            // Both parts are padded to fixed widths and are never longer than those widths, so the
            // result always has seven characters.
            return (alphaString + productIDString + unitNumber).ToString();
        }

        private static string AddExtraZeros(string input, int length)
        {
            // PadLeft adds '0' characters on the left up to the given length. Input already at or
            // past that length is returned unchanged.
            return input.PadLeft(length, Convert.ToChar("0"));

        }

        #endregion

    }
}

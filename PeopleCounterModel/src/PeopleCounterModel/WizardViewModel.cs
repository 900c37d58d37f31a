/*
 * Drives a step-by-step setup screen for a network of people-counting units. It exposes the
 * selected unit's height, position and ID for editing, and it walks through the counting units one
 * at a time. Each public operation checks Model, then hands the counter, the current group or a
 * unit list to WizardWorkerHelper. The handlers registered in the constructor turn that worker's
 * completion into a pass flag and its progress into a percentage event, sometimes running a model
 * check or starting a second worker first. Writing settings and making them permanent are
 * two-stage chains, and the second stage handles the current group's video units. The field
 * setters, ThrowValidationException and GetAllFlashTable share m_validFields, which AllFieldsValid
 * reads to tell whether every edited field was accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Helpers;
using DorlaTia;
using DorlaTia.BlackfinCore;
using System.Collections.ObjectModel;
using Resources = Translations.Resources.Translations;
using System.Collections;
using System.Windows;

namespace PeopleCounterModel
{
    /// <summary>
    /// Most public operations throw a plain Exception naming the method when Model is null. The
    /// navigation methods and the ValidateIDs and ValidateAll properties use Model without that
    /// check.
    /// </summary>
    public class WizardViewModel : ViewModelBase
    {
        #region Delegates

        /// <summary>
        /// Each operation has a progress delegate taking a percentage and a completion delegate
        /// taking a pass flag. The flash-table completion also carries the validation result of the
        /// data just read.
        /// </summary>
        public delegate void GetAllFlashTableProgressDelegate(int percent);
        public delegate void GetAllFlashTableCompleteDelegate(bool pass, PeopleCounterModelMain.VALIDATION_RESULT validationResult);

        public delegate void GetGroupWorldInfoProgressDelegate(int percent);
        public delegate void GetGroupWorldInfoCompleteDelegate(bool pass);

        public delegate void WriteSpecificSettingsProgressDelegate(int percent);
        public delegate void WriteSpecificSettingsCompleteDelegate(bool pass);

        public delegate void MakeAllPermenantProgressDelegate(int percent);
        public delegate void MakeAllPermenantCompleteDelegate(bool pass);

        public delegate void ResetDeviceLogProgressDelegate(int percent);
        public delegate void ResetDeviceLogCompleteDelegate(bool pass);

        public delegate void GetTopologyProgressDelegate(int percent);
        /// <summary>
        /// topologyPass is the grouping result and is false whenever commsPass is false, because
        /// grouping is only attempted after a successful read.
        /// </summary>
        public delegate void GetTopologyCompleteDelegate(bool commsPass, bool topologyPass);

        public delegate void WriteIDsProgressDelegate(int percent);
        public delegate void WriteIDsCompleteDelegate(bool pass);

        public delegate void GetGroupFlashSettingsProgressDelegate(int percent);
        public delegate void GetGroupFlashSettingsCompleteDelegate(bool pass);

        public delegate void GetAllBuildVersionsProgressDelegate(int percent);
        /// <summary>
        /// versionCheckPass comes from the model's platform version check on success; the failure
        /// path passes false for both arguments.
        /// </summary>
        public delegate void GetAllBuildVersionsCompleteDelegate(bool commsPass, bool versionCheckPass);

        public delegate void WriteNodeConfigSettingsProgressDelegate();
        public delegate void WriteNodeConfigSettingsCompleteDelegate(int percent);

        public delegate void GetAllDeviceLogsProgressDelegate(int percent);
        public delegate void GetAllDeviceLogsCompleteDelegate(bool pass);

        #endregion

        
        #region Events

        /// <summary>
        /// Every raise in this class first checks the event for null, so having no subscriber is
        /// allowed. Subscribers are called from inside the helper's completion and progress
        /// handlers.
        /// </summary>
        public event GetAllFlashTableProgressDelegate GetAllFlashTableProgressEvent;
        public event GetAllFlashTableCompleteDelegate GetAllFlashTableCompleteEvent;

        public event GetGroupWorldInfoProgressDelegate GetGroupWorldInfoProgressEvent;
        public event GetGroupWorldInfoCompleteDelegate GetGroupWorldInfoCompleteEvent;

        public event WriteSpecificSettingsProgressDelegate WriteSpecificSettingsProgressEvent;
        public event WriteSpecificSettingsCompleteDelegate WriteSpecificSettingsCompleteEvent;

        public event MakeAllPermenantProgressDelegate MakeAllPermenantProgressEvent;
        public event MakeAllPermenantCompleteDelegate MakeAllPermenantCompleteEvent;

        public event ResetDeviceLogProgressDelegate ResetDeviceLogProgressEvent;
        public event ResetDeviceLogCompleteDelegate ResetDeviceLogCompleteEvent;

        public event GetTopologyProgressDelegate GetTopologyProgressEvent;
        public event GetTopologyCompleteDelegate GetTopologyCompleteEvent;

        public event WriteIDsProgressDelegate WriteIDsProgressEvent;
        public event WriteIDsCompleteDelegate WriteIDsCompleteEvent;

        public event GetGroupFlashSettingsProgressDelegate GetGroupFlashSettingsProgressEvent;
        public event GetGroupFlashSettingsCompleteDelegate GetGroupFlashSettingsCompleteEvent;

        public event GetAllBuildVersionsProgressDelegate GetAllBuildVersionsProgressEvent;
        public event GetAllBuildVersionsCompleteDelegate GetAllBuildVersionsCompleteEvent;

        public event WriteNodeConfigSettingsProgressDelegate WriteNodeConfigSettingsProgressEvent;
        public event WriteNodeConfigSettingsCompleteDelegate WriteNodeConfigSettingsCompleteEvent;

        public event GetAllDeviceLogsProgressDelegate GetAllDeviceLogsProgressEvent;
        public event GetAllDeviceLogsCompleteDelegate GetAllDeviceLogsCompleteEvent;

        #endregion

        #region Field Access

        /// <summary>
        /// HEIGHT through ID name one slot per editable field. NOT_USED is slot 0, and MAX_ENTRY is
        /// the array length, 5.
        /// </summary>
        private enum INVALID_FIELDS : int { NOT_USED, HEIGHT, X, Y, ID, MAX_ENTRY };
        /// <summary>
        /// All slots start false, so AllFieldsValid is false until GetAllFlashTable sets every slot
        /// true. Slot 0 is set only there, since UpdateProgrammedStatus ignores NOT_USED. A
        /// rejected setter clears its slot, and a later accepted value for the same field sets it
        /// again.
        /// </summary>
        private Boolean[] m_validFields = new Boolean[(int)INVALID_FIELDS.MAX_ENTRY];
        private Boolean m_heightWarning;
        /// <summary>
        /// Both reading and writing Height set this flag, so it reflects the last Height
        /// evaluation. Every set raises a change notification, even when the value is unchanged.
        /// </summary>
        public Boolean HeightWarning
        {
            get
            {
                return m_heightWarning;
            }
            set
            {
                m_heightWarning = value;
                NotifyPropertyChanged("HeightWarning");
            }
        }
        /// <summary>
        /// Text form of the selected unit's flash-table height. It is "0" when there is no model or
        /// no selected unit, whereas X, Y and ID give an empty string in that case.
        /// </summary>
        public String Height
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    short validatedShort = 0;
                    // The stored value is validated again on every read, so the warning flag also
                    // follows values loaded from the device, not only values typed in.
                    if (Model.ValidateHeight(Model.CurrentVirtualBlackfin.FlashTable.Height.ToString(), out validatedShort) == PeopleCounterModelMain.HEIGHT_VALIDATION_RESULT.WARNING)
                    {
                        HeightWarning = true;
                    }
                    else
                    {
                        HeightWarning = false;
                    }
                    return Model.CurrentVirtualBlackfin.FlashTable.Height.ToString();
                }
                else
                    return "0";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    short validatedShort = 0;
                    // PASS and WARNING both accept the input and store the parsed short. Any other
                    // result rejects it and leaves the stored height unchanged.
                    PeopleCounterModelMain.HEIGHT_VALIDATION_RESULT validation = Model.ValidateHeight(value, out validatedShort);

                    if(validation == PeopleCounterModelMain.HEIGHT_VALIDATION_RESULT.WARNING)
                    {
                        HeightWarning = true;
                    }
                    else
                    {
                        HeightWarning = false;
                    }

                    if (validation == PeopleCounterModelMain.HEIGHT_VALIDATION_RESULT.PASS || validation == PeopleCounterModelMain.HEIGHT_VALIDATION_RESULT.WARNING)
                    {
                        // The store and notification only happen when the value actually
                        // changes. Re-entering the same value does not raise PropertyChanged, but
                        // it still clears an earlier invalid mark on the field.
                        if (Model.CurrentVirtualBlackfin.FlashTable.Height != validatedShort)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.Height = validatedShort;
                            NotifyPropertyChanged("Height");
                        }
                        UpdateProgrammedStatus(INVALID_FIELDS.HEIGHT);
                    }
                    else
                    {
                        // Marks the height slot invalid and throws the localized height message;
                        // ThrowValidationException always throws.
                        ThrowValidationException(INVALID_FIELDS.HEIGHT, Resources.VALIDATION_CC_HEIGHT);
                    }
                }
            }
        }

        /// <summary>
        /// X and Y accept any text that ValidateShort parses. There is no range or warning check
        /// beyond that, so HeightWarning has no counterpart here.
        /// </summary>
        public String X
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                    return Model.CurrentVirtualBlackfin.FlashTable.X.ToString();
                else
                    return "";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    short validatedShort = 0;
                    if (PeopleCounterModelMain.ValidateShort(value, out validatedShort))
                    {
                        // Same change-only store as Height: an unchanged value skips the store and
                        // the notification, but still marks the slot valid.
                        if (Model.CurrentVirtualBlackfin.FlashTable.X != validatedShort)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.X = validatedShort;
                            NotifyPropertyChanged("X");
                        }
                        UpdateProgrammedStatus(INVALID_FIELDS.X);
                    }
                    else
                    {
                        // A parse failure clears the X slot and throws, so the stored X stays at
                        // its previous value.
                        ThrowValidationException(INVALID_FIELDS.X, Resources.VALIDATION_CC_X_POS);
                    }
                }
            }
        }

        public String Y
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                    return Model.CurrentVirtualBlackfin.FlashTable.Y.ToString();
                else
                    return "";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    short validatedShort = 0;
                    // Y follows exactly the same path as X, with its own slot and message.
                    if (PeopleCounterModelMain.ValidateShort(value, out validatedShort))
                    {
                        if (Model.CurrentVirtualBlackfin.FlashTable.Y != validatedShort)
                        {
                            Model.CurrentVirtualBlackfin.FlashTable.Y = validatedShort;
                            NotifyPropertyChanged("Y");
                        }
                        UpdateProgrammedStatus(INVALID_FIELDS.Y);
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.Y, Resources.VALIDATION_CC_Y_POS);
                    }
                }
            }
        }

        /// <summary>
        /// ID uses ValidateCommsID instead of the plain short parse that X and Y use.
        /// </summary>
        public String ID
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                    return Model.CurrentVirtualBlackfin.FlashTable.ID.ToString();
                else
                    return "";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfin != null)
                {
                    short validatedShort = 0;
                    if (Model.ValidateCommsID(value, out validatedShort))
                    {
                        if(Model.CurrentVirtualBlackfin.FlashTable.ID != validatedShort)
                        {
                            // When the selected unit is its group's master and the group has video
                            // units, each video unit gets the new ID as its VideoMasterID before
                            // the master's own ID is stored. This runs only when the ID actually
                            // changes. The byte is converted from the entered text, not from the
                            // parsed short.
                            if (Model.CurrentVirtualBlackfin.WorldPosition.Master && Model.CurrentVirtualBlackfinGroup.VideoUnits != null && Model.CurrentVirtualBlackfinGroup.VideoUnits.Count > 0)
                            {
                                foreach (VirtualBlackfin vbf in Model.CurrentVirtualBlackfinGroup.VideoUnits)
                                {
                                    vbf.FlashTable.VideoMasterID = Convert.ToByte(value);
                                }
                            }
                            Model.CurrentVirtualBlackfin.FlashTable.ID = validatedShort;
                            NotifyPropertyChanged("ID");
                        }
                        UpdateProgrammedStatus(INVALID_FIELDS.ID);
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.ID, Resources.VALIDATION_CC_COMMS_ID);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new collection on every read, so adding to or removing from the result leaves
        /// the model's group list untouched. Without a model the result is an empty collection
        /// rather than null.
        /// </summary>
        public ObservableCollection<VirtualBlackfinGroup> Networks
        {
            get
            {
                if (Model != null)
                {
                    ObservableCollection<VirtualBlackfinGroup> networks = new ObservableCollection<VirtualBlackfinGroup>();

                    foreach (VirtualBlackfinGroup group in Model.AllVirtualBlackfinGroups)
                    {
                        networks.Add(group);
                    }

                    return networks;
                }
                return new ObservableCollection<VirtualBlackfinGroup>();
            }
        }

        /// <summary>
        /// returns all VBFs, not including VideoUnits
        /// </summary>
        public List<VirtualBlackfin> VirtualBlackfins
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null)
                {
                    List<VirtualBlackfin> vbfs = new List<VirtualBlackfin>();
                    
                    // Board "ValCam" marks a video unit. This list keeps every other unit of the
                    // current group, and VideoUnits applies the opposite filter.
                    vbfs.AddRange(Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins.Where(vbf => vbf.Board != "ValCam"));
                    
                    return vbfs;
                }
                return null;
            }
        }

        /// <summary>
        /// The model recomputes this list on every read. GetAllDeviceLogsComplete raises its change
        /// notification so bound views fetch the new list after logs are read.
        /// </summary>
        public IList<DeviceLogErrorCheckEntry> DeviceLogErrors
        {
            get
            {
                if (Model != null)
                {
                    return Model.CheckFullNetworkForErrors();
                }
                return null;
            }
        }


        /// <summary>
        /// returns all VideoUnits
        /// </summary>
        public List<VirtualBlackfin> VideoUnits
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null)
                {
                    List<VirtualBlackfin> vbfs = new List<VirtualBlackfin>();

                    // Only units whose Board is "ValCam"; null when no group is current, the same
                    // as VirtualBlackfins.
                    vbfs.AddRange(Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins.Where(vbf => vbf.Board == "ValCam"));

                    return vbfs;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the counter's own collection; unlike Networks, no copy is made here.
        /// </summary>
        public ObservableCollection<VirtualBlackfin> AllVirtualBlackfins
        {
            get
            {
                if (Model != null && Model.Counter != null)
                {
                    return Model.Counter.VirtualBlackfins;
                }
                return null;
            }
        }

        /// <summary>
        /// The current group's master, or null when no group is current.
        /// </summary>
        public VirtualBlackfin Master
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master; 
                }
                return null;
            }
        }

        /// <summary>
        /// 1-based position of the selected unit in the list the last navigation call walked; 0
        /// means nothing has been selected yet. The plain navigation methods count only the
        /// counting units of the whole counter. The in-group methods count every entry of the
        /// current group, video units included, so mixing the two families changes what the index
        /// refers to.
        /// </summary>
        private int m_VirtualBlackfinIndex;
        /// <summary>
        /// Setting Index changes no selection and raises no notification; the next navigation call
        /// simply continues from the new value.
        /// </summary>
        public int Index
        {
            get
            {
                return m_VirtualBlackfinIndex;
            }

            set
            {
                m_VirtualBlackfinIndex = value;
            }
        }
        #endregion

        /// <summary>
        /// The helper owns the background workers. The handlers registered in the constructor route
        /// each worker type's callbacks back to this instance.
        /// </summary>
        private WizardWorkerHelper m_wizardWorkerHelper = new WizardWorkerHelper();

        public WizardViewModel()
        {
            #region Add Workers (BackgroundWorker complete and progress changed handlers)
            // Every worker type gets one completion handler and one progress handler.
            // SAVE_VIDEO_IDS and PERM_VIDEO_IDS feed the same events as the write-settings and
            // make-permanent stages that start them.
            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_UNIT_FLASH_SETTINGS, GetAllFlashTableComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_UNIT_FLASH_SETTINGS, GetAllFlashTableProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_WORLD_INFO, GetGroupWorldInfoComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_WORLD_INFO, GetGroupWorldInfoProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.MAKE_ALL_PERM, MakeAllPermenantComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.MAKE_ALL_PERM, MakeAllPermenantProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.RESET_DEVICE_LOGS, ResetDeviceLogComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.RESET_DEVICE_LOGS, ResetDeviceLogProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_SPECIFIC_UNIT_FLASH_SETTINGS, WriteSpecificSettingsComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_SPECIFIC_UNIT_FLASH_SETTINGS, WriteSpecificSettingsProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_TOPOLOGY, GetTopologyComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_TOPOLOGY, GetTopologyProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_IDS, WriteIDsComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.WRITE_IDS, WriteIDsProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_FLASH_SETTINGS, GetGroupFlashSettingsComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_GROUP_FLASH_SETTINGS, GetGroupFlashSettingsProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_BUILD_VERSIONS, GetAllBuildVersionsComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_BUILD_VERSIONS, GetAllBuildVersionsProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_DEVICE_LOGS, GetAllDeviceLogsComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.GET_ALL_DEVICE_LOGS, GetAllDeviceLogsProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.SAVE_VIDEO_IDS, SaveVideoIDsComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.SAVE_VIDEO_IDS, SaveVideoIDsProgress);

            m_wizardWorkerHelper.AddCompleteHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.PERM_VIDEO_IDS, PermVideoIDsComplete);
            m_wizardWorkerHelper.AddProgressHandler(WizardWorkerHelper.WizardWorkerHelperWorkerType.PERM_VIDEO_IDS, PermVideoIDsProgress);

            #endregion
        }

        #region Complete / Progress Handling
        // complete handlers
        private void GetAllDeviceLogsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // In all these handlers, success means no error, no cancellation and a non-null
            // Result. A worker that finishes with a null Result therefore counts as failed.
            if (GetAllDeviceLogsCompleteEvent != null)
            {
                GetAllDeviceLogsCompleteEvent((e.Error == null && !e.Cancelled && e.Result != null));
            }
            // Raised after success or failure, and even with no subscriber, so the view always
            // re-reads DeviceLogErrors and the model rebuilds the list.
            NotifyPropertyChanged("DeviceLogErrors");
        }
        private void GetAllDeviceLogsProgress(object sender, ProgressChangedEventArgs e)
        {
            if (GetAllDeviceLogsProgressEvent != null)
            {
                GetAllDeviceLogsProgressEvent(e.ProgressPercentage);
            }
        }

        private void GetAllBuildVersionsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled && e.Result != null)
            {
                // The version check runs only after the versions were read successfully. Its
                // outcome becomes the second argument, and it runs even when nobody is subscribed.
                Boolean match = Model.VerifyNetworkPlatformVersion();
                if (GetAllBuildVersionsCompleteEvent != null)
                {
                    GetAllBuildVersionsCompleteEvent(true, match);
                }
            }
            else if (GetAllBuildVersionsCompleteEvent != null)
            {
                GetAllBuildVersionsCompleteEvent(false, false);
            }
        }

        private void GetAllBuildVersionsProgress(object sender, ProgressChangedEventArgs e)
        {
            if (GetAllBuildVersionsProgressEvent != null)
            {
                GetAllBuildVersionsProgressEvent(e.ProgressPercentage);
            }
        }

        private void GetGroupFlashSettingsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (GetGroupFlashSettingsCompleteEvent != null)
            {
                GetGroupFlashSettingsCompleteEvent((e.Error == null && !e.Cancelled && e.Result != null));
            }

            // A null property name asks the view to refresh every binding. This happens whether or
            // not the group read succeeded.
            NotifyPropertyChanged(null);
        }
        private void GetGroupFlashSettingsProgress(object sender, ProgressChangedEventArgs e)
        {
            if (GetGroupFlashSettingsProgressEvent != null)
            {
                GetGroupFlashSettingsProgressEvent(e.ProgressPercentage);
            }
        }

        private void GetAllFlashTableComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled && e.Result != null)
            {
                PeopleCounterModelMain.VALIDATION_RESULT result = PeopleCounterModelMain.VALIDATION_RESULT.PASS;
                // The raw read data is validated only on success. On failure the event receives
                // PASS as a placeholder, so subscribers must check the first argument before using
                // the result.
                result = Model.ValidateRawModel();
                if (GetAllFlashTableCompleteEvent != null)
                {
                    GetAllFlashTableCompleteEvent(true, result);
                }
                NotifyPropertyChanged(null);
            }
            else if (GetAllFlashTableCompleteEvent != null)
            {
                GetAllFlashTableCompleteEvent(false, PeopleCounterModelMain.VALIDATION_RESULT.PASS);
            }

            // With NOT_USED this call leaves m_validFields unchanged.
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }
        private void GetAllFlashTableProgress(object sender, ProgressChangedEventArgs e)
        {
            if (GetAllFlashTableProgressEvent != null)
            {
                GetAllFlashTableProgressEvent(e.ProgressPercentage);
            }
        }

        private void GetGroupWorldInfoComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (GetGroupWorldInfoCompleteEvent != null)
            {
                // The VirtualBlackfins refresh depends on having a subscriber: with none attached,
                // neither the notification nor the event is raised.
                NotifyPropertyChanged("VirtualBlackfins");
                GetGroupWorldInfoCompleteEvent((e.Error == null && !e.Cancelled && e.Result != null));
            }
        }
        private void GetGroupWorldInfoProgress(object sender, ProgressChangedEventArgs e)
        {
            if (GetGroupWorldInfoProgressEvent != null)
            {
                GetGroupWorldInfoProgressEvent(e.ProgressPercentage);
            }
        }


        /// <summary>
        /// Writing settings is a two-stage chain. Once the flash entries are written, the video IDs
        /// are derived from the group and a second worker is started, whose SaveVideoIDsComplete
        /// raises WriteSpecificSettingsCompleteEvent. A failed first stage is reported here.
        /// </summary>
        private void WriteSpecificSettingsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled || e.Result == null)
            {
                if (WriteSpecificSettingsCompleteEvent != null)
                {
                    WriteSpecificSettingsCompleteEvent(false);
                }
                return;
            }
            // Video IDs are derived for the current group only. This holds even when the first
            // stage wrote every unit on the counter through WriteSpecificFlashSettingsToAll.
            Model.CurrentVirtualBlackfinGroup.SetVideoIDs();
            // Starts the second worker. Its completion, not this handler, reports success to
            // WriteSpecificSettingsCompleteEvent subscribers.
            SaveVideoIDs();
        }

        /// <summary>
        /// This handler finishes the write-settings chain; it runs only after the flash entries
        /// were written.
        /// </summary>
        private void SaveVideoIDsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (WriteSpecificSettingsCompleteEvent != null)
            {
                // The flag reflects only the video-ID stage, since a failed flash-entry stage
                // returns early in WriteSpecificSettingsComplete and never reaches here.
                WriteSpecificSettingsCompleteEvent((e.Error == null && !e.Cancelled && e.Result != null));
            }

            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }

        private void SaveVideoIDsProgress(object sender, ProgressChangedEventArgs e)
        {
            if (WriteSpecificSettingsProgressEvent != null)
            {
                // Both stages report through WriteSpecificSettingsProgressEvent. A subscriber sees
                // the first worker's percentages followed by the second worker's, on one stream.
                WriteSpecificSettingsProgressEvent(e.ProgressPercentage);
            }
        }

        private void WriteSpecificSettingsProgress(object sender, ProgressChangedEventArgs e)
        {
            if (WriteSpecificSettingsProgressEvent != null)
            {
                WriteSpecificSettingsProgressEvent(e.ProgressPercentage);
            }
        }

        /// <summary>
        /// This handler finishes the make-permanent chain; it runs only after the units were made
        /// permanent.
        /// </summary>
        private void PermVideoIDsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (MakeAllPermenantCompleteEvent != null)
            {
                // The flag reflects only the video-ID stage; a failed first stage was already
                // reported as false by MakeAllPermenantComplete.
                MakeAllPermenantCompleteEvent((e.Error == null && !e.Cancelled && e.Result != null));
            }
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
        }

        private void PermVideoIDsProgress(object sender, ProgressChangedEventArgs e)
        {
            if (MakeAllPermenantProgressEvent != null)
            {
                // Shares MakeAllPermenantProgressEvent with the first stage, so both workers feed
                // one progress stream.
                MakeAllPermenantProgressEvent(e.ProgressPercentage);
            }
        }

        /// <summary>
        /// Making settings permanent is chained the same way: a failed first stage is reported
        /// here, otherwise PermVideoIDs starts and PermVideoIDsComplete reports.
        /// </summary>
        private void MakeAllPermenantComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled || e.Result == null)
            {
                if (MakeAllPermenantCompleteEvent != null)
                {
                    MakeAllPermenantCompleteEvent(false);
                }
                return;
            }
            // PermVideoIDs targets only the current group's video units, although the first stage
            // covered every unit on the counter.
            PermVideoIDs();
        }
        private void MakeAllPermenantProgress(object sender, ProgressChangedEventArgs e)
        {
            if (MakeAllPermenantProgressEvent != null)
            {
                MakeAllPermenantProgressEvent(e.ProgressPercentage);
            }
        }

        private void ResetDeviceLogComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (ResetDeviceLogCompleteEvent != null)
            {
                ResetDeviceLogCompleteEvent((e.Error == null && !e.Cancelled && e.Result != null));
            }
        }
        private void ResetDeviceLogProgress(object sender, ProgressChangedEventArgs e)
        {
            if (ResetDeviceLogProgressEvent != null)
            {
                ResetDeviceLogProgressEvent(e.ProgressPercentage);
            }
        }

        private void GetTopologyComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            Boolean groupingCheckPass = false;
            if (e.Error == null && !e.Cancelled && e.Result != null)
            {
                // Groups are built from the topology just read only when that read succeeded.
                // Otherwise groupingCheckPass stays false and is reported as such.
                groupingCheckPass = Model.CreateVirtualBlackfinGroups();
            }
            if (GetTopologyCompleteEvent != null)
            {
                // The same success test is evaluated again for the first argument, so commsPass
                // and the grouping attempt always agree.
                GetTopologyCompleteEvent((e.Error == null && !e.Cancelled && e.Result != null), groupingCheckPass);
            }
        }
        private void GetTopologyProgress(object sender, ProgressChangedEventArgs e)
        {
            if (GetTopologyProgressEvent != null)
            {
                GetTopologyProgressEvent(e.ProgressPercentage);
            }
        }

        private void WriteIDsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (WriteIDsCompleteEvent != null)
            {
                WriteIDsCompleteEvent((e.Error == null && !e.Cancelled && e.Result != null));
            }
        }
        private void WriteIDsProgress(object sender, ProgressChangedEventArgs e)
        {
            if (WriteIDsProgressEvent != null)
            {
                WriteIDsProgressEvent(e.ProgressPercentage);
            }
        }
        #endregion


        /// <summary>
        /// Flashes all LEDs if there are LEDs.
        /// </summary>
        public void FlashLEDs()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel FlashLEDs Model null");
            }

            // Acts on the selected unit only; FlashGroupLEDs covers every unit in its group.
            Model.CurrentVirtualBlackfin.WriteFlashLEDs();
        }

        public void FlashGroupLEDs()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel FlashGroupLEDs Model null");
            }
            // AllVirtualBlackfins includes video units, so each of them also receives the flash
            // command.
            foreach (VirtualBlackfin vbf in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
            {
                 vbf.WriteFlashLEDs();
            }
        }

        public void TurnOffGroupLEDs()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel TurnOffGroupLEDs Model null");
            }
            // Without a current group this method does nothing instead of throwing.
            if (Model.CurrentVirtualBlackfinGroup != null)
            {
                foreach (VirtualBlackfin vbf in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                {
                    vbf.WriteTurnOffLEDs();
                }
            }
        }
        public void TurnOffLEDs()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel TurnOffLEDs Model null");
            }
            if (Model.CurrentVirtualBlackfin != null)
            {
                Model.CurrentVirtualBlackfin.WriteTurnOffLEDs();
            }
        }

        public void TurnOffAllLEDs()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel TurnOffAllLEDs Model null");
            }
            // Covers every unit on the counter, regardless of group.
            foreach (VirtualBlackfin vbf in Model.Counter.VirtualBlackfins)
            {
                vbf.WriteTurnOffLEDs();
            }
        }

        public bool MoveToNextVirtualBlackfin()
        {
            // The filter is applied again on each call, so the index counts only non-ValCam units
            // in the counter's order.
            IEnumerable<VirtualBlackfin> vbfs = Model.Counter.VirtualBlackfins.Where(vbf => vbf.Board != "ValCam");

            // Example with three counting units: from index 0 the call moves to 1 and selects the
            // first unit; from index 3 it returns false and changes nothing.
            if (m_VirtualBlackfinIndex < vbfs.Count())
            {
                m_VirtualBlackfinIndex += 1;
                
                // Subtracting one turns the 1-based index into the zero-based position that
                // ElementAt expects.
                Model.SetCurrentActiveVirtualBlackfinInfo(vbfs.ElementAt(m_VirtualBlackfinIndex - 1));
                
                // A null name refreshes every binding, because Height, X, Y and ID now read from a
                // different unit.
                NotifyPropertyChanged(null);

                return true;
            }
            
            return false;
        }

        public bool MoveToPreviousVirtualBlackfin()
        {
            IEnumerable<VirtualBlackfin> vbfs = Model.Counter.VirtualBlackfins.Where(vbf => vbf.Board != "ValCam");

            // Returns false when no move is possible and also when the move lands on the first
            // unit, so false means the walk is at the start. From index 2 it selects the first
            // unit, sets the index to 1 and returns false; from index 1 nothing changes.
            if (m_VirtualBlackfinIndex > 1)
            {
                m_VirtualBlackfinIndex -= 1;

                Model.SetCurrentActiveVirtualBlackfinInfo(vbfs.ElementAt(m_VirtualBlackfinIndex - 1));

                NotifyPropertyChanged(null);

                if (m_VirtualBlackfinIndex == 1)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves on while a counting unit is still ahead of the index. The index walks
        /// AllVirtualBlackfins, which is sorted by CanID and may hold video units anywhere.
        /// </summary>
        public bool MoveToNextVirtualBlackfinInGroup()
        {
            // Skip(index) looks only at the entries after the current one. A move happens only if
            // at least one of them is not a video unit, and that guarantee is what ends the
            // recursion below.
            if (Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins.Skip(m_VirtualBlackfinIndex).Any(v => v.Board != "ValCam"))
            {
                m_VirtualBlackfinIndex += 1;

                Model.SetCurrentActiveVirtualBlackfinInfo(Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins[m_VirtualBlackfinIndex - 1]);

                if (Model.CurrentVirtualBlackfin.Board == "ValCam")
                {
                    // Landing on a video unit steps again, and no notification is raised for the
                    // video unit itself. With entries [A, V, B] and index 1, the call selects V at
                    // index 2, recurses, and ends on B at index 3, returning true.
                    return MoveToNextVirtualBlackfinInGroup();
                }

                NotifyPropertyChanged(null);

                return true;
            }

            return false;
        }

        public bool MoveToPreviousVirtualBlackfinInGroup()
        {

            // Backward mirror of the forward walk. With [A, V, B] and index 3, the call selects V
            // at index 2, recurses, selects A at index 1, refreshes the bindings and returns false
            // because the first entry was reached.
            if (m_VirtualBlackfinIndex > 1)
            {
                m_VirtualBlackfinIndex -= 1;
                
                Model.SetCurrentActiveVirtualBlackfinInfo(Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins[m_VirtualBlackfinIndex - 1]);
                
                if (Model.CurrentVirtualBlackfin.Board == "ValCam")
                {
                    return MoveToPreviousVirtualBlackfinInGroup();
                }

                NotifyPropertyChanged(null);

                if (m_VirtualBlackfinIndex == 1)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        public void GetAllDeviceLogs()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel GetAllDeviceLogs Model null");
            }
            // Reads logs from every unit on the counter; GetAllDeviceLogsComplete then refreshes
            // DeviceLogErrors.
            m_wizardWorkerHelper.StartGetAllDeviceLogs(Model.Counter);
        }

        public void GetAllFlashTable()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel GetAllFlashTable Model null");
            }
            // Sets every slot true, including slot 0, before the read starts. From then on
            // AllFieldsValid is true until a setter rejects input.
            for (int i = 0; i < m_validFields.Length; ++i)
            {
                m_validFields[i] = true;
            }
            m_wizardWorkerHelper.StartGetAllFlashTableWorker(Model.Counter);
        }

        public void GetGroupFlashTable()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel GetGroupFlashTable Model null");
            }
            // Reads flash settings for the current group only; completion refreshes every binding.
            m_wizardWorkerHelper.StartGetGroupFlashTableWorker(Model.CurrentVirtualBlackfinGroup);
        }

        public void GetTopology()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel GetTopology Model null");
            }
            // The topology read covers the whole counter, and on success GetTopologyComplete
            // rebuilds the groups from it.
            m_wizardWorkerHelper.StartGetTopology(Model.Counter);
        }

        public void WriteIDs()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel WriteIDs Model null");
            }
            m_wizardWorkerHelper.StartWriteIDs(Model.Counter);
        }

        public void GetGroupWorldInfo()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel GetAllWorldInfo Model null");
            }
            // Reads world information for the current group; completion refreshes VirtualBlackfins
            // when a subscriber is attached.
            m_wizardWorkerHelper.StartGetGroupWorldInfoWorker(Model.CurrentVirtualBlackfinGroup);
        }

        public void WriteSpecificFlashSettings()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel WriteSpecificFlashSettings Model null");
            }
            // Writes every unit of the current group, video units included. Completion continues
            // in WriteSpecificSettingsComplete, which then saves the video IDs.
            m_wizardWorkerHelper.StartWriteSpecificFlashEntriesWorker(Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins);
        }

        public void WriteSpecificFlashSettingsToAll()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel WriteSpecificFlashSettings Model null");
            }
            // ToList copies the counter's units into a new list for the worker, and the same
            // two-stage chain follows.
            m_wizardWorkerHelper.StartWriteSpecificFlashEntriesWorker(Model.Counter.VirtualBlackfins.ToList<VirtualBlackfin>());
        }

        public void ResetDeviceLogs()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel ResetDeviceLogs Model null");
            }
            // Resets logs only for the current group, while GetAllDeviceLogs reads the whole
            // counter.
            m_wizardWorkerHelper.StartResetDeviceLogs(Model.CurrentVirtualBlackfinGroup);
        }

        public void MakeAllPermenant()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel MakeAllPermenant Model null");
            }
            // Covers every unit on the counter. On success, MakeAllPermenantComplete chains into
            // PermVideoIDs.
            m_wizardWorkerHelper.StartMakeAllPermWorker(Model.Counter.VirtualBlackfins.ToList<VirtualBlackfin>());
        }

        public void GetAllBuildVersions()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel GetAllBuildVersions Model null");
            }
            m_wizardWorkerHelper.StartGetAllBuildVersions(Model.Counter);
        }

        public void SaveVideoIDs()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel SaveVideoIDs Model null");
            }
            // Public as well as chained: calling it directly still ends in SaveVideoIDsComplete,
            // which raises WriteSpecificSettingsCompleteEvent.
            m_wizardWorkerHelper.StartSaveVideoIDs(Model.CurrentVirtualBlackfinGroup.VideoUnits);
        }

        public void PermVideoIDs()
        {
            if (Model == null)
            {
                throw new Exception("CounterConfigViewModel SaveVideoIDs Model null");
            }
            // Likewise, a direct call ends in PermVideoIDsComplete and raises
            // MakeAllPermenantCompleteEvent.
            m_wizardWorkerHelper.StartPermVideoIDs(Model.CurrentVirtualBlackfinGroup.VideoUnits);
        }

        public PeopleCounterModelMain.VALIDATION_RESULT ValidateIDs
        {
            get
            {
                // Runs the model's raw validation on every read; nothing is cached between reads.
                return Model.ValidateRawModel();
            }
        }

        public PeopleCounterModelMain.VALIDATION_RESULT ValidateAll
        {
            get
            {
                // Grouping-level validation, recomputed on each read in the same way.
                return Model.ValidateGroupingModel();
            }
        }

        public Boolean CheckFullNetworkForErrors()
        {
            if (Model == null)
            {
                throw new Exception("WizardViewModel CheckFullNetworkForErrors Model null");
            }
            IList<DeviceLogErrorCheckEntry> allErrors = Model.CheckFullNetworkForErrors();
            if (allErrors == null)
            {
                throw new Exception("WizardViewModel CheckFullNetworkForErrors errors shouldn't be null");
            }

            // True when at least one logged error exists across the network. An empty list gives
            // false, and a null list throws above.
            return allErrors.Count > 0;
        }

        public static Boolean VerifyGroupConsistantWorld(List<byte> masterNodeList, List<VirtualBlackfin> Nodes)
        {
            // True only when both lists have the same length and every ID in masterNodeList
            // matches some node's CanID. Order does not matter, and matching runs only from IDs to
            // nodes, so IDs [1, 1] against nodes with CanIDs 1 and 2 pass. Two empty lists pass.
            if (masterNodeList.Count == Nodes.Count)
            {
                Boolean result = true;
                Boolean nodeFound;
                foreach (Byte nodeID in masterNodeList)
                {
                    nodeFound = false;
                    foreach (VirtualBlackfin node in Nodes)
                    {
                        if (node.CanID == nodeID)
                        {
                            nodeFound = true;
                            break;
                        }
                    }
                    if (nodeFound == false)
                    {
                        result = false;
                        break;
                    }
                }

                if (result == false)
                {
                    return false;
                }
            }
            else
                return false;

            return true;
        }

        private void UpdateProgrammedStatus(INVALID_FIELDS validFields)
        {
            // Only real field slots are set. NOT_USED is a no-op, and MAX_ENTRY, which equals the
            // array length, would index past the end.
            switch (validFields)
            {
                case INVALID_FIELDS.NOT_USED:
                {
                    break;
                }
                case INVALID_FIELDS.MAX_ENTRY:
                {
                    break;
                }
                default:
                {
                    m_validFields[(int)validFields] = true;
                    break;
                }
            }
        }

        public Boolean AllFieldsValid()
        {
            Boolean retVal = false;

            // Returns false at the first cleared slot, so the result is true only when all five
            // slots are set.
            foreach(Boolean valid in m_validFields)
            {
                if(valid == false)
                {
                    return retVal;
                }
            }

            return true;
        }

        private void ThrowValidationException(INVALID_FIELDS invalidField, String errorMessage)
        {
            // The slot is cleared before the throw, so AllFieldsValid reports the failure even if
            // the caller catches the exception. Because the method always throws, the calling
            // setter never reaches its store.
            m_validFields[(int)invalidField] = false;
            throw new Exception(errorMessage);
        }
    }
}

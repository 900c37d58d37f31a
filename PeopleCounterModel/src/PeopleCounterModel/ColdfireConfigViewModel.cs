/*
 * Shows the current group's master unit as bindable network fields: IP address, subnet mask,
 * gateway, password and DHCP, each read from and written to the master's IPBoardData. Setters
 * validate the input, record each field's state in m_validFields, and raise NeedsProgramming once
 * every slot is valid. Bad input throws so that the binding shows an error. GetColdfireSettings
 * and SetColdfireSettings pass the master to a ColdfireHelper, whose completion and progress
 * callbacks, registered in the constructor, are forwarded to this class's events as a pass flag or
 * a percentage. After a read, all bindings refresh; after a write, NeedsProgramming follows the
 * outcome.
 */
using System;
using System.ComponentModel;
using Helpers;

namespace PeopleCounterModel
{
    /// <summary>
    /// Edits the network settings of the current group's master unit. NeedsProgramming becomes true
    /// only when every tracked field holds valid input.
    /// </summary>
    public class ColdfireConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// The pass flag is true only when the worker ended with no error, no cancellation and a
        /// non-null Result.
        /// </summary>
        public delegate void GetColdfireSettingsCompleteDeletegate(bool pass);
        public event GetColdfireSettingsCompleteDeletegate GetColdfireSettingsCompleteEvent;

        /// <summary>
        /// Receives the percentages reported by the helper's get worker, unchanged.
        /// </summary>
        public delegate void GetColdfireSettingsProgressDelegate(int percent);
        public event GetColdfireSettingsProgressDelegate GetColdfireSettingsProgressEvent;

        /// <summary>
        /// Uses the same pass rule as the get event, and NeedsProgramming is updated right after it
        /// is raised.
        /// </summary>
        public delegate void SetColdfireSettingsCompleteDeletegate(bool pass);
        public event SetColdfireSettingsCompleteDeletegate SetColdfireSettingsCompleteEvent;

        public delegate void SetColdfireSettingsProgressDelegate(int percent);
        public event SetColdfireSettingsProgressDelegate SetColdfireSettingsProgressEvent;

        /// <summary>
        /// Returns the string "0" when there is no model, group or master, and a set in that state
        /// is dropped.
        /// </summary>
        public string IPAddress
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.IPBoardData.IPAddress;
                }
                return "0";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    //validate IPv4
                    if (PeopleCounterModelMain.ValidateIPAddress(value))
                    {
                        // The value is stored before the notification, so the binding reads back
                        // the stored string.
                        Model.CurrentVirtualBlackfinGroup.Master.IPBoardData.IPAddress = value;
                        NotifyPropertyChanged("IPAddress");
                        // Marks this slot valid, and sets NeedsProgramming if every other slot is
                        // already valid.
                        UpdateProgrammedStatus(INVALID_FIELDS.IP_ADDRESS);
                    }
                    else
                    {
                        // Throws so the WPF binding reports a validation error, after marking the
                        // field invalid and clearing NeedsProgramming.
                        ThrowValidationException(INVALID_FIELDS.IP_ADDRESS);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same IPv4 check as IPAddress, so any string that ValidateIPAddress accepts is
        /// stored as the mask. It returns "0" when there is no master.
        /// </summary>
        public string SubnetMask
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.IPBoardData.SubnetMask;
                }
                return "0";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    //validate IPv4
                    if (PeopleCounterModelMain.ValidateIPAddress(value))
                    {
                        Model.CurrentVirtualBlackfinGroup.Master.IPBoardData.SubnetMask = value;
                        NotifyPropertyChanged("SubnetMask");
                        UpdateProgrammedStatus(INVALID_FIELDS.SUBNET_MASK);
                    }
                    else 
                    {
                        ThrowValidationException(INVALID_FIELDS.SUBNET_MASK);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the other address fields: a set with no model, group or
        /// master is dropped with no validation and no notification.
        /// </summary>
        public string Gateway
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.IPBoardData.Gateway;
                }
                return "0";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    //validate IPv4
                    if (PeopleCounterModelMain.ValidateIPAddress(value))
                    {
                        Model.CurrentVirtualBlackfinGroup.Master.IPBoardData.Gateway = value;
                        NotifyPropertyChanged("Gateway");
                        UpdateProgrammedStatus(INVALID_FIELDS.GATEWAY);
                    }
                    else
                    {
                        ThrowValidationException(INVALID_FIELDS.GATEWAY);
                    }
                }
            }
        }

        /// <summary>
        /// The getter returns "0" when there is no master, like the address fields.
        /// </summary>
        public string Password
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.IPBoardData.Password;
                }
                return "0";
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    // The password is stored without any check; its validity comes from
                    // PasswordValid set elsewhere.
                    Model.CurrentVirtualBlackfinGroup.Master.IPBoardData.Password = value;
                    NotifyPropertyChanged("Password");

                    // Marks the password slot valid on every store, even if PasswordValid had made
                    // it false.
                    UpdateProgrammedStatus(INVALID_FIELDS.PASSWORD);
                }
            }
        }

        /// <summary>
        /// The backing flag starts false, and GetColdfireSettings sets it to true without raising a
        /// notification.
        /// </summary>
        public bool PasswordValid
        {
            get
            {
                return m_passwordValid;
            }
            // An invalid password also clears NeedsProgramming, while a valid one does not set it
            // again; that only happens on the next field edit.
            set
            {
                m_passwordValid = value;
                if (!m_passwordValid)
                {
                    m_validFields[(int)INVALID_FIELDS.PASSWORD] = false;
                    NeedsProgramming = false;
                }
                else
                {
                    m_validFields[(int)INVALID_FIELDS.PASSWORD] = true;
                }
               
                NotifyPropertyChanged("PasswordValid");
            }
        }

        /// <summary>
        /// This setter always notifies. Private paths that write m_needsProgramming directly raise
        /// the notification themselves.
        /// </summary>
        public bool NeedsProgramming
        {
            get
            {
                return m_needsProgramming;
            }
            set
            {
                m_needsProgramming = value;
                NotifyPropertyChanged("NeedsProgramming");
            }
        }

        /// <summary>
        /// Nullable so that the getter can return null when there is no master.
        /// </summary>
        public bool? UseDHCP
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.IPBoardData.DHCP;
                }
                return null;
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    Model.CurrentVirtualBlackfinGroup.Master.IPBoardData.DHCP = value;
                }    
                // DHCP changes mark the settings for programming even when no master exists and
                // whatever the field states are.
                NeedsProgramming = true;
            }
        }

        public void GetColdfireSettings()
        {
            if (Model == null)
            {
                throw new Exception("ColdfireConfigViewModel GetColdfireSettings Model null");
            }

            // Resets all fields to valid before the read, so settings loaded from the unit are
            // treated as valid input.
            for (int i = 0; i < m_validFields.Length; i++)
            {
                m_validFields[i] = true;
            }

            // Only starts the background read; the lines after it run at once, before any settings
            // arrive.
            m_coldfireHelper.StartGetColdfireSettings(Model.CurrentVirtualBlackfinGroup.Master);

            // Backing fields are set directly, so no change notification is raised; the complete
            // handler later calls NotifyPropertyChanged(null) to refresh every binding.
            m_passwordValid = true;
            m_needsProgramming = false;
        }

        public void SetColdfireSettings()
        {
            if (Model == null)
            {
                throw new Exception("ColdfireConfigViewModel SetColdfireSettings Model null");
            }

            // The outcome arrives later through SetColdfireSettingsComplete, not as a return
            // value.
            m_coldfireHelper.StartSetColdfireSettings(Model.CurrentVirtualBlackfinGroup.Master);
        }

        private void GetColdfireSettingsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (GetColdfireSettingsCompleteEvent != null)
            {
                // The pass flag negates any failure: an uncancelled run with no error but a null
                // Result still reports false.
                GetColdfireSettingsCompleteEvent(!(e.Error != null || e.Cancelled || e.Result == null));
            }

            // A null name tells bindings that all properties changed, so every field is read again
            // after the load.
            NotifyPropertyChanged(null);
        }

        private void SetColdfireSettingsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (SetColdfireSettingsCompleteEvent != null)
            {
                SetColdfireSettingsCompleteEvent(!(e.Error != null || e.Cancelled || e.Result == null));
            }

            // Uses the same success test as the event, so a failed or cancelled write leaves the
            // settings flagged as needing programming.
            if (e.Error == null && !e.Cancelled && e.Result != null)
            {
                NeedsProgramming = false;
            }
            else
            {
                NeedsProgramming = true;
            }
        }

        private void GetColdfireSettingsProgress(object sender, ProgressChangedEventArgs e)
        {
            if (GetColdfireSettingsProgressEvent != null)
            {
                // With no subscribers attached, the report is dropped.
                GetColdfireSettingsProgressEvent(e.ProgressPercentage);
            }
        }

        private void SetColdfireSettingsProgress(object sender, ProgressChangedEventArgs e)
        {
            if (SetColdfireSettingsProgressEvent != null)
            {
                SetColdfireSettingsProgressEvent(e.ProgressPercentage);
            }
        }

        public override void ModelUpdated(PeopleCounterModelMain.MODEL_UPDATE_TYPE updateType)
        {
            // Adds nothing to the base handling; every field reads through Model on each access,
            // so there is no cached state to refresh.
            base.ModelUpdated(updateType);
        }

        private void UpdateProgrammedStatus(INVALID_FIELDS validFields)
        {
            // NOT_USED and MAX_ENTRY only trigger the recheck below; MAX_ENTRY would be outside
            // the array.
            switch (validFields)
            {
                case INVALID_FIELDS.NOT_USED:
                case INVALID_FIELDS.MAX_ENTRY:
                    break;
                default:
                    // The enum value is the array index: IP_ADDRESS is slot 1 and PASSWORD is slot
                    // 4.
                    m_validFields[(int)validFields] = true;
                    break;
            }
            //Needs programming only if all fields are entered with valid data
            if (AllFieldsValid() == true)
            {
                // Writes the backing field and notifies by hand, which has the same effect as the
                // public setter.
                m_needsProgramming = true;
                NotifyPropertyChanged("NeedsProgramming");
            }
        }

        /// <summary>
        /// The order matters. The flag and the slot are cleared first, so the NOT_USED recheck then
        /// fails AllFieldsValid and cannot set NeedsProgramming back to true before the throw.
        /// </summary>
        private void ThrowValidationException(INVALID_FIELDS invalidField)
        {
            m_needsProgramming = false;
            m_validFields[(int)invalidField] = false;
            UpdateProgrammedStatus(INVALID_FIELDS.NOT_USED);
            NotifyPropertyChanged("NeedsProgramming");
            // This exception carries no message; throwing from the setter is how the binding shows
            // the error.
            throw new Exception();
        }
      
        /// <summary>
        /// Sets NeedsProgramming to true whatever the field states are; only a missing Model stops
        /// it.
        /// </summary>
        public void ClearProgrammedFlag()
        {
            if (Model == null)
            {
                throw new Exception("ColdfireConfigViewModel ClearProgrammedFlag Model null");
            }

            m_needsProgramming = true;
            NotifyPropertyChanged("NeedsProgramming");
        }

        /// <summary>
        /// Returns false at the first false slot. The array starts all false, and slot 0 is set
        /// true only by GetColdfireSettings, so field edits alone cannot pass this check before a
        /// read has been started.
        /// </summary>
        private bool AllFieldsValid()
        {
            foreach (bool validField in m_validFields)
            {
                if (validField == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Both flags start false until a read or an edit changes them.
        /// </summary>
        private bool m_needsProgramming = false;
        private bool m_passwordValid = false;

        /// <summary>
        /// Sized by MAX_ENTRY, so slot 0 for NOT_USED is always included and stays true unless it
        /// is set false.
        /// </summary>
        private bool[] m_validFields = new bool[(int)INVALID_FIELDS.MAX_ENTRY];

        /// <summary>
        /// Each value is also an index into m_validFields. MAX_ENTRY is the slot count, 5, and not
        /// a field.
        /// </summary>
        private enum INVALID_FIELDS
        {
            NOT_USED = 0,
            IP_ADDRESS,
            SUBNET_MASK,
            GATEWAY,
            PASSWORD,
            MAX_ENTRY
        }

        /// <summary>
        /// Each view model has its own helper, so its callbacks reach only this instance.
        /// </summary>
        private ColdfireHelper m_coldfireHelper = new ColdfireHelper();

        public ColdfireConfigViewModel()
        {
            // Handlers are attached once here, so every get or set started later reports back
            // through these methods.
            m_coldfireHelper.AddCompleteHandler(ColdfireHelper.ColdfireHelperType.GET, GetColdfireSettingsComplete);
            m_coldfireHelper.AddCompleteHandler(ColdfireHelper.ColdfireHelperType.SET, SetColdfireSettingsComplete);
            
            m_coldfireHelper.AddProgressHandler(ColdfireHelper.ColdfireHelperType.GET, GetColdfireSettingsProgress);
            m_coldfireHelper.AddProgressHandler(ColdfireHelper.ColdfireHelperType.SET, SetColdfireSettingsProgress);    
        }     
    }
}

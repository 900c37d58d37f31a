/*
 * Exposes the advanced flash-table settings of the current group's master unit to a view and
 * forwards a set-settings request to an AdvancedHelper. It turns the helper's
 * BackgroundWorker-style completion and progress callbacks into two plain events. Getters read
 * only the master's FlashTable and return 0 or false when the model, group or master is missing.
 * Setters write to the same place, except Ghost, which is written to every unit in the group.
 * After editing, the view calls SetSettings, then listens for SetSettingsProgressEvent percentages
 * and a final SetSettingsCompleteEvent pass flag.
 */
using System;
using Helpers;
using DorlaTia.BlackfinCore;
using System.ComponentModel;
using System.Windows;
using Microsoft.Win32;

using System.Windows.Shell;

namespace PeopleCounterModel
{
    #region Adv View Model...
    public class AdvancedViewModel : ViewModelBase
    {
        #region Events...
        /// <summary>
        /// Raised once per set-settings run, with true only when the run had no error, was not
        /// cancelled and returned a non-null result.
        /// </summary>
        public delegate void SetSettingsCompleteDelegate(bool pass);
        public event SetSettingsCompleteDelegate SetSettingsCompleteEvent;

        /// <summary>
        /// Carries the helper's ProgressPercentage unchanged.
        /// </summary>
        public delegate void SetSettingsProgressDelegate(int percent);
        public event SetSettingsProgressDelegate SetSettingsProgressEvent;
        #endregion

        #region Member Variables...
        private AdvancedHelper m_advancedHelper = new AdvancedHelper();
        #endregion


        #region Constructor...
        /// <summary>
        /// Handlers are attached once per view model and never removed, so the helper's callbacks
        /// reach this instance for its whole life.
        /// </summary>
        public AdvancedViewModel()
        {
            m_advancedHelper.AddCompleteHandler(AdvancedHelper.AdvancedHelperType.SET_SETTINGS, SetSettingsComplete);
            m_advancedHelper.AddProgressHandler(AdvancedHelper.AdvancedHelperType.SET_SETTINGS, SetSettingsProgress);
        }
        #endregion

        #region Property Handlers...
        /// <summary>
        /// Reads and writes the master's value only, and the change notification fires only when
        /// the new value differs from the stored one.
        /// </summary>
        public ushort DiscPreset 
        {  
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.FlashTable.DiscPreset;
                }
                return 0; 
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    if (Model.CurrentVirtualBlackfinGroup.Master.FlashTable.DiscPreset != value)
                    {
                        Model.CurrentVirtualBlackfinGroup.Master.FlashTable.DiscPreset = value;
                        NotifyPropertyChanged("DiscPreset");
                    }
                }
            }
        }
        /// <summary>
        /// Unlike the other settings, the setter copies the value into every unit's FlashTable. It
        /// raises the notification whenever a group with a master exists, even if nothing changed,
        /// while the getter still reads only the master.
        /// </summary>
        public bool Ghost 
        { 
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.FlashTable.Ghost;
                }
                return false;
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    foreach (VirtualBlackfin vb in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                    {
                        if (vb.FlashTable.Ghost != value)
                        {
                            vb.FlashTable.Ghost = value;
                        }
                    }
                    NotifyPropertyChanged("Ghost");
                }
            }
        }
        public ushort CountMode 
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.FlashTable.CountMode;
                }
                return 0;
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    if (Model.CurrentVirtualBlackfinGroup.Master.FlashTable.CountMode != value)
                    {
                        Model.CurrentVirtualBlackfinGroup.Master.FlashTable.CountMode = value;
                        NotifyPropertyChanged("CountMode");
                    }
                }
            }
        }

        public bool CoupleDetect
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.FlashTable.CoupleDetect;
                }
                return false;
            }
            set
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    if (Model.CurrentVirtualBlackfinGroup.Master.FlashTable.CoupleDetect != value)
                    {
                        Model.CurrentVirtualBlackfinGroup.Master.FlashTable.CoupleDetect = value;
                        NotifyPropertyChanged("CoupleDetect");
                    }
                }
            }
        }

        public bool PathMapSupported
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    string[] split = Model.CurrentVirtualBlackfinGroup.Master.Build.Split('.');
                    int a1 = int.Parse(split[0]);
                    int a2 = int.Parse(split[1]);
                    int a3 = int.Parse(split[2]);
                    int a4 = int.Parse(split[3]);
                    
                    if (a4 < 349)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Passes straight through to Model.PathMapping and notifies on every set, changed or not.
        /// </summary>
        public bool PathMapping
        {
            get { return Model.PathMapping; }
            set
            {
                Model.PathMapping = value;
                NotifyPropertyChanged("PathMapping");
            }
        }
        #endregion

        #region View Method Handlers...
        /// <summary>
        /// Raises a notification with a null name instead of a single property name. With
        /// INotifyPropertyChanged bindings this asks the view to re-read every property, picking up
        /// whichever group is now current in the model.
        /// </summary>
        public void Opening()
        {
            NotifyPropertyChanged(null);
        }

        /// <summary>
        /// Does nothing when there is no model, so no completion event follows; otherwise the
        /// current group is handed to the helper as is, even if it is null.
        /// </summary>
        public void SetSettings()
        {
            if (Model != null)
            {
                m_advancedHelper.StartSetSettings(Model.CurrentVirtualBlackfinGroup);
            }
        }
        #endregion

        #region Event Handlers...
        private void SetSettingsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (SetSettingsCompleteEvent != null)
            {
                // A cancelled or failed run, or one whose result is null, reports false; any
                // non-null result counts as a pass.
                SetSettingsCompleteEvent(e.Error != null || e.Cancelled || e.Result == null ? false : true);
            }
        }

        /// <summary>
        /// Forwards only when something has subscribed; otherwise the percentage is dropped.
        /// </summary>
        private void SetSettingsProgress(object sender, ProgressChangedEventArgs e)
        {
            if (SetSettingsProgressEvent != null)
            {
                SetSettingsProgressEvent(e.ProgressPercentage);
            }
        }
        #endregion
    }
    #endregion
}

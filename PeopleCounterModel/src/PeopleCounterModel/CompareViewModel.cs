/*
 * Relays a CompareHelper pre-check to its listeners and then runs the unit-to-file comparison for
 * the model's current VirtualBlackfinGroup. The constructor wires the helper's pre-check
 * completion and progress to PreCheckCompleteEvent and PreCheckProgressEvent. StartCompare
 * launches the pre-check on the group. Compare calls FileOps.CompareUnitsToFile and publishes the
 * outcome through CompareResult.
 */
using System;
using System.ComponentModel;
using Helpers;
using static Helpers.FileOperations;
using System.Windows;
using Translations.Resources;

namespace PeopleCounterModel
{
    public class CompareViewModel : ViewModelBase
    {
        public delegate void PreCheckCompleteDelegate(bool pass);
        public delegate void PreCheckProgressDelegate(int percent);

        CompareHelper m_compareHelper = new CompareHelper();

        public event PreCheckCompleteDelegate PreCheckCompleteEvent;
        public event PreCheckProgressDelegate PreCheckProgressEvent;

        public FileCompareCountingGroupWideResult CompareResult
        {
            get;
            set;
        }

        public CompareViewModel()
        {
            m_compareHelper.AddCompleteHandler(CompareHelper.CompareHelperType.PRE_CHECK, new RunWorkerCompletedEventHandler(PreCheckComplete));
            m_compareHelper.AddProgressHandler(CompareHelper.CompareHelperType.PRE_CHECK, new ProgressChangedEventHandler(PreCheckProgress));
        }

        private void PreCheckComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (PreCheckCompleteEvent != null)
            {
                // Passes true only for a run that threw nothing, was not cancelled and left a
                // non-null Result; a null Result counts as a failed check.
                PreCheckCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }
        }

        private void PreCheckProgress(object sender, ProgressChangedEventArgs e)
        {
            if (PreCheckProgressEvent != null)
            {
                // Forwards the helper's percentage unchanged.
                PreCheckProgressEvent(e.ProgressPercentage);
            }
        }

        /// <summary>
        /// Only starts the asynchronous check; its outcome arrives later through
        /// PreCheckCompleteEvent.
        /// </summary>
        public void StartCompare()
        {
            if (Model == null)
            {
                throw new Exception("CompareViewModel model null");
            }
            else
            {
                m_compareHelper.StartPreCheck(Model.CurrentVirtualBlackfinGroup);
            }
        }

        public bool Compare()
        {
            if (Model == null)
            {
                throw new Exception("ComapreViewModel model null");
            }
            else
            {
                CompareResult = Model.FileOps.CompareUnitsToFile(Model.CurrentVirtualBlackfinGroup);
                // CompareResult is already assigned in both failure cases below, but
                // PropertyChanged is raised only when the method returns true; any other result
                // counts as success.
                if (CompareResult.Result == FileCompareCountingGroupWideResult.GeneralResult.USER_CANCEL)
                {
                    return false;
                }
                else if (CompareResult.Result == FileCompareCountingGroupWideResult.GeneralResult.FAIL_UNIT_MIS_MATCH)
                {
                    MessageBox.Show(Translations.Resources.Translations.COMPARE_MISMATCH_FAIL);
                    return false;
                }
                NotifyPropertyChanged("CompareResult");
            }
            return true;
        }
    }
}

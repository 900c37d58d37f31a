/*
 * A WPF user control that steers a ground-plane restore to counters. On opening it runs a
 * pre-check through the view model and shows progress and results in an upload alert control. The
 * user then picks a file and views the ceiling grid before confirming the restore. The view model
 * reports back through four events hooked up in the ViewModel setter, so that setter has to run
 * before the dialog is opened. A private alert state (pre-check or restore) decides what the
 * alert's retry and close buttons do, and ModelEdited records whether a restore was started since
 * the last opening.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeopleCounterUserControls
{
    public partial class RestoreGroundPlaneDialog : UserControl
    {
        /// <summary>
        /// Raised with no arguments by the close button and by the alert's close button while in
        /// the pre-check state; closing the alert in the restore state does not raise it.
        /// </summary>
        public delegate void DialogClosed();
        public event DialogClosed DialogClosedEvent;
        private enum UploadAlertState { PRE_CHECK = 0, RESTORE = 1 };
        /// <summary>
        /// Set to PRE_CHECK on each opening and to RESTORE when RestoreData runs; as an enum field
        /// it also starts at PRE_CHECK, whose value is 0.
        /// </summary>
        private UploadAlertState m_currentUploadAlertState;                     // keep track of what state the upload alert is in

        private PeopleCounterModel.RestoreGroundPlaneDialogViewModel m_viewModel;

        /// <summary>
        /// False after each opening and true once RestoreData has run, even if that restore then
        /// fails, so the host can tell whether counters may have been changed.
        /// </summary>
        public bool ModelEdited
        {
            get;
            private set;
        }

        public PeopleCounterModel.RestoreGroundPlaneDialogViewModel ViewModel
        {
            get
            {
                return this.m_viewModel;
            }
            set
            {
                // The value must not be null, since its events are subscribed straight away below.
                this.m_viewModel = value;
                this.DataContext = this.m_viewModel;

                this.m_viewModel.PreCheckCompleteEvent += new PeopleCounterModel.RestoreGroundPlaneDialogViewModel.PreCheckCompleteDelegate(PreCheckComplete);
                this.m_viewModel.PreCheckProgressEvent += new PeopleCounterModel.RestoreGroundPlaneDialogViewModel.PreCheckProgressDelegate(PreCheckProgress);
                this.m_viewModel.RestoreUnitCompleteEvent += new PeopleCounterModel.RestoreGroundPlaneDialogViewModel.RestoreUnitCompleteDelegate(RestoreUnitComplete);
                this.m_viewModel.RestoreUnitProgressEvent += new PeopleCounterModel.RestoreGroundPlaneDialogViewModel.RestoreUnitProgressDelegate(RestoreUnitProgress);
                // The two ground-plane grid controls are given the same view model directly as
                // their data context.
                groundPlaneCeiling.DataContext = value;
                groundPlaneFile.DataContext = value;
            }
        }

        public RestoreGroundPlaneDialog()
        {
            this.InitializeComponent();
            // The alert's three buttons are wired once here; what retry and close do depends on
            // m_currentUploadAlertState at the time of the click.
            this.uploadAlertControl.AddButtonRetryClickHandler(buttonRetry_Click);
            this.uploadAlertControl.AddButtonNextClickHandler(buttonNext_Click);
            this.uploadAlertControl.AddButtonCloseClickHandler(Close_Click);
        }

        // Retry button is enabled in Pre check.  Perform pre check again.  Restore data if error has occured in restore data
        private void buttonRetry_Click(object sender, RoutedEventArgs e)
        {
            // In the pre-check state a retry puts the alert back to its pre-check look with an
            // empty progress bar and runs the pre-check again. In the restore state it calls
            // RestoreData, which restarts the restore with the current selection.
            switch (this.m_currentUploadAlertState)
            {
                case UploadAlertState.PRE_CHECK:
                    VisualStateManager.GoToState(this.uploadAlertControl, "RestorePreCheckState", false);
                    this.uploadAlertControl.resetProgressBar();
                    this.uploadAlertControl.Visibility = Visibility.Visible;
                    this.m_viewModel.StartPreCheck();
                    break;
                case UploadAlertState.RESTORE:
                    this.RestoreData();
                    break;
                default:
                    break;
            }
        }

        // handle user clicking close (either at precheck alert or at restore alert state
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Closing during the pre-check ends the whole dialog through DialogClosedEvent.
            // Closing after a restore only hides the alert, leaving the main display as it was.
            switch (this.m_currentUploadAlertState)
            {
                case UploadAlertState.PRE_CHECK:
                    this.uploadAlertControl.Visibility = Visibility.Collapsed;
                    if (this.DialogClosedEvent != null)
                    {
                        this.DialogClosedEvent();
                    }
                    break;
                case UploadAlertState.RESTORE:
                    this.uploadAlertControl.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Called once the precheck during the Restore has been completed
        /// </summary>
        private void PreCheckComplete(bool pass, int total, int unconfigured)
        {
            // The view model gives a pass flag, the number of counters found and how many of them
            // are unconfigured. For example, total 5 and unconfigured 0 shows only the found
            // count. Total 5 and unconfigured 2 shows both counts in the needs-configuring state.
            // A failed check shows the failed state, and the counts are not displayed.
            if (pass)
            {
                // show the counters found
                if (unconfigured == 0)
                {
                    this.uploadAlertControl.SetDevicesFoundText(total.ToString());
                    VisualStateManager.GoToState(this.uploadAlertControl, "RestorePreCheckCountersConfigured", false);
                }
                else
                {
                    this.uploadAlertControl.SetDevicesFoundText(total.ToString());
                    this.uploadAlertControl.SetDevicesUnconfiguredText(unconfigured.ToString());
                    VisualStateManager.GoToState(this.uploadAlertControl, "RestorePreCheckCountersNeedConfiguring", false);
                }
            }
            else // pre-check failed
            {
                VisualStateManager.GoToState(this.uploadAlertControl, "RestorePreCheckFailed", false);
            }
        }

        /// <summary>
        /// Update the progress bar as the pre check advances
        /// </summary>
        private void PreCheckProgress(int percent)
        {
            // The percentage goes straight to the alert's progress bar; its range is whatever the
            // view model reports.
            this.uploadAlertControl.updateProgress(percent);
        }

        /// <summary>
        /// Unit restore has finished, hide the modal cover and show the result
        /// </summary>
        private void RestoreUnitComplete(bool pass)
        {
            // The modal cover raised by RestoreData is taken down on both outcomes. The alert
            // state stays RESTORE, so retry runs the restore again and close just hides the alert.
            this.modal.Visibility = Visibility.Collapsed;

            if (pass)
            {
                VisualStateManager.GoToState(this.uploadAlertControl, "RestorePassed", false);
            }
            else
            {
                VisualStateManager.GoToState(this.uploadAlertControl, "RestoreFailed", false);
            }
        }

        /// <summary>
        /// Update the progress bar every time a counter is completed with the restore
        /// </summary>
        private void RestoreUnitProgress(int percent)
        {
            this.uploadAlertControl.updateProgress(percent);
        }

        /// <summary>
        /// Handle the dialog being visible by resetting the view model etc.
        /// </summary>
        public void restoreGroundPlaneDialogOpening()
        {
            // Each opening resets the view: ModelEdited is cleared, both grids are reset and
            // relabelled, the main display and confirmation grid are hidden, and Previous is
            // disabled. The alert is then shown in its pre-check look.
            this.ModelEdited = false;

            groundPlaneCeiling.setGrid();
            groundPlaneFile.setGrid();
            groundPlaneFile.Label = Translations.Resources.Translations.RESTORE_FILE;
            groundPlaneCeiling.Label = Translations.Resources.Translations.CEILING;

            MainDisplay.Visibility = Visibility.Collapsed;
            m_currentUploadAlertState = UploadAlertState.PRE_CHECK;
            VisualStateManager.GoToState(this.uploadAlertControl, "RestorePreCheckState", false);
            this.uploadAlertControl.Visibility = Visibility.Visible;
            PreviousButton.IsEnabled = false;
            ConfirmGrid.Visibility = Visibility.Collapsed;

            // The view model is re-initialised before the pre-check starts. The pre-check's
            // progress and result come back through PreCheckProgress and PreCheckComplete.
            m_viewModel.InitViewModel();

            m_viewModel.StartPreCheck();
        }
        
        // user clicks out of dialog box
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            // Hides this control itself, not just the alert, then tells the host.
            this.Visibility = Visibility.Collapsed;

            if (this.DialogClosedEvent != null)
            {
                this.DialogClosedEvent();
            }
        }

        private void buttonRestore_Click(object sender, RoutedEventArgs e)
        {
            string programmedCountersMsg =
                Translations.Resources.Translations.RESTORE_MESSAGEBOX_PROGRAM;
            string duplicateCounterMsg =
                Translations.Resources.Translations.RESTORE_MESSAGEBOX_CLASH;
            string noSelectionMsg =
                Translations.Resources.Translations.RESTORE_MESSAGEBOX_ERROR;
            string restoreDialogTitle =
                Translations.Resources.Translations.RESTORE_DIALOG;

            // With nothing selected, only an error box appears. Otherwise the user must confirm
            // with OK; Cancel does nothing.
            if (m_viewModel.AreCountersSelected())
            {
                if (System.Windows.MessageBox.Show(
                    programmedCountersMsg,
                    restoreDialogTitle,
                    System.Windows.MessageBoxButton.OKCancel)
                    == MessageBoxResult.OK)
                {
                    // Counters that match the current ones are restored without further questions.
                    if (m_viewModel.AreCountersTheSame())
                    {
                        RestoreData();
                    }
                    else
                    {
                        // Warn user about existing counters with same MACs and locations.
                        bool duplicateMacs = false;
                        bool duplicateLocations = false;

                        m_viewModel.DoesCounterAlreadyExits(
                            out duplicateMacs, 
                            out duplicateLocations);

                        // Only a clash on both MAC and location blocks the restore, and it shows
                        // the clash message. In every other case the user gets a notice and can
                        // still go ahead.
                        if (duplicateMacs)
                        {
                            if (duplicateLocations)
                            {
                                System.Windows.MessageBox.Show(duplicateCounterMsg);
                            }
                            else
                            {
                                RestoreWithNotice();
                            }
                        }  
                        else if (!duplicateMacs)
                        {
                            RestoreWithNotice();
                        }
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show(noSelectionMsg);
            }
        }

        private void RestoreWithNotice()
        {
            string restoreNotice =
                Translations.Resources.Translations.RESTORE_MESSAGEBOX_ID_ERROR;

            // The notice box has an empty title; only OK goes on to restore.
            if (System.Windows.MessageBox.Show(
                restoreNotice,
                "",
                System.Windows.MessageBoxButton.OKCancel)
                == System.Windows.MessageBoxResult.OK)
            {
                RestoreData();
            }
        }

        // Restore data
        private void RestoreData()
        {
            // Marked before the restore starts, so a failed or retried restore still counts as an
            // edit.
            this.ModelEdited = true;

            // The state must change before the alert is shown, so that the alert's retry and close
            // buttons act on the restore rather than the pre-check.
            this.m_currentUploadAlertState = UploadAlertState.RESTORE;
            VisualStateManager.GoToState(this.uploadAlertControl, "RestoreState", false);
            // The modal cover stays up until RestoreUnitComplete hides it, and the progress bar is
            // cleared before the view model starts sending progress.
            this.modal.Visibility = Visibility.Visible;
            this.uploadAlertControl.Visibility = Visibility.Visible;
            this.uploadAlertControl.resetProgressBar();
            this.m_viewModel.StartUnitRestore();
        }

        // user clicks next from restore selection
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves from the restore selection step to the ceiling grid step, which is the only
            // step from which Previous is enabled.
            this.RestoreSelection.Visibility = Visibility.Collapsed;
            this.groundPlaneCeiling.Visibility = Visibility.Visible;
            this.PreviousButton.IsEnabled = true;
        }

        // user clicks next on the upload alert, show the restore selection
        private void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            // Leaves the alert after the pre-check and reveals the main display at its selection
            // step, with the ceiling grid hidden.
            this.MainDisplay.Visibility = Visibility.Visible;
            this.RestoreSelection.Visibility = Visibility.Visible;
            this.uploadAlertControl.Visibility = Visibility.Collapsed;
            this.groundPlaneCeiling.Visibility = Visibility.Collapsed;
        }

        // user clicks previous button while at ground plane location screen
        private void PreviousButton_Click(object sender, RoutedEventArgs e)
        {
            // Goes back to the selection step and hides any file confirmation. The view model is
            // then re-initialised, just as on opening.
            PreviousButton.IsEnabled = false;
            ConfirmGrid.Visibility = Visibility.Collapsed;
            RestoreSelection.Visibility = Visibility.Visible;
            groundPlaneCeiling.Visibility = Visibility.Collapsed;

            m_viewModel.InitViewModel();
        }

        private void OpenFileButton_Click(object sender, RoutedEventArgs e)
        {
            string totalCounterMessage =
                Translations.Resources.Translations.RESTORE_MESSAGEBOX_TOTAL;
            string fileCounterMessage =
                Translations.Resources.Translations.RESTORE_MESSAGEBOX_FILE;
            string nextReminderMessage =
                Translations.Resources.Translations.RESTORE_MESSAGEBOX_NEXT;
            string nextConfirmMessage =
                Translations.Resources.Translations.RESTORE_MESSAGEBOX_NEXT_CONTINUE;

            try
            {
                int nrCountersInFile = 0;
                int nrCountersOnCeiling = 0;

                // The view model reports whether a file was opened, along with the number of
                // counters in the file and on the ceiling. A false result hides the confirmation
                // grid.
                if (m_viewModel.OpenRestoreFile(
                        out nrCountersInFile,
                        out nrCountersOnCeiling))
                {
                    ConfirmGrid.Visibility = Visibility.Visible;
                    CountersInFileLabel.Text = nrCountersInFile.ToString();
                    CountersOnCeilingLabel.Text = nrCountersOnCeiling.ToString();

                    // Unequal counts build a status line from the translated pieces. For example,
                    // 4 on the ceiling and 3 in the file gives the total message, " 4, ", the file
                    // message, " 3 ", and the reminder. Equal counts show the continue message
                    // instead.
                    if (nrCountersInFile != nrCountersOnCeiling)
                    {
                        PostCheckStatus.Text =
                            totalCounterMessage + " " +
                            nrCountersOnCeiling + ", " +
                            fileCounterMessage + " " +
                            nrCountersInFile + " " +
                            nextReminderMessage;
                    }
                    else
                    {
                        PostCheckStatus.Text = nextConfirmMessage;
                    }
                }
                else
                {
                    ConfirmGrid.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception)
            {
                // Any exception while opening or reading the file is reported as a mixed-network
                // error under the restore dialog title, and the confirmation grid keeps whatever
                // visibility it had.
                System.Windows.MessageBox.Show(
                    Translations.Resources.Translations.RESTORE_MIXED_NETWORK_ERROR_MSG,
                    Translations.Resources.Translations.RESTORE_DIALOG,
                    MessageBoxButton.OK);

                return;
            }
        }
    }
}

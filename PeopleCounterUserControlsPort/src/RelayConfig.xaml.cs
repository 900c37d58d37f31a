/*
 * Runs a relay settings dialog whose actions all go through the view model: opening reads the
 * flash settings, Program writes them, and Permanent makes them permanent. Each action shows an
 * upload alert overlay. The view model's progress and completion events move that alert through
 * its visual states. After a successful read, a failed relay rule check opens the node
 * configuration dialog, and its result passes the chosen master back to the view model.
 * m_currentUploadAlertState remembers the last action so Retry can repeat it. CloseOnNodeConfig
 * decides whether finishing node configuration closes the whole control. ViewModel must be set
 * before the dialog is opened or used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Translations.Resources;

namespace PeopleCounterUserControlsPort
{
    public partial class RelayConfig : UserControl
    {
        /// <summary>
        /// Records which of the three view-model actions the alert is showing, so buttonRetry_Click
        /// can start the same action again.
        /// </summary>
        enum UploadAlertState
        {
            OPENING, PROGRAM, PERMANENT
        }

        public delegate void DialogClosed();

        /// <summary>
        /// Raised with no arguments from CloseClicked, from buttonClose_Click, and from node
        /// configuration completion when CloseOnNodeConfig is true.
        /// </summary>
        public event DialogClosed DialogClosedEvent;

        public bool modelOpen;

        private PeopleCounterModel.RelayViewModel m_viewModel;

        /// <summary>
        /// Set just before each action starts and read only by buttonRetry_Click.
        /// </summary>
        private UploadAlertState m_currentUploadAlertState;

        /// <summary>
        /// Copied from the argument of OpenRelayConfigDialog. When true, the config panel stays
        /// hidden after a successful read, and node configuration completion hides the whole
        /// control.
        /// </summary>
        private bool CloseOnNodeConfig;

        public PeopleCounterModel.RelayViewModel ViewModel
        {
            protected get
            {
                return m_viewModel;
            }
            set
            {
                // A null value is rejected before any assignment, so the previous model and its
                // DataContext are kept.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                m_viewModel = value;

                // Makes the XAML bindings, including the validated text boxes, resolve against the
                // view model.
                this.DataContext = m_viewModel;

                m_viewModel.GetFlashTableCompleteEvent += GetFlashTableComplete;
                m_viewModel.GetFlashTableProgressEvent += GetFlashTableProgress;

                m_viewModel.WriteFlashTableCompleteEvent += WriteFlashTableComplete;
                m_viewModel.WriteFlashTableProgressEvent += WriteFlashTableProgress;

                m_viewModel.MakePermanentCompleteEvent += MakePermanentComplete;
                m_viewModel.MakePermanentProgressEvent += MakePermanentProgress;

                // Node configuration progress is written straight to the progress bar, while the
                // other actions go through updateProgress.
                m_viewModel.NodeConfigProgressEvent += (int v) => uploadAlertControl.progressBarUpload.Value = v;
                // The error flag is not read, so the alert is hidden whether node configuration
                // passed or failed.
                m_viewModel.NodeConfigCompleteEvent += (bool error) =>
                {
                    // True: the control, alert and config panel are hidden and the owner is
                    // notified. False: only the alert and the modal are hidden, and the config
                    // panel stays open.
                    if(CloseOnNodeConfig)
                    {
                        this.Visibility = Visibility.Collapsed;
                        this.uploadAlertControl.Visibility = Visibility.Collapsed;
                        this.Config.Visibility = Visibility.Collapsed;

                        if (DialogClosedEvent != null)
                        {
                            DialogClosedEvent();
                        }
                    }
                    else
                    {
                        this.uploadAlertControl.Visibility = Visibility.Collapsed;
                        this.modal.Visibility = Visibility.Collapsed;
                    }
                };
            }
        }

        /// <summary>
        /// Completion of GetFlashSettings, which is started by OpenRelayConfigDialog or by Retry in
        /// the OPENING state.
        /// </summary>
        private void GetFlashTableComplete(bool pass)
        {
            if(pass)
            {
                uploadAlertControl.Visibility = Visibility.Collapsed;
                // Hides the node dialog's modal that OpenRelayConfigDialog showed during the read.
                relayNodeConfigDialog.modal.Visibility = Visibility.Collapsed;

                if (!CloseOnNodeConfig)
                {
                    this.Config.Visibility = Visibility.Visible;
                }

                // Any result other than PASS shows the modal and opens node configuration for
                // every member of the current group. The constructor's lambda handles that
                // dialog's closing.
                if(m_viewModel.Model.CheckRelayRulesCurrentGroup() != PeopleCounterModel.PeopleCounterModelMain.RELAY_CHECK_RESULT.PASS)
                {
                    modal.Visibility = Visibility.Visible;
                    relayNodeConfigDialog.OpenRelayNodeConfigDialog(m_viewModel.Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins);
                }
                else
                {
                    modal.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // On failure the alert stays visible in its failed state. Retry then calls
                // GetFlashSettings again, because the recorded state is OPENING.
                VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogFailed", false);
            }
        }

        private void GetFlashTableProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        private void WriteFlashTableComplete(bool pass)
        {
            // The modal is hidden before the state change in both cases. The alert stays visible
            // to show the pass or fail state until Close is pressed.
            this.modal.Visibility = Visibility.Collapsed;

            if (pass)
            {
                VisualStateManager.GoToState(uploadAlertControl, "ProgramPassed", false);
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "ProgramFailed", false);
            }
        }

        private void WriteFlashTableProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        private void MakePermanentComplete(bool pass)
        {
            if (pass)
            {
                VisualStateManager.GoToState(uploadAlertControl, "PermanentPassed", false);
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "PermanentFailed", false);
            }

            // Unlike WriteFlashTableComplete, the modal is hidden after the visual state is set.
            modal.Visibility = Visibility.Collapsed;
        }

        private void MakePermanentProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        /// <summary>
        /// Wires the alert's Retry and Close buttons and starts collapsed until
        /// OpenRelayConfigDialog shows it.
        /// </summary>
        public RelayConfig()
        {
            InitializeComponent();

            uploadAlertControl.AddButtonRetryClickHandler(buttonRetry_Click);
            uploadAlertControl.AddButtonCloseClickHandler(buttonClose_Click);
            
            this.Visibility = Visibility.Collapsed;

            // If completed is true, the alert is shown in ProgramState and the master chosen in
            // the node control goes to the view model. The node configuration handlers in the
            // ViewModel setter hide the alert again. If completed is false, only the modal is
            // hidden.
            relayNodeConfigDialog.DialogClosedEvent += (bool completed) =>
            {
                if(completed)
                {
                    uploadAlertControl.Visibility = Visibility.Visible;
                    VisualStateManager.GoToState(uploadAlertControl, "ProgramState", false);
                    modal.Visibility = Visibility.Visible;
                 
                    // m_viewModel must already be set when this event fires, or this call throws.
                    m_viewModel.SetRelayMasterCurrentGroup(relayNodeConfigDialog.relayNodeConfigControl.GetMaster());
                }
                else
                {
                    this.modal.Visibility = Visibility.Collapsed;
                }
            };
        }

        private void ProgramClicked(object sender, RoutedEventArgs e)
        {
            // Validation.GetHasError reports binding validation errors on these six text boxes.
            // Any single error stops programming before the view model is called.
            if (Validation.GetHasError(txtHeartbeat1Pulsewidth)
                || Validation.GetHasError(txtHeartbeat2Pulsewidth)
                || Validation.GetHasError(txtHeartbeat1Period)
                || Validation.GetHasError(txtHeartbeat2Period)
                || Validation.GetHasError(txtLine1Pulsewidth)
                || Validation.GetHasError(txtLine2Pulsewidth))
            {
                MessageBox.Show("You must correct the highlighted fields before programming");
                return;
            }

            this.modal.Visibility = Visibility.Visible;

            // Recording PROGRAM makes Retry call WriteFlashSettings again after a failure.
            m_currentUploadAlertState = UploadAlertState.PROGRAM;
            VisualStateManager.GoToState(uploadAlertControl, "ProgramState", false);
            uploadAlertControl.resetProgressBar();
            
            uploadAlertControl.Visibility = Visibility.Visible;
            this.modal.Visibility = Visibility.Visible;

            // The result comes back through WriteFlashTableProgress and WriteFlashTableComplete.
            m_viewModel.WriteFlashSettings();
        }

        /// <summary>
        /// Runs no field validation. The result comes back through MakePermanentProgress and
        /// MakePermanentComplete.
        /// </summary>
        private void PermanentClicked(object sender, RoutedEventArgs e)
        {
            modal.Visibility = Visibility.Visible;

            m_currentUploadAlertState = UploadAlertState.PERMANENT;
            VisualStateManager.GoToState(uploadAlertControl, "PermanentState", false);
            uploadAlertControl.resetProgressBar();

            uploadAlertControl.Visibility = Visibility.Visible;
            this.modal.Visibility = Visibility.Visible;

            m_viewModel.MakePermanent();
        }

        private void CloseClicked(object sender, RoutedEventArgs e)
        {
            string programWarning = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_PROGRAM;
            string permanentWarning = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_PERMANENT;
            string closeWarning = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_CLOSE;

            // Three cases. If not programmed, warn about programming, and on OK close and mark
            // Programmed. If programmed but not permanent, warn about permanence. If both are
            // done, close without asking.
            if (!m_viewModel.Programmed)
            {
                if (MessageBox.Show(programWarning + Environment.NewLine + Environment.NewLine + closeWarning, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    this.Config.Visibility = Visibility.Collapsed;
                    this.Visibility = Visibility.Collapsed;

					// After this, a later close with the same view model skips the programming
					// warning and goes to the permanence check.
					m_viewModel.Programmed = true;
                }
            }
            else if (!m_viewModel.Permanent)
            {
                if (MessageBox.Show(permanentWarning + Environment.NewLine + Environment.NewLine + closeWarning, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    this.Visibility = Visibility.Collapsed;
                    this.Config.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
                this.Config.Visibility = Visibility.Collapsed;
            }

            // Cancel leaves the control visible, so the owner is only notified when one of the
            // branches actually hid it.
            if (DialogClosedEvent != null && this.Visibility == Visibility.Collapsed)
            {
                DialogClosedEvent();
            }
        }

        /// <summary>
        /// Shows the control with the config panel hidden and the alert in its opening state over
        /// the node dialog's modal. Then it starts reading the flash settings. The config panel is
        /// shown later by GetFlashTableComplete.
        /// </summary>
        public void OpenRelayConfigDialog(bool closeOnNodeConfig)
        {
            CloseOnNodeConfig = closeOnNodeConfig;

            this.Visibility = Visibility.Visible;
            this.Config.Visibility = Visibility.Collapsed;
            this.relayNodeConfigDialog.modal.Visibility = Visibility.Visible;

            m_currentUploadAlertState = UploadAlertState.OPENING;
            VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
            uploadAlertControl.resetProgressBar();
            uploadAlertControl.Visibility = Visibility.Visible;

            m_viewModel.GetFlashSettings();
        }

        /// <summary>
        /// Resets the progress bar, shows the alert and modal, and repeats the recorded action. For
        /// example, after ProgramFailed the state is PROGRAM, so ProgramState is entered and
        /// WriteFlashSettings is called.
        /// </summary>
        private void buttonRetry_Click(object sender, RoutedEventArgs e)
        {
            uploadAlertControl.resetProgressBar();
            uploadAlertControl.Visibility = Visibility.Visible;
            modal.Visibility = Visibility.Visible;

            switch (m_currentUploadAlertState)
            {
                case UploadAlertState.OPENING:
                    VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
                    m_viewModel.GetFlashSettings();
                    break;
                case UploadAlertState.PROGRAM:
                    VisualStateManager.GoToState(uploadAlertControl, "ProgramState", false);
                    m_viewModel.WriteFlashSettings();
                    break;
                case UploadAlertState.PERMANENT:
                    VisualStateManager.GoToState(uploadAlertControl, "PermanentState", false);
                    m_viewModel.MakePermanent();
                    break;
            }
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            // Hides the alert and config panel but leaves the control's own Visibility unchanged,
            // then notifies the owner.
            uploadAlertControl.Visibility = Visibility.Collapsed;
            Config.Visibility = Visibility.Collapsed;
            if (DialogClosedEvent != null)
            {
                DialogClosedEvent();
            }
        }

        private void btnNodeConfigClicked(object sender, RoutedEventArgs e)
        {
            // Uses the same six-field check as ProgramClicked, so node configuration cannot start
            // while any field has a validation error.
            if (Validation.GetHasError(txtHeartbeat1Pulsewidth)
                || Validation.GetHasError(txtHeartbeat2Pulsewidth)
                || Validation.GetHasError(txtHeartbeat1Period)
                || Validation.GetHasError(txtHeartbeat2Period)
                || Validation.GetHasError(txtLine1Pulsewidth)
                || Validation.GetHasError(txtLine2Pulsewidth))
            {
                MessageBox.Show("You must correct the highlighted fields before continuing");
                return;
            }

            modal.Visibility = Visibility.Visible;
            // Opens node configuration for every member of the current group. The constructor's
            // DialogClosedEvent lambda handles the result.
            relayNodeConfigDialog.OpenRelayNodeConfigDialog(m_viewModel.Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins);
        }
    }
}

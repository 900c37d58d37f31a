/*
 * Runs a dialog that reads settings through a view model, shows them for editing and writes them
 * back, using an upload alert overlay for progress and pass/fail states. Setting ViewModel makes
 * the model the DataContext and subscribes four handlers to its read and write progress and
 * completion events. OpenColdfireConfigDialog starts the read and ProgramClicked starts the write.
 * Each of them records the running operation in m_configState so that Retry on the alert repeats
 * the same call. Closing from the alert or from the dialog hides the control and raises
 * DialogClosedEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace PeopleCounterUserControlsPort
{
    public partial class ColdfireConfig : UserControl
    {
        public delegate void DialogClosed();
        public event DialogClosed DialogClosedEvent;

        private PeopleCounterModel.ColdfireConfigViewModel m_viewModel;

        public bool modelOpen;

        public PeopleCounterModel.ColdfireConfigViewModel ViewModel
        {
            get { return m_viewModel; }
            // The model must be assigned before OpenColdfireConfigDialog, Retry, ProgramClicked or
            // CloseClicked run, because each of them calls m_viewModel directly.
            set 
            { 
                m_viewModel = value;
                this.DataContext = m_viewModel;
                m_viewModel.GetColdfireSettingsCompleteEvent += GetColdfireSettingsComplete;
                m_viewModel.GetColdfireSettingsProgressEvent += GetColdfireSettingsProgress;
                m_viewModel.SetColdfireSettingsCompleteEvent += SetColdfireSettingsComplete;
                m_viewModel.SetColdfireSettingsProgressEvent += SetColdfireSettingsProgress;
            }
        }

        /// <summary>
        /// Remembers which of the two operations last ran, so buttonRetry_Click knows whether to
        /// read or to write again.
        /// </summary>
        private enum ColdfireConfigState
        {
            OPENING,
            PROGRAMING
        }
        private ColdfireConfigState m_configState;

        public ColdfireConfig()
        {
            InitializeComponent();
            // The alert's Retry and Close buttons are routed into this dialog, which decides what
            // they do from m_configState.
            uploadAlertControl.AddButtonRetryClickHandler(new RoutedEventHandler(buttonRetry_Click));
            uploadAlertControl.AddButtonCloseClickHandler(new RoutedEventHandler(buttonClose_Click));
        }

        private void buttonRetry_Click(object sender, RoutedEventArgs e)
        {
            // Each branch resets the overlay to its in-progress state before the call, so a failed
            // attempt's state and progress are cleared first.
            switch (m_configState)
            {
                case ColdfireConfigState.OPENING:
                    VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
                    uploadAlertControl.resetProgressBar();
                    uploadAlertControl.Visibility = Visibility.Visible;

                    // The result comes back through GetColdfireSettingsProgress and
                    // GetColdfireSettingsComplete.
                    m_viewModel.GetColdfireSettings();
                    break;
                case ColdfireConfigState.PROGRAMING:
                    VisualStateManager.GoToState(uploadAlertControl, "ProgramState", false);
                    uploadAlertControl.resetProgressBar();
                    uploadAlertControl.Visibility = Visibility.Visible;

                    m_viewModel.SetColdfireSettings();
                    break;
                default:
                    break;
            }
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            uploadAlertControl.Visibility = Visibility.Collapsed;
            // Hides the modal backdrop as well, so after a failed write the user gets back to the
            // page without a retry.
            modal.Visibility = Visibility.Collapsed;

            if (null != DialogClosedEvent)
            {
                DialogClosedEvent();
            }
        }

        /// <summary>
        /// On success the IPConfig panel is shown and the overlay hidden. On failure the overlay
        /// stays in OpeningDialogFailed so the user picks Retry or Close.
        /// </summary>
        private void GetColdfireSettingsComplete(bool pass)
        {
            if (pass)
            {
				IPConfig.Visibility = Visibility.Visible;

                uploadAlertControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogFailed", false);
            }
        }

        /// <summary>
        /// On success the alert stays visible in ProgramPassed while the backdrop is removed. On
        /// failure both stay up so that Retry can resend.
        /// </summary>
        private void SetColdfireSettingsComplete(bool pass)
        {
            if (pass)
            {
                VisualStateManager.GoToState(uploadAlertControl, "ProgramPassed", false);
                modal.Visibility = Visibility.Collapsed;
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "ProgramFailed", false);
            }
        }

        /// <summary>
        /// Read and write share one progress bar, which each start resets before the model reports
        /// percentages.
        /// </summary>
        private void GetColdfireSettingsProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        private void SetColdfireSettingsProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        /// <summary>
        /// Sets m_configState before calling the model, so that if the read fails, Retry repeats
        /// the read.
        /// </summary>
        public void OpenColdfireConfigDialog()
        {
            this.Visibility = Visibility.Visible;

            VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
            uploadAlertControl.resetProgressBar();
            uploadAlertControl.Visibility = Visibility.Visible;

            m_configState = ColdfireConfigState.OPENING;

            m_viewModel.GetColdfireSettings();
        }

        /// <summary>
        /// While the model reports NeedsProgramming the user must confirm with OK. On Cancel the
        /// control stays visible, so the visibility check below holds back DialogClosedEvent. On OK
        /// ClearProgrammedFlag is called on the model as the dialog closes.
        /// </summary>
        private void CloseClicked(object sender, RoutedEventArgs args)
        {
            string msg1 = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_PROGRAM;
            string msg2 = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_PERMANENT;
            string msg3 = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_CLOSE;
            if (m_viewModel.NeedsProgramming)
            {
                // The prompt is msg1 and msg3 separated by a blank line.
                if (MessageBox.Show(msg1 + Environment.NewLine + Environment.NewLine + msg3, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    IPConfig.Visibility = Visibility.Collapsed;
                    this.Visibility = Visibility.Collapsed;
                    m_viewModel.ClearProgrammedFlag();
                }
            }
            else
            {
                this.Visibility = Visibility.Collapsed;
                IPConfig.Visibility = Visibility.Collapsed;
            }

            if (null != DialogClosedEvent)
            {
                if (this.Visibility == Visibility.Collapsed)
                {
                    DialogClosedEvent();
                }
            }
        }

        /// <summary>
        /// Both branches show the overlay and backdrop, set PROGRAMING and call
        /// SetColdfireSettings. The static-address branch first needs ChangePassword to report
        /// matching password boxes, and on a mismatch nothing is sent.
        /// </summary>
        private void ProgramClicked(object sender, RoutedEventArgs args)
        {
            if (UseDHCP.IsChecked == true)
            {
                m_viewModel.UseDHCP = true;
                // Sets NeedsProgramming, which CloseClicked reads to decide whether to ask for
                // confirmation.
                m_viewModel.NeedsProgramming = true;
                VisualStateManager.GoToState(uploadAlertControl, "ProgramState", false);
                uploadAlertControl.resetProgressBar();
                uploadAlertControl.Visibility = Visibility.Visible;
                modal.Visibility = Visibility.Visible;

                m_configState = ColdfireConfigState.PROGRAMING;

                m_viewModel.SetColdfireSettings();
            }
            else
            {
                if (passwordControl.ChangePassword()) {
                    m_viewModel.UseDHCP = false;
                    VisualStateManager.GoToState(uploadAlertControl, "ProgramState", false);
                    uploadAlertControl.resetProgressBar();
                    uploadAlertControl.Visibility = Visibility.Visible;
                    modal.Visibility = Visibility.Visible;
                
                    m_configState = ColdfireConfigState.PROGRAMING;
				    
                    m_viewModel.SetColdfireSettings();
                }
                else
                {
                    MessageBox.Show("Passwords do not match!","Error",MessageBoxButton.OK);
                }
            }
        }

        private void BindingValidationError(object sender, ValidationErrorEventArgs e)
        {

        }
    }
}

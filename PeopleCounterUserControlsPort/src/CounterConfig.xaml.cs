using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Global;

namespace PeopleCounterUserControlsPort
{
    public partial class CounterConfig : UserControl
    {
        public delegate void DialogClosed(bool runWizard);
        public event DialogClosed DialogClosedEvent;

        // Type to describe what state the upload alert box is at
        private enum UploadAlertState { OPENING, PROGRAM, PERMANENT, DEFAULT };

        // member variables
        PeopleCounterModel.CounterConfigViewModel m_viewModel;
        private UnitOfMeasurement unitMeasurement;
        private UploadAlertState m_currentUploadAlertState = UploadAlertState.OPENING;

        // The view model behind the dialog, setting it hooks up all of the model's events
        public PeopleCounterModel.CounterConfigViewModel ViewModel
        {
            // Only derived controls can read the view model. Outside code can only assign it.
            protected get
            {
                return m_viewModel;
            }
            set
            {
                // Each assignment adds the handlers again and never removes the old ones. Setting
                // the same model twice makes every event fire twice into this control.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                m_viewModel = value;
                // The DataContext is set before the handlers are attached, so the bindings already
                // point at the new model once events begin to arrive.
                this.DataContext = m_viewModel;

                m_viewModel.GetFlashTableCompleteEvent += GetFlashTableComplete;
                m_viewModel.GetFlashTableProgressEvent += GetFlashTableProgress;
                m_viewModel.ProgramWorkerCompleteEvent += ProgramWorkerComplete;
                m_viewModel.ProgramWorkerProgressEvent += ProgramWorkerProgress;
                m_viewModel.PermanentWorkerCompleteEvent += PermanentWorkerComplete;
                m_viewModel.PermanentWorkerProgressEvent += PermanentWorkerProgress;
                m_viewModel.SaveNodeListWorkerCompleteEvent += SaveNodeListWorkerComplete;
                m_viewModel.SaveNodeListWorkerProgressEvent += SaveNodeListWorkerProgress;
                m_viewModel.ResetErrorsAndWarningsWorkerCompleteEvent += ResetErrorsAndWarningsWorkerComplete;
                m_viewModel.ResetErrorsAndWarningsWorkerProgressEvent += ResetErrorsAndWarningsWorkerProgress;
                m_viewModel.DefaultsPart1WorkerCompleteEvent += DefaultsPart1WorkerComplete;
                m_viewModel.DefaultsPart2WorkerCompleteEvent += DefaultsPart2WorkerComplete;
                m_viewModel.SaveVideoIDsWorkerProgressEvent += SaveVideoIDsWorkerProgressEvent;
                m_viewModel.DefaultsWorkerProgressEvent += DefaultsWorkerProgress;
            }
        }

        // Constructor
        public CounterConfig()
        {
            InitializeComponent();

            // Setup the upload alert controls, look in anywhere the upload alert will open and see how it's being used,
            // the events are being listened for to hide and show the control in those places based off of what state it is in
            // and/or what operation was completed to begin with.
            uploadAlertControl.AddButtonRetryClickHandler(new RoutedEventHandler(buttonRetry_Click));
            uploadAlertControl.AddButtonCloseClickHandler(new RoutedEventHandler(buttonClose_Click));
        }

        // On retry button click handler function
        private void buttonRetry_Click(object sender, RoutedEventArgs e)
        {
            // Reset the progress bar on the upload alert control
            uploadAlertControl.resetProgressBar();

            // Make the upload alert control visible
            uploadAlertControl.Visibility = Visibility.Visible;

            // Switch based off of which upload button originally opened this upload alert control
            // and reattempt it again based off of that
            switch (m_currentUploadAlertState)
            {
                // Retry repeats whichever operation last set m_currentUploadAlertState, so that
                // field has to be set before each operation starts.
                case UploadAlertState.OPENING:
                    VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
                    m_viewModel.GetUnitSettings();
                    break;
                case UploadAlertState.PROGRAM:
                    VisualStateManager.GoToState(uploadAlertControl, "ProgramState", false);
                    m_viewModel.ProgramUnit();
                    break;
                case UploadAlertState.PERMANENT:
                    modal.Visibility = Visibility.Visible;
                    Close.IsEnabled = false;
                    VisualStateManager.GoToState(uploadAlertControl, "PermanentState", false);
                    m_viewModel.PermanentUnit();
                    break;
                case UploadAlertState.DEFAULT:
                    VisualStateManager.GoToState(uploadAlertControl, "DefaultState", false);
                    m_viewModel.DefaultUnit();
                    break;
            }            
        }

        // On close button click handler function
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            // Make the upload alert control not visible
            uploadAlertControl.Visibility = Visibility.Collapsed;

            // Make the actual config dialog not visible
            ConfigDialog.Visibility = Visibility.Collapsed;

            // The alert's close button ends the session without any unsaved-changes prompt. It
            // also does not turn off the LEDs that configDialogOpening turned on.
            if (DialogClosedEvent != null)
            {
                // We have closed the dialog so inform that to the peoplecountercontrol, a callback is required
                // to have the package added back to the list of items to display to the user
                DialogClosedEvent(false);
            }
        }

        // Event handler for when we get the config file back from the unit
        private void GetFlashTableComplete(bool pass)
        {
            if (pass)
            {
                // Bring up the config dialog and hide the read config dialog
                ConfigDialog.Visibility = Visibility.Visible;
                // On success the alert is hidden and the settings grid is shown. On failure the
                // alert stays up for Retry or close.
                uploadAlertControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogFailed", false);
            }
        }

        // Event handler for when we get a packet back to update the progress bar
        private void GetFlashTableProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        // Event handler for when the validation worker is done either sending the new table or failing
        private void ProgramWorkerComplete(bool pass, PeopleCounterModel.PeopleCounterModelMain.VALIDATION_RESULT result)
        {
            // Here pass means the worker ran, not that the settings were accepted. Only the four
            // rule-violation results are handled: they show a rules state and keep Close disabled.
            // Any other result leaves the alert as it is, and that alert is then finished by
            // SaveNodeListWorkerComplete.
            if (pass)
            {
                switch(result)
                {
                    case PeopleCounterModel.PeopleCounterModelMain.VALIDATION_RESULT.FAIL_UNIQUE:
                        modal.Visibility = Visibility.Collapsed;
                        VisualStateManager.GoToState(uploadAlertControl, "ProgramRulesID", false);
                        Close.IsEnabled = false;
                        break;
                    case PeopleCounterModel.PeopleCounterModelMain.VALIDATION_RESULT.FAIL_UNCONFIGURED:
                        modal.Visibility = Visibility.Collapsed;
                        VisualStateManager.GoToState(uploadAlertControl, "ProgramRules127", false);
                        Close.IsEnabled = false;
                        break;
                    case PeopleCounterModel.PeopleCounterModelMain.VALIDATION_RESULT.FAIL_POSITION:
                        modal.Visibility = Visibility.Collapsed;
                        VisualStateManager.GoToState(uploadAlertControl, "ProgramRulesFarApart", false);
                        Close.IsEnabled = false;
                        break;
                    case PeopleCounterModel.PeopleCounterModelMain.VALIDATION_RESULT.FAIL_MINOVERLAP:
                        modal.Visibility = Visibility.Collapsed;
                        VisualStateManager.GoToState(uploadAlertControl, "ProgramRulesTooClose", false);
                        Close.IsEnabled = false;
                        break;
                }

            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "ProgramFailed", false);
            }
        }

        // Event handler for when we get a packet back to update the progress bar
        private void ProgramWorkerProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        // Event handler for when teh permanent worker is done either sending the new table or failing
        private void PermanentWorkerComplete(bool pass)
        {
            if (pass)
            {
                VisualStateManager.GoToState(uploadAlertControl, "PermanentPassed", false);
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "PermanentFailed", false);
            }

            // Permanent clears the modal and re-enables Close on both pass and fail, unlike
            // Program.
            modal.Visibility = Visibility.Collapsed;
            Close.IsEnabled = true;
        }

        // Event handler for when we get a packet back to update the progress bar
        private void PermanentWorkerProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        // Event handler for when we get a packet back to update the progress bar from saving video IDs
        private void SaveVideoIDsWorkerProgressEvent(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        // Event handler for when teh save node list worker is done either sending the new table or failing
        private void SaveNodeListWorkerComplete(bool pass)
        {
             // The overlay is removed whatever the result. Close is re-enabled only on success, so
             // a failed save leaves Close disabled until Retry or the alert's own close button.
             modal.Visibility = Visibility.Collapsed;

             if (pass)
             {
                 VisualStateManager.GoToState(uploadAlertControl, "ProgramPassed", false);
                 Close.IsEnabled = true;
                 buttonResetErrors.IsEnabled = true;
             }
             else
             {
                 VisualStateManager.GoToState(uploadAlertControl, "ProgramFailed", false);
             }
        }

        // Event handler for when we get a packet back to update the progress bar for save notelist
        private void SaveNodeListWorkerProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        // Event handler for when the worker is done with resetting the errors & warnings
        private void ResetErrorsAndWarningsWorkerComplete(bool pass)
        {
        }

        // Event handler for when we get a packet back to update the progress bar for reset errors & warnings
        private void ResetErrorsAndWarningsWorkerProgress(int percent)
        {
        }

        // Event handler for when teh DefaultsPart1Complete worker is done
        private void DefaultsPart1WorkerComplete(bool pass)
        {
            // Only failure is handled here. On success the alert stays in DefaultState until
            // DefaultsPart2WorkerComplete reports.
            if (pass == false)
            {
                VisualStateManager.GoToState(uploadAlertControl, "DefaultFailed", false);
                Close.IsEnabled = false;
                modal.Visibility = Visibility.Collapsed;
                // After a failed default the panel is hidden and the owner is asked to run the
                // wizard. DialogClosedEvent(true) is the only path that requests the wizard.
                MessageBox.Show("Defaulting the unit failed, in order to restore the network you must complete the wizard");
                this.Visibility = Visibility.Collapsed;    // close the number circle/button group ui (does not actually close control.)
                if (DialogClosedEvent != null)
                {
                    // We have closed the dialog so inform that to the peoplecountercontrol, a callback is required
                    // to have the package added back to the list of items to display to the user
                    DialogClosedEvent(true); // signal the user to start the wizard to restore the device via the net
                }
            }
                // this is my dividing point, no more radios should be needed until we save the part 2 default                    
                        
        }

        // Event handler for when teh DefaultsPart2 worker is done
        private void DefaultsPart2WorkerComplete(bool pass)
        {
            modal.Visibility = Visibility.Collapsed;

            if (pass)
            {
                
                // Compares the board name exactly, including case. Any other board, including a
                // null Board, takes the 127 path and keeps Close disabled.
                if (ViewModel.Board == "ValCam")
                {
                    VisualStateManager.GoToState(uploadAlertControl, "DefaultPassedValcam", false);
                    Close.IsEnabled = true;
                }
                else
                {
                    VisualStateManager.GoToState(uploadAlertControl, "DefaultPassed127", false);
                    Close.IsEnabled = false;
                }

            }
            else
            {
                // On this path the modal and the alert state are left alone; only the whole
                // control is hidden.
                Close.IsEnabled = false;
                MessageBox.Show("Defaulting the unit failed, in order to restore the network you must complete the wizard");
                this.Visibility = Visibility.Collapsed;    // close the number circle/button group ui (does not actually close control.)
                if (DialogClosedEvent != null)
                {
                    // We have closed the dialog so inform that to the peoplecountercontrol, a callback is required
                    // to have the package added back to the list of items to display to the user
                    DialogClosedEvent(true); // signal the user to start the wizard to restore the device via the net
                }
            }
        }

        // Event handler for when we get a packet back to update the progress bar for defaulting a unit
        private void DefaultsWorkerProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        // On close click handler function
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Do not have the test scene look anymore

            m_viewModel.TurnOffLEDS();

            // close button click
            // get user confirmation to close, defaults aside, who knows whats going on at the moment.
            string programMessage = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_PROGRAM;
            string permanentMessage = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_PERMANENT;
            string closeMessage = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_CLOSE;

            // If we haven't closed it, prompt the user about that and then close it
            if (!m_viewModel.Programmed)
            {
                if (MessageBox.Show(programMessage + System.Environment.NewLine +
                                    System.Environment.NewLine +
                                    closeMessage, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // close number circle ui (does not close control.)
                    ConfigDialog.Visibility = Visibility.Collapsed;
                    // close the config dialog
                    this.Visibility = Visibility.Collapsed;
                    m_viewModel.ClearProgrammedFlag();               
                }
            }
            else if (!m_viewModel.Permanent)
            {
                if (MessageBox.Show(permanentMessage + System.Environment.NewLine +
                                    System.Environment.NewLine +
                                    closeMessage, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // Close the config dialog
                    this.Visibility = Visibility.Collapsed;
                    // close number circle ui (does not close control.)
                    ConfigDialog.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // close the config dialogn
                this.Visibility = Visibility.Collapsed;
                // close number circle ui (does not close control.)
                ConfigDialog.Visibility = Visibility.Collapsed;
            }

            // Clears only the red validation backgrounds that grid_BindingValidationError painted,
            // so the next opening does not show stale errors. This runs even when the user
            // cancelled the close prompt and the dialog stays open. It relies on every TextBox in
            // Configure having a SolidColorBrush background, which the XAML sets to White for each
            // one.
            foreach (UIElement element in Configure.Children)
            {
                if (element is TextBox)
                {                    
                    TextBox tb = element as TextBox;
                   
                    var brush = tb.Background as SolidColorBrush;

                    var color = brush.Color;

                    if (color == Colors.Red)
                    {
                        tb.Background = new SolidColorBrush(Colors.White);
                    } 
                }                
            }

            // Only notifies when one of the branches above actually hid the control. A cancelled
            // prompt leaves it visible, so no close is reported.
            if (DialogClosedEvent != null && this.Visibility == Visibility.Collapsed)
            {               
                // We have closed the dialog so inform that to the peoplecountercontrol, a callback is required
                // to have the package added back to the list of items to display to the user
                DialogClosedEvent(false);
            }
        }

        // Update error feedback based off of data context and possible errors
        private void grid_BindingValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                (e.OriginalSource as Control).Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
            }
            else if (e.Action == ValidationErrorEventAction.Removed)
            {
                (e.OriginalSource as Control).Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            }
        }

        // On Program click handler function
        private void OnProgram(object sender, RoutedEventArgs e)
        {
            // The order of these steps matters: set the modal and the state first, then reset the
            // progress, then start the worker. The worker can report progress or completion once
            // ProgramUnit is called, so the alert has to be ready before that.
            modal.Visibility = Visibility.Visible;
            m_currentUploadAlertState = UploadAlertState.PROGRAM;
            VisualStateManager.GoToState(uploadAlertControl, "ProgramState", false);
            uploadAlertControl.resetProgressBar();
            uploadAlertControl.Visibility = Visibility.Visible;
            // Close stays disabled until a completion handler turns it back on. The handlers for
            // failed or rule-violating programming leave it off.
            Close.IsEnabled = false;
            m_viewModel.ProgramUnit();
        }
        
        // On Permanent click handler function
        private void Permanent_Click(object sender, RoutedEventArgs e)
        {
            // Follows the same order as OnProgram. PermanentWorkerComplete is the handler that
            // re-enables Close, whether the operation passed or failed.
            modal.Visibility = Visibility.Visible;
            m_currentUploadAlertState = UploadAlertState.PERMANENT;
            VisualStateManager.GoToState(uploadAlertControl, "PermanentState", false);
            uploadAlertControl.resetProgressBar();
            uploadAlertControl.Visibility = Visibility.Visible;
            Close.IsEnabled = false;
            m_viewModel.PermanentUnit();
        }

        // On Reset Errors And Warnings click handler function
        private void buttonResetErrors_Click(object sender, RoutedEventArgs e)
        {
            // Get confirmation from the user to continue with resetting errors
            string resetErrorsMessage = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_RESET_ERRORS;
            string resetErrorsTitle = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_RESET_ERRORS_TITLE;

            // reset the dropdown errors and warnings
            if (MessageBox.Show(resetErrorsMessage, resetErrorsTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            { 
                // The reset-errors completion and progress handlers do nothing, so this operation
                // shows no alert or progress.
                m_viewModel.ResetErrorsAndWarnings();
            }
        }

        // On Default click handler function
        private void Default_Click(object sender, RoutedEventArgs e)
        {
            // default button click
            // get user confirmation that they want to defautl the file.
            string defaultMessage = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_DEFAULT;
            string defaultTitle = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_DEFAULT_TITLE;
            // Hides the overlay before the confirmation box. If the user cancels, the overlay
            // stays hidden while the rest of the dialog is left as it was.
            modal.Visibility = Visibility.Collapsed;
            
            // Confirm that we are trying to default the unit
            if (MessageBox.Show(defaultMessage, defaultTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                m_currentUploadAlertState = UploadAlertState.DEFAULT;
                VisualStateManager.GoToState(uploadAlertControl, "DefaultState", false);
                modal.Visibility = Visibility.Visible;
                uploadAlertControl.resetProgressBar();
                uploadAlertControl.Visibility = Visibility.Visible;
                Close.IsEnabled = false;
                // we confirmed the purpose of the defaults so lets tell the model to default the file
                m_viewModel.DefaultUnit();
            }
        }

        // Function to tell the dialog that a new set of information has been requested and that it needs to be displayed
        public void configDialogOpening()
        {
            Close.IsEnabled = true;
            // Make the config dialog visible
            this.Visibility = Visibility.Visible;
            // Make the dialog that has the raw text not visible
            ConfigDialog.Visibility = Visibility.Collapsed;

            // Make the upload alert control visible and reset the progress bar
            m_currentUploadAlertState = UploadAlertState.OPENING;
            // The opening state goes first so that a failed read goes to OpeningDialogFailed and
            // Retry calls GetUnitSettings again.
            VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
            uploadAlertControl.resetProgressBar();
            uploadAlertControl.Visibility = Visibility.Visible;

            // new set unit of measurement
            unitMeasurement = Global.GlobalData.unitmeasurement;
            // Any unit other than Metric shows the inch labels. Only the labels change here;
            // no values are converted.
            if (unitMeasurement == Global.UnitOfMeasurement.Metric)
            {
                textboxHeightUnitsCM.Visibility = Visibility.Visible;
                textboxXYUnitsCM.Visibility = Visibility.Visible;
                textboxHeightUnitsINCH.Visibility = Visibility.Collapsed;
                textboxXYUnitsINCH.Visibility = Visibility.Collapsed;
            }
            else
            {
                textboxHeightUnitsCM.Visibility = Visibility.Collapsed;
                textboxXYUnitsCM.Visibility = Visibility.Collapsed;
                textboxHeightUnitsINCH.Visibility = Visibility.Visible;
                textboxXYUnitsINCH.Visibility = Visibility.Visible;
            }

            // show test scene
            m_viewModel.TurnOnLEDS();

            // Get the information that needs to be displayed from the unit
            m_viewModel.GetUnitSettings();
        }

        // Deselect the text box
        private void textBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Focus another element first so that the text box will deselect
            Close.Focus();

            //Focus current element
            (sender as TextBox).Focus();
            
            // Reason I am using this code for my only control hack, needing to referance another control inside the constructor
            // does not seem to work, it will frequently throw exceptions in the middle of nowhere, causing the entire user appilcation
            // to stop, core, and leave debugging with no where to go.
        }
    }
}

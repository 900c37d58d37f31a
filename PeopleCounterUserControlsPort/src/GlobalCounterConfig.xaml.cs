/*
 * Code-behind for a panel that loads sensor settings through a view model, lets the user program
 * the units or make them permanent, and shows progress and results in an upload alert control. A
 * flow starts in globalCounterConfigOpening, OnProgram or Permanent_Click. Each records the alert
 * state, puts the alert into a visual state, resets its progress bar and calls the matching view
 * model method. The view model reports back through the progress and completion events hooked up
 * in the ViewModel setter, and the recorded state lets Retry repeat the last operation. ViewModel
 * has to be set first, since every flow calls m_viewModel without a null check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Global;
using System.Windows.Media;
using PeopleCounterModel;

namespace PeopleCounterUserControlsPort
{
    public partial class GlobalCounterConfig : UserControl
    {
        /// <summary>
        /// Signature for DialogClosedEvent handlers; closing passes no data.
        /// </summary>
        public delegate void DialogClosed();

        /// <summary>
        /// Copy of GlobalData.unitmeasurement taken on opening, used only to choose which radio
        /// button starts checked.
        /// </summary>
        private UnitOfMeasurement unitMeasurement;
        
        /// <summary>
        /// Raised by the alert's Close button whenever there is a subscriber, and by Close_Click
        /// only once the panel has actually been collapsed.
        /// </summary>
        public event DialogClosed DialogClosedEvent;
        /// <summary>
        /// Which long-running operation the upload alert is showing, so buttonRetry_Click knows
        /// which one to start again.
        /// </summary>
        private enum UploadAlertState
        {
            OPENING,
            PROGRAM,
            PERMANENT,
        }
        /// <summary>
        /// Starts as OPENING, the enum's first member, until a flow sets it.
        /// </summary>
        private UploadAlertState m_currentUploadAlertState;

        private GlobalConfigViewModel m_viewModel;

        /// <summary>
        /// The getter is protected, so outside code can only assign a view model, not read it back.
        /// </summary>
        public GlobalConfigViewModel ViewModel
        {
            protected get { return m_viewModel; }

            set
            {
                // A null value throws before any field, DataContext or event is touched.
                if (value == null)
                    throw new ArgumentNullException();

                // Set this up as the view's DataContext
                m_viewModel = value;
                // Makes the view model the binding source for the XAML bindings.
                DataContext = m_viewModel;

                //Set up the delegate callback
                m_viewModel.GetFlashTableCompleteEvent += GetFlashTableComplete;
                // Each assignment adds all six handlers without removing earlier ones, so handlers
                // attached to a previous view model stay attached.
                m_viewModel.GetFlashTableProgressEvent += GetFlashTableProgress;

                m_viewModel.ProgramWorkerCompleteEvent += ProgramWorkerComplete;
                m_viewModel.ProgramWorkerProgressEvent += ProgramWorkerProgress;

                m_viewModel.PermanentWorkerCompleteEvent += PermanentWorkerComplete;
                m_viewModel.PermanentWorkerProgressEvent += PermanentWorkerProgress;
            }
        }

        /// <summary>
        /// InitializeComponent runs first because the named XAML elements used below are null until
        /// it has loaded them.
        /// </summary>
        public GlobalCounterConfig()
        {
            // Load the XAML 
            InitializeComponent();

            //Wire-up buttons of the uploadAlertControl to this instance...
            uploadAlertControl.AddButtonRetryClickHandler(new RoutedEventHandler(buttonRetry_Click));
            // Routes the alert's Retry and Close buttons to this control's handlers.
            uploadAlertControl.AddButtonCloseClickHandler(new RoutedEventHandler(buttonClose_Click));

            //subscribe to the dtControl's NewTimeCreated event...
            dtControl.NewTimeCreatedEvent += dtControl_NewTimeCreatedEvent;

        }

        /// <summary>
        /// Counts TextBoxes directly inside Configure whose solid background is red, which is how
        /// grid_BindingValidationError marks an invalid field.
        /// </summary>
        void dtControl_NewTimeCreatedEvent()
        {
            int count = 0;
            foreach (var ctrl in Configure.Children)
            {
                //look at the textBoxes
                if (ctrl is TextBox)
                {
                    var tb = ctrl as TextBox;

                    var color = (tb.Background as SolidColorBrush).Color;
                    if (color == Colors.Red)
                    {
                        ++count;
                    }
                }
            }
        }

        /// <summary>
        /// Repeats the step for the recorded state, using the same visual state, progress reset and
        /// view model call as the method that first started it. OPENING does not show the modal
        /// overlay; PERMANENT also disables Close until PermanentWorkerComplete runs.
        /// </summary>
        private void buttonRetry_Click(object sender, RoutedEventArgs e)
        {
            switch (m_currentUploadAlertState)
            {
                case UploadAlertState.OPENING:
                    VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
                    uploadAlertControl.resetProgressBar();
                    uploadAlertControl.Visibility = Visibility.Visible;

                    m_viewModel.GetUnitSettings();
                    break;

                case UploadAlertState.PROGRAM:
                    modal.Visibility = Visibility.Visible;
                    VisualStateManager.GoToState(uploadAlertControl, "ProgramState", false);
                    uploadAlertControl.resetProgressBar();
                    uploadAlertControl.Visibility = Visibility.Visible;

                    m_viewModel.ProgramUnits();
                    break;

                case UploadAlertState.PERMANENT:
                    modal.Visibility = Visibility.Visible;
                    Close.IsEnabled = false;
                    VisualStateManager.GoToState(uploadAlertControl, "PermanentState", false);
                    uploadAlertControl.resetProgressBar();
                    uploadAlertControl.Visibility = Visibility.Visible;

                    m_viewModel.PermanentUnits();
                    break;
            }
        }

        /// <summary>
        /// Unlike Close_Click, this hides only the alert and raises DialogClosedEvent without
        /// checking for unprogrammed or non-permanent units.
        /// </summary>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            // Hides the upload alert control
            uploadAlertControl.Visibility = Visibility.Collapsed;

            //Closes the Global Card Counter Dialog
            if (DialogClosedEvent != null)
            {
                DialogClosedEvent();
            }
        }
        /// <summary>
        /// On success, shows the Global panel, hides the alert and enables Close. On failure, the
        /// alert stays visible in its failed state so the user can pick Retry or Close.
        /// </summary>
        private void GetFlashTableComplete(bool pass)
        {
            if (pass)
            {
                Global.Visibility = Visibility.Visible;
                uploadAlertControl.Visibility = Visibility.Collapsed;
                Close.IsEnabled = true;
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogFailed", false);
            }
        }

        /// <summary>
        /// Passes the view model's percentage straight to the alert's progress bar; the same is
        /// done for the program and permanent flows.
        /// </summary>
        private void GetFlashTableProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        /// <summary>
        /// Close is enabled only after a successful program, while the modal overlay is hidden
        /// whatever the outcome.
        /// </summary>
        private void ProgramWorkerComplete(bool pass)
        {
            if (pass)
            {
                VisualStateManager.GoToState(uploadAlertControl, "ProgramPassed", false);
                Close.IsEnabled = true;
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "ProgramFailed", false);
            }
            modal.Visibility = Visibility.Collapsed;
        }

        private void ProgramWorkerProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        /// <summary>
        /// Close is enabled on both outcomes, undoing the disabling done in Permanent_Click or the
        /// PERMANENT retry.
        /// </summary>
        private void PermanentWorkerComplete(bool pass)
        {
            Close.IsEnabled = true;
            if (pass)
            {
                VisualStateManager.GoToState(uploadAlertControl, "PermanentPassed", false);
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "PermanentFailed", false);
            }
            modal.Visibility = Visibility.Collapsed;
        }

        private void PermanentWorkerProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }

        /// <summary>
        /// Entry point that shows the panel and starts loading the unit settings; the result comes
        /// back through GetFlashTableComplete.
        /// </summary>
        public void globalCounterConfigOpening()
        {
            Visibility = Visibility.Visible;
            m_currentUploadAlertState = UploadAlertState.OPENING;

            // Show the "Opening" alert in order to indicate that we're waiting for the Sensor's configuration data to arrive
            VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
            uploadAlertControl.resetProgressBar();
            uploadAlertControl.Visibility = Visibility.Visible;

            // Check the user selected unit of measurement
            unitMeasurement = GlobalData.unitmeasurement;
            // Any value other than Metric selects the imperial button.
            if (unitMeasurement == UnitOfMeasurement.Metric)
            {
                this.radioMetric.IsChecked = true;
                this.radioImperial.IsChecked = false;
            }
            else
            {
                this.radioMetric.IsChecked = false;
                this.radioImperial.IsChecked = true;
            }

            m_viewModel.GetUnitSettings();
        }

        // Button related event handling methods	
        private void Close_Click(object sender, RoutedEventArgs e)
        {

            string progMsg = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_PROGRAM;
            string permaMsg = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_PERMANENT;
            string closeMsg = Translations.Resources.Translations.CONFIG_DIALOG_MESSAGEBOX_CLOSE;

            // Both counts are read first, and unprogrammed units take precedence: with 2
            // unprogrammed and 3 non-permanent units, only the program warning is shown.
            int numberOfUnitsNotProgrammed = m_viewModel.NumberOfUnitsNotProgrammed();
            int numberOfUnitsNotPermanented = m_viewModel.NumberOfUnitsNotPermanented();
            if (numberOfUnitsNotProgrammed > 0)
            {
                MessageBoxResult result = MessageBox.Show(progMsg + Environment.NewLine + Environment.NewLine + closeMsg, "", MessageBoxButton.OKCancel);

                if (result == MessageBoxResult.OK)
                {
                    // On Cancel the panel stays visible, so the event check at the end of this
                    // method does not fire.
                    Visibility = Visibility.Collapsed;
                    Global.Visibility = Visibility.Collapsed;
                }
            }
            else if (numberOfUnitsNotPermanented > 0)
            {
                MessageBoxResult result = MessageBox.Show(permaMsg + Environment.NewLine + Environment.NewLine + closeMsg, "", MessageBoxButton.OKCancel);

                if (result == MessageBoxResult.OK)
                {
                    Visibility = Visibility.Collapsed;
                    Global.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                Visibility = Visibility.Collapsed;
                Global.Visibility = Visibility.Collapsed;
            }

            // Red fields are reset to white whether or not the user cancelled, so the panel no
            // longer marks them as invalid.
            foreach (var ctrl in Configure.Children)
            {
                //look at the textBoxes
                if (ctrl is TextBox)
                {
                    var tb = ctrl as TextBox;

                    var color = (tb.Background as SolidColorBrush).Color;
                    if (color == Colors.Red)
                    {
                        tb.Background = new SolidColorBrush(Colors.White);
                    }
                }
            }

            //reset the dtControl back to white
            dtControl.ChangeHourMinSecBackground(new SolidColorBrush(Colors.White));

            // Raised only if one of the branches above actually collapsed the panel.
            if (DialogClosedEvent != null && Visibility == Visibility.Collapsed)
            {
                DialogClosedEvent();
            }
        }

        /// <summary>
        /// Colours the control that raised the validation error: red when an error is added and
        /// white when it is removed. The red colour is what dtControl_NewTimeCreatedEvent and
        /// Close_Click look for.
        /// </summary>
        private void grid_BindingValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                (e.OriginalSource as Control).Background = new SolidColorBrush(Colors.Red);
            }
            else if (e.Action == ValidationErrorEventAction.Removed)
            {
                (e.OriginalSource as Control).Background = new SolidColorBrush(Colors.White);
            }
        }

        /// <summary>
        /// Starts programming the units. Unlike Permanent_Click, it leaves Close enabled while the
        /// operation runs.
        /// </summary>
        private void OnProgram(object sender, RoutedEventArgs e)
        {
            modal.Visibility = Visibility.Visible;

            //
            //don't do anymore validation here!
            //(the validation is done prior to this method call i.e. in the xaml)
            //

            m_currentUploadAlertState = UploadAlertState.PROGRAM;

            // Show the "Program" alert in order to indicate that we're waiting for the Sensor's configuration data to arrive
            VisualStateManager.GoToState(uploadAlertControl, "ProgramState", false);
            uploadAlertControl.resetProgressBar();
            uploadAlertControl.Visibility = Visibility.Visible;

            m_viewModel.ProgramUnits();
        }

        /// <summary>
        /// Starts making the settings permanent, with the modal overlay shown and Close disabled
        /// until PermanentWorkerComplete.
        /// </summary>
        private void Permanent_Click(object sender, RoutedEventArgs e)
        {
            modal.Visibility = Visibility.Visible;

            m_currentUploadAlertState = UploadAlertState.PERMANENT;

            // Show the "Permanent" alert in order to indicate that we're waiting for the Sensor's configuration data to arrive
            VisualStateManager.GoToState(uploadAlertControl, "PermanentState", false);
            uploadAlertControl.resetProgressBar();
            uploadAlertControl.Visibility = Visibility.Visible;
            Close.IsEnabled = false;

            m_viewModel.PermanentUnits();
        }

        /// <summary>
        /// Moving focus to Close and back makes the TextBox lose focus on every key release, so a
        /// binding that updates on lost focus pushes and validates the text while the user types.
        /// </summary>
        private void textBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            //mimic loosing focus from the textBox:
            Close.Focus();
            (sender as TextBox).Focus();
        }

        /// <summary>
        /// Stores the choice globally, where globalCounterConfigOpening reads it the next time the
        /// panel opens.
        /// </summary>
        private void radioMetric_Checked(object sender, RoutedEventArgs e)
        {
            GlobalData.unitmeasurement = UnitOfMeasurement.Metric;
        }

        /// <summary>
        /// Imperial is stored whenever the metric button becomes unchecked.
        /// </summary>
        private void radioMetric_Unchecked(object sender, RoutedEventArgs e)
        {
            GlobalData.unitmeasurement = UnitOfMeasurement.Imperial;
        }

    }
}

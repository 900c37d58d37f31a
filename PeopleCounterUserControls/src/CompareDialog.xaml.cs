/*
 * Hosts a compare step that first runs a precheck behind a progress alert and then shows a
 * comparison panel. The view model must be assigned before CompareDialogOpening is called. That
 * method resets the panels and starts the view model's compare. Progress and completion events
 * from the view model then drive the alert's visual states. The alert's Next button asks the view
 * model to compare and either reveals the Compare panel or closes the dialog. Both closing paths
 * hide the dialog and raise DialogClosedEvent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DorlaTia;
using PeopleCounterModel;
using DorlaTia.BlackfinCore;



namespace PeopleCounterUserControls
{
    public partial class CompareDialog : UserControl
    {
        /// <summary>
        /// Raised whenever the dialog hides itself so the host can react; it is null-checked at
        /// each use because no subscriber is required.
        /// </summary>
        public delegate void DialogClosed();
        public event DialogClosed DialogClosedEvent; 

        private CompareViewModel m_viewModel;

        /// <summary>
        /// OPENING is the only state, so the Retry handler can only ever restart the compare.
        /// </summary>
        private enum UploadAlertState { OPENING};
        private UploadAlertState m_currentUploadAlertState;

        public CompareViewModel ViewModel
        {
            set
            {
                // Each assignment subscribes to the new model's precheck events; assigning null
                // sets DataContext to null and then throws at the subscription.
                m_viewModel = value;
                DataContext = m_viewModel;
                value.PreCheckCompleteEvent += new CompareViewModel.PreCheckCompleteDelegate(ViewModel_PreCheckCompleteEvent);
                value.PreCheckProgressEvent += new CompareViewModel.PreCheckProgressDelegate(ViewModel_PreCheckProgressEvent);
            }
            get
            {
                return m_viewModel;
            }
        }

        public CompareDialog()
        {
            InitializeComponent();
            uploadAlertControl.AddButtonRetryClickHandler(buttonRetry_Click);
            uploadAlertControl.AddButtonNextClickHandler(buttonNext_Click);
            uploadAlertControl.AddButtonCloseClickHandler(Close_Click);
        }

        /// <summary>
        /// Forwards the precheck percentage straight to the alert's progress display.
        /// </summary>
        private void ViewModel_PreCheckProgressEvent(int percent)
        {
            if (null != uploadAlertControl)
            {
                uploadAlertControl.updateProgress(percent);
            }
        }

        /// <summary>
        /// A passed precheck moves the alert to BackupPreCheck and a failure moves it to
        /// OpeningDialogFailed; the state field stays OPENING, so Retry still restarts the compare.
        /// </summary>
        private void ViewModel_PreCheckCompleteEvent(bool pass)
        {
            if (pass)
            {
                if (null != uploadAlertControl)
                {
                    VisualStateManager.GoToState(uploadAlertControl, "BackupPreCheck", false);
                }
            }
            else
            {
                if (null != uploadAlertControl)
                {
                    VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogFailed", false);
                }
            }
        }

        public void CompareDialogOpening()
        {
            // The Compare panel stays hidden until Next succeeds, and the alert is shown in its
            // opening state before the compare starts so that progress events have a visible
            // target.
            Compare.Visibility = System.Windows.Visibility.Collapsed;
            Visibility = System.Windows.Visibility.Visible;

            m_currentUploadAlertState = UploadAlertState.OPENING;
            VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
            uploadAlertControl.Visibility = System.Windows.Visibility.Visible;

            ViewModel.StartCompare();
        }
 
 
        // Close
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            Visibility = System.Windows.Visibility.Collapsed;
            if(null != DialogClosedEvent) DialogClosedEvent();
        }


        private void buttonRetry_Click(object sender, RoutedEventArgs e)
        {
            switch (m_currentUploadAlertState)
            {
                case UploadAlertState.OPENING:
                    //retry start compare
                    ViewModel.StartCompare();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Hides the panel, the dialog and the alert together, so a later CompareDialogOpening
        /// starts with all three hidden.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Compare.Visibility = System.Windows.Visibility.Collapsed;
            Visibility = System.Windows.Visibility.Collapsed;
            uploadAlertControl.Visibility = System.Windows.Visibility.Collapsed;
            if(null != DialogClosedEvent) DialogClosedEvent();
        }

        private void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            if (null != uploadAlertControl)
            {
                uploadAlertControl.Visibility = System.Windows.Visibility.Collapsed;
            }

            // A false result from Compare closes the whole dialog instead of showing the panel.
            if (ViewModel.Compare())
            {
                Compare.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Compare.Visibility = System.Windows.Visibility.Collapsed;
                Visibility = System.Windows.Visibility.Collapsed;
                if(null != DialogClosedEvent) DialogClosedEvent();
            }
        }
    }
}

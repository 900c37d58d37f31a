namespace PeopleCounterUserControls {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    
    /// <summary>
    /// WarningsAndErrors
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class WarningsAndErrors : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        public delegate void DialogClosed();

        private DialogClosed m_dialogClosed;
        
        public event DialogClosed DialogClosedEvent{
            add {
                DialogClosed curHandlers = this.m_dialogClosed;
                DialogClosed newHandlers;
                do {
                    newHandlers = curHandlers;
                    DialogClosed newHandlers2 = ((DialogClosed)(System.Delegate.Combine(newHandlers, value)));
                    curHandlers = System.Threading.Interlocked.CompareExchange(ref this.m_dialogClosed, newHandlers2, newHandlers);
                } while ((curHandlers != newHandlers));
            }
            remove {
                DialogClosed curHandlers = this.m_dialogClosed;
                DialogClosed newHandlers;
                do {
                    newHandlers = curHandlers;
                    DialogClosed newHandlers2 = ((DialogClosed)(System.Delegate.Remove(newHandlers, value)));
                    curHandlers = System.Threading.Interlocked.CompareExchange(ref this.m_dialogClosed, newHandlers2, newHandlers);
                } while ((curHandlers != newHandlers));
            }
        }

        private enum UploadAlertState {
            OPENING,

        }
        
        private PeopleCounterModel.WarningsAndErrorsViewModel m_viewModel;

        private UploadAlertState m_currentUploadAlertState;

        /// <summary>
        /// LayoutRoot Name Field
        /// </summary>
        internal System.Windows.Controls.Grid LayoutRoot;

        /// <summary>
        /// EWDialog Name Field
        /// </summary>
        internal System.Windows.Controls.Grid EWDialog;

        /// <summary>
        /// BkgndShadow_Copy Name Field
        /// </summary>
        internal System.Windows.Shapes.Rectangle BkgndShadow_Copy;

        /// <summary>
        /// BkgndTop_Copy Name Field
        /// </summary>
        internal System.Windows.Shapes.Rectangle BkgndTop_Copy;

        /// <summary>
        /// MiniHeaderSolid_Copy Name Field
        /// </summary>
        internal System.Windows.Shapes.Path MiniHeaderSolid_Copy;

        /// <summary>
        /// MiniHeaderGlass_Copy Name Field
        /// </summary>
        internal System.Windows.Shapes.Path MiniHeaderGlass_Copy;

        /// <summary>
        /// MiniHeaderText_Copy Name Field
        /// </summary>
        internal System.Windows.Controls.TextBlock MiniHeaderText_Copy;

        /// <summary>
        /// MiniHeaderLine_Copy Name Field
        /// </summary>
        internal System.Windows.Shapes.Path MiniHeaderLine_Copy;
    
        /// <summary>
        /// listBoxErrorsAndWarnings Name Field
        /// </summary>
        internal System.Windows.Controls.ListBox listBoxErrorsAndWarnings;
    
        /// <summary>
        /// buttonReset Name Field
        /// </summary>
        internal System.Windows.Controls.Button buttonReset;

        /// <summary>
        /// Errors Name Field
        /// </summary>
        internal System.Windows.Controls.TextBox Errors;

        /// <summary>
        /// Warnings Name Field
        /// </summary>
        internal System.Windows.Controls.TextBox Warnings;

        /// <summary>
        /// ViewUnit Name Field
        /// </summary>
        internal System.Windows.Controls.Button ViewUnit;

        /// <summary>
        /// listBoxUnitErrorsandWarnings Name Field
        /// </summary>
        internal System.Windows.Controls.ListBox listBoxUnitErrorsandWarnings;

        /// <summary>
        /// buttonSave Name Field
        /// </summary>
        internal System.Windows.Controls.Button buttonSave;

        internal PeopleCounterUserControlsPort.UploadAlertControl uploadAlertControl;

        private bool _contentLoaded;

        public PeopleCounterModel.WarningsAndErrorsViewModel ViewModel
        {
            get{return m_viewModel;}
            set
            {
                m_viewModel = value;
                DataContext = m_viewModel;
                m_viewModel.GetAllUnitsDiagnosticsCompletedEvent += GetAllUnitsDiagnosticsCompleted;

                m_viewModel.GetAllUnitsDiagnosticsProgressEvent += GetAllUnitsDiagnosticsProgress;

                m_viewModel.GetAllUnitsFullDiagnosticsCompletedEvent += GetAllUnitsFullDiagnosticsCompleted;

                m_viewModel.GetAllUnitsFullDiagnosticsProgressEvent += GetAllUnitsFullDiagnosticsProgress;

                m_viewModel.ResetAllUnitsDiagnosticsCompletedEvent += ResetAllUnitsDiagnosticsCompleted;
            }
        }
        
        /// <summary>
        /// WarningsAndErrors initialization
        /// </summary>
        public WarningsAndErrors() {
            this.InitializeComponent();
            this.uploadAlertControl.AddButtonRetryClickHandler(buttonRetry_Click);
            this.uploadAlertControl.AddButtonCloseClickHandler(buttonClose_Click);
            this.uploadAlertControl.AddButtonNextClickHandler(buttonNext_Click);
        }

        private void buttonRetry_Click(object sender, RoutedEventArgs e)
        {
            switch (m_currentUploadAlertState)
            {
                case UploadAlertState.OPENING:
                    VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
                    uploadAlertControl.Visibility = System.Windows.Visibility.Visible;
                    m_viewModel.GetAllUnitsDiagnostics();
                    break;
            }
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            uploadAlertControl.Visibility = System.Windows.Visibility.Collapsed;

            if (m_dialogClosed != null)
            {
                m_dialogClosed();
            }
        }
        private void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            uploadAlertControl.Visibility = System.Windows.Visibility.Collapsed;
            switch (m_viewModel.SaveErrorAndWarningLog())
            {
                case PeopleCounterModel.WarningsAndErrorsViewModel.ErrorAndWarningFileSaveResult.FAIL_SAVE_ERROR:
                    {
                        MessageBox.Show(Translations.Resources.Translations.ERRORS_WARNINGS_FILE_ERROR_SAVING);
                        break;
                    }
                case PeopleCounterModel.WarningsAndErrorsViewModel.ErrorAndWarningFileSaveResult.PASS:
                    {
                        MessageBox.Show(Translations.Resources.Translations.ERRORS_WARNINGS_FILE_SAVE_PASSED);
                        break;
                    }
                default: break;
            }
        }


        /// <summary>
        /// Add Click event handler to ViewUnit Button.
        /// </summary>
        public void AddViewUnitClick(RoutedEventHandler handler) {
            ViewUnit.Click += handler;
        }

        public void OpenErrorsAndWarnings()
        {
            EWDialog.Visibility = System.Windows.Visibility.Collapsed;
            Visibility = System.Windows.Visibility.Visible;
            m_currentUploadAlertState = UploadAlertState.OPENING;
            VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
            uploadAlertControl.Visibility = System.Windows.Visibility.Visible;
            listBoxUnitErrorsandWarnings.DataContext = null;
            ViewUnit.DataContext = null;
            ViewUnit.IsEnabled = false;
            m_viewModel.GetAllUnitsDiagnostics();
            
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            EWDialog.Visibility = System.Windows.Visibility.Collapsed;
            Visibility = System.Windows.Visibility.Collapsed;

            if (m_dialogClosed != null)
            {
                m_dialogClosed();
            }
        }
        private void OnReset(object sender, RoutedEventArgs e)
        {
            String message = Translations.Resources.Translations.EW_MESSAGEBOX_RESET;
            String strTitle = Translations.Resources.Translations.EW_MESSAGEBOX_RESET_TITLE;
            MessageBoxResult result =  MessageBox.Show(message, strTitle, MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                m_viewModel.ResetAllUnitsDiagnotics();
            }
           
        }
        private void OnSave(object sender, RoutedEventArgs e)
        {
            uploadAlertControl.resetProgressBar();
            VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
            uploadAlertControl.Visibility = System.Windows.Visibility.Visible;
            m_viewModel.GetAllUnitsFullDiagnostics();
        }

        private void GetAllUnitsDiagnosticsProgress(int percent)
        {
            uploadAlertControl.updateProgress(percent);
        }
        private void GetAllUnitsDiagnosticsCompleted(Boolean pass)
        {
            if (pass == true)
            {
                EWDialog.Visibility = System.Windows.Visibility.Visible;
                uploadAlertControl.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogFailed", false);
            }
        }

        private void GetAllUnitsFullDiagnosticsProgress(int percent, bool reset)
        {
            if (reset)
            {
                uploadAlertControl.resetProgressBar();
            }
            else
            {
                uploadAlertControl.updateProgress(percent);
            }
           
        }
        private void GetAllUnitsFullDiagnosticsCompleted(Boolean pass)
        {
            if (pass == true)
            {
                VisualStateManager.GoToState(uploadAlertControl, "BackupPreCheck", false);
            }
            else
            {
                VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogFailed", false);
            }
        }

        private void ResetAllUnitsDiagnosticsCompleted(Boolean pass)
        {
            String DiagnosticsCleared = Translations.Resources.Translations.EW_MESSAGEBOX_DIAGNOSTICS_CLEARED;
            String DiagnosticsFailed = Translations.Resources.Translations.EW_MESSAGEBOX_DIAGNOSTICS_FAILED;
            if (pass == true)
            {
                listBoxUnitErrorsandWarnings.DataContext = null;
                ViewUnit.DataContext = null;
                ViewUnit.IsEnabled = false;
                MessageBox.Show(DiagnosticsCleared);
            }
            else
            {
                MessageBox.Show(DiagnosticsFailed);
            }
           
        }

        /// <summary>
        /// Handles event when a PeopleCounter gets selected from left list box - displaying any relevant errors/warnings
        /// </summary>
        private void listBoxErrorsAndWarnings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (listBoxErrorsAndWarnings.SelectedIndex != -1)
            {
                PeopleCounterModel.WarningsAndErrorsViewModel.WarningsAndErrorsPerUnitInfo unitInfo = listBoxErrorsAndWarnings.SelectedItem as PeopleCounterModel.WarningsAndErrorsViewModel.WarningsAndErrorsPerUnitInfo;
                if (unitInfo != null)
                {
                    listBoxUnitErrorsandWarnings.DataContext = unitInfo;
                    ViewUnit.DataContext = unitInfo.AssociatedVbf;
                }
                if (unitInfo.AssociatedVbf.Board == "ValCam")  //validation camera - it's a "emulated" blackfin, that doesn't really exist. We don't support viewing this as a regular unit.
                {
                    ViewUnit.IsEnabled = false;
                }
                else
                {
                    ViewUnit.IsEnabled = true;
                }
            }
        }
       

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PeopleCounterUserControls;component/warningsanderrors.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Connect
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
                this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
                return;
            case 2:
                this.EWDialog = ((System.Windows.Controls.Grid)(target));
                return;
            case 3:
                this.BkgndShadow_Copy = ((System.Windows.Shapes.Rectangle)(target));
                return;
            case 4:
                this.BkgndTop_Copy = ((System.Windows.Shapes.Rectangle)(target));
                return;
            case 5:
                this.MiniHeaderSolid_Copy = ((System.Windows.Shapes.Path)(target));
                return;
            case 6:
                this.MiniHeaderGlass_Copy = ((System.Windows.Shapes.Path)(target));
                return;
            case 7:
                this.MiniHeaderText_Copy = ((System.Windows.Controls.TextBlock)(target));
                return;
            case 8:
                this.MiniHeaderLine_Copy = ((System.Windows.Shapes.Path)(target));
                return;
            case 9:
                this.listBoxErrorsAndWarnings = ((System.Windows.Controls.ListBox)(target));

                this.listBoxErrorsAndWarnings.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.listBoxErrorsAndWarnings_SelectionChanged);
                return;
            case 10:

                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Close_Click);
                return;
            case 11:
                this.buttonReset = ((System.Windows.Controls.Button)(target));

                this.buttonReset.Click += new System.Windows.RoutedEventHandler(this.OnReset);
                return;
            case 12:
                this.Errors = ((System.Windows.Controls.TextBox)(target));
                return;
            case 13:
                this.Warnings = ((System.Windows.Controls.TextBox)(target));
                return;
            case 14:
                this.ViewUnit = ((System.Windows.Controls.Button)(target));
                return;
            case 15:
                this.listBoxUnitErrorsandWarnings = ((System.Windows.Controls.ListBox)(target));
                return;
            case 16:
                this.buttonSave = ((System.Windows.Controls.Button)(target));

                this.buttonSave.Click += new System.Windows.RoutedEventHandler(this.OnSave);
                return;
            case 17:
                this.uploadAlertControl = ((PeopleCounterUserControlsPort.UploadAlertControl)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}

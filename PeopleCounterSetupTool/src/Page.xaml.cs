/*
 * Runs the main setup page: the constructor builds one main model, registers each view model with
 * it, gives each view model to its user control, and wires every dialog's closed event back here
 * to toggle the modal canvas, ground plane and path mapping. A socket or serial connection
 * reported by the connection control is posted to the dispatcher, and a background worker then
 * adds that endpoint to the engine. When the worker finishes, the counter's connection, reset,
 * error and path-map events are hooked, and connection-complete opens the wizard. Reopening the
 * wizard later first pings the device on a second worker. A 100 ms dispatcher timer clocks the
 * engine and, while path mapping is on, requests path maps from each unit in turn. The remaining
 * handlers pan and zoom the ground plane, keep the video panel in view, and add connection details
 * to crash reports.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Net.Sockets;
using System.IO.Ports;

using DorlaTia.BlackfinCore;

using Global;

namespace People_Counter_Setup_Tool
{
    public partial class Page : UserControl
    {

        /// <summary>
        /// Set true by OpenWizardDialog and cleared when the wizard finishes; the upload alert's
        /// Retry button only re-runs the ping while it is true.
        /// </summary>
        public bool openWizard = false; // tells if opening the wizard
        /// <summary>
        /// Path-mapping state saved before a dialog forces mapping off (relay config, unit config),
        /// then written back to advancedViewModel when that dialog or the upload alert closes.
        /// </summary>
        private bool m_RestorePathMapping = false;

        /// <summary>
        /// Copied from GlobalData when global settings close or the wizard finishes; Metric shows
        /// the ground plane's metric labels, any other value shows imperial.
        /// </summary>
        private UnitOfMeasurement unitMeasurement;

        /// <summary>
        /// Read from the page resources on every access, so it only resolves after
        /// InitializeComponent has loaded the XAML resources; an entry of another type yields null
        /// through the as cast.
        /// </summary>
        private BlackfinEngine Engine
        {
            get
            {
                return this.Resources["BlackfinEngineDS"] as BlackfinEngine;
            }
        }

        BlackfinEngine threadEngine;

        /// <summary>
        /// Shared hub: every view model below is registered with it, and it holds the connected
        /// Counter, current group and PathMapping flag used throughout the page.
        /// </summary>
        PeopleCounterModel.PeopleCounterModelMain mainModel;
        PeopleCounterModel.CounterConfigViewModel counterConfigViewModel;
        PeopleCounterModel.WizardViewModel wizardViewModel;
        PeopleCounterModel.GlobalConfigViewModel globalConfigViewModel;
        PeopleCounterModel.AdvancedViewModel advancedViewModel;
        PeopleCounterModel.ColdfireConfigViewModel coldfireConfigViewModel;
        PeopleCounterModel.WarningsAndErrorsViewModel warningsAndErrorsViewModel;
        PeopleCounterModel.MenuBarViewModel menuBarViewModel;
        PeopleCounterModel.GroundPlaneViewModel groundPlaneViewModel;
        PeopleCounterModel.CountsViewModel countsViewModel;
        PeopleCounterModel.RestoreGroundPlaneDialogViewModel restoreGroundPlaneDialogViewModel;
        PeopleCounterModel.CompareViewModel compareViewModel;
        PeopleCounterModel.RelayViewModel relayViewModel;
        
        /// <summary>
        /// Round-robin index into the current group's units for path-map requests; it only grows
        /// and is wrapped with a modulo before each use.
        /// </summary>
        private int last_req = 0;
        /// <summary>
        /// DateTime ticks (100 ns units) of the last path-map request; starting at 0 makes the
        /// first timer tick with mapping on send a request at once.
        /// </summary>
        private long last_ticks = 0;

        // background workers
        private BackgroundWorker connectionWorker = new BackgroundWorker();
        /// <summary>
        /// Pings the device before the wizard is shown, reporting 50 and 100 percent to the upload
        /// alert's progress bar.
        /// </summary>
        private BackgroundWorker openWizardWorker = new BackgroundWorker();
        /// <summary>
        /// True until a wizard run finishes with anything other than "restore"; while true, closing
        /// the restore dialog sends the user back through the wizard.
        /// </summary>
        private bool firstWizard = true; // tells if the first wizard were showing after a connection

        /// <summary>
        /// Drag state: set on a left press that is not on a Settings element, cleared on release.
        /// </summary>
        private bool m_dragStarted = false;
        /// <summary>
        /// Screen position of the press that started the drag.
        /// </summary>
        private Point m_startDragPoint = new Point();
        /// <summary>
        /// Pan offset of the ground plane at the moment the drag started.
        /// </summary>
        private Point m_startPos = new Point();
        /// <summary>
        /// Shared with GlobalData; Page_Loaded puts it in transforms ahead of translate, and the
        /// group is applied to GroundPlane on zoom or pan.
        /// </summary>
        private System.Windows.Media.ScaleTransform scale;
        private TransformGroup transforms = new TransformGroup();
        private TranslateTransform translate = new TranslateTransform();
        /// <summary>
        /// Used only by OnSizeChange to move the video panel back inside the visible area.
        /// </summary>
        private TranslateTransform videoPanelTranslate = new TranslateTransform();

        /// <summary>
        /// Delegate type for the lambda posted to the dispatcher in conPoint_ConnectionErrorEvent.
        /// </summary>
        private delegate void ConnectionErrorEventDeletegate();

        public Page()
        {
            scale = GlobalData.scale;
            // A DispatcherTimer ticks on the UI thread, so although it is started here, its first
            // tick cannot run until this constructor has returned and mainModel exists.
            System.Windows.Threading.DispatcherTimer dispTimer = new System.Windows.Threading.DispatcherTimer();
            // 100 ms times 10,000 ticks per millisecond gives 1,000,000 ticks.
            dispTimer.Interval = new TimeSpan(100 * System.TimeSpan.TicksPerMillisecond);
            dispTimer.Tick += new EventHandler(dispTimer_Tick);
            dispTimer.Start();
            // Creates the named controls and the page resources; the Engine read on the next lines
            // depends on it.
            this.InitializeComponent();

            // The main model gets the engine first, so view models registered afterwards can reach
            // it through the model.
            mainModel = new PeopleCounterModel.PeopleCounterModelMain();
            mainModel.Engine = Engine;

            counterConfigViewModel = new PeopleCounterModel.CounterConfigViewModel();
            mainModel.RegisterViewModel(counterConfigViewModel);

            wizardViewModel = new PeopleCounterModel.WizardViewModel();
            mainModel.RegisterViewModel(wizardViewModel);

            globalConfigViewModel = new PeopleCounterModel.GlobalConfigViewModel();
            mainModel.RegisterViewModel(globalConfigViewModel);

            advancedViewModel = new PeopleCounterModel.AdvancedViewModel();
            mainModel.RegisterViewModel(advancedViewModel);

            coldfireConfigViewModel = new PeopleCounterModel.ColdfireConfigViewModel();
            mainModel.RegisterViewModel(coldfireConfigViewModel);

            warningsAndErrorsViewModel = new PeopleCounterModel.WarningsAndErrorsViewModel();
            mainModel.RegisterViewModel(warningsAndErrorsViewModel);

            menuBarViewModel = new PeopleCounterModel.MenuBarViewModel();
            mainModel.RegisterViewModel(menuBarViewModel);

            groundPlaneViewModel = new PeopleCounterModel.GroundPlaneViewModel();
            mainModel.RegisterViewModel(groundPlaneViewModel);

            countsViewModel = new PeopleCounterModel.CountsViewModel();
            mainModel.RegisterViewModel(countsViewModel);

            restoreGroundPlaneDialogViewModel = new PeopleCounterModel.RestoreGroundPlaneDialogViewModel();
            mainModel.RegisterViewModel(restoreGroundPlaneDialogViewModel);

            compareViewModel = new PeopleCounterModel.CompareViewModel();
            mainModel.RegisterViewModel(compareViewModel);

            relayViewModel = new PeopleCounterModel.RelayViewModel();
            mainModel.RegisterViewModel(relayViewModel);

            threadEngine = Engine;

            // Each user control is bound to the view model registered above, so dialogs and the
            // ground plane share the same model state.
            WarningsAndErrorsDialog.ViewModel = warningsAndErrorsViewModel;
            GlobalCounterConfig.ViewModel = globalConfigViewModel;
            IPConfig.ViewModel = coldfireConfigViewModel;
            ConfigDialog.ViewModel = counterConfigViewModel;
            Counts.ViewModel = countsViewModel;
            wizard.ViewModel = wizardViewModel;
            advancedControl.ViewModel = advancedViewModel;
            GroundPlane.ViewModel = groundPlaneViewModel;
            restoreGroundPlaneDialog.ViewModel = restoreGroundPlaneDialogViewModel;
            CompareDialog.ViewModel = compareViewModel;

            // The menu gets a back-reference to this page plus the alert box and upload alert it
            // displays messages and progress in.
            MainMenu.ParentPage = this;
            MainMenu.ViewModel = menuBarViewModel;
            MainMenu.AlertBox = textboxlineaction;
            MainMenu.uploadAlertControl = uploadAlertControl;

            restoreGroundPlaneDialog.DialogClosedEvent += new PeopleCounterUserControls.RestoreGroundPlaneDialog.DialogClosed(restoreGroundPlaneDialog_DialogClosedEvent);
            CompareDialog.DialogClosedEvent += new PeopleCounterUserControls.CompareDialog.DialogClosed(CompareDialog_DialogClosedEvent);
            WarningsAndErrorsDialog.DialogClosedEvent += new PeopleCounterUserControls.WarningsAndErrors.DialogClosed(WarningsAndErrorsDialog_DialogClosedEvent);
            // Each "view unit" button in the warnings dialog routes to ViewUnit_Click, which opens
            // that unit's config dialog.
            WarningsAndErrorsDialog.AddViewUnitClick(ViewUnit_Click);
            Loaded += new RoutedEventHandler(Page_Loaded);

            // Get the version number for display
            string[] version = System.Reflection.Assembly.GetExecutingAssembly().FullName.Split(',');
            textboxVersion.Text = version[1];

            // The connection control raises this when a serial port is ready; the handler posts
            // the work to the dispatcher.
            connectionControl.SerialConnectionCompleteEvent += new ConnectionControl.SerialConnectionComplete(connectionControl_SerialConnectionCompleteEvent);

            RelayConfigDialog.ViewModel = relayViewModel;

            // Each config dialog reports its closing back here so the page can hide the modal
            // canvas and restore the ground plane or path mapping.
            IPConfig.DialogClosedEvent += new PeopleCounterUserControlsPort.ColdfireConfig.DialogClosed(IPConfigDialog_DialogClosedEvent);
            RelayConfigDialog.DialogClosedEvent += new PeopleCounterUserControlsPort.RelayConfig.DialogClosed(RelayConfigDialog_DialogClosedEvent);
            ConfigDialog.DialogClosedEvent += new  PeopleCounterUserControlsPort.CounterConfig.DialogClosed(ConfigDialog_DialogClosedEvent);
            GlobalCounterConfig.DialogClosedEvent += new PeopleCounterUserControlsPort.GlobalCounterConfig.DialogClosed(GlobalCounterConfig_DialogClosedEvent);
            wizard.WizardFinishedEvent += new PeopleCounterUserControlsPort.Wizard.WizardFinished(wizard_WizardFinishedEvent);

            // Adds the connected endpoint to the engine off the UI thread; the completion handler
            // runs on the UI thread and hooks the counter's events.
            connectionWorker.DoWork += new DoWorkEventHandler(connectionWorker_DoWork);
            connectionWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(connectionWorker_RunWorkerCompleted);

            openWizardWorker.DoWork += new DoWorkEventHandler(openWizardWorker_DoWork);
            // ReportProgress throws InvalidOperationException unless this is true, so it must be
            // set before the worker runs.
            openWizardWorker.WorkerReportsProgress = true;
            openWizardWorker.ProgressChanged += new ProgressChangedEventHandler(openWizardWorker_ProgressChanged);
            openWizardWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(openWizardWorker_RunWorkerCompleted);

            uploadAlertControl.AddButtonRetryClickHandler(buttonRetry_Click);
            uploadAlertControl.AddButtonCloseClickHandler(buttonClose_Click);

            // Same as the serial case, for a socket connection.
            connectionControl.SocketConnectionCompleteEvent += new ConnectionControl.SocketConnectionComplete(connectionControl_ConnectionCompleteEvent);

            // When the path mapping property changes, update the ground plane to show the right one
            advancedViewModel.PropertyChanged += (o, e) =>
                {
                    // Only a PathMapping change refreshes the ground plane; other property changes
                    // on the advanced view model are ignored here.
                    if (e != null && e.PropertyName == "PathMapping")
                    {
                        groundPlaneViewModel.UpdatePathMapping();
                    }
                };
            // Clicking a validation camera on the ground plane shows the video panel for that unit
            // and lets it take mouse input.
            GroundPlane.ValidationCameraClicked += (vbf) =>
                {
                    VideoPanel.VirtualBlackfin = vbf;
                    VideoPanel.Visibility = Visibility.Visible;
                    VideoPanel.IsHitTestVisible = true;
                };
            VideoPanel.DialogClosed += HideVideoPanel;
        }

        /// <summary>
        /// Hidden keeps the panel's layout space, unlike Collapsed, and turning off hit testing
        /// lets clicks reach the ground plane beneath it.
        /// </summary>
        private void HideVideoPanel()
        {         
            VideoPanel.Visibility = Visibility.Hidden;
            VideoPanel.IsHitTestVisible = false;
        }

        /// <summary>
        /// Retry only re-runs the ping while a wizard open is pending; group streams are turned off
        /// before the ping, and RunWorkerAsync throws InvalidOperationException if the previous
        /// ping is still running.
        /// </summary>
        private void buttonRetry_Click(object sender, RoutedEventArgs e)
        {
            if (openWizard)
            {
                VisualStateManager.GoToState(uploadAlertControl, "OpenWizard", false);
                uploadAlertControl.resetProgressBar();
                uploadAlertControl.Visibility = Visibility.Visible;
                mainModel.TurnOffGroupStreams();
                openWizardWorker.RunWorkerAsync(mainModel.Counter);
            }
        }

        /// <summary>
        /// Dismissing the alert puts back the path-mapping state saved before the dialog that
        /// turned it off.
        /// </summary>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            uploadAlertControl.Visibility = System.Windows.Visibility.Collapsed;
            advancedViewModel.PathMapping = m_RestorePathMapping;
        }

        /// <summary>
        /// Runs on a pool thread: the result starts as the connection point and is set to null if
        /// the ping fails, so the completion handler treats null as failure. A null argument makes
        /// WritePing throw, which arrives as e.Error.
        /// </summary>
        private void openWizardWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // ping the device
            BlackfinConnectionPoint connectionPoint = e.Argument as BlackfinConnectionPoint;
            e.Result = connectionPoint;
            if (openWizardWorker.WorkerReportsProgress == true)
            {
                // Progress is reported as 50 before the ping and 100 after it, whatever the ping
                // returns.
                openWizardWorker.ReportProgress(50);
            }
            if (!connectionPoint.WritePing())
                e.Result = null;

            if (openWizardWorker.WorkerReportsProgress == true)
            {
                openWizardWorker.ReportProgress(100);
            }
        }

        private void openWizardWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressChanged is raised on the UI thread, so the alert control can be updated
            // directly.
            uploadAlertControl.updateProgress(e.ProgressPercentage);
        }

        private void openWizardWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // if we have the result, close the progress alert and open the wizard
            if (e.Error == null && !e.Cancelled && e.Result != null)
            {
                // The ground plane is hidden and the advanced control marked modal while the
                // wizard is open; wizard_WizardFinishedEvent reverses this.
                GroundPlane.Visibility = Visibility.Collapsed;
                advancedControl.modelOpen = true;
                uploadAlertControl.Visibility = Visibility.Collapsed;
                modalCanvas.Visibility = Visibility.Visible;
                wizard.Visibility = Visibility.Visible;
                wizard.OpenWizard();
            }

            // otherwise show a message that says why we're failing
            else
            {
                // The alert stays visible in its failed state, where Retry and Close lead to
                // buttonRetry_Click and buttonClose_Click.
                VisualStateManager.GoToState(uploadAlertControl, "OpenWizardFailed", false);
            }
        }

        private void connectionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // if we completed without any errors, continue with the connection process
            if (mainModel.Counter != null)
            {
                // Connection-complete opens the wizard, reset closes dialogs and path mapping, and
                // error shows the failure in the connection control.
                mainModel.Counter.ConnectionCompleteEvent += new BlackfinConnectionPoint.ConnectionComplete(conPoint_ConnectionCompleteEvent);
                mainModel.Counter.ConnectionResetEvent += new BlackfinConnectionPoint.ConnectionReset(conPoint_ConnectionResetEvent);
                mainModel.Counter.ConnectionErrorEvent += new DorbeFen.DeviceMaster<DorlaTia.BlackfinCore.Packet>.ConnectionError(conPoint_ConnectionErrorEvent);
                // Each received path map refreshes the model and then the ground plane's drawing
                // of it.
                mainModel.Counter.PathMapReceivedEvent += new BlackfinConnectionPoint.PathMapReceivedHandler((o, p) => 
                {
                    UpdatePathMapModel();
                });
            }
            // if the ping failed, show an error
            else
            {
                connectionControl.setConnectionFailedState("Device did not reply to ping");
            }
        }
        // update the path map model, then the ground plane's path maps
        private void UpdatePathMapModel()
        {
            // The model is updated first so the ground plane reads the new path maps on the next
            // call.
            mainModel.UpdatePathMapModel();
            groundPlaneViewModel.UpdatePathMaps();
        }
        private void connectionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // add sucessful end point to camera engine 
            if (!(e.Argument is System.Net.Sockets.Socket))  // serial case
            {
                mainModel.Counter = Engine.AddNewCounterEndPoint(e.Argument as System.IO.Ports.SerialPort);
            }
            else  // socket case
            {
                mainModel.Counter = Engine.AddNewCounterEndPoint(e.Argument as System.Net.Sockets.Socket);
            }
        }

        private void connectionControl_SerialConnectionCompleteEvent(SerialPort serial)
        {
            // The connection control may raise this off the UI thread; BeginInvoke queues
            // AddCounterEventSerial with the port passed as its sender argument.
            this.Dispatcher.BeginInvoke(new EventHandler(AddCounterEventSerial), serial, null);
        }
        void connectionControl_ConnectionCompleteEvent(System.Net.Sockets.Socket sock)
        {
            // Posts AddCounterEvent with the socket as sender, so the worker starts from the UI
            // thread.
            this.Dispatcher.BeginInvoke(new EventHandler(AddCounterEvent), sock, null);
        }
        public void OpenRestoreDialog()
        {
            // Path mapping is turned off on the main model directly, not through the advanced view
            // model, before the dialog appears.
            mainModel.PathMapping = false;
            // An open video panel is closed first so it does not sit above the modal dialog.
            if (VideoPanel.Visibility == Visibility.Visible)
            {
                VideoPanel.Hide(this, null);
            }
            GroundPlane.Visibility = Visibility.Collapsed;
            modalCanvas.Visibility = Visibility.Visible;
            advancedControl.modelOpen = true;
            restoreGroundPlaneDialog.restoreGroundPlaneDialogOpening();
            restoreGroundPlaneDialog.Visibility = Visibility.Visible;
        }

        public void OpenCompareDialog()
        {
            // Marking the advanced control modal while a dialog is open;
            // CompareDialog_DialogClosedEvent clears it.
            modalCanvas.Visibility = Visibility.Visible;
            advancedControl.modelOpen = true;
            CompareDialog.CompareDialogOpening();
        }

        public void OpenErrorsAndWarningsDialog()
        {
            modalCanvas.Visibility = Visibility.Visible;
            advancedControl.modelOpen = true;
            WarningsAndErrorsDialog.OpenErrorsAndWarnings();
        }

        public void OpenGlobalSettingsDialog()
        {
            // GlobalCounterConfig_DialogClosedEvent clears the modal state and applies the chosen
            // unit of measurement.
            modalCanvas.Visibility = Visibility.Visible;
            advancedControl.modelOpen = true;
            GlobalCounterConfig.globalCounterConfigOpening();
        }

        /// <summary>
        /// Hides the main views, sets openWizard and starts the ping worker; the wizard itself is
        /// only shown by openWizardWorker_RunWorkerCompleted after a successful ping.
        /// </summary>
        public void OpenWizardDialog()
        {
            if (VideoPanel.Visibility == Visibility.Visible)
            {
                VideoPanel.Hide(this, null);
            }
            modalCanvas.Visibility = Visibility.Collapsed;
            advancedControl.Visibility = Visibility.Collapsed;
            Counts.Visibility = Visibility.Collapsed;
            advancedViewModel.PathMapping = false;
            openWizard = true;
            VisualStateManager.GoToState(uploadAlertControl, "OpenWizard", false);
            uploadAlertControl.resetProgressBar();
            uploadAlertControl.Visibility = Visibility.Visible;
            // Throws InvalidOperationException if the ping worker is still busy from an earlier
            // call.
            openWizardWorker.RunWorkerAsync(mainModel.Counter);            
        }
        public void OpenIPConfigDialog()
        {
            // The ground plane is hidden while the IP dialog is open and shown again in
            // IPConfigDialog_DialogClosedEvent.
            GroundPlane.Visibility = Visibility.Collapsed;
            modalCanvas.Visibility = Visibility.Visible;
            IPConfig.OpenColdfireConfigDialog();
            IPConfig.modelOpen = true;
        }
        void IPConfigDialog_DialogClosedEvent()
        {
            modalCanvas.Visibility = Visibility.Collapsed;
            IPConfig.modelOpen = false;
            GroundPlane.Visibility = Visibility.Visible;
        }
        public void OpenRelayConfigDialog()
        {
            // The current mapping state is saved before it is forced off, so
            // RelayConfigDialog_DialogClosedEvent can restore it.
            m_RestorePathMapping = mainModel.PathMapping;
            advancedViewModel.PathMapping = false;
            GroundPlane.Visibility = Visibility.Collapsed;
            modalCanvas.Visibility = Visibility.Visible;
            // false here versus true from ConfigDialog_DialogClosedEvent, where the dialog is
            // opened because relay rules failed.
            RelayConfigDialog.OpenRelayConfigDialog(false);
            RelayConfigDialog.modelOpen = true;
        }
        void RelayConfigDialog_DialogClosedEvent()
        {
            // Both the ground plane and counts get a GENERAL update so relay changes made in the
            // dialog appear before the ground plane is shown again.
            groundPlaneViewModel.ModelUpdated(PeopleCounterModel.PeopleCounterModelMain.MODEL_UPDATE_TYPE.GENERAL);
            modalCanvas.Visibility = Visibility.Collapsed;
            RelayConfigDialog.modelOpen = false;
            GroundPlane.Visibility = Visibility.Visible;
            countsViewModel.ModelUpdated(PeopleCounterModel.PeopleCounterModelMain.MODEL_UPDATE_TYPE.GENERAL);
            advancedViewModel.PathMapping = m_RestorePathMapping;
        }

        /// <summary>
        /// Undoes the modal state and shows the ground plane again.
        /// </summary>
        void dlgBackup_DialogClosedEvent()
        {
            modalCanvas.Visibility = Visibility.Collapsed;
            advancedControl.modelOpen = false;
            GroundPlane.Visibility = Visibility.Visible;
        }

        void restoreGroundPlaneDialog_DialogClosedEvent()
        {
            modalCanvas.Visibility = Visibility.Collapsed;
            advancedControl.modelOpen = false;

            // An edited model, or a session that has not yet finished a wizard, always goes back
            // through the wizard; firstWizard stays true until wizard_WizardFinishedEvent clears
            // it.
            if (restoreGroundPlaneDialog.ModelEdited || firstWizard)
            {
                firstWizard = true;
                OpenWizardDialog();
            }
            else
            {
                advancedControl.Visibility = Visibility.Visible;
                // Path mapping on the model is set from the advanced view model, since
                // OpenRestoreDialog turned it off on the model only.
                mainModel.PathMapping = advancedControl.ViewModel.PathMapping;
                GroundPlane.Visibility = Visibility.Visible;
                Counts.Visibility = Visibility.Visible ;

                // Group streams come back on only on this path; the wizard path turns them on when
                // it finishes.
                mainModel.TurnOnGroupStreams();
            }
        }

        void CompareDialog_DialogClosedEvent()
        {
            modalCanvas.Visibility = Visibility.Collapsed;
            advancedControl.modelOpen = false;
        }
        void GlobalCounterConfig_DialogClosedEvent()
        {
            modalCanvas.Visibility = Visibility.Collapsed;
            advancedControl.modelOpen = false;

            // The unit may have changed in the dialog, so the ground plane's metric and imperial
            // labels are switched to match.
            unitMeasurement = GlobalData.unitmeasurement;
            if (unitMeasurement == UnitOfMeasurement.Metric)
            {
                GroundPlane.ImperialVisiblity = Visibility.Collapsed;
                GroundPlane.MetricVisibility = Visibility.Visible;                
            }
            else
            {
                GroundPlane.ImperialVisiblity = Visibility.Visible;
                GroundPlane.MetricVisibility = Visibility.Collapsed ;
            }
        }
        /// <summary>
        /// runWizard true sends the user to the wizard; otherwise the relay dialog opens only for a
        /// relay board whose rules do not pass for the current group.
        /// </summary>
        void ConfigDialog_DialogClosedEvent(bool runWizard)
        {
            advancedControl.modelOpen = false;
            // The discrimination slider is rechecked because the unit config may have changed
            // while the dialog was open.
            advancedControl.checkDiscriminationSlider();
            if (runWizard)
            {
                OpenWizardDialog();
            }
            else
            {
                // only show the relay dialog if we need to
                if (mainModel.CurrentVirtualBlackfin.Board == VirtualBlackfin.BoardStrings.RELAY && mainModel.CheckRelayRulesCurrentGroup() != PeopleCounterModel.PeopleCounterModelMain.RELAY_CHECK_RESULT.PASS)
                {
                    RelayConfigDialog.OpenRelayConfigDialog(true);
                }
                else
                {
                    modalCanvas.Visibility = Visibility.Collapsed;
                }
                // Restores the state saved by FieldOfViews_UpdateSelectedItem when the config
                // dialog opened.
                advancedViewModel.PathMapping = m_RestorePathMapping;
            }
        }
        void WarningsAndErrorsDialog_DialogClosedEvent()
        {
            // Clears the modal state set by OpenErrorsAndWarningsDialog.
            modalCanvas.Visibility = Visibility.Collapsed;
            advancedControl.modelOpen = false;

        }
        void ViewUnit_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the unit the row was built for; any other DataContext
            // gives null and the click does nothing.
            DorlaTia.BlackfinCore.VirtualBlackfin vbf = (sender as Button).DataContext as DorlaTia.BlackfinCore.VirtualBlackfin;

            if (vbf != null)
            {
                FieldOfViews_UpdateSelectedItem(vbf);
                WarningsAndErrorsDialog.Visibility = Visibility.Collapsed;
            }
        }

        // Default Load Settings on Page load
        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Scale is added before translate, so a pan offset is applied after scaling and moves
            // the ground plane in screen pixels whatever the zoom.
            transforms.Children.Add(scale);
            transforms.Children.Add(translate);
            loadPage();
        }

        private void loadPage()
        {
        }

        // Event a FOV is clicked.
        private void FieldOfViews_UpdateSelectedItem(DorlaTia.BlackfinCore.VirtualBlackfin vbf)
        {
            modalCanvas.Visibility = Visibility.Visible;
            advancedControl.modelOpen = true;

            mainModel.SetCurrentActiveVirtualBlackfinInfo(vbf);
            m_RestorePathMapping = mainModel.PathMapping;
            advancedViewModel.PathMapping = false;
            ConfigDialog.configDialogOpening();
            vbf.DeviceLog.EntryUpdated();
        }

        /// <summary>
        /// Runs on the UI thread after the post from the connection control; the socket becomes the
        /// worker's argument.
        /// </summary>
        void AddCounterEvent(Object sender, EventArgs args)
        {
            
            connectionWorker.RunWorkerAsync(sender);
            
        }

        /// <summary>
        /// Serial counterpart of AddCounterEvent; connectionWorker_DoWork chooses the engine
        /// overload by the argument's type.
        /// </summary>
        void AddCounterEventSerial(Object sender, EventArgs args)
        {
            connectionWorker.RunWorkerAsync(sender);
        }

        /// <summary>
        /// On a device reset, path mapping stops, the ground plane is hidden and every open config
        /// dialog is closed behind the modal canvas.
        /// </summary>
        void conPoint_ConnectionResetEvent()
        {
            advancedControl.ViewModel.PathMapping = false;
            GroundPlane.Visibility = Visibility.Collapsed;
            modalCanvas.Visibility = Visibility.Visible;            
            WarningsAndErrorsDialog.Visibility = Visibility.Collapsed;
            GlobalCounterConfig.Visibility = Visibility.Collapsed;
            IPConfig.Visibility = Visibility.Collapsed;
            ConfigDialog.Visibility = Visibility.Collapsed;
            restoreGroundPlaneDialog.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Raised on a socket thread: the UI work is posted to the dispatcher, as in
        /// ConnectionControl; a fatal error shows the connection as failed.
        /// </summary>
        void conPoint_ConnectionErrorEvent(object sender, string errorString, Exception exp, DorbeFen.DeviceMaster<Packet>.ConnectionErrorType errorType)
        {
            Dispatcher.BeginInvoke(new ConnectionErrorEventDeletegate(() =>
            {
                // Errors that are not fatal leave the page unchanged.
                if (errorType == DorbeFen.DeviceMaster<Packet>.ConnectionErrorType.FATAL)
                {
                    modalCanvas.Visibility = Visibility.Visible;
                    connectionControl.Visibility = Visibility.Visible;
                    connectionControl.setConnectionFailedState(errorString);
                }
            }));
        }

        /// <summary>
        /// Closes every dialog and the video panel and opens the wizard at once; unlike
        /// OpenWizardDialog, no ping comes first.
        /// </summary>
        void conPoint_ConnectionCompleteEvent()
        {
            modalCanvas.Visibility = Visibility.Visible;
            VideoPanel.Visibility = Visibility.Collapsed;
            connectionControl.Visibility = Visibility.Collapsed;
            uploadAlertControl.Visibility = Visibility.Collapsed;
            WarningsAndErrorsDialog.Visibility = Visibility.Collapsed;
            GlobalCounterConfig.Visibility = Visibility.Collapsed;
            restoreGroundPlaneDialog.Visibility = Visibility.Collapsed;
            ConfigDialog.Visibility = Visibility.Collapsed;
            RelayConfigDialog.Visibility = Visibility.Collapsed;
            wizard.Visibility = Visibility.Visible;
            advancedControl.modelOpen = true;
            wizard.OpenWizard();
        }

        void wizard_WizardFinishedEvent(string wizardFinished)
        {
            // "restore" hands off to the restore dialog, whose closed handler decides whether the
            // wizard runs again; any other value finishes setup and shows the main views.
            if (wizardFinished == "restore")
            {
                // open the restore ground plane dialog here
                restoreGroundPlaneDialog.restoreGroundPlaneDialogOpening();
                restoreGroundPlaneDialog.Visibility = Visibility.Visible;
                advancedControl.modelOpen = true;
            }
            else
            {
                firstWizard = false;
                unitMeasurement = GlobalData.unitmeasurement;
                if (unitMeasurement == UnitOfMeasurement.Metric)
                {
                    GroundPlane.ImperialVisiblity = Visibility.Collapsed;
                    GroundPlane.MetricVisibility = Visibility.Visible;
                }
                else
                {
                    GroundPlane.ImperialVisiblity = Visibility.Visible;
                    GroundPlane.MetricVisibility = Visibility.Collapsed;
                }

                // The ground plane rebuilds its units from the model before it is shown and group
                // streams are turned on.
                groundPlaneViewModel.UpdateVirtualBlackfins();

                GroundPlane.SetAlertBox(LineChangeProgress);
                GroundPlane.Visibility = Visibility.Visible;
                mainModel.TurnOnGroupStreams();
                modalCanvas.Visibility = Visibility.Collapsed;
                advancedControl.Visibility = Visibility.Visible;
                Counts.Visibility = Visibility.Visible;
                advancedControl.modelOpen = false;
                advancedControl.checkDiscriminationSlider();
            }
            // Cleared on both paths, so a later Retry click does nothing until OpenWizardDialog
            // sets it again.
            openWizard = false;
            // path mapping is cleared after the wizard. We could tell it there's an active area, but it's possible there isn't, and we dont know
            mainModel.CurrentVirtualBlackfinGroup.Master.WorldPosition.PathMaps.Clear();
        }



        void dispTimer_Tick(object sender, EventArgs e)
        {
            // The engine is clocked on every 100 ms tick, whether or not path mapping is on.
            Engine.ClockCounters();
            if (mainModel.PathMapping)
            {

                DateTime now = System.DateTime.Now;
                // 15,000,000 ticks is 1.5 s, so with mapping on a request goes out at most once
                // every 1.5 s.
                if (now.Ticks - last_ticks > 15000000)
                {
                    // Wraps the round-robin index into the current group's unit count, so each
                    // tick past the interval asks the next unit in turn. With 3 units the requests
                    // go to units 0, 1, 2, 0, and so on.
                    if (mainModel.CurrentVirtualBlackfinGroup != null && mainModel.CurrentVirtualBlackfinGroup.Master != null)
                    {
                        // The group must hold at least one unit, since a modulo by zero throws
                        // DivideByZeroException.
                        last_req %= mainModel.CurrentVirtualBlackfinGroup.AllVirtualBlackfins.Count;
                        mainModel.CurrentVirtualBlackfinGroup.Master.WriteWorldInfoPathMapAsync(RTCCMapType.BOTH, mainModel.CurrentVirtualBlackfinGroup.AllVirtualBlackfins[last_req].CanID);
                    }

                    // Advances even when no group is set; the modulo above keeps the next index in
                    // range.
                    last_req++;
                    last_ticks = System.DateTime.Now.Ticks;
                }
            }
        }
        #region Zoom & Pan
        private void ZoomAndPan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press on an element named Settings opens that unit's config dialog instead of
            // starting a pan.
            if ((e.OriginalSource as FrameworkElement).Name == "Settings")
            {
                this.FieldOfViews_UpdateSelectedItem((e.OriginalSource as FrameworkElement).DataContext as DorlaTia.BlackfinCore.VirtualBlackfin);
            }
            else
            {
                // Positions are taken relative to the window, and the current pan offset comes
                // from applying translate to the origin.
                m_startDragPoint = e.GetPosition(null);
                m_dragStarted = true;
                m_startPos.X = 0.0;
                m_startPos.Y = 0.0;
                m_startPos = this.translate.Transform(m_startPos);
                // Capturing the mouse keeps move and release events coming even when the pointer
                // leaves the ground plane.
                ZoomAndPan.CaptureMouse();
            }
        }

        private void ZoomAndPan_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_dragStarted)
            {
                Point newScreenPosition = new Point();
                newScreenPosition = e.GetPosition(null);
                // New offset is start offset plus pointer movement: start (10, 0), pressed at
                // (100, 100), now at (130, 90) gives translate (40, -10).
                this.translate.X = m_startPos.X + (newScreenPosition.X - m_startDragPoint.X);
                this.translate.Y = m_startPos.Y + (newScreenPosition.Y - m_startDragPoint.Y);
                GroundPlane.RenderTransform = transforms;
            }
        }

        private void ZoomAndPan_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_dragStarted = false;
            // Releasing the capture ends the pan; later moves are ignored until the next press.
            ZoomAndPan.ReleaseMouseCapture();
        }
        #endregion // Zoom & Pan

        #region Restrict within ZoomAndPanContainer
        private void OnSizeChange(object sender, SizeChangedEventArgs e)
        {
            // Clips drawing to the container's new size.
            ClipRect.Rect = new Rect(0, 0, e.NewSize.Width, e.NewSize.Height);
            // restrict the video panel within the bounds of the picture
            if (VideoPanel.Visibility == Visibility.Visible)
            {
                // Coordinates are relative to the container's centre: the panel's centre is its
                // current translation, and it must stay within plus or minus half the container's
                // width and height.
                Point UL = new Point(0, 0);
                Point Alignment = VideoPanel.RenderTransform.Transform(UL);
                Point ULvp = new Point(Alignment.X - VideoPanel.Width / 2, Alignment.Y - VideoPanel.Height / 2);
                Point LLvp = new Point(ULvp.X, ULvp.Y + VideoPanel.Height);
                Point URvp = new Point(ULvp.X + VideoPanel.Width, ULvp.Y);
                double halfheight = e.NewSize.Height / 2;
                double halfwidth = e.NewSize.Width / 2;
                videoPanelTranslate.X = Alignment.X;
                videoPanelTranslate.Y = Alignment.Y ;
                // Example: container height 400 gives halfheight 200; a panel 100 high at Y -180
                // has its top at -230, so it moves down by 230 - 200 = 30 to Y -150.
                if (ULvp.Y < (-1) * halfheight || LLvp.Y < (-1) * halfheight)
                {
                    double maxAbsYChange = Math.Max(Math.Abs(ULvp.Y), Math.Abs(LLvp.Y));
                    double YChange = maxAbsYChange - halfheight;
                    videoPanelTranslate.Y = Alignment.Y + YChange;
                }
                // Same as above for the bottom edge, moving the panel up by the overshoot.
                if (ULvp.Y > halfheight || LLvp.Y > halfheight)
                {
                    double maxAbsYChange = Math.Max(Math.Abs(ULvp.Y), Math.Abs(LLvp.Y));
                    double YChange = maxAbsYChange - halfheight;
                    videoPanelTranslate.Y = Alignment.Y - YChange;
                }
                // Left edge beyond -halfwidth moves the panel right by the overshoot.
                if (ULvp.X < (-1) * halfwidth || URvp.X < (-1) * halfwidth)
                {
                    double maxAbsXChange = Math.Max(Math.Abs(ULvp.X), Math.Abs(URvp.X));
                    double XChange = maxAbsXChange - halfwidth;
                    videoPanelTranslate.X = Alignment.X + XChange;
                }
                // Right edge beyond halfwidth moves the panel left by the overshoot.
                if (ULvp.X > halfwidth || URvp.X > halfwidth)
                {
                    double maxAbsXChange = Math.Max(Math.Abs(ULvp.X), Math.Abs(URvp.X));
                    double XChange = maxAbsXChange - halfwidth;
                    videoPanelTranslate.X = Alignment.X - XChange;
                }
                // A panel centred exactly at the origin keeps whatever render transform it already
                // has.
                if (videoPanelTranslate.X != 0 || videoPanelTranslate.Y != 0)
                {
                    VideoPanel.RenderTransform = videoPanelTranslate;
                }
            }
        }
        #endregion // Restrict within ZoomAndPanContainer

        #region Zooming functions
        private void OnZoomChange(object sender, RoutedEventArgs e)
        {
            // The null check guards calls made before the ZoomSlider field is assigned.
            if (ZoomSlider != null)
            {
                // One slider value sets both axes, so zooming keeps the ground plane's aspect
                // ratio.
                this.scale.ScaleX = ZoomSlider.Value;
                this.scale.ScaleY = ZoomSlider.Value;
                GroundPlane.RenderTransform = transforms;
            }
        }

        private void GroundPlane_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only the sign of the wheel delta counts: a delta of 120 or 240 both add 0.2 and -120
            // subtracts 0.2; the slider's own range bounds the result.
            ZoomSlider.Value += 0.2 * Math.Sign(e.Delta);
        }

        private void zoomButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the zoom slider between shown and collapsed.
            if (Zoom.Visibility == Visibility.Collapsed)
            {
                this.Zoom.Visibility = Visibility.Visible;
            }
            else
            {
                this.Zoom.Visibility = Visibility.Collapsed;
            }
        }
        #endregion // Zooming functions

        public void UpdateVideoPanelExtrapolation(Rect? r)
        {
        }

        /// <summary>
        /// Shows the error report dialog and adds socket, serial and model details to the
        /// exception's Data before passing it to HandleCrash.
        /// </summary>
        public void CrashReportDialogOpen(System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            modalCanvas.Visibility = System.Windows.Visibility.Visible;
            errorReportDialog.Visibility = System.Windows.Visibility.Visible;

            if (mainModel.Counter != null)
            {
                if (mainModel.Counter.CommsSocket != null)
                {
                    // Each group of reads sits in its own try, so a failing property read or a key
                    // already present in Data does not stop the report from being shown.
                    try
                    {
                        e.Exception.Data.Add("SocketConnected", mainModel.Counter.CommsSocket.Connected);
                        e.Exception.Data.Add("SocketTimeout", mainModel.Counter.CommsSocket.ReceiveTimeout);
                        e.Exception.Data.Add("SocketRxBuffer", mainModel.Counter.CommsSocket.ReceiveBufferSize);
                        e.Exception.Data.Add("SocketTxBuffer", mainModel.Counter.CommsSocket.SendBufferSize);                        
                    }
                    catch (Exception){}
                    }
                if (mainModel.Counter.CommsSerialPort != null)
                {
                    try
                    {
                        e.Exception.Data.Add("CommOpen", mainModel.Counter.CommsSerialPort.IsOpen);
                        e.Exception.Data.Add("CommPort", mainModel.Counter.CommsSerialPort.PortName);                        
                    }
                    catch (Exception){ }
                }
            }
            if (mainModel != null && mainModel.AllVirtualBlackfinGroups != null)
            {
                try
                {
                    // The group count is recorded first, then the unit count of the non-null
                    // groups.
                    e.Exception.Data.Add("ModelVBFGroups", mainModel.AllVirtualBlackfinGroups.Count);
                    foreach (PeopleCounterModel.VirtualBlackfinGroup x in mainModel.AllVirtualBlackfinGroups)
                    {
                        if (x != null)
                        {
                            e.Exception.Data.Add("ModelVBFs", x.AllVirtualBlackfins.Count);
                        }
                    }
                }
                catch (Exception) { }
            }

            // Called last so the report includes whatever details were added above.
            errorReportDialog.HandleCrash(e);
        }
    }
}

/*
 * Sliding menu bar for the setup page. Its buttons play storyboard resources that open and close
 * the bar, expand sub-menus and the flip-lines panel, and hand dialogs to ParentPage. The bool
 * fields record which panels are open, so each collapse animation plays only after its matching
 * expand. Backup, make-all-permanent and count-line work goes through the view model, whose
 * progress and completion events become visual states and progress on uploadAlertControl, or text
 * on AlertBox. ViewModel and ParentPage must be assigned before the buttons are used, because the
 * handlers call them without null checks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Translations.Resources;

namespace People_Counter_Setup_Tool
{
    public partial class MenuBar : UserControl
    {
        /// <summary>
        /// Open flags for the menu and its panels; each is set when an expand storyboard starts and
        /// cleared when its collapse storyboard starts.
        /// </summary>
        private bool menuOpened = false;
        private bool subMenu1Opened = false;
        private bool subMenu2Opened = false;
        private bool subMenu3Opened = false;
        private bool flipLinesOpened = false;

        private PeopleCounterModel.MenuBarViewModel m_viewModel;
        /// <summary>
        /// Read again from Global.GlobalData on every open and close, so the choice between RS485
        /// and serial storyboards follows the current global mode.
        /// </summary>
        private Global.ConnectionMode connectionMode;
        private PeopleCounterUserControlsPort.UploadAlertControl m_uploadAlertControl;

        public string ImageSource { get; set; }
        public Page ParentPage { get; set; }
        public TextBlock AlertBox { get; set; }
        /// <summary>
        /// Each assignment adds the retry and next handlers to the new control. Assigning the same
        /// control twice attaches them twice, and null must not be assigned, because the setter
        /// calls into the control.
        /// </summary>
        public PeopleCounterUserControlsPort.UploadAlertControl uploadAlertControl {
            get { return m_uploadAlertControl; }
			set
			{
                m_uploadAlertControl = value;
                m_uploadAlertControl.AddButtonRetryClickHandler(new RoutedEventHandler(buttonRetry_Click));
                m_uploadAlertControl.AddButtonNextClickHandler(new RoutedEventHandler(buttonNext_Click));
			}
        }

        public PeopleCounterModel.MenuBarViewModel ViewModel
        {
            get
            {
                return m_viewModel;
            }
            // Sets DataContext for bindings and subscribes to the six view model events. The old
            // view model is not unsubscribed, so reassigning leaves its handlers attached.
            set
            {
                m_viewModel = value;
                this.DataContext = m_viewModel;
                m_viewModel.MakeAllPermCompleteEvent += new PeopleCounterModel.MenuBarViewModel.MakeAllPermCompleteDelegate(MakeAllPermComplete);
                m_viewModel.MakeAllPermProgressEvent += new PeopleCounterModel.MenuBarViewModel.MakeAllPermProgressDelegate(MakeAllPermProgress);
                m_viewModel.WriteCountLinesCompleteEvent += new PeopleCounterModel.MenuBarViewModel.WriteCountLinesCompleteDelegate(WriteCountLinesComplete);
                m_viewModel.WriteCountLinesProgressEvent += new PeopleCounterModel.MenuBarViewModel.WriteCountLinesProgressDelegate(WriteCountLinesProgress);
                m_viewModel.PreCheckCompleteEvent += new PeopleCounterModel.MenuBarViewModel.PreCheckCompleteDelegate(m_viewModel_PreCheckCompleteEvent); ;
                m_viewModel.PreCheckProgressEvent += new PeopleCounterModel.MenuBarViewModel.PreCheckProgressDelegate(m_viewModel_PreCheckProgressEvent); ;
            }
        }

        /// <summary>
        /// Pre-check progress is forwarded as a percentage to the alert control's progress display.
        /// </summary>
        void m_viewModel_PreCheckProgressEvent(int percent)
        {
            if (uploadAlertControl != null)
            {
                uploadAlertControl.updateProgress(percent); ;
            }
        }

        /// <summary>
        /// The pre-check result picks the alert state: a pass goes to BackupPreCheck and a failure
        /// to OpeningDialogFailed. Without an alert control, nothing happens.
        /// </summary>
        void m_viewModel_PreCheckCompleteEvent(bool pass)
        {
            if (pass)
            {
                if (uploadAlertControl != null)
                {
                    VisualStateManager.GoToState(uploadAlertControl, "BackupPreCheck", false);
                }
            }
            else
            {
                if (uploadAlertControl != null)
                {
                    VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogFailed", false);
                }
            }
        }

        /// <summary>
        /// The logo is added to Resources before InitializeComponent so the imageSource resource
        /// already exists while the XAML loads.
        /// </summary>
        public MenuBar()
        {
            string imageSourcePath = "pritaraLogo.png";
            Uri resourceUri = new Uri(imageSourcePath, UriKind.RelativeOrAbsolute);
            System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage(resourceUri);
            this.Resources.Add("imageSource", image);
            this.InitializeComponent();
        }

        /// <summary>
        /// The early return after the pass branch keeps PermanentAllFailed from being applied over
        /// PermanentAllPassed.
        /// </summary>
        private void MakeAllPermComplete(bool pass)
        {
            if (pass)
            {
                if (uploadAlertControl != null)
                {
                    VisualStateManager.GoToState(uploadAlertControl, "PermanentAllPassed", false);
                }
                return;
            }
            if (uploadAlertControl != null)
            {
                VisualStateManager.GoToState(uploadAlertControl, "PermanentAllFailed", false);
            }
        }

        private void MakeAllPermProgress(int percent)
        {
            if (uploadAlertControl != null)
            {
                uploadAlertControl.updateProgress(percent);
            }
        }

        /// <summary>
        /// Only success clears AlertBox; on failure the last progress text stays on screen.
        /// </summary>
        private void WriteCountLinesComplete(bool pass)
        {
            if (pass == true)
            {
                if (AlertBox != null)
                {
                    AlertBox.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Progress arrives as display text and replaces the AlertBox contents as-is.
        /// </summary>
        private void WriteCountLinesProgress(string dataString)
        {
            if (AlertBox != null)
            {
                AlertBox.Text = dataString;
            }
        }

        /// <summary>
        /// Toggles the bar. In RS485 mode it uses openMenu, and in any other mode it first chooses
        /// which config grid to show and then uses openSerialMenu. Closing goes through
        /// closeMenuBar, which reads the mode again.
        /// </summary>
        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            connectionMode = Global.GlobalData.connectionMode;
            if (connectionMode == Global.ConnectionMode.RS485)
            {
                if (!menuOpened)
                {
                    menuOpened = true;
                    Storyboard openMenuStoryboard = this.Resources["openMenu"] as Storyboard;
                    openMenuStoryboard.Begin();
                }
                else
                {
                    closeMenuBar();
                }
            }
            else
            {
                // Only one of IP config or relay config is offered, depending on the backboard
                // type: IP shows IP, RELAY shows relay, UNSUPPORTED shows neither.
                switch (ViewModel.GetBackboardType())
                {
                    case PeopleCounterModel.MenuBarViewModel.BACKBOARD_TYPE.IP:
                        RelayConfigGrid.Visibility = Visibility.Collapsed;
                        IPConfigGrid.Visibility = Visibility.Visible;
                        break;
                    case PeopleCounterModel.MenuBarViewModel.BACKBOARD_TYPE.RELAY:
                        RelayConfigGrid.Visibility = Visibility.Visible;
                        IPConfigGrid.Visibility = Visibility.Collapsed;
                        break;
                    case PeopleCounterModel.MenuBarViewModel.BACKBOARD_TYPE.UNSUPPORTED:
                        RelayConfigGrid.Visibility = Visibility.Collapsed;
                        IPConfigGrid.Visibility = Visibility.Collapsed;
                        break;
                    // Any other backboard value leaves both grids as they were set on the previous
                    // open.
                    default:
                        break;
                }

                // The grids are set before the open storyboard starts, so the bar slides in
                // already showing the right config entry.
                if (!menuOpened)
                {
                    menuOpened = true;
                    Storyboard openMenuStoryboard = this.Resources["openSerialMenu"] as Storyboard;
                    openMenuStoryboard.Begin();
                }
                else
                {
                    closeMenuBar();
                }
            }
        }

        /// <summary>
        /// The flag is set so that a later mouse leave or collapseSubMenus plays collapse_1A.
        /// Clicking again while it is expanded replays expand_1A.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            subMenu1Opened = true;
            Storyboard subMenuStoryboard = this.Resources["expand_1A"] as Storyboard;
            subMenuStoryboard.Begin();
        }

        /// <summary>
        /// Collapses only when expanded, so leaving a closed sub-menu starts no animation.
        /// </summary>
        private void _1A_MouseLeave(object sender, MouseEventArgs e)
        {
            if (subMenu1Opened)
            {
                subMenu1Opened = false;
                Storyboard subMenuStoryboard = this.Resources["collapse_1A"] as Storyboard;
                subMenuStoryboard.Begin();
            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            subMenu2Opened = true;
            Storyboard subMenuStoryboard = this.Resources["expand_2A"] as Storyboard;
            subMenuStoryboard.Begin();
        }

        private void _2A_MouseLeave(object sender, MouseEventArgs e)
        {
            if (subMenu2Opened)
            {
                subMenu2Opened = false;
                Storyboard subMenuStoryboard = this.Resources["collapse_2A"] as Storyboard;
                subMenuStoryboard.Begin();
            }
        }
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            subMenu3Opened = true;
            Storyboard subMenuStoryboard = this.Resources["expand_3A"] as Storyboard;
            subMenuStoryboard.Begin();
        }

        /// <summary>
        /// Leaving sub-menu 3 also closes the flip-lines panel if it is open.
        /// </summary>
        private void _3A_MouseLeave(object sender, MouseEventArgs e)
        {
            if (subMenu3Opened)
            {
                subMenu3Opened = false;
                Storyboard subMenuStoryboard = this.Resources["collapse_3A"] as Storyboard;
                subMenuStoryboard.Begin();
            }
            if (flipLinesOpened)
            {
                flipLinesOpened = false;
                Storyboard FlipLinesStoryboard = this.Resources["FlipLinesClose"] as Storyboard;
                FlipLinesStoryboard.Begin();
            }
        }

        /// <summary>
        /// Plays the collapse storyboard for each panel whose flag is set and clears that flag. It
        /// runs when the bar closes and from mouseEnterButton, so moving onto another button folds
        /// away whatever was expanded.
        /// </summary>
        private void collapseSubMenus()
        {
            if (subMenu1Opened)
            {
                subMenu1Opened = false;
                Storyboard subMenuStoryboard = this.Resources["collapse_1A"] as Storyboard;
                subMenuStoryboard.Begin();

            }

            if (subMenu2Opened)
            {
                subMenu2Opened = false;
                Storyboard subMenuStoryboard = this.Resources["collapse_2A"] as Storyboard;
                subMenuStoryboard.Begin();

            }
            if (subMenu3Opened)
            {
                subMenu3Opened = false;
                Storyboard subMenuStoryboard = this.Resources["collapse_3A"] as Storyboard;
                subMenuStoryboard.Begin();

            }
            if (flipLinesOpened)
            {
                flipLinesOpened = false;
                Storyboard FlipLinesStoryboard = this.Resources["FlipLinesClose"] as Storyboard;
                FlipLinesStoryboard.Begin();

            }
        }

        /// <summary>
        /// Both branches clear menuOpened and collapse the sub-menus first, and differ only in the
        /// close storyboard. If the global mode changed after opening, the other mode's close
        /// storyboard plays. It is also called when the bar is already closed, and the close
        /// storyboard still starts.
        /// </summary>
        private void closeMenuBar()
        {
            connectionMode = Global.GlobalData.connectionMode;
            if (connectionMode == Global.ConnectionMode.RS485) //RS485 mode
            {
                menuOpened = false;
                collapseSubMenus();
                Storyboard closeMenuStoryboard = this.Resources["closeMenu"] as Storyboard;
                closeMenuStoryboard.Begin();
            }
            else
            {
                menuOpened = false;
                collapseSubMenus();
                Storyboard closeMenuStoryboard = this.Resources["closeSerialMenu"] as Storyboard;
                closeMenuStoryboard.Begin();
            }
        }

        /// <summary>
        /// Folds every open sub-menu before another one can be expanded.
        /// </summary>
        private void mouseEnterButton(object sender, MouseEventArgs e)
        {
            collapseSubMenus();

        }

        /// <summary>
        /// The flag lets collapseSubMenus or leaving sub-menu 3 play FlipLinesClose later.
        /// </summary>
        private void LinesFlipButton_Click(object sender, RoutedEventArgs e)
        {
            flipLinesOpened = true;
            Storyboard FlipLinesStoryboard = this.Resources["FlipLinesOpen"] as Storyboard;
            FlipLinesStoryboard.Begin();

        }

        /// <summary>
        /// Only plays the closeBackupDlg storyboard; the view model is not told.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Storyboard closeBackupDlgStoryboard = this.Resources["closeBackupDlg"] as Storyboard;
            closeBackupDlgStoryboard.Begin();
        }

        /// <summary>
        /// The alert is put into OpeningDialogState and made visible before StartBackup, so the
        /// progress and state changes that follow land on a visible control.
        /// </summary>
        private void BackupButtonClick_Click(object sender, RoutedEventArgs e)
        {
            closeMenuBar();
            if (uploadAlertControl != null)
            {
                VisualStateManager.GoToState(uploadAlertControl, "OpeningDialogState", false);
                uploadAlertControl.Visibility = System.Windows.Visibility.Visible;
            }
            ViewModel.StartBackup();
        }

        /// <summary>
        /// The dialog buttons all close the bar before asking ParentPage to open their dialog, so
        /// the bar is not left open behind it.
        /// </summary>
        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            closeMenuBar();
            ParentPage.OpenRestoreDialog();
        }

        private void CompareButton_Click(object sender, RoutedEventArgs e)
        {
            closeMenuBar();
            ParentPage.OpenCompareDialog();
        }

        private void ErrorsAndWarningsButton_Click(object sender, RoutedEventArgs e)
        {
            closeMenuBar();
            ParentPage.OpenErrorsAndWarningsDialog();
        }

        private void GlobalSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            closeMenuBar();
            ParentPage.OpenGlobalSettingsDialog();
        }

        private void WizardButton_Click(object sender, RoutedEventArgs e)
        {
            closeMenuBar();
            ParentPage.OpenWizardDialog();
        }

        private void IPConfigButton_Click(object sender, RoutedEventArgs e)
        {
            closeMenuBar();
            ParentPage.OpenIPConfigDialog();
        }
		private void RelayConfigButton_Click(object sender, RoutedEventArgs e) 
		{ 
			closeMenuBar(); 
			ParentPage.OpenRelayConfigDialog(); 
		}

		/// <summary>
		/// The progress bar is reset before MakeAllPerm starts, so a second run does not begin from
		/// the previous run's value.
		/// </summary>
		private void PermanentAllButton_Click(object sender, RoutedEventArgs e)
        {
            closeMenuBar();
            if (uploadAlertControl != null)
            {
                VisualStateManager.GoToState(uploadAlertControl, "PermanentAllState", false);
                uploadAlertControl.resetProgressBar();
                uploadAlertControl.Visibility = System.Windows.Visibility.Visible;
            }
            ViewModel.MakeAllPerm();
        }

        /// <summary>
        /// The bar closes before the confirmation box appears. ResetCountlines runs only on OK;
        /// Cancel, or closing the box, which returns Cancel for OKCancel, does nothing.
        /// </summary>
        private void LinesResetButton_Click(object sender, RoutedEventArgs e)
        {
            string messageBoxText = Translations.Resources.Translations.MENU_MESSAGEBOX_RESET_LINES;
            string caption = Translations.Resources.Translations.MENU_MESSAGEBOX_RESET_LINES_TITLE;

            closeMenuBar();
            if (System.Windows.MessageBox.Show(messageBoxText, caption, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                ViewModel.ResetCountlines();
            }
        }

        private void ButtonFlip1_Click(object sender, RoutedEventArgs e)
        {
            string messageBoxText = Translations.Resources.Translations.MENU_MESSAGEBOX_FLIPLINE1;
            string caption = Translations.Resources.Translations.MENU_MESSAGEBOX_FLIPLINE1_TITLE;

            closeMenuBar();
            if (System.Windows.MessageBox.Show(messageBoxText, caption, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                ViewModel.FlipLineN(1);
            }
        }

        private void ButtonFlip2_Click(object sender, RoutedEventArgs e)
        {
            string messageBoxText = Translations.Resources.Translations.MENU_MESSAGEBOX_FLIPLINE2;
            string caption = Translations.Resources.Translations.MENU_MESSAGEBOX_FLIPLINE1_TITLE;

            closeMenuBar();
            if (System.Windows.MessageBox.Show(messageBoxText, caption, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                ViewModel.FlipLineN(2);
            }
        }

        /// <summary>
        /// Retry restarts make-all-permanent the same way PermanentAllButton_Click does, but only
        /// while ParentPage.openWizard is false. While the wizard is open, this handler ignores the
        /// click.
        /// </summary>
        private void buttonRetry_Click(object sender, RoutedEventArgs e)
        {
            if (ParentPage.openWizard == false)
            {
                if (uploadAlertControl != null)
                {
                    VisualStateManager.GoToState(uploadAlertControl, "PermanentAllState", false);
                    uploadAlertControl.resetProgressBar();
                    uploadAlertControl.Visibility = System.Windows.Visibility.Visible;
                }
                ViewModel.MakeAllPerm();
            }
        }

        /// <summary>
        /// Next hides the alert and then ends the backup through the view model; the alert is
        /// collapsed even if no backup is running.
        /// </summary>
        private void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            if (uploadAlertControl != null)
            {
                uploadAlertControl.Visibility = System.Windows.Visibility.Collapsed;
            }                            
            ViewModel.EndBackup();
        }
    }
}

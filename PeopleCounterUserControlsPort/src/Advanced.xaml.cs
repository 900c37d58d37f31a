using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PeopleCounterModel;
using Translations.Resources;

namespace PeopleCounterUserControlsPort
{
    public partial class Advanced : UserControl
    {
        public Advanced()
        {
            InitializeComponent();
        }

        private bool advancedOpen;

        /// <summary>
        /// While true, WriteData does nothing, so bindings that fire during setup do not trigger a
        /// device write.
        /// </summary>
        public bool modelOpen = false;

        private AdvancedViewModel m_viewModel;

        public AdvancedViewModel ViewModel
        {
            get
            {
                return m_viewModel;
            }
            set
            {
                if (value == null)
                {
                    // Null is rejected because the setter subscribes to events on the view model.
                    throw new ArgumentNullException("Advanced ViewModel");
                }
                m_viewModel = value;
                DataContext = m_viewModel;           // connects the viewModel to the bindings in this control
                
                // call back for RWC events
                m_viewModel.SetSettingsCompleteEvent += AdvancedSetting_RunWorkerCompleted;
                m_viewModel.SetSettingsProgressEvent += AdvancedSetting_ProgressChanged;
            }
        }

        private void btnResetPathMap_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The device is told first and the local path map is cleared only afterwards, so
                // an exception from the write leaves the local map untouched; any exception is
                // swallowed.
                if (MessageBoxResult.OK == MessageBox.Show(Translations.Resources.Translations.RESET_PATH_MAP, Translations.Resources.Translations.ADVANCED_BUTTON, MessageBoxButton.OKCancel))
                {
                    // do a write with new PL frame to get go ahead 
                    ViewModel.Model.CurrentVirtualBlackfinGroup.Master.WriteWorldInfoReset();

                    // now clear the model path map
                    ViewModel.Model.CurrentVirtualBlackfinGroup.Master.WorldPosition.PathMaps.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        private void buttonAdvanced_Click(object sender, RoutedEventArgs e)
        {
            // Opening is called on both open and close clicks.
            ViewModel.Opening();
            // advancedOpen picks which storyboard runs, so it must stay in step with the panel's
            // shown state.
            if (advancedOpen == false)
            {
                ((Storyboard)(this.Resources["openAdvanced"])).Begin();
                advancedOpen = true;
            }
            else
            {
                ((Storyboard)(this.Resources["closeAdvanced"])).Begin();
                advancedOpen = false;
            }
        }

        private void WriteData()
        {
            // need to make sure BF is linked while DataBinding revisits the other advanced controls on setup
            // this eliminates an unncessary advanced write
            if (!modelOpen)
            {
                // The alert is reset and shown before the write starts so progress callbacks land
                // on a fresh bar.
                advancedUploadAlert.resetProgressBar();                                 // reset alert
                advancedUploadAlert.Visibility = Visibility.Visible;                    // show alert
                ViewModel.SetSettings();                                                // start write ...
            }
        }

        private void HorizontalTrackLargeChangeDecreaseRepeatButton_Click(object sender, RoutedEventArgs e)
        {
            WriteData();
        }

        private void HorizontalTrackLargeChangeIncreaseRepeatButton_Click(object sender, RoutedEventArgs e)
        {
            WriteData();
        }

        // count mode change calls for advanced settings write as well
        private void countModeControl_CountModeChangedEvent()
        {
            WriteData();
        }

        private void OnNewSliderValue(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // update associated slider text
            if (GroupingNumber != null)
            {
                // ValueChanged can fire during InitializeComponent before GroupingNumber exists,
                // hence the null check; the value is rounded to a whole number.
                GroupingNumber.Text = Convert.ToInt32(GroupingSlider.Value).ToString();
            }
        }

        private void checkboxAntiGhost_Click(object sender, RoutedEventArgs e)
        {
            WriteData();
        }

        private void checkboxCoupleCounting_Click(object sender, RoutedEventArgs e)
        {
            WriteData();
        }

        // this is used to update the device last, when the user has completely dragged the discrimination slider this yields the correct discrimination level which is equal to regrouping to work correctly
        private void OnDragComplete(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            WriteData();    
        }

        // update UI with ready info
        private void AdvancedSetting_ProgressChanged(int percent)
        {
            advancedUploadAlert.updateProgress(percent);
        }

        // indicate that download complete (or conversely failed)
        private void AdvancedSetting_RunWorkerCompleted(bool pass)
        {
            // one might decide to remove this when everything super stable ...
            String completedString = Translations.Resources.Translations.ADVANCED_MESSAGEBOX_SETTING_FAILED;

            // The alert is hidden whether the write passed or failed; only a failure shows a
            // message.
            advancedUploadAlert.Visibility = Visibility.Hidden;

            if (!pass)
            {
                MessageBox.Show(completedString);     // write failed, so let user know
            }
        }

        public void checkDiscriminationSlider()
        {
            if (ViewModel != null)
            {
                // disable slider if discrimination is off
                if (ViewModel.DiscPreset == 0)
                {
                    GroupingSlider.IsEnabled = false;
                }
                else
                {
                    GroupingSlider.IsEnabled = true;
                }
            }
        }
    }
}

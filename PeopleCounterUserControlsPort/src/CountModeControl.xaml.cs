/*
 * Edits a 16-bit count mode value. Its high byte selects Immediate (1) or Retrospective (2), and
 * its low byte is 0 when that mode's checkbox is ticked and 1 when it is not. Clicks on the radio
 * buttons and checkboxes write the matching code into CountMode and raise CountModeChangedEvent. A
 * CountMode value set from outside, for example through a binding, goes through
 * OnCountModePropertyChanged to UpdatedCountModeState, which decodes it back into the visual state
 * and the checked controls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace PeopleCounterUserControlsPort
{
    public partial class CountModeControl : UserControl
    {
        /// <summary>
        /// Registered with only a change callback, so the default is the ushort default of 0. A
        /// value whose high byte is neither 1 nor 2 leaves the controls as they are.
        /// </summary>
        public static readonly DependencyProperty CountModeProperty =
            DependencyProperty.Register("CountMode", typeof(ushort), typeof(CountModeControl), new PropertyMetadata(OnCountModePropertyChanged));

        public ushort CountMode
        {
            get
            {
                return (ushort)GetValue(CountModeProperty);
            }
            set
            {
                SetValue(CountModeProperty, value);
            }
        }

        private static void OnCountModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CountModeControl control = d as CountModeControl;
            if (control != null)
            {
                // Only the new value is used. The instance method decodes it into control state.
                control.UpdatedCountModeState((ushort)e.NewValue);
            }
        }

        public delegate void CountModeChanged();
        public event CountModeChanged CountModeChangedEvent;

        public CountModeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Combines the clicked radio button with that mode's checkbox. For example, Retrospective
        /// with Count U unticked gives 0x201. A sender with any other name leaves CountMode
        /// unchanged but still raises the event.
        /// </summary>
        private void radio_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((sender as RadioButton).Name == "radioCountModeImmed")
            {
                VisualStateManager.GoToState(this, "Immediate", false);

                if (checkboxAntiDither.IsChecked == true)
                {
                    CountMode = 0x100;
                }
                else
                {
                    CountMode = 0x101;
                }
            }
            else if ((sender as RadioButton).Name == "radioCountModeRetro")
            {
                VisualStateManager.GoToState(this, "Retrospective", false);

                if (checkboxCountU.IsChecked == true)
                {
                    CountMode = 0x200;
                }
                else
                {
                    CountMode = 0x201;
                }
            }
            CountModeUpdated();
        }

        private void checkboxCountU_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each checkbox handler writes its mode's full code, type byte included, not just the
            // low setting byte.
            CountMode = 0x200;
            CountModeUpdated();
        }

        private void checkboxCountU_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            CountMode = 0x201;
            CountModeUpdated();
        }

        private void checkboxAntiDither_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            CountMode = 0x100;
            CountModeUpdated();
        }

        private void checkboxAntiDither_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            CountMode = 0x101;
            CountModeUpdated();
        }

        private void UpdatedCountModeState(ushort mode)
        {
            // Splits the word into its two bytes. For example, 0x201 gives cmType 2 and cmSetting
            // 1, which selects Retrospective and clears Count U.
            byte cmType = (byte)((0xff00 & mode) >> 8);
            byte cmSetting = (byte)(0xff & mode);
            if (1 == cmType)
            {
                VisualStateManager.GoToState(this, "Immediate", false);
                this.radioCountModeImmed.IsChecked = true;
                this.radioCountModeRetro.IsChecked = false;

                // Only a setting byte of 0 ticks the box. Any nonzero value, not just 1, clears
                // it.
                if (cmSetting == 0)
                {
                    checkboxAntiDither.IsChecked = true;
                }
                else
                {
                    checkboxAntiDither.IsChecked = false;
                }
            }
            else if (2 == cmType)
            {
                VisualStateManager.GoToState(this, "Retrospective", false);
                this.radioCountModeImmed.IsChecked = false;
                this.radioCountModeRetro.IsChecked = true;

                if (cmSetting == 0)
                {
                    checkboxCountU.IsChecked = true;
                }
                else
                {
                    checkboxCountU.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Triggers CountModeChanged event
        /// </summary>
        private void CountModeUpdated()
        {
            // With no subscribers the event is skipped.
            if (null != CountModeChangedEvent)
            {
                CountModeChangedEvent();
            }
        }
     }
}

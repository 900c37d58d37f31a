using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using PeopleCounterModel;
using Translations.Resources;

namespace PeopleCounterUserControlsPort
{
    public partial class dateTimeControl : UserControl
    {
        /// <summary>
        /// Signature of the notification raised after every date/time entry attempt, whether it
        /// parsed or not.
        /// </summary>
        public delegate void NewTimeCreated();

        public dateTimeControl()
        {
            InitializeComponent();
        }

        public event NewTimeCreated NewTimeCreatedEvent;

        private DateTime m_rawTime;     // tracks raw UTC for comparing to props for changes

        /// <summary>
        /// Registered under the name "Time" so bindings to Time reach this property; the change
        /// callback keeps the visible fields in step with bound values.
        /// </summary>
        public static readonly DependencyProperty TimeProperty = DependencyProperty.Register("Time", typeof(DateTime), typeof(dateTimeControl), new PropertyMetadata(OnTimePropertyChanged));
        /// <summary>
        /// Bindable flag so other controls can see whether the current entry parsed.
        /// </summary>
        public static readonly DependencyProperty DateTimeValidDP = DependencyProperty.Register("DateTimeValid", typeof(bool), typeof(dateTimeControl));

        // expose UTC time as property
        public DateTime Time
        {
            get { return (DateTime)GetValue(TimeProperty); }
            set
            {
                SetValue(TimeProperty, value);
            }
        }

        public bool DateTimeValid
        {
            get { return (bool)GetValue(DateTimeValidDP); }
            set { SetValue(DateTimeValidDP, value); }
        }

        // method to allow for changing Hr/Min/Sec Background colour from outside
        // ** note - is used due to changing a static *system* colour which doesn't behave as expected with Dependancy properties
        public void ChangeHourMinSecBackground(SolidColorBrush colour)
        {
            HourMinSec.Background = colour;     // for other users control; no need to check for null as always initialised
        }

        // THIS NEEDS TO BE A STATIC METHOD TO WORK !!!!
        private static void OnTimePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // two checks here; firstly to please Blend, and secondly as we need the inside DateTime notification anyway
            dateTimeControl proper = d as dateTimeControl;
            if (proper != null)
            {
                proper.SetupControl((DateTime)e.NewValue);  // update dt control visual rep.
            }
        }

        // get time via binding and update DT visual rep. appropriately
        private void SetupControl(DateTime tm)
        {
            // quick check to avoid unnecessary operation
            if (m_rawTime.CompareTo(tm) != 0)
            {
                m_rawTime = tm;
                // The box shows local time; createNewDate parses it back as local and converts to
                // UTC, so the round trip returns the same instant.
                HourMinSec.Text = m_rawTime.ToLocalTime().ToLongTimeString();       // shows in local time (which when oped with gives back UTC)
                DayMonthYear.SelectedDate = m_rawTime.ToLocalTime();                // shows the local date to match the local time
            }
        }

        // save date -> DTControl only updates on Calendar close and hr/min/sec entry
        private void createNewDate()
        {
            // don't allow a null datetimepicker (thus ignore when null)
            if (!DayMonthYear.SelectedDate.HasValue)
                return;

            // Date and time text are joined with a space and parsed together, so both must suit
            // the current culture.
            string todaysDate = DayMonthYear.SelectedDate.Value.ToShortDateString() + " " + HourMinSec.Text;

            // An empty time box is flagged red and marked invalid without touching Time, so the
            // last good value is kept.
            if (HourMinSec.Text == string.Empty)
            {
                HourMinSec.Background = new SolidColorBrush(Colors.Red);     // highlight missing field
                DateTimeValid = false;
            }
            else
            {
                DateTime newSelectedTime;
                try
                {
                    // get user entered hr/min/sec & date from MonthCalendar
                    // tell DateTime this is local time & then convert to UTC for transmission
                    // bear in mind that the default parsing here is in terms of the current culture
                    newSelectedTime = DateTime.SpecifyKind(DateTime.Parse(todaysDate), DateTimeKind.Local).ToUniversalTime();

                    HourMinSec.Background = new SolidColorBrush(Colors.White);
                    // Updating m_rawTime first makes the change callback from the Time setter see
                    // no difference and skip redrawing the fields while the user types.
                    m_rawTime = newSelectedTime;
                    Time = newSelectedTime;

                    DateTimeValid = true;
                }
                catch (FormatException)
                {
                    // On a bad entry Time keeps its previous value; only the flag and colour
                    // change.
                    HourMinSec.Background = new SolidColorBrush(Colors.Red);
                    DateTimeValid = false;
                }
            }

            // use delagate to signal to other controls that new time is available
            NewTimeCreated handler = NewTimeCreatedEvent;
            // Raised on both valid and invalid entries, so listeners should check DateTimeValid.
            if (handler != null)
            {
                handler();
            }
        }

        // field is updated regularly, so no need to check for change
        private void HourMinSec_KeyUp(object sender, KeyEventArgs e)
        {
            createNewDate();
        }

        private void DayMonthYear_CalendarClosed(object sender, RoutedEventArgs e)
        {
            createNewDate();
        }

        // sets whatever date/time is used on this control to current time
        private void btnSetToCurrent_Click(object sender, RoutedEventArgs e)
        {
            // so that this works, convert local to universal time first
            DateTime utcTime = DateTime.Now.ToUniversalTime();
            Time = utcTime;
            // Called directly as well because the property callback does not fire when the new
            // value equals the current one.
            SetupControl(utcTime);
            HourMinSec.Background = new SolidColorBrush(Colors.White);
            DateTimeValid = true;

            NewTimeCreated handler = NewTimeCreatedEvent;
            if (handler != null)
            {
                handler();
            }
        }
    }
}

/*
 * Presents a time-zone picker whose XAML binds to the control itself for the shared TimeZones list
 * and for the CurrentTimeZone and UseDaylightSavings values. Both values are dependency
 * properties, so a parent view can bind them and read the user's selection back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using IxtaRia;

namespace PeopleCounterUserControlsPort
{
    public partial class TimeZoneSelector : UserControl
    {
        public bool UseDaylightSavings
        {
            get { return (bool)GetValue(UseDaylightSavingsProperty); }
            set { SetValue(UseDaylightSavingsProperty, value); }
        }
        /// <summary>
        /// Defaults to true, so daylight savings stays on until a caller or binding sets it to
        /// false.
        /// </summary>
        public static readonly DependencyProperty UseDaylightSavingsProperty =
            DependencyProperty.Register("UseDaylightSavings", typeof(bool), typeof(TimeZoneSelector), new PropertyMetadata(true));

        /// <summary>
        /// Every selector lists the same shared set of time zones from IxtaRiaZone.
        /// </summary>
        public IEnumerable<IxtaRiaZone> TimeZones { get { return IxtaRiaZone.TimeZones; } }

        public IxtaRiaZone CurrentTimeZone
        {
            get { return GetValue(CurrentTimeZoneProperty) as IxtaRiaZone; }
            set
            {
                SetValue(CurrentTimeZoneProperty, value);
            }
        }

        public static readonly DependencyProperty CurrentTimeZoneProperty =
              DependencyProperty.Register("CurrentTimeZone", typeof(IxtaRiaZone), typeof(TimeZoneSelector),
                                                                               new PropertyMetadata(null));


        public TimeZoneSelector()
        {
            InitializeComponent();
            // The data context is set on LayoutRoot rather than on the control itself, so bindings
            // placed on this control by a parent still resolve against the parent's context.
            LayoutRoot.DataContext = this;
        }
    }
}

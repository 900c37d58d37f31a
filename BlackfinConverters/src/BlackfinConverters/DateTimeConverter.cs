/*
 * Converts between a count of seconds after 2000-01-01 00:00 UTC and a UTC DateTime for bindings;
 * for example, 86400 becomes 2000-01-02 00:00 UTC.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace BlackfinConverters
{
    public class DateTimeConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                uint seconds = Convert.ToUInt32(value);

                DateTime referenceDate = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
                
                // Convert.ToUInt32 throws for negative or non-numeric input before this point.
                referenceDate = referenceDate.AddSeconds(seconds);

                return referenceDate;
            }

            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime convertedDateTime = (DateTime)value;

            DateTime referenceDate = new DateTime(2000, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);

            TimeSpan result = convertedDateTime - referenceDate; 

            // The absolute value turns a date one hour before the epoch into 3600, the same count
            // as one hour after it. Differences above uint.MaxValue seconds throw
            // OverflowException.
            uint seconds = Convert.ToUInt32(Math.Abs(result.TotalSeconds));

            return seconds;
        }
    }
}

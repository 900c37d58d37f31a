/*
 * Shows centimetre values in the unit chosen in GlobalData.unitmeasurement and turns typed input
 * back into centimetres. Only plain digit strings are converted; anything else, including signed
 * or decimal text, passes through unchanged. A "listbox" parameter adds a unit suffix for display,
 * while other callers get a bare short.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;

using Global;
using System.Text.RegularExpressions;

namespace BlackfinConverters
{
    public class CmToInchConverter : IValueConverter
    {
        /// <summary>
        /// Reloaded from GlobalData on every call, so a change of unit takes effect at the next
        /// conversion without rebuilding the converter.
        /// </summary>
        private UnitOfMeasurement unitMeasurement;

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            unitMeasurement = GlobalData.unitmeasurement;

            //distinguish between string and element parameters
            string value_type = parameter as string;

            // Convert.ToString(null) gives an empty string, which fails this pattern, so a null
            // value is returned as is.
            if (Regex.IsMatch(Convert.ToString(value), @"^\d+$"))
            {
                if (value != null)
                {
                    if (unitMeasurement == UnitOfMeasurement.Metric)
                    {
                        // Values above 32767 throw OverflowException in Convert.ToInt16.
                        short centimetres = Convert.ToInt16(value);

                        if (value_type == "listbox")
                        {
                            return centimetres + "  cm";
                        }
                        else
                        {
                            return centimetres;
                        }
                    }
                    else
                    {
                        double centimetresDouble = Convert.ToDouble(value);

                        // Rounds up: 100 cm gives 39.37, shown as 40 inches.
                        short inch = Convert.ToInt16(Math.Ceiling(centimetresDouble * 0.39370078740157477));

                        if (value_type == "listbox")
                        {
                            return inch + "  inches";
                        }
                        else
                        {
                            return inch;
                        }
                    }
                }

                return 0;
            }

            return value;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            unitMeasurement = GlobalData.unitmeasurement;

            if (Regex.IsMatch(Convert.ToString(value), @"^\d+$"))
            {
                if (value != null)
                {
                    if (unitMeasurement == UnitOfMeasurement.Metric)
                    {
                        short centimetres = Convert.ToInt16(value);

                        return centimetres;
                    }
                    else
                    {
                        double inchDouble = Convert.ToDouble(value);

                        // Rounds down: 40 inches gives 101.6, stored as 101 cm.
                        short centimetres = Convert.ToInt16(Math.Floor(inchDouble * 2.54));

                        return centimetres;
                    }
                }

                return 0;
            }
            else
            {
                return value;
            }
        }
    }
}

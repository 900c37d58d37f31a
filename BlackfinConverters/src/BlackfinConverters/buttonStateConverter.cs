/*
 * Decides a bool from the converter parameter. With "all", the value must be a collection of
 * units, and the result is true when at least one unit's FlashTable.Permanent is false. With
 * "program" or "permanent", the value must be a bool and is inverted. A null value or any other
 * parameter yields null.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Data;
using DorlaTia.BlackfinCore;
using System.Windows.Controls;

namespace BlackfinConverters
{
    /// <summary>
    /// Disables buttons when there are units in the list!
    /// </summary>
    public class buttonStateConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                string parameterstring = (string)parameter;
                bool boolValue;
                int val = 0;

                if (parameterstring == "all")
                {
                    boolValue = true;

                    ObservableCollection<VirtualBlackfin> virtualBFList = value as ObservableCollection<VirtualBlackfin>;
                    // Counts units that are not permanent; any count above zero makes the final
                    // result true, and an empty collection gives false.
                    for (int i = 0; i < virtualBFList.Count; i++)
                    {
                        if (!virtualBFList[i].FlashTable.Permanent)
                        {
                            val++;
                        }
                    }

                    if (val > 0)
                    {
                        boolValue = false;
                    }
                    else
                    {
                        boolValue = true;
                    }

                    return !boolValue;
                }

                
                // Any value other than a bool throws InvalidCastException here, including when the
                // parameter is neither "program" nor "permanent".
                bool tempBool = (bool)value;

                if (parameterstring == "program")
                {
                    return !tempBool;
                }
                else if (parameterstring == "permanent")
                {
                    return !tempBool;
                }
            }

            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}

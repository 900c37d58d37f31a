using DorlaTia.BlackfinCore;
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;

namespace PeopleCounterUserControlsPort
{
  /// <summary>
  /// Marks the item whose VirtualBlackfin is the control's SelectedVBF with a navy stroke; every
  /// other item gets a transparent stroke.
  /// </summary>
  public class SelectConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Anything other than exactly two bound values falls back to no highlight rather than
      // throwing.
      if (values.Length != 2) return Brushes.Transparent;

      // The VirtualBlackfin currently held in SelectedVBF of the RelayNodeConfigControl
      VirtualBlackfin valueVBF1 = values[0] as VirtualBlackfin;

      // The VirtualBlackfin shown by the templated item
      VirtualBlackfin valueVBF2 = values[1] as VirtualBlackfin;

      // Only when DC.SelectedVBF is set on a VirtualBlackfin object and converter is on that same Blackfin object; return Color
      return valueVBF1 != null && valueVBF1 == valueVBF2 ? Brushes.Navy : Brushes.Transparent;
    }

    /// <summary>
    /// Only the one-way stroke binding uses this converter, so nothing converts back.
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}

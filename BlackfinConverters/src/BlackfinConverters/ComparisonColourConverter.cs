/*
 * Maps a file-comparison status to a translucent background brush: green for MATCH, red for
 * NO_MATCH and orange for FILE_ONLY.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

using static Helpers.FileOperations;


using System.Windows.Media.Media3D;
using System.Windows;

using Global;

namespace BlackfinConverters
{
	public class ComparisonColourConverter : IValueConverter
	{
		public Object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value != null)
			{
                // An alpha of 100 out of 255 lets the content behind show through each colour.
                Brush greenBrush = new SolidColorBrush(Color.FromArgb(100,60,179,113));
                Brush redBrush = new SolidColorBrush(Color.FromArgb(100, 255, 92, 92));
                Brush orangeBrush = new SolidColorBrush(Color.FromArgb(100, 255, 165, 0));

                FileCompareResultEntry.MatchStatus match = (FileCompareResultEntry.MatchStatus)value;

				// Any other status, or a null value, returns null, so no background brush is set.
				switch (match)
				{
                    case FileCompareResultEntry.MatchStatus.MATCH:
						return greenBrush;
                    case FileCompareResultEntry.MatchStatus.NO_MATCH:
						return redBrush;
                    case FileCompareResultEntry.MatchStatus.FILE_ONLY:
						return orangeBrush;
				}
			}
			return null;
		}

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}


	}

	
}

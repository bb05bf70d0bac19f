using System;
using System.Globalization;
using System.Windows.Data;

namespace Intel.Misc.UIUtilities
{
    /// <summary>
    /// Places a mark for a source line along a bar that stands for the whole document: values are
    /// the 1-based line, the bar's height and the document's line count.
    /// </summary>
    public class LineToOffsetConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(values[0] is int) || !(values[1] is double) || !(values[2] is int) || (int)values[2] == 0)
                return 0d;
            return ((int)values[0] - 1) * (double)values[1] / (int)values[2];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

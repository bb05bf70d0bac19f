/*
 * A WPF binding converter that turns a Color value into a new SolidColorBrush of that color,
 * creating a fresh brush on every call.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Intel.Misc.Utilities
{
    /// <summary>
    /// Converts a Color to a SolidColorBrush with that color
    /// </summary>
    public class ColorToSolidBrushConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a boxed Color, such as an existing brush or a string, is
            // rejected with an exception naming its runtime type rather than passed through.
            if (value is Color)
                return new SolidColorBrush((Color)value);

            throw new InvalidOperationException("Unsupported type [" + value.GetType().Name + "]");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}

/*
 * A pass-through WPF value converter that returns the incoming value unchanged in both directions,
 * ignoring target type, parameter and culture.
 */
using System;
using System.Windows.Data;

namespace Intel.Misc.Utilities
{
    public sealed class DebugConverter : IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}

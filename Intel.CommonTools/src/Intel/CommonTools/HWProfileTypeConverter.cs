/*
 * Converts HWProfileType values to and from display text for WPF bindings. The text comes from an
 * HWProfileDescriptionAttribute on each enum member, which looks up a resource string by name.
 * Convert reads the attribute of the member named by the value, and ConvertBack scans every member
 * for a matching description.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Data;
using System.ComponentModel;

namespace Intel.CommonTools
{
    public class HWProfileDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// The text is looked up whenever reflection builds the attribute, and it uses
        /// Resources.Culture rather than the culture passed to the converter.
        /// </summary>
        public HWProfileDescriptionAttribute(string resourceName):
            base(Resources.ResourceManager.GetString(resourceName,Resources.Culture))
        { }
    }
    [ValueConversion(typeof(HWProfileType), typeof(string))]
    internal class HWProfileTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is HWProfileType))
            {
                return null;
            }
            // A value with no named member, such as a cast integer, has a numeric ToString, so no
            // member is found and the result is an empty string.
            var memInfo = typeof(HWProfileType).GetMember(value.ToString()).SingleOrDefault();
            return memInfo?.GetCustomAttribute<HWProfileDescriptionAttribute>()?.Description
                ?? string.Empty;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string enumValueStr = value as string;
            if ((enumValueStr == null)
                || (String.IsNullOrEmpty(enumValueStr)))
            {
                return null;
            }
            // If no description matches, this gives default(HWProfileType), the zero value, rather
            // than null. If two members share a description, SingleOrDefault throws.
            return Enum.GetValues(typeof(HWProfileType)).OfType<HWProfileType>().Where((HWProfileType x) =>
                {
                    var memInfo = typeof(HWProfileType).GetMember(x.ToString()).SingleOrDefault();
                    return memInfo?.GetCustomAttribute<HWProfileDescriptionAttribute>()?.Description == enumValueStr;
                }
            ).SingleOrDefault();
        }

        #endregion
    }
}

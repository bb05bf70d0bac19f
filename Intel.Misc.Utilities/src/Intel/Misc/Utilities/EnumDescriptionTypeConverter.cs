/*
 * Converts enum values to and from display text taken from each member's DescriptionAttribute,
 * optionally passed through a resource manager. The constructor looks for a
 * ResourceManagerAttribute on the enum type and, when it finds one, builds the manager that both
 * conversion methods consult; without it the raw description text is used. ConvertTo maps a value
 * to its text, and ConvertFrom matches incoming text back to a member. Each falls back to
 * EnumConverter when nothing matches.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Windows.Controls;
using System.Globalization;
using System.Reflection;

namespace Intel.Misc.Utilities
{
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        // See if we have a Default ResourceManager on the Enumeration
        public ResourceManager ResourceManager { get; set; }

        public EnumDescriptionTypeConverter(Type type) : base(type)
        {
            // The enum type's TypeDescriptor attributes are searched. If none is found,
            // ResourceManager stays null and both conversions use descriptions verbatim.
            ResourceManagerAttribute attr = TypeDescriptor.GetAttributes(type)[typeof(ResourceManagerAttribute)] as ResourceManagerAttribute;
            if (attr != null)
            {
                ResourceManager = new ResourceManager(attr.ResourceName, type.Assembly);
            }
        }

        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Text is matched against the resource strings of these two fixed cultures, not the
            // culture argument, so a display string shown in either language converts back.
            CultureInfo[] cultures = new CultureInfo[] { new CultureInfo("en-US"),
                                                         new CultureInfo("ja-JP")};

            // For an enum this yields the static member fields plus the instance value field. Only
            // fields carrying a DescriptionAttribute are examined, and GetValue(null) reads the
            // static member.
            var fields = EnumType.GetFields();
            foreach (FieldInfo field in fields)
            {
                Object[] attr = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attr.Length > 0)
                {
                    string normalizedValue = ((DescriptionAttribute)attr[0]).Description;

                    if (ResourceManager != null)
                    {
                        for (int i = 0; i < cultures.Length; i++)
                        {
                            if (ResourceManager.GetString(normalizedValue, cultures[i]).Equals(value))
                            {
                                return field.GetValue(null);
                            }
                        }
                    }

                    if (normalizedValue.Equals(value))
                    {
                        return field.GetValue(null);
                    }
                }
            }

            // Text matching no description goes to EnumConverter, which parses member names.
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType.Equals(typeof(string)))
            {
                // A value that is not a single named member, such as combined flags, gives no
                // field here and is left to the base converter.
                var key = value.ToString();
                var field = EnumType.GetField(key);
                Object[] attr = field == null ? new Object[0] : field.GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attr.Length > 0)
                {
                    string description = ((DescriptionAttribute)attr[0]).Description;

                    if (ResourceManager != null)
                    {
                        // GetString without a culture uses the current UI culture, so the output
                        // language follows the thread's UI setting.
                        return ResourceManager.GetString(description);
                    }
                    else
                    {
                        return description;
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

/*
 * Links each PGOMethod member to two compiler switches declared through
 * PGOCompilerOptionAttribute: one for generating a profile and one for the optimize step. A static
 * constructor caches each member's profile-generation switch in a dictionary. GetProfileOption and
 * GetPGOMethod read that cache in opposite directions, and the WPF converter methods delegate to
 * them. GetOptimizeSwitch reads the attribute by reflection each time instead of using the cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Reflection;

namespace Intel.CommonTools
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal class PGOCompilerOptionAttribute : Attribute
    {
        public string ProfileGenerateOption { get; private set; }
        public string OptimizeOption { get; private set; }
        public PGOCompilerOptionAttribute(string profileGenerateOption, string optimizeOption)
        {
            this.ProfileGenerateOption = profileGenerateOption;
            this.OptimizeOption = optimizeOption;
        }
    }

    [ValueConversion(typeof(PGOMethod),typeof(string))]
    internal class PGOCompilerOptionConverter : IValueConverter
    {
        private static Dictionary<PGOMethod, string> _pgoMethodToProfileOption;

        /// <summary>
        /// Every PGOMethod member must carry the attribute. A missing one throws during type
        /// initialization, which shows up as a TypeInitializationException on first use of the
        /// class.
        /// </summary>
        static PGOCompilerOptionConverter()
        {
            _pgoMethodToProfileOption = new Dictionary<PGOMethod, string>();
            foreach (PGOMethod pgoInstrumentOption in Enum.GetValues(typeof(PGOMethod)))
            {
                PGOCompilerOptionAttribute optionAttribute = typeof(PGOMethod).GetMember(
                    pgoInstrumentOption.ToString()).FirstOrDefault()?.GetCustomAttribute<PGOCompilerOptionAttribute>();
                if (optionAttribute == null)
                {
                    throw new ArgumentNullException("instrSwitch");
                }
                _pgoMethodToProfileOption.Add(pgoInstrumentOption, optionAttribute.ProfileGenerateOption);
            }
        }

        public static string GetProfileOption(PGOMethod pgoInstrumentOption)
        {
            // The static constructor stores every named member, so this branch only handles values
            // without a name, such as a cast integer.
            if (!_pgoMethodToProfileOption.ContainsKey(pgoInstrumentOption))
            {
                return string.Empty;
            }
            else
            {
                return _pgoMethodToProfileOption[pgoInstrumentOption];
            }
        }

        public static PGOMethod GetPGOMethod(string instrumentSwitch)
        {
            // An unknown or null switch ends in an ArgumentException that carries the localized
            // message.
            if (_pgoMethodToProfileOption.ContainsValue(instrumentSwitch))
            {
                // When several members share one switch string, the result is whichever one the
                // dictionary enumerates first.
                return _pgoMethodToProfileOption.First(item => item.Value == instrumentSwitch).Key;
            }
            else
            {
                throw new ArgumentException(String.Format(Resources.UnsupportedPGOInstrumentOption, instrumentSwitch));
            }
        }

        public static string GetOptimizeSwitch(PGOMethod pgoInstrumentOption)
        {
            PGOCompilerOptionAttribute optionAttribute = typeof(PGOMethod).GetMember(
                pgoInstrumentOption.ToString()).FirstOrDefault()?.GetCustomAttribute<PGOCompilerOptionAttribute>();
            // Gives an empty string when the member lacks the attribute or the value has no named
            // member.
            return optionAttribute?.OptimizeOption ?? string.Empty;
        }

        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is PGOMethod))
            {
                return null;
            }
            return GetProfileOption((PGOMethod)value);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is String))
            {
                return null;
            }
            // Unknown strings make this throw the ArgumentException from GetPGOMethod rather than
            // return null.
            return GetPGOMethod(value.ToString());
        }

        #endregion
    }
}

/*
 * String helpers: an instance-style null-or-blank check, and a test that a string begins and ends
 * with the same character.
 */
#region using
using System;
#endregion

namespace OneApi.Core.ExtensionMethods
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string str)
        {
            return String.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// A null string throws. A one-character string such as "'" passes for value '\''.
        /// </summary>
        public static bool StartsAndEndsWith(this string str, char value)
        {
            var characterString = value.ToString();

            return str.StartsWith(characterString) &&
                   str.EndsWith(characterString);
        }
    }
}

using System;

namespace Intel.CommonTools
{
    /// <summary>
    /// GUIDs of the common package's command set (VSPackage.vsct holds the same values).
    /// </summary>
    static class GuidList
    {
        public const string guidIntelCommonPkgCmdSetString = "94fab5c1-8058-4928-9d40-79f6becc0e70";

        public static readonly Guid guidIntelCommonPkgCmdSet = new Guid(guidIntelCommonPkgCmdSetString);

        /// <summary>
        /// The GUID in the form Visual Studio gives window and object kinds: upper case, in braces.
        /// </summary>
        public static string GuidInBraces(string guid)
        {
            return new Guid(guid).ToString("B").ToUpperInvariant();
        }
    };
}

/*
 * Defines product and assembly version strings as constants, building the composite versions by
 * joining Major, Minor, Patch and VS with dots. Because they are const, each value is substituted
 * wherever it is used at compile time, so every user must be rebuilt to see a change.
 */
using System;

namespace Version
{
    static class Version
    {
        public const String AssemblyConfiguration = "Retail";
        public const String Major = "2026";
        public const String Minor = "2";
        public const String Patch = "0";
        public const String Year = "2026";
        public const String VS = "17";
        public const String VSd = "17";
        /// <summary>
        /// ProductVersion is "2026.2". From it, Assembly gives "2026.2.17.0", File gives
        /// "2026.2.17" and ExtensionVersion gives "2026.2.0.17". ExtensionVersion puts Patch before
        /// VS, where Assembly puts it after.
        /// </summary>
        public const String ProductVersion = Major + "." + Minor;
        public const String Assembly = ProductVersion + "." + VS + "." + Patch;
        public const String File = ProductVersion + "." + VS;
        public const String AssemblyCompany = "Intel Corporation";
        public const String AssemblyCopyright = "© Intel Corporation. All rights reserved.";
        public const String AssemblyProduct = "Intel® C++ Compiler Integration";
        public const String AssemblyTrademark = "";
        public const String AssemblyCulture = "";
        public const String NeutralResourcesLanguage = "en-US";
        public const String AssemblyVersion = ProductVersion;
        public const String ExtensionVersion = ProductVersion + "." + Patch + "." + VS;
    }
}

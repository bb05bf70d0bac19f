using System;


namespace Intel.Cpp.Settings
{
    public sealed class Version
    {
        private Version() { }

        public const string VS = "17";
        public const string Year = "2023";
        public const string Major = "19";
        public const string Minor = "4";
        public const string Build = "0";
        public const string TypeSuffix = " ";

        // Will be used by ATL for registering 
        public const string Assembly = Major + "." + Build + "." + Minor;

        // This will be in the properties/version information
        public const string File = Major + "." + Minor + "." + Build +
                                   ".17";

        public const string ProductVersion = Major + "." + Minor;
        public const string AssemblyCompany = "Intel Corporation";
        public const string AssemblyCopyright = "© Intel Corporation. All rights reserved.";
        public const string AssemblyProduct = "Intel\u00AE C++ Compiler Integration " + TypeSuffix;
        // DO NOT change to \x00AE, will break h locfile's
        public const string AssemblyTrademark = "";
        public const string AssemblyCulture = "";
        public const string NeutralResourcesLanguage = "en-US";

#if DEBUG
        public const string AssemblyConfiguration = "Debug";
#else
        public const string AssemblyConfiguration = "Retail";
#endif

        public override string ToString()
        {
            return File + TypeSuffix;
        }
    }

}

namespace Version
{
    internal static class Version
    {
        public const string AssemblyConfiguration = "Retail";
        public const string Major = "2026";
        public const string Minor = "2";
        public const string Patch = "0";
        public const string Year = "2026";
        public const string VS = "17";
        public const string VSd = "17";
        public const string ProductVersion = Major + "." + Minor;
        public const string Assembly = Major + "." + Minor + "." + VS + ".0";
        public const string File = Major + "." + Minor + "." + VS;
        
        public const string AssemblyCompany = "Intel Corporation";
        public const string AssemblyCopyright = "© Intel Corporation. All rights reserved.";
        public const string AssemblyProduct = "Intel\u00AE C++ Compiler Integration";
        // DO NOT change to \x00AE, will break h locfile's
        public const string AssemblyTrademark = "";
        public const string AssemblyCulture = "";
        public const string NeutralResourcesLanguage = "en-US";
    
        public const string AssemblyVersion = Major + "." + Minor;
        public const string ExtensionVersion = Major + "." + Minor + ".0." + VS;
    }
}

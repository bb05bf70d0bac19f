/*
 * Version and branding constants, with composite version strings built at compile time by joining
 * the parts, so changing one part updates every string derived from it.
 */
namespace Version
{
    static class Version
    {
        public const string AssemblyConfiguration = "Retail";
        public const string Major                 = @"2026";
        public const string Minor                 = @"2";
        public const string Patch                 = @"0";
        public const string Year                  = @"2026";
        public const string VS                    = @"17";
        public const string VSd                   = @"17";
        public const string ProductVersion        = Major + "." + Minor;
        /// <summary>
        /// With Major 2026, Minor 2, VS 17 and Patch 0 this gives "2026.2.17.0"; VS comes before
        /// Patch here.
        /// </summary>
        public const string Assembly              = Major + "." + Minor + "." + VS + "."  + Patch;
        public const string File                  = Major + "." + Minor + "." + VS;
        public const string AssemblyCompany       = @"Intel Corporation";
        public const string AssemblyCopyright     = @"© Intel Corporation. All rights reserved.";
        public const string AssemblyProduct       = @"Intel® C++ Compiler Integration";
        public const string AssemblyTrademark     = @"";
        public const string AssemblyCulture       = @"";
        public const string NeutralResourcesLanguage = @"en-US";
        /// <summary>
        /// Equals ProductVersion, "2026.2", with no third or fourth part.
        /// </summary>
        public const string AssemblyVersion       = ProductVersion;
        /// <summary>
        /// Puts Patch before VS, giving "2026.2.0.17", the reverse of Assembly.
        /// </summary>
        public const string ExtensionVersion      = Major + "." + Minor + "." + Patch + "."  + VS;
    }
}

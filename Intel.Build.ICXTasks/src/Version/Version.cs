/*
 * Holds the compile-time version and product strings, joined from the Major, Minor, Patch and VS
 * parts.
 */
namespace Version
{
    internal static class Version
    {
        public const string AssemblyConfiguration = "Retail";

        public const string Major = "2025";
        public const string Minor = "3";
        public const string Patch = "0";

        public const string Year = "2025";

        public const string VS = "16";

        public const string VSd = VS;

        /// <summary>
        /// With the values below this gives "2025.3".
        /// </summary>
        public const string ProductVersion = Major + "." + Minor;

        /// <summary>
        /// This gives "2025.3.16.0".
        /// </summary>
        public const string Assembly = Major + "." + Minor + "." + VS + ".0";

        public const string File = Major + "." + Minor + "." + VS;

        public const string AssemblyCompany = "Intel Corporation";

        public const string AssemblyCopyright = "© Intel Corporation. All rights reserved.";

        public const string AssemblyProduct = "Intel® C++ Compiler Integration";

        public const string AssemblyTrademark = "";

        public const string AssemblyCulture = ""; // "" is invariant culture

        public const string NeutralResourcesLanguage = "en-US";

        public const string AssemblyVersion = Major + "." + Minor;
        /// <summary>
        /// This gives "2025.3.0.16", with Patch before VS. All four parts fit in 16 bits, as the
        /// note below requires.
        /// </summary>
        public const string ExtensionVersion = Major + "." + Minor + "." + Patch + "." + VS;
        // VSIX reject any versions that not in the form Major.Minor.Build.Revision and where number parts are not 16-bit unsigned integers.
    }
}

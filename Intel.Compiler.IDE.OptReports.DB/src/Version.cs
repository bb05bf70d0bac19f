/*
 * Holds compile-time string constants for version numbers and assembly metadata. The private
 * constructor stops code outside the class from creating it, so callers read the values as
 * Version.Major and the like.
 */
namespace Intel.Compiler.IDE.OptReports.DB {
    public sealed class Version {
        public const string Major = "19";
        public const string Minor = "2";
        public const string Build = "0";
        public const string TypeSuffix = "";

        public const string Year = "2023";
        public const string VS = "18";
        public const string VSd = "18";

        /// <summary>
        /// ProductVersion is folded at compile time from Major and Minor into "19.2". Callers embed
        /// const values, so they must be rebuilt when these change.
        /// </summary>
        public const string ProductVersion = Major + "." + Minor;
        /// <summary>
        /// Assembly and File are written out directly, not built from Major, Minor and Build.
        /// </summary>
        public const string Assembly = "19.2.18.0";
        public const string File = "19.2.0.18";

        public const string AssemblyCompany = "Intel Corporation";
        public const string AssemblyCopyright = "© Intel Corporation. All rights reserved.";
        public const string AssemblyProduct = "oneAPI Integration";
        public const string AssemblyTrademark = "";
        public const string AssemblyCulture = "";
        public const string NeutralResourcesLanguage = "en-US";
        public const string AssemblyConfiguration = "Retail";
        private Version() { }
        public override string ToString() {
            return File;
        }
    }
}

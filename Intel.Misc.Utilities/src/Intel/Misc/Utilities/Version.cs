namespace Intel.Misc.Utilities
{
	public sealed class Version
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		private Version()
		{
		}

		/// <summary>
		/// The current major version.
		/// </summary>
		public const string Major = "19";

		/// <summary>
		/// The current minor version.
		/// </summary>
		public const string Minor = "2";

		/// <summary>
		/// The current build.
		/// </summary>
		public const string Build = "0";

		/// <summary>
		/// The current suffix of the version type.
		/// </summary>
		public const string TypeSuffix = "";

		public const string Year = "2023";
		public const string VS = "18";
		public const string VSd = VS;
		public const string ProductVersion = Major + "." + Minor;
		public const string Assembly = ProductVersion + "." + VS + ".0";


		public const string File = ProductVersion + "." + Build + "." + VS;
		public const string AssemblyCompany = "Intel Corporation";
		public const string AssemblyCopyright = "© Intel Corporation. All rights reserved.";
		public const string AssemblyProduct = "oneAPI Integration";
		public const string AssemblyTrademark = "";
		public const string AssemblyCulture = "";
		public const string NeutralResourcesLanguage = "en-US";
		public const string AssemblyConfiguration = "Retail";

		/// <summary>
		/// Converts the version to a string with concatenation.
		/// </summary>
		/// <returns>The string representation.</returns>
		public override string ToString()
		{
			// Returns File, which does not include TypeSuffix.
			return File;
		}
	}
}

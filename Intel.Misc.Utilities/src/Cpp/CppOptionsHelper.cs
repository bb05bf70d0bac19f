using System.Diagnostics.CodeAnalysis;

namespace Intel.Misc.Utilities.Cpp
{
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Cpp")]
    public static class CppOptionsHelper
    {
        private static IIntelCppSettings _cppNewSettings;
        private static IIntelCppSettings cppNewSettings
        {
            get
            {
                if (_cppNewSettings == null)
                {
                    try
                    {
                        // A failed lookup returns null without caching, so each later access
                        // retries GetObject.
                        _cppNewSettings = DteUtilities.Dte.GetObject("IntelIcxCppOptions") as IIntelCppSettings;
                    }
                    catch (System.Exception)
                    {
                        return null;
                    }
                }

                return _cppNewSettings;
            }
        }

        /// <summary>
        /// Indicates if Intel C++ Compiler IDE addin is installed.  If this addin is not installed, this property will return
        /// false and other methods will just silently exit without any action.
        /// </summary>
        public static bool IsCppIDEInstalled
        {
            // Every method below checks this first, so when the settings object is absent setters
            // do nothing and getters return null.
            get { return cppNewSettings != null; }
        }

        /// <summary>
        /// Get all Intel Compiler platforms 
        /// </summary>
        public static string[] GetPlatforms()
        {
            // Unlike LibOptionsHelper, this returns null rather than an empty array when nothing
            // is installed, so callers must check for null.
            if (!IsCppIDEInstalled)
                return null;

            return cppNewSettings.GetPlatforms();
        }

        /// <summary>
        /// Get the latest Visual Studio platform toolset for a specific platform 
        /// </summary>
        public static string GetLatestPlatformToolset(string platform)
        {
            if (!IsCppIDEInstalled)
                return null;

            // The result is passed through unchanged and may be null for an unknown platform.
            return cppNewSettings.GetLatestPlatformToolset(platform);
        }

        /// <summary>
        /// Get the Intel Compiler selected for a specific platform and toolset
        /// </summary>
        /// <param name="platform">ProjectPlatform/ConfigPlatform</param>
        /// <param name="toolset">PlatformToolset</param>
        /// <returns>An object of VSC++ Compiler definition</returns>
        public static IIntelCompiler GetSelectedCompiler(string platform, string toolset)
        {
            if (!IsCppIDEInstalled)
                return null;

            return cppNewSettings.GetSelectedCompiler(platform, toolset);
        }

        /// <summary>
        /// Set the Intel Compiler selected for a specific platform and toolset
        /// </summary>
        public static void SetSelectedCompiler(string platform, string toolset, string name)
        {
            if (!IsCppIDEInstalled)
                return;

            // Silently does nothing when the settings object is absent; there is no success
            // indicator.
            cppNewSettings.SetSelectedCompiler(platform, toolset, name);
        }

        /// <summary>
        /// Get Default Platform Toolset that the converter will use for a platform
        /// </summary>
        public static string GetConverterDefaultPlatformToolset(string platform)
        {
            if (!IsCppIDEInstalled)
                return null;

            return cppNewSettings.GetConverterDefaultPlatformToolset(platform);
        }

        /// <summary>
        /// Set Default Platform Toolset that the converter will use for a platform
        /// </summary>
        public static void SetConverterDefaultPlatformToolset(string platform, string toolset)
        {
            if (!IsCppIDEInstalled)
                return;

            cppNewSettings.SetConverterDefaultPlatformToolset(platform, toolset);
        }

        /// <summary>
        /// Get a list of all the Intel toolsets for a specific platform
        /// </summary>
        public static string[] GetIntelToolsets(string platform)
        {
            // Returns null, not an empty array, when the settings object is absent.
            if (!IsCppIDEInstalled)
                return null;

            return cppNewSettings.GetIntelToolsets(platform);
        }
    }
}

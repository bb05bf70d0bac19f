/*
 * Forwards C++ compiler and toolset queries and selections to a settings object that is fetched
 * from the IDE automation model under the name "IntelCppOptions" and cached in a static field.
 * Each public method first checks IsCppIDEInstalled, which itself triggers the fetch. When the
 * object cannot be obtained, the method returns null or does nothing.
 */
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VCProjectEngine;
using System;

namespace Intel.Misc.Utilities.Cpp
{
    public static class CppOptionsHelper
    {
        /// <summary>
        /// Stays null until a fetch yields an IIntelCppSettings; a failed fetch leaves it null, so
        /// the next access tries again.
        /// </summary>
        private static IIntelCppSettings _cppNewSettings = null;

        private static IIntelCppSettings cppNewSettings
        {
            get
            {
                if (_cppNewSettings == null)
                {
                    try
                    {
                        // The as cast gives null instead of throwing when the returned object does
                        // not implement the interface, so a wrong type is treated like an absent
                        // one.
                        _cppNewSettings = DteUtilities.Dte.GetObject("IntelCppOptions") as IIntelCppSettings;
                    }
                    catch (Exception)
                    {
                        // Any exception from GetObject is swallowed and reported as null, without
                        // caching anything.
                        return null;
                    }
                }

                return _cppNewSettings;
            }
        }

        public static bool IsCppIDEInstalled
        {
            get
            {
                // Reading this can run the lazy fetch; once one fetch succeeds it stays true,
                // because the cache is never cleared.
                return cppNewSettings != null;
            }
        }

        public static string[] GetPlatforms()
        {
            if (!IsCppIDEInstalled)
            {
                return null;
            }
            // Past the check the cached instance is non-null, so the call is forwarded and its
            // result, possibly null, is returned.
            return cppNewSettings?.GetPlatforms();
        }

        public static string GetLatestPlatformToolset(string platform)
        {
            if (!IsCppIDEInstalled)
            {
                return null;
            }

            return cppNewSettings?.GetLatestPlatformToolset(platform);
        }

        public static IIntelCompiler GetSelectedCompiler(string platform, string toolset)
        {
            if (!IsCppIDEInstalled)
            {
                return null;
            }

            return cppNewSettings?.GetSelectedCompiler(platform, toolset);
        }

        public static void SetSelectedCompiler(string platform, string toolset, string name)
        {
            if (!IsCppIDEInstalled)
            {
                return;
            }

            cppNewSettings?.SetSelectedCompiler(platform, toolset, name);
        }

        public static string GetConverterDefaultPlatformToolset(string platform)
        {
            if (!IsCppIDEInstalled)
            {
                return null;
            }

            return cppNewSettings?.GetConverterDefaultPlatformToolset(platform);
        }

        public static void SetConverterDefaultPlatformToolset(string platform, string toolset)
        {
            if (!IsCppIDEInstalled)
            {
                return;
            }

            cppNewSettings?.SetConverterDefaultPlatformToolset(platform, toolset);
        }

        public static string[] GetIntelToolsets(string platform)
        {
            if (!IsCppIDEInstalled)
            {
                return null;
            }

            return cppNewSettings?.GetIntelToolsets(platform);
        }

    }
}

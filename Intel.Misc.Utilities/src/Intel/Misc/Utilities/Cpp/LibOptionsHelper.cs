/*
 * Uses an IIntelLibSettings object, fetched under "IntelLibOptions" and cached lazily like the C++
 * settings, to list and select libraries per platform and to switch IPP use in a project.
 * GetPlatforms and GetLibraryTypes return an empty array instead of null when the settings object
 * or its result is missing. The library getter and setter just skip the call and yield null.
 */
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VCProjectEngine;
using System;
using System.Linq;

namespace Intel.Misc.Utilities.Cpp
{
    public static class LibOptionsHelper
    {
        private static IIntelLibSettings _libSetting = null;

        private static IIntelLibSettings libSetting
        {
            get
            {
                if (_libSetting == null)
                {
                    try
                    {
                        _libSetting = DteUtilities.Dte.GetObject("IntelLibOptions") as IIntelLibSettings;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }

                return _libSetting;
            }
        }

        public static string[] GetPlatforms()
        {
            if (libSetting == null)
            {
                // An empty array lets callers enumerate or run LINQ over the result without null
                // checks.
                return new string[] { };
            }

            var result = libSetting?.GetPlatforms();
            if (result == null)
            {
                result = new string[] { };
            }

            return result;
        }

        public static string[] GetLibraryTypes(string platform)
        {
            if (libSetting == null)
            {
                return new string[] { };
            }

            var result = libSetting?.GetLibraryTypes(platform);
            if (result == null)
            {
                result = new string[] { };
            }

            return result;
        }

        public static IIntelLibrary GetSelectedLibrary(string platform, string libType)
        {
            // Unlike the list methods, this yields null when the settings object is unavailable.
            return libSetting?.GetSelectedLibrary(platform, libType);
        }

        public static void SetSelectedLibrary(string platform, string type, string name)
        {
            libSetting?.SetSelectedLibrary(platform, type, name);
        }

        public static bool SetUseIpp(IVsHierarchy hierarchy, string value)
        {
            var config = DteUtilities.GetVCConfiguration(DteUtilities.IVsHierarchyToProject(hierarchy));
            if (config == null)
            {
                return false;
            }

            // Proceeds only when the configuration's platform lists an "IPP" library type; an
            // unavailable settings object gives an empty list and so false.
            if (GetLibraryTypes(((VCPlatform)config.Platform).Name).FirstOrDefault(t => t == "IPP") == null)
            {
                return false;
            }

            // The value string is passed unchanged to the UseIntelIPP property, and
            // SetPropertyValue's result is returned.
            return DteUtilities.SetPropertyValue(config, "Intel Performance Libraries", "UseIntelIPP", value);
        }
    }
}

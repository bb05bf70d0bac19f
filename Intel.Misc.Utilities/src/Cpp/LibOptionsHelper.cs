using System.Linq;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VCProjectEngine;
using System;

namespace Intel.Misc.Utilities.Cpp
{
    public static class LibOptionsHelper
    {
        private static IIntelLibSettings _libSetting;
        private static IIntelLibSettings libSetting
        {
            get
            {
                if (_libSetting == null)
                {
                    try
                    {
                        // GetObject can throw when the automation object is not registered; that
                        // is reported as null and not cached, so the next access tries again.
                        _libSetting = DteUtilities.Dte.GetObject("IntelLibOptions") as IIntelLibSettings;
                    }
                    catch (System.Exception)
                    {
                        return null;
                    }
                }

                return _libSetting;
            }
        }

        /// <summary>
        /// Get a list of library platforms
        /// </summary>
        /// <returns>String array of platforms</returns>
        public static string[] GetPlatforms()
        {
            // Each read of libSetting may repeat the lookup when it failed, so results are only
            // consistent once the object has been found.
            if (libSetting == null)
                return new string[0];

            string[] result = libSetting.GetPlatforms();
            // Callers always get an array, empty when no settings object or no platforms exist,
            // never null.
            if (result == null)
                result = new string[0];
            return result;
        }

        /// <summary>
        /// Get all library types that defined for a specific platform's Intel Compiler.
        /// If Intel Compiler is not installed, an empty list will be returned.
        /// </summary>
        public static string[] GetLibraryTypes(string platform)
        {
            if (libSetting == null)
                return new string[0];

            string[] result = libSetting.GetLibraryTypes(platform);
            if (result == null)
                result = new string[0];
            return result;
        }

        /// <summary>
        /// Get an Intel Compiler library selected in Options|Projects and Solutions|Intel
        /// C++(or Fortran) Options|Intel Compiler Libraries dialog box.
        /// If Intel Compiler is not installed, null will be returned.
        /// </summary>
        public static IIntelLibrary GetSelectedLibrary(string platform, string libType)
        {
            if (libSetting == null)
                return null;

            return libSetting.GetSelectedLibrary(platform, libType);
        }

        /// <summary>
        /// Set an Intel Compiler library to be selected in Options|Projects and Solutions|Intel
        /// C++(or Fortran) Options|Intel Compiler Libraries dialog box.  If Intel Compiler is
        /// not installed, nothing will happen.
        /// </summary>
        public static void SetSelectedLibrary(string platform, string type, string name)
        {
            if (libSetting == null)
                return;

            libSetting.SetSelectedLibrary(platform, type, name);
        }

        /// <summary>
        /// Set the "UseIntelIPP" property of the project's configuration
        /// if the IPP library type is defined for its platform.
        /// </summary>
        /// <param name="hierarchy">Project to work on, must be one of VC projects</param>
        /// <param name="value">value to set</param>
        /// <returns>true for success set, false for failure</returns>
        public static bool SetUseIpp(IVsHierarchy hierarchy, string value)
        {
            // Returns false when the hierarchy maps to no VC configuration.
            var vcConfig = DteUtilities.GetVCConfiguration(DteUtilities.IVsHierarchyToProject(hierarchy));
            if (vcConfig == null)
                return false;

            // Property is only written when the platform lists the "IPP" library type; the &&
            // skips SetPropertyValue otherwise and returns false.
            return GetLibraryTypes(((VCPlatform)vcConfig.Platform).Name).FirstOrDefault(t => t == "IPP") != null &&
                DteUtilities.SetPropertyValue(vcConfig, "Intel Performance Libraries", "UseIntelIPP", value); 
        }
    }
}

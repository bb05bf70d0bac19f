/*
 * Exposes Intel compiler and converter settings to automation through a COM-visible object. Init
 * must supply the compilers and converter pages before the compiler and converter setters run.
 * Platform names are mapped with Utilities.GetICPlatformName and then looked up in the compilers
 * page's platform map, which leads from platform to suite to compiler revision. Setters change a
 * selected revision or converter toolset, save the page with SaveSettingsToStorage and then raise
 * that page class's static ReloadRequired flag. The newest toolset for each platform is cached in
 * a static table that all instances share.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;
using Intel.Misc.Utilities;
using Intel.Misc.Utilities.Cpp;

namespace Intel.Cpp.Settings
{
    /// <summary>
    /// This class is for exposing some of the Intel Settings through the IIntelCppSettings interface for automated test purposes.
    /// </summary>
    [ComVisible(true)]
    public class AOIntelCppSettings : IIntelCppSettings
    {
        /// <summary>
        /// Both pages are set only by Init. GetSelectedCompiler and both SetSelectedCompiler
        /// overloads use the compilers page without a null check.
        /// </summary>
        private CompilersPage _comppage;
        private ConverterPage _converterpage;

        public void Init(CompilersPage compPage, ConverterPage convertPage)
        {
            _comppage = compPage;
            _converterpage = convertPage;
        }

        public string[] GetPlatforms()
        {
            return RegLoader.GetPlatforms();
        }

        public string GetLatestPlatformToolset(string platform)
        {
            string icPlatformName = Utilities.GetICPlatformName(platform);
            // Cached results take priority over the page, and nothing in this class removes an
            // entry. A toolset found once is therefore returned for the rest of the process, even
            // if the page's suites change later.
            if (latestToolsets.Contains(icPlatformName))
            {
                return (string)latestToolsets[icPlatformName];
            }
            else if (_comppage != null && _comppage.MapPlatforms != null && _comppage.MapPlatforms.Contains(icPlatformName))
            {
                CICPlatformObj iccPlatformObj = _comppage.MapPlatforms[icPlatformName];
                CICSuite suite = null;
                int major = 0;
                int minor = 0;
                // Keeps the suite with the highest major version and breaks ties on minor.
                // Example: 2024.1 is taken first, 2024.2 replaces it through the minor branch,
                // then 2025.0 replaces that through the major branch. Because the scan starts from
                // 0.0, a suite versioned 0.0 is never chosen.
                foreach (var iccSuite in iccPlatformObj.MapSuites)
                {
                    int revMajor = iccSuite.Value.Version.MajorVersion;
                    int revMinor = iccSuite.Value.Version.MinorVersion;

                    if (revMajor > major)
                    {
                        suite = iccSuite.Value;
                        major = revMajor;
                        minor = revMinor;
                    }
                    else if (revMajor >= major && revMinor > minor)
                    {
                        suite = iccSuite.Value;
                        minor = revMinor;
                    }
                }

                if (suite != null)
                {
                    // Only a found toolset is cached. When no suite qualifies, nothing is stored
                    // and the scan runs again on the next call.
                    latestToolsets.Add(icPlatformName, suite.PlatformToolset);
                    return suite.PlatformToolset;
                }
            }
            return null; // no Vib toolsets for this platform
        }

        public string[] GetIntelToolsets(string platform)
        {
            return RegLoader.GetIntelToolsets(platform);
        }

        public IIntelCompiler GetSelectedCompiler(string platform, string toolset)
        {
            string icPlatformName = Utilities.GetICPlatformName(platform);

            if (_comppage.MapPlatforms.Contains(icPlatformName))
            {
                CICPlatformObj iccPlatformObj = _comppage.MapPlatforms[icPlatformName];
                string suiteName = iccPlatformObj.GetSuiteNameByPlatformToolset(toolset);

                if (suiteName == null)
                {
                    return null;
                }
                else
                {
                    CICSuite suite = iccPlatformObj.MapSuites[suiteName];
                    // When SelectedRevision is CICCompiler.Latest, this returns the wrapper that
                    // AddLatestCompiler stored under that key, or null if the suite has none.
                    return suite.GetCompiler(suite.SelectedRevision);
                }
            }
            return null;
        }

        public void SetSelectedCompiler(string platform, string toolset, string name)
        {
            string icPlatformName = Utilities.GetICPlatformName(platform);
            if (_comppage.MapPlatforms.Contains(icPlatformName))
            {
                CICPlatformObj iccPlatformObj = _comppage.MapPlatforms[icPlatformName];
                string suiteName = iccPlatformObj.GetSuiteNameByPlatformToolset(toolset);
                // An unknown toolset leaves suiteName null, and the dictionary indexer then throws
                // instead of returning.
                CICSuite suite = iccPlatformObj.MapSuites[suiteName];

                // Both the English marker and the localized resource text select the latest entry.
                // A display name that matches no compiler leaves the selection unchanged, but the
                // page is still saved and the reload flag raised.
                if (name == "<Latest>" || name == IntelCppOptPkg.GetResourceString("Latest"))
                {
                    suite.SelectedRevision = CICCompiler.Latest;
                }
                else
                {
                    CICCompiler compiler = suite.GetCompilerByDisplayName(name);
                    if (compiler != null)
                    {
                        suite.SelectedRevision = compiler.Revision;
                    }
                }

                _comppage.SaveSettingsToStorage();
                CompilersPage.ReloadRequired = true;
            }
        }

        public void SetSelectedCompiler(string platform, string toolset, int revision)
        {
            string icPlatformName = Utilities.GetICPlatformName(platform);
            if (_comppage.MapPlatforms.Contains(icPlatformName))
            {
                CICPlatformObj iccPlatformObj = _comppage.MapPlatforms[icPlatformName];

                string suiteName = iccPlatformObj.GetSuiteNameByPlatformToolset(toolset);
                CICSuite suite = iccPlatformObj.MapSuites[suiteName];

                // Zero stands for the latest compiler. Any other value is stored without checking
                // that the suite holds it; CICPlatformCollection.Validate later resets such a
                // revision to Latest.
                if (revision == 0)
                {
                    suite.SelectedRevision = CICCompiler.Latest;
                }
                else
                {
                    suite.SelectedRevision = revision;
                }

                _comppage.SaveSettingsToStorage();
                CompilersPage.ReloadRequired = true;
            }
        }

        public string GetConverterDefaultPlatformToolset(string platform)
        {
            string icPlatformName = Utilities.GetICPlatformName(platform);
            // A new ToolsetDescription is built on each call, and nothing is cached here.
            ToolsetDescription toolsets = new ToolsetDescription();
            String intelVersion = toolsets.GetDefaultPlatformToolset(icPlatformName);
            return intelVersion;
        }

        public void SetConverterDefaultPlatformToolset(string platform, string toolset)
        {
            string icPlatformName = Utilities.GetICPlatformName(platform);
            if (!Toolsets.ToolsetIsValid(toolset, icPlatformName, true))
            {
                return;
            }

            // Only IA32 and EM64T, or the raw platform name EM64T_NATIVE, map to a converter
            // setting. Any other valid platform still saves the page and raises the reload flag
            // with no value changed.
            if (icPlatformName == "IA32")
            {
                _converterpage.ToolsetWin32 = toolset;
            }
            else if (icPlatformName == "EM64T" || platform == "EM64T_NATIVE")
            {
                _converterpage.ToolsetX64 = toolset;
            }

            _converterpage.SaveSettingsToStorage();
            ConverterPage.ReloadRequired = true;
        }

        /// <summary>
        /// The level is kept as a GapLevel value and read back by its name.
        /// </summary>
        private int gapLevel;

        public string GetGapLevel()
        {
            // Before SetGapLevel is called, the stored value is 0 and reads back as the name
            // GapLevel gives to 0.
            return ((GapLevel)gapLevel).ToString();
        }

        public void SetGapLevel(int level)
        {
            gapLevel = level;
        }

        // Compilation Settings
        public bool SuppressCompilerWarnings { get; set; }
        /// <summary>
        /// These settings live only in this object; nothing here saves or loads them.
        /// </summary>
        public string SuppressRemarkIds { get; set; }
        public bool SendRemarksToFile { get; set; }
        public string RemarksFile { get; set; }
        public bool ShowGapDialog { get; set; }
        public bool ShowGapIpoDialog { get; set; }
        public bool ShowGapEndDialog { get; set; }
        /// <summary>
        /// Keyed by IC platform name, with the toolset string as the value; the 2 is only an
        /// initial capacity.
        /// </summary>
        static Hashtable latestToolsets = new Hashtable(2);
    }
}

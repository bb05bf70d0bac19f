/*
 * Builds the static DPCPPSuites collection from the machine registry once, when RegLoader's static
 * fields are first initialized. Each suite key is walked build by build. A build becomes a
 * Compiler, grouped by mapped toolset name, when it has a DPC++ subkey with an installed
 * PlatformToolset and all three version values. Each compiler also gets per-user options and
 * environment from HKCU and locale-chosen display text. After each suite, the toolset's latest
 * compiler becomes the selection unless the HKCU SelectedTools entry names a known build.
 */
using EnvDTE;
using EnvDTE80;
using Intel.Cpp.Ide.Common;
using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;
using System;

namespace SYCLToolsets.ToolOptions
{
    class RegEntries
    {
        public const string KEY_HELP_ABOUT = @"Software\Intel\1AIDE\DPC++\";
        public const string SUBKEY_VS = "VS18";
        public const string SUBKEY_SELECTED_TOOLS = @"SelectedTools\VS18";
        public const string HKCU_KEY_SELECTED_TOOLS = @"Software\Intel\DPCPPSuites\SelectedTools\VS18";
        public const string KEY_SUITES = @"Software\Intel\DPCPPSuites";
        public const string KEY_IDE_DPCPP = @"Software\Intel\IDE\DPC++\";
        public const string SUBKEY_DEFAULTS = "Defaults";
        public const string SUBKEY_DPCPP = "DPC++";
        public const string VALUE_PRODUCTDIR = "ProductDir";
        public const string VALUE_LATESTDIR = "LatestDir";
        public const string VALUE_SUITE_MAJOR_VERSION = "SuiteMajorVersion";
        public const string VALUE_SUITE_MINOR_VERSION = "SuiteMinorVersion";
        public const string VALUE_PLATFORM_TOOLSET = "PlatformToolset";
        public const string VALUE_MAJOR_VERSION = "Major Version";
        public const string VALUE_MINOR_VERSION = "Minor Version";
        public const string VALUE_REVISION = "Revision";
        public const string VALUE_VERSION_SUFFIX = "Version Suffix";
        public const string VALUE_TARGET = "Target";
        public const string VALUE_SUITE_COUNTERID = "SuiteCounterId";
        public const string VALUE_COMPILER_INFO = "CompilerInfo";
        public const string VALUE_DISPLAY_STRING = "DisplayString";
        public const string VALUE_INCLUDEDIR = "IncludeDir";
        public const string VALUE_LIBDIR = "LibDir";
        public const string VALUE_DEFAULT_OPTIONS = "DefaultOptions";
        public const string VALUE_ENV_VARIABLES = "EnvVariables";
        public const string VALUE_SUBKEY = "SubKey";

        /// <summary>
        /// The private constructor keeps this a holder of constants with no instances.
        /// </summary>
        private RegEntries() { }
    }

    public static class RegLoader
    {
        /// <summary>
        /// Runs the whole load the first time RegLoader is used. DPCPPSuites has no initializer, so
        /// the value the load assigns to it is not overwritten afterwards; it stays null if no
        /// compiler loads.
        /// </summary>
        private static bool suitesLoaded = LoadSuitesFromRegistry();
        public static DPCPPSuites DPCPPSuites;

        private static bool LoadSuitesFromRegistry()
        {
            if (suitesLoaded)
                return true;
            // The flag is set before any registry work, so a partial load is not retried.
            suitesLoaded = true;

            RegistryKey regKeySuites = CIDRegistry.LocalMachine.OpenSubKey(RegEntries.KEY_SUITES);
            if (regKeySuites == null)
                return true;

            string[] suiteNames = regKeySuites.GetSubKeyNames();
            if (suiteNames.GetLength(0) == 0)
            {
                regKeySuites.Close();
                return true;
            }

            foreach (string suiteName in suiteNames)
            {
                RegistryKey regKeySuite = regKeySuites.OpenSubKey(suiteName);
                if (regKeySuite == null)
                    continue;

                string[] buildGuids = regKeySuite.GetSubKeyNames();
                if (buildGuids.GetLength(0) == 0)
                    continue;

                // The toolset of the builds that were loaded; a skipped build (such as the
                // Defaults key, which has no toolset) leaves it as it was.
                string suiteToolset = "";
                foreach (string buildGuid in buildGuids)
                {
                    RegistryKey regKeyBuild = regKeySuite.OpenSubKey(buildGuid);
                    if (regKeyBuild == null)
                        continue;

                    // Build keys without a DPC++ subkey are skipped.
                    RegistryKey regKeyDPCPP = regKeyBuild.OpenSubKey(RegEntries.SUBKEY_DPCPP);
                    if (regKeyDPCPP != null)
                    {
                        string buildToolset = null;
                        LoadCompilerFromRegistry(regKeyDPCPP, suiteName, buildGuid, ref buildToolset);
                        // A skipped build can hand back a raw or empty toolset; the Contains check
                        // keeps suiteToolset limited to toolsets that already have a suite.
                        if (DPCPPSuites != null && buildToolset != null && DPCPPSuites.Contains(buildToolset))
                            suiteToolset = buildToolset;
                    }
                }

                if (DPCPPSuites != null && !string.IsNullOrEmpty(suiteToolset)
                    && DPCPPSuites.Contains(suiteToolset))
                {
                    // The latest compiler becomes the default selection. A per-user choice from
                    // HKCU then overrides it when its GUID is known. A suite sharing its toolset
                    // with one loaded before renews that toolset's Latest entry.
                    DPCPPSuites[suiteToolset].MapGuids.Remove(DPCPPSuite.LatestCompilerKey);
                    DPCPPSuites[suiteToolset].AddLatestCompiler();
                    DPCPPSuites[suiteToolset].SelectedCompiler = DPCPPSuites[suiteToolset].GetLatestCompilerKey();

                    // Override with the selection of the latest suite choice, saved under the
                    // name of the toolset's first suite.
                    string selectedBuildGuid = null;
                    // Path is SelectedTools\VS18\<first suite name>\DPC++ under HKCU; its SubKey
                    // value names a build GUID.
                    RegistryKey selectedToolsKey =
                        Registry.CurrentUser.OpenSubKey(RegEntries.HKCU_KEY_SELECTED_TOOLS + @"\" + DPCPPSuites[suiteToolset].SuiteName + @"\" + RegEntries.SUBKEY_DPCPP);
                    if (selectedToolsKey != null)
                    {
                        selectedBuildGuid = selectedToolsKey.GetValue(RegEntries.VALUE_SUBKEY) as string;
                        selectedToolsKey.Close();
                    }

                    if (!string.IsNullOrWhiteSpace(selectedBuildGuid))
                    {
                        CompilerKey selectedKey = DPCPPSuites[suiteToolset].GetKeyByGuid(selectedBuildGuid);
                        // An unknown GUID gives null, and the latest-compiler selection stays.
                        if (selectedKey != null)
                            DPCPPSuites[suiteToolset].SelectedCompiler = selectedKey;
                    }
                }
            }

            regKeySuites.Close();
            return true;
        }

        /// <summary>
        /// This function loads one compiler from the registry and creates a suite associated with that compiler
        /// if the suite does not yet exist in this class.
        /// </summary>
        /// <param name="regKeyDPCPP">Form SUBKEY_DPCPP parameter</param>
        /// <param name="suiteName">Guid of the suite</param>
        /// <param name="buildGuid">Guid of the build</param>
        /// <param name="platformToolset">Info from DPCPP middle key</param>
        private static void LoadCompilerFromRegistry(RegistryKey regKeyDPCPP, string suiteName, string buildGuid,
                                                     ref string platformToolset)
        {
            // platformToolset is also an output: it is set before any early return, so the caller
            // sees the raw value when the build is skipped.
            platformToolset = regKeyDPCPP.GetValue(RegEntries.VALUE_PLATFORM_TOOLSET) as string;
            if (string.IsNullOrWhiteSpace(platformToolset))
                return;

            // CompilerExists looks the raw name up in ToolsetsMap and checks that the mapped
            // toolset folder exists in some Visual Studio instance's VC targets; unknown names are
            // skipped.
            if (!Utilities.CompilerExists(platformToolset))
                return;

            // From here on, the toolset is the mapped display name, for example the "®" form
            // becomes the "(R)" form; suites are stored under this name.
            platformToolset = Utilities.ToolsetsMap[platformToolset];

            object versionMajor = regKeyDPCPP.GetValue(RegEntries.VALUE_MAJOR_VERSION);
            object versionMinor = regKeyDPCPP.GetValue(RegEntries.VALUE_MINOR_VERSION);
            object versionRevision = regKeyDPCPP.GetValue(RegEntries.VALUE_REVISION);
            // All three version values must be present, because each is later cast to int.
            if (versionMajor == null || versionMinor == null || versionRevision == null)
                return;

            string versionSuffix = regKeyDPCPP.GetValue(RegEntries.VALUE_VERSION_SUFFIX) as string;
            if (string.IsNullOrWhiteSpace(versionSuffix))
                versionSuffix = "";

            string[] data = GetLocalizedRegistryData(regKeyDPCPP);
            // data[0] is the display string and data[1] the compiler info; both are empty when no
            // display string exists.
            string displayString = data[0];
            string compilerInfo = data[1];

            string defaultOptions = "";
            string envVariables = "";

            // Per-user options live in HKCU under the suite and build path plus DPC++\VS18, where
            // the page saves them: under the name of the toolset's first suite.
            // Missing or non-string values come back null.
            string optionsSuiteName = DPCPPSuites != null && DPCPPSuites.Contains(platformToolset) ? DPCPPSuites[platformToolset].SuiteName : suiteName;
            RegistryKey regKeyOpts = Registry.CurrentUser.OpenSubKey(@"Software\Intel\DPCPPSuites\" +
                                    optionsSuiteName + @"\" + buildGuid + @"\" + RegEntries.SUBKEY_DPCPP + @"\" + RegEntries.SUBKEY_VS);
            if (regKeyOpts != null)
            {
                defaultOptions = regKeyOpts.GetValue(RegEntries.VALUE_DEFAULT_OPTIONS) as string;
                envVariables = regKeyOpts.GetValue(RegEntries.VALUE_ENV_VARIABLES) as string;
                regKeyOpts.Close();
            }

            // The collection is created only after a compiler passes every check, so DPCPPSuites
            // stays null when none does.
            if (DPCPPSuites == null)
                DPCPPSuites = new DPCPPSuites();

            Compiler compiler = new Compiler();
            CompilerKey compKey = new CompilerKey(buildGuid, new Version((int)versionMajor,
                                                                          (int)versionMinor,
                                                                          (int)versionRevision,
                                                                          versionSuffix));
            compiler.Init(platformToolset, buildGuid,
                          new Version((int)versionMajor, (int)versionMinor, (int)versionRevision, versionSuffix),
                          displayString, defaultOptions, envVariables, compilerInfo);

            // A toolset seen before keeps the name of its first suite; later builds join it, and a
            // key already present is not replaced.
            if (DPCPPSuites.Contains(platformToolset))
            {
                DPCPPSuite suite = DPCPPSuites[platformToolset];
                if (!suite.MapGuids.ContainsKey(compKey))
                    suite.MapGuids.Add(compKey, compiler);
            }
            else
            {
                // A new toolset takes the current suite's name, which later HKCU lookups for this
                // toolset use.
                DPCPPSuite suite = new DPCPPSuite(platformToolset, suiteName);
                suite.MapGuids.Add(compKey, compiler);
                DPCPPSuites.Add(suite);
            }
        }

        /// <summary>
        /// Reads DisplayString and CompilerInfo from the DPC++ key. For any IDE locale other than
        /// 1033 it uses value names suffixed with "_&lt;id&gt;", for example DisplayString_1041.
        /// Returns two empty strings when the display string is missing; CompilerInfo alone may
        /// come back null.
        /// </summary>
        private static string[] GetLocalizedRegistryData(RegistryKey regKeyDPCPP)
        {
            _DTE dte = (_DTE)Package.GetGlobalService(typeof(DTE));
            DTE2 dte2 = (DTE2)dte;
            int localeId = dte2.LocaleID;
            object displayString = null;

            if (localeId != 1033)
            {
                displayString = regKeyDPCPP.GetValue(RegEntries.VALUE_DISPLAY_STRING + "_" + localeId.ToString());
            }
            else
            {
                displayString = regKeyDPCPP.GetValue(RegEntries.VALUE_DISPLAY_STRING);
            }

            if (displayString == null)
                return new string[] { string.Empty, string.Empty };

            object compilerInfo = null;

            if (localeId != 1033)
            {
                compilerInfo = regKeyDPCPP.GetValue(RegEntries.VALUE_COMPILER_INFO + "_" + localeId.ToString());
            }
            else
            {
                compilerInfo = regKeyDPCPP.GetValue(RegEntries.VALUE_COMPILER_INFO);
            }

            return new string[] { (string)displayString, (string)compilerInfo };
        }
    }
}

/*
 * Scans the installed compiler suites under two HKLM registry roots and builds a static collection
 * of platforms, suites and compilers, plus a record of the platform toolsets found on disk. The
 * whole scan runs once, from the static initializer of suitesLoaded, so the first use of RegLoader
 * triggers it. LoadSuitesFromRegistry walks suite and build keys and passes each build's C++ key
 * to LoadPlatformsFromRegistry, which uses AddToolsetToList to filter platforms and merges
 * per-user HKCU overrides. ToolsetDescription separately picks one default toolset per platform,
 * preferring HKCU converter settings over the newest HKLM suite.
 */
using System;
using Microsoft.Win32;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Intel.Misc.Utilities;
using System.Linq;
using Intel.Misc.Utilities.Cpp;

using Intel.Cpp.Ide.Common;
using static Intel.Misc.Utilities.Utilities;

namespace Intel.Cpp.Settings
{
	public static class RegLoader
	{
		/// <summary>
		/// Created on the first platform that passes every check and null until then, so it stays
		/// null when no suite registers a usable platform; readers must allow for that.
		/// </summary>
		public static CICPlatformCollection MapPlatforms;
		/// <summary>
		/// Maps a normalized toolset name to each platform it was confirmed for; a
		/// NameValueCollection keeps several values under one key, so one toolset found for two
		/// platforms is stored once with both platforms.
		/// </summary>
		private static System.Collections.Specialized.NameValueCollection IntelValidToolsets;
		/// <summary>
		/// Cache filled by the first GetPlatforms call and never rebuilt afterwards.
		/// </summary>
		private static string[] platforms;

		private static bool LoadSuitesFromRegistry()
		{
			// During the static initializer this is still false, and it is set before scanning, so
			// any call made while loading returns at once.
			if (suitesLoaded)
			{
				return true;
			}
			suitesLoaded = true;
			IntelValidToolsets = new System.Collections.Specialized.NameValueCollection();
			// Both roots are read in this order, and a platform found under both is merged into
			// the same CICPlatformObj.
			var suitesRegKeys = new [] {
				"Software\\Intel\\1ASuites",
				"Software\\Intel\\Suites"
			};
			foreach (var key in suitesRegKeys)
			{
				RegistryKey suitesKey = CIDRegistry.LocalMachine.OpenSubKey(key);
				if (suitesKey != null)
				{
					string[] subKeysNames = suitesKey.GetSubKeyNames();
					if (subKeysNames.GetLength(0) == 0)
					{
						suitesKey.Close();
					}
					else
					{
						foreach (string suiteName in subKeysNames)
						{
							RegistryKey regKeySuite = suitesKey.OpenSubKey(suiteName);
							string[] buildGuids = regKeySuite.GetSubKeyNames();
							if (buildGuids.GetLength(0) != 0)
							{
								foreach (string buildGuid in buildGuids)
								{
									RegistryKey regKeyBuild = regKeySuite.OpenSubKey(buildGuid);
									// A build with no C++ subkey contributes nothing.
									RegistryKey regKeyCpp = regKeyBuild.OpenSubKey("C++");
									if (regKeyCpp != null)
									{
										LoadPlatformsFromRegistry(regKeyCpp, suiteName, buildGuid, key);
									}
								}
							}
						}
						suitesKey.Close(); 
					}
				}
			}
			if (MapPlatforms == null)
			{
				return true;
			}
			// This runs only after every build has been registered, so AddLatestCompiler sees all
			// revisions of each suite.
			for (int index = 0; index < MapPlatforms.Count; index++)
			{
				SortedDictionary<string, CICSuite> sortedSuites = MapPlatforms[index].MapSuites;
				if (sortedSuites.Count != 0)
				{
					sortedSuites.ForEach((pair) =>
					{
						pair.Value.AddLatestCompiler();
					});
				}
			}
			return true;
		}

		/// <summary>
		/// Registers one build's C++ key, adding nothing unless Major Version, Minor Version,
		/// Revision, ProductDir and PlatformToolset are all present and at least one platform
		/// subkey exists. Each platform subkey that maps to a valid platform with an installed
		/// toolset gets a platform object, a suite and a compiler, initialized with HKCU and HKLM
		/// default options.
		/// </summary>
		private static void LoadPlatformsFromRegistry(RegistryKey regKeyCpp, string suiteName, string buildGuid, string suiteKey)
		{
			object major = regKeyCpp.GetValue("Major Version");
			object minor = regKeyCpp.GetValue("Minor Version");
			object revision = regKeyCpp.GetValue("Revision");
			if (major == null || minor == null || revision == null)
			{
				return;
			}

			var o = regKeyCpp.GetValue("ProductDir");
			if (o == null)
				return;

			// load platform branches
			strTarget = regKeyCpp.GetValue("Target") as string;
			if (strTarget == null)
			{
				strTarget = "Windows";
			}
			string[] subKeysNames = regKeyCpp.GetSubKeyNames();
			if (subKeysNames.Length == 0)
				return;
			string platformToolset = regKeyCpp.GetValue("PlatformToolset") as string;
			if (platformToolset.IsNullOrWhiteSpace())
				return;

			for (int index = 0; index < subKeysNames.GetLength(0); index++)
			{
				string platform = subKeysNames[index];
				string validPlatform = Utilities.GetValidPlatform(platform, strTarget);
				// Platforms whose name is not valid for the target, or whose toolset is not found
				// on disk, are skipped and never reach MapPlatforms.
				if (validPlatform == null || !AddToolsetToList(platformToolset, validPlatform))
					continue;

				RegistryKey regKeyPlatform = regKeyCpp.OpenSubKey(platform);

				var localizedRegistryData = GetLocalizedRegistryData(regKeyPlatform);
				string platformName = localizedRegistryData[0];
				string compilerInfo = localizedRegistryData[1];

				if (MapPlatforms == null)
				{
					MapPlatforms = new CICPlatformCollection();
				}

				CICPlatformObj platformObj;
				if (MapPlatforms.Contains(validPlatform))
				{
					platformObj = MapPlatforms[validPlatform];
				}
				else
				{
					platformObj = new CICPlatformObj(validPlatform, strTarget);
					MapPlatforms.Add(platformObj);
				}
				// The per-user path mirrors the HKLM one with the platform and VS17 appended, for
				// example Software\Intel\Suites\<suite>\<build>\C++\<platform>\VS17.
				RegistryKey regKeyOptions =
					 Registry.CurrentUser.OpenSubKey(suiteKey + '\\' +
													 suiteName + '\\' +
													 buildGuid + '\\'
													 + "C++\\" + validPlatform + "\\VS17");
				string strDefaultOptions = null;
				string strEnvVariables = "";
				if (regKeyOptions != null)
				{
					strDefaultOptions = (string)regKeyOptions.GetValue("DefaultOptions");
					strEnvVariables = regKeyOptions.GetValue("EnvVariables") as string;
					regKeyOptions.Close();
				}
				// The HKLM defaults are read even when HKCU overrides them, because compiler.Init
				// receives both.
				string hklmDefaultOptions = null;
				RegistryKey regKeyOptionsHKLM = regKeyPlatform.OpenSubKey("VS17");
				if (regKeyOptionsHKLM != null)
				{
					hklmDefaultOptions = (string)regKeyOptionsHKLM.GetValue("DefaultOptions");
					regKeyOptionsHKLM.Close();
				}
				// If no HKCU options override, use the ones from the HKLM DefaultOptions
				if (strDefaultOptions == null)
					strDefaultOptions = hklmDefaultOptions;

				// Stays CICCompiler.Latest unless the user's SelectedTools key holds a Revision,
				// which the cast requires to be a DWORD.
				int activeUpdateVersion = CICCompiler.Latest;
				RegistryKey regKeySuitePref = Registry.CurrentUser.OpenSubKey(suiteKey + "\\SelectedTools\\VS17\\" + suiteName + "\\C++\\" + validPlatform);
				if (regKeySuitePref != null)
				{
					var p = regKeySuitePref.GetValue("Revision");
					if (p != null)
					{
						activeUpdateVersion = (int)p;
					}
					regKeySuitePref.Close();
				}
				// Only a 19.2 suite under the 1ASuites root gets the suffix: suite "X" there
				// becomes "X-ICX", separate from a suite "X" under the other root.
				var platformSuiteName = suiteKey.Equals("Software\\Intel\\1ASuites") && (int)major == 19 && (int)minor == 2 ? "-ICX" : "";
				CICSuite suiteObj = platformObj.GetSuite(suiteName + platformSuiteName, true);
				suiteObj.Init(platformToolset, activeUpdateVersion, new SuiteVersion((int)major, (int)minor, (int)revision));
				CICCompiler compiler = suiteObj.GetCompiler((int)revision, true);
				string compInfo = compilerInfo == null ? "" : compilerInfo;
				compiler.Init(suiteObj, validPlatform, strTarget, platformName, compInfo, (int)major, (int)minor, strDefaultOptions, hklmDefaultOptions, strEnvVariables, buildGuid);
			}
		}

		/// <summary>
		/// Returns a two-element array of display name and compiler info. For any locale other than
		/// 1033, the en-US LCID, it first tries the value suffixed with the LCID. For example, with
		/// locale 1041 it reads DisplayString_1041 and falls back to DisplayString if that is
		/// absent. With no display string at all, both elements are empty and compiler info is not
		/// read; otherwise compiler info may be null.
		/// </summary>
		private static string[] GetLocalizedRegistryData(RegistryKey regKeyPlatform)
		{
			var locId = ((DTE2)Package.GetGlobalService(typeof(DTE))).LocaleID;
            // Some bridge versions use non-English localized data in registry
            object obj_locPlatform = null;
            if (locId != 1033)
            {
                obj_locPlatform = regKeyPlatform.GetValue("DisplayString_" + locId);
            }
            if (obj_locPlatform == null)
            {
	            obj_locPlatform = regKeyPlatform.GetValue("DisplayString");
	            if (obj_locPlatform == null)
				{
		            return new[] {string.Empty, string.Empty};
	            }
            }
			
			object objPlatformCompilerInfo = null;
            if (locId != 1033)
            {
                objPlatformCompilerInfo = regKeyPlatform.GetValue("CompilerInfo_" + locId);
            }
            if (objPlatformCompilerInfo == null)
            {
                objPlatformCompilerInfo = regKeyPlatform.GetValue("CompilerInfo");
            }

            return new[] {(string) obj_locPlatform, (string) objPlatformCompilerInfo};
        }

        /// <summary>
        /// Normalizes the toolset name by round-tripping it through its toolset type, then reports
        /// it as available only if its platform folder exists under MSBuild program files or,
        /// failing that, under the VS2017 VCTargets folder. A match records the name and platform
        /// in IntelValidToolsets.
        /// </summary>
        internal static bool AddToolsetToList(string toolset, string platform)
        {
            var vcPlatform = Utilities.GetVCPlatformName(platform);
        	var fixedToolsetName = Toolsets.GetToolsetNameByType(Toolsets.GetToolsetTypeByName(toolset));
        	if (fixedToolsetName.IsNullOrWhiteSpace()) // Happens when toolset type is unknown
        	{
        		return false;
        	}
            
            // The relative path is built only for the Windows target; for any other target it
            // stays empty.
            string toolsetRegistrySubkey = "";
            if (string.Equals(strTarget, "Windows"))
            {
                toolsetRegistrySubkey = @"Platforms\" + vcPlatform + @"\PlatformToolsets\" + fixedToolsetName;
            }

            if (Utilities.ExistsFolderInMsBuildProgFiles(toolsetRegistrySubkey))
            {
                IntelValidToolsets.Add(fixedToolsetName, platform);
                return true;
            }

            // It seems like in CTP vcpkgs only the platform/toolkit binaries are copied but not the registry info
            var existsInFileSystem = Utilities.ExistsFolderInVCTargetsVs2017(toolsetRegistrySubkey);
            if (existsInFileSystem)
            {
                IntelValidToolsets.Add(fixedToolsetName, platform);
            }

            return existsInFileSystem;
        }

        // Lists all toolsets added, that is, supported toolsets (platform toolset is available). These can only be used if multiple toolset support is enabled on IDE.
        public static string[] GetIntelToolsets(string platform)
        {
            // A null or empty platform returns every recorded toolset; otherwise the match against
            // stored platform names is exact.
            if (string.IsNullOrEmpty(platform))
                return IntelValidToolsets.AllKeys;

            return IntelValidToolsets.AllKeys.Where(key => IntelValidToolsets.GetValues(key).Contains(platform)).ToArray();
        }

		/// <summary>
		/// Returns the VC names of all loaded platforms with Win32 moved to the front. For example,
		/// converted names x64, Win32 give Win32, x64. The result is cached on first call and is an
		/// empty array when nothing was loaded.
		/// </summary>
		internal static string[] GetPlatforms()
		{
			if (platforms != null)
				return platforms;

			if (MapPlatforms != null)
			{
				var strList = new List<string>(MapPlatforms.Count);
				for (int nPlatform = 0; nPlatform < MapPlatforms.Count; nPlatform++)
				{
					var fixedPlatformName = Utilities.GetVCPlatformName(MapPlatforms[nPlatform].PlatformName);
					if (fixedPlatformName == "Win32")
						strList.Insert(0, fixedPlatformName);
					else 
						strList.Add(fixedPlatformName);
				}
				platforms = new string[strList.Count];
				strList.CopyTo(platforms);
			}
			if (platforms == null)
			{
				platforms = new string[0];
			}

			return platforms;
		}

		/// <summary>
		/// Static field initializers run in textual order, so this starts the whole registry scan.
		/// The assignment to strTarget below runs after it and leaves strTarget empty once loading
		/// finishes.
		/// </summary>
		private static bool suitesLoaded = LoadSuitesFromRegistry();
		private static string strTarget = string.Empty;
	}

	public class SuiteVersion
	{
		/// <summary>
		/// Built by the parameterless constructor, so it is 0.0.0. It is shared, and its setters
		/// are public.
		/// </summary>
		public static readonly SuiteVersion EmptyVersion = new SuiteVersion();

		private SuiteVersion()
		{
		}

		public SuiteVersion(int majorVersion, int minorVersion, int revision)
		{
			MajorVersion = majorVersion;
			MinorVersion = minorVersion;
			Revision = revision;
		}

		public int MajorVersion { get; set; }
		public int MinorVersion { get; set; }
		public int Revision { get; set; }

		/// <summary>
		/// Treats null as 0.0.0 and returns the difference of the first differing component, so
		/// only the sign is meaningful. For example, 19.2.5 against 19.1.9 returns 1.
		/// </summary>
		public static int Compare(SuiteVersion left, SuiteVersion right)
		{
			left = left ?? EmptyVersion;
			right = right ?? EmptyVersion;

			if (left.MajorVersion != right.MajorVersion) return left.MajorVersion - right.MajorVersion;
			if (left.MinorVersion != right.MinorVersion) return left.MinorVersion - right.MinorVersion;
			return left.Revision - right.Revision;
		}
	}

    /// <summary>
    /// Maps each platform name to a default toolset, loaded once at construction.
    /// </summary>
    public class ToolsetDescription
    {
        public ToolsetDescription() : this(false)
        {
        }

        Dictionary<string, PlatformToolset> _Toolsets = new Dictionary<string, PlatformToolset>();

        public ToolsetDescription(bool loadFromHKLMOnly)
        {
            LoadDefaultsFromRegistry(loadFromHKLMOnly);
        }

        /// <summary>
        /// HKCU Converter values are read first, each value name being a platform and its data a
        /// toolset, stored with EmptyVersion. If exactly three valid entries result, HKLM is not
        /// read. Otherwise the 1ASuites root is read, Suites fills only platforms 1ASuites lacked,
        /// and the merged result fills platforms HKCU left unset.
        /// </summary>
        void LoadDefaultsFromRegistry(bool loadfromHKLMOnly)
        {
            _Toolsets.Clear();

            if (!loadfromHKLMOnly)
            {
                RegistryKey regKeyConverterOptions = Registry.CurrentUser.OpenSubKey("Software\\Intel\\IDE\\C++\\192\\VS17\\Converter");
                if (regKeyConverterOptions != null)
                {
                    string[] subKeysNames = regKeyConverterOptions.GetValueNames();
                    if (subKeysNames.GetLength(0) == 0)
                    {
                        regKeyConverterOptions.Close();
                    }
                    else
                    {
                        foreach (string name in subKeysNames)
                        {
                            string value = (string)regKeyConverterOptions.GetValue(name);
                            if (Intel.Misc.Utilities.Cpp.Toolsets.ToolsetIsValid(value, name, true))
								_Toolsets.Add(name, new PlatformToolset(value, SuiteVersion.EmptyVersion));
                        }
                        if (_Toolsets.Count == 3)
                        {
                            regKeyConverterOptions.Close();
                            return;
                        }
                    }
                }
            }

            // Load values from HKLM - HKCU values, when existing, have precedence
            Dictionary<string, PlatformToolset> oldSuitesLoadDefaultsFromRegistry;
            LoadDefaultsFromSpecificSuites("Software\\Intel\\1ASuites", out oldSuitesLoadDefaultsFromRegistry);
            // First merge HKLM values with the old API
            Dictionary<string, PlatformToolset> defaultsFromRegistry;
            LoadDefaultsFromSpecificSuites("Software\\Intel\\Suites", out defaultsFromRegistry);
            foreach (var platform in defaultsFromRegistry.Keys)
            {
                if (!oldSuitesLoadDefaultsFromRegistry.ContainsKey(platform))
                    oldSuitesLoadDefaultsFromRegistry.Add(platform, new PlatformToolset(defaultsFromRegistry[platform].Name, defaultsFromRegistry[platform].Version));
            }

            // Now add them to the toolsets list, respecting order of hive reading
            foreach (var platform in oldSuitesLoadDefaultsFromRegistry.Keys)
            {
                // Entries already present come only from HKCU with EmptyVersion, so FromHKCU is
                // true for them and this adds only platforms HKCU did not set.
                if (!_Toolsets.ContainsKey(platform) || !_Toolsets[platform].FromHKCU)
                    _Toolsets.Add(
                        platform,
                        new PlatformToolset(oldSuitesLoadDefaultsFromRegistry[platform].Name, oldSuitesLoadDefaultsFromRegistry[platform].Version));
            }
        }

 	    /// <summary>
 	    /// For each platform, keeps the toolset of the highest suite version found under the given
 	    /// root. A later entry replaces an earlier one only if its version is strictly greater:
 	    /// 19.1.0 followed by 19.2.0 keeps the 19.2.0 toolset, and equal versions keep the first.
 	    /// </summary>
 	    private void LoadDefaultsFromSpecificSuites(string suiteKey, out Dictionary<string, PlatformToolset> toolsets)
		{
			toolsets = new Dictionary<string, PlatformToolset>();
			RegistryKey regKeySuites = 
			    CIDRegistry.LocalMachine.OpenSubKey(suiteKey);
			if (regKeySuites == null)
			    return;
			
			string[] subKeysNames = regKeySuites.GetSubKeyNames();
			if (subKeysNames.GetLength(0) == 0)
			{
			    regKeySuites.Close();
			    return;
			}

			// Search for suite with corresponding VS version
			foreach (string subKeyName in subKeysNames)
			{
				RegistryKey regKeySuite = regKeySuites.OpenSubKey(subKeyName);
				// check for compiler versions.
				string[] compilerKeyNames = regKeySuite.GetSubKeyNames();
				// A suite with no build subkeys is skipped; suites after it are still read.
				if (compilerKeyNames.GetLength(0) == 0)
				{
					// A suite with no build subkeys is skipped; suites after it are still read.
					regKeySuite.Close();
					continue;
				}
				foreach (string subKeyBuild in compilerKeyNames)
				{
					RegistryKey regKeyBuild = regKeySuite.OpenSubKey(subKeyBuild);
					RegistryKey regKeyCpp = regKeyBuild.OpenSubKey("C++");
					if (regKeyCpp != null)
					{
						var oMajor = regKeyCpp.GetValue("Major Version");
						var oMinor = regKeyCpp.GetValue("Minor Version");
						var oRevision = regKeyCpp.GetValue("Revision");
						if (oMajor == null || oMinor == null || oRevision == null)
							continue;

						SuiteVersion version = new SuiteVersion((int)oMajor, (int)oMinor, (int)oRevision);

                        var toolset = (string) regKeyCpp.GetValue("PlatformToolset");
                        if (toolset.IsNullOrWhiteSpace())
                            continue;

                        string[] subSubKeysNames = regKeyCpp.GetSubKeyNames();
                        if (subSubKeysNames.GetLength(0) == 0)
                        {
                            // Likewise, a C++ key with no platform subkeys is skipped.
                            regKeyCpp.Close();
                            continue;
                        }

                        string targetPlatform = regKeyCpp.GetValue("Target") as string;
                        // A missing Target value is treated as Windows, as in
                        // LoadPlatformsFromRegistry.
                        if (targetPlatform == null)
                            targetPlatform = "Windows";
                                    
                        foreach (string subSubKeyName in subSubKeysNames)
						{
							RegistryKey regKeyPlatform = regKeyCpp.OpenSubKey(subSubKeyName);
                            var validPlatform = Utilities.GetValidPlatform(subSubKeyName, targetPlatform);
                           
                            if (validPlatform == null)
                                continue;
                            if (!Toolsets.ToolsetIsValid(toolset, validPlatform, true))
                                continue;
                            if (toolsets.ContainsKey(validPlatform))
							{
								if (SuiteVersion.Compare(version, toolsets[validPlatform].Version) > 0)
								{
									PlatformToolset currentToolset = toolsets[validPlatform];
									currentToolset.Version = version;
									currentToolset.Name = toolset;
									toolsets[validPlatform] = currentToolset;
								}
							}
							else
							{
								toolsets.Add(validPlatform, new PlatformToolset(toolset, version));
							}
						}
					}
				}
			}
			return;
		}

        public string GetDefaultPlatformToolset(string platform)
        {
            // EM64T_NATIVE shares the EM64T default; null is returned when the platform has no
            // entry.
            if (platform == "EM64T_NATIVE")
                platform = "EM64T";

            PlatformToolset pt;
            if (!_Toolsets.TryGetValue(platform, out pt))
                return null;
            return pt.Name;
        }

        class PlatformToolset
        {
            private PlatformToolset()
            {
                Name = null;
                Version = SuiteVersion.EmptyVersion;
            }

            public PlatformToolset(string toolset, SuiteVersion version)
            {
                Name = toolset;
                Version = version;
            }

            /// <summary>
            /// An entry counts as HKCU-sourced exactly when its version equals 0.0.0, which is how
            /// HKCU entries are marked.
            /// </summary>
            public bool FromHKCU
            {
                get { return SuiteVersion.Compare(Version, SuiteVersion.EmptyVersion) == 0; }
            }

            public string Name { get; set; }

            public SuiteVersion Version { get; set; }
        }
    }
}

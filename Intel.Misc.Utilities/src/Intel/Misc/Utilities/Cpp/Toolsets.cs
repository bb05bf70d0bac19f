/*
 * Maps platform toolset names to EToolsetType values and back, decides whether a toolset can be
 * used on a platform, and reads and writes the PlatformToolset property of Visual C++
 * configurations. Two fixed tables hold the Intel names. Lazily built caches merge them and invert
 * them so that string lookups can go through GetToolsetTypeByName. Validation rejects the ARM
 * platforms and accepts the three VC names; any other name is checked against the Intel toolsets
 * that CppOptionsHelper lists for the matching IC platform. Selection helpers walk DteUtilities
 * hierarchies, with a limit of 30, to collect platforms and toolsets or to find a configuration
 * that could switch to a given toolset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.ProjectSystem;
using Microsoft.VisualStudio.VCProjectEngine;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using System.Collections.ObjectModel;

namespace Intel.Misc.Utilities.Cpp
{
    public static class Toolsets
    {
        /// <summary>
        /// Unknown is 0, so it is the default value. VC stands for all three accepted Microsoft
        /// names. Each COMPPRO value is tied to a display name in exactly one of the two maps
        /// below.
        /// </summary>
        public enum EToolsetType
        {
            Unknown = 0,
            VC,
            COMPPRO190,
            COMPPRO191,
            COMPPRO192,
            COMPPRO192ICX,
            COMPPRO2023,
            COMPPRO2024,
            COMPPRO2025,
            COMPPRO2026,
        }

        /// <summary>
        /// Classic Intel toolsets. GetDefaultIntelPlatformToolset walks this map backwards from its
        /// last enumerated entry, so later entries are tried first.
        /// </summary>
        public static readonly Dictionary<EToolsetType, string> IntelIclToolsetsMap = new Dictionary<EToolsetType, string>()
        {
            { EToolsetType.COMPPRO190, COMPPRO190 },
            { EToolsetType.COMPPRO191, COMPPRO191 },
            { EToolsetType.COMPPRO192, COMPPRO192 }
        };
        /// <summary>
        /// Intel toolsets that IsIntelIcxToolset recognizes; the classic map is not consulted
        /// there.
        /// </summary>
        public static readonly Dictionary<EToolsetType, string> IntelIcxToolsetsMap = new Dictionary<EToolsetType, string>()
        {
            { EToolsetType.COMPPRO192ICX, COMPPRO192ICX },
            { EToolsetType.COMPPRO2023, COMPPRO2023 },
            { EToolsetType.COMPPRO2024, COMPPRO2024 },
            { EToolsetType.COMPPRO2025, COMPPRO2025 },
            { EToolsetType.COMPPRO2026, COMPPRO2026 }
        };

        /// <summary>
        /// These strings are also the PlatformToolset values written to projects and matched by
        /// name lookups, so each must be distinct for the reverse map to build.
        /// </summary>
        private const string COMPPRO190 = "Intel C++ Compiler 19.0";
        private const string COMPPRO191 = "Intel C++ Compiler 19.1";
        private const string COMPPRO192 = "Intel C++ Compiler 19.2";
        private const string COMPPRO192ICX = "Intel C++ Compiler 2021";
        private const string COMPPRO2023 = "Intel C++ Compiler 2023";
        private const string COMPPRO2024 = "Intel C++ Compiler 2024";
        private const string COMPPRO2025 = "Intel C++ Compiler 2025";
        private const string COMPPRO2026 = "Intel C++ Compiler 2026";

        /// <summary>
        /// Both caches stay null until first use and are never rebuilt, so later changes to the
        /// public maps are not reflected in them.
        /// </summary>
        static Dictionary<EToolsetType, string> _intelToolsetsMap = null;
        static Dictionary<string, EToolsetType> _intelToolsetsTypesMap = null;

        /// <summary>
        /// Copies the classic map and then adds the ICX entries. Add throws on a duplicate key, so
        /// a toolset type must appear in only one of the two public maps.
        /// </summary>
        private static Dictionary<EToolsetType, string> IntelToolsetsMap
        {
            get
            {
                if (_intelToolsetsMap == null)
                {
		            _intelToolsetsMap = new Dictionary<EToolsetType, string>(Toolsets.IntelIclToolsetsMap);

					foreach (var item in IntelIcxToolsetsMap)
					{
						_intelToolsetsMap.Add(item.Key, item.Value);
					}
                }

                return _intelToolsetsMap;
            }
        }

        /// <summary>
        /// Inverts IntelToolsetsMap into name to type. It uses the default ordinal, case-sensitive
        /// comparer, so "Intel C++ Compiler 2024" finds COMPPRO2024 but a lowercased spelling does
        /// not.
        /// </summary>
        private static Dictionary<string, EToolsetType> IntelToolsetsTypesMap
        {
            get
            {
                if (_intelToolsetsTypesMap == null)
                {
                    _intelToolsetsTypesMap = new Dictionary<string, EToolsetType>();

					foreach (var item in IntelToolsetsMap)
					{
						_intelToolsetsTypesMap.Add(item.Value, item.Key);
					}
                }

                return _intelToolsetsTypesMap;
            }
        }





        /// <summary>
        /// VC and Unknown are not keys of the merged map, so both give false.
        /// </summary>
        public static bool IsIntelToolset(Toolsets.EToolsetType platformToolsetType)
        {
            return IntelToolsetsMap.Keys.Contains(platformToolsetType);
        }

        public static bool IsIntelIcxToolset(Toolsets.EToolsetType platformToolsetType)
        {
            return IntelIcxToolsetsMap.Keys.Contains(platformToolsetType);
        }

        /// <summary>
        /// String overloads first resolve the name to a type, so VC names, unknown names and null
        /// all give false.
        /// </summary>
        public static bool IsIntelToolset(string toolset)
        {
            return IsIntelToolset(GetToolsetTypeByName(toolset));
        }
        public static bool IsIntelIcxToolset(string toolset)
        {
            return IsIntelIcxToolset(GetToolsetTypeByName(toolset));
        }

        /// <summary>
        /// GetWindowsPlatforms returns this same instance, so a change made by one caller is seen
        /// by every later caller.
        /// </summary>
        private static Collection<string> WindowsPlatforms = new Collection<string>() {"Win32", "x64"};
        /// <summary>
        /// IsUnsupportedPlatform matches exactly and case-sensitively, so "arm64" is not treated as
        /// unsupported.
        /// </summary>
        public static Collection<string> UnsupportedPlatforms = new Collection<string>() { "ARM", "ARM64" };


        public static Collection<string> GetWindowsPlatforms()
        {
            return Toolsets.WindowsPlatforms;
        }

        /// <summary>
        /// VC names match case-insensitively; for example, "V143" gives VC. string.Compare treats
        /// null as unequal, so a null name falls through to the null guard, which keeps TryGetValue
        /// from being called with a null key.
        /// </summary>
        public static Toolsets.EToolsetType GetToolsetTypeByName(string name)
        {
            if (string.Compare(name, "v142", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.Compare(name, "v143", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.Compare(name, "v145", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return Toolsets.EToolsetType.VC;
            }
            Toolsets.EToolsetType toolsetType;
            if (name != null && IntelToolsetsTypesMap.TryGetValue(name, out toolsetType))
            {
                return toolsetType;
            }
            return Toolsets.EToolsetType.Unknown;
        }

        /// <summary>
        /// Every VC type maps back to "v145", so a name read as "v142" comes back as "v145".
        /// Unknown gives null. Other defined values are all keys of the merged map, so the indexer
        /// finds them.
        /// </summary>
        public static string GetToolsetNameByType(Toolsets.EToolsetType type)
        {
            if (Toolsets.EToolsetType.Unknown == type)
            {
                return null;
            }
            if (Toolsets.EToolsetType.VC == type)
            {
                return "v145";
            }
            return Toolsets.IntelToolsetsMap[type];
        }

        public static bool IsUnsupportedPlatform(string platformName)
        {
            return UnsupportedPlatforms.Contains(platformName) ? true : false;
        }

        /// <summary>
        /// The call binds to the three-parameter overload rather than recursing, because C# prefers
        /// the candidate that needs no default arguments.
        /// </summary>
        public static bool ToolsetIsValid(string toolset, string platform, bool needToFix = true, bool androidTarget = false)
        {
            return ToolsetIsValid(toolset, platform, needToFix);
        }

        /// <summary>
        /// Checks run in a fixed order: an unsupported platform fails at once, a VC name then
        /// passes without any lookup, and only then are Intel toolsets queried.
        /// </summary>
        public static bool ToolsetIsValid(string toolset, string platform, bool needToFix)
        {
            if (IsUnsupportedPlatform(platform))
            {
                return false;
            }

            if (string.Equals(toolset, "v145", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(toolset, "v143", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(toolset, "v142", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            string icPlatform = Utilities.GetICPlatformName(platform);

            // Normalizing by a round trip through the type leaves Intel names unchanged and turns
            // an unrecognized name into null before the membership test.
            if (needToFix)
            {
                toolset = Toolsets.GetToolsetNameByType(GetToolsetTypeByName(toolset));
            }

            // Any exception from listing the installed toolsets is swallowed, and the toolset is
            // reported as invalid.
            try
            {
                return CppOptionsHelper.GetIntelToolsets(icPlatform).

                    Contains(toolset);
            }
            catch (System.Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Only Intel types pass this overload; VC and Unknown return false even though "v145" is
        /// valid through the string overload. The name comes from the map, so no normalizing is
        /// needed.
        /// </summary>
        public static bool ToolsetIsValid(Toolsets.EToolsetType toolset, string platform)
        {
            string toolsetStr;
            if (!IntelToolsetsMap.TryGetValue(toolset, out toolsetStr))
            {
                return false;
            }

            return ToolsetIsValid(toolsetStr, platform, false);
        }

        public static bool IsAndroidTargetVSToolset(string toolset)
        {
            return false;
        }

        public static string DefaultIntelPlatformToolset
        {
            get { return GetDefaultIntelPlatformToolset(true); }
        }

        public static string DefaultIntelIcxPlatformToolset
        {
            // Uses the ICX map, while DefaultIntelPlatformToolset uses the classic map.
            get { return GetDefaultIntelPlatformToolset(isClassicCompiler: false); }
        }

        /// <summary>
        /// Returns the first Intel name valid for a supported platform of a matching selected
        /// project, trying the newest map entry first. For example, if only the 2024 and 2025 ICX
        /// toolsets are valid for x64, "Intel C++ Compiler 2025" is returned. If nothing matches,
        /// toolsetStr is still null and null is returned.
        /// </summary>
        private static string GetDefaultIntelPlatformToolset(bool isClassicCompiler = false)
        {
            bool unloaded;
            IList<ProjectEx> projects = DteUtilities.GetSelectedProjects(true, out unloaded);

            if (projects == null || projects.Count == 0)
            {
                return null;
            }

            string toolsetStr = null;
            foreach (ProjectEx project in projects)
            {
                // Only projects whose Kind equals this GUID are searched.
                if (null != project && project.Project.Kind.Equals("{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (string name in (IEnumerable)project.Project.ConfigurationManager.PlatformNames)
                    {
                        if (IsUnsupportedPlatform(name))
                        {
                            continue;
                        }

                        var toolsetsMap = isClassicCompiler ? Toolsets.IntelIclToolsetsMap : Toolsets.IntelIcxToolsetsMap;
                        foreach (var toolset in toolsetsMap.Reverse())
                        {
                            if (Toolsets.ToolsetIsValid(toolset.Value, name, false))
                            {
                                return toolset.Value;
                            }
                        }
                    }
                }
            }

            return toolsetStr;
        }

        public static string DefaultVCPlatformToolset
        {
            // The same name that GetToolsetNameByType gives for VC.
            get { return "v145"; }
        }

        public static string DefaultAndroidPlatformToolset
        {
            // GetToolsetTypeByName does not recognize this name and maps it to Unknown.
            get { return "Gcc_4_9"; }
        }

        /// <summary>
        /// Reads the evaluated value from the ConfigurationGeneral rule. A ProjectException becomes
        /// InvalidOperationException, while other exceptions propagate unchanged.
        /// </summary>
        public static bool IsIntelPlatformToolsetProperty(VCConfiguration vcConfig)
        {
            if (vcConfig == null)
                throw new ArgumentNullException("vcConfig");

            IVCRulePropertyStorage globalRule = (IVCRulePropertyStorage)vcConfig.Rules.Item("ConfigurationGeneral");
            string PlatformToolsetName;

            try
            {
                PlatformToolsetName = globalRule.GetEvaluatedPropertyValue("PlatformToolset");
            }
            catch (ProjectException ex)
            {
                throw new InvalidOperationException("Can't get Platform Toolset property.");
            }

            return Toolsets.IsIntelToolset(PlatformToolsetName);
        }

        /// <summary>
        /// Returns true if some selected project, or every project in the solution when
        /// entireSolution is set, has a configuration on a supported platform that could switch to
        /// toolsetToCheck.
        /// </summary>
        public static bool ToolsetEnabled(string toolsetToCheck, bool entireSolution = false)
        {
            if (string.IsNullOrWhiteSpace(toolsetToCheck))
            {
                return false;
            }

            Collection<IVsHierarchy> hierarchies = entireSolution ? DteUtilities.SolutionHierarchies : DteUtilities.SelectedHierarchies;
            if (null == hierarchies || hierarchies.Count == 0)
                return false;

            if (hierarchies.Count > 30)
            {//too many projects means at least one Intel
                return true;
            }

            foreach (IVsHierarchy hierarchy in hierarchies)
            {
                Project project = DteUtilities.IVsHierarchyToProject(hierarchy);

                if (null != project)
                {
                    if (string.IsNullOrEmpty(toolsetToCheck) && project.Kind.Equals("{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}", StringComparison.OrdinalIgnoreCase))
                    {
                        return true; //fast exit
                    }

                    ConfigurationManager manager = project.ConfigurationManager;
                    foreach (string platform in (IEnumerable)manager.PlatformNames)
                    {
                        if (IsUnsupportedPlatform(platform))
                        {
                            continue;
                        }

                        // Passing true means configurations that already use this toolset type do
                        // not count.
                        if (ToolsetEnabledForProjectPlatform(toolsetToCheck, platform, manager, hierarchy, project, true))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Toolsets are compared by type rather than by string, so a configuration on "v142" counts
        /// as already using "v145". A configuration qualifies only if it resolves to a
        /// VCConfiguration that is an application or a library.
        /// </summary>
        public static bool ToolsetEnabledForProjectPlatform(string toolsetToCheck, string platformName, ConfigurationManager manager, IVsHierarchy hierarchy, Project project, bool needDifferentToolset)
        {
            if (manager == null)
                throw new ArgumentNullException("manager");

            if ( !ToolsetIsValid(toolsetToCheck, platformName, true))
            {
                return false;
            }

            Toolsets.EToolsetType new_toolsetType = GetToolsetTypeByName(toolsetToCheck);
            foreach (string configurationRowName in (IEnumerable)manager.ConfigurationRowNames)
            {
                // Configuration keys take the form "Debug|x64".
                string fullConfigurationName = configurationRowName + "|" + platformName;
                // A null property value, such as from a hierarchy without build property storage,
                // resolves to Unknown.
                Toolsets.EToolsetType toolsetType = GetToolsetTypeByName(GetPlatformToolsetPropertyValue(hierarchy, fullConfigurationName));
                if ( !needDifferentToolset || new_toolsetType != toolsetType)
                {
                    VCConfiguration vcConfig = DteUtilities.GetVCConfiguration(project, fullConfigurationName);

                    if (vcConfig != null && DteUtilities.IsApplicationOrLibrary(vcConfig))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool IsAndroidTargetProject(EnvDTE.Project project)
        {
            if (null == project)
            {
                return false;
            }

            // Compares the KeyWord property value exactly and case-sensitively with "Android"; a
            // value that is not a string gives false.
            return ((project.Properties.Item("KeyWord").Value as string) == "Android");
        }

        /// <summary>
        /// Reads the PlatformToolset value stored in the project file for the given
        /// "Configuration|Platform" key. A failing HRESULT is turned into an exception. The method
        /// returns null when the hierarchy does not expose build property storage.
        /// </summary>
        public static string GetPlatformToolsetPropertyValue(IVsHierarchy hierarchy, string fullConfigurationName)
        {
            IVsBuildPropertyStorage buildPropertyStorage = hierarchy as IVsBuildPropertyStorage;
            if (null == buildPropertyStorage)
            {
                return null;
            }

            string platformToolsetValue;
            ErrorHandler.ThrowOnFailure(buildPropertyStorage.GetPropertyValue("PlatformToolset", fullConfigurationName, (uint)_PersistStorageType.PST_PROJECT_FILE, out platformToolsetValue));

            return platformToolsetValue;
        }

        public static string GetPlatformToolsetProperty(VCConfiguration configuration)
        {
            return PropHelper.GetRuleProperty(configuration, "PlatformToolset", false);
        }


        /// <summary>
        /// Looks up the VCConfiguration under the active configuration's "Name|Platform" key. The
        /// cast assumes project.Object is a VCProject.
        /// </summary>
        public static string GetActivePlatformToolset(EnvDTE.Project project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            Configuration activeConfiguration = project.ConfigurationManager.ActiveConfiguration;
            VCProject vcProject = (VCProject)project.Object;
            VCConfiguration vcConfig = vcProject.Configurations.Item(activeConfiguration.ConfigurationName + "|" + activeConfiguration.PlatformName);
            return GetPlatformToolsetProperty(vcConfig);
        }

        public static bool SetPlatformToolsetProperty(VCConfiguration vcConfig, string propertyValue, bool androidTarget)
        {
            // Binds to the two-parameter overload; the third argument has no effect.
            return SetPlatformToolsetProperty(vcConfig, propertyValue);
        }

        /// <summary>
        /// Throws InvalidOperationException on an unsupported platform or an invalid toolset. It
        /// returns true only when it writes a new value over a non-Intel toolset. For example,
        /// "v143" replaced by "Intel C++ Compiler 2025" gives true, while replacing "Intel C++
        /// Compiler 2024" gives false.
        /// </summary>
        public static bool SetPlatformToolsetProperty(VCConfiguration vcConfig, string propertyValue)
        {
            if (vcConfig == null)
                throw new ArgumentNullException("vcConfig");

            bool ret = false;
            if (Toolsets.IsUnsupportedPlatform(vcConfig.Platform.Name) || !Toolsets.ToolsetIsValid(propertyValue, vcConfig.Platform.Name, true))
            {
                throw new InvalidOperationException("Can't set Platform Toolset property.");
            }
            else
            {
                IVCRulePropertyStorage globalRule = (IVCRulePropertyStorage)vcConfig.Rules.Item("ConfigurationGeneral");
                string PlatformToolsetName;

                try
                {
                    PlatformToolsetName = globalRule.GetEvaluatedPropertyValue("PlatformToolset");
                }
                catch (ProjectException ex)
                {
                    throw new InvalidOperationException("Can't set Platform Toolset property.");
                }
                // A value that already matches, ignoring case, is not written again, and the
                // method returns false.
                if (String.Compare(PlatformToolsetName, propertyValue, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    if (!Toolsets.IsIntelToolset(PlatformToolsetName))
                    {
                        ret = true;
                    }

                    try
                    {
                        globalRule.SetPropertyValue("PlatformToolset", propertyValue);
                    }
                    catch (System.Exception ex2)
                    {
                        throw new InvalidOperationException("Can't set Platform Toolset property. %s", ex2);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Collects the distinct active platform names of the selected projects, compared
        /// case-sensitively. More than 30 selected hierarchies give an empty list, whereas
        /// ToolsetEnabled answers true in that case.
        /// </summary>
        public static List<string> GetActivePlatformsForSelectedItems()
        {
            List<string> platforms = new List<string>();

            Collection<IVsHierarchy> hierarchies = DteUtilities.SelectedHierarchies;
            if (null == hierarchies || hierarchies.Count == 0)
                return platforms;

            if (hierarchies.Count > 30)
            {
                return platforms;
            }

            foreach (IVsHierarchy hierarchy in hierarchies)
            {
                Project project = DteUtilities.IVsHierarchyToProject(hierarchy);

                if (null != project)
                {
                    string platformName = project.ConfigurationManager.ActiveConfiguration.PlatformName;

                    if (!platforms.Contains(platformName))
                    {
                        platforms.Add(platformName);
                    }
                }
            }

            return platforms;
        }

        /// <summary>
        /// Collects the distinct active toolsets of the selected projects and returns an empty list
        /// when more than 30 hierarchies are selected. Each project goes through
        /// GetActivePlatformToolset, which casts project.Object to VCProject.
        /// </summary>
        public static List<string> GetToolsetsForSelectedItems()
        {
            List<string> toolsets = new List<string>();

            Collection<IVsHierarchy> hierarchies = DteUtilities.SelectedHierarchies;
            if (null == hierarchies || hierarchies.Count == 0)
                return toolsets;

            if (hierarchies.Count > 30)
            {
                return toolsets;
            }

            foreach (IVsHierarchy hierarchy in hierarchies)
            {
                // A hierarchy that maps to no project, such as a solution folder, is skipped.
                Project project = DteUtilities.IVsHierarchyToProject(hierarchy);
                if (null == project)
                {
                    continue;
                }
                string platformToolset = Toolsets.GetActivePlatformToolset(project);

                if (!toolsets.Contains(platformToolset))
                {
                    toolsets.Add(platformToolset);
                }
            }

            return toolsets;
        }
    }
}

/*
 * Gives typed access to Visual Studio projects and reaches the Fortran project model purely
 * through reflection. ProjectEx classifies an automation Project by its kind GUID and, for VC
 * projects, exposes the active VCConfiguration. RefProject loads the Fortran project assembly from
 * the IDE's PublicAssemblies folder and resolves its project, collection, configuration, tool and
 * file types by name. It caches them per project kind in a static map shared by all instances, and
 * later calls invoke members by name on those types. RefConfigurations and RefVFFile wrap the
 * configuration collection and a file item using the types a RefProject resolved.
 */
using EnvDTE;
using Microsoft;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.VCProjectEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Intel.Misc.Utilities
{
    public sealed class ProjectEx
    {
        private Project project;

        private ProjectEx() { } // Avoid using of "default" C'tor. All instances should wrap a project.

        public ProjectEx(Project project)
        {
            this.project = project;
        }

        /// <summary>
        /// Recomputed on each access by comparing Project.Kind case-insensitively with fixed GUID
        /// strings in order; a GUID matching none of them yields Unknown.
        /// </summary>
        public ProjectKind Kind
        {
            get
            {
                if (project.Kind.Equals("{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}", StringComparison.OrdinalIgnoreCase))
                {
                    return ProjectKind.VC;
                }

                if (project.Kind.Equals("{60B2DF28-7A97-4db5-AD4A-C0A6CFA6A9EC}", StringComparison.OrdinalIgnoreCase))
                {
                    return ProjectKind.VF;
                }

                if (project.Kind.Equals("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", StringComparison.OrdinalIgnoreCase))
                {
                    return ProjectKind.CS;
                }

                if (project.Kind.Equals("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", StringComparison.OrdinalIgnoreCase))
                {
                    return ProjectKind.VB;
                }

                if (project.Kind.Equals("{66A26720-8FB5-11D2-AA7E-00C04F688DDE}", StringComparison.OrdinalIgnoreCase))
                {
                    return ProjectKind.SolutionFolder;
                }

                return ProjectKind.Unknown;
            }
        }

        public bool IsSupportedProject
        {
            // Solution folders and unrecognized kinds are excluded, so the VC, VF, CS and VB kinds
            // count as supported.
            get { return (this.Kind != ProjectKind.SolutionFolder) && (this.Kind != ProjectKind.Unknown); }
        }

        public bool IsCppOrFortranProject
        {
            get { return IsCppProject || IsFortranProject; }
        }

        public bool IsCppProject
        {
            get { return this.Kind == ProjectKind.VC; }
        }

        public bool IsFortranProject
        {
            get { return this.Kind == ProjectKind.VF; }
        }

        public Project Project
        {
            get { return project; }
            set { project = value; }
        }

        public VCConfiguration ActiveVCConfiguration
        {
            get
            {
                // Null for every kind but VC. Otherwise the project's automation Object is cast to
                // VCProject, and its configuration is picked by the name
                // DteUtilities.GetActiveConfigurationName returns.
                if (!this.IsCppProject)
                {
                    return null;
                }

                var vcproj = (VCProject)this.Project.Object;
                return (VCConfiguration)vcproj.Configurations.Item(DteUtilities.GetActiveConfigurationName(this.project));
            }
        }
    }

    public sealed class RefProject
    {
        private ProjectEx project;
        /// <summary>
        /// Static cache of resolved types per project kind, shared by every RefProject so the
        /// assembly is loaded and searched once per kind. The constructor argument 2 is only an
        /// initial capacity.
        /// </summary>
        private static Dictionary<ProjectKind, AssemblyInfo> MapAssemblies = new Dictionary<ProjectKind, AssemblyInfo>(2);

        private Type configurationType;
        private Type debugSettingsType;
        private Type compilerToolType;
        private Type linkerToolType;
        private string propConfigurationName;
        private string propLevelOfOptimizationDiagnostics;

        public Type ProjectType { get; private set; }
        public Type CollectionType { get; private set; }
        public Type VFFileType { get; private set; }

        /// <summary>
        /// One cache entry: the loaded assembly, the types resolved from it, and the property names
        /// that differ per project kind.
        /// </summary>
        private sealed class AssemblyInfo
        {
            public Assembly assembly;
            public Type typeProject;
            public Type typeCollecion;
            public Type typeConfiguration;
            public Type typeDebugSettings;
            public Type typeCompilerTool;
            public Type typeLinkerTool;
            public Type typeVFFile;
            public string propConfigurationName;
            public string propLevelOfOptimizationDiagnostics;
        }

        public ProjectEx Project
        {
            get { return project; }
        }

        private RefProject() { } // Avoid using of "default" C'tor

        public RefProject(ProjectEx project)
        {
            this.project = project;
            // Initialize runs here, so the reflected types are set, or left null, before any other
            // member is used.
            this.Initialize();
        }

        public RefConfigurations Configurations
        {
            get { return new RefConfigurations(this); }
        }

        public void Initialize()
        {
            // Only Fortran projects get reflected types; for other kinds every Type field stays
            // null.
            if (!project.IsFortranProject)
            {
                return;
            }

            AssemblyInfo info;
            // A cached entry is copied field by field into this instance, and nothing is loaded
            // again.
            if (MapAssemblies.ContainsKey(project.Kind))
            {
                info = MapAssemblies[project.Kind];
                this.ProjectType = info.typeProject;
                this.CollectionType = info.typeCollecion;
                this.VFFileType = info.typeVFFile;
                this.configurationType = info.typeConfiguration;
                this.debugSettingsType = info.typeDebugSettings;
                this.compilerToolType = info.typeCompilerTool;
                this.linkerToolType = info.typeLinkerTool;
                this.propConfigurationName = info.propConfigurationName;
                this.propLevelOfOptimizationDiagnostics = info.propLevelOfOptimizationDiagnostics;
                return;
            }

            info = new AssemblyInfo();
            // GetAssembly yields null when the file is absent or fails to load. The entry is still
            // cached below, so later instances reuse that result without retrying.
            info.assembly = this.GetAssembly();

            string projTypeName = null;
            string collectTypeName = null;
            string configTypeName = null;
            string debugTypeName = null;
            string compTypeName = null;
            string linkTypeName = null;
            string fileTypeName = null;

            if (project.IsFortranProject)
            {
                // Type names:
                projTypeName = "Microsoft.VisualStudio.VFProject.VFProject";
                collectTypeName = "Microsoft.VisualStudio.VFProject.IVFCollection";
                configTypeName = "Microsoft.VisualStudio.VFProject.VFConfiguration";
                debugTypeName = "Microsoft.VisualStudio.VFProject.VFDebugSettings";
                compTypeName = "Microsoft.VisualStudio.VFProject.VFFortranCompilerTool";
                linkTypeName = "Microsoft.VisualStudio.VFProject.VFLinkerTool";
                fileTypeName = "Microsoft.VisualStudio.VFProject.VFFile";

                // Properties names:
                propConfigurationName = "Name"; //  See VFConfiguration class for details.
                propLevelOfOptimizationDiagnostics = "OptDiagLevel"; //  See VFFortranCompilerTool class for details.
            }

            var asm = info.assembly;
            if (asm != null)
            {
                // Assembly.GetType returns null for a name it cannot find, so a missing type shows
                // up as a null property rather than an exception here.
                this.ProjectType = info.typeProject = asm.GetType(projTypeName);
                this.CollectionType = info.typeCollecion = asm.GetType(collectTypeName);
                this.VFFileType = info.typeVFFile = asm.GetType(fileTypeName);

                this.configurationType = info.typeConfiguration = asm.GetType(configTypeName);
                this.debugSettingsType = info.typeDebugSettings = asm.GetType(debugTypeName);
                this.compilerToolType = info.typeCompilerTool = asm.GetType(compTypeName);
                this.linkerToolType = info.typeLinkerTool = asm.GetType(linkTypeName);
            }

            // The property names were written to this instance's fields above and are copied into
            // the entry before it is stored under the project kind.
            info.propConfigurationName = this.propConfigurationName;
            info.propLevelOfOptimizationDiagnostics = this.propLevelOfOptimizationDiagnostics;
            MapAssemblies[project.Kind] = info;
        }

        /// <summary>
        /// The collection type's Item method is called on the live collection with one argument,
        /// here a numeric index; the overload below passes a configuration name instead.
        /// </summary>
        public object GetConfigurationObject(RefConfigurations configurationsObject, int index)
        {
            if (configurationsObject == null)
            {
                throw new ArgumentNullException("configurationsObject");
            }

            var indexes = new object[1];
            indexes[0] = index;
            return CollectionType.GetMethod("Item").Invoke(configurationsObject.Object, indexes);
        }

        public object GetConfigurationObject(RefConfigurations configurationsObject, string configurationName)
        {
            if (configurationsObject == null)
            {
                throw new ArgumentNullException("configurationsObject");
            }

            var indexes = new object[1];
            indexes[0] = configurationName;
            return CollectionType.GetMethod("Item").Invoke(configurationsObject.Object, indexes);
        }

        /// <summary>
        /// Reads the Tools collection of a configuration object obtained from
        /// GetConfigurationObject or ActiveConfiguration.
        /// </summary>
        public object GetTools(object configuration)
        {
            return configurationType.GetProperty("Tools").GetValue(configuration, null);
        }

        public ProjectKind Kind
        {
            get { return project.Kind; }
        }

        // Convert common name of the tool to an actual tool name in the Visual Studio project.
        // E.g. "Compiler" to "VFFortranCompilerTool"
        private string GetToolNameByCommonName(string commonToolName)
        {
            if (commonToolName == "Compiler")
            {
                if (project.IsFortranProject)
                {
                    return "VFFortranCompilerTool";
                }
            }
            else if (commonToolName == "Linker")
            {
                if (project.IsFortranProject)
                {
                    return "VFLinkerTool";
                }
            }

            // Names other than "Compiler" and "Linker", and any name in a non-Fortran project,
            // come back unchanged, e.g. "DebugSettings".
            return commonToolName;
        }

        public object GetCompilerTool(object tools)
        {
            // The tool name stays null outside Fortran projects, so Item is invoked with a null
            // key.
            string toolName = null;

            if (project.IsFortranProject)
            {
                toolName = "VFFortranCompilerTool";
            }

            var indexes = new object[1];
            indexes[0] = toolName;
            return CollectionType.GetMethod("Item").Invoke(tools, indexes);
        }

        public object GetLinkerTool(object tools)
        {
            string toolName = null;

            if (project.IsFortranProject)
            {
                toolName = "VFLinkerTool";
            }

            var indexes = new object[1];
            indexes[0] = toolName;
            return CollectionType.GetMethod("Item").Invoke(tools, indexes);
        }

        public bool IsIntelCompiler(object configuration)
        {
            // The compilerName property value is compared through its string form with
            // "compilerNameIntel".
            return configurationType.GetProperty("compilerName").GetValue(configuration, null).ToString() == "compilerNameIntel";
        }

        public bool IsIntelCompiler()
        {
            return this.IsIntelCompiler(this.ActiveConfiguration);
        }

        public void SetCompiler(int index, bool intelCompiler)
        {
            var cfg = this.GetConfigurationObject(this.Configurations, index);
            // The configuration is looked up by index. If its current setting already matches the
            // flag, nothing is written; otherwise compilerName is set to -1 when the flag is true
            // and 1 when it is false.
            if (this.IsIntelCompiler(cfg) == intelCompiler)
            {
                return;
            }

            configurationType.GetProperty("compilerName").SetValue(cfg, intelCompiler ? -1 : 1, null);
        }

        public string GetConfigurationName(int index)
        {
            var cfg = this.GetConfigurationObject(this.Configurations, index);
            // The name property differs per project kind, so the name resolved in Initialize is
            // used; for Fortran that is "Name".
            return (string)configurationType.GetProperty(propConfigurationName).GetValue(cfg, null);
        }

        public bool HasProperty(string propName, string toolName)
        {
            return GetPropInfo(propName, toolName) != null;
        }

        public bool IsPropertySupported(string toolName, string propName)
        {
            // The common tool name is translated first, e.g. "Linker" to "VFLinkerTool" in a
            // Fortran project, and then IsPropertySupported runs on the active configuration.
            return (bool)this.Invoke("IsPropertySupported", new object[] { this.GetToolNameByCommonName(toolName), propName });
        }

        public int MajorCompilerVersion
        {
            get
            {
                // The null literal binds to the object[] overload of Invoke, so the method is
                // called with no arguments. A missing method gives null and the version reads as
                // 0; otherwise the string form is parsed with the invariant culture, e.g. a result
                // "19" gives 19.
                var result = this.Invoke("GetMajorCompilerVersion", null);
                if (result == null)
                {
                    return 0;
                }

                return int.Parse(result.ToString(), CultureInfo.InvariantCulture);
            }
        }

        public int MinorCompilerVersion
        {
            get
            {
                // Same lookup as the major version, with a missing method likewise reported as 0.
                var result = this.Invoke("GetMinorCompilerVersion", null);
                if (result == null)
                {
                    return 0;
                }

                return int.Parse(result.ToString(), CultureInfo.InvariantCulture);
            }
        }

        public object ActiveConfiguration
        {
            get
            {
                var cfg = this.project.Project.ConfigurationManager.ActiveConfiguration;
                // The active configuration's names are joined as "Configuration|Platform", e.g.
                // "Debug|x64", and used as the Item key. The object is looked up anew on every
                // access.
                return this.GetConfigurationObject(this.Configurations, cfg.ConfigurationName + "|" + cfg.PlatformName);
            }
        }

        public bool IsMethodImplemented(string methodName)
        {
            return configurationType.GetMethod(methodName) != null;
        }

        public object Invoke(string methodName, object[] parameters)
        {
            // Methods are looked up on the configuration type by name only. An absent method
            // returns null instead of throwing, and the call always targets the active
            // configuration.
            var methodInfo = configurationType.GetMethod(methodName);
            if (methodInfo == null)
            {
                return null;
            }

            return methodInfo.Invoke(this.ActiveConfiguration, parameters);
        }

        public object Invoke(string methodName, object parameter)
        {
            // Wraps one argument so it reaches the target method as its single parameter.
            var parameters = new object[1];
            parameters[0] = parameter;
            return this.Invoke(methodName, parameters);
        }

        private object GetTool(string toolName, int cfg_index)
        {
            // toolName examples:
            //  "Compiler"
            //  "Linker"
            //  "DebugSettings"
            //
            object tool = null;
            // An index of -1 selects the active configuration; any other value is a position in
            // the configuration collection.
            if (cfg_index == -1)
            {
                tool = GetTools(this.ActiveConfiguration);
            }
            else
            {
                var cfg = this.GetConfigurationObject(this.Configurations, cfg_index);
                tool = this.GetTools(cfg);
            }

            if (toolName == "Linker")
            {
                return this.GetLinkerTool(tool);
            }
            else if (toolName == "Compiler")
            {
                return this.GetCompilerTool(tool);
            }
            else if (toolName == "DebugSettings")
            {
                // Debug settings are read from the configuration selected by the index.
                var config = cfg_index == -1 ? this.ActiveConfiguration : this.GetConfigurationObject(this.Configurations, cfg_index);
                return configurationType.GetProperty("DebugSettings").GetValue(config, null);
            }

            // Any other tool name gives null.
            return null;
        }

        public object GetProperty(string toolName, string propName)
        {
            // toolName could be as follows (see RefProject.GetTool):
            //  "Compiler"
            //  "Linker"
            //  "DebugSettings"
            //
            var propInfo = this.GetPropInfo(propName, toolName);
            if (propInfo != null)
            {
                // Values are always read from the active configuration, since -1 is passed as the
                // index.
                return propInfo.GetValue(this.GetTool(toolName, -1), null);
            }

            return null;
        }

        public object GetGeneralProperty(string propName)
        {
            // Look for "project general" settings, e.g. AlignPad64, Use64BitTime
            //
            var propInfo = configurationType.GetProperty(propName);
            if (propInfo != null)
            {
                // Reads settings that belong to the configuration itself rather than a tool; an
                // unknown name yields null.
                return propInfo.GetValue(this.ActiveConfiguration, null);
            }

            return null;
        }

        public void SetProperty(string toolName, string propName, int configurationIndex, object propValue)
        {
            // toolName could be as follows (see RefProject.GetTool):
            //  "Compiler"
            //  "Linker"
            //  "DebugSettings"
            //
            if (this.HasProperty(propName, toolName))
            {
                var propInfo = this.GetPropInfo(propName, toolName);
                if (propInfo != null)
                {
                    // The tool is taken from the configuration at configurationIndex, with -1
                    // meaning the active one. A property the tool type lacks is skipped silently.
                    propInfo.SetValue(this.GetTool(toolName, configurationIndex), propValue, null);
                }
            }
        }

        public void SetGeneralProperty(string propName, object propValue)
        {
            // Set "project general" settings, e.g. AlignPad64, Use64BitTime
            //
            var propInfo = configurationType.GetProperty(propName);
            // The current value on the active configuration is read first, and the write happens
            // only when this comparison reports a difference.
            if (propInfo.GetValue(this.ActiveConfiguration, null) != propValue)
            {
                propInfo.SetValue(this.ActiveConfiguration, propValue, null);
            }
        }

        private PropertyInfo GetPropInfo(string propertyName, string toolName)
        {
            if (toolName == "Compiler")
            {
                // This common name is mapped to the kind-specific name resolved in Initialize,
                // "OptDiagLevel" for Fortran; every other name is looked up as given.
                if (propertyName.Equals("OptimizationDiagnosticsLevel"))
                {
                    return compilerToolType.GetProperty(propLevelOfOptimizationDiagnostics);
                }

                return compilerToolType.GetProperty(propertyName);
            }
            else if (toolName == "Linker")
            {
                return linkerToolType.GetProperty(propertyName);
            }
            else if (toolName == "DebugSettings")
            {
                return debugSettingsType.GetProperty(propertyName);
            }

            // Tool names other than the three handled give null, which HasProperty reports as
            // false.
            return null;
        }

        public static string GetAssemblyPath(ProjectEx project)
        {
            // Example:
            //  %DTE%\..\PublicAssemblies\Microsoft.VisualStudio.VFProject.dll
            //
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            var dte = (EnvDTE80.DTE2)Package.GetGlobalService(typeof(DTE));
            // DTE.FullName is the path of the IDE executable, so its directory is the base for the
            // relative assembly path.
            string ideDir = Path.GetDirectoryName(dte.FullName); // ..\Common7\IDE
            string assemblyRelativePath = string.Empty;

            if (project.IsFortranProject)
            {
                assemblyRelativePath = @"PublicAssemblies\Microsoft.VisualStudio.VFProject.dll";
            }
            else
            {
                // Only VF project is supported so far.
                return null;
            }

            var path = Path.Combine(ideDir, assemblyRelativePath);
            // Null when the project is not Fortran or the file does not exist, which GetAssembly
            // treats as nothing to load.
            return File.Exists(path) ? path : null;
        }

        public static string Evaluate(ProjectEx project, string value)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // Null and empty input both become the empty string before evaluation.
            if (string.IsNullOrEmpty(value))
            {
                value = string.Empty;
            }

            if (project.IsFortranProject)
            {
                var reflPrj = new RefProject(project);
                // A string argument binds to the single-object overload of Invoke, so Evaluate
                // receives it as one parameter on the active configuration. A fresh RefProject is
                // built per call, but its types come from the static cache.
                return (string)reflPrj.Invoke("Evaluate", value);
            }
            else if (project.IsCppProject)
            {
                // VC macros are expanded by the active VCConfiguration; other kinds get the input
                // back unchanged.
                return project.ActiveVCConfiguration.Evaluate(value);
            }

            return value;
        }

        public static string GetProjectDirectory(ProjectEx project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            string path = string.Empty;
            if (project.IsCppOrFortranProject)
            {
                // Both VC and Fortran projects expand the $(ProjectDir) macro through Evaluate.
                path = RefProject.Evaluate(project, "$(ProjectDir)");
            }
            else if (project.Kind == ProjectKind.CS || project.Kind == ProjectKind.VB)
            {
                try
                {
                    // Properties.Item throws ArgumentException for a missing property. FullPath is
                    // tried first and ProjectDirectory second; when both are missing the result
                    // stays empty, as it does for any other project kind.
                    path = project.Project.Properties.Item("FullPath").Value as string;
                }
                catch (ArgumentException)
                {
                    // For a web application, the directory is contained in the 'ProjectDirectory' property
                    try
                    {
                        path = project.Project.Properties.Item("ProjectDirectory").Value as string;
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }

            return path;
        }

        // Platform type should be retreived always from active configuration.
        public static PlatformType GetPlatformType(ProjectEx project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            var configManager = project.Project.ConfigurationManager;
            var platformName = configManager.ActiveConfiguration.PlatformName;

            // Matching is case-insensitive through ToUpperInvariant, e.g. "x64" becomes "X64" and
            // maps to intel64; any platform name not listed throws ArgumentException.
            switch (platformName.ToUpperInvariant())
            {
                case "X86":
                case "WIN32":
                case "IA32":
                case "ITANIUM":
                    return PlatformType.ia32;

                case "X64":
                case "EM64T":
                    return PlatformType.intel64;

                default:
                    throw new ArgumentException("Unsupported platform: " + platformName);
            }
        }

        private Assembly GetAssembly()
        {
            string path = GetAssemblyPath(this.project);
            if (path == null)
            {
                return null;
            }

            Assembly asm = null;
            try
            {
                // Load failures of these four kinds are swallowed and give null, which leaves the
                // types resolved in Initialize null as well.
                asm = Assembly.LoadFrom(path);
            }
            catch (FileNotFoundException)
            {
            }
            catch (FileLoadException)
            {
            }
            catch (BadImageFormatException)
            {
            }
            catch (ArgumentException)
            {
            }

            return asm;
        }
    }

    /// <summary>
    /// Wraps the project's configuration collection through the types resolved by a RefProject. It
    /// holds only that RefProject, so it re-reads the collection on every access.
    /// </summary>
    public class RefConfigurations
    {
        private RefProject refImpl;

        private RefConfigurations()
        {
        } // Avoid using of "default" C'tor.

        public RefConfigurations(RefProject refImpl)
        {
            this.refImpl = refImpl;
        }

        public Object Object
        {
            get
            {
                var projectType = refImpl.ProjectType;
                var prop = projectType.GetProperty("Configurations");
                // The Configurations property of the reflected project type is read from the
                // project's automation Object each time.
                return prop.GetValue(refImpl.Project.Project.Object, null);
            }
        }

        public int Count
        {
            get
            {
                // Count is read reflectively from the collection type and unboxed to int.
                var prop = refImpl.CollectionType.GetProperty("Count");
                return (int)prop.GetValue(this.Object, null);
            }
        }
    }

    /// <summary>
    /// Reads properties of one Fortran file item through the file type resolved by a RefProject.
    /// </summary>
    public class RefVFFile
    {
        private RefProject refImpl;
        private ProjectItem projectItem;

        private RefVFFile()
        {
        } // Avoid using of "default" C'tor.

        public RefVFFile(RefProject refImpl, ProjectItem projectItem)
        {
            this.refImpl = refImpl;
            this.projectItem = projectItem;
        }

        public string FullPath
        {
            get
            {
                // The Fortran file's automation object is the project item's Object.
                var prop = refImpl.VFFileType.GetProperty("FullPath");
                return (string)prop.GetValue(projectItem.Object, null);
            }
        }
    }
}

/*
 * Static helpers that connect the Visual Studio automation model (EnvDTE projects, properties, the
 * output window) with the shell services IVsSolution, IVsHierarchy and IVsMonitorSelection, mostly
 * for C++ and Fortran projects. A hierarchy becomes a project by reading the ExtObject property of
 * its root node; IVsHierarchyToProject, GetProjects and the selection members all do this. The
 * selection members read the current selection and branch three ways: a single item, nothing
 * selected (treated as the solution, which usually means enumerating loaded projects), or a
 * multi-item selection. SolutionProjects keeps its list in the static solutionProjects field until
 * ResetSolutionSelectionCache clears it, so callers must reset it after the set of projects
 * changes. The remaining members walk project item trees to collect file paths and object file
 * names, map between full and relative paths, read and write configuration properties, and choose
 * a redistributable path by compiler version.
 */
namespace Intel.Misc.Utilities {
    using EnvDTE;
    using EnvDTE80;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.OLE.Interop;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.VCProjectEngine;
    using Microsoft.VisualStudio.ProjectSystem;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.IO;
    using System.Diagnostics.CodeAnalysis;
    
    public static class DteUtilities {
        /// <summary>
        /// Resolved once, when the class is first used, through Package.GetGlobalService. Every
        /// member that reads Dte depends on that first lookup having returned a DTE2.
        /// </summary>
        public static DTE2 Dte = (DTE2)(Package.GetGlobalService(typeof(DTE)));
        
        /// <summary>
        /// Lazily filled by SolutionProjects and cleared only by ResetSolutionSelectionCache. Null
        /// means the list has not been built yet.
        /// </summary>
        static IList<ProjectEx> solutionProjects = null;

        /// <summary>
        /// Compared case-insensitively against Project.Kind in SelectedHierarchies, so only
        /// projects whose Kind matches this value are kept there.
        /// </summary>
        private const string VCProject_guid = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
        
        /// <summary>
        /// Gets the active configuration name.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>Active configuration name.</returns>
        public static string GetActiveConfigurationName(Project project) {
            if (project == null) {
                throw new ArgumentNullException("project");
            }
            // Produces the "Configuration|Platform" form, e.g. "Debug|x64". This is the form
            // GetConfigurationName and GetPlatformName split, and the key GetVCConfiguration
            // passes to the configurations collection.
            var conf = project.ConfigurationManager.ActiveConfiguration;
            return conf.ConfigurationName + "|" + conf.PlatformName;
        }
        
        /// <summary>
        /// Gets the configurations.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="fullConfigurationName">Full name of the configuration.</param>
        /// <returns>The configuration.</returns>
        public static VCConfiguration GetVCConfiguration(Project project, string fullConfigurationName) {
            if (project == null) {
                throw new ArgumentNullException("project");
            }
            
            // Projects whose automation Object is not a VCProject give null instead of an
            // exception, which IsIntelActiveConfiguration relies on to return false.
            var vcProject = project.Object as VCProject;
            if (vcProject == null) {
                return null;
            }
            IVCCollection vcConfigs = (IVCCollection)vcProject.Configurations;
            if (vcConfigs == null) {
                return null;
            }
            // A null or empty name falls back to the active configuration;
            // IsIntelActiveConfiguration passes null to get exactly that.
            if (string.IsNullOrEmpty(fullConfigurationName)) {
                fullConfigurationName = GetActiveConfigurationName(project);
            }
            // The collection is indexed by the full "Configuration|Platform" string, e.g.
            // "Release|Win32".
            return (VCConfiguration)vcConfigs.Item(fullConfigurationName);
        }
        
        /// <summary>
        /// Gets the project by name.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <returns>The project by name.</returns>
        public static Project GetProjectByName(string projectName) {
            if (string.IsNullOrEmpty(projectName)) {
                throw new ArgumentNullException("projectName");
            }
            // The lookup is by unique name, the same string ProjectToIVsHierarchy takes from
            // Project.UniqueName and StartupProject builds from the startup list.
            var solution = Package.GetGlobalService(typeof(SVsSolution)) as IVsSolution;
            if (solution == null) {
                throw new InvalidOperationException("Can't get project.");
            }

            IVsHierarchy hierarchy;
            // Any HRESULT other than S_OK, or a null hierarchy, throws. So this method never
            // returns null from its own lookup; only IVsHierarchyToProject can make it return
            // null.
            if (solution.GetProjectOfUniqueName(projectName, out hierarchy) != VSConstants.S_OK 
                || hierarchy == null) {
                throw new InvalidOperationException("Can't get hierarchy of Unique name: " + projectName);
            }
            return IVsHierarchyToProject(hierarchy);
        }
        
        /// <summary>
        /// Gets the DTE project.
        /// </summary>
        /// <param name="hierarchy">The hierarchy.</param>
        /// <returns>The DTE project.</returns>
        public static Project GetDteProject(this IVsHierarchy hierarchy) {
            // Extension form of IVsHierarchyToProject, so callers can write
            // hierarchy.GetDteProject().
            return IVsHierarchyToProject(hierarchy);
        }
        
        /// <summary>
        /// Gets the DTE project.
        /// </summary>
        /// <param name="hierarchy">The hierarchy.</param>
        /// <returns>The DTE project.</returns>
        public static Project IVsHierarchyToProject(IVsHierarchy hierarchy) {
            if (hierarchy == null) {
                throw new ArgumentNullException("hierarchy");
            }

            object pvar;

            // The ExtObject of the root item (VSITEMID_ROOT) is the project's automation object.
            // This is the same lookup GetProjects, GetDteProperties and the selection members use.
            int hr = hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out pvar);
            // E_NOTIMPL and E_INVALIDARG count as "no automation object" and give null. Any other
            // failing HRESULT is turned into an exception by ThrowOnFailure below.
            if ((hr == VSConstants.E_NOTIMPL) || (hr == VSConstants.E_INVALIDARG)) {
                // No extender object present
                return null;
            }
            ErrorHandler.ThrowOnFailure(hr);
            if (pvar == null) {
                return null;
            }
            // A direct cast, so an ExtObject that is not an EnvDTE.Project throws
            // InvalidCastException. GetDteProperties and GetProjects use 'as' instead.
            Project project = (Project)pvar;
            if (project == null) {
                return null;
            }
            return project;
        }
        
        /// <summary>
        /// Gets the startup projects.
        /// </summary>
        /// <value>The startup projects.</value>
        public static object StartupProjects {
            get {
                // The value is returned untyped; StartupProject treats it as an Array of project
                // unique-name strings.
                SolutionBuild2 build = (SolutionBuild2)Dte.Solution.SolutionBuild;
                return build.StartupProjects;
            }
        }
        
        /// <summary>
        /// Gets the startup project.
        /// </summary>
        /// <value>The startup project.</value>
        public static Project StartupProject {
            get {
                // Joins every entry into one name. With a single startup project such as
                // "App\App.vcxproj" that is exactly its unique name. An empty array leaves "", and
                // GetProjectByName then throws ArgumentNullException.
                var startupProjects = (Array)StartupProjects;
                string startupProjectName = "";
                foreach(string startupProject in startupProjects) {
                    startupProjectName += startupProject;
                }
                return GetProjectByName(startupProjectName);
            }
        }
        
        /// <summary>
        /// Gets the monitor selection.
        /// </summary>
        /// <value>The monitor selection.</value>
        public static IVsMonitorSelection MonitorSelection {
            get {
                // Looked up again on every access, not cached; each selection member calls it once
                // per use.
                return (IVsMonitorSelection)Package.GetGlobalService(typeof(SVsShellMonitorSelection));
            }
        }
        
        /// <summary>
        /// Gets the selection container.
        /// </summary>
        /// <value>The selection container.</value>
        public static ISelectionContainer SelectionContainer {
            get {
                IntPtr ptrISelectionContainer, hierPtr;
                uint projectItemId;
                IVsMultiItemSelect multiItemSelect;

                // Only the selection container pointer is turned into an object here; the
                // hierarchy pointer, item id and multi-select result are read but not used.
                ErrorHandler.ThrowOnFailure(MonitorSelection.GetCurrentSelection(out hierPtr,
                                                                                 out projectItemId,
                                                                                 out multiItemSelect,
                                                                                 out ptrISelectionContainer));

                // A zero pointer means the current selection has no container, which is reported
                // as null.
                if (ptrISelectionContainer != IntPtr.Zero) {
                    return Marshal.GetTypedObjectForIUnknown(ptrISelectionContainer, typeof(ISelectionContainer))
                        as ISelectionContainer;
                }
                return null;
            }
        }
        
        /// <summary>
        /// Gets the selected hierarchy.
        /// </summary>
        /// <param name="pitemid">The pitemid.</param>
        /// <returns></returns>
        public static IVsHierarchy GetSelectedHierarchy(out uint pitemid) {
            IntPtr hierarchyPtr, selectionContainerPtr;
            IVsMultiItemSelect multiItemSelect;

            // pitemid is handed straight back to the caller and identifies the selected item
            // within the returned hierarchy.
            ErrorHandler.ThrowOnFailure(MonitorSelection.GetCurrentSelection(out hierarchyPtr,
                                                                             out pitemid,
                                                                             out multiItemSelect,
                                                                             out selectionContainerPtr));

            // Only one item in one hierarchy gives a result. A multi-select object, a zero
            // hierarchy pointer, or the VSITEMID.Selection marker all return null.
            if ((multiItemSelect != null) ||(hierarchyPtr == IntPtr.Zero) || ((uint)VSConstants.VSITEMID.Selection == pitemid)) {
                // there is no selection or the selection is not a single hierarchy
                return null;
            }

            // Get the hierarchy for the selected item, and it's itemID
            return Marshal.GetTypedObjectForIUnknown(hierarchyPtr, typeof(IVsHierarchy)) as IVsHierarchy;
        }
        
        /// <summary>
        /// Determines whether this his Visual C++ Application or Library.
        /// </summary>
        /// <param name="vcConfig">The VC config.</param>
        /// <returns>
        /// 	<c>true</c> if  this his Visual C++ Application or Library; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsApplicationOrLibrary(VCConfiguration vcConfig) {
            if (vcConfig == null) {
                throw new ArgumentNullException("vcConfig");
            }
            // Applications, dynamic libraries and static libraries count; any other
            // ConfigurationTypes value gives false.
            return vcConfig.ConfigurationType == ConfigurationTypes.typeApplication ||
                   vcConfig.ConfigurationType == ConfigurationTypes.typeDynamicLibrary ||
                   vcConfig.ConfigurationType == ConfigurationTypes.typeStaticLibrary;
        }
        
        /// <summary>
        /// Determines whether this his executable.
        /// </summary>
        /// <param name="vcConfig">The VC config.</param>
        /// <returns>
        /// 	<c>true</c> if  this his executable; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsExecutable(VCConfiguration vcConfig) {
            if (vcConfig == null) {
                throw new ArgumentNullException("vcConfig");
            }
            // Unlike IsApplicationOrLibrary, static libraries are excluded here; only application
            // and dynamic library types return true.
            return vcConfig.ConfigurationType == ConfigurationTypes.typeApplication
                || vcConfig.ConfigurationType == ConfigurationTypes.typeDynamicLibrary;
        }
        
        /// <summary>
        /// Gets the name of the configuration.
        /// </summary>
        /// <param name="fullConfigurationName">Full name of the configuration.</param>
        /// <returns>Name of the configuration.</returns>
        public static string GetConfigurationName(string fullConfigurationName) {
            // Keeps the text before the first '|', e.g. "Release|Win32" gives "Release". Input
            // without '|' makes IndexOf return -1, and Substring then throws
            // ArgumentOutOfRangeException.
            return fullConfigurationName.Substring(0, fullConfigurationName.IndexOf("|", StringComparison.OrdinalIgnoreCase));
        }
        
        /// <summary>
        /// Gets the name of the platform.
        /// </summary>
        /// <param name="fullConfigurationName">Full name of the configuration.</param>
        /// <returns>Name of the platform.</returns>
        public static string GetPlatformName(string fullConfigurationName) {
            // Keeps the text after the first '|', e.g. "Release|Win32" gives "Win32". Without '|',
            // IndexOf returns -1 and -1 + 1 = 0, so the whole string comes back unchanged.
            return fullConfigurationName.Substring(fullConfigurationName.IndexOf("|", StringComparison.OrdinalIgnoreCase) + 1);
        }
        
        /// <summary>
        /// Gets the DTE properties.
        /// </summary>
        /// <param name="hierarchy">The hierarchy.</param>
        /// <returns></returns>
        public static Properties GetDteProperties(IVsHierarchy hierarchy) {
            object oProject;
            // Every failed step here returns null instead of throwing, unlike
            // IVsHierarchyToProject. That includes a failed HRESULT, a non-Project ExtObject, and
            // a missing configuration manager or active configuration.
            if (ErrorHandler.Failed(hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out oProject))) {
                return null;
            }
            Project project = oProject as Project;
            if (project == null) {
                return null;
            }
            if (project.ConfigurationManager == null) {
                return null;
            }
            Configuration config = project.ConfigurationManager.ActiveConfiguration;
            if (config == null) {
                return null;
            }
            // These are the active configuration's automation Properties, the kind of collection
            // GetProperty and SetProperty search by name.
            return config.Properties;
        }

        /// <summary>
        /// Gets the projects.
        /// </summary>
        /// <param name="hierarchies">The hierarchies.</param>
        /// <returns>The projects.</returns>
        public static Collection<Project> GetProjects(Collection<IVsHierarchy> hierarchies) {
            if (hierarchies == null) {
                throw new ArgumentNullException("hierarchies");
            }
            var result = new Collection<Project>();
            // Null hierarchies are skipped, as are hierarchies whose root ExtObject lookup fails
            // or yields null; no error is raised for either.
            foreach (var vsHierarchy in hierarchies) {
                if (vsHierarchy == null) {
                    continue;
                }
                object pvar;
                if (vsHierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out pvar) != VSConstants.S_OK 
                    || pvar == null) {
                    continue;
                }
                // The 'as' conversion turns an ExtObject that is not a Project into null, and that
                // null is still added. The result can therefore contain null entries.
                var project = pvar as Project;
                result.Add(project);
            }
            return result;
        }

        /// <summary>
        /// Gets the solution hierarchies.
        /// </summary>
        /// <value>The solution hierarchies.</value>
        public static Collection<IVsHierarchy> SolutionHierarchies {
            get {
                var solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
                if (solution == null) {
                    return null;
                }

                // Guid.Empty without EPF_MATCHTYPE enumerates every loaded project regardless of
                // type; filtering happens afterwards in the query.
                Guid enumType = Guid.Empty;
                IEnumHierarchies enumHierarchies;
                ErrorHandler.ThrowOnFailure(solution.GetProjectEnum((uint)__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION, ref enumType, out enumHierarchies));
                object ucount;
                // The buffer is sized by the solution's total project count, and Next is asked for
                // that many in one call. Slots Next does not fill stay null and are dropped by the
                // hier != null filter.
                ErrorHandler.ThrowOnFailure(solution.GetProperty((int)__VSPROPID.VSPROPID_ProjectCount, out ucount));
                var count = (int)ucount;
                // No projects gives an empty collection here, while SelectedHierarchies and
                // GetSelectedHierarchies return null in the same case.
                if (count == 0) {
                    return new Collection<IVsHierarchy>();
                }

                IVsHierarchy[] rgelt = new IVsHierarchy[count];
                uint cactual;
                ErrorHandler.ThrowOnFailure(enumHierarchies.Next((uint)count, rgelt, out cactual));
                // Keeps only hierarchies whose project, wrapped in ProjectEx, reports
                // IsCppOrFortranProject. Exceptions from IVsHierarchyToProject for unexpected
                // HRESULTs propagate out of the query.
                return new Collection<IVsHierarchy>(
                    (from hier in rgelt where hier != null let project = IVsHierarchyToProject(hier)
                        let prjEx = new ProjectEx(project) where prjEx != null && prjEx.IsCppOrFortranProject select hier).ToList()
                );
            }
        }
        
        /// <summary>
        /// Gets the name of the property from list of properties.
        /// </summary>
        /// <param name="properties">The list of properties.</param>
        /// <param name="name">The name of property.</param>
        /// <returns>Value of property or null.</returns>
        public static object GetProperty(Properties properties, string name) {
            // A null collection or empty name returns null. So do a missing property and a read
            // that throws, so callers cannot tell these cases apart.
            if (properties == null || string.IsNullOrEmpty(name)) {
                return null;
            }

            try {
                // The search is linear and the first property whose Name equals name exactly
                // (case-sensitive ordinal ==) wins. Enumeration runs inside the try, so a failure
                // while reading any property's Name also ends in null.
                var prop = properties.Cast<Property>().FirstOrDefault(p => p.Name == name);
                if (prop == null) {
                    return null;
                }
                return prop.Value;
            } catch (Exception) { // catch any missing property from the Properties collection
                return null;
            }
        }

        /// <summary>
        /// Sets property in list by key.
        /// </summary>
        /// <param name="properties">The list of properties.</param>
        /// <param name="name">Name in collections.</param>
        /// <param name="value">Value with key.</param>
        public static void SetProperty(Properties properties, string name, object value) {
            // A null collection, empty name, missing property or any thrown exception all end
            // silently. There is no return value to tell the caller whether the write happened.
            if (properties == null || string.IsNullOrEmpty(name)) {
                return;
            }

            try {
                var prop = properties.Cast<Property>().FirstOrDefault(p => p.Name == name);
                if (prop == null) {
                    return;
                }
                // Only the first property with an exactly matching name is assigned.
                prop.Value = value;
            } catch (Exception) { // catch any missing property from the Properties collection
            }
        }

        /// <summary>
        /// Gets the name of the output window pane.
        /// </summary>
        /// <param name="name">The name of the pane.</param>
        /// <param name="show">if set to <c>true</c> [show].</param>
        /// <returns>Instance of OutputWindowPane.</returns>
        public static OutputWindowPane GetOutputWindowPane(string name, bool show) {
            // Showing the Output tool window is separate from choosing the pane. The pane is
            // activated below even when show is false.
            Window window = DteUtilities.Dte.Windows.Item(EnvDTE.Constants.vsWindowKindOutput);
            if (show) {
                window.Visible = true;
            }

            OutputWindow outputWindow = DteUtilities.Dte.ToolWindows.OutputWindow;
            OutputWindowPane windowPane;
            // Item throws when no pane with this name exists, and the catch then adds one. An
            // existing pane is cleared, so each call starts with an empty pane whether it is found
            // or created.
            try {
                windowPane = outputWindow.OutputWindowPanes.Item(name);
                windowPane.Clear();
            } catch (Exception) {
                windowPane = outputWindow.OutputWindowPanes.Add(name);
            }
            // Makes this pane the one currently displayed in the Output window.
            windowPane.Activate();
            return windowPane;
        }

        /// <summary>
        /// Creates an instance of an data object.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="text">The text.</param>
        public static void SetText(IntPtr value, string text) {
            // value must point to an OLECMDTEXT block owned by the caller; only its cwBuf field is
            // read before writing back into the same memory.
            if (string.IsNullOrEmpty(text)) {
                throw new ArgumentNullException("text");
            }
            Type t = typeof(OLECMDTEXT);
            // PtrToStructure copies the header into a managed struct just to read cwBuf; the
            // writes below go directly to the unmanaged memory at value.
            OLECMDTEXT cmdText = (OLECMDTEXT)Marshal.PtrToStructure(value, t);

            var rgt = text.ToCharArray();
            // Field offsets are taken from the struct layout, so rgwz and cwActual are addressed
            // in place inside the caller's block.
            IntPtr rgtpointer = Marshal.OffsetOf(t, "rgwz");
            IntPtr cwActualPtr = Marshal.OffsetOf(t, "cwActual");
            // One slot is kept for the terminating zero. With cwBuf = 10 and "Hello World!" (12
            // chars), writelen = min(9, 12) = 9: "Hello Wor" is copied, a zero char goes at byte
            // offset 18 of rgwz, and cwActual becomes 10. With cwBuf = 0, writelen is -1 and
            // Marshal.Copy throws.
            int writelen = Math.Min((int)cmdText.cwBuf - 1, rgt.Length);
            Marshal.Copy(rgt, 0, (IntPtr)((long)value + (long)rgtpointer), writelen);
            // Offsets are multiplied by 2 because the characters are UTF-16, two bytes each.
            Marshal.WriteInt16((IntPtr)((long)value + (long)rgtpointer + (writelen * 2)), 0);
            // cwActual counts the terminator as well, hence writelen + 1.
            Marshal.WriteInt32((IntPtr)((long)value + (long)cwActualPtr), writelen + 1);
        }
        
        /// <summary>
        /// Gets the solution projects.
        /// </summary>
        /// <returns>List of projects.</returns>
        [SuppressMessage("Microsoft.Reliability", 
            "CA2001:AvoidCallingProblematicMethods", 
            Justification="GetSolutionProjects")]
        public static IList<ProjectEx> SolutionProjects {
            get {
                // A cached list is returned unchanged even if projects were added or removed since
                // it was built; only ResetSolutionSelectionCache forces a rebuild.
                if (solutionProjects != null) {
                    return solutionProjects;
                }
                // The field is assigned before it is filled, so the list built by this pass
                // becomes the cache even if some projects are skipped.
                solutionProjects = new List<ProjectEx>();
                var projects = Dte.Solution.Projects;

                // The DTE Projects collection is 1-based, so i runs from 1 to Count inclusive.
                for (int i = 1; i <= projects.Count; i++) {
                    try {
                        Project project = Dte.Solution.Projects.Item(i);
                        // Projects whose automation Object is null are skipped and never wrapped
                        // in ProjectEx.
                        if (project.Object == null) {
                            continue;
                        }
                        // ProcessProject adds C++ and Fortran projects and recurses into solution
                        // folders, so nested projects end up in the same flat list.
                        ProcessProject(project, ref solutionProjects);
                    } catch (COMException) {
                        //Exceptional situation in Visual Studio environment. Continue execution.
                    }
                }
                return solutionProjects;
            }
        }
        
        /// <summary>
        /// Determines whether the solution has Fortran projects.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if solution has IV Fortran projects otherwise, <c>false</c>.
        /// </returns>
        public static bool SolutionHasFortranProjects {
            get {
                var projects = Dte.Solution.Projects;

                // Only top-level entries of Solution.Projects are inspected here. Projects inside
                // solution folders are not visited, unlike SolutionProjects, which recurses
                // through ProcessProject.
                for (int i = 1; i <= projects.Count; i++) {
                    try {
                        Project project = Dte.Solution.Projects.Item(i);
                        if (project.Object == null) {
                            continue;
                        }
                        ProjectEx project_custom = new ProjectEx(project);
                        // Stops at the first project whose ProjectEx.Kind is VF.
                        if (project_custom.Kind == ProjectKind.VF) {
                            return true;
                        }
                    } catch (COMException) {
                        //Exceptional situation in Visual Studio environment. Continue execution.
                    }
                }    
                return false;
            }
        }

        /// <summary>
        /// Resets the solution selection cache.
        /// </summary>
        public static void ResetSolutionSelectionCache() {
            // The next SolutionProjects access rebuilds the list. GetSelectedProjects also returns
            // this cache when the solution node is selected, so it sees the rebuilt list too.
            solutionProjects = null;
        }

        /// <summary>
        /// VF and VC kinds are appended to allProjects. A SolutionFolder is walked item by item,
        /// and every item of the listed Kind that wraps a Project is processed recursively, which
        /// flattens nested folders into one list. Other kinds are ignored.
        /// </summary>
        static void ProcessProject(Project project, ref IList<ProjectEx> allProjects) {
            ProjectEx projectMgd = new ProjectEx(project);
            switch (projectMgd.Kind) {
                case ProjectKind.VF:
                case ProjectKind.VC:
                    allProjects.Add(projectMgd);
                    break;
                case ProjectKind.SolutionFolder:
                    foreach (EnvDTE.ProjectItem item in project.ProjectItems) {
                        if (item.Kind == "{66A26722-8FB5-11D2-AA7E-00C04F688DDE}") {
                            EnvDTE.Project internalProject = item.Object as EnvDTE.Project;
                            if (internalProject != null) {
                                ProcessProject(internalProject, ref allProjects);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets the currently selected projects.
        /// </summary>
        /// <param name="checkMultipleSelection">If false, returns only active project.</param>
        /// <param name="solutionSelected">if set to <c>true</c> [solution_selected].</param>
        /// <returns>List of currently selected project(s) or active project.</returns>
        [SuppressMessage("Microsoft.Usage", 
            "CA2201:DoNotRaiseReservedExceptionTypes",
            Justification="GetCurrentOpenedProjectPath")]
        public static IList<ProjectEx> GetSelectedProjects(bool checkMultipleSelection, out bool solutionSelected) {
            // Returns null when GetCurrentSelection fails, or when several items are selected and
            // checkMultipleSelection is false; otherwise it returns a list, possibly empty.
            var selectedProjects = new List<ProjectEx>();
            solutionSelected = false;
            solutionSelected = false;
            IntPtr ppHierOut, ppSCOut;
            uint pitemidOut;
            IVsMultiItemSelect ppMIS;
            var hr = MonitorSelection.GetCurrentSelection(out ppHierOut, out pitemidOut, out ppMIS, out ppSCOut);
            if (hr != VSConstants.S_OK) {
                return null;
            }

            object pvar;
            ProjectEx selectedProject;

            // There is no any selection
            if (ppMIS == null) {
                // there is a hierarchy root node selected, thus it is not a multiple selection
                if (ppHierOut != IntPtr.Zero && pitemidOut != (uint)VSConstants.VSITEMID.Selection) {
                    IVsHierarchy hierarchy = Marshal.GetTypedObjectForIUnknown(ppHierOut, typeof(IVsHierarchy)) as IVsHierarchy;
                    if (hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out pvar) ==
                        VSConstants.S_OK && pvar != null) {
                        selectedProject = new ProjectEx(pvar as Project);
                        if (selectedProject.IsCppOrFortranProject) {
                            selectedProjects.Add(selectedProject);
                        }
                    }
                    // A single selection outside a C++ or Fortran project gives an empty list, not
                    // null, and solutionSelected stays false.
                    return selectedProjects;
                }
                
                // solution selected
                solutionSelected = true;
                if (!checkMultipleSelection) {
                    return selectedProjects;
                }
                // Returns the SolutionProjects cache object itself, so callers that add to or
                // remove from this list change the cache.
                return SolutionProjects;
            }

            // A multi-item selection with checkMultipleSelection false returns null, and
            // solutionSelected stays false.
            if (!checkMultipleSelection) { // current project or solution selected
                return null;
            }

            // Multiple items are selected
            uint cItems;
            int fSingleHierarchy;
            // A non-zero fSingleHierarchy means every item shares one hierarchy. GSI_fOmitHierPtrs
            // then leaves pHier empty in each VSITEMSELECTION, and the shared hierarchy is taken
            // from ppHierOut instead.
            ppMIS.GetSelectionInfo(out cItems, out fSingleHierarchy);
            __VSGSIFLAGS gsiFlags = fSingleHierarchy > 0 ? __VSGSIFLAGS.GSI_fOmitHierPtrs : __VSGSIFLAGS.GSI_None;
            VSITEMSELECTION[] vsItemSelections = new VSITEMSELECTION[cItems];
            ErrorHandler.ThrowOnFailure(ppMIS.GetSelectedItems((uint)gsiFlags, cItems, vsItemSelections));

            IVsHierarchy singleHierarchy = null;
            if (ppHierOut != IntPtr.Zero) {
                singleHierarchy = Marshal.GetTypedObjectForIUnknown(ppHierOut, typeof(IVsHierarchy)) as IVsHierarchy;
            }

            for (uint i = 0; i < cItems; i++) {
                // a project is selected
                IVsHierarchy hierarchy = fSingleHierarchy > 0 ? singleHierarchy : vsItemSelections[i].pHier;
                if (hierarchy == null) {
                    continue;
                }
                if (hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out pvar) !=
                    VSConstants.S_OK || pvar == null) {
                    continue;
                }
                // Each selected item adds its project with no deduplication, so two selected files
                // from the same project give two entries for it.
                ProjectEx project = new ProjectEx(pvar as Project);
                // Items in a multiple selection get the same C++ or Fortran check made for a
                // single selection.
                if (project != null && project.IsCppOrFortranProject) {
                    selectedProjects.Add(project);
                }
            }
            return selectedProjects;
        }
        
        /// <summary>
        /// Projects to I vs hierarchy.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        public static IVsHierarchy ProjectToIVsHierarchy(EnvDTE.Project project) {
            if (project == null) {
                throw new ArgumentNullException("project");
            }

            IVsSolution solution = Package.GetGlobalService(typeof(IVsSolution)) as IVsSolution;
            // The project is found by its UniqueName, the same key GetProjectByName uses.
            string projectName = project.UniqueName;
            IVsHierarchy projectHierarchy = null;
            // Any failing HRESULT becomes an exception, so a project unknown to the solution
            // throws instead of returning null.
            ErrorHandler.ThrowOnFailure(solution.GetProjectOfUniqueName(projectName, out projectHierarchy));
            return projectHierarchy;
        }
        
        /// <summary>
        /// Gets the selected hierarchies.
        /// </summary>
        /// <value>The selected hierarchies.</value>
        [SuppressMessage("Microsoft.Reliability",
            "CA2001:AvoidCallingProblematicMethods",
            Justification="VCProject")]
        public static Collection<IVsHierarchy> SelectedHierarchies {
            get {
                IntPtr ppHierOut, ppSCOut;
                IVsMultiItemSelect ppMIS;
                uint pitemidOut;
                
                // retrieve the current selection
                ErrorHandler.ThrowOnFailure(MonitorSelection.GetCurrentSelection(out ppHierOut, out pitemidOut, out ppMIS, out ppSCOut));

                // Without a multi-select object there are two cases: a real single item, or no
                // item, which is treated as the solution.
                if (ppMIS == null) {
                    // non-multiple selection
                    if (ppHierOut != IntPtr.Zero && pitemidOut != (uint)VSConstants.VSITEMID.Selection) {
                        // A single selection yields at most one hierarchy, kept only when its root
                        // project's Kind equals VCProject_guid; otherwise the collection is empty.
                        var collection = new Collection<IVsHierarchy>();
                        var hierarchy = Marshal.GetTypedObjectForIUnknown(ppHierOut, typeof(IVsHierarchy)) as IVsHierarchy;
                        if (hierarchy != null) {
                            var project = IVsHierarchyToProject(hierarchy);
                            if (project != null && project.Kind.Equals(VCProject_guid, StringComparison.OrdinalIgnoreCase)) {
                                collection.Add(hierarchy);
                            }
                        }
                        return collection;
                    }
                    // With nothing selected, the enumeration uses EPF_MATCHTYPE with the VC
                    // project UI-context guid. Results are then filtered again by Kind against
                    // VCProject_guid.
                    var guidVcProject = VSConstants.UICONTEXT.VCProject_guid;
                    var solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
                    IEnumHierarchies enumHierarchies;
                    
                    ErrorHandler.ThrowOnFailure(solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE), ref guidVcProject,
                                                                        out enumHierarchies));
                    object ucount;
                    ErrorHandler.ThrowOnFailure(solution.GetProperty((int)__VSPROPID.VSPROPID_ProjectCount, out ucount));
                    // count is the solution's total project count, not the number of matching
                    // projects, so trailing slots may stay null; the query drops them. Zero
                    // projects returns null here.
                    var count = (int)ucount;
                    if (count == 0) {
                        return null;
                    }
                    var rgelt = new IVsHierarchy[count];
                    uint cactual;
                    ErrorHandler.ThrowOnFailure(enumHierarchies.Next((uint)count, rgelt, out cactual));
                    return new Collection<IVsHierarchy>((from hier in rgelt where hier != null let project = IVsHierarchyToProject(hier) where project != null
                             && project.Kind.Equals(VCProject_guid, StringComparison.OrdinalIgnoreCase) select hier).ToList());
                }
                
                uint cItems;
                int fSingleHierarchy;
                // Multi-selection uses the same single-hierarchy handling as GetSelectedProjects.
                // Here the result is hierarchies filtered only by Kind equal to VCProject_guid, so
                // Fortran projects are not included.
                ErrorHandler.ThrowOnFailure(ppMIS.GetSelectionInfo(out cItems, out fSingleHierarchy));
                __VSGSIFLAGS gsiFlags = fSingleHierarchy > 0 ? 
                    __VSGSIFLAGS.GSI_fOmitHierPtrs : __VSGSIFLAGS.GSI_None;
                VSITEMSELECTION[] vsItemSelections = new VSITEMSELECTION[cItems];
                
                ErrorHandler.ThrowOnFailure(ppMIS.GetSelectedItems((uint)gsiFlags, cItems, vsItemSelections));

                var collection1 = new Collection<IVsHierarchy>();
                IVsHierarchy singleHierarchy = null;
                if (ppHierOut != IntPtr.Zero) {
                    singleHierarchy = Marshal.GetTypedObjectForIUnknown(ppHierOut, typeof(IVsHierarchy)) as IVsHierarchy;
                }
                for (uint i = 0; i < cItems; i++) {
                    // No deduplication is done, so two selected items in the same VC project add
                    // that hierarchy twice.
                    IVsHierarchy hierarchy = fSingleHierarchy > 0 ? singleHierarchy : vsItemSelections[i].pHier;
                    if (hierarchy == null) {
                        continue;
                    }

                    var project = IVsHierarchyToProject(hierarchy);
                    if (project != null && project.Kind.Equals(VCProject_guid, StringComparison.OrdinalIgnoreCase)) {
                        collection1.Add(hierarchy);
                    }
                }              
                return collection1;
            }
        }
        
        /// <summary>
        /// Gets the selected hierarchies.
        /// </summary>
        /// <param name="solutionSelected">True if solution is selected.</param>
        /// <returns>List of currently selected hierarchies.</returns>
        public static Collection<IVsHierarchy> GetSelectedHierarchies(out bool solutionSelected) {
            IntPtr ppHierOut, ppSCOut;
            IVsMultiItemSelect ppMIS;
            uint pitemidOut;
            
            // retrieve the current selection
            ErrorHandler.ThrowOnFailure(MonitorSelection.GetCurrentSelection(out ppHierOut, out pitemidOut, out ppMIS, out ppSCOut));
            // Set to true only in the branch below where no single item is selected.
            solutionSelected = false;

            // 1) retrieve the selected project
            // non-multiple selection (VC++ project, file, references, etc)
            if (ppMIS == null) {
                if (ppHierOut != IntPtr.Zero && pitemidOut != (uint)VSConstants.VSITEMID.Selection) {
                    // The single selected hierarchy is returned with no project-kind check, unlike
                    // SelectedHierarchies; the element is null if the hierarchy pointer does not
                    // convert.
                    return new Collection<IVsHierarchy> {
                        Marshal.GetTypedObjectForIUnknown(ppHierOut, typeof(IVsHierarchy)) as IVsHierarchy
                    };
                }

                // 2) retrieve all VC++ projects if there is no project is selected
                solutionSelected = true;
                // Enumerates loaded projects matching the VC project UI-context guid, the same
                // filter as the no-selection branch of SelectedHierarchies.
                Guid guids = VSConstants.UICONTEXT.VCProject_guid;
                var solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
                IEnumHierarchies enumHierarchies;
                ErrorHandler.ThrowOnFailure(solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE), ref guids, out enumHierarchies));
                object ucount;
                ErrorHandler.ThrowOnFailure(solution.GetProperty((int)__VSPROPID.VSPROPID_ProjectCount, out ucount));
                var count = (int)ucount;
                if (count == 0) {
                    return null;
                }
                var rgelt = new IVsHierarchy[count];
                uint cactual;
                ErrorHandler.ThrowOnFailure(enumHierarchies.Next((uint)count, rgelt, out cactual));
                // The raw buffer is wrapped as is, including any null slots left when fewer
                // projects matched than the total project count. GetProjects skips such nulls.
                return new Collection<IVsHierarchy>(new List<IVsHierarchy>(rgelt));
            }
            
            // 3) if multiply projects are selected
            uint cItems;
            int fSingleHierarchy;
            ErrorHandler.ThrowOnFailure(ppMIS.GetSelectionInfo(out cItems, out fSingleHierarchy));
            __VSGSIFLAGS gsiFlags = fSingleHierarchy > 0 ? 
                    __VSGSIFLAGS.GSI_fOmitHierPtrs : __VSGSIFLAGS.GSI_None;
            VSITEMSELECTION[] vsItemSelections = new VSITEMSELECTION[cItems];

            ErrorHandler.ThrowOnFailure(ppMIS.GetSelectedItems((uint)gsiFlags, cItems, vsItemSelections));

            var hierarchies = new Collection<IVsHierarchy>();
            IVsHierarchy singleHierarchy = null;
            if (ppHierOut != IntPtr.Zero) {
                singleHierarchy = Marshal.GetTypedObjectForIUnknown(ppHierOut, typeof(IVsHierarchy)) as IVsHierarchy;
            }
            // Every non-null hierarchy is added, one per selected item, with no kind filter and no
            // deduplication.
            for (uint i = 0; i < cItems; i++) {
                IVsHierarchy hierarchy = fSingleHierarchy > 0 ? singleHierarchy : vsItemSelections[i].pHier;
                if (hierarchy != null) {
                    hierarchies.Add(hierarchy);
                }
            }              
            return hierarchies;
        }
        
        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <param name="vcFile">The VC file.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Value of the property.</returns>
        public static string GetPropertyValue(VCFile vcFile, string configuration, string propertyName) {
            // configuration is a "Configuration|Platform" key into the file's per-configuration
            // settings, such as the active solution configuration name GetObjectFileNames passes.
            VCFileConfiguration fileConfiguration = vcFile.FileConfigurations.Item(configuration);
            IVCRulePropertyStorage fileConfigurationTool = fileConfiguration.Tool;
            // The value is unevaluated, so macros remain in it; GetObjectFileNames expands them
            // afterwards with VCFileConfiguration.Evaluate.
            return fileConfigurationTool.GetUnevaluatedPropertyValue(propertyName);
        }

        /// <summary>
        /// Sets the property value.
        /// </summary>
        /// <param name="vcConfig">The current VC configuration.</param>
        /// <param name="propertyTool">The property tool.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>True if property was set, otherwise - false.</returns>
        public static bool SetPropertyValue(VCConfiguration vcConfig, string propertyTool, string propertyName, string propertyValue) {
            if (vcConfig == null) {
                throw new ArgumentNullException("vcConfig");
            }
            // propertyTool names the rule whose storage is read and written, such as
            // "ConfigurationGeneral" used in IsIntelActiveConfiguration.
            IVCRulePropertyStorage rulePropertyStorage = vcConfig.Rules.Item(propertyTool);
            string currentValue;
            try {
                // A ProjectException while reading the current value returns false without writing
                // anything.
                currentValue = rulePropertyStorage.GetEvaluatedPropertyValue(propertyName);
            } catch (ProjectException) {
                return false;
            }
            // The write only happens when the values differ ignoring case, so "true" against
            // "TRUE" writes nothing. The method returns true either way.
            if (String.Compare(currentValue, propertyValue, StringComparison.OrdinalIgnoreCase) != 0) {
                rulePropertyStorage.SetPropertyValue(propertyName, propertyValue);
            }
            return true;
        }

        /// <summary>
        /// Determines whether current project uses builders from this Intel package.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>
        /// True if the project uses builders from this Intel package.
        /// </returns>
        public static bool IsIntelActiveConfiguration(EnvDTE.Project project) {
            // Null selects the active configuration; a project that is not a VCProject gives null
            // here and therefore false.
            var vcConfig = GetVCConfiguration(project, null);
            if (vcConfig == null) {
                return false;
            }
            IVCRulePropertyStorage configGeneral = vcConfig.Rules.Item("ConfigurationGeneral");
            // Reads the evaluated PlatformToolset from the ConfigurationGeneral rule, maps the
            // name to a toolset type, and lets Cpp.Toolsets decide whether it is one of this
            // package's toolsets.
            return Cpp.Toolsets.IsIntelToolset(Cpp.Toolsets.GetToolsetTypeByName(configGeneral.GetEvaluatedPropertyValue("PlatformToolset")));
        }
        
        /// <summary>
        /// Finds redistributable of the latest available version of the 
        /// compiler in the solution active configuration
        /// </summary>
        /// <returns>
        /// Path to the redistributable or string.Empty if it's can't be found
        /// </returns>
        public static string GetRedistPath() {
            // Scans loaded C++ and Fortran projects, tracks the highest (major, minor) compiler
            // version seen, and keeps the redistributable path evaluated for the project that set
            // it. The result stays empty when nothing qualifies.
            var dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            var result = string.Empty;
            var major = 0;
            var minor = 0;
            
            // Without an active SolutionConfiguration2 there is no platform to choose a compiler
            // for, so the empty result is returned.
            var solutionConfig = dte.Solution.SolutionBuild.ActiveConfiguration as EnvDTE80.SolutionConfiguration2;
            if (solutionConfig == null) {
                return result;
            }

            // The solution platform, such as "x64", is what GetSelectedCompiler uses to pick the
            // compiler for each C++ project.
            var solutionPlatform = solutionConfig.PlatformName;

            var serviceProvider = Package.GetGlobalService(typeof(SVsSolution));
            
            foreach (var title in DteUtilities.GetProjects(DteUtilities.SolutionHierarchies)) {
                var projectEx = new ProjectEx(title);
                if (!projectEx.IsCppOrFortranProject) {
                    continue;
                }
                // C++ projects are considered only when their active toolset passes
                // IsIntelActiveConfiguration; Fortran projects are always considered.
                if (projectEx.IsCppProject && !DteUtilities.IsIntelActiveConfiguration(title)) {
                    continue;
                }
                // The macro is evaluated in the project's own context by RefProject.Evaluate; the
                // choice depends only on whether the project is C++.
                var redistPropertyName = projectEx.IsCppProject ? "$(ICRedistPaths)" : "$(IFortRedistPaths)";
                
                if (projectEx.IsCppProject) {
                    var toolsetName = Cpp.Toolsets.GetPlatformToolsetPropertyValue(ProjectToIVsHierarchy(title), DteUtilities.GetActiveConfigurationName(title));
                    var compiler = Cpp.CppOptionsHelper.GetSelectedCompiler(solutionPlatform, toolsetName);
                    if (compiler == null) {
                        continue;
                    }

                    // A compiler flagged IsLatest replaces result but leaves major and minor
                    // unchanged, so later projects are still compared against the previously
                    // stored pair.
                    if (compiler.IsLatest) {
                        result = RefProject.Evaluate(projectEx, redistPropertyName);
                    } else if (compiler.MajorVersion > major)
                    {
                        major = compiler.MajorVersion;
                        minor = compiler.MinorVersion;
                        result = RefProject.Evaluate(projectEx, redistPropertyName);
                    } else if (compiler.MajorVersion == major && compiler.MinorVersion > minor)
                    {
                        major = compiler.MajorVersion;
                        minor = compiler.MinorVersion;
                        result = RefProject.Evaluate(projectEx, redistPropertyName);
                    }
                }
                else {
                    // For Fortran projects the version comes from RefProject instead of compiler
                    // selection, but the same strict (major, minor) comparison decides.
                    var refProject = new RefProject(projectEx);
                    if (refProject.MajorCompilerVersion > major) {
                        major = refProject.MajorCompilerVersion;
                        minor = refProject.MinorCompilerVersion;
                        result = RefProject.Evaluate(projectEx, redistPropertyName);
                    } else if (refProject.MajorCompilerVersion == major && refProject.MinorCompilerVersion > minor) {
                        major = refProject.MajorCompilerVersion;
                        minor = refProject.MinorCompilerVersion;
                        result = RefProject.Evaluate(projectEx, redistPropertyName);
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Gets the file names.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>List of file names.</returns>
        [SuppressMessage("Microsoft.Design", 
            "CA1006:DoNotNestGenericTypesInMemberSignatures", 
            Justification = "Byf design.")]
        public static Collection<string> GetFileNames(EnvDTE.Project project) {
            if (project == null) {
                throw new ArgumentNullException("project");
            }

            var result = new Collection<string>();

            // The wrapper decides both the early exit and, below, whether files are read as VCFile
            // or through RefVFFile.
            var projectMgd = new ProjectEx(project);
            if (!projectMgd.IsCppOrFortranProject) { // which can't be opened with VCProject
                return result;
            }

            // Breadth-first walk: each dequeued item enqueues its children, so files in nested
            // folders are reached level by level.
            var queue = new Queue<ProjectItem>();
            foreach (ProjectItem item in project.ProjectItems) {
                queue.Enqueue(item);
            }

            while (queue.Count != 0) {
                var projectItem = queue.Dequeue();

                if (projectItem.ProjectItems != null) {
                    foreach (ProjectItem projectItemChild in projectItem.ProjectItems) {
                        queue.Enqueue(projectItemChild);
                    }
                }
                // Only items of the listed Kind are collected; other items only contribute their
                // children.
                if (projectItem.Kind == "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}") {
                    if (projectMgd.IsCppProject) {
                        // For C++ projects only code and header files are returned. The direct
                        // cast throws when an item's Object is not a VCFile.
                        var vcFile = (Microsoft.VisualStudio.VCProjectEngine.VCFile)projectItem.Object;
                        if (vcFile != null && (vcFile.FileType == eFileType.eFileTypeCppCode 
                            || vcFile.FileType == eFileType.eFileTypeCppHeader)) {
                            result.Add(vcFile.FullPath);
                        }
                    } else {
                        // For Fortran projects every item of that Kind is returned, with its path
                        // resolved through RefVFFile and no file-type filter.
                        var pathName = new RefVFFile(new RefProject(projectMgd), projectItem);
                        result.Add(pathName.FullPath);
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Gets the object file names.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>The object file names.</returns>
        [SuppressMessage("Microsoft.Design", 
            "CA1006:DoNotNestGenericTypesInMemberSignatures", 
            Justification = "By design.")]
        public static Collection<string> GetObjectFileNames(EnvDTE.Project project) {
            var dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            // The active solution configuration's Name is used as the per-file configuration key
            // for every file below.
            string solutionConfiguration = dte.Solution.SolutionBuild.ActiveConfiguration.Name;
            string propertyName = "ObjectFileName";

            if (project == null) {
                throw new ArgumentNullException("project");
            }

            var result = new Collection<string>();
            var queue = new Queue<ProjectItem>();
            foreach (ProjectItem item in project.ProjectItems) {
                queue.Enqueue(item);
            }

            // Same breadth-first walk as GetFileNames, but it has no C++ check, so every item of
            // the listed Kind is cast to VCFile.
            while (queue.Count != 0) {
                var projectItem = queue.Dequeue();

                if (projectItem.ProjectItems != null) {
                    foreach (ProjectItem projectItemChild in projectItem.ProjectItems) {
                        queue.Enqueue(projectItemChild);
                    }
                }
                if (projectItem.Kind == "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}") {
                    var file = (Microsoft.VisualStudio.VCProjectEngine.VCFile)projectItem.Object;
                    // Only C++ code files count; headers have no object file. ObjectFileName is
                    // read unevaluated and then expanded by the same file configuration, so macros
                    // such as $(IntDir) become concrete paths.
                    if (file != null && file.FileType == eFileType.eFileTypeCppCode) {
                        string v = GetPropertyValue(file, solutionConfiguration, propertyName);
                        VCFileConfiguration fileConfiguration = file.FileConfigurations.Item(solutionConfiguration);
                        string objectFileName = fileConfiguration.Evaluate(v);
                        result.Add(objectFileName);
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Depth-first search that returns the first match: each item's subtree is searched before
        /// its next sibling. FileNames is 1-based, and the comparison upper-cases only the item
        /// side, so callers must pass an upper-cased filePath.
        /// </summary>
        static ProjectItem GetFileMatch(ProjectItems items, string filePath) {
            foreach (ProjectItem item in items) {
                if (item.FileNames[1].ToUpperInvariant() == filePath) {
                    return item;
                }
                var subItem = GetFileMatch(item.ProjectItems, filePath);
                if (subItem != null) {
                    return subItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves project item path relative to project file for provided full path.
        /// </summary>
        /// <param name="filePath">Full path to a project item.</param>
        /// <param name="projectName">Optional parameter specifying project. If projectName is not set then
        /// it's attempted to find relative path from projects of opened solution.</param>
        /// <returns>String representing relative path or null if project wasn't found.</returns>
        public static string GetProjectFileRelativePath(string filePath, string projectName = null) {
            // A named project is searched first. GetProjectByName throws for an unknown name
            // rather than returning null, so a bad name fails instead of falling back.
            if (!string.IsNullOrWhiteSpace(projectName)) {
                var project = GetProjectByName(projectName);
                if (project != null) {
                    var projectItem = GetFileMatch(project.ProjectItems, filePath.ToUpperInvariant());
                    if (projectItem != null) {
                        return projectItem.RelativePath();
                    }
                }
            }
            // Falls back to every loaded C++ or Fortran project from SolutionHierarchies and
            // returns the relative path from the first project containing the file.
            var solution = Package.GetGlobalService(typeof(SVsSolution));
            var projects = GetProjects(SolutionHierarchies);
            if (projects == null) {
                return null;
            }
            foreach (Project proj in projects) {
                var projectItem = GetFileMatch(proj.ProjectItems, filePath.ToUpperInvariant());
                if (projectItem != null) {
                    return projectItem.RelativePath();
                }
            }
            return null;
        }
        
        /// <summary>
        /// Retrieves project item path relative to the project file.
        /// </summary>
        /// <param name="relativePath">The relative path.</param>
        /// <param name="projectName">The project name.</param>
        /// <returns>
        /// String representing the full path.
        /// </returns>
        public static string GetFullFilePath(string relativePath, string projectName) {
            // A missing project name or project gives String.Empty. A file that is not found in an
            // existing project throws ArgumentException instead.
            if (string.IsNullOrEmpty(projectName)) {
                return String.Empty;
            }

            var project = DteUtilities.GetProjectByName(projectName);
            if (project == null) {
                return String.Empty;
            }
            
            var item = DteUtilities.FindFileByRelativePath(relativePath, project.ProjectItems);
            if (item == null) {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    @"Path ""{0}"" is not relevant to the project ""{1}""", relativePath, projectName));
            }

            // FileNames is 1-based, so index 1 is the item's first full path.
            return item.FileNames[1];
        }
        
        /// <summary>
        /// Finds the file by relative path.
        /// </summary>
        /// <param name="relativePath">The relative path.</param>
        /// <param name="items">The items.</param>
        /// <returns>Instance of ProjectItem.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static ProjectItem FindFileByRelativePath(string relativePath, ProjectItems items) {
            // Depth-first search. Only items of the two listed Kinds are compared, using
            // Utilities.ComparePaths on their relative paths, but every item's children are
            // searched.
            if (items == null) {
                throw new ArgumentNullException("items");
            }
            ProjectItem matchingItem = null;
            foreach (ProjectItem item in items) {
                if (item.Kind == "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}" || item.Kind == "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}") {
                    if (Utilities.ComparePaths(item.RelativePath(), relativePath)) {
                        return item;
                    }
                }

                // matchingItem is overwritten on each iteration, and the loop stops as soon as a
                // nested search finds something, so the first match in document order is returned.
                matchingItem = item.ProjectItems != null ? FindFileByRelativePath(relativePath, item.ProjectItems) : null;
                if (matchingItem != null) {
                    break;
                }
            }

            return matchingItem;
        }

        /// <summary>
        /// Returns the DTE project that contains the source code element found in the specified file name.
        /// </summary>
        /// <param name="filePath">The project item file path.</param>
        /// <returns>Instance of Project.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static Project GetProjectByFilePath(string filePath) {
            var globalService = Package.GetGlobalService(typeof(SVsSolution));
            // Only C++ and Fortran projects from SolutionHierarchies are searched. filePath is
            // upper-cased for GetFileMatch, and the first project containing it is returned.
            var projects = GetProjects(SolutionHierarchies);
            if (projects == null) {
                return null;
            }
            if (filePath == null) {
                throw new ArgumentNullException("filePath");
            }
            foreach (Project proj in projects) {
                var projectItem = GetFileMatch(proj.ProjectItems, filePath.ToUpperInvariant());
                if (projectItem != null) {
                    return proj;
                }
            }
            return null;
        }
    }
}

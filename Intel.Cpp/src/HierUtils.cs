/*
 * Switches the compiler toolset of Visual C++ projects in Visual Studio and decides, from the
 * current selection, what a conversion command applies to. GetItemInfo and
 * GetFileConversionMenuItemInfo inspect the selection. SetFilesToUseIntelCompiler and
 * SetFilesToUseMSVCCompiler carry out a conversion by chaining helpers in a fixed order: set
 * PlatformToolset, map item ids to VCFile objects, write UseMSVC per configuration and per file,
 * align PrecompiledHeader use, and print a summary to an output pane. The helpers share a
 * dictionary keyed by full configuration names such as "Debug|x64" as the record of which
 * configurations to touch. A read from rule storage that throws ProjectException is recovered by
 * ReloadFileRules followed by a fresh fetch of the tool's storage. Many members call DTE or VC
 * project automation and either assert or switch to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VCProjectEngine;
using Microsoft.VisualStudio.Threading;

using Intel.Misc.Utilities;
using Intel.Misc.Utilities.Cpp;

using ProjectException = Microsoft.VisualStudio.ProjectSystem.ProjectException;

namespace Intel.Cpp
{
    /// <summary>
    /// Stateless static helpers with no fields, so all state travels through parameters, ref
    /// collections and the project model itself.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Utils")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Hier")]
    internal static class HierUtils
    {
        /// <summary>
        /// Builds an ItemInfo for the current Solution Explorer selection or active document. Each
        /// early return hands back the object with only the fields filled so far, so callers must
        /// treat unset fields as defaults. checkFileNode false forces a project-level answer, and
        /// collectCLProps controls whether any compiler settings are read.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "dte")]
        internal static ItemInfo GetItemInfo( DTE2 dte, bool checkFileNode, bool collectCLProps )
        {
            // The DTE and hierarchy calls below are COM calls bound to the main thread; this
            // throws when called from any other thread.
            ThreadHelper.ThrowIfNotOnUIThread("GetItemInfo");
            if(null == dte)
                throw new ArgumentNullException("dte");

            // Created up front so every early exit can return it; a field is set only after the
            // checks guarding it have passed.
            ItemInfo theItemInfo = new ItemInfo();

            uint currSelectionItemid;
            // Yields the selected hierarchy and item id; the id is compared with VSITEMID_ROOT
            // later to tell the project node from a file node.
            IVsHierarchy currHier = DteUtilities.GetSelectedHierarchy(out currSelectionItemid);

            if(null == currHier)
                return theItemInfo;

            // should be Intel project
            Project project = DteUtilities.IVsHierarchyToProject(currHier);

            if(null == project)
                return theItemInfo;

            // The configuration returned here supplies Name, which becomes the key for per-file
            // configurations further down.
            VCConfiguration vcconfig = DteUtilities.GetVCConfiguration(project, null);

            if(null == vcconfig)
                return theItemInfo;

            // AppOrLib is the only field set before the application/library gate, so a caller can
            // see from it why the rest stayed empty.
            theItemInfo.AppOrLib = DteUtilities.IsApplicationOrLibrary(vcconfig);

            if(!theItemInfo.AppOrLib)
                return theItemInfo;

            theItemInfo.ProjectName = project.Name;
            // The full name has the form configuration|platform, for example "Release|x64"; the
            // platform is taken from it, and it is the key used for file configurations below.
            String fullCfgName      = vcconfig.Name;

            theItemInfo.ActivePlatform = Utilities.GetPlatformName(fullCfgName);

            // Read from the hierarchy for the same full name; ToolsetType is set before any
            // IsIntelToolset test below.
            string platformToolset = Toolsets.GetPlatformToolsetPropertyValue(currHier, fullCfgName);

            theItemInfo.ToolsetType = Toolsets.GetToolsetTypeByName(platformToolset);

            Document doc = dte.ActiveDocument;

            // Project-level result when file checks are off, or when the root is selected and the
            // focused window is not the active document's window, which includes having no
            // document open.
            if(!checkFileNode || ((VSConstants.VSITEMID_ROOT == currSelectionItemid) && (null == doc || dte.ActiveWindow != doc.ActiveWindow)))
            {
                theItemInfo.NodeType = ENodeType.Project;

                if(theItemInfo.IsIntelToolset && collectCLProps)
                {
                    string   opt    = GetCompilerConfigurationPropertyValue(vcconfig, "Optimization");
                    // Any value other than Disabled or MinSpace counts as optimized, including
                    // null when the compiler tool or its storage is missing. Example: "MaxSpeed"
                    // gives true, "MinSpace" gives false.
                    bool     optimizationOn = opt != "Disabled" && opt != "MinSpace";

                    theItemInfo.OptimizationOn = optimizationOn;
                }

                return theItemInfo;
            }

            // Root selected while the active document's window has focus: NodeType stays at its
            // default and nothing more is read.
            if((VSConstants.VSITEMID_ROOT == currSelectionItemid) && null != doc && dte.ActiveWindow == doc.ActiveWindow)
                return theItemInfo;     // docview

            VCFile vcfile = GetVCFile(currHier, currSelectionItemid);

            // Only C++ code files go further; headers, resources and other items stop here with
            // only project-level fields set.
            if(null == vcfile || vcfile.FileType != eFileType.eFileTypeCppCode)     // use .FileType instead of IsCPPSource
                return theItemInfo;

            theItemInfo.FileName     = vcfile.Name;             // CPPFILE1.CPP
            theItemInfo.RelativePath = vcfile.UnexpandedRelativePath;       // mip1\cppfile1.cpp

            // FileName and RelativePath are already filled, so a non-matching toolset still
            // reports which file was selected.
            if(!theItemInfo.IsIntelToolset)
                return theItemInfo;

            // Both root cases have already returned, so this is a non-root C++ file; InActiveDoc
            // means an editor window has focus at the time.
            theItemInfo.NodeType = (null != doc && dte.ActiveWindow == doc.ActiveWindow) ? ENodeType.InActiveDoc : ENodeType.File;

            if(collectCLProps)
            {
                // Each read goes through the file configuration for fullCfgName, so per-file
                // overrides of project defaults are seen.
                string ipo = GetCompilerFilePropertyValue(vcfile, fullCfgName, "InterproceduralOptimization");

                // Only the exact string MultiFile enables per-file IPO; any other value, null
                // included, leaves it false.
                theItemInfo.UseFileIpo = ipo == "MultiFile";

                string   opt    = GetCompilerFilePropertyValue(vcfile, fullCfgName, "Optimization");
                bool     optimizationOn = opt != "Disabled" && opt != "MinSpace";

                theItemInfo.OptimizationOn = optimizationOn;

                string   msvc  = GetCompilerFilePropertyValue(vcfile, fullCfgName, "UseMSVC");
                // Ordinal comparison: only lowercase "true" counts, so null or "True" yields
                // false.
                bool     useMSVC = msvc == "true";

                theItemInfo.UseMSVC = useMSVC;


                string   pch  = GetCompilerFilePropertyValue(vcfile, fullCfgName, "PrecompiledHeader");
                // Only "Use" counts; a file that creates the precompiled header ("Create") reports
                // false.
                bool     usesPch = pch == "Use";
                theItemInfo.UsePrecompiledHeader = usesPch;
            }

            return theItemInfo;
        }

        /// <summary>
        /// Reads a compiler option from the project-level VCCLCompilerTool of vcconfig as
        /// unevaluated text, unlike SetProperty, which compares evaluated values. Returns null when
        /// the tool collection, the tool or its rule storage is missing; vcconfig itself must not
        /// be null.
        /// </summary>
        private static string GetCompilerConfigurationPropertyValue(VCConfiguration/*!*/ vcconfig, string propertyName)
        {
            IVCCollection vccollection  = (IVCCollection) vcconfig.Tools;

            if(null != vccollection)
            {
                VCCLCompilerTool vcCLtool    = (VCCLCompilerTool) vccollection.Item("VCCLCompilerTool");

                if(null != vcCLtool)
                {
                     IVCRulePropertyStorage storage = vcCLtool as IVCRulePropertyStorage;
                     if(null != storage)
                     {
                         return storage.GetUnevaluatedPropertyValue(propertyName);
                     }
                }
            }

            return null;
        }


        /// <summary>
        /// Same lookup at file level: the file configuration keyed by fullCfgName, then its
        /// compiler tool, then the tool's rule storage. Returns null when any link in that chain is
        /// missing.
        /// </summary>
        private static string GetCompilerFilePropertyValue(VCFile/*!*/ vcFile, string/*!*/ fullCfgName, string propertyName)
        {
            IVCCollection vccollection = (IVCCollection)vcFile.FileConfigurations;

            if (null != vccollection)
            {
                VCFileConfiguration vcfileconfig = (VCFileConfiguration)vccollection.Item(fullCfgName);

                if (null != vcfileconfig)
                {
                    VCCLCompilerTool vc = (VCCLCompilerTool)vcfileconfig.Tool;

                    if (null != vc)
                    {
                        IVCRulePropertyStorage storage = vc as IVCRulePropertyStorage;

                        if (null != storage)
                        {
                            // On ProjectException the file's rules are reloaded through
                            // ReloadFileRules and this call ends with null.
                            try
                            {
                                return storage.GetUnevaluatedPropertyValue(propertyName);
                            }
                            catch (ProjectException)
                            {
                                ReloadFileRules(vcFile, fullCfgName);
                                storage = vcfileconfig.Tool as IVCRulePropertyStorage;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sets or clears PlatformToolset for each selected project and reports each platform in
        /// the output pane. A null propValue removes the property from every configuration|platform
        /// condition in the project file; otherwise each configuration on a supported platform
        /// receives propValue. E_FAIL comes back on an empty selection or at the first project that
        /// cannot be resolved, leaving earlier projects changed; S_OK follows the closing Done
        /// line.
        /// </summary>
        internal static int SetPlatformToolsetProperty(string propValue, bool convertToIntel)
        {
            ThreadHelper.ThrowIfNotOnUIThread("SetPlatformToolsetProperty");

            //collect hiers of selected nodes
            Collection<IVsHierarchy> selectedHiers = DteUtilities.SelectedHierarchies;
            if(null == selectedHiers || 0 == selectedHiers.Count)
                return VSConstants.E_FAIL;

            string msgText;
            // The pane is fetched once, with the create flag set, and reused for all projects.
            OutputWindowPane owp = DteUtilities.GetOutputWindowPane(Resources.Resources.OutputWindowPaneTitle, true);

            foreach(IVsHierarchy selectedHier in selectedHiers)
            {
                Project project = DteUtilities.IVsHierarchyToProject(selectedHier);
                if(null == project)
                    return VSConstants.E_FAIL;

                if(null == propValue)
                {
                    var buildPropertyStorage = selectedHier as IVsBuildPropertyStorage;
                    if(null == buildPropertyStorage)
                        return VSConstants.E_FAIL;

                    // A failure to remove any conditioned property becomes an exception rather
                    // than an HRESULT return.
                    ErrorHandler.ThrowOnFailure(InheritPlatformToolsetProperty(project, buildPropertyStorage));

                    msgText = string.Format(CultureInfo.CurrentCulture, Resources.Resources.Gap_Project, ((VCProject)project.Object).Name);
                    owp.OutputString(msgText + Environment.NewLine);
                    // Processing pending window messages lets the output pane repaint between
                    // lines while the loop runs.
                    System.Windows.Forms.Application.DoEvents();

                    // The reset path reports every platform of the configuration manager with the
                    // PlatformUpdateToMSSuccessful text, with no supported-platform check.
                    foreach(String pn in (Array)project.ConfigurationManager.PlatformNames)
                    {
                        msgText = string.Format(CultureInfo.CurrentCulture, Resources.Resources.PlatformUpdateToMSSuccessful, pn);
                        owp.OutputString(string.Concat("\t", msgText, Environment.NewLine));
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                else
                {
                    VCProject vcPrj = project.Object as VCProject;
                    if(null == vcPrj)
                        return VSConstants.E_FAIL;

                    // Per-project lists used only so that each platform is printed once; they
                    // start empty for each project.
                    Collection<string> projectSupportedPlatforms    = new Collection<string>();
                    Collection<string> prjectUnsupportedPlatforms   = new Collection<string>();

                    msgText = string.Format(CultureInfo.CurrentCulture, Resources.Resources.Gap_Project, vcPrj.Name);
                    owp.OutputString(msgText + Environment.NewLine);
                    System.Windows.Forms.Application.DoEvents();

                    IVCCollection cfgCollection = (IVCCollection) vcPrj.Configurations;

                    foreach(VCConfiguration vcConfig in cfgCollection)
                    {
                        // Configurations on platforms that Toolsets rejects are skipped with no
                        // line in the pane.
                        if(!Toolsets.IsUnsupportedPlatform(vcConfig.Platform.Name))
                        {
                            try
                            {
                                // A first InvalidOperationException triggers one identical retry;
                                // if the retry throws as well, the outer catch records the
                                // platform as failed.
                                try
                                {
                                    Toolsets.SetPlatformToolsetProperty(vcConfig, propValue);
                                }
                                catch(InvalidOperationException)
                                {
                                    Toolsets.SetPlatformToolsetProperty(vcConfig, propValue);
                                }

                                // The property is written for every configuration, but the message
                                // appears once per platform. Example: Debug|x64 prints the x64
                                // line; Release|x64 is then set and skipped here.
                                if(projectSupportedPlatforms.Contains(vcConfig.Platform.Name))
                                    continue;

                                projectSupportedPlatforms.Add(vcConfig.Platform.Name);

                                if(convertToIntel)
                                    msgText = string.Format(CultureInfo.CurrentCulture, Resources.Resources.PlatformUpdateToIntelSuccessful, vcConfig.Platform.Name);
                                else
                                    msgText = string.Format(CultureInfo.CurrentCulture, Resources.Resources.PlatformUpdateToMSSuccessful, vcConfig.Platform.Name);

                                owp.OutputString(string.Concat("\t", msgText, Environment.NewLine));
                                System.Windows.Forms.Application.DoEvents();
                            }
                            catch(InvalidOperationException)
                            {
                                // Failures are likewise reported once per platform; a platform can
                                // appear in both lists when one of its configurations succeeds and
                                // another fails.
                                if(prjectUnsupportedPlatforms.Contains(vcConfig.Platform.Name))
                                    continue;

                                prjectUnsupportedPlatforms.Add(vcConfig.Platform.Name);

                                msgText = string.Format(CultureInfo.CurrentCulture, Resources.Resources.PlatformUpdateFailed, vcConfig.Platform.Name);
                                owp.OutputString(string.Concat("\t", msgText, Environment.NewLine));
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                    } // for all configs
                } // propValue != null
            } // for all selected projects

            
            // The closing line is written without a trailing newline.
            msgText = string.Concat("========== ", Resources.Resources.Done, " ==========");
            owp.OutputString(msgText);

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Removes PlatformToolset for every pairing of configuration row name and platform name.
        /// Example: rows Debug and Release with platforms Win32 and x64 give four conditions,
        /// "Debug|Win32" through "Release|x64". The first removal that does not return S_OK ends
        /// the loop with E_FAIL; with no rows or no platforms nothing is removed and S_OK is
        /// returned.
        /// </summary>
        private static int InheritPlatformToolsetProperty(Project project, IVsBuildPropertyStorage buildPropertyStorage)
        {
            ThreadHelper.ThrowIfNotOnUIThread("InheritPlatformToolsetProperty");

            int returnValue = VSConstants.S_OK;

            foreach(String configName in (Array)project.ConfigurationManager.ConfigurationRowNames)
            {
                foreach(String platformName in (Array)project.ConfigurationManager.PlatformNames)
                {
                    String conditionString = configName + "|" + platformName;
                    // PST_PROJECT_FILE targets the project file rather than the user file.
                    returnValue = buildPropertyStorage.RemoveProperty("PlatformToolset", conditionString, (uint)_PersistStorageType.PST_PROJECT_FILE);
                    if(VSConstants.S_OK != returnValue)
                        return VSConstants.E_FAIL;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Builds the active configuration of the single selected project with one property set to
        /// propertyValue for that build, reporting completion through callback. Anything other than
        /// exactly one selected project gives E_FAIL; a COMException from the build request gives
        /// E_ABORT.
        /// </summary>
        internal static int BuildWithProperty(bldActionTypes actionType, string propertyName, string propertyValue, IVCBuildCompleteCallback callback)
        {
            ThreadHelper.ThrowIfNotOnUIThread("BuildWithProperty");

            //collect hiers of selected nodes
            bool isMultiStartupProject = false;
            IList<ProjectEx> projectList = DteUtilities.GetSelectedProjects(true, out isMultiStartupProject);
            if((null == projectList) || (1 != projectList.Count))
                return VSConstants.E_FAIL;

            // The count check guarantees one entry, but that entry can still be null and then
            // fails the same way.
            ProjectEx project = projectList[0];
            if(null == project)
                return VSConstants.E_FAIL;

            Configuration currConfig = project.Project.ConfigurationManager.ActiveConfiguration;
            VCProject vcProject = project.Project.Object as VCProject;
            // VC configurations are keyed as ConfigurationName|PlatformName, so an active DTE
            // configuration of Debug on x64 maps to "Debug|x64".
            VCConfiguration vcConfig = (((IVCCollection)vcProject.Configurations).Item(currConfig.ConfigurationName + "|" + currConfig.PlatformName)) as VCConfiguration;
            try
            {
                vcConfig.BuildWithProperty(actionType, propertyName, propertyValue, callback);
            }
            catch(System.Runtime.InteropServices.COMException)
            {
                return VSConstants.E_ABORT;
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Decides which of the given item ids qualify for a file conversion, judged in the active
        /// configuration only. With fillListOfItems false it only answers whether one item
        /// qualifies and stops at the first; with it true it appends qualifying ids to outItems and
        /// also fills activePlatformName and availablePlatforms. convertTo chooses the rule applied
        /// to each C++ code file.
        /// </summary>
        private static bool CheckRulesForFileConversionMenuItem(IVsHierarchy hierarchy, Collection<uint> inItemIds, ref Collection<uint> outItems, ref string activePlatformName,
                                                                ref Collection<string> availablePlatforms, bool fillListOfItems, int convertTo)
        {
            ThreadHelper.ThrowIfNotOnUIThread("CheckRulesForFileConversionMenuItem");
            
            if(null == hierarchy)
                return false;

            Project project = DteUtilities.IVsHierarchyToProject(hierarchy);
            if(null == project)
                return false;

            ConfigurationManager cfgManager = project.ConfigurationManager;
            Configuration currConfig = cfgManager.ActiveConfiguration;
            string fullConfigurationName = string.Concat(currConfig.ConfigurationName, '|', currConfig.PlatformName);
            VCConfiguration vcConfig = DteUtilities.GetVCConfiguration(project, fullConfigurationName);
            if(null == vcConfig)
                return false;

            if(!DteUtilities.IsApplicationOrLibrary(vcConfig))
                return false;

            Toolsets.EToolsetType currToolsetType = Toolsets.GetToolsetTypeByName(Toolsets.GetPlatformToolsetPropertyValue(hierarchy, fullConfigurationName));

            // The platform outputs are filled only in list mode, and availablePlatforms is
            // appended to rather than cleared.
            if(fillListOfItems)
            {
                activePlatformName = currConfig.PlatformName;

                foreach(String pn in (Array)cfgManager.PlatformNames)
                    availablePlatforms.Add(pn);
            }

            bool foundFilesToConvert = false;

            // loop for project files
            System.Diagnostics.Debug.Assert(inItemIds.Count > 0);
            // Only items whose extension object is a ProjectItem wrapping a C++ code VCFile are
            // examined; anything else is passed over.
            foreach(uint pitemid in inItemIds)
            {
                bool usesIntelCompiler = false;
                
                object selectedObject;
                // ExtObject is the item's automation object; a failure to read it throws rather
                // than skipping the item.
                ErrorHandler.ThrowOnFailure(hierarchy.GetProperty(pitemid, (int) __VSHPROPID.VSHPROPID_ExtObject, out selectedObject));
                ProjectItem selectedItem = selectedObject as ProjectItem;
                if(null != selectedItem)
                {
                    VCFile vcFile = selectedItem.Object as VCFile;
                    if(null != vcFile && eFileType.eFileTypeCppCode == vcFile.FileType)
                    {
                        // UseMSVC is read only under a toolset that IsIntelToolset accepts; under
                        // any other toolset usesIntelCompiler stays false for every file.
                        if(Toolsets.IsIntelToolset(currToolsetType))
                        {
                            IVCCollection fileConfigs  = (IVCCollection) vcFile.FileConfigurations;
                            VCFileConfiguration fileConfig = (VCFileConfiguration) fileConfigs.Item(fullConfigurationName);
                            // A file with no configuration under the active name is skipped
                            // instead of failing the whole check.
                            if(null == fileConfig)
                                continue;

                            IVCRulePropertyStorage storage = fileConfig.Tool as IVCRulePropertyStorage;
                            string useMsvcStr="";
                            try
                            {
                                useMsvcStr = storage.GetUnevaluatedPropertyValue("UseMSVC");
                            }
                            catch(ProjectException)
                            {
                                ReloadFileRules(vcFile, fullConfigurationName);
                                storage = fileConfig.Tool as IVCRulePropertyStorage;
                                useMsvcStr = storage.GetUnevaluatedPropertyValue("UseMSVC");
                            }
                            // UseMSVC == false: the file is compiled with the Intel compiler
                            if(String.Equals(useMsvcStr, "false", StringComparison.OrdinalIgnoreCase))
                                usesIntelCompiler = true;
                        }

                        // For these two convertTo values a file already at UseMSVC "false" is no
                        // candidate; in list mode every other file is collected, otherwise the
                        // first one ends the scan with true.
                        if(11 == convertTo || 40971 == convertTo)
                        {
                            if(usesIntelCompiler)
                                continue;

                            if(fillListOfItems)
                            {
                                outItems.Add(pitemid);
                                continue;
                            }

                            return true;
                        }

                        // For other convertTo values, candidates are files at UseMSVC "false", or
                        // every C++ file when the project's toolset type equals the enum default;
                        // only 12 and 40972 turn a candidate into an immediate true.
                        if(usesIntelCompiler || default(Toolsets.EToolsetType) == currToolsetType)
                        {
                            if(fillListOfItems)
                                outItems.Add(pitemid);
                            else if(12 == convertTo || 40972 == convertTo)
                                return true;
                        }
                    }
                }
            }

            // Reaching the end yields false in both modes, so in list mode the outcome is carried
            // by outItems.
            return foundFilesToConvert;
        }

        /// <summary>
        /// Returns the automation ProjectItem behind an item id, or null when the hierarchy's root
        /// type GUID is not the VC project GUID or the item has no extension object. A non-null
        /// extension object is cast directly, so an object of another type throws
        /// InvalidCastException.
        /// </summary>
        private static ProjectItem GetProjectItem(IVsHierarchy hierarchy, uint pitemid)
        {
            ThreadHelper.ThrowIfNotOnUIThread("GetProjectItem");
            
            Guid projectGuid = new Guid();
            ErrorHandler.ThrowOnFailure(hierarchy.GetGuidProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_TypeGuid, out projectGuid));
            if(!projectGuid.Equals(VSConstants.UICONTEXT.VCProject_guid))
                    return null;

            // check common (for project and item) name
            object selectedObject;
            ErrorHandler.ThrowOnFailure(hierarchy.GetProperty(pitemid, (int) __VSHPROPID.VSHPROPID_ExtObject, out selectedObject));
            if(null == selectedObject)
                return null;

            return ((ProjectItem) selectedObject);
        }

        /// <summary>
        /// Resolves the item through GetProjectItem and reads its VCFile on the main thread through
        /// JoinableTaskFactory; GetProjectItem already requires the UI thread, so callers must be
        /// on it. Null when the item is outside a VC project or its object is not a VCFile.
        /// </summary>
        private static VCFile GetVCFile(IVsHierarchy hierarchy, uint pitemid)
        {
            ProjectItem prjItem = GetProjectItem(hierarchy, pitemid);
            if(prjItem != null)
            {
                return ThreadHelper.JoinableTaskFactory.Run(async delegate
                {
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                    return prjItem.Object as VCFile;
                });
            }

            return null;
        }

        /// <summary>
        /// Reads the current shell selection and hands its item ids to
        /// CheckRulesForFileConversionMenuItem; the out hierarchy is assigned on every return path.
        /// Returns false when nothing is selected, when the single item is the root or the
        /// selection id, or when the multi-selection cannot be read.
        /// </summary>
        internal static bool GetFileConversionMenuItemInfo(out IVsHierarchy hierarchy, ref Collection<uint> itemsToConvert, ref string activePlatformName,
                                                           ref Collection<string> availablePlatforms, bool fillItemsMap, int convertTo)
        {
            ThreadHelper.ThrowIfNotOnUIThread("GetFileConversionMenuItemInfo");
            
            uint currentItemid;
            IntPtr selectionContainerPtr;
            IVsMultiItemSelect multiItemSelect;
            IntPtr hierarchyPtr;

            int hr = DteUtilities.MonitorSelection.GetCurrentSelection(out hierarchyPtr, out currentItemid, out multiItemSelect, out selectionContainerPtr);
            if(ErrorHandler.Failed(hr) || (IntPtr.Zero == hierarchyPtr))
            {
                hierarchy = null;
                return false;
            }

            // Wraps the native IUnknown pointer as a managed IVsHierarchy; a null result means the
            // selection is not a hierarchy.
            hierarchy = Marshal.GetTypedObjectForIUnknown(hierarchyPtr, typeof (IVsHierarchy)) as IVsHierarchy;
            if(null == hierarchy)
                return false;

            // single item or some items selection
            if(null == multiItemSelect)
            {
                // A lone root or VSITEMID_SELECTION id is not a file, so no conversion applies.
                if((uint) VSConstants.VSITEMID.Root == currentItemid || (uint) VSConstants.VSITEMID.Selection == currentItemid)
                    return false;

                Collection<uint> inItems = new Collection<uint>();
                inItems.Add(currentItemid);

                return CheckRulesForFileConversionMenuItem(hierarchy, inItems, ref itemsToConvert, ref activePlatformName, ref availablePlatforms, fillItemsMap, convertTo);
            }

            // multiselection
            uint itemCount;
            int selectedItemsCount;

            hr = multiItemSelect.GetSelectionInfo(out itemCount, out selectedItemsCount);
            // itemCount sizes the array below; a zero count or zero selected items ends the query
            // with false.
            if(ErrorHandler.Failed(hr) || (itemCount <= 0) || (selectedItemsCount == 0))
                return false;

            VSITEMSELECTION[] vsItemSelection = new VSITEMSELECTION[itemCount];
            // GSI_fOmitHierPtrs asks for item ids only; every id is then checked against the
            // single hierarchy obtained above.
            __VSGSIFLAGS flags = __VSGSIFLAGS.GSI_fOmitHierPtrs;

            hr = multiItemSelect.GetSelectedItems((uint) flags, itemCount, vsItemSelection);
            if(ErrorHandler.Failed(hr))
                return false;

            Collection<uint> selectedItems = new Collection<uint>();
            // Copies the ids in selection order; the array length equals itemCount from
            // GetSelectionInfo.
            for(uint i = 0; i < itemCount; i++)
                selectedItems.Add(vsItemSelection[i].itemid);

            return CheckRulesForFileConversionMenuItem(hierarchy, selectedItems, ref itemsToConvert, ref activePlatformName, ref availablePlatforms, fillItemsMap, convertTo);
        }
        
        /// <summary>
        /// Synchronous wrapper that blocks on DisplayConversionSummaryAsync through
        /// JoinableTaskFactory.Run, which lets the async method switch to the main thread without
        /// deadlocking a caller already on it.
        /// </summary>
        private static void DisplayConversionSummary(string projectName, Collection<string> projectSupportedPlatforms, Collection<string> projectUnsupportedPlatforms, bool convertToIntel)
        {
            ThreadHelper.JoinableTaskFactory.Run(async delegate
            {
                await DisplayConversionSummaryAsync(projectName, projectSupportedPlatforms, projectUnsupportedPlatforms, convertToIntel);
            });
        }

        /// <summary>
        /// Writes a per-project summary: a header line, one tab-indented success line per supported
        /// platform, then one failure line per unsupported platform. The pane lookup and the header
        /// format happen before the switch to the main thread, and every OutputString call after
        /// it. A null pane ends the method with no output.
        /// </summary>
        async private static System.Threading.Tasks.Task DisplayConversionSummaryAsync(string projectName, Collection<string> projectSupportedPlatforms, Collection<string> projectUnsupportedPlatforms, bool convertToIntel)
        {
            
            OutputWindowPane owp = DteUtilities.GetOutputWindowPane(Resources.Resources.OutputWindowPaneTitle, true);
            if(null == owp)
                return;

            string msgText;

            msgText = string.Format(CultureInfo.CurrentCulture, Resources.Resources.Files_From_Project, projectName);

            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            owp.OutputString(msgText + Environment.NewLine);

            foreach(string platformName in projectSupportedPlatforms)
            {
                // convertToIntel only chooses between two success texts; failure lines use the
                // same text for both directions.
                if(convertToIntel)
                    msgText = string.Format(CultureInfo.CurrentCulture, Resources.Resources.PlatformUpdateToIntelSuccessful, platformName);
                else
                    msgText = string.Format(CultureInfo.CurrentCulture, Resources.Resources.PlatformUpdateToMSSuccessful, platformName);

                owp.OutputString(string.Concat("\t", msgText, Environment.NewLine));
            }

            foreach(string platformName in projectUnsupportedPlatforms)
            {
                msgText = string.Format(CultureInfo.CurrentCulture, Resources.Resources.PlatformUpdateFailed, platformName);
                owp.OutputString(string.Concat("\t", msgText, Environment.NewLine));
            }
        }

        /// <summary>
        /// Sets PlatformToolset on one hierarchy's configurations and returns a map from full
        /// configuration name to whether Toolsets.SetPlatformToolsetProperty reported a change.
        /// With activeConfigurationOnly, only the active configuration is set, without the
        /// IsUnsupportedPlatform check; an InvalidOperationException propagates and the platform
        /// lists stay untouched. Otherwise each supported-platform configuration is set in turn,
        /// platforms enter projectSupportedPlatforms or projectUnsupportedPlatforms once each, and
        /// a failed configuration gets no map entry.
        /// </summary>
        internal static Dictionary<string, bool> SetPlatformToolsetProperty( IVsHierarchy hierarchy, bool activeConfigurationOnly, string propertyValue,
                                                                             ref Collection<string> projectSupportedPlatforms,
                                                                             ref Collection<string> projectUnsupportedPlatforms)
        {
            ThreadHelper.ThrowIfNotOnUIThread("SetPlatformToolsetProperty");
            Project project = DteUtilities.IVsHierarchyToProject(hierarchy);
            if(null == project)
                throw new InvalidOperationException("Can't set Platform Toolset property.");

            VCProject vcPrj = project.Object as VCProject;
            if(null == vcPrj)
                throw new InvalidOperationException("Can't set Platform Toolset property.");

            IVCCollection cfgCollection = (IVCCollection)vcPrj.Configurations;

            Dictionary<string, bool> toolsetChanged = new Dictionary<string, bool>();

            if (activeConfigurationOnly)
            {
                Configuration currConfig = project.ConfigurationManager.ActiveConfiguration;
                string fullConfigurationName = string.Concat(currConfig.ConfigurationName, '|', currConfig.PlatformName);
                // The key takes the form "Debug|Win32", built from the active DTE configuration.
                VCConfiguration vcConfig = (VCConfiguration)cfgCollection.Item(fullConfigurationName);

                bool result = Toolsets.SetPlatformToolsetProperty(vcConfig, propertyValue);
                toolsetChanged.Add(fullConfigurationName, result);

                return toolsetChanged;
            }
            else
            {
                // Configurations on unsupported platforms get neither a map entry nor a list
                // entry.
                foreach (VCConfiguration vcConfig in cfgCollection)
                {
                    if(!Toolsets.IsUnsupportedPlatform(vcConfig.Platform.Name))
                    {
                        bool toolsetWasChanged = false;
                        try
                        {
                            toolsetWasChanged = Toolsets.SetPlatformToolsetProperty(vcConfig, propertyValue);

                            if(!projectSupportedPlatforms.Contains(vcConfig.Platform.Name))
                                projectSupportedPlatforms.Add(vcConfig.Platform.Name);
                        }
                        catch(InvalidOperationException)
                        {
                            if(!projectUnsupportedPlatforms.Contains(vcConfig.Platform.Name))
                                projectUnsupportedPlatforms.Add(vcConfig.Platform.Name);

                            continue;
                        }

                        // Added only after a successful set; false means the call succeeded but
                        // reported no change. SetUseMSVCPropertyToYes skips such entries, while
                        // SetUseMSVCProperty and UpdatePCHInformation still visit them.
                        toolsetChanged.Add(vcConfig.Name, toolsetWasChanged);
                    }
                } // for all configs
            }

            return toolsetChanged;
        }

        /// <summary>
        /// Toggles ConfigurationType away from its current value and back, leaving it as it was.
        /// Example: "DynamicLibrary" goes to "StaticLibrary" and back to "DynamicLibrary"; any
        /// other value, such as "StaticLibrary", goes through "Application". The rule storage is
        /// fetched again before the value is restored.
        /// </summary>
        internal static void ReloadConfigurationRules(VCConfiguration vcConfig)
        {
            if(null == vcConfig)
                throw new ArgumentNullException("vcConfig");
            IVCRulePropertyStorage prpStorage = vcConfig.Rules.Item("ConfigurationGeneral") as IVCRulePropertyStorage;
            string configurationType = prpStorage.GetUnevaluatedPropertyValue("ConfigurationType");
            if(configurationType == "Application" || configurationType == "DynamicLibrary")
                prpStorage.SetPropertyValue("ConfigurationType", "StaticLibrary");
            else
                prpStorage.SetPropertyValue("ConfigurationType", "Application");
            prpStorage = vcConfig.Rules.Item("ConfigurationGeneral") as IVCRulePropertyStorage;
            prpStorage.SetPropertyValue("ConfigurationType", configurationType);
        }

        /// <summary>
        /// Temporarily changes the file's item type, reads one property under the temporary type,
        /// then restores the original type. ClCompile files pass through CustomBuild with a read of
        /// Command; any other type passes through ClCompile with a read of WarningLevel. Callers
        /// run this after a ProjectException from rule storage and then fetch the Tool storage anew
        /// before retrying.
        /// </summary>
        internal static void ReloadFileRules(VCFile vcFile, string configuration)
        {
            string originalItemType = vcFile.ItemType;
            if(originalItemType == "ClCompile")
            {
                vcFile.ItemType = "CustomBuild";
                // The value is discarded; only the read made while the temporary type is in effect
                // matters here.
                object o = DteUtilities.GetPropertyValue(vcFile, configuration, "Command");
            }
            else
            {
                vcFile.ItemType = "ClCompile";
                object o = DteUtilities.GetPropertyValue(vcFile, configuration, "WarningLevel");
            }
            vcFile.ItemType = originalItemType;
        }


        /// <summary>
        /// Sets the project-level UseMSVC option to "true" for each configuration whose map value
        /// is true, stopping at the first non-S_OK result. In SetFilesToUseIntelCompiler this runs
        /// before SetUseMSVCProperty, which then sets the chosen files to "false" at file level.
        /// </summary>
        internal static int SetUseMSVCPropertyToYes(IVsHierarchy hierarchy, Dictionary<string, bool> changedCfgs)
        {
            ThreadHelper.ThrowIfNotOnUIThread("SetUseMSVCPropertyToYes");
            int hr = VSConstants.S_OK;

            Project project = DteUtilities.IVsHierarchyToProject(hierarchy);
            if(null == project)
                return VSConstants.E_FAIL;

            VCProject vcPrj = project.Object as VCProject;
            if(null == vcPrj)
                return VSConstants.E_FAIL;

            IVCCollection configurations = (IVCCollection) vcPrj.Configurations;

            foreach(KeyValuePair<string, bool> item in changedCfgs)
            {
                if(item.Value)
                {
                    VCConfiguration config = (VCConfiguration)configurations.Item(item.Key);
                    hr = SetProperty(config, "UseMSVC", "true");
                    if(VSConstants.S_OK != hr)
                        return hr;
                }
            }

            return hr;
        }

        /// <summary>
        /// Writes a project-level compiler option only when its evaluated value differs, so a value
        /// already evaluating to sPropValue is not written again. Returns E_FAIL only for a null
        /// configuration.
        /// </summary>
        private static int SetProperty(VCConfiguration vcConfig, string sPropName, string sPropValue)
        {
            if(null == vcConfig)
                return VSConstants.E_FAIL;

            IVCRulePropertyStorage storage = vcConfig.Tools.Item("VCCLCompilerTool");

            string propValue = storage.GetEvaluatedPropertyValue(sPropName);
            if(propValue != sPropValue)
                storage.SetPropertyValue(sPropName, sPropValue);

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Writes UseMSVC at file level for every file and every configuration key in changedCfgs,
        /// whatever the key's bool value. bool.ToString gives "True" or "False", so the comparison
        /// ignores case and the written value is lowercased to "true" or "false". A missing file
        /// configuration returns E_FAIL at once, leaving earlier writes in place.
        /// </summary>
        internal static int SetUseMSVCProperty(IVsHierarchy hierarchy, IList<VCFile> itemsToConvert, Dictionary<string, bool> changedCfgs, bool propertyValue)
        {
            if(null == hierarchy)
                return VSConstants.E_FAIL;

            foreach(VCFile vcFile in itemsToConvert)
            {
                foreach(KeyValuePair<string, bool> item in changedCfgs)
                {
                    IVCCollection vccollection    = (IVCCollection)vcFile.FileConfigurations;
                    // The file configuration is looked up with the same full-name key that indexes
                    // project configurations.
                    VCFileConfiguration fconfig     = (VCFileConfiguration)vccollection.Item(item.Key);

                    if(null == fconfig)
                        return VSConstants.E_FAIL;

                    IVCRulePropertyStorage storage = fconfig.Tool as IVCRulePropertyStorage;
                    string msvc="";
                    try
                    {
                        msvc = storage.GetUnevaluatedPropertyValue("UseMSVC");
                    }
                    catch (ProjectException)
                    {
                        ReloadFileRules(vcFile, item.Key);
                        storage = fconfig.Tool as IVCRulePropertyStorage;
                        msvc = storage.GetUnevaluatedPropertyValue("UseMSVC");
                    }

                    if (!String.Equals(msvc, propertyValue.ToString(), StringComparison.OrdinalIgnoreCase))
                        storage.SetPropertyValue("UseMSVC", propertyValue.ToString().ToLower());
                }
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// For each configuration, finds the first project file whose PrecompiledHeader is exactly
        /// "Create" and aligns the converted files with it. In both callers the converted files end
        /// with UseMSVC equal to the opposite of convertToIntel, so a creator whose UseMSVC differs
        /// from convertToIntel is set up like them: they get "Use", otherwise "NotUsing". Example:
        /// convertToIntel true and a creator at "false" gives "Use"; a creator at "true" gives
        /// "NotUsing". A configuration with no creator is left unchanged.
        /// </summary>
        internal static int UpdatePCHInformation(IVsHierarchy hierarchy, Dictionary<string, bool> changedCfgs, IList<VCFile> itemsToConvert, bool convertToIntel )
        {
            ThreadHelper.ThrowIfNotOnUIThread("UpdatePCHInformation");
            int hr;

            if (null == hierarchy)
                return VSConstants.E_FAIL;

            // get all project files
            List<VCFile> allFiles = new List<VCFile>();

            // Walks the whole hierarchy from the root, so the creator search covers all C++ code
            // files, not only the ones being converted.
            hr = CollectHierNodeVCFiles(hierarchy, ref allFiles);
            if (VSConstants.S_OK != hr)
                return hr;


            foreach (KeyValuePair<string, bool> item in changedCfgs)
            {
                foreach (VCFile vcFile in allFiles)
                {
                    IVCCollection vccollection = (IVCCollection) vcFile.FileConfigurations;
                    VCFileConfiguration fconfig = (VCFileConfiguration)vccollection.Item(item.Key);
                    // Any file without a configuration under this key aborts with E_FAIL.
                    if (null == fconfig)
                        return VSConstants.E_FAIL;

                    IVCRulePropertyStorage storage = fconfig.Tool as IVCRulePropertyStorage;

                    try
                    {
                        string pchOption = storage.GetUnevaluatedPropertyValue("PrecompiledHeader");
                        if (String.Equals(pchOption, "Create"))
                        {
                            string useMsvcOption="";
                            try
                            {
                                useMsvcOption = storage.GetUnevaluatedPropertyValue("UseMSVC");
                            }
                            catch (ProjectException)
                            {
                                ReloadFileRules(vcFile, item.Key);
                                storage = fconfig.Tool as IVCRulePropertyStorage;
                                useMsvcOption = storage.GetUnevaluatedPropertyValue("UseMSVC");
                            }
                            if (0 != String.Compare(useMsvcOption, convertToIntel.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                hr = SetPCHInformation(hierarchy, item.Key, itemsToConvert, "Use");
                            }
                            else
                            {
                                hr = SetPCHInformation(hierarchy, item.Key, itemsToConvert, "NotUsing");
                            }

                            if(VSConstants.S_OK != hr)
                                return hr;

                            // Only the first creator decides; the remaining files are not examined
                            // for this configuration.
                            break;
                        }
                    }
                    catch( ProjectException )
                    {
                        return VSConstants.E_FAIL;
                    }
                }
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Sets PrecompiledHeader to sPropValue on each file in itemsToConvert for one
        /// configuration, skipping files that create the header ("Create") and files already at the
        /// value. A missing file configuration or a ProjectException returns E_FAIL, with earlier
        /// files already changed.
        /// </summary>
        internal static int SetPCHInformation( IVsHierarchy hierarchy, string cfg, IList<VCFile> itemsToConvert, string sPropValue )
        {
            if(null == hierarchy)
                return VSConstants.E_FAIL;

            foreach(VCFile vcFile in itemsToConvert)
            {
                IVCCollection vccollection  = (IVCCollection) vcFile.FileConfigurations;
                VCFileConfiguration fconfig = (VCFileConfiguration) vccollection.Item(cfg);

                if(null == fconfig)
                    return VSConstants.E_FAIL;

                IVCRulePropertyStorage storage = fconfig.Tool as IVCRulePropertyStorage;

                try
                {
                    string pchOption = storage.GetUnevaluatedPropertyValue("PrecompiledHeader");
                    if( String.Equals( pchOption, "Create"))
                        continue;

                    if(!String.Equals( pchOption, sPropValue))
                        storage.SetPropertyValue("PrecompiledHeader", sPropValue);
                }
                catch(ProjectException)
                {
                    return VSConstants.E_FAIL;
                }
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Resets the project toolset to toolsetValue for each configuration in which no C++ code
        /// file still has UseMSVC "false" in any letter case. Example: if every file in
        /// "Debug|Win32" reads "true", that configuration's PlatformToolset becomes toolsetValue;
        /// one file at "false" keeps the current toolset. Unsupported platforms are skipped, and a
        /// missing file configuration returns E_FAIL.
        /// </summary>
        internal static int UpdateProjectToolsetInformationAfterFilesUpdate(IVsHierarchy hierarchy, Dictionary<string, bool> changedCfgs, IList<VCFile> itemsToConvert,  string toolsetValue)
        {
            int hr;
            if (null == hierarchy)
                return VSConstants.E_FAIL;

            // get all project files
            List<VCFile> allFiles = new List<VCFile>();

            hr = CollectHierNodeVCFiles(hierarchy, ref allFiles);
            if (VSConstants.S_OK != hr)
                return hr;

            foreach (KeyValuePair<string, bool> item in changedCfgs)
            {
                bool usesIntelCompiler = false;

                foreach (VCFile vcFile in allFiles)
                {
                    IVCCollection vccollection = (IVCCollection)vcFile.FileConfigurations;
                    VCFileConfiguration fconfig = (VCFileConfiguration)vccollection.Item(item.Key);
                    if (null == fconfig)
                        return VSConstants.E_FAIL;

                    IVCRulePropertyStorage storage = fconfig.Tool as IVCRulePropertyStorage;

                    try
                    {
                        string msvc = "";
                        try
                        {
                            msvc = storage.GetUnevaluatedPropertyValue("UseMSVC");
                        }
                        catch (ProjectException)
                        {
                            ReloadFileRules(vcFile, item.Key);
                            storage = fconfig.Tool as IVCRulePropertyStorage;
                            msvc = storage.GetUnevaluatedPropertyValue("UseMSVC");
                        }
                        if (String.Equals(msvc, "false", StringComparison.OrdinalIgnoreCase))
                        {
                            usesIntelCompiler = true;
                            break;
                        }
                    }
                    catch (ProjectException)
                    {
                        return VSConstants.E_FAIL;
                    }
                }

                // The project and its configurations are looked up again for each qualifying key;
                // only the configuration whose ConfigurationName|PlatformName equals the key is
                // changed.
                if (!usesIntelCompiler)
                {
                    Project project = DteUtilities.IVsHierarchyToProject(hierarchy);
                    if (null == project)
                        throw new InvalidOperationException("Can't set Platform Toolset property.");

                    VCProject vcPrj = ThreadHelper.JoinableTaskFactory.Run(async delegate
                    {
                        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                        return project.Object as VCProject;
                    });

                    if (null == vcPrj)
                        throw new InvalidOperationException("Can't set Platform Toolset property.");

                    IVCCollection cfgCollection = (IVCCollection) vcPrj.Configurations;

                    foreach (VCConfiguration vcConfig in cfgCollection)
                    {
                        if (!Toolsets.IsUnsupportedPlatform(vcConfig.Platform.Name))
                        {
                            string fullCfg = vcConfig.ConfigurationName + "|" + vcConfig.Platform.Name;
                            if (String.Equals(fullCfg, item.Key))
                                Toolsets.SetPlatformToolsetProperty(vcConfig, toolsetValue);
                        }
                    } // for all configs
                }
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Collects every C++ code VCFile under nRootItemId into vcFiles, depth first: first the
        /// node's first child, then its next sibling, each through AddHierNodeVCFiles, which
        /// recurses back here. A failed child or sibling lookup stops the walk with that HRESULT.
        /// </summary>
        private static int CollectHierNodeVCFiles(IVsHierarchy hierarchy, ref List<VCFile> vcFiles, uint nRootItemId = (uint) VSConstants.VSITEMID.Root)
        {
            ThreadHelper.ThrowIfNotOnUIThread("CollectHierNodeVCFiles");
            int hr = AddHierNodeVCFiles(hierarchy, ref vcFiles, nRootItemId, __VSHPROPID.VSHPROPID_FirstChild);
            if (VSConstants.S_OK != hr)
                return hr;

            return AddHierNodeVCFiles(hierarchy, ref vcFiles, nRootItemId, __VSHPROPID.VSHPROPID_NextSibling);
        }

        private static int AddHierNodeVCFiles(IVsHierarchy hierarchy, ref List<VCFile> vcFiles, uint nRootItemId, __VSHPROPID vsHPropId)
        {
            ThreadHelper.ThrowIfNotOnUIThread("AddHierNodeVCFiles");
            int hr = VSConstants.S_OK;

            object objItemId;
            hr = hierarchy.GetProperty(nRootItemId, (int)vsHPropId, out objItemId);
            if (VSConstants.S_OK == hr && null != objItemId)
            {
                // The id comes back boxed as int; it must be unboxed as int before the conversion
                // to uint, since unboxing straight to uint would throw.
                uint itemId = (uint) (int) objItemId;
                // VSITEMID_NIL marks the end of the child or sibling chain.
                if (itemId != VSConstants.VSITEMID_NIL)
                {
                    // check common (for project and item) name
                    object selectedObject;
                    hr = hierarchy.GetProperty(itemId, (int)__VSHPROPID.VSHPROPID_ExtObject, out selectedObject);
                    // A failed extension-object lookup only skips this node; its hr is replaced by
                    // the recursive call, so the walk continues below and beside it.
                    if (VSConstants.S_OK == hr && null != selectedObject)
                    {
                        VCFile vcFile = ((ProjectItem)selectedObject).Object as VCFile;
                        if (null != vcFile && eFileType.eFileTypeCppCode == vcFile.FileType)
                            vcFiles.Add(vcFile);
                    }

                    // Recursing from the found node covers both its children and its following
                    // siblings, so each level's siblings are reached through a chain of nested
                    // calls.
                    hr = CollectHierNodeVCFiles(hierarchy, ref vcFiles, itemId);
                    return hr;
                }
            }

            return hr;
        }
        
        /// <summary>
        /// Maps item ids to C++ code VCFile objects, appending them to itemsToConvert in the order
        /// given. The first id without an extension object, or one that is not a C++ code file,
        /// returns E_FAIL, leaving files already appended.
        /// </summary>
        internal static int ItemIdsToVCFiles( IVsHierarchy hierarchy, ref IList<VCFile> itemsToConvert, IList<uint> itemNamesToConvert )
        {
            foreach(uint itemid in itemNamesToConvert)
            {
                ThreadHelper.ThrowIfNotOnUIThread("ItemIdsToVCFiles");
                object selectedObject;
                if(VSConstants.S_OK != hierarchy.GetProperty(itemid, (int) __VSHPROPID.VSHPROPID_ExtObject, out selectedObject) || null == selectedObject)
                    return VSConstants.E_FAIL;

                VCFile vcFile = ((ProjectItem) selectedObject).Object as VCFile;
                if(null == vcFile || eFileType.eFileTypeCppCode != vcFile.FileType)
                    return VSConstants.E_FAIL;

                itemsToConvert.Add(vcFile);
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Switches a project, or only its active configuration, to selectedToolset, then sets
        /// UseMSVC so the project default is "true" while the chosen files are "false". The order
        /// matters: SetPlatformToolsetProperty yields the configurations; SetUseMSVCPropertyToYes
        /// changes the default only where a change was reported; SetUseMSVCProperty then writes the
        /// files; UpdatePCHInformation reads those new values. When no configuration was set,
        /// nothing beyond the toolset call happens.
        /// </summary>
        internal static void SetFilesToUseIntelCompiler( IVsHierarchy hierarchy, bool activeConfigurationOnly, string selectedToolset, IList<uint> itemIdsToConvert, IList<VCFile> itemsToConvert )
        {
            Collection<string> projectSupportedPlatforms    = new Collection<string>();
            Collection<string> prjectUnsupportedPlatforms   = new Collection<string>();

            Dictionary<string, bool> changedCfgs = SetPlatformToolsetProperty(hierarchy, activeConfigurationOnly, selectedToolset, 
                                                                              ref projectSupportedPlatforms, ref prjectUnsupportedPlatforms);

            if (changedCfgs.Count > 0)
            {
                // Item ids, when given, take precedence: itemsToConvert is replaced by the files
                // they resolve to, and an unresolvable id throws.
                if (null != itemIdsToConvert)
                {
                    itemsToConvert = new List<VCFile>();

                    ErrorHandler.ThrowOnFailure(ItemIdsToVCFiles(hierarchy, ref itemsToConvert, itemIdsToConvert));
                }

                ErrorHandler.ThrowOnFailure(SetUseMSVCPropertyToYes(hierarchy, changedCfgs));
                ErrorHandler.ThrowOnFailure(SetUseMSVCProperty(hierarchy, itemsToConvert, changedCfgs, false));
                ErrorHandler.ThrowOnFailure(UpdatePCHInformation(hierarchy, changedCfgs, itemsToConvert, true));
                // The summary is printed only for whole-project conversion, the only path that
                // fills the platform lists.
                if (!activeConfigurationOnly)
                {
                    Project project = DteUtilities.IVsHierarchyToProject(hierarchy);
                    if (null != project)
                        ThreadHelper.JoinableTaskFactory.Run(async delegate
                        {
                            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                            await DisplayConversionSummaryAsync(project.Name, projectSupportedPlatforms, prjectUnsupportedPlatforms, true);
                        });
                }
            }
        }
        
        /// <summary>
        /// Sets UseMSVC "true" on the chosen files, realigns their precompiled-header use, and then
        /// resets PlatformToolset to selectedToolset in each listed configuration where no file
        /// remains at "false". The configurations are either the active one alone, or every
        /// supported-platform configuration that is an application or library and whose current
        /// toolset IsIntelToolset accepts. The toolset changes last, after the file settings, and
        /// only where the file scan allows it.
        /// </summary>
        internal static void SetFilesToUseMSVCCompiler( IVsHierarchy hierarchy, bool activeConfigurationOnly, string selectedToolset, IList<uint> itemIdsToConvert, IList<VCFile> itemsToConvert )
        {
            Dictionary<string, bool> changedCfgs = new Dictionary<string, bool>(); ;
            
            Project project = DteUtilities.IVsHierarchyToProject(hierarchy);
            if (null == project)
                throw new InvalidOperationException("Can't set Platform Toolset property.");

            ThreadHelper.ThrowIfNotOnUIThread("SetFilesToUseMSVCCompiler");
            VCProject vcPrj = project.Object as VCProject;
            if (null == vcPrj)
                throw new InvalidOperationException("Can't set Platform Toolset property.");

            IVCCollection cfgCollection = (IVCCollection)vcPrj.Configurations;

            Collection<string> projectSupportedPlatforms = new Collection<string>();
            Collection<string> prjectUnsupportedPlatforms = new Collection<string>();

            if (activeConfigurationOnly)
            {
                Configuration currConfig = project.ConfigurationManager.ActiveConfiguration;
                string fullConfigurationName = string.Concat(currConfig.ConfigurationName, '|', currConfig.PlatformName);

                // In the active-only path the configuration is listed without checking its type or
                // toolset.
                changedCfgs.Add(fullConfigurationName, true);
            }
            else
            {
                foreach (VCConfiguration vcConfig in cfgCollection)
                {
                    if (!Toolsets.IsUnsupportedPlatform(vcConfig.Platform.Name))
                    {
                        string fullCfg = vcConfig.ConfigurationName + "|" + vcConfig.Platform.Name;
                        string projectToolset = Toolsets.GetPlatformToolsetPropertyValue(hierarchy, fullCfg);
                        if (DteUtilities.IsApplicationOrLibrary(vcConfig) && Toolsets.IsIntelToolset(Toolsets.GetToolsetTypeByName(projectToolset)))
                        {
                            // Every entry carries true; none of the later steps on this path reads
                            // the bool.
                            changedCfgs.Add(vcConfig.Name, true);

                            // Platforms are listed once each for the summary; nothing is added to
                            // the failure list on this path, so the summary shows success lines
                            // only.
                            if (projectSupportedPlatforms.Contains(vcConfig.Platform.Name))
                                continue;

                            projectSupportedPlatforms.Add(vcConfig.Platform.Name);
                        }
                    }
                }
            }

            if (changedCfgs.Count > 0)
            {
                if (null != itemIdsToConvert)
                {
                    itemsToConvert = new List<VCFile>();

                    ErrorHandler.ThrowOnFailure(ItemIdsToVCFiles(hierarchy, ref itemsToConvert, itemIdsToConvert));
                }

                ErrorHandler.ThrowOnFailure(SetUseMSVCProperty(hierarchy, itemsToConvert, changedCfgs, true));
                ErrorHandler.ThrowOnFailure(UpdatePCHInformation(hierarchy, changedCfgs, itemsToConvert, false));
                ErrorHandler.ThrowOnFailure(UpdateProjectToolsetInformationAfterFilesUpdate(hierarchy, changedCfgs, itemsToConvert,  selectedToolset));

                // Whole-project conversions end with the summary, printed through the blocking
                // wrapper.
                if (!activeConfigurationOnly)
                    DisplayConversionSummary(project.Name, projectSupportedPlatforms, prjectUnsupportedPlatforms, false);
            }
        }
    }
}

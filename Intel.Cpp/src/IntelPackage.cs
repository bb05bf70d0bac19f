/*
 * A Visual Studio package that loads in the background, registers itself as a priority command
 * target, and switches C++ projects or single files between Intel and MSVC platform toolsets.
 * InitializeAsync reads two install flags, fetches DTE, registers the command target and
 * subscribes to solution and VC project engine events. QueryStatus uses those flags and toolset
 * availability to show, hide or enable its commands, and Exec prompts the user and calls HierUtils
 * to rewrite toolset settings. When a configuration's PlatformToolset changes, ItemPropertyChange2
 * removes compiler and general rule values that don't fit the toolset type, and offload settings
 * are copied into the general rule page. The engine subscription lives in one field: it is made on
 * init, solution open or project add, and dropped on solution close.
 */
namespace Intel.Cpp
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Intel.Cpp.Resources;
    using Intel.CommonTools;
    using Intel.Misc.Utilities;
    using Intel.Misc.Utilities.Cpp;
    using Microsoft;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.OLE.Interop;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.VCProjectEngine;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Build.Exceptions;

    [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\14.0")]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ComVisible(true)]
    [Guid("7B59074E-31FD-4E29-84DA-03748AF9089E")]
    [ProvideAutomationObject("IntelCppHelper")]
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}", PackageAutoLoadFlags.BackgroundLoad)]
    public sealed partial class IntelPackage : AsyncPackage, IOleCommandTarget
    {
        #region Fields
        /// <summary>
        /// Cookie returned by RegisterPriorityCommandTarget in InitializeAsync; Dispose passes it
        /// back to unregister, so it must stay untouched between the two calls.
        /// </summary>
        private uint pdwCookie;

        /// <summary>
        /// Set by the constructor so the static GetResourceString can reach a package instance; if
        /// more than one instance were constructed, the last one would win.
        /// </summary>
        private static IntelPackage self;

        /// <summary>
        /// Automation root fetched in InitializeAsync; QueryStatus passes it to
        /// HierUtils.GetItemInfo, so it is null until initialization has run.
        /// </summary>
        private EnvDTE80.DTE2 dte;

        /// <summary>
        /// Registration service kept for Dispose; a null value there means there is nothing to
        /// unregister, and Dispose clears it in every case.
        /// </summary>
        private IVsRegisterPriorityCommandTarget rpcTarget = null;
        /// <summary>
        /// Kept in a field so the solution event source, with its ProjectAdded, Opened and
        /// AfterClosing handlers attached, stays referenced for the package's lifetime.
        /// </summary>
        private EnvDTE.SolutionEvents solutionEvents = null;
        /// <summary>
        /// Non-null only while ItemPropertyChange2 is attached; AdviseVCProjectEngineEvents uses it
        /// as the already-subscribed guard, and UnAdviseVCProjectEngineEvents resets it.
        /// </summary>
        private VCProjectEngineEvents vcProjEngineEvents = null;
        /// <summary>
        /// Created on first request in GetAutomationObject and returned for every later request.
        /// </summary>
        private IntelCppHelper cppHelper;
        #endregion

        #region Initialization

        public IntelPackage()
        {
            // Runs before the package is sited, so GetResourceString works only after siting as
            // well; before that, its service lookup gets null and throws.
            self = this;
        }

        /// <summary>
        /// Both flags stay false until InitializeAsync sets them once; QueryStatus reads them to
        /// hide commands.
        /// </summary>
        public bool IsClassicIDEInstalled { get; private set; }
        public bool IsCommonPkgInstalled { get; private set; }

        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            await base.InitializeAsync(cancellationToken, progress);

            // Order matters: base initialization comes first, then the switch to the main thread,
            // because DTE, the priority command registration and DTE events are all used next.
            await JoinableTaskFactory.SwitchToMainThreadAsync();

            IsCommonPkgInstalled = Utils.IsPkgInstalled("397e715c-bfae-47ab-8f49-1538ddd77757");
            // Because of the &&, the classic flag can be true only when the common flag is also
            // true, so the classic flag implies the common one in the QueryStatus checks.
            IsClassicIDEInstalled = IsCommonPkgInstalled && Utils.IsPkgInstalled("8e5a44da-6b19-4803-8018-716c51016b52");

            dte = (await GetServiceAsync(typeof(EnvDTE.DTE))) as EnvDTE80.DTE2;

            // Stops the load here rather than letting a null DTE surface later in QueryStatus or
            // the event setup.
            Assumes.Present(dte);

            var service = (await GetServiceAsync(typeof(SVsRegisterPriorityCommandTarget)));

            this.rpcTarget = service as IVsRegisterPriorityCommandTarget;
            // As a priority target, this package's QueryStatus and Exec see commands before
            // ordinary targets do; any result other than S_OK aborts initialization with an
            // exception.
            if (this.rpcTarget.RegisterPriorityCommandTarget(0, this, out pdwCookie) != VSConstants.S_OK)
            {
                throw new InvalidOperationException("Unable to register Priority Command Target");
            }

            // First subscription attempt; if no C++ project is reachable yet, the field stays null
            // and the Opened and ProjectAdded handlers wired below try again.
            AdviseVCProjectEngineEvents();

            // The pattern test skips all solution event wiring when DTE.Events isn't an Events2.
            if(dte.Events is EnvDTE80.Events2 events)
            {
                solutionEvents = events.SolutionEvents;
                solutionEvents.ProjectAdded += SolutionEvents_ProjectAdded;
                solutionEvents.Opened += SolutionEvents_Opened;
                solutionEvents.AfterClosing += SolutionEvents_AfterClosing;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
                if (disposing && this.rpcTarget != null)
                {
                    // Run blocks until the switch to the main thread completes, so unregistering
                    // happens on the UI thread even if Dispose is called from another thread.
                    int hr = ThreadHelper.JoinableTaskFactory.Run(async () => {
                            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                            return this.rpcTarget.UnregisterPriorityCommandTarget(this.pdwCookie);
                        });
                    // S_FALSE is accepted as well as S_OK; any other HRESULT becomes an exception,
                    // and the finally block still clears rpcTarget.
                    if (hr != VSConstants.S_OK && hr != VSConstants.S_FALSE)
                    {
                        throw new InvalidOperationException("Unable to unregister Priority Command Target");
                    }
                }
            }
            finally
            {
                rpcTarget = null;
            }
        }
        #endregion Initialization

        #region IOleCommandTarget implementation
        // IOleCommandTarget
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        int IOleCommandTarget.Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            // Message boxes, Cursor and DTE calls follow, so this throws unless it runs on the UI
            // thread.
            ThreadHelper.ThrowIfNotOnUIThread("Exec");
            try
            {
                // Every command ID in this group ends in S_OK: IDs 9 and 40969 take the Intel
                // path, and any other ID takes the MSVC path in the else branch.
                if (pguidCmdGroup == GuidList.guidIntelPkgCmdSet_PE)
                {
                    if (9u == nCmdID
                       || 40969u == nCmdID)
                    {
                        string intelToolsetToUse = Toolsets.DefaultIntelIcxPlatformToolset;

                        IList<IVsHierarchy> selectedHierarchies = DteUtilities.SelectedHierarchies;

                        // With nothing selected, E_FAIL is returned before any prompt appears.
                        if (selectedHierarchies == null || selectedHierarchies.Count == 0)
                            return VSConstants.E_FAIL;

                        foreach(IVsHierarchy hierarchy in selectedHierarchies)
                        {
                            DteUtilities.IVsHierarchyToProject(hierarchy);
                            break;
                        }

                        // An empty default Intel toolset name means there is no Intel compiler to
                        // switch to, so a warning is shown and S_OK is returned without changing
                        // anything.
                        if (string.IsNullOrEmpty(intelToolsetToUse))
                        {
                            bool retVal = false;
                            // A null or empty project list returns E_FAIL before the wait cursor
                            // is set.
                            IList<ProjectEx> projects = DteUtilities.GetSelectedProjects(true, out retVal);
                            if (projects == null || projects.Count == 0)
                                return VSConstants.E_FAIL;

                            Cursor.Current = Cursors.WaitCursor;

                            ThreadHelper.JoinableTaskFactory.Run(async () =>
                            {
                                await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

                                // Display error
                                foreach (var project in projects)
                                {
                                    // The title uses the first project's active configuration; for
                                    // example, configuration Debug on platform x64 gives the title
                                    // text Debug|x64.
                                    EnvDTE.ConfigurationManager confManager = project.Project.ConfigurationManager;
                                    string platformName = confManager.ActiveConfiguration.PlatformName;
                                    string titleDisplayString = confManager.ActiveConfiguration.ConfigurationName + "|" + platformName;
                                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Resources.Resources.IDS_CMPLR_NOT_INST, titleDisplayString, platformName),
                                            Resources.Resources.IDS_CMPL_CONVERSION_TO_INTEL_TITLE,
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                    // We need to show this error message for just one Project/configuration
                                    break;
                                }
                            });
                            Cursor.Current = Cursors.Default;
                            return VSConstants.S_OK;
                        }

                        // Only OK continues; Cancel leaves the projects untouched and falls
                        // through to S_OK.
                        if (DialogResult.OK == MessageBox.Show(
                            string.Format(CultureInfo.CurrentCulture, Resources.Resources.UseIntel, intelToolsetToUse),
                            Resources.Resources.IDS_CMPL_CONVERSION_TO_INTEL_TITLE,
                            MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1))
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            // The true argument selects the Intel direction; a failing HRESULT
                            // becomes an exception, and the catch below handles only
                            // InvalidProjectFileException.
                            ErrorHandler.ThrowOnFailure(HierUtils.SetPlatformToolsetProperty(intelToolsetToUse, true));
                            Cursor.Current = Cursors.Default;
                        }
                    }
                    else
                    {
                        if (DialogResult.OK == MessageBox.Show(
                            Resources.Resources.UseMSVC,
                            Resources.Resources.IDS_CMPL_CONVERSION_TO_MSVC_TITLE,
                            MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1))
                        {
                            // The same helper is called with the default VC toolset, and false
                            // selects the MSVC direction.
                            ErrorHandler.ThrowOnFailure(HierUtils.SetPlatformToolsetProperty(Toolsets.DefaultVCPlatformToolset, false));
                        }
                    }

                    // Restores the cursor on paths that never reset it, such as a cancelled
                    // prompt.
                    Cursor.Current = Cursors.Default;
                    return VSConstants.S_OK;
                }
                else if (pguidCmdGroup == GuidList.guidIntelPkgConvFileCmdSet_PE)
                {
                    // IDs 11 and 40971 route to the Intel file conversion, and IDs 12 and 40972 to
                    // the MSVC one; any other ID in this group leaves the block and ends as not
                    // supported.
                    if (11u == nCmdID || 40971u == nCmdID ||
                        12u == nCmdID || 40972u == nCmdID)
                    {
                        string activePlatformName = "";
                        IVsHierarchy hierarchy = null;
                        Collection<uint> selectedFileIDs = new Collection<uint>();
                        Collection<string> platformNames = new Collection<string>();

                        // Fills the hierarchy, the selected file IDs, the active platform and the
                        // platform list; Exec passes true here and QueryStatus passes false to the
                        // same helper, each with the command ID.
                        HierUtils.GetFileConversionMenuItemInfo(out hierarchy, ref selectedFileIDs, ref activePlatformName, ref platformNames, true, (int)nCmdID);
                        // If no hierarchy comes back, S_OK is returned without showing the dialog.
                        if (hierarchy != null)
                        {
                            DteUtilities.IVsHierarchyToProject(hierarchy);
                            // Show dialog
                            using (UseIntelCppFileDialog dlg = new UseIntelCppFileDialog(activePlatformName, platformNames, (int)nCmdID))
                            {
                                // The dialog gets the active platform and the platform list;
                                // catching InvalidOperationException only restores the cursor, and
                                // the command still reports S_OK.
                                try
                                {
                                    Cursor.Current = Cursors.WaitCursor;
                                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                    {
                                        if (11u == nCmdID || 40971u == nCmdID)
                                        {
                                            // Passes the dialog's scope flag and chosen toolset
                                            // together with the file IDs gathered above; the MSVC
                                            // branch takes the same arguments.
                                            HierUtils.SetFilesToUseIntelCompiler(hierarchy, dlg.IsActiveConfigurationOnly, dlg.SelectedToolsetName, selectedFileIDs, null);
                                        }
                                        else
                                        {
                                            HierUtils.SetFilesToUseMSVCCompiler(hierarchy, dlg.IsActiveConfigurationOnly, dlg.SelectedToolsetName, selectedFileIDs, null);
                                        }
                                    }
                                    Cursor.Current = Cursors.Default;
                                }
                                catch (InvalidOperationException)
                                {
                                    Cursor.Current = Cursors.Default;
                                }
                            }
                        }
                        return VSConstants.S_OK;
                    }
                }
            }
            catch (InvalidProjectFileException ex)
            {
                // After the error is shown, control falls to the not-supported return below, so
                // the caller sees OLECMDERR_E_NOTSUPPORTED.
                Messages.ShowExceptionMessage(ex.Message, OLEMSGICON.OLEMSGICON_CRITICAL);
            }
            // Returned for unknown groups or IDs, which leaves the command to the next command
            // target.
            return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
        }

        // IOleCommandTarget
        int IOleCommandTarget.QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            ThreadHelper.ThrowIfNotOnUIThread("QueryStatus");
            // Only prgCmds[0] is read and written below; a null array is reported as not
            // supported.
            if (prgCmds == null)
            {
                return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
            }
            if (pguidCmdGroup == GuidList.guidIntelPkgCmdSet_PE)
            {
                if (prgCmds[0].cmdID == 10u ||
                    prgCmds[0].cmdID == 9u ||
                    prgCmds[0].cmdID == 40969u ||
                    prgCmds[0].cmdID == 40970u)
                {
                    var isToolsetEnabled = false;
                    string toolset = string.Empty;
                    // Each ID either hides itself based on the install flags or picks the toolset
                    // whose availability decides its state; ID 9 is never hidden by the flags.
                    if (prgCmds[0].cmdID == 10u)
                    {
                        if (IsClassicIDEInstalled)
                        {
                            prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
                            return VSConstants.S_OK;
                        }
                        toolset = Toolsets.DefaultVCPlatformToolset;
                    }
                    else if (prgCmds[0].cmdID == 9u)
                    {
                        toolset = Toolsets.DefaultIntelIcxPlatformToolset;
                    }
                    else if (prgCmds[0].cmdID == 40969u)
                    {
                        if (IsClassicIDEInstalled || !IsCommonPkgInstalled)
                        {
                            prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
                            return VSConstants.S_OK;
                        }
                        toolset = Toolsets.DefaultIntelIcxPlatformToolset;
                    }
                    else if (prgCmds[0].cmdID == 40970u)
                    {
                        if (IsClassicIDEInstalled || !IsCommonPkgInstalled)
                        {
                            prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
                            return VSConstants.S_OK;
                        }
                        toolset = Toolsets.DefaultVCPlatformToolset;
                    }
                    isToolsetEnabled = Toolsets.ToolsetEnabled(toolset, false);

                    prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;

                    // For example, ID 40969 with the common package present and no classic one
                    // gives SUPPORTED|ENABLED when the Intel toolset is enabled, and
                    // SUPPORTED|INVISIBLE otherwise.
                    prgCmds[0].cmdf |= (uint)(isToolsetEnabled ? (int)OLECMDF.OLECMDF_ENABLED : (int)OLECMDF.OLECMDF_INVISIBLE);
                    return VSConstants.S_OK;
                }
            }
            else if (pguidCmdGroup == VSConstants.CMDSETID.StandardCommandSet2K_guid)
            {
                // For IDs 369 through 372, the command is hidden when info.AppOrLib is false or
                // the item already uses an Intel toolset; otherwise the method returns not
                // supported and leaves the state to other targets.
                if (prgCmds[0].cmdID >= 369u && prgCmds[0].cmdID <= 372u)
                {
                    ItemInfo info = HierUtils.GetItemInfo(dte, false, true);
                    if (!info.AppOrLib || info.IsIntelToolset)
                    {
                        prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
                        return VSConstants.S_OK;
                    }
                }
            }
            else if (pguidCmdGroup == GuidList.guidIntelPkgConvFileCmdSet_PE)
            {
                if (11u == prgCmds[0].cmdID ||
                    12u == prgCmds[0].cmdID ||
                    40971u == prgCmds[0].cmdID ||
                    40972u == prgCmds[0].cmdID)
                {
                    // ID 12 is hidden when the classic flag is set, and IDs 40971 and 40972 when
                    // the classic flag is set or the common flag is unset; ID 11 skips these
                    // checks.
                    if (12u == prgCmds[0].cmdID)
                    {
                        if (IsClassicIDEInstalled)
                        {
                            prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
                            return VSConstants.S_OK;
                        }
                    }
                    else if (40972u == prgCmds[0].cmdID ||
                             40971u == prgCmds[0].cmdID)
                    {
                        if (IsClassicIDEInstalled || !IsCommonPkgInstalled)
                        {
                            prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
                            return VSConstants.S_OK;
                        }
                    }

                    IVsHierarchy hierarchy = null;
                    string activePlatformName = "";
                    Collection<uint> selectedFileIDs = new Collection<uint>();
                    Collection<string> platformNames = new Collection<string>();


                    // Enabled only when the helper returns true for the current selection; a false
                    // result falls through to not supported.
                    if (HierUtils.GetFileConversionMenuItemInfo(out hierarchy, ref selectedFileIDs, ref activePlatformName, ref platformNames, false, (int)prgCmds[0].cmdID))
                    {
                        prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
                        return VSConstants.S_OK;
                    }
                }
            }
            return (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
        }
        #endregion

        #region public methods
        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SVsResourceManager")]
        [SuppressMessage("Microsoft.Interoperability", "CA1407:AvoidStaticMembersInComVisibleTypes")]
        public static string GetResourceString(string resourceName)
        {
            ThreadHelper.ThrowIfNotOnUIThread(nameof(GetResourceString));
            // self is the last constructed package; GetService yields null if that package isn't
            // sited, which triggers the exception below.
            IVsResourceManager resourceManager = (IVsResourceManager)self.GetService(typeof(SVsResourceManager));
            if (resourceManager == null)
            {
                throw new InvalidOperationException("Could not get SVsResourceManager service. Make sure that the package is sited before calling this method");
            }
            string result;
            Guid packageGuid = self.GetType().GUID;
            // The package's own GUID selects its resource table; a failing HRESULT throws instead
            // of returning null.
            ErrorHandler.ThrowOnFailure(resourceManager.LoadResourceString(ref packageGuid, -1, resourceName, out result));
            return result;
        }

        /// <summary>
        /// Serves the IntelCppHelper automation object that the package registers.
        /// </summary>
        protected override object GetAutomationObject(string name)
        {
            if (name == "IntelCppHelper")
            {
                // The ?? assignment creates the helper only once; any other name goes to the base
                // implementation.
                return cppHelper ?? (cppHelper = new IntelCppHelper());
            }
            return base.GetAutomationObject(name);
        }
        #endregion public methods

        #region VCProjectEngineEvents

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private void ItemPropertyChange2(object Item, string bstrPropertySheet, string bstrItemType, string bstrPropertyName)
        {
            ThreadHelper.ThrowIfNotOnUIThread(nameof(ItemPropertyChange2));

            // A PlatformToolset change clears values the toolset type can't take; only
            // project-level VCConfiguration items are handled, and other items return early.
            if (bstrPropertyName == "PlatformToolset")
            {
                VCConfiguration vcConfig = Item as VCConfiguration;
                if (vcConfig == null) {
                    return;
                }

                IVsSolution vssolution = this.GetService(typeof(SVsSolution)) as IVsSolution;
                Assumes.Present(vssolution);

                // The project path is evaluated from the configuration so the matching hierarchy
                // can be found in the solution.
                string fullname = vcConfig.Evaluate("$(MSBuildProjectFullPath)");
                IVsHierarchy hierarchy = null;
                ErrorHandler.ThrowOnFailure(vssolution.GetProjectOfUniqueName(fullname, out hierarchy));

                IVsBuildPropertyStorage storage = hierarchy as IVsBuildPropertyStorage;

                if (storage == null) {
                    return;
                }

                // get the PlatformToolset for the project
                string oldPlatformToolsetValue;
                // The value is read from project file storage for this configuration's name, so it
                // reflects what is saved in the project file.
                ErrorHandler.ThrowOnFailure(storage.GetPropertyValue("PlatformToolset", vcConfig.Name,
                            (uint)_PersistStorageType.PST_PROJECT_FILE, out oldPlatformToolsetValue));

                // For a non-Intel toolset, an Optimization of MaxSpeedHighLevel and a WarningLevel
                // of Level5 are removed; all other values stay.
                if (!Toolsets.IsIntelToolset(oldPlatformToolsetValue))
                {
                    IVCRulePropertyStorage clRuleStorage = GetClRulePropertyStorage(vcConfig);
                    if (clRuleStorage == null)
                    {
                        return;
                    }

                    // Exceptions are swallowed so a failed read or delete leaves the properties as
                    // they are; a failure on Optimization also skips the WarningLevel check.
                    try
                    {
                        string optMode = clRuleStorage.GetUnevaluatedPropertyValue("Optimization");
                        if ("MaxSpeedHighLevel" == optMode)
                            clRuleStorage.DeleteProperty("Optimization");

                        string warnLevel = clRuleStorage.GetUnevaluatedPropertyValue("WarningLevel");
                        if ("Level5" == warnLevel)
                            clRuleStorage.DeleteProperty("WarningLevel");
                    }
                    catch (System.Exception)
                    { }
                }
                else
                {
                    CheckOffloadArchUnsupportedValue(oldPlatformToolsetValue, vcConfig);

                    // Only Icx-type Intel toolsets get the allowed-value checks below; other Intel
                    // toolsets stop after the offload check.
                    if (Toolsets.IsIntelIcxToolset(oldPlatformToolsetValue))
                    {
                        IVCRulePropertyStorage clRuleStorage = GetClRulePropertyStorage(vcConfig);
                        if (clRuleStorage == null)
                        {
                            return;
                        }

                        try
                        {
                            string optDiagLevel = clRuleStorage.GetUnevaluatedPropertyValue("OptimizationDiagnosticLevel");
                            // Any value outside the four listed, including an empty unevaluated
                            // value, is deleted; for example, Level3 stays and Level4 is removed.
                            if ("Disable" != optDiagLevel && "Level1" != optDiagLevel && "Level2" != optDiagLevel && "Level3" != optDiagLevel)
                                clRuleStorage.DeleteProperty("OptimizationDiagnosticLevel");

                            string comAs = clRuleStorage.GetUnevaluatedPropertyValue("CompileAs");
                            if ("Default" != comAs && "CompileAsC" != comAs && "CompileAsCpp" != comAs)
                                clRuleStorage.DeleteProperty("CompileAs");
                        }
                        catch (System.Exception)
                        { }

                        // A missing general rule returns here, before the profile-guided
                        // optimization and code coverage checks run.
                        IVCRulePropertyStorage genRuleStorage = GetGeneralRulePropertyStorage(vcConfig);
                        if (genRuleStorage == null)
                        {
                            return;
                        }

                        try
                        {
                            string pgo = genRuleStorage.GetUnevaluatedPropertyValue("ProfileGuidedOptimization");
                            if ("Disabled" != pgo && "PGOInstrument" != pgo && "PGOOptimize" != pgo)
                                genRuleStorage.DeleteProperty("ProfileGuidedOptimization");
                        }
                        catch (System.Exception)
                        { }

                        // Each property has its own try block, so a failure on one doesn't skip
                        // the other.
                        try
                        {
                            string coverage = genRuleStorage.GetUnevaluatedPropertyValue("CodeCoverageOperations");
                            if ("Disabled" != coverage && "InstrumentForCodeCoverage" != coverage)
                                genRuleStorage.DeleteProperty("CodeCoverageOperations");
                        }
                        catch (System.Exception)
                        { }
                    }

                }
            }
            else if (bstrPropertyName == "UseMSVC")
            {
                VCConfiguration vcConfig = Item as VCConfiguration;
                if (vcConfig != null)
                {
                    // Reloads the rules for this configuration; an item that isn't a
                    // VCConfiguration is ignored.
                    HierUtils.ReloadConfigurationRules(vcConfig);
                    return;
                }
            }
            else if (bstrPropertyName == "EnableSyclOffload")
            {
                try
                {
                    // SYCL offload counts as enabled for any set value except "False", compared
                    // without case.
                    UpdateBooleanPropertyInGeneralPage(Item, bstrPropertyName, propVal => !string.IsNullOrEmpty(propVal) && !(propVal.Equals("False", StringComparison.OrdinalIgnoreCase)));
                }
                catch { }
            }
            else if (bstrPropertyName == "OpenMPOffloading")
            {
                try
                {
                    // OpenMP offload counts as enabled for any set value except "None", compared
                    // without case.
                    UpdateBooleanPropertyInGeneralPage(Item, bstrPropertyName, propVal => !string.IsNullOrEmpty(propVal) && !(propVal.Equals("None", StringComparison.OrdinalIgnoreCase)));
                }
                catch { }
            }
        }

        /// <summary>
        /// Copies a compiler setting into the general rule as a flag: it is set to true if the
        /// project configuration, or any file configuration with the same name, has the setting
        /// enabled, and deleted otherwise.
        /// </summary>
        private void UpdateBooleanPropertyInGeneralPage(object vcConfig, string propName, System.Func<string, bool> isPropEnabled)
        {
            if (vcConfig == null || string.IsNullOrWhiteSpace(propName) || isPropEnabled == null)
                return;

            VCConfiguration vcConfiguration = null;
            // A file-level item is mapped to its project configuration, so a change on one file
            // makes the whole project be evaluated again.
            if (vcConfig is VCConfiguration)
                vcConfiguration = vcConfig as VCConfiguration;
            else if (vcConfig is VCFileConfiguration)
                vcConfiguration = (vcConfig as VCFileConfiguration).ProjectConfiguration;

            if (vcConfiguration == null)
                return;

            IVCRulePropertyStorage generalPropStorage = GetGeneralRulePropertyStorage(vcConfiguration);
            IVCRulePropertyStorage clRulePropStorage = GetClRulePropertyStorage(vcConfiguration);
            if (generalPropStorage == null || clRulePropStorage == null)
                return;

            // The evaluated value is checked here, so inherited values count, unlike the
            // unevaluated reads in ItemPropertyChange2.
            string propVal = clRulePropStorage.GetEvaluatedPropertyValue(propName);
            if (isPropEnabled(propVal))
                generalPropStorage.SetPropertyValue(propName, bool.TrueString.ToLower());
            else
            {
                // Project and Files are late-bound through dynamic; a file whose tool read throws
                // is skipped. For example, a project value of None for OpenMPOffloading plus one
                // file with another value sets the general property to true and stops the scan.
                foreach (dynamic fileConfig in ((dynamic)vcConfiguration.project).Files)
                {
                    VCFileConfiguration fileLevelVCSettings = fileConfig.FileConfigurations.Item(vcConfiguration.Name);
                    if (fileLevelVCSettings != null && fileLevelVCSettings.Tool != null)
                    {
                        try
                        {
                            propVal = (fileLevelVCSettings.Tool as IVCRulePropertyStorage).GetEvaluatedPropertyValue(propName);
                            if (isPropEnabled(propVal))
                            {
                                generalPropStorage.SetPropertyValue(propName, bool.TrueString.ToLower());
                                return;
                            }
                        }
                        catch { }
                    }
                }
                // Reached only when no file enables the setting, which includes a project with no
                // files.
                generalPropStorage.DeleteProperty(propName);
            }
        }

        private void CheckOffloadArchUnsupportedValue(string platformToolsetValue, VCConfiguration vcConfig)
        {
            // Runs only when the toolset name contains the substring 18.0; in that case an
            // OffloadArch of OffloadMIC is removed.
            if (platformToolsetValue.Contains("18.0"))
            {
                IVCRulePropertyStorage clRuleStorage = GetClRulePropertyStorage(vcConfig);
                if (clRuleStorage == null)
                {
                    return;
                }

                try
                {
                    string offloadArch = clRuleStorage.GetUnevaluatedPropertyValue("OffloadArch");
                    if ("OffloadMIC" == offloadArch)
                        clRuleStorage.DeleteProperty("OffloadArch");
                }
                catch (System.Exception)
                { }
            }
        }

        private IVCRulePropertyStorage GetClRulePropertyStorage(Microsoft.VisualStudio.VCProjectEngine.VCConfiguration vcConfig)
        {
            IVCCollection conf_tools = vcConfig.Tools;
            if (conf_tools == null) return null;

            // The compiler tool is looked up by name; a missing tool, or one that isn't an
            // IVCRulePropertyStorage, yields null, which callers treat as nothing to change.
            VCCLCompilerTool vcclTool = conf_tools.Item("VCCLCompilerTool");

            if (vcclTool == null) return null;
            return vcclTool as IVCRulePropertyStorage;
        }

        private IVCRulePropertyStorage GetGeneralRulePropertyStorage(VCConfiguration vcConfig)
        {
            IVCCollection conf_tools = vcConfig.Tools;
            if (conf_tools == null) return null;

            string generalTool = "ConfigurationGeneral";
            // Same lookup for the ConfigurationGeneral rule, with the same null rules as the
            // compiler lookup above.
            object generalToolObj = conf_tools.Item(generalTool);
            if (generalToolObj == null) return null;

            return generalToolObj as IVCRulePropertyStorage;
        }

        private void SolutionEvents_Opened()
        {
            // A solution open retries the subscription; the call does nothing if a subscription
            // already exists.
            AdviseVCProjectEngineEvents();
        }

        private void SolutionEvents_ProjectAdded(EnvDTE.Project project)
        {
            // Passing the added project lets the subscription be made through that project.
            AdviseVCProjectEngineEvents(project);
        }

        private void SolutionEvents_AfterClosing()
        {
            UnAdviseVCProjectEngineEvents();
        }

        private void AdviseVCProjectEngineEvents(EnvDTE.Project project = null)
        {
            // At most one subscription exists at a time; later calls return here until the
            // solution closes.
            if (vcProjEngineEvents != null)
                return;

            // Run blocks the calling event handler until the main-thread work completes.
            ThreadHelper.JoinableTaskFactory.Run(async () =>
            {
                await JoinableTaskFactory.SwitchToMainThreadAsync();
                // The engine is reached through the added project, or else the first C++ project of
                // the solution; if that yields nothing, no subscription is made and a later open or
                // project add tries again.
                if (DteUtilities.AdviseVCProjectEngineEvents(project, out object events))
                {
                    vcProjEngineEvents = events as VCProjectEngineEvents;

                    if (vcProjEngineEvents != null)
                    {
                        vcProjEngineEvents.ItemPropertyChange2 += this.ItemPropertyChange2;
                    }
                }
            });            
        }

        /// <summary>
        /// Detaches the handler when the solution closes, so the next solution subscribes again.
        /// </summary>
        private void UnAdviseVCProjectEngineEvents()
        {
            if (vcProjEngineEvents != null)
            {
                vcProjEngineEvents.ItemPropertyChange2 -= this.ItemPropertyChange2;
                vcProjEngineEvents = null;
            }
        }
        #endregion
    }
}

/*
 * Drives a profile-guided optimization workflow for the selected C++ projects in Visual Studio, in
 * three phases: an instrumented build, a run of the application, and a profile merge followed by
 * an optimized build. RunPhase is a state machine keyed on ActionHelper.CurrentAction. Each call
 * performs one step and records the next one, then either calls itself again for a skipped or
 * immediate step, or starts a build, an application run or a merge and returns. SetStates fixes
 * the two build phases that RunBuildAction receives. RunBuildAction writes compiler and linker
 * properties from SelectedPGOMethod and the profile directory, then builds the solution, while
 * ExecuteProfmergeBinary runs llvm-profdata from the folder that GetIntelLLVMToolDir resolves.
 */
#region Using Directives

using EnvDTE;
using EnvDTE80;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Task = System.Threading.Tasks.Task;

#endregion

namespace Intel.CommonTools
{
    class PGOProvider : DataProvider
    {
        #region Constants

        /// <summary>
        /// Fixed identifier returned by PaneGuid, so every instance of this provider names the same
        /// output pane.
        /// </summary>
        private static readonly Guid PANE_GUID = new Guid("3C5DBAA9-315D-4DFD-916A-A5B73D2BC087");
        #endregion

        #region Fields

        /// <summary>
        /// Build phase for phase 1. SetStates sets it to Instrument, and the Instrument step of
        /// RunPhase passes it to RunBuildAction.
        /// </summary>
        PGOOption currentInstrumentPhase;
        /// <summary>
        /// Build phase for phase 3. SetStates sets it to Optimize, and the Optimize step of
        /// RunPhase passes it to RunBuildAction.
        /// </summary>
        PGOOption currentOptimizePhase;
        /// <summary>
        /// Backing fields for InstrumentFuncOrder and InstrumentDataLayout, changed only through
        /// those setters.
        /// </summary>
        bool instrumentFuncOrder;
        bool instrumentDataLayout;

        #endregion

        #region Properties

        public bool InstrumentFuncOrder
        {
            get
            {
                return instrumentFuncOrder;
            }

            // The provider is marked dirty only when the value really changes, but the
            // notification is raised on every assignment, so bound views refresh even when the
            // same value is written back.
            set
            {
                if (value != instrumentFuncOrder)
                {
                    instrumentFuncOrder = value;
                    SetDirty(true);
                }
                NotifyPropertyChanged("InstrumentFuncOrder");
            }
        }

        public bool InstrumentDataLayout
        {
            get
            {
                return instrumentDataLayout;
            }

            // Same rule as InstrumentFuncOrder: dirty only on a real change, with a notification
            // on every assignment.
            set
            {
                if (value != instrumentDataLayout)
                {
                    instrumentDataLayout = value;
                    SetDirty(true);
                }
                NotifyPropertyChanged("InstrumentDataLayout");
            }
        }

        internal override string Title
        {
            get
            {
                return Resources.PGO;
            }
        }
        protected override Guid PaneGuid
        {
            get
            {
                return PANE_GUID;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PGOProvider" /> class in VS context.
        /// </summary>
        /// <param name="optionsPage"></param>
        internal PGOProvider(DialogPage optionsPage) : base(optionsPage) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PGOProvider" /> class in Command line context.
        /// </summary>
        /// <param name="projectNames">The project names.</param>
        /// <param name="command">The command.</param>
        /// <param name="arguments">The arguments.</param>
        /// <param name="directory">The directory.</param>
        internal PGOProvider(string[] projectNames, string command, string arguments, string directory, string environment, bool mergeEnvironment) :
                base(projectNames, command, arguments, directory, environment, mergeEnvironment)
        { }

        #endregion

        #region Instrumentation

        public override string Phase1
        {
            get
            {
                return PGOXamlResources.PHASE1;
            }
        }

        /// <summary>
        /// Shown by RunPhase when ViewModel.RunPhase1 is off and the instrumented build is skipped.
        /// </summary>
        public override string SkipPhase1Message
        {
            get
            {
                return Resources.SKIPPING_INSTRUMENTATION;
            }
        }

        public override string RunPhase1Tooltip
        {
            get
            {
                return PGOXamlResources.PHASE1_PGO_TOOLTIP;
            }
        }

        #endregion

        #region ApplicationRun

        public override string Phase2
        {
            get
            {
                return PGOXamlResources.PHASE2;
            }
        }

        #endregion

        #region Optimization

        public override string RunPhase3Tooltip
        {
            get
            {
                return PGOXamlResources.PHASE3_PGO_TOOLTIP;
            }
        }
        /// <summary>
        /// The two methods offered for selection. The chosen one, held in SelectedPGOMethod,
        /// decides which switch values PGOPhaseToString returns and whether RunBuildAction turns
        /// the profile folder into a per-process file name.
        /// </summary>
        private ObservableCollection<PGOMethod> _pgoMethods = new ObservableCollection<PGOMethod>()
        {
            PGOMethod.InstrumentClang,
            PGOMethod.InstrumentLLVM
        };
        public PGOMethod SelectedPGOMethod
        {
            get 
            {
                return _selectedPGOMethod;
            }
            // Notifies the two switch-text properties because both are computed from this value.
            // The dirty flag is set on every assignment, even when the method is unchanged.
            set 
            {
                _selectedPGOMethod = value;
                NotifyPropertyChanged("SelectedOptimizeOption");
                NotifyPropertyChanged("SelectedOptimizeOptionExpanded");
                SetDirty(true);
            }
        }
        protected PGOMethod _selectedPGOMethod;
        /// <summary>
        /// Recomputed on each read from SelectedPGOMethod with no cached state, and returns the
        /// same text as SelectedOptimizeOptionExpanded.
        /// </summary>
        public virtual string SelectedOptimizeOption
        {
            get
            {
                return PGOCompilerOptionConverter.GetOptimizeSwitch(this.SelectedPGOMethod);

            }
        }

        public virtual ObservableCollection<PGOMethod> PGOMethods
        {
            get
            {
                return _pgoMethods;
            }
        }
        public virtual string SelectedOptimizeOptionExpanded
        {
            get
            {
                return PGOCompilerOptionConverter.GetOptimizeSwitch(this.SelectedPGOMethod);
            }
        }
        #endregion

        /// <summary>
        /// Converts the phase keywords to strings.
        /// </summary>
        /// <param name="pgoOptions">The pgo phase.</param>
        /// <returns></returns>
        protected virtual string PGOPhaseToString(PGOOption pgoOptions)
        {
            // Instrument and Optimize depend on the method: InstrumentLLVM gives the LLVM
            // variants, and any other method, InstrumentClang included, gives the plain names. The
            // data-layout and function-order instrument phases pick thread-safe variants when
            // InstrumentThreadSafe is set. A value not listed returns null.
            switch (pgoOptions)
            {
                case PGOOption.Instrument:
                    if(this.SelectedPGOMethod == PGOMethod.InstrumentLLVM)
                    {
                        return "PGOInstrumentLLVM";
                    }
                    else
                    {
                        return "PGOInstrument";
                    }
                case PGOOption.Optimize:
                    if (this.SelectedPGOMethod == PGOMethod.InstrumentLLVM)
                    {
                        return "PGOOptimizeLLVM";
                    }
                    else
                    {
                        return "PGOOptimize";
                    }
                case PGOOption.InstrumentDataLayout:
                    return InstrumentThreadSafe ? "PGOEnhancedInstrumentTS" : "PGOEnhancedInstrument";
                case PGOOption.OptimizeAll:
                    return "PGOOptimizeAll";
                case PGOOption.OptimizeDataLayout:
                    return "PGOOptimizeDataOrder";
                case PGOOption.InstrumentFunctionOrder:
                    return InstrumentThreadSafe ? "PGOEnhancedInstrumentFuncOrderTS" : "PGOEnhancedInstrumentFuncOrder";
                case PGOOption.OptimizeFunctionOrder:
                    return "PGOOptimizeFuncOrder";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs the build action.
        /// </summary>
        /// <param name="pgoPhase">The pgo phase.</param>
        protected virtual void RunBuildAction(PGOOption pgoPhase)
        {
            // Non-C++ projects get no property changes, but the solution build after the loop
            // still runs for all of them.
            foreach (ProjectEx project in SelectedProjects)
            {
                if (project.IsCppProject)
                {
                    // A COMException while reading or writing one project's properties is
                    // swallowed, so the remaining projects are still configured and the build
                    // still starts.
                    try
                    {
                        // set the corresponding profile switches
                        string profileDirectory = Utils.GetFullPath(RefProject.Evaluate(SelectedProjects[0], ProfileDirectory), RefProject.GetProjectDirectory(SelectedProjects[0]), false);
                        // Only Instrument and Optimize write the PGO switches; any other phase
                        // value goes straight to the toolset check below.
                        if (pgoPhase.Equals(PGOOption.Instrument))
                        {
                            PropHelper.SetProperty(project.ActiveVCConfiguration, "IclProfileGuidedOptimization", PGOPhaseToString(pgoPhase));
                            PropHelper.SetProperty(project.ActiveVCConfiguration, "IclCodeCoverageOperations", "Disabled");
                            if (this.SelectedPGOMethod == PGOMethod.InstrumentClang)
                            {
                                // Project.Name is read on the main thread. The clang method's
                                // switch takes a file name (the LLVM method's takes the folder):
                                // each project gets its own <name><process id>.profraw files
                                // inside the profile directory, one per run.
                                ThreadHelper.JoinableTaskFactory.Run(async () => {
                                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                                    // Example: folder C:\p\pgo and project App give
                                    // C:\p\pgo\App%p.profraw.
                                    profileDirectory = Path.Combine(profileDirectory, project.Project.Name + "%p.profraw");
                                });
                            }
                            PropHelper.SetProperty(project.ActiveVCConfiguration, "IclProfileDirectory", profileDirectory);
                        }
                        else if (pgoPhase.Equals(PGOOption.Optimize))
                        {
                            PropHelper.SetProperty(project.ActiveVCConfiguration, "IclProfileGuidedOptimization", PGOPhaseToString(pgoPhase));
                            PropHelper.SetProperty(project.ActiveVCConfiguration, "IclCodeCoverageOperations", "Disabled");
                            // The optimize switch points at the merged data file inside the folder
                            // rather than at the folder itself.
                            profileDirectory = Path.Combine(profileDirectory, PGOProfileDataFile);
                            PropHelper.SetProperty(project.ActiveVCConfiguration, "IclProfileDirectory", profileDirectory);
                        }

                        // The runtime-library step runs for both phases, but only when the toolset
                        // text equals exactly "Intel C++ Compiler 2021"; an empty or different
                        // toolset skips it.
                        string toolSet = PropHelper.TryGetProperty(project.ActiveVCConfiguration, "ConfigurationGeneral", "PlatformToolset", true);
                        if (!String.IsNullOrEmpty(toolSet) && toolSet.Equals("Intel C++ Compiler 2021"))
                        {
                            string compilerInstallDir = Path.Combine(RefProject.Evaluate(project, "$(icInstallDir)"), "lib\\clang");
                            PlatformType pltType = RefProject.GetPlatformType(SelectedProjects[0]);
                            string[] filesLibRes = Array.Empty<string>();
                            string toolLibDir = String.Empty;
                            string libName;

                            // The platform of the first selected project picks the library for all
                            // projects: ia32 gives the i386 name, and any other platform gives
                            // x86_64.
                            if(pltType == PlatformType.ia32)
                            {
                                libName = @"clang_rt.profile-i386.lib";
                            }
                            else
                            {
                                libName = @"clang_rt.profile-x86_64.lib";
                            }

                            // Searched recursively below lib\clang in the compiler install folder
                            // of the current project.
                            filesLibRes = Directory.GetFiles(compilerInstallDir, libName, SearchOption.AllDirectories);
                            if (filesLibRes.Length > 0)
                            {
                                // When several copies exist, the paths are sorted and the last one
                                // is taken. For example, ...\clang\13\... and ...\clang\14\...
                                // yield the folder under 14. When none is found, the linker
                                // settings stay unchanged.
                                Array.Sort(filesLibRes);
                                toolLibDir = Path.GetDirectoryName(filesLibRes[filesLibRes.Length - 1]);

                                string libDir = PropHelper.TryGetProperty(project.ActiveVCConfiguration, "VCLinkerTool", "AdditionalLibraryDirectories", true);
                                // Prepended only when the property can be read and does not
                                // already contain the folder as a substring, so repeated builds do
                                // not add it twice; the library name below follows the same rule.
                                if (libDir != null && !libDir.Contains(toolLibDir))
                                    PropHelper.SetProperty(project.ActiveVCConfiguration, "VCLinkerTool", "AdditionalLibraryDirectories", toolLibDir + ";" + libDir);

                                string additionalDependencies = PropHelper.TryGetProperty(project.ActiveVCConfiguration, "VCLinkerTool", "AdditionalDependencies", true);
                                if (additionalDependencies != null && !additionalDependencies.Contains(libName))
                                    PropHelper.SetProperty(project.ActiveVCConfiguration, "VCLinkerTool", "AdditionalDependencies", libName + ";" + additionalDependencies);
                            }
                        }
                    }
                    catch (COMException)
                    {
                    }
                }
            }
            // The solution-events handler is created and advised before the build command, so it
            // is subscribed before the build starts.
            UpdateSolutionEventsHandler = new UpdateSolutionEventsHandler(this);
            UpdateSolutionEventsHandler.AdviseUpdateSolutionEvents();
            DteUtilities.Dte.ExecuteCommand("Build.BuildSolution", String.Empty);
            // In debug mode the method returns without touching the progress dialog; otherwise a
            // visible progress dialog is closed through its OK action.
            if (DteUtilities.Dte.Mode == vsIDEMode.vsIDEModeDebug)
                return;
            if (ApplicationRunHelper.ProgressDialog.IsVisible)
                ApplicationRunHelper.ProgressDialog.OnButtonClick(ButtonAction.OK);
        }

        /// <summary>
        /// Resets the options.
        /// </summary>
        protected override void ResetOptions()
        {
            // Clears, for each C++ project, the three properties that RunBuildAction writes, then
            // saves the project.
            foreach (ProjectEx project in SelectedProjects)
            {
                if (project.IsCppProject)
                {
                    PropHelper.SetProperty(project.ActiveVCConfiguration, "IclProfileGuidedOptimization", null, true);
                    PropHelper.SetProperty(project.ActiveVCConfiguration, "IclCodeCoverageOperations", null, true);
                    PropHelper.SetProperty(project.ActiveVCConfiguration, "IclProfileDirectory", null, true);
                    // The DTE project object is used on the main thread, so the save is marshalled
                    // there and waited on synchronously.
                    ThreadHelper.JoinableTaskFactory.Run(async () => {
                        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                    
                        project.Project.Save(String.Empty);
                    });
                }
            }
        }

        /// <summary>
        /// Sets the states.
        /// </summary>
        protected override void SetStates()
        {
            //1. Phase 1 - Instrument

            currentInstrumentPhase = PGOOption.Instrument;        
            //3. Phase 3 - Optimization

            currentOptimizePhase = PGOOption.Optimize;
        }

        /// <summary>
        /// Runs the phase.
        /// </summary>
        public override void RunPhase()
        {
            // The base step runs first, then the switch handles the current action.
            base.RunPhase();
            switch (ActionHelper.CurrentAction)
            {
                // CurrentAction moves to SaveInstrumentationLog before anything else. The skip
                // path's recursive call then lands on the log step, and so does the next call
                // after the build.
                case ProviderAction.Instrument:
                    ActionHelper.PreviousAction = ProviderAction.Instrument;
                    ActionHelper.CurrentAction = ProviderAction.SaveInstrumentationLog;
                    if (!ViewModel.RunPhase1)
                    {
                        ShowStatusMessage(SkipPhase1Message);
                        RunPhase();
                        break;
                    }
                    // With one project, its name is read on the main thread for the message; with
                    // several, a generic message is shown.
                    if (SelectedProjects.Count == 1)
                    {
                        String name = ThreadHelper.JoinableTaskFactory.Run(async () => {
                            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                            return SelectedProjects[0].Project.Name;
                        });
                        ShowStatusMessage(String.Format(CultureInfo.CurrentCulture, GeneratingApplicationFromProject, name));
                    }
                    else
                    {
                       
                        ShowStatusMessage(GeneratingApplication);
                    }
                    RunBuildAction(currentInstrumentPhase);
                    break;
                // Advances to RunApplication and logs, marking the log as skipped when phase 1 was
                // off; it does not recurse.
                case ProviderAction.SaveInstrumentationLog:
                    ActionHelper.CurrentAction = ProviderAction.RunApplication;
                    Logger.Run(ProviderAction.SaveInstrumentationLog, !ViewModel.RunPhase1);
                    break;
                // When the run starts, CurrentAction is left at RunApplication; only the skip path
                // moves it to SaveRunLog.
                case ProviderAction.RunApplication:
                    ActionHelper.PreviousAction = ProviderAction.RunApplication;
                    if (!ViewModel.RunPhase2)
                    {
                        ShowStatusMessage(Resources.SKIPPING_APPLICATION_RUN);
                        ActionHelper.CurrentAction = ProviderAction.SaveRunLog;
                        RunPhase();
                        break;
                    }
                    RunApplications();
                    break;
                case ProviderAction.SaveRunLog:
                    ActionHelper.CurrentAction = ProviderAction.ProfMerge;
                    Logger.Run(ProviderAction.SaveRunLog, !ViewModel.RunPhase2);
                    break;
                // With phase 3 off, the flow jumps straight to SaveOptimizationLog and bypasses
                // Optimize; otherwise Optimize is recorded as next before the merge starts.
                case ProviderAction.ProfMerge:
                    if (!ViewModel.RunPhase3)
                    {
                        ShowStatusMessage(Resources.SKIPPING_OPTIMIZATION);
                        ActionHelper.PreviousAction = ProviderAction.ProfMerge;
                        ActionHelper.CurrentAction = ProviderAction.SaveOptimizationLog;
                        RunPhase();
                        break;
                    }
                    ActionHelper.PreviousAction = ProviderAction.ProfMerge;
                    ActionHelper.CurrentAction = ProviderAction.Optimize;
                    ExecuteProfmergeBinary();
                    break;
                // Records SaveOptimizationLog as next first, so the skip and missing-data paths
                // both recurse into the final logging step.
                case ProviderAction.Optimize:
                    ActionHelper.PreviousAction = ProviderAction.Optimize;
                    ActionHelper.CurrentAction = ProviderAction.SaveOptimizationLog;
                    if (!ViewModel.RunPhase3)
                    {
                        ShowStatusMessage(Resources.SKIPPING_OPTIMIZATION);
                        RunPhase();
                        break;
                    }
                    // Without profile data an error is recorded and shown and the optimization log
                    // is written as skipped. The recursion then runs SaveOptimizationLog and
                    // Finalize, so the workflow ends instead of waiting.
                    if (!ProfileDataExist)
                    {
                        ErrorMessage = Resources.ERR_NO_FEEDBACK_FILES;
                        ErrorCode = ProfilerErrorResult.NoProfileInfo;
                        ShowErrorMessage(ErrorMessage);
                        Logger.Run(ProviderAction.SaveOptimizationLog, true);
                        RunPhase();
                        break;
                    }

                    if (SelectedProjects.Count == 1)
                    {
                        ThreadHelper.JoinableTaskFactory.Run(async () => {
                            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                            ShowStatusMessage(String.Format(CultureInfo.CurrentCulture, Resources.OPTIMIZING, SelectedProjects[0].Project.Name));
                        });                        
                    }
                    else
                    {
                        ShowStatusMessage(Resources.OPTIMIZING1);
                    }
                    RunBuildAction(currentOptimizePhase);
                    break;
                // Writes the last log, then recurses into Finalize, which calls Finish(true).
                case ProviderAction.SaveOptimizationLog:
                    Logger.Run(ProviderAction.SaveOptimizationLog, !ViewModel.RunPhase3);
                    ActionHelper.CurrentAction = ProviderAction.Finalize;
                    RunPhase();
                    break;
                case ProviderAction.Finalize:
                    Finish(true);
                    break;
            }
        }
        /// <summary>
        /// Returns the path to the bin dir in the Intel compiler install
        /// </summary>
        /// <param name="unevaluatedToolDir"></param>
        /// <returns> bin-llvm path in Intel(R) oneAPI DPC++ compiler installation</returns>
        protected string GetIntelLLVMToolDir(out string unevaluatedToolDir)
        {
            // Set first so callers get an empty string on the non-C++ path.
            unevaluatedToolDir = String.Empty;
            string intelCompilerInstallDir;
            string internalLayout;

            // Only the first selected project is consulted. A non-C++ project returns an empty
            // path, which ExecuteProfmergeBinary treats as a reason to stop.
            if (SelectedProjects[0].IsCppProject)
            {
                intelCompilerInstallDir = RefProject.Evaluate(SelectedProjects[0], "$(ICInstallDir)");
                internalLayout = RefProject.Evaluate(SelectedProjects[0], "$(InstallationLayout)");
            }
            else
                return String.Empty;

            string toolDir = Path.Combine(intelCompilerInstallDir, "bin");

            if (internalLayout.Equals("V1", StringComparison.OrdinalIgnoreCase))
            {
                toolDir = Path.Combine(intelCompilerInstallDir, "bin-llvm");
                unevaluatedToolDir = @"$(ICInstallDir)bin\bin-llvm\";
            }
            else
            {
                toolDir = Path.Combine(intelCompilerInstallDir, "bin", "compiler");
                unevaluatedToolDir = @"$(ICInstallDir)bin\compiler\";
            }
            return toolDir;
        }
        /// <summary>
        /// Executes the profmerge binary.
        /// </summary>
        protected virtual void ExecuteProfmergeBinary()
        {           
            string profileDirectory;
            // The merge runs only when the first selected project is C++; otherwise it returns
            // without launching anything.
            if (SelectedProjects[0].IsCppProject)
            {
                RefProject.Evaluate(SelectedProjects[0], "$(icInstallDir)");
                RefProject.Evaluate(SelectedProjects[0], "$(InstallationLayout)");
            }
            else
            {
                return;
            }
            string toolName = "llvm-profdata.exe";

            string toolDir;
            string arguments;
            string relativeDirectory;
            AppDataViewModel appData;
            LaunchInfo launchInfo;
            string rawDir;

            // An empty tool folder from GetIntelLLVMToolDir stops the merge before any status
            // message is shown.
            toolDir = GetIntelLLVMToolDir(out rawDir);
            if (String.IsNullOrEmpty(toolDir))
            {
                return;
            }

            ShowStatusMessage(Resources.MERGING);
            ShowStatusMessage(String.Format(CultureInfo.CurrentCulture, Resources.EXECUTING, toolName));

            // Computed the same way as in RunBuildAction, so the merge works in the folder where
            // the instrumented runs wrote their raw files.
            profileDirectory = Utils.GetFullPath(RefProject.Evaluate(SelectedProjects[0], ProfileDirectory), 
                                            RefProject.GetProjectDirectory(SelectedProjects[0]), false);

            // The working directory is given relative to the startup project's directory.
            // MakeRelativeUri returns forward slashes and escaped characters (a space becomes %20),
            // which are unescaped.
            Uri baseUri = new Uri(RefProject.GetProjectDirectory(DataProvider.StartupProject));
            // Example: startup folder C:\Work\App\ and profile folder C:\Work\pgo give ../pgo.
            Uri fileUri = new Uri(profileDirectory);
            relativeDirectory = Uri.UnescapeDataString(baseUri.MakeRelativeUri(fileUri).ToString());
            
            // Names PGO.profdata as the output and passes *.profraw as the inputs, relative to the
            // working directory. With the clang method these are the per-project, per-process
            // files named in RunBuildAction.
            arguments = "merge -output=PGO.profdata *.profraw";


            appData = new AppDataViewModel
            {               
                ApplicationExpanded = Path.Combine(toolDir, toolName),
                ArgumentsExpanded = arguments,
                DirectoryExpanded = relativeDirectory
            };



            // The tool runs with the project environment merged in, and is launched for the
            // startup project through ApplicationRunHelper.RunWorker.
            appData.Environment = ProjectEnvironment;
            appData.MergeEnvironment = true;
            launchInfo = new LaunchInfo(DataProvider.StartupProject, appData);
            AppRunParam appRunParam = new AppRunParam(appData, false, launchInfo);
            ApplicationRunHelper.RunWorker(appRunParam);
        }
    }
}

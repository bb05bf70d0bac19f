namespace Intel.CommonTools
{
    using Intel.Misc.Utilities;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Task = System.Threading.Tasks.Task;

    /// <summary>
    /// Inherit from the DataProvider to gather the profiling data. This class will keep track of all the necessary information as well as the data gathered.
    /// This class also communicates with the ToolWindowPane associated with it, and provides all the information/data that it displays in the 
    /// ToolWindowPane's view.
    /// </summary>
    class CodeCoverageProvider : DataProvider
    {
        private static readonly Guid PANE_GUID = new Guid("E5967C29-1FC5-4D3E-8FD9-0E3BDBCFFD19");

        #region Public Properties

        /// <summary>
        /// A map of CodeCoverage properties
        /// </summary>
        public SerializableDictionary<string, object> PropertiesMap { get; set; }
        public Options CodeCovOptions { get; private set; }

        #endregion Public Properties

        #region Internal Properties

        /// <summary>
        /// Gets the title to be displayed on the tab for the provider.
        /// </summary>
        internal override string Title { get { return Resources.CODE_COVERAGE; } }

        internal string CodeCovCommandLine { get; set; }

        internal string ProfmergeCommandLine { get; set; }
        #endregion Internal Properties

        #region Protected Properties

        /// <summary>
        /// Gets the GUID of the pane.
        /// </summary>
        protected override Guid PaneGuid { get { return PANE_GUID; } }
        #endregion Protected Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeCoverageProvider"/> class.
        /// </summary>
        /// <param name="optionsPage"> An automation object. Used to access other user configurable options for the extension. </param>
        internal CodeCoverageProvider(DialogPage optionsPage)
            : base(optionsPage)
        {
            // If the base constructor failed, CodeCovOptions and the command lines stay unset.
            if (this.ErrorCode != ProfilerErrorResult.Ok)
            {
                return;
            }

            CreateProperties();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeCoverageProvider"/> class.
        /// </summary>
        /// <param name="projectNames"> Names of the projects that are selected by the user. </param>
        /// <param name="command"> This is used if the profiler is invoked from a command line. Otherwise, it will be null. This is the application that we need to execute. </param>
        /// <param name="arguments"> This is used if the profiler is invoked from a command line. Otherwise, it will be null. These arguments are arguments for the command. </param>
        /// <param name="directory"> This is used if the profiler is invoked from a command line. Otherwise, it will be null. This is the directory that the command will run in. </param>
        /// <param name="environment"> This is used if the profiler is invoked from a command line. Otherwise, it will be null. This is the environment the command will run with. </param>
        /// <param name="mergeEnvironment"> If true, when a project is selected, the environment specified will be merged with the enviornment of the project. </param>
        internal CodeCoverageProvider(string[] projectNames, string command, string arguments, string directory, string environment, bool mergeEnvironment)
            : base(projectNames, command, arguments, directory, environment, mergeEnvironment)
        {
            CreateProperties();
        }
        #endregion Constructors

        #region Internal Methods

        /// <summary>
        /// The saved options replace the defaults, so the command lines are built again from them.
        /// </summary>
        internal override void LoadFromStorage()
        {
            base.LoadFromStorage();
            CreateProperties();
        }

        #endregion Internal Methods

        #region Protected Methods

        private async Task<string> GetProjectNameAsync()
        {
            // DTE project objects may only be read on the UI thread.
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            return SelectedProjects[0].Project.Name;
        }

        /// <summary>
        /// This run the build on the selected projects.
        /// </summary>
        /// <param name="pgoPhase"> Specifies WHICH PHASE of PGO the build should produce binaries for. </param>
        protected void RunBuildAction(PGOOption pgoPhase)
        {
            foreach (var project in SelectedProjects)
            {
                if (project.IsCppProject)
                {
                    try
                    {
                        // These settings turn on instrumented builds for code coverage for each
                        // C++ project in its active configuration.
                        PropHelper.SetProperty(project.ActiveVCConfiguration, "IclProfileGuidedOptimization", "PGOInstrument");
                        PropHelper.SetProperty(project.ActiveVCConfiguration, "IclCodeCoverageOperations", "InstrumentForCodeCoverage");
                        string profileDirectory = Utils.GetFullPath(RefProject.Evaluate(this.SelectedProjects[0], this.ProfileDirectory), RefProject.GetProjectDirectory(this.SelectedProjects[0]), false);
                        // Reading Project.Name requires the UI thread, so the combine is done
                        // after switching to it.
                        profileDirectory = ThreadHelper.JoinableTaskFactory.Run(async () =>
                        {
                            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                            // Each project writes its own raw profile files, named after the
                            // project and the run's process id, inside the shared profile
                            // directory. That directory is resolved from the first selected project.
                            return Path.Combine(profileDirectory, $"{project.Project.Name}%p.profraw");
                        });
                        PropHelper.SetProperty(project.ActiveVCConfiguration, "IclProfileDirectory", profileDirectory);
                        PropHelper.TryGetProperty(project.ActiveVCConfiguration, "ConfigurationGeneral", "PlatformToolset", true);
                    }
                    catch (COMException)
                    {
                        // Not all projects support this settings
                        // e.g. Wix projects VC config object exists but this setting doesn't
                    }
                }
            }

            // The solution events handler is advised before the build starts, so build completion
            // is observed and the workflow can move on.
            UpdateSolutionEventsHandler = new UpdateSolutionEventsHandler(this);
            UpdateSolutionEventsHandler.AdviseUpdateSolutionEvents();

            DteUtilities.Dte.ExecuteCommand("Build.BuildSolution", "");
            _ = DteUtilities.Dte.Mode;
        }

        /// <summary>
        /// Reset program optimization options.
        /// </summary>
        protected override void ResetOptions()
        {
            foreach (var project in SelectedProjects)
            {
                if (project.IsCppProject)
                {
                    // Setting null clears the values set in RunBuildAction. The project is then
                    // saved so the cleared settings persist.
                    PropHelper.SetProperty(project.ActiveVCConfiguration, "IclProfileGuidedOptimization", (string)null, true);
                    PropHelper.SetProperty(project.ActiveVCConfiguration, "IclCodeCoverageOperations", (string)null, true);
                    PropHelper.SetProperty(project.ActiveVCConfiguration, "IclProfileDirectory", (string)null, true);

                    ThreadHelper.JoinableTaskFactory.Run(async () =>
                    {
                        // Project.Save must run on the UI thread.
                        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                        project.Project.Save("");
                    });
                }
            }
        }

        /// <summary>
        /// Modified RunPhase to handle "View Profile Results". 
        /// </summary>
        public override void RunPhase()
        {
            base.RunPhase();

            switch (ActionHelper.CurrentAction)
            {
                case ProviderAction.Instrument:
                    ActionHelper.PreviousAction = ProviderAction.Instrument;
                    // The next action is stored before any work starts, because each phase ends by
                    // calling RunPhase again (directly or when its build, run or tool finishes)
                    // and the switch resumes from whatever CurrentAction holds then.
                    ActionHelper.CurrentAction = ProviderAction.SaveInstrumentationLog;
                    // When phase 1 is turned off, RunPhase is called again at once, so the flow
                    // goes straight to SaveInstrumentationLog without building.
                    if (!ViewModel.RunPhase1)
                    {
                        ShowStatusMessage(Resources.SKIPPING_INSTRUMENTATION);
                        this.RunPhase();
                        break;
                    }

                    if (SelectedProjects.Count == 1)
                    {
                        string projName = ThreadHelper.JoinableTaskFactory.Run(async () =>
                        {
                            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                            return SelectedProjects[0].Project.Name;
                        });
                        ShowStatusMessage(string.Format(CultureInfo.CurrentCulture, GeneratingApplicationFromProject, projName));
                    }
                    else ShowStatusMessage(GeneratingApplication);

                    RunBuildAction(PGOOption.CodeCoverage);
                    break;
                case ProviderAction.SaveInstrumentationLog:
				    // This is set before Logger.Run so that the call back into RunPhase after the
				    // log is saved reaches RunApplication.
				    ActionHelper.CurrentAction = ProviderAction.RunApplication;
                    Logger.Run(ProviderAction.SaveInstrumentationLog, !ViewModel.RunPhase1);
                    break;
                case ProviderAction.RunApplication:
                    ActionHelper.PreviousAction = ProviderAction.RunApplication;
                    if (!ViewModel.RunPhase2)
                    {
                        ShowStatusMessage(Resources.SKIPPING_APPLICATION_RUN);
                        // Skipping the run jumps to SaveRunLog, so the log step is still recorded
                        // for a skipped phase.
                        ActionHelper.CurrentAction = ProviderAction.SaveRunLog;
                        this.RunPhase();
                        break;
                    }
                    RunApplications();
                    break;
                case ProviderAction.SaveRunLog:
                    ActionHelper.CurrentAction = ProviderAction.ProfMerge;
                    Logger.Run(ProviderAction.SaveRunLog, !ViewModel.RunPhase2);
                    break;
                case ProviderAction.ProfMerge:
                    if (!ViewModel.RunPhase3)
                    {
                        ShowStatusMessage(Resources.SKIPPING_REPORT_GENERATION);
                        // Skipping report generation goes past both tool runs to SaveReportLog, so
                        // CodeCoverage and GenerateReport never read an ExitCode here.
                        ActionHelper.CurrentAction = ProviderAction.SaveReportLog;
                        this.RunPhase();
                        break;
                    }
                    ActionHelper.PreviousAction = ProviderAction.ProfMerge;
                    // CurrentAction already names the next step, so when llvm-profdata finishes,
                    // RunPhase checks its ExitCode in the CodeCoverage case.
                    ActionHelper.CurrentAction = ProviderAction.CodeCoverage;
                    ExecuteCodeCoverageBinary(ProviderAction.ProfMerge);
                    break;
                case ProviderAction.CodeCoverage:
                    // ExitCode is the result of the llvm-profdata merge just launched. Any nonzero
                    // value ends the workflow with no report and Finish(false).
                    if (ExitCode != 0)
                    {
                        ActionHelper.CurrentAction = ProviderAction.None;
                        ShowStatusMessage(Resources.NO_REPORT);
                        Logger.Run(ProviderAction.Finalize, true);
                        Finish(false);
                        break;
                    }
                    ActionHelper.PreviousAction = ProviderAction.CodeCoverage;
                    ActionHelper.CurrentAction = ProviderAction.GenerateReport;
                    ExecuteCodeCoverageBinary(ProviderAction.CodeCoverage);
                    break;
                case ProviderAction.GenerateReport:
                    // ExitCode here comes from llvm-cov. A failed report is never shown, and the
                    // SaveReportLog step is skipped.
                    if (ExitCode != 0)
                    {
                        ActionHelper.CurrentAction = ProviderAction.None;
                        ShowStatusMessage(Resources.NO_REPORT);
                        Logger.Run(ProviderAction.Finalize, true);
                        Finish(false);
                        break;
                    }
                    ShowReport();
                    ActionHelper.CurrentAction = ProviderAction.SaveReportLog;
                    this.RunPhase();
                    break;
                case ProviderAction.SaveReportLog:
                    Logger.Run(ProviderAction.SaveReportLog, !ViewModel.RunPhase3);
                    ActionHelper.CurrentAction = ProviderAction.Finalize;
                    this.RunPhase();
                    break;
                case ProviderAction.Finalize:
                    Finish(true);
                    break;
                case ProviderAction.Optimize:
                    break;
                case ProviderAction.SaveOptimizationLog:
                    break;
            }
        }

        private async Task ShowReportAsync()
        {
            var isHtml = true;
            // With no cc_format entry the report is treated as HTML. Any other value means text,
            // so the path becomes index.txt.
            if (PropertiesMap.ContainsKey("cc_format"))
            {
                if (!PropertiesMap["cc_format"].ToString().Equals("html"))
                {
                    isHtml = false;
                }
            }

            string reportPath = Utils.GetFullPath(RefProject.Evaluate(SelectedProjects[0], ProfileDirectory), RefProject.GetProjectDirectory(SelectedProjects[0]), false);
            // The path must match the -output-dir used for llvm-cov, e.g. <profile dir>\code
            // coverage\index.html.
            reportPath = Path.Combine(reportPath, "code coverage\\index.html");
            if (!isHtml)
            {
                reportPath = Path.ChangeExtension(reportPath, "txt");
            }
            // When no report file exists, nothing is shown and no message is written.
            if (File.Exists(reportPath))
            {
                await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

                // Passing true creates the tool window when it does not exist yet, so a null
                // result here means creation failed.
                CodeCovReportWindow window = IntelCommonPkg.Package.FindToolWindow(typeof(CodeCovReportWindow), 0, true) as CodeCovReportWindow;
                if (window == null || window.Frame == null)
                {
                    ErrorHandler.ThrowOnFailure(OutputWindow.OutputString(Resources.CAN_NOT_CREATE_TOOL_WINDOW));
                    throw new NotSupportedException(Resources.CAN_NOT_CREATE_TOOL_WINDOW);
                }
                ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
                window.Navigate(reportPath);

                var baseUri = new System.Uri(reportPath);

                // Uri.ToString leaves spaces unescaped, so they are replaced with %20 to keep the
                // written path as one unbroken token, e.g. "code%20coverage".
                ErrorHandler.ThrowOnFailure(OutputWindow.OutputString(string.Format(CultureInfo.CurrentCulture, Resources.REPORT_SAVED_AT, "\"" + baseUri.ToString().Replace(" ", "%20")) + "\"" + "\n"));
            }
        }

        private void ShowReport()
        {
            // This blocks the caller until the report window is shown, so the next phase starts
            // only after that.
            ThreadHelper.JoinableTaskFactory.Run(ShowReportAsync);
        }

#endregion Protected Methods

        #region Private Methods

        private void CreateProperties()
        {
            CodeCovOptions = new Options();
            foreach (var pair in Properties.PropertiesCollection)
            {
                // Each entry holds a CodeCovProperty<T>, whose first generic argument selects T.
                // Entries of other types get no option.
                Type type = pair.Value.GetType().GetGenericArguments()[0];

                if (type == typeof(bool))
                {
                    this.AddProperty<bool>(pair);
                }
                else if (type == typeof(string))
                {
                    this.AddProperty<string>(pair);
                }
                else if (type == typeof(int))
                {
                    this.AddProperty<int>(pair);
                }
            }

            // Values saved earlier override the defaults that were just added.
            if (PropertiesMap != null)
            {
                PropertiesMap.ForEach(pair =>
                {
                    CodeCovOptions[pair.Key] = pair.Value;
                });
            }
            // Rebuilding here makes PropertiesMap and both command lines reflect the merged
            // options.
            UpdateCommandLines();
        }

        /// <summary>
        /// Called when user makes changes to properties. We have to make sure command line is up to date.
        /// </summary>
        internal void UpdateCommandLines()
        {
            // PropertiesMap is replaced rather than updated, so it always matches the current
            // options.
            Properties Properties = new Properties(CodeCovOptions.GetProperties());
            PropertiesMap = Properties.PropertyMap;
            CodeCovCommandLine = Properties.CodeCovCommandLine;
            ProfmergeCommandLine = Properties.ProfmergeCommandLine;
        }

        private void AddProperty<T>(KeyValuePair<string, object> prop)
        {
            CodeCovProperty<T> property = (CodeCovProperty<T>)prop.Value;
            // The group name is taken from the tool the property belongs to, so merge options and
            // report options are listed apart.
            CodeCovOptions.AddProperty<T>(prop.Key, (T)property.DefaultValue, property.Tool == Tool.Profmerge ? Resources.PROFMERGE_OPTIONS : Resources.CODECOV_OPTIONS, property.DisplayName, property.Description);
        }

        /// <summary>
        /// Executes the code coverage tools to merge the raw profile data or to generate the coverage report.
        /// </summary>
        private void ExecuteCodeCoverageBinary(ProviderAction action)
        {
            PlatformType platformType = RefProject.GetPlatformType(SelectedProjects[0]);

            string toolkitDir;
            string installationLayout;

            // Both the toolkit directory and the layout come from C++ project macros. For any
            // other kind of startup selection, no tool is launched.
            if (SelectedProjects[0].IsCppProject)
            {
                toolkitDir = RefProject.Evaluate(SelectedProjects[0], "$(icInstallDir)");
                installationLayout = RefProject.Evaluate(SelectedProjects[0], "$(InstallationLayout)");
            }
            else
            {
                return;
            }

            bool isMergeAction = action == ProviderAction.ProfMerge;
            string binaryName = isMergeAction ? "llvm-profdata.exe" : "llvm-cov.exe";

            string icBinDir;

            // A "V1" layout keeps the LLVM tools in bin-llvm. Any other value uses bin\compiler
            // under the toolkit directory.
            if (installationLayout.Equals("V1"))
            {
                icBinDir = Path.Combine(toolkitDir, "bin-llvm");
            }
            else
            {
                icBinDir = Path.Combine(toolkitDir, "bin", "compiler");
            }

            ShowStatusMessage(isMergeAction ? Resources.MERGING : Resources.GENERATING_REPORT);
            ShowStatusMessage(string.Format(CultureInfo.CurrentCulture, Resources.EXECUTING, binaryName));
            
            string profileDirectory = Utils.GetFullPath(RefProject.Evaluate(SelectedProjects[0], ProfileDirectory), RefProject.GetProjectDirectory(SelectedProjects[0]), false);

            // The tool's working directory is given relative to the startup project directory, unescaped
            // (%20 back to a space). For example, C:\p\app\ and C:\p\app\my prof give "my prof".
            Uri projectDirUri = new Uri(RefProject.GetProjectDirectory(DataProvider.StartupProject));
            Uri profileDirUri = new Uri(profileDirectory);
            string relativeWorkingDir = Uri.UnescapeDataString(projectDirUri.MakeRelativeUri(profileDirUri).ToString());

            string args = (isMergeAction ? "merge " : "show ") + GetParameters(action);

            if (isMergeAction)
            {
                // The merge takes every .profraw file in the working directory. This matches the
                // per-project "<ProjectName><process id>.profraw" names set in RunBuildAction, so
                // all runs of all selected projects are merged into one profile.
                args += " *.profraw";
            }
            else
            {
                // The output directory is relative to the working directory, which is the profile
                // directory. ShowReportAsync looks for the report under this same "code coverage"
                // folder.
                args += " -output-dir=\"code coverage\"";
                // Each application is passed as an -object, so llvm-cov can map the merged
                // counters back to the source of every binary that was run.
                foreach (var model in ViewModel.AppCollection) args += " -object \"" + model.ApplicationExpanded + "\"";
            }

            var modelToRun = new AppDataViewModel()
            {
                ApplicationExpanded = Path.Combine(icBinDir, binaryName),
                ArgumentsExpanded = args,
                DirectoryExpanded = relativeWorkingDir,
                Environment = this.ProjectEnvironment,
                MergeEnvironment = true
            };

            var info = new LaunchInfo(DataProvider.StartupProject, modelToRun);
            ApplicationRunHelper.RunWorker(new AppRunParam(modelToRun, false, info));
        }

        private string GetParameters(ProviderAction action)
        {
            string parameters;

            // The merge uses the profmerge command line. Every other action uses the code coverage
            // command line.
            if (action == ProviderAction.ProfMerge)
            {
                parameters = ProfmergeCommandLine;
            }
            else
            {
                parameters = CodeCovCommandLine;
            }

            return parameters;
        }

        private string GetParamsFromToolsOptions(ProviderAction action)
        {
            string args = string.Empty;

            var options = OptionsPage.AutomationObject as Options;
            // Without an Options automation object, the result is an empty string.
            if (options == null)
                return args;

            // Arguments for the profmerge utility
            if (action == ProviderAction.ProfMerge)
            {
                if ((bool)options["pm_nologo"])
                    args += " -nologo ";
                if ((bool)options["pm_verbose"])
                    args += " -verbose";
            }
            else // Arguments for the code coverage tool
            {
                // A color is passed only when it differs from its default, e.g. -bcolor appears
                // only for a non-Yellow value.
                if ((Color)options["cc_bcolor"] != Color.Yellow)
                    args += " -bcolor " + ((Color)options["cc_bcolor"]).Name;
                if ((Color)options["cc_ccolor"] != Color.White)
                    args += " -ccolor " + ((Color)options["cc_ccolor"]).Name;
                if ((Color)options["cc_fcolor"] != Color.Pink)
                    args += " -fcolor " + ((Color)options["cc_fcolor"]).Name;
                if ((Color)options["cc_icolor"] != Color.White)
                    args += " -icolor " + ((Color)options["cc_icolor"]).Name;
                if ((Color)options["cc_pcolor"] != Color.LightGoldenrodYellow)
                    args += " -pcolor " + ((Color)options["cc_pcolor"]).Name;
                if ((Color)options["cc_ucolor"] != Color.White)
                    args += " -ucolor " + ((Color)options["cc_ucolor"]).Name;
                if ((Color)options["cc_xcolor"] != Color.LightGreen)
                    args += " -xcolor " + ((Color)options["cc_xcolor"]).Name;
                if (!string.IsNullOrEmpty((string)options["cc_mname"]))
                    args += " -mname \"" + options["cc_mname"] + "\"";
                if (!string.IsNullOrEmpty((string)options["cc_maddr"]))
                    args += " -maddr \"" + options["cc_maddr"] + "\"";
                if ((bool)options["cc_nopmeter"])
                    args += " -nopmeter";
            }

            // The trailing space left by " -nologo " is removed here.
            return args.TrimEnd();
        }
        #endregion Private Methods
    }
}

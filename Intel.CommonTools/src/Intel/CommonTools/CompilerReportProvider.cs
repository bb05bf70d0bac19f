/*
 * Links Visual Studio solution, build and selection events to two compiler report tool windows,
 * one for optimization reports and one for inlining reports, and holds the message tables those
 * panes display. On the first C++ or Fortran project build of each build it cleans the report
 * database once. After each project finishes, it finds the report files written since the build
 * started and passes them to MessageParser. It then refreshes the panes, either after every
 * project or once at build end, depending on the scope recorded by SetBuildScope. SetBuildScope
 * and OnBuildDone reset the per-build flags and the parsed-project set. DTE and window-frame calls
 * are made on the main thread through JoinableTaskFactory.Run, which blocks the caller until they
 * finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.IO;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using Intel.Misc.Utilities;

using Intel.Compiler.IDE.OptReports.DB;
using DB = Intel.Compiler.IDE.OptReports.DB;

namespace Intel.CommonTools
{
    internal class CompilerReportProvider
    {
        // ctors

        public CompilerReportProvider
        (
             IntelCommonPkg package
           , Options options
        )
        {
            this.package = package;
            this.options = options;
        }

        // events

        public event EventHandler DataReady;

        /// <summary>
        /// Passed through to pane.Refresh. SolutionLoaded is the only kind
        /// UpdateCompilerToolWindows handles while the database is invalid, and SelectionChanged is
        /// the only kind UpdateCompilerOptReportToolWindow acts on.
        /// </summary>
        internal enum EventKind
        {
            SolutionLoaded, BuildDone, BuildClean, SelectionChanged, SourceFileLoaded
        };

        // internal

        internal TagsCollection LoopBasedHeaderMessagesInToolWindowTable
        {
            // Header rows for the optimization-report window; ShowOptReportToolWindow opens that
            // pane only when this is non-null and has at least one row, and Reset clears it for an
            // OptReportPane.
            get;
            set;
        }
        internal TagsCollection LoopBasedHeaderMessagesInAdornmentTable
        {
            get;
            set;
        }
        internal Collection<LoopBasedDetailedMessage> LoopBasedMessagesInToolWindowTable
        {
            get;
            set;
        }
        internal Collection<LoopBasedDetailedMessage> LoopBasedMessagesInAdornmentTable
        {
            get;
            set;
        }
        internal ICollection<SimpleDetailedMessage> SimpleMessagesTable
        {
            get;
            set;
        }
        /// <summary>
        /// Inlining rows keyed by a uint; ShowInlineReportToolWindow opens the inline pane only
        /// when this holds at least one entry.
        /// </summary>
        internal KeyedCollection<uint, InliningData> InlineMessagesTable
        {
            get;
            set;
        }
        internal ICollection<InliningOptionsData> InlineOptionsTable
        {
            get;
            set;
        }
        internal ICollection<InliningFootnotesData> InlineFootnotesTable
        {
            get;
            set;
        }

        public Expression<Func<LoopBasedDetailedMessage, bool>> AdornmentDetailsFilterPredicate
        {
            get;set;
        }

        public Expression<Func<LoopBasedDetailedMessage, bool>> ToolWindowDetailsFilterPredicate
        {
            get;set;
        }

        public Func<InliningData, bool> InliningToolWindowDetailsFilterPredicateCompiled
        {
            get;set;
        }

        private bool ShowOptReportToolWindow
        {
            // Needs both the user option and at least one header row, so with the option on but
            // zero rows the pane stays closed after a build.
            get
            {
                bool show = (bool)this.options["ShowCompilerOptReport"];
                return show && LoopBasedHeaderMessagesInToolWindowTable != null && LoopBasedHeaderMessagesInToolWindowTable.Count > 0;
            }
        }
        private bool ShowInlineReportToolWindow
        {
            get
            {
                bool show = (bool)this.options["ShowCompilerInlineReport"];
                return show && InlineMessagesTable != null && InlineMessagesTable.Count > 0;
            }
        }

        internal bool IsSolutionLoaded
        {
            // Usable from any thread: the caller blocks while the main thread reads
            // Solution.IsOpen from DTE.
            get
            {
                return ThreadHelper.JoinableTaskFactory.Run(async () =>
                {
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                    return DteUtilities.Dte.Solution.IsOpen;
                });
            }
        }

        internal bool DataBaseCleaned
        {
            // Only this class reads it: OnBuildProjConfigBegin sets it so the database is cleaned
            // once per build, and OnBuildDone clears it for the next build.
            private get; set;
        }

        // public

        public string RegistryPath
        {
            get { return @"HKEY_CURRENT_USER\" + Utilities.VSRegistryPath + "OptReport"; }
        }

        // internal methods

        internal void Reset(BaseOptReportPane pane)
        {
            // Clears only the tables that belong to the given pane type and skips tables that are
            // still null; a pane of any other type leaves every table untouched.
            if (pane is OptReportPane)
            {
                if (this.LoopBasedHeaderMessagesInToolWindowTable != null)
                    this.LoopBasedHeaderMessagesInToolWindowTable.Clear();
                if (this.LoopBasedMessagesInToolWindowTable != null)
                    this.LoopBasedMessagesInToolWindowTable.Clear();
                if (this.LoopBasedMessagesInAdornmentTable != null)
                    this.LoopBasedMessagesInAdornmentTable.Clear();
                if (this.SimpleMessagesTable != null)
                    this.SimpleMessagesTable.Clear();
                if (this.LoopBasedHeaderMessagesInAdornmentTable != null)
                    this.LoopBasedHeaderMessagesInAdornmentTable.Clear();
            }
            else
                if (pane is InlineReportPane)
                {
                    if (this.InlineMessagesTable != null)
                        this.InlineMessagesTable.Clear();
                    if (this.InlineOptionsTable != null)
                        this.InlineOptionsTable.Clear();
                    if (this.InlineFootnotesTable != null)
                        this.InlineFootnotesTable.Clear();
                }
        }

        internal void UpdateCompilerToolWindows(EventKind @event, bool showPane)
        {
            // Apart from solution load, an invalid database means no refresh and no pane is shown.
            if (@event != EventKind.SolutionLoaded && !DB.DBUtilities.GetInstance().DBIsValid())
                return;

            // GetCompilerReportsPanes creates missing panes, so both report windows are refreshed
            // even if they were never opened.
            GetCompilerReportsPanes().ForEach(pane => pane.Refresh(@event));

            // The non-short-circuit & evaluates both properties but yields the same result as &&;
            // the inline pane is shown before the optimization pane.
            if (ShowInlineReportToolWindow & showPane)
                ShowReport(ReportType.Inline);
            if (ShowOptReportToolWindow & showPane)
                ShowReport(ReportType.Compiler);
        }
        internal void UpdateCompilerOptReportToolWindow(EventKind @event, bool showPane)
        {
            if (@event != EventKind.SelectionChanged)
                return;

            if (!DB.DBUtilities.GetInstance().DBIsValid())
                return;

            // Looks up the pane without creating it, so a window that was never opened is ignored.
            OptReportPane pane = package.FindToolWindow(typeof(OptReportPane), 0, false) as OptReportPane;
            if (pane == null)
                return;

            // Refreshes a visible pane only under the current-project filter, since other filters
            // do not follow the selection; a hidden pane just has ProjectSelectionChanged set.
            if (pane.IsPaneOnScreen)
            {
                if (pane.ContextFilter.IsFilterApplied && pane.ContextFilter.CurrentFilter == KindOfFilter.CurrentProject)
                    pane.Refresh(@event);
            }
            else
                pane.ProjectSelectionChanged = true;
        }

        internal BaseOptReportPane CreateOrShowToolWindow(Type toolWindowType, bool show)
        {
            // Find-or-create: a newly created pane is shown only when show is true, and a failing
            // HRESULT from Show() becomes an exception.
            BaseOptReportPane pane = package.FindToolWindow(toolWindowType, 0, false) as BaseOptReportPane;

            if (pane == null)
                pane = package.CreateToolWindow(toolWindowType) as BaseOptReportPane;

            if (pane != null)
            {
                if (show)
                    ThreadHelper.JoinableTaskFactory.Run(async delegate
                    {
                        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                        IVsWindowFrame windowFrame = pane.Frame as IVsWindowFrame;
                        if (windowFrame != null)
                            ErrorHandler.ThrowOnFailure(windowFrame.Show());
                    }
                    );

                // Each call that returns an OptReportPane passes this provider's handler to it,
                // which re-raises the pane's signal as DataReady.
                if (toolWindowType == typeof(OptReportPane))
                    (pane as OptReportPane).AdviseDataReady(new EventHandler(CompilerReportProvider_DataReady));
            }

            return pane;
        }

        internal IEnumerable<BaseOptReportPane> GetCompilerReportsPanes()
        {
            BaseOptReportPane pane;

            // Lazy iterator: a pane is found or created only when enumeration reaches it, with the
            // inline pane first, and null results are skipped.
            pane = CreateOrShowToolWindow(typeof(InlineReportPane), false);
            if (pane != null)
                yield return pane;

            pane = CreateOrShowToolWindow(typeof(OptReportPane), false);
            if (pane != null)
                yield return pane;
        }

        internal void SetToolWindowUserContext(IVsWindowFrame frame, string keyword)
        {
            // Throws when called off the UI thread, before any frame property is read.
            ThreadHelper.ThrowIfNotOnUIThread(nameof(SetToolWindowUserContext));

            if (frame == null)
                throw new ArgumentNullException(nameof(frame));

            object value;
            // Throws if the frame has no user context.
            ErrorHandler.ThrowOnFailure(frame.GetProperty((int)__VSFPROPID.VSFPROPID_UserContext, out value));
            IVsUserContext userContext = (IVsUserContext)value;
            // Removes the existing keyword attribute first, then adds the new one for F1 lookup.
            ErrorHandler.ThrowOnFailure(userContext.RemoveAttribute("keyword", null));
            ErrorHandler.ThrowOnFailure(userContext.AddAttribute(VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1, "keyword", keyword));
        }

        // private

        private void CompilerReportProvider_DataReady(object sender, EventArgs e)
        {
            // Re-raised with this provider as sender and new EventArgs, not the pane's own
            // arguments.
            if (DataReady != null)
                DataReady(this, new EventArgs());
        }

        // internal methods

        internal void ShowInlineReport(RoutineFilterInfo info)
        {
            (CreateOrShowToolWindow(typeof(InlineReportPane), true) as InlineReportPane).SetContextFilter(info);
        }

        /// <summary>
        /// ShowReport maps Compiler to OptReportPane and any other value to InlineReportPane.
        /// </summary>
        internal enum ReportType { Compiler, Inline };

        internal void ShowReport(ReportType kind)
        {
            CreateOrShowToolWindow(kind == ReportType.Compiler
                ? typeof(OptReportPane)
                : typeof(InlineReportPane), 
                    true);
        }

        // members

        EnvDTE.vsBuildScope buildScope;
        /// <summary>
        /// Set by the per-project parse handlers and read by OnBuildDone to decide whether a
        /// solution build opens the panes.
        /// </summary>
        bool showToolWindow = false;
        /// <summary>
        /// Project full paths already parsed in this build, compared without regard to case.
        /// </summary>
        readonly HashSet<string> parsedProjects = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        protected IntelCommonPkg package;
        internal Options options;

        // Events

        internal void OnAfterOpenSolution()
        {
            // Clears the cached selection before the refresh; SolutionLoaded is let through even
            // without a valid database, and false keeps the panes from opening.
            DteUtilities.ResetSolutionSelectionCache();

            UpdateCompilerToolWindows(EventKind.SolutionLoaded, false);
        }

        internal void OnAfterCloseSolution()
        {
            DteUtilities.ResetSolutionSelectionCache();
            GetCompilerReportsPanes().ForEach(pane => pane.OnSolutionClose());
        }

        internal void SetBuildScope(EnvDTE.vsBuildScope Scope)
        {
            // Must run before the project events of a build, or showToolWindow and parsedProjects
            // carry over from the previous build.
            this.buildScope = Scope;
            this.showToolWindow = false;
            this.parsedProjects.Clear();
        }

        internal void OnBuildBegin()
        {
            // The panes are told to clear first, then refreshed with BuildClean, which does
            // nothing while the database is invalid.
            GetCompilerReportsPanes().ForEach(pane => pane.OnBuildClean());
            UpdateCompilerToolWindows(EventKind.BuildClean, false);
        }

        internal void OnBuildDone()
        {
            // A solution build refreshes once here; project-scope builds refresh in the
            // per-project handlers instead.
            if (this.buildScope == EnvDTE.vsBuildScope.vsBuildScopeSolution)
                this.UpdateCompilerToolWindows(EventKind.BuildDone, this.showToolWindow);
            DataBaseCleaned = false;
        }

        internal void OnBuildProjConfigBegin(ProjectEx project)
        {
            // check dataBaseCkeaned, because that event fires twice (for .cpp and for .fortran)
            if (!DataBaseCleaned)
            {
                // clear table for any project supported report mechanism (C++ or Fortran)
                if (project == null || !project.IsCppOrFortranProject)
                    return;

                // INFO: CLEAN THE DATABASE
                if (DB.DBUtilities.GetInstance().DBIsValid())
                {
                    // The tables and service record are emptied before OnBuildBegin, so its
                    // BuildClean refresh reads an empty database.
                    DB.DBUtilities.GetInstance().CleanTables(DB.DBTableType.All);
                    DB.DBUtilities.GetInstance().CleanServiceTableRecord();
                    OnBuildBegin();
                }
                // Set also when there is no database yet: the one this build's first projects
                // make holds only their reports, which a later project must not clean.
                DataBaseCleaned = true;
            }
        }

        internal void OnCppBuildProjConfigDone(ProjectEx project, DateTime tick)
        {
            ////
            // comparatively ferhaps long running task - parse c++ optreports
            //
            if (project == null || !project.IsCppProject)
                return;

            // Becomes false when diagnostics are disabled, and that value decides whether a
            // project-scope refresh also shows the panes.
            bool show = true;

            var cppProject = ThreadHelper.JoinableTaskFactory.Run(async delegate
            {
                await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                return project.Project.Object as Microsoft.VisualStudio.VCProjectEngine.VCProject;
            });
            string config = DteUtilities.GetActiveConfigurationName(project.Project);
            var cppConfig = (Microsoft.VisualStudio.VCProjectEngine.VCConfiguration)cppProject.Configurations.Item(config);

            // Read from the compiler tool of the active configuration; an empty value or "Disable"
            // skips all parsing for this project.
            string OptimizationDiagnosticLevel = PropHelper.TryGetProperty(cppConfig, "VCCLCompilerTool", "OptimizationDiagnosticLevel", true);
            if (!String.IsNullOrEmpty(OptimizationDiagnosticLevel)
                && !OptimizationDiagnosticLevel.Equals("Disable"))
            {
                List<string> LogFilesList = GetOptReportFilesWithPattern(project, tick, "*.optrpt");

                var paths = ThreadHelper.JoinableTaskFactory.Run(async delegate
                {
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

                 return (DteUtilities.Dte.Solution.FullName, project.Project.FullName);
                }
                );
                // Item1 is the solution path and Item2 is the project path, both read on the main
                // thread.
                string SolutionPath = paths.Item1;
                string ProjectPath = paths.Item2;

                // A batch build calls back twice for a project: its reports are parsed once per
                // build, and every project of a solution build is parsed.
                if (!parsedProjects.Add(ProjectPath))
                    return;

                // Parses the .optrpt files first, then the opt.yaml files from the same folders,
                // with the same diagnostic level.
                MessageParser.ParseOptReports(LogFilesList,
                                              SolutionPath,
                                              ProjectPath,
                                              OptimizationDiagnosticLevel);

                // let us feed ICX's opt.yaml files too
                MessageParser.ParseICXOptReports(GetOptReportFilesWithPattern(project, tick, "*.opt.yaml"),
                                                 SolutionPath,
                                                 ProjectPath,
                                                 OptimizationDiagnosticLevel);
                    // Set only when the diagnostic level is enabled, so OnBuildDone opens the
                    // panes after a solution build only if some C++ or Fortran project produced
                    // reports.
                    this.showToolWindow = true;
            }
            else
                show = false;

            // In project-scope builds each finished project refreshes right away, showing the
            // panes only if reports were parsed; solution builds wait for OnBuildDone.
            if (buildScope == EnvDTE.vsBuildScope.vsBuildScopeProject)
                this.UpdateCompilerToolWindows(EventKind.BuildDone, show);

        }

        // optFilePattern is "*.optrpt" for C++ and "*.opt.yaml" for ICX
        private List<string> GetOptReportFilesWithPattern(ProjectEx project, DateTime tick, string optFilePattern)
        {
            // Returns files matching the pattern whose last write time is strictly after tick; for
            // example, with tick at 10:00:00 a file written at 10:00:05 is kept and one written
            // exactly at 10:00:00 is not.
            List<string> LogFilesList = new List<string>();

            var folders = ThreadHelper.JoinableTaskFactory.Run(async delegate
             {
                 await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                 return GetSourceFileFolders(project);
             }
             );

            // The object-file folder is searched only for patterns other than "*.opt.yaml", and
            // only if it is not already among the source folders.
            if (! "*.opt.yaml".Equals(optFilePattern))
            {
                string reportFileFolder = GetObjFileFolder(project);
                // to avoid duplication
                if (!folders.Contains(reportFileFolder))
                    folders.Add(reportFileFolder);
            }

            foreach (string folder in folders)
            {
                // Only the top level of each folder is searched; subfolders are not.
                string[] files = Directory.GetFiles(folder, optFilePattern, SearchOption.TopDirectoryOnly);
                ///get only files, modified during build
                foreach (string opt in files)
                {
                    // DateTime.Compare looks only at ticks, not DateTimeKind, so tick must be in
                    // local time like GetLastWriteTime's result.
                    DateTime dt = File.GetLastWriteTime(opt);
                    if (DateTime.Compare(tick, dt) < 0)
                        LogFilesList.Add(opt);
                }
            }
            return LogFilesList;
        }

        private List<string> GetSourceFileFolders(ProjectEx project)
        {
            List<string> results = new List<string>();
            // A null project yields an empty list; otherwise the project items are walked on the
            // main thread and duplicate folders are removed.
            if (project != null)
            {
                ThreadHelper.JoinableTaskFactory.Run(async delegate
                {
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                    results.AddRange(Utils.GetSourceFileFoldersRecursively(project.Project.ProjectItems).Distinct().ToList());
                }
                );
            }
            return results;
        }

        private string GetObjFileFolder(ProjectEx project)
        {
            var cppProject = ThreadHelper.JoinableTaskFactory.Run(async delegate
            {
                await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                return project.Project.Object as Microsoft.VisualStudio.VCProjectEngine.VCProject;
            });

            string config = DteUtilities.GetActiveConfigurationName(project.Project);
            var cppConfig = (Microsoft.VisualStudio.VCProjectEngine.VCConfiguration)cppProject.Configurations.Item(config);

            // ObjectFileName may name an existing file (its folder is used), an existing directory
            // (used as is), or something else, which is resolved against the project's directory.
            string objFile = PropHelper.TryGetProperty(cppConfig, "VCCLCompilerTool", "ObjectFileName", true);
            if (File.Exists(objFile))
                return System.IO.Path.GetDirectoryName(objFile);
            else if (Directory.Exists(objFile))
                return objFile;
            else
            {
                string absolutePath = ThreadHelper.JoinableTaskFactory.Run(async delegate
                {
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                    // Path.Combine returns objFile unchanged when it is already rooted; a relative
                    // value such as "x64\Release\" becomes that folder under the project
                    // directory.
                    return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(project.Project.FullName), objFile);
                });
                // If the combined path is an existing file its folder is returned; otherwise the
                // combined path is returned as is, whether or not it exists.
                return File.Exists(absolutePath) 
                    ? System.IO.Path.GetDirectoryName(absolutePath) 
                    : absolutePath;
            }
        }

        internal void OnFortranBuildProjConfigDone(ProjectEx project, long ticks, bool fortranCompile)
        {
            if (project == null || !project.IsFortranProject)
                return;

            bool show = true;

            RefProject refProject = new RefProject(project);
            // GetReportFiles is called by name through RefProject with the build ticks; a null
            // array means no reports, so show becomes false.
            string[] LogFilesList = (string[])refProject.Invoke("GetReportFiles", ticks);
            if (LogFilesList != null)
            {
                // map Fortran compiler report value to C++ report values
                int level = (int)refProject.GetProperty("Compiler", "OptimizationDiagnosticsLevel");
                // Maps the level number to a level name: 5 gives "Level2", 4 gives "Level1", and 3
                // or below gives an empty string.
                string fortranLevel = level > 3 ? "Level" + (level - 3) : string.Empty;

                var paths = ThreadHelper.JoinableTaskFactory.Run(async delegate
                {
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

                    return (DteUtilities.Dte.Solution.FullName, project.Project.FullName);
                }
                );
                string SolutionPath = paths.Item1;
                string ProjectPath = paths.Item2;


                MessageParser.ParseOptReports(LogFilesList,
                                              SolutionPath,
                                              ProjectPath,
                                              fortranLevel);
                // Set whenever report files came back, so OnBuildDone opens the panes after a
                // solution build.
                this.showToolWindow = true;
            }
            else
                show = false;

            // Refreshes when fortranCompile is true or in a project-scope build, so a solution
            // build also refreshes here when fortranCompile is set.
            if (fortranCompile || buildScope == EnvDTE.vsBuildScope.vsBuildScopeProject)
                this.UpdateCompilerToolWindows(EventKind.BuildDone, show);
        }
        // select a project in SolutionExplorer may invalidate OptReportPane content (as there could be no reports for this project
        //  or to cache content for the project
        internal void OnSelectionChanged(IVsHierarchy pHierOld, IVsHierarchy pHierNew)
        {
            // Either hierarchy may be null; only a non-null new project that differs from the old
            // one triggers a refresh.
            EnvDTE.Project projectOld = null;
            EnvDTE.Project projectNew = null;

            if (pHierOld != null)
                projectOld = pHierOld.GetDteProject();
            if (pHierNew != null)
                projectNew = pHierNew.GetDteProject();

            if (projectNew != null)
            {
                // != compares object references, so the same project reached through two different
                // wrapper objects would still count as a change.
                if (projectOld != projectNew)
                    UpdateCompilerOptReportToolWindow(EventKind.SelectionChanged, false);
            }
        }
    }
}

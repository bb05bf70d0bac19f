/*
 * Hosts the optimization-report tool window and fills the provider's shared message tables from
 * the report database. PopulateTables reads the categorized, loop-header and loop-detail tables,
 * adds each row to the tool-window and adornment collections, then tells the control to refresh
 * its filter info and raises DataReady. Refresh maps provider events onto this work: solution load
 * subscribes events, build done or clean marks the tables stale, and every event except a
 * selection change repopulates. DTE window events and text-view selection changes drive the
 * control's ContextFilter, so the table follows the active document, function or selection.
 * OnToolWindowCreated must create the provider collections before PopulateTables adds to them.
 */
using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Resources;
using System.Reflection;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using EnvDTE80;
using Intel.Misc.Utilities;
using Intel.Compiler.IDE.OptReports.DB;

namespace Intel.CommonTools
{
    /// <summary>
    /// WindowActivated compares window kinds against this same GUID to recognize when this pane
    /// itself gains focus.
    /// </summary>
    [Guid("271D5C74-3AC9-4328-910A-713E65F6EC25")]
    sealed class OptReportPane : BaseOptReportPane
    {
        /// <summary>
        /// Read from the view model on the control's DataContext; the "as" cast yields null for any
        /// other DataContext type, and dereferencing it then throws.
        /// </summary>
        public OptReportContextFilter ContextFilter
        {
            get
            {
                return (control.DataContext as OptReportViewModel).ContextFilter;
            }
        }

        /// <summary>
        /// Created once in the constructor and used as the pane content; every filter and table
        /// update is routed through it.
        /// </summary>
        OptReportToolWindow control = null;
        /// <summary>
        /// The editor view whose selection changes are currently handled; WindowActivated moves the
        /// handler to the newly active view and WindowClosing detaches it.
        /// </summary>
        IWpfTextView textView = null;
        public event EventHandler DataReady;
        /// <summary>
        /// The ShowLocation option value used when adding annotations; the options handler compares
        /// against it to detect a change.
        /// </summary>
        OPTREPLOC adornmentLocation;
        /// <summary>
        /// Full path of the last activated document, used to tell a switch to another file from
        /// reactivating the same one.
        /// </summary>
        string lastDocument;
        // The events object the handlers are attached to: one that nothing references is
        // collected, and its handlers stop.
        WindowEvents windowEvents;
        
        /// <summary>
        /// Set outside this class; WindowActivated consumes it when this pane gets focus, clearing
        /// it and applying the selection change.
        /// </summary>
        public bool ProjectSelectionChanged
        {
            get;
            set;
        }
        
        public OptReportPane()
        {
            control = new OptReportToolWindow(this);
            Content = control;
            
            // The ShowLocation option is read only when that IDE is installed; otherwise
            // annotations go to every location.
            if (ToolsOptionsPkg.IsPSXEOrHPCIDEInstalled())
            {
                adornmentLocation = (OPTREPLOC)provider.options["ShowLocation"];
            }
            else
            {
                adornmentLocation = OPTREPLOC.All;
            }

            Caption = Resources.OptReportPaneCaption;
            // Caption and filter updates come from the context filter; Dispose removes these two
            // handlers.
            control.ContextFilter.OnUpdateCaption += UpdateCaption;
            control.ContextFilter.OnUpdateFilter += UpdateFilter;
            ProjectSelectionChanged = false;

            // If a solution is already open, events are wired now; otherwise
            // Refresh(SolutionLoaded) wires them through OnSolutionOpen.
            if (provider.IsSolutionLoaded)
            {
                SubscribeEvents();
            }
        }

        /// <summary>
        /// Forwards the filter flag to the control, which decides whether the editor adornments are
        /// rebuilt too.
        /// </summary>
        void UpdateFilter(object sender, TEventAtgs<bool> e)
        {
            UpdateAnnotationsCollection(e.Value);
        }

        void UpdateCaption(object sender, TEventAtgs<string> args)
        {
            Caption = args.Value;
        }

        /// <summary>
        /// A handler is added only while DataReady has none, so once one is attached later calls
        /// are ignored.
        /// </summary>
        public void AdviseDataReady(EventHandler handler)
        {
            if (DataReady == null)
                DataReady += handler;
        }

        void OptReportPage_ValueChanged(object sender, EventArgs e)
        {
            // Matches the constructor: without that IDE the location stays All and option changes
            // are not followed.
            if (!ToolsOptionsPkg.IsPSXEOrHPCIDEInstalled())
                return;

            OPTREPLOC newAdornmentLocation = (OPTREPLOC)provider.options["ShowLocation"];
            // Only a real change triggers a reload; clearing TablesPopulated lets PopulateTables
            // pass its guard and re-add annotations with the new location.
            if (adornmentLocation != newAdornmentLocation)
            {
                adornmentLocation = newAdornmentLocation;
                TablesPopulated = false;
                PopulateTables();
            }
        }

        public override void OnToolWindowCreated()
        {
            // Frame and user-context calls are COM calls that must run on the UI thread.
            ThreadHelper.ThrowIfNotOnUIThread("OnToolWindowCreated");

            base.OnToolWindowCreated();

            // set the shell context
            IVsWindowFrame windowFrame = (IVsWindowFrame)base.Frame;
            if (windowFrame == null)
                throw new ArgumentNullException("frame");

            object pvar;
            // Registers an F1 help keyword on the frame's user context; a failing HRESULT is
            // turned into an exception.
            ErrorHandler.ThrowOnFailure(windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_UserContext, out pvar));
            ErrorHandler.ThrowOnFailure(((IVsUserContext)pvar).AddAttribute(VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1, "keyword", "intel.common.opt_report_windows"));

            // Fresh, empty provider collections; PopulateTables adds to these, so it relies on
            // this method having run first.
            provider.LoopBasedHeaderMessagesInToolWindowTable = new TagsCollection();
            provider.LoopBasedHeaderMessagesInAdornmentTable = new TagsCollection();
            provider.LoopBasedMessagesInToolWindowTable = new Collection<LoopBasedDetailedMessage>();
            provider.LoopBasedMessagesInAdornmentTable = new Collection<LoopBasedDetailedMessage>();
            provider.SimpleMessagesTable = new Collection<SimpleDetailedMessage>();
        }

        protected override void PopulateTables()
        {
            // Skips work when the tables are already filled, no solution is open, or the report
            // database is not valid.
            if (TablesPopulated || !provider.IsSolutionLoaded || !(Intel.Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().DBIsValid()))
                return;

            // Set before any reading, so later calls do nothing until a Refresh or option change
            // clears the flag.
            TablesPopulated = true;
            // Running numbers given to messages; pre-increment makes the first message number 1.
            int headersnum = 0, detailsnum = 0;
            provider.Reset(this);
            // Each query reads all rows of one table, whose name is placed inside brackets.
            String strMask = @"SELECT * FROM [{0}]";
            
            // Populate Simple Messages table
            string q = String.Format(strMask, Intel.Compiler.IDE.OptReports.DB.DbTables.GetTableNameByType(Intel.Compiler.IDE.OptReports.DB.DBTableType.CategorizedMessages));
            // A missing table skips its section and leaves the counters unchanged.
            if (Intel.Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().CheckTablePresens(Intel.Compiler.IDE.OptReports.DB.DBTableType.CategorizedMessages, true))
            {
                // Each row becomes a SimpleDetailedMessage; its phase is looked up from the
                // message Code, and Field<T> throws if a column's stored type differs from T.
                Intel.Misc.Utilities.ExtensionMethods.ForEach(Intel.Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().RetrieveDataFromTable(q).AsEnumerable()
                .Select(p => new SimpleDetailedMessage(p.Field<UInt32>("ReportID")
                                                        , p.Field<string>("Message")
                                                        , p.Field<OutputCategory>("Category")
                                                        , p.Field<string>("Code")
                                                        , p.Field<string>("Project")
                                                        , p.Field<string>("File")
                                                        , p.Field<int>("Line")
                                                        , p.Field<int>("Column")
                                                        , PhaseRanges.GetPhaseById(p.Field<string>("Code"))
                                                        , ++headersnum)),
                            message => { provider.SimpleMessagesTable.Add(message); });
            }
            // Detail numbers continue from the simple messages only, e.g. 3 simple rows numbered 1
            // to 3 and 2 header rows numbered 4 and 5 give the first detail message the number 4.
            detailsnum = headersnum;

            // Populate Loops Table 
            q = String.Format(strMask, Intel.Compiler.IDE.OptReports.DB.DbTables.GetTableNameByType(Intel.Compiler.IDE.OptReports.DB.DBTableType.LoopBasedHeaderMessages));
            if (Intel.Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().CheckTablePresens(Intel.Compiler.IDE.OptReports.DB.DBTableType.LoopBasedHeaderMessages, true))
            {
                // Header rows carry no phase, so OptReportPhase.Undefined is passed; IsInlined is
                // stored as an integer and only 1 means true.
                Intel.Misc.Utilities.ExtensionMethods.ForEach(Intel.Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().RetrieveDataFromTable(q).AsEnumerable()
                .Select(p => new LoopBasedHeaderMessage(p.Field<UInt32>("ReportID")
                                                        , p.Field<string>("LoopID")
                                                        , p.Field<string>("Message")
                                                        , p.Field<string>("Project")
                                                        , p.Field<string>("File")
                                                        , p.Field<int>("Line")
                                                        , p.Field<int>("Column")
                                                        , OptReportPhase.Undefined
                                                        , p.Field<int>("IsInlined") == 1
                                                        , p.Field<string>("InlineFile")
                                                        , p.Field<int>("InlineLine")
                                                        , p.Field<int>("InlineColumn")
                                                        , ++headersnum)),
                            loopData =>
                            {
                                provider.LoopBasedHeaderMessagesInToolWindowTable.Add(loopData);
                                // The adornment table gets the same object as an annotation placed
                                // according to the current ShowLocation value.
                                provider.LoopBasedHeaderMessagesInAdornmentTable.AddAnnotation(loopData, adornmentLocation);
                            });
            }

            // Populate Loops Table 
            q = String.Format(strMask, Intel.Compiler.IDE.OptReports.DB.DbTables.GetTableNameByType(Intel.Compiler.IDE.OptReports.DB.DBTableType.LoopBasedMessages));
            if (Intel.Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().CheckTablePresens(Intel.Compiler.IDE.OptReports.DB.DBTableType.LoopBasedMessages, true))
            {
                Intel.Misc.Utilities.ExtensionMethods.ForEach(Intel.Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().RetrieveDataFromTable(q).AsEnumerable()
                .Select(p => new LoopBasedDetailedMessage(p.Field<UInt32>("ReportID")
                                                        , p.Field<string>("LoopID")
                                                        , p.Field<string>("Message")
                                                        , p.Field<OutputCategory>("Category")
                                                        , p.Field<string>("Code")
                                                        , p.Field<string>("Project")
                                                        , p.Field<string>("File")
                                                        , p.Field<int>("Line")
                                                        , p.Field<int>("Column")
                                                        , PhaseRanges.GetPhaseById(p.Field<string>("Code"))
                                                        , ++detailsnum
                                                        , p.Field<int>("IsInlined") == 1
                                                        , p.Field<string>("InlineFile")
                                                        , p.Field<int>("InlineLine")
                                                        , p.Field<int>("InlineColumn"))),
                            message => 
                            {
                                provider.LoopBasedMessagesInToolWindowTable.Add(message);
                                // A separate copy built from the same fields goes into the
                                // adornment table, so the two tables never share an instance and
                                // edits to one do not appear in the other.
                                provider.LoopBasedMessagesInAdornmentTable.Add(new LoopBasedDetailedMessage(message.ReportFileId
                                                                                                , message.LoopId
                                                                                                , message.Message
                                                                                                , message.Category
                                                                                                , message.MessageId
                                                                                                , message.ProjectFilePath
                                                                                                , message.Position.RelativeFilePath
                                                                                                , message.Position.Line
                                                                                                , message.Position.Column
                                                                                                , message.Component
                                                                                                , message.Number
                                                                                                , message.IsInlined
                                                                                                , message.CallerSitePosition.RelativeFilePath
                                                                                                , message.CallerSitePosition.Line
                                                                                                , message.CallerSitePosition.Column)); 
                            });
            }

            // Simple messages are appended to both header tables after all loop headers, so those
            // tables list both kinds of message.
            Intel.Misc.Utilities.ExtensionMethods.ForEach(provider.SimpleMessagesTable,
                        data =>
                        {
                            provider.LoopBasedHeaderMessagesInToolWindowTable.Add(data);
                            provider.LoopBasedHeaderMessagesInAdornmentTable.AddAnnotation(data, adornmentLocation);
                        });
            // The control refreshes its filter info only after every table is filled, and
            // DataReady is raised last.
            control.UpdateFilterInfo();

            if (DataReady != null)
                DataReady(this, new EventArgs());
        }

        /// <summary>
        /// Public pass-through used by UpdateFilter; the flag says whether adornments are rebuilt
        /// as well as the table.
        /// </summary>
        public void UpdateAnnotationsCollection(bool needUpdateAdornments)
        {
            control.UpdateAnnotationsCollection(needUpdateAdornments);
        }

        protected override void SubscribeEvents()
        {
            // The WindowEvents object is stored in the field so that unsubscribing detaches from
            // the very object the handlers were attached to.
            WindowEvents we = windowEvents = (Intel.Misc.Utilities.DteUtilities.Dte.Events as Events2).WindowEvents;
            we.WindowActivated += WindowActivated;
            we.WindowCreated += WindowCreated;
            we.WindowClosing += WindowClosing;

            // Option changes reach OptReportPage_ValueChanged only while subscribed.
            OptReportPage.ValueChanged += OptReportPage_ValueChanged;
            
            base.SubscribeEvents();
        }

        protected override void UnsubscribeEvents()
        {
            // Uses the stored object; requires SubscribeEvents to have run first, since the field
            // is otherwise null.
            WindowEvents we = windowEvents;
            we.WindowActivated -= WindowActivated;
            we.WindowCreated -= WindowCreated;
            we.WindowClosing -= WindowClosing;

            OptReportPage.ValueChanged -= OptReportPage_ValueChanged;
            
            base.UnsubscribeEvents();
        }

        protected override void OnSolutionOpen()
        {
            SubscribeEvents();
        }

        /// <summary>
        /// After the base handling, the provider is reset and the control's collections cleared so
        /// no stale rows stay visible.
        /// </summary>
        internal override void OnBuildClean()
        {
            base.OnBuildClean();

            provider.Reset(this);
            control.ClearCollections();
        }

        internal override void Refresh(CompilerReportProvider.EventKind @event)
        {
            // SolutionLoaded wires events, BuildDone only marks the tables stale, and BuildClean
            // also empties the three report tables in the database when it is valid.
            if (@event == CompilerReportProvider.EventKind.SolutionLoaded)
                OnSolutionOpen();
            else if (@event == CompilerReportProvider.EventKind.BuildDone)
                TablesPopulated = false;
            else if (@event == CompilerReportProvider.EventKind.BuildClean)
            {
                TablesPopulated = false;
                if (DBUtilities.GetInstance().DBIsValid())
                    DBUtilities.GetInstance().CleanTables(DBTableType.CategorizedMessages | DBTableType.LoopBasedHeaderMessages | DBTableType.LoopBasedMessages);
            }
            else if (@event == CompilerReportProvider.EventKind.SelectionChanged)
            {
                // A selection change recomputes the selected projects and the local filter without
                // touching the database.
                control.ContextFilter.SetSelectedProjects();
                control.ContextFilter.UpdateLocalFilter(false);
            }

            // Every other event ends with PopulateTables, which does real work only if the flag
            // was cleared, e.g. after BuildDone.
            if (@event != CompilerReportProvider.EventKind.SelectionChanged)
                PopulateTables();
        }

        void WindowCreated(Window window)
        {
            ThreadHelper.ThrowIfNotOnUIThread("WindowCreated");

            // Window events are ignored while the pane is not visible.
            if (!IsPaneOnScreen)
                return;

            // A newly created document window changes the set of opened documents, so only the
            // OpenedDocuments filter needs recomputing.
            if (window.Kind == "Document" && 
                control.ContextFilter.CurrentFilter == KindOfFilter.OpenedDocuments)
            {
                control.ContextFilter.UpdateLocalFilter(true);
            }
        }

        void WindowActivated(Window gotFocus, Window lostFocus)
        {
            ThreadHelper.ThrowIfNotOnUIThread("WindowActivated");

            if (!IsPaneOnScreen)
                return;

            // Focus moving to this pane with a pending project selection change applies it now, as
            // a SelectionChanged refresh.
            if (gotFocus.ObjectKind.Equals(GuidList.GuidInBraces("271d5c74-3ac9-4328-910a-713e65f6ec25")) && ProjectSelectionChanged)
            {
                ProjectSelectionChanged = false;
                Refresh(CompilerReportProvider.EventKind.SelectionChanged);
            }

            if (gotFocus.Kind == "Document")
            {
                Document doc = gotFocus.Document;
                // Windows without a document or without a text document end handling here.
                if (doc == null)
                    return;
                TextDocument textDoc = (TextDocument)doc.Object(String.Empty);
                if (textDoc == null)
                    return;

                bool needUpdateTable = false, documentChanged = false;
                // The first activated document is recorded without counting as a change, so
                // documentChanged is true only when moving to a different file.
                if (lastDocument == null)
                    lastDocument = doc.FullName;

                if (lastDocument != doc.FullName)
                {
                    lastDocument = doc.FullName;
                    documentChanged = true;
                }

                // The selection handler is moved from the previous view to the active one, so at
                // most one view raises it.
                if (textView != null)
                    textView.Selection.SelectionChanged -= SelectionChanged;

                textView = GetActiveTextView();
                if (textView != null)
                    textView.Selection.SelectionChanged += SelectionChanged;

                // An activation caused by the control itself is consumed once and skipped, after
                // the view rewiring above, so the control's own navigation does not re-filter the
                // table.
                if (control.IsDocumentActivatedFromCode)
                {
                    control.IsDocumentActivatedFromCode = false;
                    return;
                }
                
                if (!control.ContextFilter.IsFilterApplied)
                    return;
                
                // Function, selection and document filters depend on the active document, so they
                // always re-filter; project and opened-document filters re-filter only when the
                // document is not already among the filter's source files.
                if (control.ContextFilter.ShowForCurrentFunction ||
                    control.ContextFilter.ShowForCurrentSelection ||
                    control.ContextFilter.ShowForCurrentDocument)
                {
                    needUpdateTable = true;
                }
                else if (control.ContextFilter.ShowForCurrentProject ||
                         control.ContextFilter.ShowForOpenedDocuments)
                {
                    if (!control.ContextFilter.SourceFiles.Contains(doc.FullName))
                        needUpdateTable = true;
                }

                if (needUpdateTable)
                {
                    // The function filter first refreshes which function is selected, then the
                    // filter is rebuilt, passing whether the file changed.
                    if (control.ContextFilter.ShowForCurrentFunction)
                        control.ContextFilter.SetFunctionSelection();
                    control.ContextFilter.UpdateLocalFilter(documentChanged);
                }
            }
        }

        void WindowClosing(Window window)
        {
            ThreadHelper.ThrowIfNotOnUIThread("WindowClosing");

            if (!IsPaneOnScreen)
                return;

            if (window.Kind == "Document")
            {
                // Closing any document window detaches and drops the tracked view; the next
                // activation hooks the active view again.
                if (textView != null)
                    textView.Selection.SelectionChanged -= SelectionChanged;
                textView = null;

                // Closing a document changes the opened-document set, so that filter is
                // recomputed.
                if (control.ContextFilter.CurrentFilter == KindOfFilter.OpenedDocuments)
                    control.ContextFilter.UpdateLocalFilter(true);
            }
        }

        void SelectionChanged(object sender, EventArgs e)
        {
            if (!IsPaneOnScreen)
                return;
            
            if (!control.ContextFilter.IsFilterApplied)
                return;
            
            // Selection filtering is deferred to UI-thread idle time at background priority
            // instead of running inside the selection event.
            if (control.ContextFilter.ShowForCurrentSelection)
            {
                ThreadHelper.JoinableTaskFactory.StartOnIdle(() => 
                    {
                        control.ContextFilter.UpdateLocalFilter(false);
                    }, VsTaskRunContext.UIThreadBackgroundPriority);
            }
            else if (control.ContextFilter.ShowForCurrentFunction && control.ContextFilter.SetFunctionSelection())
            {
                control.ContextFilter.UpdateLocalFilter(false);
            }
        }

        /// <summary>
        /// Collects object file names for the selected projects and their build dependencies, with
        /// no duplicates; returns an empty collection when the solution has no hierarchies.
        /// </summary>
        private Collection<string> GetOptReportFileNames()
        {
            ThreadHelper.ThrowIfNotOnUIThread("GetOptReportFileNames");

            IVsSolutionBuildManager solutionBuildMgr = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(IVsSolutionBuildManager)) as IVsSolutionBuildManager;
            IVsSolution solution = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsSolution)) as IVsSolution;
            Collection<string> fileNamesColl = new Collection<string>();

            Collection<IVsHierarchy> hierarchies = DteUtilities.SolutionHierarchies;
            if (hierarchies == null) return fileNamesColl;

            uint nProjects = (uint)hierarchies.Count;
            // The buffers are sized to the solution's project count, so the dependency query can
            // fill an entry for each project.
            uint[] fCanBuildArrayForSln = new uint[nProjects];
            IVsHierarchy[] hierarchiesForSln = new IVsHierarchy[nProjects];
            // Selected projects are recomputed before the loop, so the current selection is used.
            control.ContextFilter.SetSelectedProjects();
            foreach (ProjectEx proj in control.ContextFilter.SelectedProjects)
            {
                IVsHierarchy projectHierarchy = DteUtilities.ProjectToIVsHierarchy(proj.Project);
                ErrorHandler.ThrowOnFailure(solutionBuildMgr.GetProjectDependencies(projectHierarchy, nProjects, hierarchiesForSln, fCanBuildArrayForSln));

                Collection<string> pathsG;
                for (int i = 0; i < nProjects; i++)
                {
                    // Only entries the build manager flags with 1 add their object file names.
                    if (fCanBuildArrayForSln[i] == 1)
                    {
                        pathsG = DteUtilities.GetObjectFileNames(DteUtilities.IVsHierarchyToProject(hierarchiesForSln[i]));
                        fileNamesColl.AddRangeDistinct(pathsG);
                    }
                }

                // The selected project's own object files are added after its dependencies' files.
                pathsG = DteUtilities.GetObjectFileNames(proj.Project);
                fileNamesColl.AddRangeDistinct(pathsG);
            }

            return fileNamesColl;
        }    

        protected override void Dispose(bool disposing)
        {
            // Handler removal happens only on an explicit dispose; the base class always finishes
            // disposal.
            if (disposing)
            {
                control.ContextFilter.OnUpdateCaption -= UpdateCaption;
                control.ContextFilter.OnUpdateFilter -= UpdateFilter;
            }

            base.Dispose(disposing);
        }
    }

}

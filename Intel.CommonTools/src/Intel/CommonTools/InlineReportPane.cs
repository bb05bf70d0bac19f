/*
 * Tool window pane showing inlining data from the optimization report database. When the frame is
 * created it registers an F1 help keyword and gives the shared provider empty inline messages,
 * options and footnotes tables. PopulateTables fills those tables from three database tables,
 * skips the work while TablesPopulated is set, and then asks the control to rebuild its view.
 * Refresh clears that flag on build events so the next population reloads. Each Get*Data method
 * turns one database record into a typed object, replacing DBNull in optional columns with empty
 * text, zero or false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Intel.CommonTools
{
    /// <summary>
    /// The fixed GUID identifies this tool window type to Visual Studio.
    /// </summary>
    [Guid("E9F0AB1F-5649-4620-A7D9-EE96788DF550")]
    internal sealed class InlineReportPane : BaseOptReportPane
    {
        /// <summary>
        /// Created once in the constructor; PopulateTables, SetContextFilter and OnBuildClean all
        /// act through it.
        /// </summary>
        private InlineReportToolWindow control;

        #region Pane implementation

        public InlineReportPane()
        {
            System.Diagnostics.Trace.WriteLine(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Entering constructor for class {0}.", GetType().Name));

            BitmapResourceID = 302;
            BitmapIndex = -1;

            // Initialize the window.
            control = new InlineReportToolWindow();
            // Assigned in the constructor, so the control exists before OnToolWindowCreated or any
            // population runs.
            Content = control;

            // Set the window title
            Caption = Resources.InlineReportPaneCaption;
        }

        public override void OnToolWindowCreated()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            base.OnToolWindowCreated();

            // The frame exists only once the tool window is created, which is why this setup is
            // done here rather than in the constructor.
            IVsWindowFrame frame = (IVsWindowFrame)Frame;
            if (frame == null)
            {
                throw new ArgumentNullException("frame");
            }

            object windowPropertyObject;
            // Adds an F1 lookup keyword to the frame's user context, so pressing F1 in this window
            // looks up that keyword.
            ErrorHandler.ThrowOnFailure(frame.GetProperty((int)__VSFPROPID.VSFPROPID_UserContext, out windowPropertyObject));
            var userContext = (IVsUserContext)windowPropertyObject;
            ErrorHandler.ThrowOnFailure(userContext.AddAttribute(VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1, "keyword", "intel.common.opt_report_windows"));

            // Messages are keyed by Id and later appended to; the options and footnotes
            // collections are plain and get replaced whole by PopulateTables.
            provider.InlineMessagesTable = new KeyedCollectionExtension<uint, InliningData>((InliningData myData) => myData.Id);
            provider.InlineOptionsTable = new System.Collections.ObjectModel.Collection<InliningOptionsData>();
            provider.InlineFootnotesTable = new System.Collections.ObjectModel.Collection<InliningFootnotesData>();
        }

        #endregion

        /// <summary>
        /// ReportID, ID, File, Line, Name and Project are cast directly and throw on DBNull or a
        /// different type; every other column falls back to a default.
        /// </summary>
        private InliningData GetInliningData(IDataRecord record)
        {
            uint reportID = (uint)record["ReportID"];
            string id = (string)record["ID"];
            var v0 = record["ChildrenIds"];
            string childrenIds = (DBNull.Value == v0) ? string.Empty : (string)v0;
            var v1 = record["ParentId"];
            string parentId = (DBNull.Value == v1) ? string.Empty : (string)v1;
            var v2 = record["IsExternal"];
            bool isExternal = (DBNull.Value == v2) ? false : (bool)v2;
            var v3 = record["IsInlined"];
            bool isInlined = (DBNull.Value == v3) ? false : (bool)v3;
            var v4 = record["IsCloned"];
            bool isCloned = (DBNull.Value == v4) ? false : (bool)v4;
            var v5 = record["ClonedName"];
            string clonedName = (DBNull.Value == v5) ? string.Empty : (string)v5;
            string file = (string)record["File"];
            uint line = (uint)record["Line"];
            var v6 = record["Column"];
            uint column = (DBNull.Value == v6) ? 0 : (uint)v6;
            var v7 = record["Level"];
            uint level = (DBNull.Value == v7) ? 0 : (uint)v7;
            string name = (string)record["Name"];
            var v8 = record["Size"];
            uint size = (DBNull.Value == v8) ? 0 : (uint)v8;
            var v9 = record["InlineSize"];
            uint inlineSize = (DBNull.Value == v9) ? 0 : (uint)v9;
            var v10 = record["Reason"];
            string reason = (DBNull.Value == v10) ? string.Empty : (string)v10;
            var v11 = record["Comment"];
            string comment = (DBNull.Value == v11) ? string.Empty : (string)v11;
            var v12 = record["Prefix"];
            string prefix = (DBNull.Value == v12) ? string.Empty : (string)v12;
            string project = (string)record["Project"];
            var v14 = record["InlineFootnote"];
            uint footnoteId = (DBNull.Value == v14) ? 0 : (uint)v14;

            return new InliningData(reportID, id, childrenIds, parentId,
                    isExternal, isInlined, isCloned, clonedName,
                    file, line, column, level, name, size, inlineSize,
                    reason, comment, prefix, project, footnoteId);
        }

        /// <summary>
        /// ReportID is unboxed as uint, narrowed to int, then widened back; in an unchecked context
        /// the bits survive, e.g. 4294967295 becomes -1 and returns to 4294967295.
        /// </summary>
        private InliningOptionsData GetInliningOptionsData(IDataRecord record)
        {
            var v0 = record["ReportID"];
            int reportID = (DBNull.Value == v0) ? 0 : (int)(uint)v0;
            var v1 = record["Project"];
            string project = (DBNull.Value == v1) ? string.Empty : (string)v1;
            var v2 = record["Data"];
            string data = (DBNull.Value == v2) ? string.Empty : (string)v2;
            return new InliningOptionsData((uint)reportID, project, data);
        }

        /// <summary>
        /// Same conversion as the options record for ReportID and FootnoteID; Project is required
        /// here, while the footnote text may be DBNull.
        /// </summary>
        private InliningFootnotesData GetInliningFootnotesData(IDataRecord record)
        {
            var v0 = record["ReportID"];
            int reportID = (DBNull.Value == v0) ? 0 : (int)(uint)v0;
            var v1 = record["FootnoteID"];
            int footnoteID = (DBNull.Value == v1) ? 0 : (int)(uint)v1;
            string project = (string)record["Project"];
            var v3 = record["InlineFootnote"];
            string footnote = (DBNull.Value == v3) ? string.Empty : (string)v3;
            return new InliningFootnotesData((uint)reportID, (uint)footnoteID, project, footnote);
        }

        protected override void PopulateTables()
        {
            // Runs only when not already populated, a solution is loaded and the report database
            // is valid.
            if (!TablesPopulated
                && provider.IsSolutionLoaded
                && Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().DBIsValid())
            {
                // Set before querying, so later calls skip until Refresh clears the flag.
                TablesPopulated = true;

                // The table name fills the bracketed identifier of the query.
                string strQuery = "SELECT * FROM [{0}]";
                string query = string.Format(strQuery, Compiler.IDE.OptReports.DB.DbTables.GetTableNameByType(Compiler.IDE.OptReports.DB.DBTableType.InlineOptions));

                provider.Reset(this);
                // Each table is read only if CheckTablePresens reports it exists; an absent table
                // leaves its collection as provider.Reset left it.
                if (Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().CheckTablePresens(Compiler.IDE.OptReports.DB.DBTableType.InlineOptions, true))
                {
                    provider.InlineOptionsTable = Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().RetrieveDataFromTableNew(query, GetInliningOptionsData).ToList();
                }

                query = string.Format(strQuery, Compiler.IDE.OptReports.DB.DbTables.GetTableNameByType(Compiler.IDE.OptReports.DB.DBTableType.InlineFootnote));
                if (Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().CheckTablePresens(Compiler.IDE.OptReports.DB.DBTableType.InlineFootnote, true))
                {
                    provider.InlineFootnotesTable = Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().RetrieveDataFromTableNew(query, GetInliningFootnotesData).ToList();
                }

                query = string.Format(strQuery, Compiler.IDE.OptReports.DB.DbTables.GetTableNameByType(Compiler.IDE.OptReports.DB.DBTableType.InlineMessages));
                if (Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().CheckTablePresens(Compiler.IDE.OptReports.DB.DBTableType.InlineMessages, true))
                {
                    // Messages are appended with AddRange into the Id-keyed collection instead of
                    // replacing it.
                    provider.InlineMessagesTable.AddRange(Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().RetrieveDataFromTableNew(query, GetInliningData));
                }

                // The view is rebuilt only after all three tables are loaded.
                control.UpdateFilterInfo();
            }
        }

        internal void SetContextFilter(RoutineFilterInfo info)
        {
            // Forwards the routine context to the control's filter.
            control.filter.SetFilter(info);
        }

        #region BaseOptReportPane overrides

        /// <summary>
        /// After the base handling, resets the provider and empties the view's collections.
        /// </summary>
        internal override void OnBuildClean()
        {
            base.OnBuildClean();

            provider.Reset(this);
            control.ClearCollections();
        }

        /// <summary>
        /// SolutionLoaded and BuildDone reload the data; BuildClean clears the tables and skips the
        /// reload; SelectionChanged does neither.
        /// </summary>
        internal override void Refresh(CompilerReportProvider.EventKind @event)
        {
            if (@event == CompilerReportProvider.EventKind.SolutionLoaded)
            {
                OnSolutionOpen();
            }
            else if (@event == CompilerReportProvider.EventKind.BuildDone)
            {
                // Only clears the flag; the reload happens in the shared step at the end.
                TablesPopulated = false;
            }
            else if (@event == CompilerReportProvider.EventKind.BuildClean)
            {
                TablesPopulated = false;
                if (Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().DBIsValid())
                {
                    // The three table types are combined with | so one call cleans all inline
                    // tables.
                    Compiler.IDE.OptReports.DB.DBUtilities.GetInstance().CleanTables(Compiler.IDE.OptReports.DB.DBTableType.InlineMessages | Compiler.IDE.OptReports.DB.DBTableType.InlineOptions | Compiler.IDE.OptReports.DB.DBTableType.InlineFootnote);
                }
            }
            else
            {
                //Nothing to process
            }

            // For SolutionLoaded this runs after OnSolutionOpen.
            if (@event != CompilerReportProvider.EventKind.SelectionChanged
                && @event != CompilerReportProvider.EventKind.BuildClean)
            {
                PopulateTables();
            }
        }

        #endregion



    } // InlineReportPane
}

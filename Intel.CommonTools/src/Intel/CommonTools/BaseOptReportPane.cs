using System;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Intel.CommonTools
{
    /// <summary>
    /// Base of the optimization and inline report tool windows: both read their tables from the
    /// report database through the package's CompilerReportProvider, which refreshes them on
    /// solution and build events.
    /// </summary>
    internal abstract class BaseOptReportPane : ToolWindowPane
    {
        protected CompilerReportProvider provider = IntelCommonPkg.Package.ReportsProvider;

        private bool eventsSubscribed;

        protected BaseOptReportPane() : base(null)
        {
        }

        /// <summary>
        /// True once the tables hold the current database content; cleared by every event that
        /// invalidates it.
        /// </summary>
        protected bool TablesPopulated { get; set; }

        /// <summary>
        /// True while the pane's frame is shown.
        /// </summary>
        internal bool IsPaneOnScreen
        {
            get
            {
                ThreadHelper.ThrowIfNotOnUIThread(nameof(IsPaneOnScreen));
                int onScreen;
                IVsWindowFrame frame = Frame as IVsWindowFrame;
                return frame != null && ErrorHandler.Succeeded(frame.IsOnScreen(out onScreen)) && onScreen != 0;
            }
        }

        /// <summary>
        /// Reads the pane's tables from the report database.
        /// </summary>
        protected abstract void PopulateTables();

        /// <summary>
        /// Reacts to a provider event: a derived pane reloads, cleans or re-filters its data.
        /// </summary>
        internal abstract void Refresh(CompilerReportProvider.EventKind @event);

        protected virtual void SubscribeEvents()
        {
            eventsSubscribed = true;
        }

        protected virtual void UnsubscribeEvents()
        {
            eventsSubscribed = false;
        }

        protected virtual void OnSolutionOpen()
        {
            if (!eventsSubscribed)
                SubscribeEvents();
        }

        /// <summary>
        /// The next refresh reads the database again.
        /// </summary>
        internal virtual void OnBuildClean()
        {
            TablesPopulated = false;
        }

        /// <summary>
        /// The closed solution's reports leave the pane, and its events are detached until the
        /// next solution opens.
        /// </summary>
        internal void OnSolutionClose()
        {
            if (eventsSubscribed)
                UnsubscribeEvents();
            OnBuildClean();
        }

        /// <summary>
        /// The editor view of the active document, or null when no text view is active.
        /// </summary>
        protected IWpfTextView GetActiveTextView()
        {
            ThreadHelper.ThrowIfNotOnUIThread(nameof(GetActiveTextView));
            IVsTextManager textManager = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsTextManager)) as IVsTextManager;
            IVsTextView textViewCurrent;
            if (textManager == null || textManager.GetActiveView(1, null, out textViewCurrent) != VSConstants.S_OK)
                return null;
            // The editor keeps the view's WPF host under this key of the adapter's user data.
            IVsUserData userData = textViewCurrent as IVsUserData;
            Guid guidWpfTextViewHost = new Guid("8C40265E-9FDB-4f54-A0FD-EBB72B7D0476");
            object host;
            if (userData == null || userData.GetData(ref guidWpfTextViewHost, out host) != VSConstants.S_OK)
                return null;
            return (host as IWpfTextViewHost)?.TextView;
        }

        /// <summary>
        /// Opens the file in the editor with the caret at the given line and column.
        /// </summary>
        internal static void GotoSourceLine(string file, int line, int column)
        {
            ThreadHelper.ThrowIfNotOnUIThread(nameof(GotoSourceLine));
            if (!System.IO.File.Exists(file))
                return;
            DteUtilities.Dte.ItemOperations.OpenFile(file);
            var selection = DteUtilities.Dte.ActiveDocument?.Selection as EnvDTE.TextSelection;
            if (selection != null)
                selection.MoveToLineAndOffset(line, Math.Max(column, 1));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && eventsSubscribed)
                UnsubscribeEvents();
            base.Dispose(disposing);
        }
    }
}

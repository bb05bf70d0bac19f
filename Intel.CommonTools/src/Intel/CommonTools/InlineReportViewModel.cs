/*
 * Keeps the inline report window's two lists. The option rows are copied from the provider's
 * options table when asked. The routine tree is rebuilt from the visible rows of the provider's
 * inline table each time the filter raises FilterUpdated, and each node carries the footnote that
 * matches its report and footnote ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    /// <summary>
    /// The inline report tree (visible nodes of the provider's inline table under their parents)
    /// and the compiler's inlining options.
    /// </summary>
    internal class InlineReportViewModel : BaseViewModel
    {
        private readonly CompilerReportProvider provider = IntelCommonPkg.Package.ReportsProvider;

        internal InlineReportViewModel(InlineReportContextFilter filter)
        {
            Functions = new ObservableCollection<FunctionTreeNode>();
            Options = new ObservableCollection<InliningOptionsData>();
            // The tree is rebuilt only on this event, so new tables show up in the tree after the
            // filter runs again.
            filter.FilterUpdated += (sender, e) => BuildTree();
        }

        public ObservableCollection<FunctionTreeNode> Functions { get; private set; }

        public ObservableCollection<InliningOptionsData> Options { get; private set; }

        /// <summary>
        /// Takes the options of the new tables; the tree follows when the filter is applied.
        /// </summary>
        internal void UpdateInlineReportToolWindowCollections()
        {
            Options.Clear();
            if (provider.InlineOptionsTable != null)
                provider.InlineOptionsTable.ForEach(option => Options.Add(option));
        }

        internal void ClearCollections()
        {
            Functions.Clear();
            Options.Clear();
        }

        private void BuildTree()
        {
            Functions.Clear();
            if (provider.InlineMessagesTable == null)
                return;

            // Maps a row's Id to its built node, so that later rows can find their parent.
            var nodes = new Dictionary<uint, FunctionTreeNode>();
            foreach (var data in provider.InlineMessagesTable.Where(data => data.IsVisible))
            {
                var node = new FunctionTreeNode(data, GetFootnote(data));
                nodes[data.Id] = node;
                FunctionTreeNode parent;
                // A parent is found only if it is visible and came earlier in the table; otherwise
                // the node becomes a root, as it does for ParentId 0. For example, rows 1 (parent
                // 0), 2 (parent 1) and 3 (parent 2) give one root holding 2, which holds 3.
                if (data.ParentId != 0 && nodes.TryGetValue(data.ParentId, out parent))
                    parent.Children.Add(node);
                else
                    Functions.Add(node);
            }
        }

        private string GetFootnote(InliningData data)
        {
            // FootNoteId 0 means no footnote; otherwise the first entry matching both ReportID and
            // footnote ID wins, and null comes back when none matches.
            if (data.FootNoteId == 0 || provider.InlineFootnotesTable == null)
                return null;
            var footnote = provider.InlineFootnotesTable.FirstOrDefault(note => note.ReportID == data.ReportID && note.FootnoteId == data.FootNoteId);
            return footnote == null ? null : footnote.Footnote;
        }
    }
}

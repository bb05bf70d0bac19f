using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    /// <summary>
    /// Filter of the inline report: a routine (its own report, or the calls where it was inlined)
    /// and the search text. The nodes it keeps are marked visible, with the routines above them.
    /// </summary>
    internal class InlineReportContextFilter : BaseViewModel
    {
        private readonly CompilerReportProvider provider = IntelCommonPkg.Package.ReportsProvider;
        private RoutineFilterInfo routine;

        internal InlineReportContextFilter(InlineReportToolWindow window)
        {
            searchPatternFilter = new SearchPatternFilter("inlineReportSearchFilter");
            searchPatternFilter.SearchString = string.Empty;
            searchPatternFilter.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName.Equals("SearchPattern"))
                    UpdateLocalFilter();
            };
        }

        public SearchPatternFilter searchPatternFilter { get; private set; }

        /// <summary>
        /// Raised after the visible nodes change.
        /// </summary>
        internal event EventHandler FilterUpdated;

        /// <summary>
        /// Shows the report of the routine at the caret (IsRoutine) or the calls where it was
        /// inlined.
        /// </summary>
        internal void SetFilter(RoutineFilterInfo info)
        {
            routine = info;
            UpdateLocalFilter();
        }

        /// <summary>
        /// Marks the nodes that pass the routine and search filters visible.
        /// </summary>
        public void UpdateLocalFilter()
        {
            var nodes = provider.InlineMessagesTable;
            if (nodes == null)
                return;

            IEnumerable<InliningData> scope = nodes;
            if (routine != null && routine.IsRoutine)
            {
                var roots = nodes.Where(node => node.ParentId == 0
                    && String.Equals(node.Position.FullFilePath, routine.RoutineFile, StringComparison.OrdinalIgnoreCase)
                    && node.Position.Line >= routine.RoutineStartLine && node.Position.Line <= routine.RoutineEndLine);
                var ids = new HashSet<uint>(roots.Select(node => node.Id));
                // Rows follow their parents, so one pass takes in the whole subtree.
                nodes.ForEach(node => { if (ids.Contains(node.ParentId)) ids.Add(node.Id); });
                scope = nodes.Where(node => ids.Contains(node.Id)).ToList();
            }
            else if (routine != null)
            {
                // *.opt.yaml nodes hold the bare callee, which is matched by the routine's name.
                string signature = WithoutBlanks(routine.RoutineName);
                string name = routine.RoutineName.Split('(')[0].Split(' ').Last();
                scope = WithParents(nodes.Where(node => node.ParentId != 0 && (signature.EndsWith(WithoutBlanks(node.Name), StringComparison.Ordinal) || node.Name == name)), nodes);
            }

            string pattern = searchPatternFilter.SearchPattern;
            if (!string.IsNullOrEmpty(pattern))
                scope = WithParents(scope.Where(node => node.Name.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0
                                                       || node.Location.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0), nodes);

            var visible = new HashSet<uint>(scope.Select(node => node.Id));
            nodes.ForEach(node => node.IsVisible = visible.Contains(node.Id));

            if (FilterUpdated != null)
                FilterUpdated(this, EventArgs.Empty);
        }

        private static IEnumerable<InliningData> WithParents(IEnumerable<InliningData> found, KeyedCollection<uint, InliningData> nodes)
        {
            var result = new Dictionary<uint, InliningData>();
            foreach (var node in found)
            {
                InliningData current = node;
                while (current != null && !result.ContainsKey(current.Id))
                {
                    result.Add(current.Id, current);
                    current = nodes.Contains(current.ParentId) ? nodes[current.ParentId] : null;
                }
            }
            return result.Values;
        }

        private static string WithoutBlanks(string text)
        {
            return new string((text ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}

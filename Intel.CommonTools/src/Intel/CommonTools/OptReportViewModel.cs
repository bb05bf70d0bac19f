using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    /// <summary>
    /// The rows of the optimization report window and the visibility of the editor notes, both
    /// taken from the provider's tables through the context filter's predicates.
    /// </summary>
    internal class OptReportViewModel : BaseViewModel
    {
        private readonly CompilerReportProvider provider;

        internal OptReportViewModel(CompilerReportProvider provider)
        {
            this.provider = provider;
            Messages = new ObservableCollection<CategorizedMessage>();
            ContextFilter = new OptReportContextFilter();
        }

        public OptReportContextFilter ContextFilter { get; private set; }

        /// <summary>
        /// Simple messages and loop headers that pass the filters, in report order, each loop
        /// header followed by its remarks that pass.
        /// </summary>
        public ObservableCollection<CategorizedMessage> Messages { get; private set; }

        /// <summary>
        /// Rebuilds the rows and, when asked, marks which editor notes are visible.
        /// </summary>
        internal void UpdateCollections(bool needUpdateAdornments)
        {
            Messages.Clear();
            if (provider.LoopBasedHeaderMessagesInToolWindowTable != null && provider.ToolWindowDetailsFilterPredicate != null)
            {
                var details = provider.LoopBasedMessagesInToolWindowTable.Where(provider.ToolWindowDetailsFilterPredicate.Compile()).ToLookup(detail => detail.LoopId);
                var messagePredicate = PredicateConstructor.InitializeWithTrue<CategorizedMessage>()
                    .AND(ContextFilter.FilterPredicate).AND(ContextFilter.ReportPredicate).AND(ContextFilter.PatternPredicate).Compile();
                provider.LoopBasedHeaderMessagesInToolWindowTable.SelectMany(tag => tag.CategorizedMessages).OrderBy(message => message.Number).ForEach(message =>
                {
                    var header = message as LoopBasedHeaderMessage;
                    var loopDetails = header == null ? null : details[header.LoopId].ToList();
                    if ((loopDetails != null && loopDetails.Count > 0) || messagePredicate(message))
                    {
                        Messages.Add(message);
                        if (loopDetails != null)
                            loopDetails.ForEach(detail => Messages.Add(detail));
                    }
                });
            }

            if (needUpdateAdornments)
                UpdateAdornments();
        }

        /// <summary>
        /// Editor notes follow the kind and search filters but not the scope: a remark is shown
        /// when it passes them, a loop header when it or one of its remarks does.
        /// </summary>
        private void UpdateAdornments()
        {
            if (provider.LoopBasedHeaderMessagesInAdornmentTable == null || provider.AdornmentDetailsFilterPredicate == null)
                return;

            var detailPredicate = provider.AdornmentDetailsFilterPredicate.Compile();
            provider.LoopBasedMessagesInAdornmentTable.ForEach(detail => detail.IsVisible = detailPredicate(detail));
            var loopsWithVisibleDetails = new HashSet<int>(provider.LoopBasedMessagesInAdornmentTable.Where(detail => detail.IsVisible).Select(detail => detail.LoopId));
            var messagePredicate = PredicateConstructor.InitializeWithTrue<CategorizedMessage>()
                .AND(ContextFilter.ReportPredicate).AND(ContextFilter.PatternPredicate).Compile();
            provider.LoopBasedHeaderMessagesInAdornmentTable.SelectMany(tag => tag.CategorizedMessages).ForEach(message =>
            {
                var header = message as LoopBasedHeaderMessage;
                message.IsVisible = messagePredicate(message)
                    || (header != null && loopsWithVisibleDetails.Contains(header.LoopId));
            });
        }

        internal void ClearCollections()
        {
            Messages.Clear();
        }
    }
}

/*
 * Holds the marks of an editor margin. At creation and after each batched change from the tag
 * aggregator, it reads the tags over the whole current snapshot again, keeps the visible
 * annotation tags and lists their TagData in Tags. LineCount and MarkCount are announced after
 * each rebuild, so the margin can place marks by line and size them by note count.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Intel.CommonTools.Tags;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;

namespace Intel.CommonTools.Navigation
{
    /// <summary>
    /// The marks of the navigation margin: one per annotated line of the buffer, taken from the
    /// editor's overview-mark tags.
    /// </summary>
    internal class NavigationMarginViewModel : BaseViewModel
    {
        /// <summary>
        /// Caps how many notes one mark adds to MarkCount, so a mark with 20 visible notes adds 15.
        /// </summary>
        private const int MaxVisibleAnnotationsCount = 15;
        private readonly ITextBuffer buffer;

        public NavigationMarginViewModel(ITextBuffer buffer, ITagAggregator<IOverviewMarkTag> navigationTagAggregator)
        {
            this.buffer = buffer;
            NavigationTagAggregator = navigationTagAggregator;
            Tags = new ObservableCollection<TagData>();
            NavigationTagAggregator.BatchedTagsChanged += OnTagsChanged;
            // Fills Tags once at construction, before any change event arrives.
            UpdateTags();
        }

        public ITagAggregator<IOverviewMarkTag> NavigationTagAggregator { get; private set; }

        public ObservableCollection<TagData> Tags { get; private set; }

        public int LineCount
        {
            get { return buffer.CurrentSnapshot.LineCount; }
        }

        /// <summary>
        /// The visible notes of all marks, at most 15 per mark, as the marks' heights count them.
        /// </summary>
        public int MarkCount
        {
            // Hidden notes are not counted; for example, marks with 3 and 40 visible notes give 3
            // + 15 = 18.
            get { return Tags.Sum(tag => Math.Min(tag.CategorizedMessages.Count(message => message.IsVisible), MaxVisibleAnnotationsCount)); }
        }

        public void OnTagsChanged(object sender, BatchedTagsChangedEventArgs e)
        {
            UpdateTags();
        }

        /// <summary>
        /// The notes of a mark, one per line.
        /// </summary>
        public string GetTooltipMessage(TagData tagData)
        {
            if (tagData == null)
                return null;
            var text = new StringBuilder();
            // Puts each visible note on its own line with its inlined link text appended. TrimEnd
            // drops the trailing newline, and a mark with no visible notes gives an empty string.
            tagData.CategorizedMessages.Where(message => message.IsVisible).ForEach(message => text.AppendLine(message.AnnotationMessage + message.InlinedLink));
            return text.ToString().TrimEnd();
        }

        private void UpdateTags()
        {
            var snapshot = buffer.CurrentSnapshot;
            Tags.Clear();
            NavigationTagAggregator.GetTags(new SnapshotSpan(snapshot, 0, snapshot.Length))
                .Select(span => span.Tag as AnnotationTag)
                .Where(tag => tag != null && tag.IsVisible)
                .ForEach(tag => Tags.Add(tag.TagData));
            NotifyPropertyChanged("LineCount");
            NotifyPropertyChanged("MarkCount");
        }
    }
}

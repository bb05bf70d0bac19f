using System.ComponentModel.Composition;
using System.Linq;
using System;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Text.Classification;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;
using System.Windows.Threading;

namespace Intel.CommonTools.Tags
{
    /// <summary>
    /// Intel defined format definition to enable us to position our Tag in the margin
    /// </summary>
    [Export(typeof(EditorFormatDefinition))]
    [Name("MarginFormatDefinitionForICX")]
    internal sealed class MarginFormatDefinitionForICX : EditorFormatDefinition
    {
    }

    /// <summary>
    /// Information concerning our AnnotationTag
    /// </summary>
    public class AnnotationTag : ITag, System.ComponentModel.INotifyPropertyChanged, IOverviewMarkTag
    {
        /// <summary>
        /// Data of the messages attached to the tagged line.
        /// </summary>
        internal TagData TagData;

        /// <summary>
        /// Necessary to view collapse Unexpandable Messages in AnnotationStackAdornment
        /// </summary>
        internal Intel.CommonTools.Annotations.AdornmentViewModel ViewModel;

        #region Report and Tree expansion control

        /// <summary>
        /// Setters of the two expansion flags mark the view model's size as changed so the
        /// adornment re-measures; when ViewModel is null the flag alone is stored.
        /// </summary>
        private bool isReportExpanded;
        /// <summary>
        /// Is the Full Opt Report expanded in AnnotationStackAdornment
        /// </summary>
        public bool IsReportExpanded
        {
            get
            {
                return isReportExpanded;
            }
            set
            {
                isReportExpanded = value;
                if (ViewModel != null)
                {
                    ViewModel.SizeChanged = true;
                }
            }
        }

        private bool isTreeExpanded;
        /// <summary>
        /// Is the LoopTree expanded in AnnotationStackAdornment
        /// </summary>
        public bool IsTreeExpanded
        {
            get
            {
                return isTreeExpanded;
            }
            set
            {
                isTreeExpanded = value;
                if (ViewModel != null)
                {
                    ViewModel.SizeChanged = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Convenience property allows masking out tag messages from our view of the data
        /// </summary>
        public bool IsEnabled
        {
            // TagData must be set before these are read; the constructor always assigns it, but a
            // null argument would make them throw.
            get { return this.TagData.IsEnabled; }
        }

        /// <summary>
        /// Convenience property allows masking out tag messages from our view of the data
        /// </summary>
        public bool IsVisible
        {
            get { return this.TagData.IsVisible; }
        }

        /// <summary>
        /// This is necessary to satisfy the IOverviewMarkTag interface, which we use to position a tag in the Navigation Margin
        /// https://docs.microsoft.com/en-us/visualstudio/extensibility/managededitor/margins/navigation-margin?view=vs-2015
        /// This is a constant valued string naming our MarginFormatDefinitionForICX format definition
        /// </summary>
        string IOverviewMarkTag.MarkKindName { get { return "MarginFormatDefinitionForICX"; } }

        /// <summary>
        /// Raised only by the two size setters below, and raised on every set even when the value
        /// is unchanged.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #region Height of SAdornment AnnotationControl
        private double annotationControlHeight;
        /// <summary>
        /// Track the height of the SAdornment so that we can properly layout the absolute positioning of  the navigation margin marks
        /// </summary>
        public double AnnotationControlHeight
        {
            get { return annotationControlHeight; }
            set
            {
                annotationControlHeight = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AnnotationControlHeight"));
            }
        }
        #endregion

        #region Width of SAdornment AnnotationControl
        private double annotationControlMaxWidth; 
        /// <summary>
        /// Track the width of the SAdornment so that we can properly layout the absolute positioning of  the navigation margin marks
        /// </summary>
        public double AnnotationControlMaxWidth
        {
            get { return annotationControlMaxWidth; }
            set
            {
                annotationControlMaxWidth = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AnnotationControlMaxWidth"));
            }
        }
        #endregion

        /// <summary>
        /// Constructor where we control whether the report starts expanded
        /// </summary>
        /// <param name="tagData">Collection of message types: Opt, Tune, LoopTrees, all at a given line</param>
        /// <param name="isAllCollapsed">Whether the report starts collapsed</param>
        internal AnnotationTag(TagData tagData, bool isAllCollapsed)
        {
            this.TagData = tagData;
            // Going through the property here is harmless because ViewModel is still null, so no
            // size change is flagged during construction.
            this.IsReportExpanded = !isAllCollapsed;
        }
    }

    #region Tagger Provider
    /// <summary>
    /// Using Export, VS Editor seems to discover our Provider and Tagger types 
    /// so they can be created and used to produce information to the editor.
    /// It seems this is a factory approach. ContentType and TagType attributes should
    /// be indicating what the factory returns, but no idea how it is consumed.
    /// https://msdn.microsoft.com/en-us/library/microsoft.visualstudio.text.tagging.itaggerprovider.aspx
    /// https://msdn.microsoft.com/en-us/library/microsoft.visualstudio.text.tagging.itagger.aspx
    /// You get a ContentType with respect to what language file type you are in.
    /// </summary>
    [Export(typeof(ITaggerProvider))]
    [ContentType("C/C++")]
    [ContentType("Fortran")]
    [TagType(typeof(AnnotationTag))]
    class AnnotationTaggerProvider : ITaggerProvider
    {
        /// <summary>
        /// Returns the single LineTagger kept in the buffer's property collection.
        /// https://docs.microsoft.com/en-us/visualstudio/extensibility/managededitor/tagger? view=vs-2015
        /// </summary>
        /// <typeparam name="T">Some type that derives from ITag</typeparam>
        /// <param name="buffer">TextBuffer which attaches to a document</param>
        public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            // Every request for the same buffer returns one shared tagger. Any T other than
            // AnnotationTag gives null because the cast fails.
            return LineTagger<AnnotationTag>.GetInstance(buffer) as ITagger<T>;
        }
    }
    #endregion

    #region Tagger
    /// <summary>
    /// Implemets ITagger, which provides our Tag markup in text documents
    /// https://docs.microsoft.com/en-us/visualstudio/extensibility/managededitor/tagger
    /// Producing tags is the core of our plugin. Once we have the tags, we can display them, 
    /// </summary>
    class LineTagger<T> : SimpleTagger<T> where T : ITag
    {
        protected ITextBuffer buffer;

        /// <summary>
        /// According to API usage, this is how to obtain an ITagger to produce tags
        /// https://msdn.microsoft.com/en-us/library/microsoft.visualstudio.utilities.ipropertyowner.properties.getorcreatesingletonproperty.aspx
        /// </summary>
        public static LineTagger<T> GetInstance(ITextBuffer buffer)
        {
            // The factory lambda runs only the first time for a buffer, so the Changed handler is
            // attached once per buffer.
            return buffer.Properties.GetOrCreateSingletonProperty(() => new LineTagger<T>(buffer));
        }

        /// <summary>
        /// After Detach, buffer is null and CreateLineTag would throw; the SimpleTagger base is
        /// still bound to the buffer.
        /// </summary>
        public void Detach()
        {
            if (this.buffer != null)
            {
                this.buffer.Changed -= OnBufferChanged;
                this.buffer = null;
            }
        }

        /// <summary>
        /// Created via the factory approach in GetInstance above, and the SimpleTagger constructor
        /// Also, spawns the OnBufferChanged call back to handle tag filtering
        /// </summary>
        /// <param name="buffer">Attached document's text are encapsulated in this TextBuffer</param>
        private LineTagger(ITextBuffer buffer) : base(buffer)
        {
            this.buffer = buffer;
            this.buffer.Changed += OnBufferChanged;
        }

        /// <summary>
        /// Add a Tag to a particular line 'lineNumber')
        /// </summary>
        /// <param name="lineNumber">line number on which to Address the Annotation Tag</param>
        /// <param name="tag">the tag to be added, for example an AnnotationTag</param>
        public TrackingTagSpan<T> CreateLineTag(int lineNumber, T tag)
        {
            // https://msdn.microsoft.com/en-us/library/microsoft.visualstudio.text.tagging.simpletagger.aspx
            // https://msdn.microsoft.com/en-us/library/microsoft.visualstudio.text.tagging.simpletagger.createtagspan.aspx
            // Returns a TrackingTagSpan comprised of a ITrackingSpan, which knows where it is located in the text body
            // through a snapshot, and the original values in 'tag'

            ITextSnapshot snapshot = buffer.CurrentSnapshot;
            // Throws when lineNumber is outside 0 to LineCount-1 of the current snapshot.
            ITextSnapshotLine line = snapshot.GetLineFromLineNumber(lineNumber);
            // EdgeExclusive keeps text typed at either end of the line out of the tag span, so the
            // tag does not grow into neighbouring lines.
            ITrackingSpan ts = snapshot.CreateTrackingSpan(line.Extent, SpanTrackingMode.EdgeExclusive);
            return CreateTagSpan(ts, tag);
        }

        /// <summary>
        /// As text is edited in the document (buffer) we may lose our Tags, when the text they were
        /// attached to is changed or moved, this should catch changes in the lines, and remove the Tag,
        /// then relocate it where it should go. If this call back was called repeatedly while text was being 
        /// edited, then there could be an impact on responsiveness for large numbers of tags and frequent edits.
        /// However, we only filter out merged lines or new lines, if old lines are deleted, that would not invoke
        /// these and it would be assumed they belonged to the TAnnotation that was removed.
        /// </summary>
        /// <param name="sender">The buffer that changed</param>
        /// <param name="e">EventArg containing relevant information to guide our response</param>
        void OnBufferChanged(object sender, TextContentChangedEventArgs e)
        {
            // Events for an older snapshot are ignored, since positions in them would not match
            // CurrentSnapshot.
            if (e.After != this.buffer.CurrentSnapshot)
                return;

            ITextSnapshot snapshot = this.buffer.CurrentSnapshot;

            // If text edits caused the tag's span to be empty (region was deleted),
            // remove the tag instead of leaving it in an invalid state.
            this.RemoveTagSpans(taggedSpan => taggedSpan.Span.GetSpan(snapshot).IsEmpty);

            // For each change, find the line that begins at the change position, then
            // join or split the tag that were on that line. Modifying the tags for a line containing
            // the start of the change is sufficient, because other tags on that line will
            // get updated by the tag mechanism. We need a way to notify the mechanism that
            // a tag has a stale position.
            foreach (ITextChange change in e.Changes.Where(change => change.LineCountDelta != 0))
            {
                // Only changes that add or remove lines are handled. Tags on the line where each
                // change starts are rebuilt to cover that line's full new extent.
                ITextSnapshotLine startLine = snapshot.GetLineFromPosition(change.NewPosition);
                foreach (TrackingTagSpan<T> span in this.GetTaggedSpans(startLine.Extent))
                {
                    // Removing and re-adding makes the base tagger raise TagsChanged for the moved
                    // span.
                    this.RemoveTagSpan(span);
                    CreateLineTag(startLine.LineNumber, span.Tag);
                }
            }
        }
    }
    #endregion
}

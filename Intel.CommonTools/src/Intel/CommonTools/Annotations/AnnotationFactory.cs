/*
 * Manages annotation adornments for one text view; GetInstance keeps a single instance in the
 * view's property bag. Once a report provider is available, TryInit reads the ShowInEditor and
 * CollapseByDefault options and subscribes to tag, layout, close, option and data events. Rebuilds
 * go through UpdateAnnotationTags, which replaces the buffer's line tags with one AnnotationTag
 * per loop header reported for this file. When the aggregator reports changed tags, OnTagsChanged
 * clears the layer and calls CreateVisuals for each visible line. CreateVisuals pairs every
 * visible tag with an AdornmentViewModel and, when adornments are shown, places an Annotation
 * control at the top of the line.
 */
using System;
using System.Windows.Controls;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.TextManager.Interop;
using IServiceProvider = System.IServiceProvider;
using Intel.Misc.Utilities;
using Intel.CommonTools.Tags;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Intel.CommonTools.Annotations
{
    internal class AnnotationFactory
    {
        #region private members
        private IWpfTextView textView;
        private IAdornmentLayer adornmentLayer;
        private CompilerReportProvider _provider;

        private bool showAdornments;
        private bool collapseAdornments;
        /// <summary>
        /// Set by TryInit before any other work, so handlers are attached at most once even if
        /// provider is assigned again.
        /// </summary>
        private bool AlreadyInitialized;
        #endregion

        #region internal members
        internal CompilerReportProvider provider
        {
            get { return this._provider; }
            set
            {
                // Null assignments and assignments after initialization are ignored; the first
                // non-null provider starts TryInit.
                if (AlreadyInitialized || value == null) return;
                this._provider = value;
                TryInit();
            }
        }
        #endregion

        #region interface members
        public ITagAggregator<AnnotationTag> annotationTagAggregator { get; private set; }
        #endregion

        #region factory instance
        /// <summary>
        /// Returns the same instance for every call with the same view; on later calls the creator
        /// does not run, so the aggregator passed then is not used.
        /// </summary>
        public static AnnotationFactory GetInstance(IWpfTextView textView, ITagAggregator<AnnotationTag> annotationTagAggregator)
        {
            return textView.Properties.GetOrCreateSingletonProperty(() => new AnnotationFactory(textView, annotationTagAggregator));
        }
        #endregion

        #region constructor/destructor
        private AnnotationFactory(IWpfTextView view, ITagAggregator<AnnotationTag> annotationTagAggregator)
        {
            textView = view;
            this.annotationTagAggregator = annotationTagAggregator;
            // If the package or its provider cannot be reached, the exception is swallowed and the
            // factory stays uninitialized, with no events subscribed, until provider is set later.
            try
            {
                provider = Intel.CommonTools.IntelCommonPkg.Package.ReportsProvider;
            }
            catch { }
        }
        #endregion

        #region private methods
        private void TryInit()
        {
            AlreadyInitialized = true;
            adornmentLayer = textView.GetAdornmentLayer("AnnotationLayer");

            // Both option values are cast to bool, so each option must hold a boolean.
            showAdornments = (bool)provider.options["ShowInEditor"];
            collapseAdornments = (bool)provider.options["CollapseByDefault"];

            annotationTagAggregator.BatchedTagsChanged += OnTagsChanged;
            textView.LayoutChanged += OnLayoutChanged;
            textView.Closed += OnClosed;
            OptReportPage.ValueChanged += OptReportPage_ValueChanged;
            provider.DataReady += provider_DataReady;
        }

        private void provider_DataReady(object sender, EventArgs e)
        {
            UpdateAnnotationTags();
        }

        /// <summary>
        /// Only a ShowInEditor change rebuilds the tags. A CollapseByDefault change is just stored
        /// and takes effect on the tags created by the next rebuild, since it is passed to each new
        /// AnnotationTag.
        /// </summary>
        private void OptReportPage_ValueChanged(object sender, EventArgs e)
        {
            if (this.showAdornments != (bool)provider.options["ShowInEditor"])
            {
                this.showAdornments = (bool)provider.options["ShowInEditor"];
                UpdateAnnotationTags();
            }

            if (this.collapseAdornments != (bool)provider.options["CollapseByDefault"])
            {
                this.collapseAdornments = (bool)provider.options["CollapseByDefault"];
            }
        }

        private void OnLayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
        {
            // With an unchanged viewport width only new or reformatted lines get visuals. A width
            // change rebuilds every tag, because each tag's maximum width is 90% of the viewport,
            // e.g. 900 for a viewport 1000 wide.
            if (e.NewViewState.ViewportWidth == e.OldViewState.ViewportWidth)
                e.NewOrReformattedLines.ForEach(line => CreateVisuals(line));
            else
                UpdateAnnotationTags();
        }

        private void OnTagsChanged(object sender, BatchedTagsChangedEventArgs e)
        {
            // An empty batch is ignored. Otherwise all adornments are dropped and recreated for
            // every line currently shown, then the view is laid out again.
            if (e.Spans.Count <= 0)
                return;

            adornmentLayer.RemoveAllAdornments();
            textView.TextViewLines.ForEach(
                line => CreateVisuals(line));

            RepaintTextView();
        }

        /// <summary>
        /// Undoes each of the five subscriptions made in TryInit and detaches the buffer's line
        /// tagger, so the closed view no longer receives provider or option events.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            var buffer = textView.TextBuffer;
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            var tagger = LineTagger<AnnotationTag>.GetInstance(buffer);
            tagger.Detach();

            textView.LayoutChanged -= OnLayoutChanged;
            annotationTagAggregator.BatchedTagsChanged -= OnTagsChanged;
            textView.Closed -= OnClosed;
            OptReportPage.ValueChanged -= OptReportPage_ValueChanged;
            provider.DataReady -= provider_DataReady;
        }

        /// <summary>
        /// Only tags that already have a view model change state; CreateVisuals gives one to each
        /// visible tag on a shown line. Setting IsReportExpanded also notifies the bound controls.
        /// </summary>
        public void ExpandCollapseAll(bool isExpandAll)
        {
            var snapshot = new SnapshotSpan(textView.TextSnapshot, 0, textView.TextSnapshot.Length);
            var tags = annotationTagAggregator.GetTags(snapshot);
           tags.ForEach(taggedSpan =>
              {
                 var tag = taggedSpan.Tag as AnnotationTag;
                    if (tag.ViewModel != null)
                        tag.ViewModel.IsReportExpanded = isExpandAll;
              });
        }
        private void CreateVisuals(ITextViewLine line)
        {
            // A wrapped line has several view lines; only the first gets an adornment, so each
            // snapshot line shows it once.
            if (!line.IsFirstTextViewLineForSnapshotLine)
                return;

            var tags = annotationTagAggregator.GetTags(line.ExtentAsMappingSpan);

            tags.ForEach(taggedSpan =>
                         {
                             var tag = taggedSpan.Tag as AnnotationTag;
                             if (!tag.IsVisible)
                                 return;

                             // Created even when adornments are hidden, so the tag gets a
                             // ViewModel that ExpandCollapseAll and visibility changes can reach.
                             var viewModel = new AdornmentViewModel(tag, this);
                             viewModel.PropertyChanged += (sender, e) =>
                                                          {
                                                              if (e.PropertyName == "AnnotationControlHeight")
                                                              // Forced to repaint TextView because of visual bug (top margin of editor dissapears)
                                                                  RepaintTextView();
                                                              // A visibility change on any message of the tag,
                                                              // forwarded as IsVisible, rebuilds all tags.
                                                              if (e.PropertyName == "IsVisible")
                                                                  UpdateAnnotationTags();
                                                          };

                             // With ShowInEditor off the view model exists but no control is
                             // added.
                             if (!showAdornments)
                                 return;

                             var annotation = new Annotation(textView);
                             annotation.DataContext = viewModel;
                             annotation.MaxWidth = tag.AnnotationControlMaxWidth;

                             Canvas.SetLeft(annotation, 0);
                             // Placed at the top of the line, in the space
                             // AnnotationLineTransformFactory reserves from the tag's
                             // AnnotationControlHeight.
                             Canvas.SetTop(annotation, line.Top);

                             adornmentLayer.AddAdornment(line.Extent, annotation, annotation);
                         });
        }

        private void RepaintTextView()
        {
            // Scrolling by zero pixels makes the view lay out its lines again without moving.
            textView.ViewScroller.ScrollViewportVerticallyByPixels(0);
        }

        private void UpdateAnnotationTags()
        {
            // Do not try to display any annotations before loading OptReports line tagging data.
            if (provider.LoopBasedHeaderMessagesInAdornmentTable == null)
            {
                // Without header data it only asks the package provider to update the tool windows
                // as for a newly loaded source file, leaving the existing tags as they are.
                Intel.CommonTools.IntelCommonPkg.Package.ReportsProvider.UpdateCompilerToolWindows(CompilerReportProvider.EventKind.SourceFileLoaded, false);
                return;
            }

            var buffer = textView.TextBuffer;
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            var tagger = LineTagger<AnnotationTag>.GetInstance(buffer);
            // Drops every existing line tag first, so each rebuild starts from an empty tagger.
            tagger.RemoveTagSpans(x => true);

            // Null when the buffer has no file behind it; then no location key matches and no tags
            // are created.
            var file = GetFileName(buffer);
            // An arbitrary number now, not sure if there is a way to estimate the width of encolosing type.

            var maxWidth = textView.ViewportWidth * 0.9;

            foreach (var fileLoopsPair in provider.LoopBasedHeaderMessagesInAdornmentTable)
            {
                if (!fileLoopsPair.Location.Key.Equals(file, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                // There's an open problem with a few messages with line numbers pointing to files 
                // which do not belong either a compiling source file or included file for the specified source file. 
                // For such cases index variable will be lower than 0 or bigger than total number of snapshots for the file.
                // To avoid crashing turning back to the original code despite of the problem.
                int index = fileLoopsPair.Location.Value - 1;
                if (index >= 0 && index < buffer.CurrentSnapshot.LineCount)
                {
                    var tag = new AnnotationTag(fileLoopsPair, collapseAdornments);
                    tag.AnnotationControlMaxWidth = maxWidth;
                    tagger.CreateLineTag(index, tag);
                }
            };
        }

        /// <summary>
        /// Runs on the UI thread and blocks until done. The path comes from the buffer's
        /// IVsTextBuffer adapter through IPersistFileFormat.GetCurFile; null is returned if either
        /// one is missing.
        /// </summary>
        private static string GetFileName(ITextBuffer buffer)
        {
            return ThreadHelper.JoinableTaskFactory.Run(async delegate
            {
                await Microsoft.VisualStudio.Shell.ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                IVsTextBuffer bufferAdapter;
                buffer.Properties.TryGetProperty(typeof(IVsTextBuffer), out bufferAdapter);
                if (bufferAdapter == null)
                    return null;

                var persistFileFormat = bufferAdapter as IPersistFileFormat;

                if (persistFileFormat == null)
                    return null;

                string fileName;
                uint formatIndex;
                persistFileFormat.GetCurFile(out fileName, out formatIndex);

                return fileName;
            });
        }
        #endregion
    }
}

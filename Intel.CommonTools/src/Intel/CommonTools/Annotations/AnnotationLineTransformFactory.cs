/*
 * Supplies line transforms that push a line's text down to make room for its annotation: the first
 * view line of a snapshot line gets top space equal to the AnnotationControlHeight of its first
 * visible tag, and every other line gets none.
 */
using System;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Editor;
using Intel.CommonTools.Tags;

namespace Intel.CommonTools.Annotations
{
    internal class AnnotationLineTransformFactory : ILineTransformSource
    {
        AnnotationFactory annotationManager;

        public AnnotationLineTransformFactory(AnnotationFactory annotationManager)
        {
            this.annotationManager = annotationManager;
        }

        /// <summary>
        /// Any exception while reading tags yields the neutral transform, so layout goes on without
        /// the extra space.
        /// </summary>
        public LineTransform GetLineTransform(ITextViewLine line, double yPosition, ViewRelativePosition placement)
        {
            try
            {
                var annotationTagger = annotationManager.annotationTagAggregator;
                if (line.IsFirstTextViewLineForSnapshotLine)
                {

                    var tags = annotationTagger.GetTags(line.ExtentAsMappingSpan);
                    foreach (var tag in tags)
                    {
                        if (tag.Tag.IsVisible)
                            return new LineTransform(tag.Tag.AnnotationControlHeight, 0, 1);
                    }
                }
                // Reset LineTransform or it keeps showing annotations which are collapsed already.
                return new LineTransform(0, 0, 1);
            }
            catch (Exception)
            {
                return new LineTransform(0, 0, 1);
            }
        }
    }
}

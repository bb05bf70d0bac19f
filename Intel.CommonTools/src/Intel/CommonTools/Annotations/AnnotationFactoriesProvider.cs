using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using Intel.CommonTools.Tags;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace Intel.CommonTools.Annotations
{
    /// <summary>
    /// Editor parts of the optimization notes: the adornment layer the notes are drawn in, an
    /// AnnotationFactory for every C/C++ and Fortran view, and the line transform that makes room
    /// above each noted line.
    /// </summary>
    [Export(typeof(IWpfTextViewCreationListener))]
    [Export(typeof(ILineTransformSourceProvider))]
    [ContentType("C/C++")]
    [ContentType("Fortran")]
    [TextViewRole(PredefinedTextViewRoles.Document)]
    internal sealed class AnnotationFactoriesProvider : IWpfTextViewCreationListener, ILineTransformSourceProvider
    {
        [Export(typeof(AdornmentLayerDefinition))]
        [Name("AnnotationLayer")]
        [Order(After = PredefinedAdornmentLayers.Selection, Before = PredefinedAdornmentLayers.Text)]
        public AdornmentLayerDefinition annotationLayerDefinition = null;

        [Import]
        private IViewTagAggregatorFactoryService aggregatorFactory = null;

        private static ConcurrentBag<AnnotationFactory> Factories { get; set; } = new ConcurrentBag<AnnotationFactory>();

        /// <summary>
        /// Hands the package's report provider to the views opened before the package loaded.
        /// </summary>
        public static void SetCompilerReportProvider(CompilerReportProvider provider)
        {
            foreach (var factory in Factories)
            {
                factory.provider = provider;
            }
        }

        public void TextViewCreated(IWpfTextView textView)
        {
            GetFactory(textView);
        }

        public ILineTransformSource Create(IWpfTextView textView)
        {
            return new AnnotationLineTransformFactory(GetFactory(textView));
        }

        private AnnotationFactory GetFactory(IWpfTextView textView)
        {
            AnnotationFactory factory;
            if (!textView.Properties.TryGetProperty(typeof(AnnotationFactory), out factory))
            {
                factory = AnnotationFactory.GetInstance(textView, aggregatorFactory.CreateTagAggregator<AnnotationTag>(textView));
                Factories.Add(factory);
            }
            return factory;
        }
    }
}

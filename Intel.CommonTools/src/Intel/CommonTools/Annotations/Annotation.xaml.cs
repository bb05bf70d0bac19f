using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.VisualStudio.Text.Editor;

namespace Intel.CommonTools.Annotations
{
    /// <summary>
    /// The optimization note drawn above a source line: a header with the number of notes, and
    /// the notes themselves while expanded. Its height is the room the line transform leaves.
    /// </summary>
    public partial class Annotation : UserControl
    {
        private readonly IWpfTextView textView;

        public Annotation(IWpfTextView textView)
        {
            this.textView = textView;
            InitializeComponent();
        }

        private AdornmentViewModel ViewModel
        {
            get { return DataContext as AdornmentViewModel; }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ViewModel != null && ViewModel.AnnotationControlHeight != e.NewSize.Height)
                ViewModel.AnnotationControlHeight = e.NewSize.Height;
        }

        private void OnHeaderClick(object sender, MouseButtonEventArgs e)
        {
            OnExpandCollapse(sender, e);
        }

        private void OnExpandCollapse(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
                ViewModel.IsReportExpanded = !ViewModel.IsReportExpanded;
        }
    }
}

using System.Windows.Controls;
using System.Windows.Input;

namespace Intel.CommonTools
{
    /// <summary>
    /// Interaction logic for OptReportToolWindow.xaml
    /// </summary>
    public partial class OptReportToolWindow : UserControl
    {
        private readonly OptReportViewModel viewModel;

        internal OptReportToolWindow(OptReportPane pane)
        {
            InitializeComponent();
            viewModel = new OptReportViewModel(IntelCommonPkg.Package.ReportsProvider);
            DataContext = viewModel;
            searchControl.Init();
        }

        public OptReportContextFilter ContextFilter
        {
            get { return viewModel.ContextFilter; }
        }

        /// <summary>
        /// Set while the window itself opens a document, so the pane does not re-filter for it.
        /// </summary>
        public bool IsDocumentActivatedFromCode { get; set; }

        /// <summary>
        /// Recounts the kinds over the new tables and applies the filters.
        /// </summary>
        public void UpdateFilterInfo()
        {
            ContextFilter.UpdateInfo(true);
        }

        public void UpdateAnnotationsCollection(bool needUpdateAdornments)
        {
            viewModel.UpdateCollections(needUpdateAdornments);
        }

        public void ClearCollections()
        {
            viewModel.ClearCollections();
        }

        /// <summary>
        /// Double click opens the message's source file at its line.
        /// </summary>
        private void messages_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var message = (sender as DataGrid)?.SelectedItem as CategorizedMessage;
            if (message == null || message.Position.CompilerGenerated)
                return;
            IsDocumentActivatedFromCode = true;
            BaseOptReportPane.GotoSourceLine(message.Position.FullFilePath, message.Position.Line, message.Position.Column);
        }
    }
}

/*
 * Code-behind for the inline report tool window; the TRACE define enables Trace calls in this
 * file. The constructor builds a context filter bound to the filter panel and search control, then
 * a view model over that filter, and the pane's update and clear requests are forwarded to them. A
 * double-click on a tree row runs that row's go-to-source command. Other handlers mark item
 * double-clicks and bring-into-view requests handled and trim the toolbar template.
 */
#define TRACE

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Intel.Misc.Utilities;

namespace Intel.CommonTools
{
    /// <summary>
    /// Interaction logic for InlineReportToolWindow.xaml
    /// </summary>
    public partial class InlineReportToolWindow : UserControl
    {
        private InlineReportViewModel viewModel;
        private CompilerReportProvider provider = IntelCommonPkg.Package.ReportsProvider;

        internal InlineReportContextFilter filter { get; private set; }

        internal InlineReportToolWindow()
        {
            InitializeComponent();

            // The filter is created first because both the search control's binding and the view
            // model take it.
            filter = new InlineReportContextFilter(this);
            FilterPanel.DataContext = filter;
            searchControl.DataContext = filter.searchPatternFilter;
            searchControl.Init();

            viewModel = new InlineReportViewModel(filter);
            DataContext = viewModel;
        }

        /// <summary>
        /// Rebuilds the view model's collections first, then reapplies the local filter to them.
        /// </summary>
        public void UpdateFilterInfo()
        {
            viewModel.UpdateInlineReportToolWindowCollections();
            filter.UpdateLocalFilter();
        }

        public void ClearCollections()
        {
            viewModel.ClearCollections();
        }

        #region HyperLink events

        private void treeItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // this is annoying. just disable it 
            e.Handled = true;
        }

        /// <summary>
        /// On double click, navigate to the selected item's location in the Code Window
        /// </summary>
        private void treeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // http://social.msdn.microsoft.com/Forums/en/wpf/thread/e4a5dd9c-92df-4a64-a792-598010cd943c
            TreeViewItem treeViewItem = WpfUtilities.GetVisualParent<TreeViewItem>(e.OriginalSource as Visual);
            // A click inside an expander toggle is ignored, so expanding or collapsing never
            // navigates.
            ToggleButton expander = WpfUtilities.GetVisualParent<ToggleButton>(e.OriginalSource as Visual);
            if (treeViewItem == null || expander != null)
            {
                return;
            }

            if (MouseButton.Left == e.ChangedButton)
            {
                TreeView tree = sender as TreeView;
                if (tree == null)
                {
                    return;
                }

                FunctionTreeNode selectedItem = tree.SelectedItem as FunctionTreeNode;
                if (null != selectedItem && null != selectedItem.GotoSourceLineCommand)
                {
                    selectedItem.GotoSourceLineCommand.Execute(null);
                }
            }

            // Reached for any mouse button on a tree row outside an expander, so the double-click
            // goes no further.
            e.Handled = true;
        }


        #endregion


        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            if (toolBar != null)
            {
                // Template parts are looked up by name; a missing part is skipped rather than
                // treated as an error.
                var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
                if (overflowGrid != null)
                {
                    overflowGrid.Visibility = System.Windows.Visibility.Collapsed;
                }

                var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
                if (mainPanelBorder != null)
                {
                    mainPanelBorder.Margin = new Thickness(0);
                }
            }
        }

        /// <summary>
        /// Stops the tree from scrolling an item into view on its own.
        /// </summary>
        private void treeItem_RequestBringIntoView(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace Intel.CommonTools
{
    /// <summary>
    /// Search box bound to a SearchPatternFilter: it shows the filter's prompt while nothing is
    /// typed.
    /// </summary>
    public partial class SearchControl : UserControl
    {
        public SearchControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hooks the box to its filter: the prompt clears on focus and returns when the box is left
        /// empty.
        /// </summary>
        public void Init()
        {
            searchBox.GotKeyboardFocus += (sender, e) =>
            {
                var filter = DataContext as SearchPatternFilter;
                if (filter != null && filter.SearchString == filter.Prompt)
                    filter.SearchString = string.Empty;
            };
            searchBox.LostKeyboardFocus += (sender, e) =>
            {
                var filter = DataContext as SearchPatternFilter;
                if (filter != null && string.IsNullOrEmpty(filter.SearchString))
                    filter.SearchString = filter.Prompt;
            };
        }
    }
}

namespace Intel.CommonTools.Navigation
{
    using Microsoft.VisualStudio.PlatformUI;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Editor;
    using Microsoft.VisualStudio.Text.Tagging;
    using Microsoft.VisualStudio.Utilities;
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Collections.Concurrent;
    using Intel.CommonTools.Tags;
    using Microsoft.VisualStudio.Shell;

    #region Height Converter
    /// <summary>
    /// The height of the mark has to be calculated according to the requested mark kinds. 
    /// The height of the mark is computed as follows: maximum height (of the display element)
    /// * count (of marks) / (total text lines in the file + count of marks). 
    /// </summary>
    class HeightConverter : IMultiValueConverter
    {
        /// <summary>
        /// Caps how many visible messages add to a mark's height, so a line with many messages does
        /// not draw an oversized bar.
        /// </summary>
        private int maxVisibleAnnotationsCount = 15;

        /// <summary>
        /// Converts with the formula: 1 + count (number of visible messages at a given line, capped)
        /// * maximum height (of the display element) / (total text lines in the file + countToUse)
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] is the bound TagData item; a null item would throw here. The casts below
            // require the bindings to give double and int values.
            var tagData = (values[0] as TagData);
            int count = tagData.CategorizedMessages.Where(data => data.IsVisible).Count();
            count = (count > maxVisibleAnnotationsCount) ? maxVisibleAnnotationsCount : count;

            var spaceForMarks = (double)values[1];
            var lineCount = (int)values[2];
            var countToUse = (int)values[3];

            // if there is nothing (or everything is filtered out), do not add any marks to prevent 
            // divide by 0 exceptions. 
            if (count == 0) return 0d;

            // Example: 3 visible messages, a 600-pixel margin, 1000 lines and 200 marks gives 1 +
            // 3*600/1200 = 2.5 pixels. The leading 1 keeps every shown mark at least one pixel
            // tall. When lineCount + countToUse is 0 the division by a double gives infinity, not
            // an exception.
            return 1 + (count * spaceForMarks / (lineCount + countToUse)); 
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region Navigation Margin
    /// <summary>
    /// Navigation Margin to provide annotations in the navigation margin.
    /// https://docs.microsoft.com/en-us/visualstudio/extensibility/managededitor/margins/navigation-margin?view=vs-2017
    /// 
    /// Control's 'DataContext' will be the NavigationMarginViewModel, provided by the
    /// NavigationMarginProvider class below
    /// </summary>
    public partial class NavigationMarginForICX : UserControl, IWpfTextViewMargin
    {
        private ITextView textView;
        private CompilerReportProvider _provider;
        internal CompilerReportProvider provider
        {
            get { return _provider; }
            set
            {
                // Only the first non-null provider is accepted; InitializeComponent and the event
                // hookups in TryInit must not run twice.
                if (!AlreadyInitialized && value != null)
                {
                    _provider = value;
                    TryInit();
                }
            }
        }

        #region Smart Scrollbar
        /// <summary>
        /// Member variables for saving state information of SmartScroller 
        /// default value showAnnotatedScrollBar state, true to show navigation margin in the IDE
        /// </summary>
        private bool showAnnotatedScrollBar;
        /// <summary>
        /// associated width we assign to our navigation margin
        /// </summary>
        private double annotatedScrollBarWidth;
        #endregion

        #region Constructor
        /// <summary>
        /// Public constructor, just sets a private reference
        /// </summary>
        /// <param name="textView">The text view the margin belongs to</param>
        public NavigationMarginForICX(ITextView textView)
        {
            this.textView = textView;
            // An exception while reading the package's provider is swallowed. The margin then
            // stays uninitialized until SetCompilerReportProvider supplies a provider.
            try { provider = IntelCommonPkg.Package.ReportsProvider; } catch (Exception) { }
        }
        private bool AlreadyInitialized;

        private void TryInit()
        {
            AlreadyInitialized = true;
            InitializeComponent();
            // Throws if the options lack this key or its value is not a bool.
            Show = (bool)provider.options["EnableAnnotatedScrollBar"];
            // Setup callback to know when closing textView
            this.textView.Closed += textView_Closed;
            // Setup callback to know when setting is changed
            OptReportPage.ValueChanged += OptReportPage_ValueChanged;
        }

        /// <summary>
        /// Necessary to disconnect our callback for any TagsChanged, otherwise, we can crash in calls to recalculate positions for the annotations
        /// </summary>
        private void textView_Closed(object sender, EventArgs e)
        {            
            // The aggregator handler is removed here because it otherwise keeps recalculating
            // positions for a closed view.
            this.textView.Closed -= textView_Closed;

            NavigationMarginViewModel viewModel = this.DataContext as NavigationMarginViewModel;
            if(null != viewModel)
                viewModel.NavigationTagAggregator.BatchedTagsChanged -= viewModel.OnTagsChanged;
        }

        /// <summary>
        /// Set visibility based on Option change event.
        /// </summary>
        private void OptReportPage_ValueChanged(object sender, EventArgs e)
        {
            var enableAnnotatedScrollBar = (bool)provider.options["EnableAnnotatedScrollBar"];
            // Setting Show only on a change avoids saving Width while collapsed; saving then would
            // store 0 and lose the width kept for restoring.
            if (enableAnnotatedScrollBar != this.Show) 
            {
                this.Show = enableAnnotatedScrollBar;
            }
        }
        #endregion Constructor

        #region IWpfTextViewMargin 

        /// <summary>
        /// Default properties
        /// </summary>
        public FrameworkElement VisualElement { get { return this; } }
        public bool Enabled { get { return true; } }

        /// <summary>
        /// Returns an instance of the margin if this is the margin that has been requested.
        /// </summary>
        public ITextViewMargin GetTextViewMargin(string marginName)
        {
            // Name comes from x:Name="UserControl" in the XAML, not from the exported margin name.
            return (marginName == this.Name) ? (IWpfTextViewMargin)this : null;
        }

        /// <summary>
        /// Simple property to get the control width
        /// </summary>
        public double MarginSize
        {
            get
            {
                return ActualWidth;
            }
        }
        /// <summary>
        /// State information for SmartScrollBar ,if true shows NM(Navigation margin)
        /// </summary>
        public bool Show
        {
            set 
            {
                showAnnotatedScrollBar = value;
                if (showAnnotatedScrollBar == true) //After setting values,shows NM
                {
                    //Show Navigation Margin ,I am setting the Visibility=Visible
                    this.Visibility = Visibility.Visible;
                    // A stored width of 0, meaning the margin was never hidden, leaves the XAML
                    // width of 10 in place.
                    if (this.annotatedScrollBarWidth != 0)
                    {
                        this.Width = this.annotatedScrollBarWidth;
                    }
                }
                else //Hide Navigation Margin
                {
                    //Hide Navigation Margin ,I am setting the Visibility=Collapsed                   
                    this.Visibility = Visibility.Collapsed;

                    //after setting Collapsed it preserves the width value
                    this.annotatedScrollBarWidth = this.Width;                    
                    // Width 0 is set as well as Collapsed so the container gives the margin no
                    // space.
                    this.Width = 0;                   
                }
            }
            get
            {
                return showAnnotatedScrollBar;
            }
        }

        /// <summary>
        /// The textView.Closed handler is not removed here; textView_Closed removes it.
        /// </summary>
        public void Dispose()
        {
            // Clean up callback to Option change
            OptReportPage.ValueChanged -= OptReportPage_ValueChanged;
        }
        #endregion

        /// <summary>
        /// Click handler to determine where we need to jump to when a region from the navigation margin is clicked on
        /// </summary>
        /// <param name="sender">The clicked element</param>
        /// <param name="e">Indicates where within the region of our control click occurredd, to allow distinguishing between jump locations</param>
        private void OnClick(Object sender, MouseButtonEventArgs e)
        {
            //1. Location is determined by finding the height of the text body, "LineCount", and the height of the control
            //2. location is determined by dividing height into count of lines
            //3. line is extracted from active text snap shot
            //4. span is the extent of that line, provided to ensureSpanVisible API

            ITextSnapshot snapshot = textView.TextSnapshot;
            Point p = e.GetPosition(this);
            int lineCount = snapshot.LineCount;
            // The click's Y is mapped to a line in proportion: a click at 150 of 600 pixels in a
            // 1000-line file goes to line 250. A click at the very bottom edge gives LineCount,
            // which is out of range.
            int location = (int)((p.Y / this.ActualHeight) * lineCount);
            Microsoft.VisualStudio.Text.ITextSnapshotLine line = textView.TextSnapshot.GetLineFromLineNumber(location);
            textView.ViewScroller.EnsureSpanVisible(line.Extent, EnsureSpanVisibleOptions.AlwaysCenter);
        }

        /// <summary>
        /// Handles the Loaded event of the navigation margin's items controls.
        /// In the case where no tag has been initialized, we need to set the tag's initial value here.
        /// Otherwise, we need to clear the content in order to force re-evaluation next time the tag
        /// content attempts to display.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void tooTip_Loaded(object sender, RoutedEventArgs e)
        {
            ToolTip tip = sender as ToolTip;

            if (null == tip || null == tip.DataContext) return;

            NavigationMarginViewModel viewModel = this.DataContext as NavigationMarginViewModel;

            if(null == viewModel) return;

            // Content is filled lazily on first load; after that a non-empty string is kept.
            if (string.IsNullOrWhiteSpace(tip.Content as string))
                tip.Content = viewModel.GetTooltipMessage(tip.DataContext as TagData);
        }

        /// <summary>
        /// Opens the report settings.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void SettingsClicked(object sender, RoutedEventArgs e)
        {
            IntelCommonPkg.Package.ShowOptionPage(typeof(OptReportPage));
        }
    }
    #endregion

    #region Class Creation
    /// <summary>
    /// class initialization system, providing instance to VS IDE. Scope of properties controls where
    /// instanced (right now it is created for C/C++ and Fortran)
    /// Also spawns the NavigationMarginViewModel as this control's DataContext, which is part of the Initialize steps
    /// Over at the vs plugin documentation, they have something very similar to 
    /// NavigationMargin => setup
    /// NavigationMarginProvider => aggregator tags with VS doc positional tag info
    /// NavigationMarginControl => adapt stuff to fancy graphic with bling
    /// </summary>
    [Export(typeof(IWpfTextViewMarginProvider))]
    [Name("NavigationMarginForICX")]
    [Order(After = "VerticalScrollBar")] //Default VS order
    [MarginContainer(PredefinedMarginNames.Right)] //Margin position - right side of the editor
    [ContentType("C/C++")]
    [ContentType("Fortran")]
    [TextViewRole(PredefinedTextViewRoles.Interactive)]
    sealed class NavigationMarginProvider : IWpfTextViewMarginProvider
    {
        [Import]
        private IViewTagAggregatorFactoryService aggregatorFactory;

        /// <summary>
        /// Margins are added on creation and removed when their text view closes.
        /// </summary>
        private static ConcurrentBag<NavigationMarginForICX> NavigationMargins { get; set; } = new ConcurrentBag<NavigationMarginForICX>();
        public static void SetCompilerReportProvider(CompilerReportProvider provider)
        {
            foreach (var margin in NavigationMargins)
            {
                margin.provider = provider;
            }
        }

        public IWpfTextViewMargin CreateMargin(IWpfTextViewHost textViewHost, IWpfTextViewMargin containerMargin)
        {
            // Returns null, so no margin is created, when that package is installed.
            if (Utils.IsPkgInstalled("397e715c-bfae-47ab-8f49-1538ddd77757")) return null;

            var textView = textViewHost.TextView;
            var buffer = textView.TextBuffer;

            // Specific aggregator that only returns the tags need to be in the navigation margin. 
            var aggregator = aggregatorFactory.CreateTagAggregator<IOverviewMarkTag>(textView);
            var margin = new NavigationMarginForICX(textView);
            // The margin is registered before its DataContext is set so that a later
            // SetCompilerReportProvider call reaches it.
            NavigationMargins.Add(margin);
            textView.Closed += (s, e) => NavigationMargins = new ConcurrentBag<NavigationMarginForICX>(NavigationMargins.Where(m => m != margin));
            margin.DataContext = new NavigationMarginViewModel(buffer, aggregator);
            
            return margin;
        }
    }
    #endregion
}

/*
 * Samples dialog that shows categories in a tree, their samples in a list and the chosen sample's
 * details, and creates a project from that sample. SetDataContext must run first, because most
 * handlers read the SamplesDataContext it installs. Tree selection and search both refill the same
 * sample collection and mark its first item selected. List selection changes then update the
 * detail view, the OK state and the target directory. OK hides the window, gathers Visual Studio
 * output services and runs OpenSampleInteractor with a CMake generator before closing.
 */
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using NLog;

using OneApi.Core.Constants;
using OneApi.Core.Contracts;
using OneApi.Core.Dto;
using OneApi.Core.Entities;
using OneApi.Core.Entities.Search;
using OneApi.Core.ExtensionMethods;
using OneApi.Core.Interfaces;
using OneApi.Gateways;
using OneApi.Model;
using OneApi.Presentation.ViewModels;
using OneApi.Services;
using OneApi.UseCases;
using OneApi.UseCases.Constants;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;

using Clipboard = System.Windows.Clipboard;

namespace OneApi.Views.Samples
{
    /// <summary>
    /// Interaction logic for SamplesWindow.xaml
    /// </summary>
    public partial class SamplesWindow : BaseDialogWindow, ISamplesView
    {
        /// <summary>
        /// Kept for OpenSampleAsync, which passes both to OpenSampleInteractor.
        /// </summary>
        public ISamplesRepository Repository { get; private set; }
        public ISamplesArchive Archive       { get; private set; }

        /// <summary>
        /// Typed view of DataContext: it is null until SetDataContext assigns it, and
        /// SetDataContext is the only caller of the private setter.
        /// </summary>
        public SamplesDataContext SamplesDataContext
        {
            get => DataContext as SamplesDataContext;
            private set => DataContext = value;
        }

        Dictionary<string, List<ISample>> dataSet = new Dictionary<string, List<ISample>>();

        /// <summary>
        /// Constructor
        /// </summary>
        public SamplesWindow(ISamplesArchive archive, ISamplesRepository repo)
        {
            // The handler subscribes to a singleton's event and removes itself after the first
            // BuildCompleted, so the index progress indicator is hidden once per window.
            SearchTree.Instance.BuildCompleted += OnSearchTreeBuildCompleted;
            InitializeComponent();
            Archive = archive;
            Repository = repo;
            Title = "Intel oneAPI Samples";
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SearchCommand.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));
        }
      
        private void OnSearchTreeBuildCompleted()
        {
            // Task.Run followed by SwitchToMainThreadAsync puts the view-model update on the UI
            // thread, whichever thread raised the event.
            Task.Run(async () => {
              await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
              SamplesDataContext.ShowIndexProgress = Visibility.Hidden;
              SearchTree.Instance.BuildCompleted -= OnSearchTreeBuildCompleted;
            });
        }

        /// <summary>
        /// Only CategoryViewModel nodes refill the list; other selections leave it as is. Items are
        /// copied into the existing Samples collection instead of replacing ListViewModel, so
        /// anything bound to that collection keeps the same object, and the first item is then
        /// marked selected.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var category = e.NewValue as CategoryViewModel;
            if (category != null)
            {
                var dataSet = category.Inspiration.Samples.ToList();
                SamplesDataContext.ListViewModel.Samples.Clear();
                new SampleListViewModel(dataSet).Samples.ToList().ForEach(x => SamplesDataContext.ListViewModel.Samples.Add(x));
                if (SamplesDataContext.ListViewModel.Samples.Count > 0)
                {
                    SamplesDataContext.ListViewModel.Samples[0].IsSelected = true;
                }
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Cast throws if an added item is not a SampleViewModel, and SelectionChanged uses
            // only the first added item.
            var addedItems = (e.AddedItems.Cast<SampleViewModel>()).ToList();
            SelectionChanged(addedItems, SamplesDataContext);
        }

        /// <summary>
        /// Hides the dialog first, then wraps the general output pane and status bar in an Output
        /// and takes the sample from the detail view model. The window closes only after
        /// OpenSampleAsync has finished.
        /// </summary>
        private async void OK(object sender, RoutedEventArgs e)
        {
            Hide();
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

            //get output
            var generalPane = (await ServiceProvider.GetGlobalServiceAsync(typeof(SVsGeneralOutputWindowPane))) as IVsOutputWindowPane;
            var statusBar = (await ServiceProvider.GetGlobalServiceAsync(typeof(SVsStatusbar))) as IVsStatusbar ;
            var output = new Output(generalPane, statusBar);

            var vsSolution = ServiceProvider.GlobalProvider.GetService(typeof(SVsSolution)) as IVsSolution;
            ISolutionService solutionService = SolutionService.Instance;
            var sample = SamplesDataContext.SampleViewModel.Inspiration;

            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            await OpenSampleAsync(output, solutionService, sample);
            Close();
        }

        private void Cancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Browse(object sender, RoutedEventArgs e)
        {
            // The dialog starts at the current project location. On OK a trailing backslash is
            // appended, so the value keeps the same form as the default set in SetDataContext.
            var browser = new System.Windows.Forms.FolderBrowserDialog() { ShowNewFolderButton = true };
            browser.SelectedPath = SamplesDataContext.FormViewModel.ProjectLocation;
            if (browser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SamplesDataContext.FormViewModel.ProjectLocation = browser.SelectedPath + "\\";
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Links open through the same interactor and WindowsOS gateway as the menu commands,
            // and the response is not read.
            var requestMessage = new GenericRequestMessage(e.Uri.AbsoluteUri);
            var interactor = new ViewExternalSiteInteractor(new WindowsOS(), MessageService.Instance);
            interactor.Handle(requestMessage);
        }

        private void ComboBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchString = ((e.OriginalSource) as TextBox).Text;
            var terms = new List<string>();

            // Search is the placeholder text that Cb_LostFocus puts back into an empty box, so it
            // is never treated as a query.
            if (searchString == "Search")
                return;

            string trimmedSearch = searchString.Trim();
            // A trimmed text such as "matrix mul" in double quotes becomes the single term matrix
            // mul. The length check stops a lone quote character from matching both ends, where
            // Substring(1, -1) would throw.
            if (trimmedSearch.Length > 1 && trimmedSearch.StartsAndEndsWith('"'))
            {
                // it's a phrase - single quoted term
                string term = trimmedSearch.Substring(1, trimmedSearch.Length - 2);
                terms.Add(term);
            }
            else
            {
                // Otherwise the untrimmed text is split on whitespace, so repeated or edge spaces
                // produce empty terms: "fft  gpu" yields fft, an empty string and gpu.
                terms.AddRange(searchString.Split());
            }
            // The result replaces the list contents in place, and its first sample is marked
            // selected.
            var filteredSampleList = SearchTree.Instance.RetrieveSamplesAND(terms);

            SamplesDataContext.ListViewModel.Samples.Clear();
            filteredSampleList.ForEach(x => SamplesDataContext.ListViewModel.Samples.Add(new SampleViewModel(x)));
            if (SamplesDataContext.ListViewModel.Samples.Count > 0)
            {
                SamplesDataContext.ListViewModel.Samples.First().IsSelected = true;
            }
        }

        /// <summary>
        /// Entering the search box switches the empty-list message to the search wording and
        /// deselects the whole tree, so the list reflects the query rather than a category. The
        /// placeholder is cleared before typing.
        /// </summary>
        private void Cb_GotFocus(object sender, RoutedEventArgs e)
        {
            SamplesDataContext.SamplesMessage = "There are no samples that match the specified parameters.";
            SamplesDataContext.TreeViewModel.DeselectAll(SamplesDataContext.TreeViewModel.FirstGeneration.ToList());
            if (cb.Text == "Search")
                cb.Text = "";
        }

        private void Cb_LostFocus(object sender, RoutedEventArgs e)
        {
            if (cb.Text == "")
                cb.Text = "Search";
        }
        private void TreeView_GotFocus(object sender, RoutedEventArgs e)
        {
            SamplesDataContext.SamplesMessage =  "Select subcategories to view the associated samples.";
        }

        /// <summary>
        /// Builds a complete SamplesDataContext before assigning it. All categories become children
        /// of one root category, the tree selects its first node, and the list and detail view
        /// start with the first category's samples. With no categories the list is empty and the
        /// detail view wraps a blank Sample.
        /// </summary>
        public void SetDataContext(ICategoryData categoryData)
        {
            #region fill content
            var samplesDataContext = new SamplesDataContext();

            var dataSet = new List<ISample>();
            ICategory rootCategory = new Category();
            // The default location is %UserProfile%\source\repos\.
            string parentDirectory = Environment.GetEnvironmentVariable("UserProfile") + @"\source\repos\";

            categoryData.Categories.ForEach(category => rootCategory.Children.Add(category));

            if (categoryData.Categories.Count > 0)
            {
                dataSet = categoryData.Categories.First().Samples;
            }

            #region Selecting TreeNode
            samplesDataContext.FormViewModel.ProjectLocation = parentDirectory;
            samplesDataContext.TreeViewModel = new SampleTreeViewModel(rootCategory);
            if (samplesDataContext.TreeViewModel.FirstGeneration.Count > 0)
                samplesDataContext.TreeViewModel.FirstGeneration[0].IsSelected = true;

            #endregion

            #region Selecting List Item
            samplesDataContext.ListViewModel = new SampleListViewModel(dataSet);
            if (samplesDataContext.ListViewModel.Samples.Count > 0)
            {
                samplesDataContext.ListViewModel.Samples[0].IsSelected = true;
                // The suggested directory name is the first sample's Name, cleaned by
                // ProjectDirectoryName.
                samplesDataContext.FormViewModel.ProjectDirectory = ProjectDirectoryName(samplesDataContext.ListViewModel.Samples[0].Name);
            }
            #endregion
            #endregion

            // OK stays disabled until a list selection or a valid directory entry enables it.
            samplesDataContext.OkEnabled = false;

            if (dataSet.Count > 0)
            {
                samplesDataContext.SampleViewModel = new SampleViewModel(dataSet[0]);
            }
            else
            {
                samplesDataContext.SampleViewModel = new SampleViewModel(new Sample());
            }

            SamplesDataContext = samplesDataContext;
        }

        /// <summary>
        /// The dialog opens once the command that made it has finished (and titled it), so that
        /// command never runs on after OK has hidden it.
        /// </summary>
        public void ShowView()
        {
            Dispatcher.BeginInvoke(new Action(() => ShowDialog()));
        }

        /// <summary>
        /// Removes every invalid file-name and path character through one escaped regex character
        /// class, then turns spaces into underscores, so Matrix Mul: GPU becomes Matrix_Mul_GPU.
        /// </summary>
        private string ProjectDirectoryName(string directoryName)
        {
            string invalidChars = new string(System.IO.Path.GetInvalidFileNameChars())
                                  + new string(System.IO.Path.GetInvalidPathChars());
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(string.Format("[{0}]", System.Text.RegularExpressions.Regex.Escape(invalidChars)));
            directoryName = reg.Replace(directoryName, "");
            return directoryName.Replace(' ', '_');
        }

        /// <summary>
        /// The assignment inside the condition both sets OkEnabled and branches on it, so an event
        /// that only removes items counts as no selection.
        /// </summary>
        private void SelectionChanged(List<SampleViewModel> addedItems, SamplesDataContext dataContext)
        {
            // to enable or disable the Ok button when needed
            if (dataContext.OkEnabled = (addedItems.Count > 0))
            {
                var selectedSample = addedItems[0];
                dataContext.SampleViewModel.ShowURI = Visibility.Visible;
                // CheckDependencies runs on the thread pool after Consume, so the dialog does not
                // wait for it.
                dataContext.SampleViewModel.Consume(selectedSample.Inspiration, selectedSample.DependencyState);
                // run in background
                Task.Run(() => {
                    dataContext.SampleViewModel.CheckDependencies();
                });

                // The target directory comes from GetUniqueDirectoryPath, given the current
                // project location and the cleaned example name.
                dataContext.FormViewModel.ProjectDirectory = WindowsOS.GetUniqueDirectoryPath(
                    SamplesDataContext.FormViewModel.ProjectLocation, ProjectDirectoryName(addedItems[0].Inspiration.example.name));
                dataContext.SamplesVisibility = Visibility.Visible;
                dataContext.MessageVisibility = Visibility.Collapsed;
            }
            else
            {
                dataContext.SampleViewModel.ShowURI = Visibility.Collapsed;
                // With nothing selected, a blank Sample marked Satisfied clears the detail view,
                // the directory is emptied and the message takes the place of the sample details.
                var emptySample = new Sample();
                dataContext.SampleViewModel.Consume(emptySample, DependencyState.Satisfied);
                dataContext.FormViewModel.ProjectDirectory = string.Empty;

                dataContext.SamplesVisibility = Visibility.Collapsed;
                dataContext.MessageVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The source and generated directories are the same folder: ProjectLocation joined with
        /// the cleaned ProjectDirectory. The output wrapper is registered with the shared message
        /// service before that service goes to OpenSampleInteractor, together with the repository,
        /// archive, generator, inflator and gateways.
        /// </summary>
        private async Task<OpenSampleProjectResponseMessage> OpenSampleAsync(Output output, ISolutionService solutionService,
            Core.Interfaces.ISample sample)
        {
            string selectedSampleName = ProjectDirectoryName(SamplesDataContext.FormViewModel.ProjectDirectory);
            var inDir_DirectoryInfo = new DirectoryInfo(Path.Combine(SamplesDataContext.FormViewModel.ProjectLocation, selectedSampleName));
            var outDir_DirectoryInfo = new DirectoryInfo(Path.Combine(SamplesDataContext.FormViewModel.ProjectLocation, selectedSampleName));
            MessageService.Instance.Register(output);

            CmakeGenerator generator = new CmakeGenerator()
            {
                GeneratedProjectDirectory = outDir_DirectoryInfo,
                SourceDirectory = inDir_DirectoryInfo
            };

            Inflator inflator = new Inflator();

            return await new OpenSampleInteractor(Repository, Archive, solutionService, MessageService.Instance, 
                    generator, inflator, new WebService(), new WindowsOS())
                .HandleAsync(new OpenSampleProjectRequestMessage(sample.path, SamplesDataContext.SampleViewModel.ProjectType,
                                                selectedSampleName, outDir_DirectoryInfo.FullName,
                                                sample.example.toolchain, false, sample.Builder));
        }

        /// <summary>
        /// OK is enabled only when the location joined with the cleaned name is a valid path that
        /// does not exist yet and the list has samples. Any exception while building the path
        /// leaves it null and disables OK. For example, C:\repos\ with my proj checks
        /// C:\repos\my_proj.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string projectDirectoryNameText = ProjectDirectoryName(((e.OriginalSource) as TextBox).Text);
            DirectoryInfo projectDirectoryInfo = null;
            try
            {
                projectDirectoryInfo = new DirectoryInfo(Path.Combine(SamplesDataContext.FormViewModel.ProjectLocation, projectDirectoryNameText));
            }
            catch
            {
                // bad path
            }
            SamplesDataContext.OkEnabled = projectDirectoryInfo != null && !projectDirectoryInfo.Exists
                                            && SamplesDataContext.ListViewModel.Samples.Count > 0;
        }

        /// <summary>
        /// Same rule as TextBox_TextChanged, but for the location box: its new text is joined with
        /// the cleaned ProjectDirectory from the view model.
        /// </summary>
        private void TextBox2_TextChanged(object sender, TextChangedEventArgs e)
        {
            string projectDirectoryNameText = ProjectDirectoryName(SamplesDataContext.FormViewModel.ProjectDirectory);
            DirectoryInfo projectDirectoryInfo = null;
            try
            {
                projectDirectoryInfo = new DirectoryInfo(Path.Combine(((e.OriginalSource) as TextBox).Text, projectDirectoryNameText));
            }
            catch
            {
                // bad path
            }
            SamplesDataContext.OkEnabled = projectDirectoryInfo != null && !projectDirectoryInfo.Exists
                                            && SamplesDataContext.ListViewModel.Samples.Count > 0;
        }

        void SearchClearBtn_Click(object sender, RoutedEventArgs e)
        {
            // Empties the search text; Cb_LostFocus is what restores the placeholder.
            cb.Text = string.Empty;
        }

        void Link_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Underlines the link on hover, and Link_MouseLeave removes it again; senders that are
            // not a Hyperlink are ignored.
            Hyperlink link = sender as Hyperlink;
            if (link != null)
                link.TextDecorations = TextDecorations.Underline;
        }

        void Link_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            if (link != null)
                link.TextDecorations = null;
        }

        /// <summary>
        /// Ctrl+E: the search box takes the focus.
        /// </summary>
        void SearchCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            cb.Focus();
        }

        /// <summary>
        /// Static, so all SamplesWindow instances share this command and its InputGestures, and
        /// each constructor call adds another Ctrl+E gesture to it.
        /// </summary>
        public static RoutedCommand SearchCommand = new RoutedCommand();
    }
}

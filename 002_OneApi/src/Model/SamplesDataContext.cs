using OneApi.Presentation.ViewModels;
using System.Windows;

namespace OneApi.Model
{
    /// <summary>
    /// What the samples window shows: the category tree, the listed samples, the chosen sample and
    /// where it is to be created.
    /// </summary>
    public class SamplesDataContext : ViewModelBase
    {
        private SampleTreeViewModel treeViewModel;
        private SampleListViewModel listViewModel;
        private SampleViewModel sampleViewModel;
        private bool okEnabled;
        private Visibility showIndexProgress;
        private string samplesMessage;
        private Visibility samplesVisibility;
        private Visibility messageVisibility = Visibility.Collapsed;

        public FormViewModel FormViewModel { get; } = new FormViewModel();

        public SampleTreeViewModel TreeViewModel
        {
            get => treeViewModel;
            set => Set(ref treeViewModel, value);
        }

        public SampleListViewModel ListViewModel
        {
            get => listViewModel;
            set => Set(ref listViewModel, value);
        }

        public SampleViewModel SampleViewModel
        {
            get => sampleViewModel;
            set => Set(ref sampleViewModel, value);
        }

        public bool OkEnabled
        {
            get => okEnabled;
            set => Set(ref okEnabled, value);
        }

        /// <summary>
        /// Shown while the search index is built.
        /// </summary>
        public Visibility ShowIndexProgress
        {
            get => showIndexProgress;
            set => Set(ref showIndexProgress, value);
        }

        /// <summary>
        /// Shown in place of the list when it has no sample.
        /// </summary>
        public string SamplesMessage
        {
            get => samplesMessage;
            set => Set(ref samplesMessage, value);
        }

        public Visibility SamplesVisibility
        {
            get => samplesVisibility;
            set => Set(ref samplesVisibility, value);
        }

        public Visibility MessageVisibility
        {
            get => messageVisibility;
            set => Set(ref messageVisibility, value);
        }
    }
}

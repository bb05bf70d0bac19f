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
        public SamplesDataContext()
        {
            MessageVisibility = Visibility.Collapsed;
        }

        public FormViewModel FormViewModel { get; } = new FormViewModel();

        public SampleTreeViewModel TreeViewModel
        {
            get => Get<SampleTreeViewModel>();
            set => Set(value);
        }

        public SampleListViewModel ListViewModel
        {
            get => Get<SampleListViewModel>();
            set => Set(value);
        }

        public SampleViewModel SampleViewModel
        {
            get => Get<SampleViewModel>();
            set => Set(value);
        }

        public bool OkEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Shown while the search index is built.
        /// </summary>
        public Visibility ShowIndexProgress
        {
            get => Get<Visibility>();
            set => Set(value);
        }

        /// <summary>
        /// Shown in place of the list when it has no sample.
        /// </summary>
        public string SamplesMessage
        {
            get => Get<string>();
            set => Set(value);
        }

        public Visibility SamplesVisibility
        {
            get => Get<Visibility>();
            set => Set(value);
        }

        public Visibility MessageVisibility
        {
            get => Get<Visibility>();
            set => Set(value);
        }
    }
}

using OneApi.Core.Constants;
using OneApi.Core.Constants.Builders;
using OneApi.Core.Interfaces;
using OneApi.UseCases.Constants;
using System.Linq;
using System.Windows;

namespace OneApi.Presentation.ViewModels
{
    /// <summary>
    /// A sample in the list, and the sample shown in the details panel.
    /// </summary>
    public class SampleViewModel : ViewModelBase
    {
        private readonly object key = new object();

        public SampleViewModel(ISample sample)
        {
            Consume(sample, DependencyState.NotChecked);
        }

        public ISample Inspiration
        {
            get => Get<ISample>();
            private set => Set(value);
        }

        public string Name => Inspiration.ID;

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Visibility ShowURI
        {
            get => Get<Visibility>();
            set => Set(value);
        }

        public DependencyState DependencyState
        {
            get => Get<DependencyState>();
            set => Set(value);
        }

        /// <summary>
        /// The kind of project the sample opens as first: CMake where it names cmake, a solution where
        /// it names the IDE, else its folder.
        /// </summary>
        public Samples.Type ProjectType
        {
            get
            {
                var builders = Inspiration.Builder?.Select(builder => builder.ToLower()).ToList();
                return builders == null ? Samples.Type.Folder
                    : builders.Contains(BuilderNames.CMake) ? Samples.Type.CMake
                    : builders.Contains(BuilderNames.Ide) ? Samples.Type.sln : Samples.Type.Folder;
            }
        }

        /// <summary>
        /// Shows another sample in this view model.
        /// </summary>
        public void Consume(ISample sample, DependencyState state)
        {
            lock (key)
            {
                Inspiration = sample;
                DependencyState = state;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Checks the sample's dependencies; safe to call from a background thread. No component
        /// checker is installed, so a sample that names dependencies stays Unknown.
        /// </summary>
        public void CheckDependencies()
        {
            lock (key)
            {
                var dependencies = Inspiration.example.dependencies;
                DependencyState = dependencies == null || dependencies.Count == 0 ? DependencyState.Satisfied : DependencyState.Unknown;
            }
        }
    }
}

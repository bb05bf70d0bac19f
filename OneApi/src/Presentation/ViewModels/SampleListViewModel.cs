using OneApi.Core.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OneApi.Presentation.ViewModels
{
    /// <summary>
    /// The samples listed for the chosen category or search.
    /// </summary>
    public class SampleListViewModel : ViewModelBase
    {
        public SampleListViewModel(List<ISample> samples)
        {
            Samples = new ObservableCollection<SampleViewModel>(samples.Select(sample => new SampleViewModel(sample)));
        }

        public ObservableCollection<SampleViewModel> Samples { get; }
    }
}

using OneApi.Core.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace OneApi.Presentation.ViewModels
{
    /// <summary>
    /// The samples tree: the categories under a root that is not shown.
    /// </summary>
    public class SampleTreeViewModel : ViewModelBase
    {
        public SampleTreeViewModel(ICategory root)
        {
            FirstGeneration = root.Children.Select(category => new CategoryViewModel(category)).ToList();
        }

        public IList<CategoryViewModel> FirstGeneration { get; }

        /// <summary>
        /// Clears the selection of the given categories and of everything under them.
        /// </summary>
        public void DeselectAll(List<CategoryViewModel> categories)
        {
            categories.ForEach(category =>
            {
                category.IsSelected = false;
                DeselectAll(category.Children);
            });
        }
    }
}

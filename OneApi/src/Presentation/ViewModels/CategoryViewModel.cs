using OneApi.Core.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace OneApi.Presentation.ViewModels
{
    /// <summary>
    /// A category of the samples tree, with its subcategories.
    /// </summary>
    public class CategoryViewModel : ViewModelBase
    {
        public CategoryViewModel(ICategory category)
        {
            Inspiration = category;
            Children = category.Children.Select(child => new CategoryViewModel(child)).ToList();
        }

        public ICategory Inspiration { get; }

        public List<CategoryViewModel> Children { get; }

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}

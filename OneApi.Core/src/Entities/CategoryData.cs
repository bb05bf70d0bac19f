/*
 * Wraps the list of root categories sent back with a samples view. The parameterless constructor
 * leaves Categories null.
 */
#region using
using System.Collections.Generic;
using OneApi.Core.Interfaces;
#endregion

namespace OneApi.Core.Entities
{
    public class CategoryData : ICategoryData
    {
        #region Public Properties

        public List<ICategory> Categories { get; private set; }
        #endregion

        #region Constructor
        public CategoryData()
        { }

        public CategoryData(List<ICategory> categories)
        {
            Categories = categories;
        }
        #endregion
    }
}

/*
 * A node in the sample category tree: a name inherited from ModelItem, an optional parent, child
 * categories and the samples filed directly under it.
 */
#region using
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OneApi.Core.Interfaces;
#endregion

namespace OneApi.Core.Entities
{
    public class Category : ModelItem, ICategory
    {
        #region Properties

        /// <summary>
        /// Only the two-argument constructor sets this, so a category built with the parameterless
        /// constructor, or with no parent given, is a root with a null Parent.
        /// </summary>
        public ICategory Parent { get; private set; }
        
        public Collection<ICategory> Children { get; set; } = 
            new Collection<ICategory>();
        
        public List<ISample> Samples { get; set; } =
            new List<ISample>();

        #endregion

        #region Constructors
        public Category()
        { }

        public Category(string name, ICategory parent = null)
        {
            Name = name;
            Parent = parent;
        }
        #endregion
    }
}

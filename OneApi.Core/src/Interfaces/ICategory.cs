/*
 * Node in a category tree: a read-only parent link, a replaceable child collection, and its own
 * samples.
 */
using System.Collections.ObjectModel;

namespace OneApi.Core.Interfaces
{
    public interface ICategory : IModelItem
    {
        ICategory Parent { get; }
        Collection<ICategory> Children { get; set; }
        System.Collections.Generic.List<ISample> Samples { get; set; }
    }
}

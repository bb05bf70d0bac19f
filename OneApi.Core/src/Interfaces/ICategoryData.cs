/*
 * Supplies the category list that a samples view binds to.
 */
using System.Collections.Generic;

namespace OneApi.Core.Interfaces
{
    public interface ICategoryData
    {
        List<ICategory> Categories { get; }
    }
}

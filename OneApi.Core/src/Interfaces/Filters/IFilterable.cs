using OneApi.Core.Entities;
using System.Collections.Generic;

namespace OneApi.Core.Interfaces.Filters
{
    /// <summary>
    /// The <see cref="IFilterable"/> interface defines the object that is used by
    /// <see cref="IFilter"/>. 
    /// Implement this interface to negotiate sample selection by <see cref="IFilter"/>.
    /// </summary>
    public interface IFilterable
    {
        /// <summary>
        /// String ID, separate from ISample's integer Id.
        /// </summary>
        string ID { get; }

        string[] Categories { get; }

        List<string> OS { get; }

        List<ProjectOption> ProjectOptions { get; }

        List<string> Builder { get; }
    }
}

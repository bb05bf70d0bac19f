using OneApi.Core.Constants.Filters;
using System;

namespace OneApi.Core.Interfaces.Filters
{
    /// <summary>
    /// The <see cref="IPredicate"/> interface defines a unit of match evaluation
    /// for use within <see cref="IFilter"/>.
    /// </summary>
    public interface IPredicate
    {
        Guid FilterId { get; }

        PredicateResult Process(IFilterable filterable);

        /// <summary>
        /// Settable, so a predicate can be switched on or off.
        /// </summary>
        bool Enabled { get; set; }
    }
}

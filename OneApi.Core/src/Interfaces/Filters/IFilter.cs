/*
 * Holds a read-only set of predicates and applies them either to one item, giving Keep or Remove,
 * or to a list, returning a list.
 */
using OneApi.Core.Constants.Filters;
using System.Collections.Generic;

namespace OneApi.Core.Interfaces.Filters
{
    public interface IFilter
    {
        IReadOnlyCollection<IPredicate> Filters { get; }

        PredicateResult Process(IFilterable filterable);

        List<IFilterable> Process(List<IFilterable> filterables);
    }
}

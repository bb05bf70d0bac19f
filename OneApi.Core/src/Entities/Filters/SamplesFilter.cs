/*
 * Combines several predicates into one filter. A sample is kept only if no predicate removes it,
 * and a disabled filter keeps everything. The list overload applies this test to each sample and
 * returns the kept ones in their original order.
 */
#region using
using OneApi.Core.Constants.Filters;
using OneApi.Core.Interfaces;
using OneApi.Core.Interfaces.Filters;
using System.Collections.Generic;
#endregion

namespace OneApi.Core.Entities.Filters
{
    public class SamplesFilter : IFilter
    {
        #region Properties
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// The predicate list is filled only by the constructors; Filters exposes it as a read-only
        /// view, so the set of predicates is fixed after construction.
        /// </summary>
        private List<IPredicate> _filters = new List<IPredicate>();
        #endregion

        #region Constructors
        public SamplesFilter(IPredicate filter)
        {
            _filters.Add(filter);
        }

        /// <summary>
        /// A null list throws from AddRange. A null item in the list is stored and throws later,
        /// when Process reaches it.
        /// </summary>
        public SamplesFilter(List<IPredicate> filters)
        {
            _filters.AddRange(filters);
        }
        #endregion

        #region Public Properties
        public IReadOnlyCollection<IPredicate> Filters
        {
            get
            {
                return _filters.AsReadOnly();
            }
        }
        #endregion

        #region Public Methods
        public PredicateResult Process(IFilterable filterable)
        {
            if (Enabled)
            {
                // Predicates run in list order and the first Remove stops the loop, so later
                // predicates never see that sample. With an empty list, every sample is kept.
                foreach (var filter in _filters)
                {
                    if (filter.Process(filterable) == PredicateResult.Remove)
                    {
                        return PredicateResult.Remove;
                    }
                }
            }

            return PredicateResult.Keep;
        }

        /// <summary>
        /// A null input returns an empty list rather than throwing. The result is a new list, so
        /// the input list is not changed.
        /// </summary>
        public List<IFilterable> Process(List<IFilterable> filterables)
        {
            var returnValue = new List<IFilterable>();

            if (filterables == null)
            {
                return returnValue;
            }

            foreach (var filterable in filterables)
            {
                if (Process(filterable) == PredicateResult.Keep)
                {
                    returnValue.Add(filterable);
                }
            }

            return returnValue;
        }
        #endregion
    }
}

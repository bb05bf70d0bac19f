/*
 * A filter predicate that keeps samples which can be built through an IDE or CMake and removes
 * those that list a command-line builder.
 */
using OneApi.Core.Constants.Builders;
using OneApi.Core.Constants.Filters;
using OneApi.Core.Interfaces;
using OneApi.Core.Interfaces.Filters;
using System.Linq;
using System.Security.Policy;

namespace OneApi.Core.Entities.Filters
{
    public class BuilderPredicate : PredicateBase, IPredicate
    {
        #region Public Methods
        public PredicateResult Process(IFilterable filterable)
        {
            // A null sample is removed even when the predicate is disabled, because this check
            // runs before the Enabled check.
            if (filterable == null)
            {
                return PredicateResult.Remove;
            }

            if (!Enabled ||
                filterable.Builder == null ||
                filterable.Builder.Count == 0)
            {
                return PredicateResult.Keep;
            }

            var normalizedBuilders = Normalize(filterable.Builder);
			
			// Builder names are compared in lower case. For example, ["IDE","CLI"] is removed
			// because "cli" wins, ["make"] is removed because it has neither "ide" nor "cmake",
			// and ["CMake"] is kept.
			if (normalizedBuilders.Contains("cli") ||
                (!normalizedBuilders.Contains("ide") &&
                 !normalizedBuilders.Contains("cmake")))
            {
                return PredicateResult.Remove;
            }

            return PredicateResult.Keep;
        }
        #endregion
    }
}

/*
 * A filter predicate that removes samples whose ID contains a given text, compared in lower case.
 */
#region using
using OneApi.Core.Constants.Filters;
using OneApi.Core.Interfaces;
using OneApi.Core.Interfaces.Filters;
#endregion

namespace OneApi.Core.Entities.Filters
{
    public class IdPredicate : PredicateBase, IPredicate
    {
        #region Properties
        private readonly string SampleId = string.Empty;
        #endregion

        #region Constructor
        public IdPredicate(string sampleId)
        {
            // The constructor lower-cases the text once, so each Process call only lower-cases the
            // sample's ID.
            SampleId = Normalize(sampleId);
        }
        #endregion

        #region Public Methods
        public PredicateResult Process(IFilterable filterable)
        {
            // This is a substring match, not an equality test: the text "vector" also removes
            // "vector-add". A sample with a null ID throws here while the predicate is enabled.
            if (Enabled &&
                filterable.ID.ToLower().Contains(SampleId))
            {
                return PredicateResult.Remove;
            }

            return PredicateResult.Keep;
        }
        #endregion
    }
}

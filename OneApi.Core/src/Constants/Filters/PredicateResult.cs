/*
 * Result a filter predicate gives for one item: Remove is 0 and Keep is 1, so Remove is the
 * default value.
 */
namespace OneApi.Core.Constants.Filters
{
    public enum PredicateResult
    {
        Remove,
        Keep
    }
}

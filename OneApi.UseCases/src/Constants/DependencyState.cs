/*
 * Lists the possible outcomes of a component dependency check.
 */
namespace OneApi.UseCases.Constants
{
    public enum DependencyState
    {
        NotChecked,
        Satisfied,
        NotSatisfied,
        Unknown
    }
}

/*
 * Result of a dependency check: its state and a message.
 */
using OneApi.UseCases.Constants;

namespace OneApi.UseCases.Interfaces
{
    public interface IDependencyResult
    {
        DependencyState State { get; }
        string Message { get; }
    }
}

/*
 * Contract for checking a list of components and returning one result.
 */
using System.Collections.Generic;

namespace OneApi.UseCases.Interfaces
{
    public interface IDependencyChecker
    {
        IDependencyResult CheckComponents(List<string> components);
    }
}

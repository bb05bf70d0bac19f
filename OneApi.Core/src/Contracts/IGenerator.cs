/*
 * Generates projects for the given toolchains and reports through the message service. The
 * blocking and task-based forms both yield a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OneApi.Core.Contracts
{
    public interface IGenerator
    {
        bool Generate(IOneApiMQService messageService, List<string> toolchain);
        Task<bool> GenerateAsync(IOneApiMQService messageService, List<string> toolchain);
    }
}

/*
 * Extracts an archive stream into a destination directory, either blocking or as a task.
 */
using System.IO;
using System.Threading.Tasks;

namespace OneApi.Core.Contracts
{
    public interface IInflator
    {
        void Inflate(Stream archive, DirectoryInfo destination);
        Task InflateAsync(Stream archive, DirectoryInfo destination);
    }
}

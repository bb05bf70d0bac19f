/*
 * Abstraction over downloads: save a resource to a local path, fetch it as a string, or open it as
 * a readable stream.
 */
using System.IO;

namespace OneApi.Core.Contracts
{
    public interface IDownloadService
    {
        void DownloadFile(string address, string downloadPath);

        string DownloadString(string address);

        Stream OpenRead(string path);
    }
}

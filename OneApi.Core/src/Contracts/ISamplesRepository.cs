/*
 * Online counterpart of the archive contract. Feeds can be replaced, GetFeed takes a fallback flag
 * that defaults to false, and a file can be downloaded to disk. The optional-parameter defaults
 * apply only to calls made through this interface type.
 */
using OneApi.Core.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace OneApi.Core.Contracts
{
    public interface ISamplesRepository
    {
        List<IFeed> Feeds { get; set; }

        string GetFeed(IFeed feed, bool fallback = false);

        List<ISample> GetInflatedFeed(IFeed feed, bool supressDialogs = true);

        Stream OpenRead(string path);
        Task<Stream> OpenReadAsync(string path);
        void DownloadFile(string address, string downloadPath);
    }
}

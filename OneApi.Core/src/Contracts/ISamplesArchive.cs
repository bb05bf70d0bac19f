/*
 * Offline store of sample feeds, rooted at the settable Base directory. It lists its feeds,
 * returns one feed's text or its samples as ISample objects, and opens stored files as streams.
 * GetInflatedFeed suppresses dialogs unless told otherwise.
 */
using OneApi.Core.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace OneApi.Core.Contracts
{
    public interface ISamplesArchive
    {
        DirectoryInfo Base { get; set; }

        string GetFeed(IFeed feed);
        List<IFeed> Feeds { get; }
        List<ISample> GetInflatedFeed(IFeed feed, bool suppressDialogs = true);
        Stream OpenRead(string path);
        Task<Stream> OpenReadAsync(string path);
    }
}

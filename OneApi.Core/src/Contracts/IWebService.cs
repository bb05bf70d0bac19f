/*
 * Opens a site given as a string path, either blocking or as a task.
 */
using System.Threading.Tasks;

namespace OneApi.Core.Contracts
{
    public interface IWebService
    {
        void OpenSite(string path);

        Task OpenSiteAsync(string path);
    }
}

using System.ComponentModel.Design;
using System.Threading;
using System.Threading.Tasks;

namespace OneApi.Gateways
{
    /// <summary>
    /// Identity under which the package proffers its service.
    /// </summary>
    public interface SOneApiService
    {
    }

    /// <summary>
    /// The service the package proffers: initialized before it is handed out.
    /// </summary>
    public interface IOneApiService
    {
        Task InitializeAsync(CancellationToken cancellationToken);

        void RegisterCommand(MenuCommand command, bool hide);
    }
}

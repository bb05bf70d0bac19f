/*
 * Implements a service that keeps an async service provider and, on initialization, first hops to
 * a thread-pool thread and then onto the Visual Studio main thread.
 */
using System.Threading.Tasks;
using System.Threading;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Threading;
using Task = System.Threading.Tasks.Task;

namespace OneApi.Gateways
{
    public class OneApiService : SOneApiService, IOneApiService
    {
        private readonly IAsyncServiceProvider asyncServiceProvider;

        public OneApiService(IAsyncServiceProvider provider)
        {
            asyncServiceProvider = provider;
        }

        public async Task InitializeAsync(CancellationToken cancellationToken)
        {
            // Awaiting the default scheduler moves the continuation off the caller's thread before
            // the cancellable switch to the main thread.
            await TaskScheduler.Default;
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
        }

        public void RegisterCommand(System.ComponentModel.Design.MenuCommand command, bool hide)
        {
        }
    }
}

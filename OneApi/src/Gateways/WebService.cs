/*
 * Opens web pages in Visual Studio's own browser service, which is resolved from the global
 * service provider when the object is constructed. Construction and OpenSite must run on the UI
 * thread. OpenSiteAsync can be called from any thread because it switches to the main thread
 * first.
 */
using Microsoft;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using OneApi.Core.Contracts;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace OneApi.Gateways
{
    public class WebService : IWebService
    {
        IVsWebBrowsingService webService { get; set; }

        public WebService()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            Initialize();
        }

        void Initialize()
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            webService = ServiceProvider.GlobalProvider.GetService(typeof(SVsWebBrowsingService)) as IVsWebBrowsingService;
            // Assumes.Present throws when the service could not be obtained, so construction fails
            // instead of leaving the service null.
            Assumes.Present(webService);
        }

        public void OpenSite(string path)
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            if (webService != null)
            {
                //activate browser
                uint createFlags = 0u; // use (uint)__VSCREATEWEBBROWSER.VSCWB_ForceNew if you want to ensure that a new WebBrowser instance will get created if required

                int hr = webService.Navigate(path, createFlags, out var frame);
                // A non-negative HRESULT means navigation succeeded, and only then is the returned
                // window frame shown.
                if (hr >= 0 && frame != null)
                {
                    frame.Show();
                }
            }
        }

        public Task OpenSiteAsync(string path)
        {
            return Task.Run(async () =>
            {
                await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                OpenSite(path);
            });
        }
    }
}

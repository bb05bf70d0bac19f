/*
 * Shows an information bar saying the compiler is missing, with one link that opens a download
 * page and one that turns the message off for good. ShowInfoBarUIAsync builds the bar and
 * registers this object as its listener, keeping the cookie that OnClosed later uses to unregister
 * it. The opt-out is stored as a string under the current user's registry hive and read back
 * through the static visibleFlag property, which callers check before showing the bar.
 */
using Microsoft.VisualStudio.Imaging;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace SYCLToolsets
{
    class InfoBar : IVsInfoBarUIEvents
    {
        /// <summary>
        /// These strings are the action contexts attached to the two hyperlinks and matched in
        /// OnActionItemClicked; any other context is ignored.
        /// </summary>
        private static readonly string downloadAction = "download";
        private static readonly string notShowMessageAction = "notShowMessage";

        private readonly IServiceProvider _serviceProvider;
        private readonly IVsInfoBarHost _host;
        /// <summary>
        /// Set by Advise when a bar is shown and handed to Unadvise on close; only the most recent
        /// bar's cookie is kept.
        /// </summary>
        private uint _listenerCookie;

        /// <summary>
        /// Last known flag value, true until the registry says otherwise, shared by every instance.
        /// </summary>
        static private bool _visibleFlag = true;

        public InfoBar(IServiceProvider serviceProvider, IVsInfoBarHost host)
        {
            _serviceProvider = serviceProvider;
            _host = host;
        }

        public void OnClosed(IVsInfoBarUIElement infoBarUIElement)
        {
            ThreadHelper.ThrowIfNotOnUIThread(nameof(OnClosed));

            infoBarUIElement.Unadvise(_listenerCookie);
            infoBarUIElement.Close();
        }

        public void OnActionItemClicked(IVsInfoBarUIElement infoBarUIElement, IVsInfoBarActionItem actionItem)
        {
            ThreadHelper.ThrowIfNotOnUIThread(nameof(OnActionItemClicked));

            var actionContext = (string)actionItem.ActionContext;
            if (actionContext == notShowMessageAction)
            {
                // The opt-out is persisted before the bar closes, so later reads of visibleFlag
                // return false.
                visibleFlag = false;
                OnClosed(infoBarUIElement);
            }
            else if (actionContext == downloadAction)
            {
                Process.Start("https://www.compiler-downloads.example/oneapi/dpc-compiler.html");
            }
        }

        public async Task ShowInfoBarUIAsync()
        {
            // The UI factory service and the info bar host must be used on the main thread.
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

            var downloadActionItem = new InfoBarHyperlink("Download from the Intel website", downloadAction);
            var notShowMessageActionItem = new InfoBarHyperlink("Don't show this message again", notShowMessageAction);

            var textSpans = new[]
            {
                new InfoBarTextSpan("Intel® oneAPI DPC++/C++ Compiler is not installed", bold: false)
            };

            var actionItems = new[]
            {
                downloadActionItem, notShowMessageActionItem
            };

            var infoBarModel = new InfoBarModel(textSpans, actionItems, KnownMonikers.StatusInformation, isCloseButtonVisible: true);
            var factory = _serviceProvider.GetService(typeof(SVsInfoBarUIFactory)) as IVsInfoBarUIFactory;
            // Without the factory service the bar is not shown and no listener is registered.
            if (factory is not null)
            {
                IVsInfoBarUIElement element = factory.CreateInfoBar(infoBarModel);
                element.Advise(this, out _listenerCookie);
                _host.AddInfoBar(element);
            }
        }

        internal static bool visibleFlag
        {
            get
            {
                // Each read goes back to the registry; a missing key or value keeps the cached
                // value, and a stored "False" parses through Convert.ToBoolean to false.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Intel\IDE\Infobar\dpcpp\2026.2", false))
                {
                    if (key != null)
                    {
                        string value = key.GetValue("visibleFlag")?.ToString();
                        if (value != null)
                        {
                            _visibleFlag = Convert.ToBoolean(value);
                        }
                    }
                }

                return _visibleFlag;
            }
            set
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Intel\IDE\Infobar\dpcpp\2026.2"))
                {
                    // Writes "True" or "False" without touching the cache, so the next read picks
                    // the value up from the registry.
                    key?.SetValue("visibleFlag", value.ToString());
                }
            }
        }

    }

    /// <summary>
    /// The common package's info bar factory, creating this package's info bar.
    /// </summary>
    class InfoBarFactory : Intel.CommonTools.InfoBarFactory<InfoBar>
    {
    }
}

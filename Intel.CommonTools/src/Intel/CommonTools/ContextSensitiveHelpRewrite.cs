/*
 * Shows two notices in Visual Studio: a dialog saying F1 help is not available for a keyword, and
 * a main-window info bar with a download link and an opt-out link. The dialog reads its "show
 * again" flag from a general options page when constructed, and writes the checkbox state back
 * through the same page when its save handler fires. InfoBarFactory switches to the UI thread,
 * gets the main-window info bar host from the shell and builds the bar by reflection.
 * ShowInfoBarUIAsync then registers the bar as the listener for its own element, so clicks and
 * closing come back to it.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Imaging;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Intel.CommonTools
{
    public partial class NoF1HelpNotificationDialog : DialogWindowEx
    {
        /// <summary>
        /// Used both to load and to save; its AutomationObject must be an Options indexer holding
        /// the "ShowNoF1HelpNotificationDialog" entry.
        /// </summary>
        private readonly GeneralPage _generalPage;
        /// <summary>
        /// Set only inside this class, by LoadSettings from storage and by SaveSettings from the
        /// checkbox.
        /// </summary>
        public bool ShowF1Dialog
        {
            get;
            private set;
        }

        public NoF1HelpNotificationDialog(GeneralPage generalPage, string keyword)
        {
            this._generalPage = generalPage;
            // The data context carries the formatted message texts that the window's bindings
            // display.
            DataContext = new NoF1HelpNotificationDialogDataContext(keyword);
            this.InitializeComponent();
            // Must follow InitializeComponent because LoadSettings writes to ShowAgainCheckBox,
            // which exists only after the component is initialized.
            LoadSettings();
        }

        private void LoadSettings()
        {
            try
            {
                // Reloads the page from storage first, so the value is what was last saved rather
                // than the page's in-memory state.
                this._generalPage.LoadSettingsFromStorage();
                Options settings = this._generalPage.AutomationObject as Options;
                if (settings != null)
                {
                    // The stored value is unboxed directly; a non-boolean value makes the cast
                    // throw, and the catch below reports it.
                    ShowF1Dialog = (bool)settings["ShowNoF1HelpNotificationDialog"];
                }
                else
                {
                    // Without an Options object the notice defaults to being shown.
                    ShowF1Dialog = true;
                }
                ShowAgainCheckBox.IsChecked = ShowF1Dialog;
            }
            catch (Exception e)
            {
                // Failures are reported through Trace and the constructor still completes.
                Trace.Fail(e.Message);
            }
        }

        private void SaveSettings()
        {
            try
            {
                Options settings = this._generalPage.AutomationObject as Options;
                // An indeterminate checkbox (IsChecked null) or a missing Options object leaves
                // both the property and storage unchanged.
                if (settings != null && ShowAgainCheckBox.IsChecked.HasValue)
                {
                    ShowF1Dialog = ShowAgainCheckBox.IsChecked.Value;
                    settings["ShowNoF1HelpNotificationDialog"] = ShowF1Dialog;
                    // The value is written into the automation object first, then
                    // SaveSettingsToStorage persists the page.
                    this._generalPage.SaveSettingsToStorage();
                }
            }
            catch (Exception e)
            {
                Trace.Fail(e.Message);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(e.Uri.ToString());
        }

        /// <summary>
        /// Saves the current checkbox state each time this handler fires.
        /// </summary>
        private void SaveShowNextTimeOption(object sender, EventArgs e)
        {
            SaveSettings();
        }
    }

    /// <summary>
    /// Adds nothing to DialogWindow.
    /// </summary>
    public class DialogWindowEx : DialogWindow
    {
        public DialogWindowEx()
            : base()
        {
        }
    }

    /// <summary>
    /// This Data Context class for NoF1HelpNotificationDialog
    /// </summary>
    public class NoF1HelpNotificationDialogDataContext
    {
        /// <summary>
        /// Filled once by the constructor and exposed through read-only properties for binding.
        /// </summary>
        private string _WindowTitle;
        private string _MessageLine1;
        private string _MessageLine2;
        private string _DownloadUri;
        private string _HyperlinkMessage;

        public string WindowTitle
        {
            get { return this._WindowTitle; }
        }
        public string MessageLine1
        {
            get { return this._MessageLine1; }
        }
        public string MessageLine2
        {
            get { return this._MessageLine2; }
        }
        public string DownloadUri
        {
            get { return this._DownloadUri; }
        }
        public string HyperlinkMessage
        {
            get { return this._HyperlinkMessage; }
        }

        public NoF1HelpNotificationDialogDataContext(string keyword)
        {
            this._HyperlinkMessage = Resources.NoF1HelpAvailableHyperlinkMessage;
            this._WindowTitle = Resources.NoF1HelpAvailableTopic;
            // The keyword is inserted into the resource's format string; a null keyword formats as
            // empty text.
            this._MessageLine1 = String.Format(Resources.NoF1HelpAvailableMessage1,keyword);
            this._DownloadUri = "https://docs.compilervendor.example/articles/download-compiler-documentation";
            this._MessageLine2 = Resources.NoF1HelpAvailableMessage2;
        }
    }

    /// <summary>
    /// Non-generic shortcut that binds the factory to InfoBar.
    /// </summary>
    class InfoBarFactory : InfoBarFactory<InfoBar>
    {
    }

    /// <summary>
    /// Creates an info bar of the given type (constructed from the service provider and the host).
    /// </summary>
    public class InfoBarFactory<TInfoBar> where TInfoBar : class
    {
        /// <summary>
        /// Returns null when the shell service or the main-window info bar host is unavailable. The
        /// shell service is the process's shared one, so it is not released here.
        /// </summary>
        public static async System.Threading.Tasks.Task<TInfoBar> CreateAsync(IServiceProvider serviceProvider)
        {
            // The shell and the info bar host are UI-thread objects, so the switch comes before
            // any call to them.
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

            IVsShell shellService = serviceProvider.GetService(typeof(SVsShell)) as IVsShell;
            if (shellService == null)
            {
                return null;
            }

            object value;
            // Success is judged by the returned object's type: anything that is not an
            // IVsInfoBarHost yields null.
            var hr = shellService.GetProperty((int)__VSSPROPID7.VSSPROPID_MainWindowInfoBarHost, out value);
            if (value is IVsInfoBarHost host)
            {
                // TInfoBar needs a public constructor taking (IServiceProvider, IVsInfoBarHost);
                // otherwise Activator throws MissingMethodException.
                return (TInfoBar)Activator.CreateInstance(typeof(TInfoBar), serviceProvider, host);
            }
            return null;
        }
    }

    /// <summary>
    /// Acts as the event listener for the single element it creates; the Advise cookie is kept so
    /// OnClosed can detach it.
    /// </summary>
    class InfoBar : IVsInfoBarUIEvents
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly IVsInfoBarHost _host;
        private uint _listenerCookie;
        /// <summary>
        /// Action contexts attached to the two hyperlinks; OnActionItemClicked compares against
        /// them to tell which link was clicked.
        /// </summary>
        private static readonly string downloadAction = @"download";
        private static readonly string notShowMessageAction = @"notShowMessage";
        /// <summary>
        /// Fallback returned when the registry holds no value; starts true.
        /// </summary>
        private static Boolean _visibleFlag = true;

        public InfoBar(IServiceProvider serviceProvider, IVsInfoBarHost host)
        {
            this._serviceProvider = serviceProvider;
            this._host = host;
        }

        public void OnClosed(IVsInfoBarUIElement infoBarUIElement)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            // Unadvise comes before Close so no further events reach this listener.
            infoBarUIElement.Unadvise(this._listenerCookie);
            infoBarUIElement.Close();
        }

        public void OnActionItemClicked(IVsInfoBarUIElement infoBarUIElement, IVsInfoBarActionItem actionItem)
        {
            ThreadHelper.ThrowIfNotOnUIThread();

            // The cast throws if an item carries a non-string context; only the two string
            // contexts set in ShowInfoBarUIAsync are expected.
            string actionContextString = (string)actionItem.ActionContext;
            if (actionContextString == notShowMessageAction)
            {
                // Persists the opt-out to the registry, then closes the bar through the same path
                // as a user close.
                visibleFlag = false;
                OnClosed(infoBarUIElement);
            }
            else if (actionContextString == downloadAction)
            {
                // Launch web site to download the compiler
                System.Diagnostics.Process.Start("https://www.compilervendor.example/developer/tools/dpc-compiler.html");
            }
        }

        /// <summary>
        /// Builds a one-span message with two hyperlink actions and adds it to the host passed to
        /// the constructor.
        /// </summary>
        public async System.Threading.Tasks.Task ShowInfoBarUIAsync()
        {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

            var helpLink = new InfoBarHyperlink("Download from the Intel website", downloadAction);
            var notShowMessage = new InfoBarHyperlink("Don't show this message again", notShowMessageAction);
            var infoBarTextSpans = new IVsInfoBarTextSpan[] { new InfoBarTextSpan("Intel oneAPI DPC++/C++ Compiler is not installed") };

            InfoBarActionItem[] actionItems = { helpLink, notShowMessage };

            // The last argument makes the bar show its close button.
            var infoBarModel = new InfoBarModel(infoBarTextSpans, actionItems, KnownMonikers.StatusInformation, true);
            // The factory is the process's shared service, so it is not released here.
            IVsInfoBarUIFactory infoBarUIFactory = this._serviceProvider.GetService(typeof(SVsInfoBarUIFactory)) as IVsInfoBarUIFactory;
            if (infoBarUIFactory != null)
            {
                IVsInfoBarUIElement element = infoBarUIFactory.CreateInfoBar(infoBarModel);
                if (element != null)
                {
                    // Advise runs before AddInfoBar, so the listener is registered before the bar
                    // can be shown or clicked.
                    element.Advise(this, out this._listenerCookie);
                    this._host.AddInfoBar(element);
                }
            }
        }

        /// <summary>
        /// Read from the per-user registry on every get; a stored value overwrites the cached
        /// field, so a missing key or value returns the cached one. The setter stores "True" or
        /// "False", which the getter parses back, e.g. set false, stored "False", next get returns
        /// false.
        /// </summary>
        static internal Boolean visibleFlag
        {
            get
            {
                using (Microsoft.Win32.RegistryKey InfoBarFlag = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Intel\IDE\Infobar\cpp\2026.2", false))
                {
                    if (InfoBarFlag != null)
                    {
                        // Read as text whatever the registry type; Convert.ToBoolean accepts only
                        // "True" or "False" (case-insensitive) and throws FormatException
                        // otherwise.
                        String FlagString = InfoBarFlag.GetValue("visibleFlag")?.ToString();
                        if (FlagString != null)
                            _visibleFlag = Convert.ToBoolean(FlagString);
                    }
                }
                return _visibleFlag;
            }

            set
            {
                // CreateSubKey opens the key for writing, creating it first if absent.
                using (Microsoft.Win32.RegistryKey InfoBarFlag = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Intel\IDE\Infobar\cpp\2026.2"))
                {
                    if (InfoBarFlag != null)
                    {
                        InfoBarFlag.SetValue("visibleFlag", value.ToString());
                    }
                }
            }
        }

    }
}

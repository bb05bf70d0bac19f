/*
 * Menu command handlers that run on the UI thread. Each one builds a request message, hands it to
 * a use-case interactor along with a gateway and a message service, and calls Handle. The samples
 * command also assembles the archive, repository and window from settings, then fills the window
 * from the interactor's response. The other commands do not read their responses.
 */
using Microsoft.VisualStudio.Shell;
using OneApi.Core.Constants;
using OneApi.Core.Contracts;
using OneApi.Core.Dto;
using OneApi.Gateways;
using OneApi.UseCases;
using OneApi.Views.Samples;

namespace OneApi.Views.Menu
{
    public static class Commands
    {
        /// <summary>
        /// Message service given to the interactors of OpenNewProjectDialog, Options, GetStarted
        /// and Documentation. It defaults to the shared MessageService instance and can be replaced
        /// through the setter, but OpenSamplesDialog reads MessageService.Instance directly
        /// instead.
        /// </summary>
        public static IOneApiMQService MsgService { get; set; } = MessageService.Instance;


        public static void OpenNewProjectDialog(ISolutionService solutionService)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            var requestMessage = new GenericRequestMessage("np");
            var interactor = new ViewNewProjectsInteractor(solutionService, MsgService);
            var responseMessage = interactor.Handle(requestMessage);
        }

        public static void OpenSamplesDialog()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            ISettingsRepository settingsRepo = SettingsRepository.Instance;
            ISamplesRepository repository = SamplesRepository.Instance;
            // The offline samples directory setting is cast to string and wrapped in a
            // DirectoryInfo, so it must hold a path string; a null setting would make the
            // DirectoryInfo constructor throw.
            ISamplesArchive archive = SamplesArchive.GetInstance(new System.IO.DirectoryInfo(
                    (string)settingsRepo.GetSetting(SamplesSettings.OfflineSamplesDirectory.Collection,
                                                    SamplesSettings.OfflineSamplesDirectory.Property)));
            var samplesUI = new SamplesWindow(archive, repository);
            var interactor = new ViewSamplesInteractor(samplesUI, MessageService.Instance);
            var offlineEnabled = (bool)SettingsRepository.Instance.GetSetting(SamplesSettings.OfflineSamplesActive.Collection,
                                                                        SamplesSettings.OfflineSamplesActive.Property);
            // The request carries both feed lists plus the offline flag. The response's Online
            // flag then decides whether the title gains the Offline suffix.
            var requestMessageOnline = new ViewSamplesRequestMessage(repository.Feeds, archive.Feeds, offlineEnabled);
            ViewSamplesResponseMessage responseMessageOnline = interactor.Handle(requestMessageOnline);
            if (!responseMessageOnline.Online)
                samplesUI.Title += " (Offline)";
            // The data context is set after Handle returns; the window shows itself once this
            // command has finished.
            samplesUI.SetDataContext(responseMessageOnline.CategoryData);
        }

        public static void Options(IOneApiOptions options)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            var requestMessage = new GenericRequestMessage("");
            var interactor = new ViewOptionsInteractor(options, MsgService);
            var responseMessage = interactor.Handle(requestMessage);
        }

        public static void GetStarted()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            // The landing page URI is passed as an absolute string, and ViewExternalSiteInteractor
            // opens it through the WindowsOS gateway, just as Documentation does.
            var requestMessage = new GenericRequestMessage(Program.LandingPage.AbsoluteUri);
            var interactor = new ViewExternalSiteInteractor(new WindowsOS(), MsgService);
            var responseMessage = interactor.Handle(requestMessage);
        }

        public static void Documentation()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            var requestMessage = new GenericRequestMessage(Program.Documentation.AbsoluteUri);
            var interactor = new ViewExternalSiteInteractor(new WindowsOS(), MsgService);
            var responseMessage = interactor.Handle(requestMessage);
        }
    }
}

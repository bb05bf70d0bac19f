/*
 * Sets up the package for Visual Studio. The constructor creates the logger and dialog service,
 * registers both with the shared message service, and starts environment setup and toolset
 * indexing in the background. InitializeAsync then offers an async service and moves to the main
 * thread. There it reads an optional feed override from the command line, gets the solution and
 * document-opening services, and initializes the menus. When offline samples are enabled, it
 * starts reconciling the sample archive in the background. The samples repository singleton is
 * shared, so a command-line feed replaces its feeds before reconciliation reads them.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using OneApi.Gateways;
using OneApi.Core.Contracts;
using OneApi.Core.Interfaces;
using Constants = OneApi.Core.Constants;
using Microsoft.VisualStudio.Threading;
using NLog;
using System.Threading;
using System.ComponentModel.Composition;
using OneApi.Core;

namespace OneApi
{
    /// <summary>
    /// The attributes let the shell load the package in the background and query SOneApiService
    /// asynchronously, and they declare the "samplesfeed" switch that InitializeAsync reads.
    /// </summary>
    [ProvideService(typeof(SOneApiService), IsAsyncQueryable = true)]
    [ProvideAutoLoad("{67CFF80C-0863-4202-A4E4-CE80FDF8506E}", PackageAutoLoadFlags.BackgroundLoad)]
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [InstalledProductRegistration("#110", "#112", "10.10.392.9731", IconResourceID = 400)]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [System.Runtime.InteropServices.Guid(OneApiPackage.PackageGuidString)]
    [ProvideOptionPage(typeof(global::OneApi.Views.Options.OptionPageGrid), "Intel oneAPI", "Samples", 0, 0, true)]
    [ProvideAppCommandLine("SamplesFeed", typeof(OneApiPackage), Name = "samplesfeed", Arguments = "1", DemandLoad = 1)]
    public sealed class OneApiPackage : AsyncPackage
    {
        public const string PackageGuidString = "efe5e195-27cd-4d56-a266-c2e2963b0d72";

        private IOneApiLogger Logger {get;}

        private IDialogService dialogService { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneApiPackage"/> class.
        /// </summary>
        public OneApiPackage()
        {
            // The logger is created first because the startup messages and both background tasks
            // below write to it.
            Logger = new OneApiLogger(); 
            dialogService = new global::OneApi.Gateways.DialogService();

            MessageService.Instance.Register(Logger as IOneApiMessageConsumer);
            MessageService.Instance.Register(dialogService as IOneApiMessageConsumer);

            Logger.Info("******************************************************************");
            Logger.Info("******************************************************************");

            // Neither task is awaited, so they run alongside InitializeAsync and nothing in this
            // class waits for the environment or the toolset index to be ready.
            Task.Run(() =>
            {
                WindowsOS.SetOneApiEnvironment(Logger);
            });

            Task.Run(() =>
            {
                SolutionService.IndexToolsets(Logger);
            });
        }


        private string GetAssemblyLocalPathFrom(Type type)
        {
            var uri = new Uri(type.Assembly.CodeBase, UriKind.Absolute);
            return new FileInfo(uri.LocalPath).DirectoryName;
        }

        #region Package Members

        /// <summary>
        /// For Async Startup
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            Logger.Info($"Current Version: {SamplesRepository.CurrentVersion}");
            Logger.Info("Sample Plugin Initialization...Starting");
            var watch = System.Diagnostics.Stopwatch.StartNew();
			var samplesRepo = SamplesRepository.Instance;

            // Base initialization runs first. The registration below passes true, which promotes
            // the service beyond this package's own container.
            await base.InitializeAsync(cancellationToken, progress);

            await Task.Run(() =>
            {
                AddService(typeof(SOneApiService), CreateOneApiServiceAsync, true);
            });

            // The shell's IVs services are queried on the main thread, so this switch must come
            // before the GetServiceAsync calls and the menu setup.
            await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);

            IVsAppCommandLine appCommandLineService = await GetServiceAsync(typeof(SVsAppCommandLine)) as IVsAppCommandLine;
            Assumes.Present(appCommandLineService);
            // present is non-zero only when the switch was given, and value then holds its
            // argument.
            appCommandLineService.GetOption("samplesfeed", out int present, out string value);

            if (present != 0)
            {
                // A supplied URL replaces all configured feeds with a single feed named "unknown",
                // and reconciliation later compares that list against the archive's feeds.
                samplesRepo.Feeds = new System.Collections.Generic.List<OneApi.Core.Interfaces.IFeed> { new OneApi.Core.Entities.Feed("unknown", new Uri(value)) };
                Logger.Info("Command line switch \"samplesfeed\" is present.");
            }
            var solution = await GetServiceAsync(typeof(SVsSolution)) as IVsSolution;
            var documentOpener = await GetServiceAsync(typeof(SVsUIShellOpenDocument)) as IVsUIShellOpenDocument;
            var service = SolutionService.Instance.Initialize(solution, documentOpener);

            var beforeInitializeAsync = watch.ElapsedMilliseconds;
            await global::OneApi.Views.Menu.OneApiMenu.InitializeAsync(this, service);
            var afterInitializeAsync = watch.ElapsedMilliseconds;
            // Integer division by 1000 truncates, so a 1999 ms menu setup is logged as 1.
            Logger.Debug($"Menu Initialization duration: {(afterInitializeAsync - beforeInitializeAsync)/1000}");

            var settings = SettingsRepository.Instance;
            try
            {
                // If reading or casting a setting throws, the empty handler below catches it, so
                // activation still finishes and logs its total duration.
                if ((bool)settings.GetSetting(Constants.SamplesSettings.OfflineSamplesActive.Collection,
                    Constants.SamplesSettings.OfflineSamplesActive.Property))
                {
                    var reconcileSamplesStart = watch.ElapsedMilliseconds;

                    // The reconciliation is not awaited. The duration logged below therefore
                    // covers only starting the task, and its Success result stays inside the task.
                    Task.Run(() =>
                    {
                        var archive = SamplesArchive.GetInstance(
                            new
                                DirectoryInfo((string)settings.GetSetting(
                                    Constants.SamplesSettings.OfflineSamplesDirectory.Collection,
                                    Constants.SamplesSettings.OfflineSamplesDirectory.Property)));
                        var os = new WindowsOS();
                        var reconcileSamplesUseCase = new global::OneApi.UseCases.ReconcileSampleArchiveInteractor(
                            samplesRepo, archive, os, Logger);

                        var reconcileSamples =
                            reconcileSamplesUseCase.Handle(
                                new OneApi.Core.Dto.ReconcileSamplesRequestMessage(samplesRepo.Feeds,
                                    archive.Feeds)).Success;
                    });
                    var reconcileSamplesFinish = watch.ElapsedMilliseconds;
                    Logger.Info($"Reconcile duration: {(reconcileSamplesFinish - reconcileSamplesStart)/1000} seconds");
                }

            }
            catch (System.Exception)
            {
            }

            watch.Stop();

            Logger.Info($"Activation duration: {watch.ElapsedMilliseconds / 1000} seconds");
            Logger.Info("Sample Plugin Initialization...Ending");
        }

		
        private async Task<object> CreateOneApiServiceAsync(IAsyncServiceContainer container, 
            CancellationToken cancellationToken, Type serviceType)
        {
            // The async service container calls this when SOneApiService is first requested, and
            // the service is fully initialized before it is returned.
            IOneApiService service = new global::OneApi.Gateways.OneApiService(this);
            await service.InitializeAsync(cancellationToken);
            return service;
        }
        #endregion
    }
}

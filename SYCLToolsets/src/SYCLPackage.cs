using Intel.CommonTools;
using Intel.CommonTools.Attributes;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace SYCLToolsets
{
    // For more information about how to use managed MEF components in your package, see
    // https://docs.microsoft.com/visualstudio/extensibility/managed-mef
#pragma warning disable VSTHRD010
    // For more information about how to localize your package, see
    // https://docs.microsoft.com/visualstudio/extensibility/internationalizing-your-extension
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [InstalledProductRegistration("#111", "#112", "2026.2")]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideToolWindow(typeof(FPGAReportsWindow), Style = VsDockStyle.Tabbed, Orientation = ToolWindowOrientation.none, Window = "{E8B06F52-6D01-11D2-AA7D-00C04F990343}", MultiInstances = true, Transient = true)]
    [ProvideProjectFactory(typeof(SYCLProjectFactory), "DPC++", "#DPCPPProjectFileExtensionsResource", "vcxproj", "vcxproj", ".\\NullPath", LanguageVsTemplate = "DPCPPProject")]
#pragma warning restore VSTHRD010
    [Guid("f663bf48-d2d5-4bae-b6c3-231e986f07ad")]
    [RegisterHelpProvider(typeof(CustomHelpProvider), "IDPCppHelpProvider")]
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}", PackageAutoLoadFlags.BackgroundLoad)]
    public sealed partial class SYCLPackage : AsyncPackage
    {
        /// <summary>
        /// SYCLPackage GUID string.
        /// </summary>
        public const string PackageGuidString = "f663bf48-d2d5-4bae-b6c3-231e986f07ad";
        EnvDTE80.DTE2 dte;
        EnvDTE.SolutionEvents solutionEvents;
        Microsoft.VisualStudio.VCProjectEngine.VCProjectEngineEvents vcProjEngineEvents;

        /// <summary>
        /// Points the help-provider registry default at CustomHelpProvider, preferring a
        /// per-process isolated config key and falling back to the shared one.
        /// </summary>
        public SYCLPackage()
        {
            try
            {
                string regPath = @"Software\Microsoft\VisualStudio\18.0_Config";
                // The per-process key is the config path plus "_" and the process id, e.g.
                // "..._Config_1234\HelpProviders" for process 1234.
                string isolatedPath = regPath + "_" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString() + @"\HelpProviders";
                var hkcu = Registry.CurrentUser;
                var hkPkg = hkcu.OpenSubKey(isolatedPath, true);
                if (hkPkg == null)
                {
                    isolatedPath = regPath + @"\HelpProviders";
                    hkPkg = hkcu.OpenSubKey(isolatedPath, true);
                }

                if (hkPkg != null)
                {
                    // A missing default value yields null here, and the Equals call then throws;
                    // the empty catch below swallows it and leaves the key unchanged.
                    string guid = (string)hkPkg.GetValue(string.Empty);
                    string guidValue = typeof(CustomHelpProvider).GUID.ToString("B");
                    if (!guid.Equals(guidValue, System.StringComparison.OrdinalIgnoreCase))
                    {
                        hkPkg.SetValue(string.Empty, guidValue);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        #region Package Members

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        /// <returns>A task representing the async work of package initialization, or an already completed task if there is none. Do not return null from this method.</returns>
        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            // When initialized asynchronously, the current thread may be a background thread at this point.
            // Do any initialization that requires the UI thread after switching to the UI thread.
            await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
            // Runs after the switch to the main thread, so the command is registered on the UI
            // thread.
            await FPGAReportsCommand.InitializeAsync(this);
            RegisterProjectFactory(new SYCLProjectFactory(this));

            dte = await GetServiceAsync(typeof(EnvDTE.DTE)) as EnvDTE80.DTE2;
            var serviceContainer = (await GetServiceAsync(typeof(IAsyncServiceContainer))) as IAsyncServiceContainer;
            // Creates the help provider lazily on first request; any other service type yields
            // null.
            AsyncServiceCreatorCallback callback = async (container, token, serviceType) =>
            {
                if (serviceType == typeof(CustomHelpProvider))
                {
                    // The provider is built on the UI thread, as its constructor requires.
                    await JoinableTaskFactory.SwitchToMainThreadAsync(token);
                    return new CustomHelpProvider(this, GetDialogPage(typeof(GeneralPage)) as GeneralPage);
                }
                return null;
            };
            serviceContainer?.AddService(typeof(CustomHelpProvider), callback, true);
            // Advise once at startup so an already-open solution is tracked; later calls return
            // early while the event source is held.
            AdviseVCProjectEngineEvents();

            var events2 = dte?.Events as EnvDTE80.Events2;
            if (events2 != null)
            {
                solutionEvents = events2.SolutionEvents;
                solutionEvents.Opened += SolutionEvents_Opened;
                solutionEvents.ProjectAdded += new EnvDTE._dispSolutionEvents_ProjectAddedEventHandler(SolutionEvents_ProjectAdded);
                solutionEvents.AfterClosing += new EnvDTE._dispSolutionEvents_AfterClosingEventHandler(SolutionEvents_AfterClosing);
            }

            // Show the notice only if the user has not opted out, no compiler suite was found, and
            // the package with ICXPkgGuid is not installed.
            if (InfoBar.visibleFlag && !SupportedCompilerExists() && !IsICXIntegrationInstalled())
            {
                InfoBar infoBar = await InfoBarFactory.CreateAsync(ServiceProvider.GlobalProvider);
                if (infoBar is not null)
                {
                    await infoBar.ShowInfoBarUIAsync();
                }
            }
        }

        private static bool SupportedCompilerExists()
        {
            // Null means suites were never loaded; an empty collection means none are installed.
            // Both count as no compiler.
            return ToolOptions.RegLoader.DPCPPSuites is not null &&
                   ToolOptions.RegLoader.DPCPPSuites.Count > 0;
        }

        private static string ICXPkgGuid = "58A44240-AB8D-45AF-B1E5-272766BB299E";
        private static bool IsICXIntegrationInstalled()
        {
            // Runs synchronously on the caller while hopping to the UI thread, since IVsShell must
            // be used there.
            return ThreadHelper.JoinableTaskFactory.Run(async delegate
            {
                // Switch to the main thread as GetService must be called from the UI thread.
                await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

                // Retrieve the IVsShell service
                var vsShell = ServiceProvider.GlobalProvider.GetService(typeof(IVsShell)) as IVsShell;
                if (vsShell == null)
                {
                    return false;
                }

                // Check if the package is installed
                var guid = Guid.Parse(ICXPkgGuid);
                vsShell.IsPackageInstalled(ref guid, out var isInstalled);

                // IsPackageInstalled reports through a nonzero int rather than a bool.
                return isInstalled != 0;
            });
        }

        private void SolutionEvents_Opened()
        {
            AdviseVCProjectEngineEvents();
        }

        private void SolutionEvents_ProjectAdded(EnvDTE.Project project)
        {
            AdviseVCProjectEngineEvents(project);
        }

        private void SolutionEvents_AfterClosing()
        {
            // Drops the subscription on solution close so the next Opened or ProjectAdded advises
            // again.
            UnAdviseVCProjectEngineEvents();
        }

        private void AdviseVCProjectEngineEvents(EnvDTE.Project vcProj = null)
        {
            // Guard against subscribing twice, which would raise the runtime-library warning more
            // than once per change.
            if (vcProjEngineEvents != null)
            {
                return;
            }
            ThreadHelper.JoinableTaskFactory.Run(async delegate
            {
                // Switch to the main thread as this event must be on main thread.
                await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

                if (DteUtilities.AdviseVCProjectEngineEvents(vcProj, out var projectEvents))
                {
                    vcProjEngineEvents = (Microsoft.VisualStudio.VCProjectEngine.VCProjectEngineEvents)projectEvents;
                    vcProjEngineEvents.ItemPropertyChange2 += ProjectPropertyChanged;
                }
            });
        }

        private void UnAdviseVCProjectEngineEvents()
        {
            if (vcProjEngineEvents != null)
            {
                vcProjEngineEvents.ItemPropertyChange2 -= ProjectPropertyChanged;
                vcProjEngineEvents = null;
            }
        }

        private void ProjectPropertyChanged(object Item, string bstrPropertySheet, string bstrItemType, string bstrPropertyName)
        {
            // Only toolset changes on a configuration matter; other properties and item types are
            // ignored.
            if (bstrPropertyName == "PlatformToolset" && Item is Microsoft.VisualStudio.VCProjectEngine.VCConfiguration vcConfig)
            {
                // Need to invoke this method on UIThread
                ThreadHelper.JoinableTaskFactory.Run(async delegate
                {
                    // Switch to the main thread as GetProjectOfUniqueName must be called from the UI thread.
                    // Don't assume that even the original thread is the UI thread since this is an event handler.
                    await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
                    var vsSolution = await GetServiceAsync(typeof(SVsSolution)) as IVsSolution;
                    if (vsSolution == null)
                    {
                        return;
                    }

                    // The full project path serves as the unique name that GetProjectOfUniqueName
                    // expects.
                    string uniqueProjectName = vcConfig.Evaluate("$(MSBuildProjectFullPath)");
                    ErrorHandler.ThrowOnFailure(vsSolution.GetProjectOfUniqueName(uniqueProjectName, out var hier));

                    if (hier is IVsBuildPropertyStorage storage)
                    {
                        // Reads the toolset stored in the project file for this configuration,
                        // which may still differ from the newly set value.
                        ErrorHandler.ThrowOnFailure(storage.GetPropertyValue("PlatformToolset", vcConfig.Name, (uint)_PersistStorageType.PST_PROJECT_FILE, out var oldValue));
                        if (Utilities.isDPCppToolset(oldValue))
                        {
                            var rulePropertyStorage = GetClRulePropertyStorage(vcConfig);
                            if (rulePropertyStorage is null)
                            {
                                return;
                            }

                            try
                            {
                                string runtimeLibraryProperty = rulePropertyStorage.GetUnevaluatedPropertyValue("RuntimeLibrary");
                                // The static runtimes /MT and /MTd trigger a warning in the output
                                // pane; other values, including DLL runtimes, pass silently.
                                if ("MultiThreadedDebug".Equals(runtimeLibraryProperty) || "MultiThreaded".Equals(runtimeLibraryProperty))
                                {
                                    var outputPane = DteUtilities.GetOutputWindowPane(Resources.CommonResources.OutputWindowPaneTitle, true);
                                    string message = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.CommonResources.RUNTIME_LIBRARY_NOT_SUPPORTED_SWITCH_TEXT, runtimeLibraryProperty);
                                    // Clearing first leaves only the latest warning in the pane.
                                    outputPane.Clear();
                                    outputPane.OutputString(message + System.Environment.NewLine);
                                }
                            }
                            catch
                            {
                                // If the project does not have this property, we will get an exception. Silently catch it.
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returns null if the configuration has no tool collection or no VCCLCompilerTool entry.
        /// </summary>
        Microsoft.VisualStudio.VCProjectEngine.IVCRulePropertyStorage GetClRulePropertyStorage(Microsoft.VisualStudio.VCProjectEngine.VCConfiguration vcConfig)
        {
            if (!(vcConfig.Tools is Microsoft.VisualStudio.VCProjectEngine.IVCCollection toolsCollection))
            {
                return null;
            }
            Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool compilerTool = toolsCollection.Item("VCCLCompilerTool") as Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool;
            if (compilerTool is null)
            {
                return null;
            }
            return compilerTool as Microsoft.VisualStudio.VCProjectEngine.IVCRulePropertyStorage;
        }

        #endregion
    }
#pragma warning restore VSTHRD010
}

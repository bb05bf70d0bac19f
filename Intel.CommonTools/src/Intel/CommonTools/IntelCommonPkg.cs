/*
 * Implements the Visual Studio package that adds profiling and compiler-report commands to the
 * IDE. The constructor points the per-user HelpProviders registry entry at CustomHelpProvider.
 * InitializeAsync then registers that provider as a service, subscribes to DTE build and solution
 * events and to shell solution and selection events, and creates the CompilerReportProvider that
 * most handlers forward to. Exec and QueryStatus serve the package's own command group: profiling
 * commands build a provider from the matching options page and run it or show its dialog, and
 * report commands hand off to the report provider. Dispose removes the shell subscriptions using
 * the cookies saved during initialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using System.Windows.Controls.Primitives;

using Microsoft;
using Microsoft.VisualStudio;

using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IServiceProvider = System.IServiceProvider;
using OleConstants = Microsoft.VisualStudio.OLE.Interop.Constants;
using Com = System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;
using Intel.Cpp.Settings;
using System.Reflection.Emit;
using System.Globalization;
using EnvDTE;
using Intel.Misc.Utilities;

using DteUtilities = Intel.Misc.Utilities.DteUtilities;
using Intel.CommonTools.Annotations;
using Intel.CommonTools.Navigation;

namespace Intel.CommonTools
{
  /// <summary>
  /// This is the class that implements the package exposed by this assembly.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The minimum requirement for a class to be considered a valid package for Visual Studio
  /// is to implement the IVsPackage interface and register itself with the shell.
  /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
  /// to do it: it derives from the Package class that provides the implementation of the 
  /// IVsPackage interface and uses the registration attributes defined in the framework to
  /// register itself and its components with the shell. These attributes tell the shell whether
  /// to load the package automatically, what UI resource it will expose to the IDE and so on.
  /// </para>
  /// </remarks>
  [DefaultRegistryRoot( "Software\\Microsoft\\VisualStudio\\17.0" )]
  [ProvideMenuResourceAttribute( "VSPackage.ctmenu", 1 )]
  [Guid( "58A44240-AB8D-45AF-B1E5-272766BB299E" )]
  [ProvideAutomationObject("IcxPGOHelper")]
  [ProvideAutomationObject("IcxCodeCoverageHelper")]
  [ProvideAutomationObject("IcxOptReportHelper")]
  [ProvideToolWindow(typeof(OptReportPane), Style = VsDockStyle.Tabbed, Orientation = ToolWindowOrientation.Bottom, Window = ToolWindowGuids80.Outputwindow, Transient=false, MultiInstances = false)]
  [ProvideToolWindowVisibility(typeof(OptReportPane), "f1536ef8-92ec-443c-9ed7-fdadf150da82")]
  [ProvideToolWindow(typeof(InlineReportPane), Style = VsDockStyle.Tabbed, Orientation = ToolWindowOrientation.Bottom, Window = ToolWindowGuids80.Outputwindow, Transient = false, MultiInstances = false)]
  [ProvideToolWindowVisibility(typeof(InlineReportPane), "f1536ef8-92ec-443c-9ed7-fdadf150da82")]
  [ProvideToolWindow(typeof(CodeCovReportWindow), Style = VsDockStyle.Tabbed, MultiInstances = true, Window = "{E8B06F52-6D01-11D2-AA7D-00C04F990343}", Transient = true)]
  [Attributes.RegisterHelpProvider( typeof( CustomHelpProvider ), "IcxHelpProvider" )]
  [PackageRegistration( UseManagedResourcesOnly = true, AllowsBackgroundLoading = true )]
  [ProvideAutoLoadAttribute("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}", Microsoft.VisualStudio.Shell.PackageAutoLoadFlags.BackgroundLoad)]
  [ProvideAutoLoadAttribute("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", Microsoft.VisualStudio.Shell.PackageAutoLoadFlags.BackgroundLoad)]
  public sealed class IntelCommonPkg : AsyncPackage, IOleCommandTarget, IVsSolutionEvents, IVsSelectionEvents, IVsSolutionLoadEvents
  {
    /// <summary>
    /// Local copies of the command IDs so that they can be used as case labels in the Exec and
    /// QueryStatus switches.
    /// </summary>
    private const uint cmdidPGO = PkgCmdIDList.cmdidPGO;
    private const uint cmdidCodeCoverage = PkgCmdIDList.cmdidCodeCoverage;
    private const uint cmdidShowCompilerReport = PkgCmdIDList.cmdidOptReportToolWindow;
    private const uint cmdidShowInlineReport = PkgCmdIDList.cmdidInlineReportToolWindow;
    private const uint cmdidHWPGO = PkgCmdIDList.cmdidHWPGO;
    private const uint cmdidInlineRoutineReport = PkgCmdIDList.icmdInlineReportSelection;
    private const uint cmdidInlineCallsiteReport = PkgCmdIDList.icmdWhereInlinedSelection;

    /// <summary>
    /// IDs of the cascade menus, whose visibility QueryStatus decides from IsClassicIDEInstalled
    /// alone.
    /// </summary>
    private const uint cmdidProjectMenu = PkgCmdIDList.IDM_ICC_CSCD_PROJ_PE;
    private const uint cmdidProjectContextMenu = PkgCmdIDList.IDM_ICC_CSCD_PROJ_CTXT_PE;
    private const uint cmdidToolsMenu = PkgCmdIDList.IDM_ICC_CSCD_TOOLS_MNU_PE;
    private const uint cmdidItemNodeMenu = PkgCmdIDList.IDM_ICC_CSCD_ITEMNODE_PE;

    /// <summary>
    /// Lazily created by GetAutomationObject and static, so every package instance in the process
    /// hands out the same helper objects.
    /// </summary>
    private static AutomationObjectPGO pgoHelper;
    private static AutomationObjectCodeCoverage codeCoverageHelper;
    private static AutomationObjectOptReport optReportHelper;

    /// <summary>
    /// Kept as a field so the same BuildEvents object that received the handlers in InitializeAsync
    /// is the one they are removed from in Dispose.
    /// </summary>
    private BuildEvents buildEvents;
    /// <summary>
    /// Replaced on every profiling command in Exec; it holds only the provider of the most recent
    /// run.
    /// </summary>
    private DataProvider profilingProvider;

    /// <summary>
    /// Cookie from AdviseSolutionEvents; zero means not subscribed, which is what Dispose checks
    /// before unadvising.
    /// </summary>
    private uint solutionEventsCookie;

    private EnvDTE.SolutionEvents _solutionEvents;

    /// <summary>
    /// Held so Dispose can unadvise selection events on the same service it advised in
    /// InitializeAsync.
    /// </summary>
    private IVsMonitorSelection monitorSelection;
    private uint monitorSelectionEventCookie;
    private Intel.Misc.Utilities.Options optrepOptions;
    /// <summary>
    /// Maps a project name from the build events to the time its configuration build began; created
    /// on the first C++ project build.
    /// </summary>
    private Dictionary<string, DateTime> cppBuildTime;

    /// <summary>
    /// Set in the constructor, so the static Package property returns the instance even before
    /// InitializeAsync has run.
    /// </summary>
    private static IntelCommonPkg package;

    internal static IntelCommonPkg Package
    {
      get { return package; }
    }

    /// <summary>
    /// Created near the end of InitializeAsync; the build, solution and selection handlers all
    /// dereference it.
    /// </summary>
    internal CompilerReportProvider ReportsProvider
    {
      get;
      private set;
    }

    /// <summary>
    /// Default constructor of the package.
    /// Inside this method you can place any initialization code that does not require 
    /// any Visual Studio service because at this point the package object is created but 
    /// not sited yet inside Visual Studio environment. The place to do all the other 
    /// initialization is the Initialize method.
    /// </summary>
    public IntelCommonPkg()
    {
      // The static instance is assigned right after this trace, before any registry work that
      // might throw.
      Trace.WriteLine( String.Format( CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString() ) );
      package = this;
      try
      {
        // Update default HelpProvider
        // https://docs.microsoft.com/en-us/visualstudio/extensibility/internals/package-extension-integration?view=vs-2015#references
        string configKey = @"Software\Microsoft\VisualStudio\17.0_Config";
        // The process ID is appended to the config key to look first for a hive private to this
        // IDE process, e.g. "..._Config_1234\HelpProviders" for process 1234.
        int processId = System.Diagnostics.Process.GetCurrentProcess().Id;
        string helpProvidersKey = configKey + "_" + processId.ToString() + @"\HelpProviders";

        // Opened writable because the default value may be overwritten below.
        RegistryKey key = Registry.CurrentUser.OpenSubKey(helpProvidersKey, true);
        if( key == null ) // if not in experimental hive, load it normally
        {
          helpProvidersKey = configKey + @"\HelpProviders";
          key = Registry.CurrentUser.OpenSubKey(helpProvidersKey, true);
        }

        // The default (unnamed) value of the key holds the registered help provider. Any exception
        // here or below, for example when no key exists and key stays null, is swallowed so that
        // construction does not fail.
        string registeredProvider = (string)key.GetValue(string.Empty);
        string ourProvider = typeof(CustomHelpProvider).GUID.ToString("B");
        // GUID format "B" yields the braced form, and the comparison ignores case, so a stored
        // value that differs only in letter case is left untouched.
        if( !registeredProvider.Equals(ourProvider, StringComparison.OrdinalIgnoreCase) )
        {
          key.SetValue(string.Empty, ourProvider);
        }
      }
      catch( Exception )
      {
      }
    }

    /// <summary>
    /// Set during InitializeAsync from Utils.IsPkgInstalled; QueryStatus uses it to hide the
    /// cascade menus.
    /// </summary>
    public bool IsClassicIDEInstalled { get; private set; }

    /// <summary>
    /// Initialization of the package; this method is called right after the package is sited, so this is the place
    /// where you can put all the initialization code that rely on services provided by VisualStudio.
    /// </summary>
    protected async override System.Threading.Tasks.Task InitializeAsync(System.Threading.CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
    {
      // The rest of initialization touches DTE and shell services, which must be used on the UI
      // thread.
      await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
      await base.InitializeAsync(cancellationToken, progress);

      await JoinableTaskFactory.SwitchToMainThreadAsync();
      // Registers a resolver for assembly loads that fail in this AppDomain; it stays attached for
      // the life of the process.
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolver.OptreportsDBAssemblyResolver);

      // Checks whether the package with this GUID is installed; the result only affects the
      // cascade menu entries in QueryStatus.
      IsClassicIDEInstalled = Utils.IsPkgInstalled("397e715c-bfae-47ab-8f49-1538ddd77757");

      // Assumes.Present throws if the container is missing. The final true argument to AddService
      // promotes the service beyond this package, and CreateServiceAsync supplies the object when
      // it is first requested.
      var serviceContainer = await GetServiceAsync(typeof(IServiceContainer)) as IAsyncServiceContainer;
      Assumes.Present(serviceContainer);
      serviceContainer.AddService(typeof(CustomHelpProvider),
        new AsyncServiceCreatorCallback( this.CreateServiceAsync ), true );

      Trace.WriteLine( String.Format( CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString() ) );

      // Resets the shared last-action marker to None at startup.
      ActionHelper.PreviousAction = ProviderAction.None;

      // The DTE event object is stored in a field before handlers are attached, so Dispose can
      // detach them from the same instance.
      buildEvents = DteUtilities.Dte.Events.BuildEvents;

      buildEvents.OnBuildDone += new _dispBuildEvents_OnBuildDoneEventHandler( buildEvents_OnBuildDone );
      buildEvents.OnBuildBegin += new _dispBuildEvents_OnBuildBeginEventHandler( buildEvents_OnBuildBegin );
      buildEvents.OnBuildProjConfigBegin += new _dispBuildEvents_OnBuildProjConfigBeginEventHandler( buildEvents_OnBuildProjConfigBegin );
      buildEvents.OnBuildProjConfigDone += new _dispBuildEvents_OnBuildProjConfigDoneEventHandler( buildEvents_OnBuildProjConfigDone );

      // The solution service is optional here and is only advised when present, whereas the
      // selection monitor is asserted with Assumes.Present.
      IVsSolution solution = await GetServiceAsync(typeof(SVsSolution)) as IVsSolution;
      monitorSelection = (await GetServiceAsync(typeof(SVsShellMonitorSelection))) as IVsMonitorSelection;
      Assumes.Present(monitorSelection);

      if(solution != null)
      {
        ErrorHandler.ThrowOnFailure(solution.AdviseSolutionEvents(this, out solutionEventsCookie));
      }

      // Kept in a field like buildEvents so the ProjectAdded handler stays attached to a
      // referenced object.
      _solutionEvents = DteUtilities.Dte.Events.SolutionEvents;
      _solutionEvents.ProjectAdded += new EnvDTE._dispSolutionEvents_ProjectAddedEventHandler(_solutionEvents_ProjectAdded);

      // Registers this package's IVsSelectionEvents methods; the cookie is released in Dispose.
      ErrorHandler.ThrowOnFailure(monitorSelection.AdviseSelectionEvents(this, out monitorSelectionEventCookie));
      // The options page's automation object supplies the Options passed to both
      // CompilerReportProvider and the opt-report automation helper.
      var optPage = GetDialogPage(typeof(OptReportPage)) as DialogPage;
      optrepOptions = optPage.AutomationObject as Intel.Misc.Utilities.Options;
      ReportsProvider = new CompilerReportProvider(this, optrepOptions);

      var generalPage = GetDialogPage(typeof(GeneralPage)) as DialogPage;
      // HelpProvider is assigned only here, after the service was registered above, so
      // CreateServiceAsync returns whatever value it holds at the moment of the request.
      HelpProvider = CreateCustomHelp(generalPage, this);
      NavigationMarginProvider.SetCompilerReportProvider(ReportsProvider);
      AnnotationFactoriesProvider.SetCompilerReportProvider(ReportsProvider);

      // The info bar is shown only when the global visibleFlag is on and no installed compiler
      // counts as supported.
      if(InfoBar.visibleFlag)
      {
        if(!SupportedCompilerExists())
        {
          var infoBar = await InfoBarFactory.CreateAsync(ServiceProvider.GlobalProvider);
          if(infoBar != null)
          {
            await infoBar.ShowInfoBarUIAsync();
          }
        }
      }
    }

    /// <summary>
    /// Collects the suite keys of every platform in RegLoader.MapPlatforms into a set, so
    /// duplicates count once, and reports whether any key other than "19.2" remains. When
    /// MapPlatforms is null it returns false.
    /// </summary>
    private bool SupportedCompilerExists()
    {
      var compilers = new HashSet<string>();
      if(Intel.Cpp.Settings.RegLoader.MapPlatforms == null)
      {
        return false;
      }

      // Example: with two platforms whose suites are {"19.2"} and {"19.2"}, the set is {"19.2"},
      // removal empties it and the result is false; any other key anywhere makes it true.
      for(var i = 0; i < Intel.Cpp.Settings.RegLoader.MapPlatforms.Count; i++)
      {
        foreach(var compiler in Intel.Cpp.Settings.RegLoader.MapPlatforms[i].MapSuites.Keys)
        {
          compilers.Add(compiler);
        }
      }

      compilers.Remove("19.2");
      return (compilers.Count > 0);
    }

    // add Help service
    private CustomHelpProvider HelpProvider
    {
      get;
      set;
    }

    /// <summary>
    /// The casts use "as", so an argument of another type reaches the CustomHelpProvider
    /// constructor as null.
    /// </summary>
    private CustomHelpProvider CreateCustomHelp( DialogPage generalPage, object serviceProvider )
    {
      IServiceProvider sp = serviceProvider as IServiceProvider;
      GeneralPage gp = generalPage as GeneralPage;
      return new CustomHelpProvider( sp, gp );
    }

    /// <summary>
    /// Async service creator for the container registered in InitializeAsync; it answers only for
    /// CustomHelpProvider and yields null for any other type.
    /// </summary>
    private async System.Threading.Tasks.Task<object> CreateServiceAsync( IAsyncServiceContainer container, System.Threading.CancellationToken token, Type type )
    {
      if (type == typeof(CustomHelpProvider))
      {
        return await System.Threading.Tasks.Task.Run<object>(() => { return HelpProvider; });
      }
      return null;
    }

    /// <summary>
    /// Exposes the base method with instance id 0; because of the "as" cast, the result is null
    /// when the created window is not a ToolWindowPane.
    /// </summary>
    internal ToolWindowPane CreateToolWindow(Type toolWindowType)
    {
      return base.CreateToolWindow(toolWindowType, 0) as ToolWindowPane;
    }

    /////////////////////////////////////////////////////////////////////////////
    // Overriden Package Implementation

    protected override void Dispose(bool disposing)
    {
      // Event cookies are released inside a blocking JoinableTaskFactory.Run on the UI thread,
      // because the shell unadvise calls need it.
      base.Dispose(disposing);

      // Each cookie is reset to 0 after a successful unadvise, so a second pass skips it. A failed
      // HRESULT throws through ErrorHandler.ThrowOnFailure.
      ThreadHelper.JoinableTaskFactory.Run(async () =>
      {
        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
        if( await GetServiceAsync(typeof(SVsSolution)) is IVsSolution solution )
        {
          if (this.solutionEventsCookie != 0)
          {
            ErrorHandler.ThrowOnFailure(solution.UnadviseSolutionEvents(this.solutionEventsCookie));
            this.solutionEventsCookie = 0;
          }
        }

        if(this.monitorSelectionEventCookie != 0)
        {
          ErrorHandler.ThrowOnFailure(monitorSelection.UnadviseSelectionEvents(this.monitorSelectionEventCookie));
          this.monitorSelectionEventCookie = 0;
        }
      });

      // New delegates compare equal to the ones added in InitializeAsync because they wrap the
      // same instance methods, which lets the removals match.
      this.buildEvents.OnBuildDone -= new _dispBuildEvents_OnBuildDoneEventHandler( buildEvents_OnBuildDone );
      this.buildEvents.OnBuildProjConfigBegin -= new _dispBuildEvents_OnBuildProjConfigBeginEventHandler( buildEvents_OnBuildProjConfigBegin );
      this.buildEvents.OnBuildProjConfigDone -= new _dispBuildEvents_OnBuildProjConfigDoneEventHandler( buildEvents_OnBuildProjConfigDone );
    }

    ///////////////////////////////////////////
    //
    // Utils
    ///////////////////////////////////////////
    #region Utils
    private static uint HiWord( uint val )
    {
      // Example: for nCmdexecopt 0x00010003, HiWord gives 1 and LoWord gives 3.
      return ((val >> 16) & 0xFFFF);
    }
    private static uint LoWord( uint val )
    {
      return (val & 0xFFFF);
    }

    /// <summary>
    /// Determines whether the command execution is a request for "?" parameters.
    /// </summary>
    /// <param name="pvaIn">The Input parameter.</param>
    /// <param name="pvaOut">The Output parameter.</param>
    /// <param name="nCmdexecopt">The Command Execution Options.</param>
    /// <returns>true if this call is a request for query; otherwise, false.</returns>
    public static bool IsQueryParameterList( IntPtr pvaIn, IntPtr pvaOut, uint nCmdexecopt )
    {
      // A parameter query needs no input, an output buffer, SHOWHELP in the low word and 1 in the
      // high word; any other combination is a normal execution.
      if(pvaIn == IntPtr.Zero && pvaOut != IntPtr.Zero &&
        LoWord( nCmdexecopt ) == (uint)OLECMDEXECOPT.OLECMDEXECOPT_SHOWHELP &&
        HiWord(nCmdexecopt) == 1)
        return true;

      return false;
    }
    #endregion

    ///////////////////////////////////////////
    //
    // IOleCommandTarget
    ///////////////////////////////////////////
    #region IOleCommandTarget
    /// <summary>
    /// This function is called when a command needs to be executed. 
    /// </summary>
    /// <param name="pguidCmdGroup">A unique identifier of the command group. The pguidCmdGroup parameter can be NULL to specify the standard group.</param>
    /// <param name="nCmdID">The command to be executed. This command must belong to the group specified with pguidCmdGroup.</param>
    /// <param name="nCmdexecopt">Values taken from the OLECMDEXECOPT enumeration that describe how the object should execute the command.</param>
    /// <param name="pvaIn">A pointer to a VARIANTARG structure containing input arguments. Can be NULL.</param>
    /// <param name="pvaOut">A pointer to a VARIANTARG structure to receive command output. Can be NULL.</param>
    /// <returns>HRESULT</returns>
    int IOleCommandTarget.Exec( ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt,
      IntPtr pvaIn, IntPtr pvaOut )
    {
      // Throws if called off the UI thread, since the handlers below use DTE and show modal UI.
      ThreadHelper.ThrowIfNotOnUIThread("Exec");
      // Commands from any other group are rejected so the shell can route them elsewhere. IDs in
      // this group that match no case fall through to S_OK without doing anything.
      if( GuidList.guidIntelCommonPkgCmdSet != pguidCmdGroup )
      {
        return (int)OleConstants.OLECMDERR_E_NOTSUPPORTED;
      }
      switch( nCmdID )
      {
        case cmdidCodeCoverage:
        case cmdidPGO:
        case cmdidHWPGO:
          {
            // For a parameter query, "*" is written into pvaOut as the parameter description and
            // the command does nothing else.
            if(IsQueryParameterList(pvaIn, pvaOut, nCmdexecopt))
            {
              Marshal.GetNativeVariantForObject("*", pvaOut);
              break;
            }
            // Both software and hardware PGO read the PGO options page and its ShowPGODialog flag;
            // only the provider class differs.
            bool isPGO = (nCmdID == cmdidPGO || nCmdID == cmdidHWPGO);
            bool bShowForm;
            Type pageType = isPGO ? typeof(PGOPage) : typeof(CodeCoveragePage);
            // The package's cached page: the provider keeps it (OptionsPage) after Exec returns, so
            // it is not disposed here.
            var dlgPage = (DialogPage)GetDialogPage(pageType);
            {
              var opts = dlgPage.AutomationObject as Intel.Misc.Utilities.Options;
              if(opts == null)
              {
                return VSConstants.E_FAIL;
              }

              if(isPGO)
              {
                // The options indexer result is unboxed directly, so the entry must hold a bool.
                bShowForm = (bool)opts["ShowPGODialog"];
                if(nCmdID == cmdidPGO)
                {
                  profilingProvider = new PGOProvider(dlgPage);
                }
                else if(nCmdID == cmdidHWPGO)
                {
                  profilingProvider = new HWPGOProvider(dlgPage);
                }
              }
              else
              {
                bShowForm = (bool)opts["ShowCodeCoverageDialog"];
                profilingProvider = new CodeCoverageProvider(dlgPage);
              }

              // Settings are loaded from the page's storage before anything runs; a non-Ok
              // ErrorCode ends the command with S_OK and no run and no dialog.
              profilingProvider.LoadFromStorage();
              if(profilingProvider.ErrorCode != ProfilerErrorResult.Ok)
              {
                return VSConstants.S_OK;
              }
              bool isSilent = false;
              ProfilerPhases phase = ProfilerPhases.All;
              // Reaches the run-or-parse logic when the dialog is switched off or when arguments
              // were passed in. With the dialog on and no arguments, control goes straight to
              // showing the form.
              if(!bShowForm || pvaIn != IntPtr.Zero)
              {
                // Arguments are parsed only when the dialog option is on; with it off, any input
                // is ignored and a plain Run() follows.
                if(bShowForm)
                {
                  string args = (string)Marshal.GetObjectForNativeVariant(pvaIn);
                  bShowForm = true;
                  if(!String.IsNullOrEmpty(args))
                  {
                    // Example: "silent 2" gives tokens ["silent","2"], so the dialog is suppressed
                    // and Run is called with phase (ProfilerPhases)2. "silent" alone runs with
                    // ProfilerPhases.All, and any other first token leaves the form to be shown.
                    string[] toks = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if(toks != null && toks.Length >= 1 && toks[0].Equals("silent",StringComparison.OrdinalIgnoreCase))
                    {
                      isSilent = true;
                      bShowForm = false;
                      if(toks.Length > 1)
                      {
                        // The second token must be an integer; it is parsed with the current
                        // culture and cast to ProfilerPhases without a range check.
                        phase = (ProfilerPhases)Int32.Parse(toks[1], CultureInfo.CurrentCulture);
                      }
                    }
                  }
                }
                // Run(phase) is used only after an explicit "silent" argument; the dialog-off path
                // calls the parameterless Run().
                if(!bShowForm)
                {
                  if(isSilent)
                  {
                    profilingProvider.Run(phase);
                  }
                  else
                  {
                    profilingProvider.Run();
                  }
                  return VSConstants.S_OK;
                }
              }
              // The window wraps the provider just configured, so the dialog works on the settings
              // loaded above.
              HostedUserControl form;
              if(!isPGO)
              {
                form = new CodeCoverageWindow(profilingProvider);
              }
              else
              {
                form = new PGOWindow(profilingProvider);
              }

              // Shown modally, so Exec returns only after the dialog closes.
              Utils.ShowModalForm(form, true, ResizeMode.NoResize);
            }
            break;
          }
        case cmdidShowCompilerReport:
          {
            // Both report commands share one provider and differ only in the ReportType they
            // request.
            ReportsProvider.ShowReport(CompilerReportProvider.ReportType.Compiler);
            break;
          }
        case cmdidShowInlineReport:
          {
            ReportsProvider.ShowReport(CompilerReportProvider.ReportType.Inline);
            break;
          }
        case cmdidInlineRoutineReport:
        case cmdidInlineCallsiteReport:
          {
            // With no active document, or with a selection that spans more than one line, the
            // command returns S_OK and does nothing; QueryStatus keeps the same commands hidden in
            // those cases.
            var doc = DteUtilities.Dte.ActiveDocument;
            if( doc == null )
            {
              return VSConstants.S_OK; // invalid cmd
            }

            var selection = (EnvDTE.TextSelection)doc.Selection;
            if( selection.TopPoint.Line < selection.BottomPoint.Line )
            {
              return VSConstants.S_OK;
            }
            // The same routine lookup is used for both commands; IsRoutine tells the report
            // whether to show the routine's own inlining or the places it was inlined into.
            RoutineFilterInfo info = GetFunctionAtCursor();
            info.IsRoutine = (nCmdID == cmdidInlineRoutineReport);
            ReportsProvider.ShowInlineReport(info);
            break;
          }
      }
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Called when the UI needs to update the state (Enabled / Disabled / Latched / etc ) of the command
    /// </summary>
    /// <param name="pguidCmdGroup">A unique identifier of the command group. The pguidCmdGroup parameter can be NULL to specify the standard group.</param>
    /// <param name="cCmds">The number of commands in the prgCmds array.</param>
    /// <param name="prgCmds">An array of OLECMD structures that indicate the commands for which the caller needs status information. 
    ///<para> This method fills the cmdf member of each structure with values taken from the OLECMDF enumeration.</para></param>
    /// <param name="pCmdText">A pointer to an OLECMDTEXT structure in which to return name and/or status information of a single command. Can be NULL to indicate that the caller does not need this information.</param>
    /// <returns>HRESULT</returns>
    int IOleCommandTarget.QueryStatus( ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds,
      IntPtr pCmdText )
    {
      // Throws if not on the UI thread; the checks below read DTE selection and project state.
      ThreadHelper.ThrowIfNotOnUIThread("QueryStatus");

      // Only prgCmds[0] is ever examined or updated, so a request for several commands gets a
      // status for the first one only.
      if( cCmds <= 0 || prgCmds == null )
      {
        return (int)OleConstants.OLECMDERR_E_NOTSUPPORTED;
      }

      if( GuidList.guidIntelCommonPkgCmdSet != pguidCmdGroup )
      {
        return (int)OleConstants.OLECMDERR_E_NOTSUPPORTED;
      }

      // Starting state is supported but invisible; each case below upgrades it to enabled only
      // when its conditions hold, so every early return leaves the command hidden.
      prgCmds[ 0 ].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE); // assume command doesn't apply

      // Evaluated for every query, even the cascade menu cases that ignore it, because it is
      // computed before the switch.
      bool icxToolsetEnabled = IsIcxToolsetEnabledForSelectedProjs();
      switch (prgCmds[0].cmdID)
      {
        case cmdidProjectMenu:
        case cmdidProjectContextMenu:
        case cmdidToolsMenu:
        case cmdidItemNodeMenu:
          {
            // The cascade menus are hidden when the other IDE package is installed, so only
            // one package shows them.
            if(IsClassicIDEInstalled)
            {
              prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
            }
            else
            {
              prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
            }
            break;
          }
        case cmdidCodeCoverage:
        case cmdidPGO:
          {
            // Requires both the ICX check over the selected projects and the per-project check in
            // CodeCoverageOrPGOEnabled; the argument is true only for the PGO command.
            if(icxToolsetEnabled && CodeCoverageOrPGOEnabled(prgCmds[0].cmdID == cmdidPGO))
            {
              prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
            }
            break;
          }
        case cmdidHWPGO:
          {
            // Hardware PGO has its own toolset-version requirement in HWPGOSupported on top of the
            // ICX check.
            if(icxToolsetEnabled && HWPGOSupported())
            {
              prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
            }
            break;
          }
        case cmdidShowCompilerReport:
        case cmdidShowInlineReport:
          {
            // The report windows need nothing beyond at least one selected ICX C++ project.
            if(icxToolsetEnabled == true)
            {
              prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
            }
            break;
          }
        case cmdidInlineCallsiteReport:
        case cmdidInlineRoutineReport:
          {
            // The inline commands stay hidden unless the ICX check passes, a document is active,
            // the selection spans a single line, and a routine name can be found at the cursor.
            if(icxToolsetEnabled == false)
            {
              return VSConstants.S_OK;
            }
            var doc = DteUtilities.Dte.ActiveDocument;

            if (doc == null)
            {
              return VSConstants.S_OK;
            }

            var selection = (EnvDTE.TextSelection)doc.Selection;
            if (selection.TopPoint.Line < selection.BottomPoint.Line)
            {
              return VSConstants.S_OK;
            }
            // The routine name found here is placed in the menu text, so the command's label
            // changes with the function under the cursor.
            RoutineFilterInfo info = GetFunctionAtCursor();
            if (info.RoutineName == null || info.RoutineName.Length == 0)
            {
              return VSConstants.S_OK;
            }
            // The resource strings are format patterns whose first placeholder receives the
            // routine name.
            string cmdText = (prgCmds[0].cmdID == cmdidInlineRoutineReport) ?
                String.Format(CultureInfo.CurrentCulture, Resources.INLINE_REPORT_SHOW, info.RoutineName) :
                String.Format(CultureInfo.CurrentCulture, Resources.INLINE_REPORT_WHERE, info.RoutineName);
            // The menu text is written through SetText when the caller asks for it.
            if (pCmdText != IntPtr.Zero)
            {
              DteUtilities.SetText(pCmdText, cmdText);
            }
            // Enabled last, only after the text has been written, so a failed lookup above leaves
            // the command hidden.
            prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
            break;
          }

        // Unknown IDs in this group report NOT_SUPPORTED even though cmdf was already set above.
        default:
          return (int)OleConstants.OLECMDERR_E_NOTSUPPORTED;
      }
      return VSConstants.S_OK;
    }
    #endregion IOleCommandTarget

    /// <summary>
    /// Finds the routine around the cursor in the active document, using the Fortran program unit
    /// service for Fortran documents and the VC code model for all others. Callers check that a
    /// document is active before calling. Name and lines stay unset when no routine is found.
    /// </summary>
    private RoutineFilterInfo GetFunctionAtCursor()
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(GetFunctionAtCursor));

      RoutineFilterInfo info = new RoutineFilterInfo();
      var doc = DteUtilities.Dte.ActiveDocument;
      // The file is always recorded, even when no routine name can be found.
      info.RoutineFile = doc.FullName;

      // The language is compared with an exact, case-sensitive string.
      if(doc.Language == "Fortran")
      {
        var src = GetService(typeof(Intel.Misc.Utilities.IVFSource)) as Intel.Misc.Utilities.IVFSource;
        if(src != null)
        {
          // The start and end lines come from the current program unit reported by the IVFSource
          // service; when that service is missing, only the file is filled in.
          var unit = src.GetCurrentProgramUnit();
          info.RoutineName = unit.Name;
          info.RoutineStartLine = unit.TopLine;
          info.RoutineEndLine = unit.BottomLine;
        }
      }
      else
      {
        var selection = (EnvDTE.TextSelection)doc.Selection;
        if(selection != null)
        {
          // Asks the code model for the function element enclosing the active point; a null
          // result, when the cursor is outside any function or the element is not a
          // VCCodeFunction, leaves the name unset.
          var vsCppFunc = selection.ActivePoint.get_CodeElement(EnvDTE.vsCMElement.vsCMElementFunction) as Microsoft.VisualStudio.VCCodeModel.VCCodeFunction;
          if(vsCppFunc != null)
          {
            // Builds a signature from the return type, qualified name and parameter types only.
            // Example: int Shape::area(int w, int h) becomes "int Shape::area(int,int)", and a
            // function with no parameters becomes "int Shape::area(void)".
            string sig = vsCppFunc.TypeString + " " + vsCppFunc.FullName;
            var parameters = vsCppFunc.Parameters;
            if(parameters == null || parameters.Count == 0)
            {
              sig += "(void)";
            }
            else
            {
              sig += "(";
              bool first = true;
              // Items that are not VCCodeParameter are skipped, and the first flag is cleared only
              // after a parameter is written, so commas go only between written types.
              foreach(var param in parameters)
              {
                var vsParam = param as Microsoft.VisualStudio.VCCodeModel.VCCodeParameter;
                if(vsParam != null)
                {
                  if(!first)
                  {
                    sig += ",";
                  }
                  sig += vsParam.TypeString;
                  first = false;
                }
              }
              sig += ")";
            }
            info.RoutineName = sig;
            info.RoutineStartLine = vsCppFunc.StartPoint.Line;
            info.RoutineEndLine = vsCppFunc.EndPoint.Line;
          }
        }
      }
      return info;
    }

    /// <summary>
    /// True only for a C++ project whose active platform toolset name maps to an ICX toolset type;
    /// a null toolset name gives false.
    /// </summary>
    private static bool IsIcxVCProject(ProjectEx project)
    {
      if (!project.IsCppProject)
      {
        return false;
      }

      var activeToolset = Intel.Misc.Utilities.Cpp.Toolsets.GetActivePlatformToolset(project.Project);
      if (activeToolset != null && Intel.Misc.Utilities.Cpp.Toolsets.IsIntelIcxToolset(Intel.Misc.Utilities.Cpp.Toolsets.GetToolsetTypeByName(activeToolset)))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// True for a C++ project whose active toolset passes the general toolset name test but is not
    /// an ICX toolset, so ICX projects never count here.
    /// </summary>
    private static bool IsIclVCProject(ProjectEx project)
    {
      if (!project.IsCppProject)
      {
        return false;
      }

      var activeToolset = Intel.Misc.Utilities.Cpp.Toolsets.GetActivePlatformToolset(project.Project);
      if (activeToolset != null && Intel.Misc.Utilities.Cpp.Toolsets.IsIntelToolset(activeToolset) && !IsIcxVCProject(project))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Example: two C++ projects, one ICX and one using another toolset, give true; an ICX project
    /// next to an ICL project gives false; any non-C++ project in the selection gives false. An
    /// empty or null selection also gives false.
    /// </summary>
    private static bool IsIcxToolsetEnabledForSelectedProjs()
    {
      IList<ProjectEx> projects;
      bool isSolution = false;
      projects = DteUtilities.GetSelectedProjects(true, out isSolution);
      if (projects == null || projects.Count == 0)
      {
        return false;
      }

      if (projects.All(project => project.IsCppProject))
      {
        if(projects.Any(project => IsIclVCProject(project)))
        {
          //Above check will not work for ICL on FIL as PlatformToolset related customizations does not exist
          return false;
        }

        if (projects.Any(project => IsIcxVCProject(project)))
        {
          //Atleast one ICX project is enough to enable the command as it can select different messages based on matched projects
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Returns true for the first selected project that qualifies. A Fortran project qualifies when
    /// its project object implements either BuildWithProfileInfo method. A C++ project qualifies
    /// when its active platform is not "x86" and its active toolset passes the general toolset name
    /// test.
    /// </summary>
    private static bool CodeCoverageOrPGOEnabled(bool isPGO)
    {
      ThreadHelper.ThrowIfNotOnUIThread(nameof(CodeCoverageOrPGOEnabled));

      bool isSolution = false;
      IList<ProjectEx> projects = DteUtilities.GetSelectedProjects(true, out isSolution);
      if(projects == null || projects.Count == 0)
      {
        return false;
      }

      foreach(var project in projects)
      {
        // Fortran projects are fully decided here and never reach the C++ check below.
        if(project.IsFortranProject)
        {
          RefProject refProject = new RefProject(project);
          if(refProject.IsMethodImplemented("BuildWithProfileInfo") ||
              refProject.IsMethodImplemented("BuildWithProfileInfo2"))
          {
            return true;
          }
          continue;
        }
        // The platform comparison is exact and case-sensitive against "x86".
        if(project.IsCppProject &&
          !project.Project.ConfigurationManager.ActiveConfiguration.PlatformName.Equals("x86"))
        {
          var activeToolset = Intel.Misc.Utilities.Cpp.Toolsets.GetActivePlatformToolset(project.Project);
          if((activeToolset != null) && Intel.Misc.Utilities.Cpp.Toolsets.IsIntelToolset(activeToolset))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Returns true when any selected C++ project has an ICX toolset whose type is COMPPRO2023 or a
    /// later enum value; an empty selection or one with no such project gives false.
    /// </summary>
    private static bool HWPGOSupported()
    {
      bool isSolution = false;
      IList<ProjectEx> projects = DteUtilities.GetSelectedProjects(true, out isSolution);
      if(projects == null || projects.Count == 0)
      {
        return false;
      }

      foreach(var project in projects)
      {
        if(project.IsCppProject)
        {
          var activeToolset = Intel.Misc.Utilities.Cpp.Toolsets.GetActivePlatformToolset(project.Project);
          // Hardware PGO needs an ICX toolset of type oneApi2022 or later (the toolset types go from
          // 2021 to 2023); one such project is enough.
          if((activeToolset != null) && Intel.Misc.Utilities.Cpp.Toolsets.IsIntelIcxToolset(activeToolset) &&
              Intel.Misc.Utilities.Cpp.Toolsets.GetToolsetTypeByName(activeToolset) >= Intel.Misc.Utilities.Cpp.Toolsets.EToolsetType.COMPPRO2023)
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// The build scope is passed on for every build action, but the provider's OnBuildBegin is
    /// called only for a clean.
    /// </summary>
    private void buildEvents_OnBuildBegin( vsBuildScope Scope, vsBuildAction Action )
    {
      ReportsProvider.SetBuildScope( Scope );

      if( Action == vsBuildAction.vsBuildActionClean )
      {
        ReportsProvider.OnBuildBegin();
      }
    }

    /// <summary>
    /// Called once per build of any kind, after all project configurations finish.
    /// </summary>
    private void buildEvents_OnBuildDone(vsBuildScope Scope, vsBuildAction Action)
    {
      ReportsProvider.OnBuildDone();
    }

    /// <summary>
    /// Each project build is forwarded to the report provider. For C++ projects the start time is
    /// also recorded under the project name, so OnBuildProjConfigDone can pass it on; a later build
    /// of the same project overwrites the entry.
    /// </summary>
    private void buildEvents_OnBuildProjConfigBegin(string Project, string ProjectConfig, string Platform, string SolutionConfig)
    {
      var projectEx = new ProjectEx(DteUtilities.GetProjectByName(Project));
      ReportsProvider.OnBuildProjConfigBegin(projectEx);
      if (projectEx.IsCppProject)
      {
        if (cppBuildTime == null)
        {
          cppBuildTime = new Dictionary<string, DateTime>();
        }
        cppBuildTime[Project] = DateTime.Now;
      }
    }

    /// <summary>
    /// Only C++ projects whose PlatformToolset property names an ICX toolset are forwarded. The
    /// entry stored at configuration begin is read, passed to the provider on the UI thread, and
    /// then reset to DateTime.MinValue rather than removed.
    /// </summary>
    private void buildEvents_OnBuildProjConfigDone(string Project, string ProjectConfig, string Platform, string SolutionConfig, bool Success)
    {
      var projectEx = new ProjectEx(DteUtilities.GetProjectByName(Project));
      if(projectEx.IsCppProject && Intel.Misc.Utilities.Cpp.Toolsets.IsIntelIcxToolset(PropHelper.TryGetProperty(projectEx.ActiveVCConfiguration, "ConfigurationGeneral", "PlatformToolset", true)))
      {
        var tick = cppBuildTime[Project];

        // Blocks until the provider has run on the UI thread, so the time entry is reset only
        // after the provider has used it.
        ThreadHelper.JoinableTaskFactory.Run(async () =>
        {
          await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
          ReportsProvider.OnCppBuildProjConfigDone(projectEx, tick);
        });

        cppBuildTime[Project] = DateTime.MinValue;
      }
    }

    /// <summary>
    /// Only C++ or Fortran projects clear the selection cache, because only those affect the
    /// command checks that read it.
    /// </summary>
    private void _solutionEvents_ProjectAdded(Project project)
    {
      if (new ProjectEx(project).IsCppOrFortranProject)
      {
        DteUtilities.ResetSolutionSelectionCache();
      }
    }

    /// <summary>
    /// Returns a lazily created singleton for each of the three names registered with
    /// ProvideAutomationObject and null for any other name. The opt-report helper receives
    /// optrepOptions as it stands when that name is first requested.
    /// </summary>
    protected override object GetAutomationObject(string name)
    {
      if(name == "IcxPGOHelper")
      {
        if(pgoHelper == null)
        {
          pgoHelper = new AutomationObjectPGO();
        }
        return pgoHelper;
      }
      if( name == "IcxCodeCoverageHelper" )
      {
        if(codeCoverageHelper == null)
        {
          codeCoverageHelper = new AutomationObjectCodeCoverage();
        }
        return codeCoverageHelper;
      }
      if(name == "IcxOptReportHelper")
      {
        if(optReportHelper == null)
        {
          optReportHelper = new AutomationObjectOptReport(optrepOptions);
        }
        return optReportHelper;
      }
      return null;
    }

    #region Solution Load, Unload IVsSelectionEvents
    /// <summary>
    /// Handle selection change and update UTIL if KERNEL changes.
    /// </summary>
    /// <param name="pHierOld"></param>
    /// <param name="itemidOld"></param>
    /// <param name="pMISOld"></param>
    /// <param name="pSCOld"></param>
    /// <param name="pHierNew"></param>
    /// <param name="itemidNew"></param>
    /// <param name="pMISNew"></param>
    /// <param name="pSCNew"></param>
    /// <returns></returns>
    public int OnSelectionChanged( IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew )
    {
      // Only the old and new hierarchies are passed on; item IDs and selection containers are
      // ignored.
      ReportsProvider.OnSelectionChanged( pHierOld, pHierNew );
      return VSConstants.S_OK;
    }

    public int OnCmdUIContextChanged( uint dwCmdUICookie, int fActive )
    {
      return VSConstants.S_OK;
    }

    public int OnElementValueChanged( uint elementid, object varValueOld, object varValueNew )
    {
      return VSConstants.S_OK;
    }

    #endregion

    #region IVsSolutionEvents
    /// <summary>
    /// Lets the report provider drop its state for the closed solution.
    /// </summary>
    public int OnAfterCloseSolution( object pUnkReserved )
    {
      ReportsProvider.OnAfterCloseSolution();
      return VSConstants.S_OK;
    }

    public int OnAfterLoadProject( IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy )
    {
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Clearing the cache once per batch keeps the selected-project lookups used by QueryStatus
    /// current after projects load.
    /// </summary>
    public int OnAfterLoadProjectBatch( bool fIsBackgroundIdleBatch )
    {
      // A large set of ProjectLoaded events will cause this handler.
      // We cannot react on seeing a single project load
      DteUtilities.ResetSolutionSelectionCache();
      return VSConstants.S_OK;
    }

    public int OnAfterOpenProject( IVsHierarchy pHierarchy, int fAdded )
    {
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Open-solution work happens in OnAfterBackgroundSolutionLoadComplete instead, once all
    /// projects have loaded.
    /// </summary>
    public int OnAfterOpenSolution( object pUnkReserved, int fNewSolution )
    {
      return VSConstants.E_NOTIMPL;
    }

    public int OnAfterBackgroundSolutionLoadComplete()
    {
      ReportsProvider.OnAfterOpenSolution();
      return VSConstants.S_OK;
    }

    /// <summary>
    /// Clears cached project selection so a closing project is not reported as selected afterwards.
    /// </summary>
    public int OnBeforeCloseProject( IVsHierarchy pHierarchy, int fRemoved )
    {
      DteUtilities.ResetSolutionSelectionCache();
      return VSConstants.S_OK;
    }

    public int OnBeforeCloseSolution( object pUnkReserved )
    {
      return VSConstants.E_NOTIMPL;
    }

    public int OnBeforeUnloadProject( IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy )
    {
      return VSConstants.E_NOTIMPL;
    }

    public int OnQueryCloseProject( IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel )
    {
      return VSConstants.E_NOTIMPL;
    }

    public int OnQueryCloseSolution( object pUnkReserved, ref int pfCancel )
    {
      return VSConstants.E_NOTIMPL;
    }

    public int OnQueryUnloadProject( IVsHierarchy pRealHierarchy, ref int pfCancel )
    {
      return VSConstants.E_NOTIMPL;
    }
    #endregion IVsSolutionEvents

    #region Background Solution Load IVsSolutionLoadEvents
    public int OnBeforeBackgroundSolutionLoadBegins()
    {
      return VSConstants.E_NOTIMPL;
    }

    public int OnBeforeLoadProjectBatch( bool fIsBackgroundIdleBatch )
    {
      return VSConstants.E_NOTIMPL;
    }

    public int OnBeforeOpenSolution( string pszSolutionFilename )
    {
      return VSConstants.E_NOTIMPL;
    }

    /// <summary>
    /// The out value asks the shell to defer the batch to the next idle time; the method still
    /// returns E_NOTIMPL.
    /// </summary>
    public int OnQueryBackgroundLoadProjectBatch( out bool pfShouldDelayLoadToNextIdle )
    {
      pfShouldDelayLoadToNextIdle = true;
      return VSConstants.E_NOTIMPL;
    }
    #endregion Background Solution Load IVsSolutionLoadEvents
  }
}

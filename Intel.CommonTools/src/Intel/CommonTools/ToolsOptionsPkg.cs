using Intel.Misc.Utilities;
using Intel.Misc.Utilities.ToolsOptions;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Intel.CommonTools
{
  /****************************************************************************/
  // PackageRegistrationAttribute indentifies this as a VSPackage in general registration
  [PackageRegistration(UseManagedResourcesOnly = true)]

  // DefaultRegistryRootAttribute means that this version of VS will be used to register.
  [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\17.0")]

  // Attributes for the custom ToolsOption Dialog
  [ProvideIntelOptionPage(typeof(GeneralPage),        "Intel_Composer_XE", "", "General",                     101, -1, 106, /*IsCLISupported*/ true, /*RecommendedOrder*/ 0)]
  [ProvideIntelOptionPage(typeof(CodeCoveragePage),   "Intel_Composer_XE", "", "Code Coverage",               101, -1, 102, /*IsCLISupported*/ true, /*RecommendedOrder*/ 30)]
  [ProvideIntelOptionPage(typeof(OptReportPage),      "Intel_Composer_XE", "", "Optimization Reports",        101, -1, 105, /*IsCLISupported*/ true, /*RecommendedOrder*/ 30)]
  [ProvideIntelOptionPage(typeof(PGOPage),            "Intel_Composer_XE", "", "Profile Guided Optimization", 101, -1, 103, /*IsCLISupported*/ true, /*RecommendedOrder*/ 40)]

  [Guid(ToolOptions.GuidList.guidIntCommonToolsOptPkgString)]
  public sealed class ToolsOptionsPkg : Package
  {
    public ToolsOptionsPkg()
    {
      Trace.WriteLine(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
    }

    /////////////////////////////////////////////////////////////////////////////
    // Overriden Package Implementation
    // Called after the constructor to initialize the Package
    protected override void Initialize()
    {
      Trace.WriteLine(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
      base.Initialize();
    }

    #region Package Members
    /*
     *   Check whether either of two particular packages is installed, regardless of latest or installed version
     *
     */
    public static bool IsPSXEOrHPCIDEInstalled() {
      // Blocks the calling thread until the check completes; the IVsShell service is queried only
      // after switching to the main thread.
      return ThreadHelper.JoinableTaskFactory.Run(async () => {
        await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

        // With no shell service available, both suites are reported as not installed and the
        // optional settings stay hidden.
        if (Microsoft.VisualStudio.Shell.ServiceProvider.GlobalProvider.GetService(typeof(IVsShell)) is not IVsShell vsShell) {
          return false;
        }

        Guid psxeGuid = Guid.Parse(ToolOptions.GuidList.guidPSXEIntCommonToolsOptPkgString);
        // The return codes of IsPackageInstalled are ignored; only the out flags decide, and any
        // nonzero flag counts as installed.
        vsShell.IsPackageInstalled(ref psxeGuid, out int psxeInstalled);
        Guid hpcGuid = Guid.Parse(ToolOptions.GuidList.guidHPCIntCommonToolsOptPkgString);
        vsShell.IsPackageInstalled(ref hpcGuid, out int hpcInstalled);
        // True when at least one of the two packages is installed, whichever one it is.
        return psxeInstalled != 0 || hpcInstalled != 0;
      });
    }
    #endregion
  } // ToolsOptionsPkg


  /******************************************************************************
  * Class: GeneralPage - the class interfacing with Tools->Options page General
  * selected.
  */
  [ComVisibleAttribute(true)]
  [Guid("2E0F4EDB-51DB-4A4D-8870-485A617C0315")]
  [HelpKeyword("intel.common.toolsoptions_general")]
  public sealed class GeneralPage : DialogPageEx
  {
    /// <summary>
    /// Each page instance builds its own Options, so the null check in the constructor always
    /// passes here.
    /// </summary>
    Options options = null;

    /*
     *   constructor
     */
    public GeneralPage()
      : base()
    {
      if (options == null)
      {
        options = new Options();

        // The property name is the key for stored settings; renaming it orphans values users have
        // already saved.
        options.AddProperty<bool>("ShowNoF1HelpNotificationDialog", true, Resources.GENERAL_OPTIONS_PAGE, Resources.SHOW_NOF1HELP_DIALOG_TITLE, Resources.SHOW_NOF1HELP_DIALOG_DESC);
      }
    }

    /*
     *   overridden method
     */
    public override object AutomationObject
    {
      // The Options instance is what gets shown and saved, so its properties make up the page
      // contents.
      get { return options; }
    }


    /*
     *   Method called when a page is activated
     */
    protected override void OnActivate(CancelEventArgs e)
    {
      // Reloads stored values when the page is first shown after the dialog opens, so edits saved
      // elsewhere appear before the base class shows the page, and edits made on it survive a
      // visit to another page.
      LoadSettingsOnFirstActivation();

      base.OnActivate(e);
    }
  } // GeneralPage


  /******************************************************************************
  * Class: CodeCoveragePage - the class interfacing with Tools->Options page Code Coverage
  * selected.
  */
  [ComVisibleAttribute(true)]
  [Guid("C0A4EF6D-E374-485D-9079-8FDB12C41B72")]
  [HelpKeyword("intel.common.toolsoptions_ccov")]
  public sealed class CodeCoveragePage : DialogPageEx
  {
    Options options = null;

    /*
     *   constructor
     */
    public CodeCoveragePage()
      : base()
    {
      if (options == null)
      {
        options = new Options();
        options.AddProperty<bool>("ShowCodeCoverageDialog", true, Resources.GENERAL, Resources.SHOW_CCOV_DIALOG, Resources.SHOW_CCOV_DIALOG_DESC);

        // The profile merge and coverage report settings are added only when a suite is installed;
        // without one the page holds just the dialog switch.
        if( ToolsOptionsPkg.IsPSXEOrHPCIDEInstalled())
        {
          options.AddProperty<bool> ("pm_nologo", true, Resources.PROFMERGE_OPTIONS, Resources.SUPPRESS_STARTUP_BANNER, Resources.SUPPRESS_STARTUP_BANNER_DESC);
          options.AddProperty<bool> ("pm_verbose", false, Resources.PROFMERGE_OPTIONS, Resources.VERBOSE, Resources.VERBOSE_DESC);

          // Each colour default matches the default named in its resource text, except cc_pcolor,
          // which uses LightGoldenrodYellow.
          options.AddProperty<Color>("cc_bcolor",  Color.Yellow, Resources.CODECOV_OPTIONS, Resources.COLOR_UNCOVERED_BLOCKS, Resources.COLOR_UNCOVERED_BLOCKS_DESC);
          options.AddProperty<Color> ("cc_ccolor", Color.White, Resources.CODECOV_OPTIONS, Resources.COLOR_COVERED_CODE, Resources.COLOR_COVERED_CODE_DESC);
          options.AddProperty<Color> ("cc_fcolor", Color.Pink, Resources.CODECOV_OPTIONS, Resources.COLOR_UNCOVERED_FUNCS, Resources.COLOR_UNCOVERED_FUNCS_DESC);
          options.AddProperty<Color> ("cc_icolor", Color.White, Resources.CODECOV_OPTIONS, Resources.COLOR_INFO_LINES, Resources.COLOR_INFO_LINES_DESC);
          options.AddProperty<Color> ("cc_pcolor", Color.LightGoldenrodYellow, Resources.CODECOV_OPTIONS, Resources.COLOR_PARTIALLY_COVERED_CODE, Resources.COLOR_PARTIALLY_COVERED_CODE_DESC);
          options.AddProperty<Color> ("cc_ucolor", Color.White, Resources.CODECOV_OPTIONS, Resources.COLOR_UNKNOWN_CODE, Resources.COLOR_UNKNOWN_CODE_DESC);
          options.AddProperty<Color> ("cc_xcolor", Color.LightGreen, Resources.CODECOV_OPTIONS, Resources.COLOR_NOT_FEASIBLE_CODE, Resources.COLOR_NOT_FEASIBLE_CODE_DESC);

          // Null defaults mean no owner name or address is set until the user enters one.
          options.AddProperty<string> ("cc_mname", null, Resources.CODECOV_OPTIONS, Resources.WEB_PAGE_OWNER_NAME, Resources.WEB_PAGE_OWNER_NAME_DESC);
          options.AddProperty<string> ("cc_maddr", null, Resources.CODECOV_OPTIONS, Resources.WEB_PAGE_OWNER_ADDRESS, Resources.WEB_PAGE_OWNER_ADDRESS_DESC);
          options.AddProperty<bool> ("cc_nopmeter", false, Resources.CODECOV_OPTIONS, Resources.TURN_OFF_PROGRESS_METER, Resources.TURN_OFF_PROGRESS_METER_DESC);
        }
      }
    }

    /*
     *   overridden method
     */
    public override object AutomationObject
    {
      get { return options; }
    }


    /*
     *   Method called when a page is activated
     */
    protected override void OnActivate(CancelEventArgs e)
    {
      LoadSettingsOnFirstActivation();

      base.OnActivate(e);
    }
  } // CodeCoveragePage


  /******************************************************************************
  * Class: PGOPage - the class interfacing with Tools->Options page
  *        Profile Guided Optimization.
  */
  [ComVisibleAttribute(true)]
  [Guid("308A6A89-A7B5-49C6-B8F1-3DB1694E02A8")]
  [HelpKeyword("intel.common.toolsoptions_pgo")]
  public sealed class PGOPage : DialogPageEx
  {
    Options options = null;

    /*
     *   constructor
     */
    public PGOPage()
      : base()
    {
      if (options == null)
      {
        options = new Options();
        options.AddProperty<bool>("ShowPGODialog", true, Resources.GENERAL, Resources.SHOW_PGO_DIALOG, Resources.SHOW_PGO_DIALOG_DESC);
      }
    }

    /*
     *   overridden method
     */
    public override object AutomationObject
    {
      get { return options; }
    }


    /*
     *   Method called when a page is activated
     */
    protected override void OnActivate(CancelEventArgs e)
    {
      LoadSettingsOnFirstActivation();

      base.OnActivate(e);
    }
  } // PGOPage

  /******************************************************************************
  * Class: OptReportPage - the class interfacing with Tools->Options page
  *        Optimization Reports.
  */
  [ComVisibleAttribute(true)]
  [Guid("D0D9BDA5-68C9-42B1-BD5D-D5391205371E")]
  [HelpKeyword("intel.common.toolsoptions_opt_report")]
  public sealed class OptReportPage : DialogPageEx
  {
    // OptReportOptions values changed event
    public static event EventHandler ValueChanged;

    /// <summary>
    /// Static, unlike on the other pages: every OptReportPage instance shares one Options, and the
    /// null check makes only the first constructor populate it.
    /// </summary>
    static Options options = null;

    /*
     *   constructor
     */
    public OptReportPage()
      : base()
    {
      if (options == null)
      {
        options = new Options();
        options.AddProperty<bool>("EnableAnnotatedScrollBar", true, Resources.GENERAL, Resources.ENBL_ANN_SCROLL_BAR, Resources.ENBL_ANN_SCROLL_BAR_DESC);
        options.AddProperty<bool>("ShowCompilerInlineReport", true, Resources.GENERAL, Resources.SHOW_COMP_INLINE_REP, Resources.SHOW_COMP_INLINE_REP_DESC);
        options.AddProperty<bool>("ShowCompilerOptReport", true, Resources.GENERAL, Resources.SHOW_COMP_OPTREP_REP, Resources.SHOW_COMP_OPTREP_REP_DESC);
        options.AddProperty<bool>("CollapseByDefault", false, Resources.OPTNOTES, Resources.COLPS_DEF, Resources.COLPS_DEF_DESC);
        // ShowLocation is registered only when a suite is installed, so code reading it has to
        // handle it being absent.
        if( ToolsOptionsPkg.IsPSXEOrHPCIDEInstalled())
        {
          // Stored as an OPTREPLOC value; the converter displays the localized text named in each
          // Description attribute.
          options.AddProperty<OPTREPLOC>("ShowLocation", OPTREPLOC.Caller, Resources.OPTNOTES, Resources.SHOW_OPTNOTES_LOC, Resources.SHOW_OPTNOTES_LOC_DESC, null, typeof(EnumDescriptionTypeConverter));
        }
        options.AddProperty<bool>("ShowInEditor", true, Resources.OPTNOTES, Resources.SHOW_OPTNOTES_IN_EDITOR, Resources.SHOW_OPTNOTES_IN_EDITOR_DESC);
      }
    }

    /*
     *   overridden method
     */
    public override object AutomationObject
    {
      get { return options; }
    }


    /*
     *   Method called when a page is activated
     */
    protected override void OnActivate(CancelEventArgs e)
    {
      LoadSettingsOnFirstActivation();

      base.OnActivate(e);
    }

    /*
     *   Method called when a page's values are applied to storage
     */
    protected override void OnApply(DialogPage.PageApplyEventArgs e)
    {
      // Values are saved by the base call before listeners are notified, so handlers read the
      // applied settings.
      base.OnApply(e);

      // raise value changed event
      if (ValueChanged != null)
        ValueChanged(this, new EventArgs());
    }
  } // OptReportPage
} // Intel.CommonTools

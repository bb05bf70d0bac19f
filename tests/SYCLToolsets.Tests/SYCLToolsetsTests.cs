/*
 * Tests the SYCL toolset package against the toolsets that the shared MadeSuites fixture provides.
 * The tests read the loaded suites and drive the compiler-selection and FPGA options pages inside
 * a real WinForms form. They call non-public members of the package and its info bar by
 * reflection, and compare the registration attributes with the command table file and the package
 * resources. Saved choices are checked by reading HKCU under Software\Intel\DPCPPSuites back after
 * each page save.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using SYCLToolsets;
using SYCLToolsets.ToolOptions;
using Xunit;

public class SYCLToolsetsTests : IClassFixture<MadeSuites>
{
  /// <summary>
  /// Xunit creates this fixture once for the class and hands the same instance to every test, so
  /// its loaded suites are shared.
  /// </summary>
  readonly MadeSuites made;
  public SYCLToolsetsTests(MadeSuites made) { this.made = made; }

  /// <summary>
  /// GetProperty returns null for an unknown name, so a missing property fails with a
  /// NullReferenceException rather than an assertion.
  /// </summary>
  static object Get(Type type, string name) => type.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

  /// <summary>
  /// The search covers all nested children, and Single throws unless exactly one control has the
  /// name, so a missing or duplicated name fails the test.
  /// </summary>
  static T Find<T>(Control control, string name) where T : Control => (T)control.Controls.Find(name, true).Single();

  /// <summary>
  /// A missing key gives null through the null-conditional, and a non-string value gives null
  /// through as. Asserts on "" therefore tell an empty saved value apart from an absent one.
  /// </summary>
  static string User(string key, string value) => Registry.CurrentUser.OpenSubKey(@"Software\Intel\DPCPPSuites\" + key)?.GetValue(value) as string;

  [Fact]
  public void LoaderGivesOneSuitePerInstalledToolsetWithItsBuildsLatestAndThePerUserChoice()
  {
    var suites = made.Loaded;
    // The names are sorted so the check does not depend on the order the loader returns.
    Assert.Equal(new[] { MadeSuites.Dpcpp2025, MadeSuites.Dpcpp2026 }, suites.Select(suite => suite.PlatformToolset).OrderBy(name => name));

    // Two suites of one toolset: their builds in one list, newest first, with one "Latest" on the newest.
    DPCPPSuite dpcpp2025 = suites[MadeSuites.Dpcpp2025];
    Assert.Equal(new[] { "Latest", "DPC++ 2025.1.0", "DPC++ 2025.0.0" }, dpcpp2025.MapGuids.Values.Select(compiler => compiler.DisplayStringUI));
    // The selected entry is the Latest one, and it resolves to the newer 2025 build's GUID.
    Assert.Equal(MadeSuites.Build2025Newer, Assert.IsType<LatestCompiler>(dpcpp2025.MapGuids[dpcpp2025.SelectedCompiler]).BuildGuid);

    // The per-user choice and options of HKCU.
    DPCPPSuite dpcpp2026 = suites[MadeSuites.Dpcpp2026];
    Compiler selected = dpcpp2026.MapGuids[dpcpp2026.SelectedCompiler];
    Assert.Equal(MadeSuites.Build2026Old, selected.BuildGuid);
    Assert.Equal("-fsycl-targets=spir64_x86_64", selected.DefaultOptions);
    // CompilerInfo is "Build " followed by the build's id.
    Assert.Equal("Build " + MadeSuites.Build2026Old, selected.CompilerInfo);
  }

  [Fact]
  public void CompilersPageListsEachToolsetAndSavesOnlyChangedChoicesAndResetAll()
  {
    var page = MadeSuites.Page<CompilerSelectionPage>();
    // Settings are loaded before the window is taken, so the grid below is filled from them.
    MadeSuites.Run(page.LoadSettingsFromStorage);
    using (var form = new Form())
    {
      var control = (CompilerSelectionControl)MadeSuites.Window(page);
      form.Controls.Add(control);
      // Showing the form creates the window handles that grid editing and focus rely on.
      form.Show();
      var grid = Find<DataGridView>(control, "dataGridView");
      // Rows are keyed by the toolset name in column 0; ToDictionary throws on a duplicate, so
      // each toolset has exactly one row.
      var rows = grid.Rows.Cast<DataGridViewRow>().ToDictionary(row => (string)row.Cells[0].Value);
      Assert.Equal(new[] { MadeSuites.Dpcpp2025, MadeSuites.Dpcpp2026 }, rows.Keys.OrderBy(name => name));
      var combo = (DataGridViewComboBoxCell)rows[MadeSuites.Dpcpp2026].Cells[1];
      Assert.Equal(new[] { "Latest", "DPC++ 2026.0.1", "DPC++ 2026.0.0" }, combo.Items.Cast<Compiler>().Select(compiler => compiler.DisplayStringUI));
      // The 2026 row starts on its older build, the same per-user choice the loader test sees.
      Assert.Equal("DPC++ 2026.0.0", combo.Value.ToString());

      // The user picks the older 2025 build, then edits the environment of the 2026 choice.
      grid.CurrentCell = rows[MadeSuites.Dpcpp2025].Cells[1];
      grid.BeginEdit(true);
      var editor = (DataGridViewComboBoxEditingControl)grid.EditingControl;
      editor.Focus();
      // Pumping messages lets the focus change take effect before the selection is set.
      Application.DoEvents();
      // The 2025 list is Latest, 2025.1.0, 2025.0.0, so index 2 picks 2025.0.0, the older build.
      editor.SelectedIndex = 2;
      grid.EndEdit();
      grid.CurrentCell = rows[MadeSuites.Dpcpp2026].Cells[1];
      // Mono's grid keeps editing the new cell; the user leaves it unchanged.
      grid.CancelEdit();
      // Moving to the 2026 row shows that choice's stored default options.
      Assert.Equal("-fsycl-targets=spir64_x86_64", Find<TextBox>(control, "txtDefaultOpts").Text);
      Find<TextBox>(control, "txtEnvironment").Text = "SYCL_CACHE=1";
      // A visit to another page and back keeps the edits.
      MadeSuites.Run(() => MadeSuites.Activate(page));
      MadeSuites.Run(page.SaveSettingsToStorage);

      string suite2025 = page.DPCPPSuites[MadeSuites.Dpcpp2025].SuiteName;
      // The 2025 choice is saved as SubKey under SelectedTools\VS18\<suite name>\DPC++.
      Assert.Equal(MadeSuites.Build2025, User(@"SelectedTools\VS18\" + suite2025 + @"\DPC++", "SubKey"));
      // Environment edits are saved per build under <version>\<build>\DPC++\VS18.
      Assert.Equal("SYCL_CACHE=1", User(@"2026.0\" + MadeSuites.Build2026Old + @"\DPC++\VS18", "EnvVariables"));
      // The unchanged newer 2025 build gets no key, because only changed choices are written.
      Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Intel\DPCPPSuites\" + suite2025 + @"\" + MadeSuites.Build2025Newer));

      // Reset All: "Latest" everywhere, no options or environment.
      Find<Button>(control, "btnResetToDefault").PerformClick();
      MadeSuites.Run(page.SaveSettingsToStorage);
      // An empty SubKey stands for Latest.
      Assert.Equal("", User(@"SelectedTools\VS18\" + suite2025 + @"\DPC++", "SubKey"));
      Assert.Equal("", User(@"SelectedTools\VS18\2026.0\DPC++", "SubKey"));
      Assert.Equal("", User(@"2026.0\" + MadeSuites.Build2026Old + @"\DPC++\VS18", "DefaultOptions"));
      Assert.Equal("", User(@"2026.0\" + MadeSuites.Build2026Old + @"\DPC++\VS18", "EnvVariables"));
      // After the reset, every row's value is a LatestCompiler.
      Assert.All(grid.Rows.Cast<DataGridViewRow>(), row => Assert.IsType<LatestCompiler>(row.Cells[1].Value));
    }
  }

  [Fact]
  public void FpgaSettingsPageShowsTheBoardPackagesOfTheNewestSuitesAoc()
  {
    var page = MadeSuites.Page<FPGASettingsPage>();
    using (var form = new Form())
    {
      var control = (FPGASettingsControl)MadeSuites.Window(page);
      form.Controls.Add(control);
      form.Show();
      MadeSuites.Activate(page);
      var text = Find<RichTextBox>(control, "richTextBoxBoardPackages");
      // The board list may fill in after activation, so this pumps messages until text appears or
      // 30 seconds pass.
      for (var wait = DateTime.Now.AddSeconds(30); text.Text == "" && DateTime.Now < wait;)
        Application.DoEvents();

      // 2026.0 is past 2025.3: aoc gets INTELFPGAOCLSDKROOT, the folder above its own.
      string boards = MadeSuites.ProductDir("2026.0") + "/board/";
      // Blank lines are dropped; the heading comes first, then each board folder indented four
      // spaces.
      Assert.Equal(new[] { "Installed board packages:", "    " + boards + "agilex7", "    " + boards + "stratix10" }, text.Lines.Where(line => line != ""));
    }
  }

  [Fact]
  public void InfoBarIsNotShownWithACompilerOrTheCommonPackageOrOnceTheUserSaysNotAgain()
  {
    Type infoBar = typeof(SYCLPackage).Assembly.GetType("SYCLToolsets.InfoBar");
    // With the fixture's toolsets present, a supported compiler is found, and the bar's flag
    // starts true.
    Assert.True((bool)typeof(SYCLPackage).GetMethod("SupportedCompilerExists", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
    Assert.True((bool)Get(infoBar, "visibleFlag"));
    // Nor with the common package installed, which shows its own.
    VsHost.InstalledPackages.Add(new Guid("58A44240-AB8D-45AF-B1E5-272766BB299E"));
    // The test's thread is the shell's main thread.
    VsHost.OnUIThread();
    Assert.True((bool)typeof(SYCLPackage).GetMethod("IsICXIntegrationInstalled", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));

    // The info bar type is not public, so it is built by reflection with two null arguments.
    var bar = (IVsInfoBarUIEvents)Activator.CreateInstance(infoBar, new object[] { null, null });
    var element = new Element();
    // The action context "notShowMessage" is what marks this link as the opt-out.
    bar.OnActionItemClicked(element, new InfoBarHyperlink("Don't show this message again", "notShowMessage"));
    Assert.True(element.Closed);
    // The opt-out is stored as the string "False", not a bool.
    Assert.Equal("False", Registry.CurrentUser.OpenSubKey(@"Software\Intel\IDE\Infobar\dpcpp\2026.2").GetValue("visibleFlag"));
    Assert.False((bool)Get(infoBar, "visibleFlag"));
  }

  /// <summary>
  /// Records Close; the other members report S_OK with null outputs, and TranslateAccelerator
  /// returns S_FALSE (not handled).
  /// </summary>
  class Element : IVsInfoBarUIElement
  {
    internal bool Closed;
    public int Close() { Closed = true; return 0; }
    public int Advise(IVsInfoBarUIEvents eventSink, out uint cookie) { cookie = 1; return 0; }
    public int Unadvise(uint cookie) => 0;
    public int GetUIObject(out object ppUIObject) { ppUIObject = null; return 0; }
    public int get_DataSource(out IVsUISimpleDataSource ppDataSource) { ppDataSource = null; return 0; }
    public int put_DataSource(IVsUISimpleDataSource pDataSource) => 0;
    public int TranslateAccelerator(IVsUIAccelerator pAccel) => 1;
  }

  [Fact]
  public void PackagesRegisterCommandWindowPagesAndFactoryUnderIdsAndNamesTheyShip()
  {
    // The command table's symbols are the command's IDs.
    XNamespace ns = "http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable";
    // Symbols are keyed by name; ToDictionary throws if two share a name.
    var symbols = XDocument.Load(MadeSuites.Root + "/SYCLToolsets/Menus.vsct").Descendants(ns + "GuidSymbol").ToDictionary(symbol => (string)symbol.Attribute("name"));
    Type command = typeof(SYCLPackage).Assembly.GetType("SYCLToolsets.FPGAReportsCommand");
    Assert.Equal(new Guid(SYCLPackage.PackageGuidString), new Guid((string)symbols["guidSYCLPackage"].Attribute("value")));
    Assert.Equal(command.GetField("CommandSet").GetValue(null), new Guid((string)symbols["guidSYCLPackageCmdSet"].Attribute("value")));
    // Single requires the table to declare exactly one Button.
    var button = XDocument.Load(MadeSuites.Root + "/SYCLToolsets/Menus.vsct").Descendants(ns + "Button").Single();
    var id = symbols["guidSYCLPackageCmdSet"].Elements(ns + "IDSymbol").Single(symbol => (string)symbol.Attribute("name") == (string)button.Attribute("id"));
    // IDSymbol values are hex, so "0x0100", for example, parses to 256.
    Assert.Equal(command.GetField("CommandId").GetValue(null), Convert.ToInt32((string)id.Attribute("value"), 16));
    Assert.Equal(typeof(FPGAReportsWindow), typeof(SYCLPackage).GetCustomAttribute<ProvideToolWindowAttribute>().ToolType);

    // Every "#name" the registration attributes give is a string of the package resources.
    var resources = new ResourceManager("VSPackage", typeof(SYCLPackage).Assembly);
    var product = typeof(SYCLPackage).GetCustomAttribute<InstalledProductRegistrationAttribute>();
    var page = typeof(ToolOptionsPackage).GetCustomAttribute<ProvideIntelOptionPageAttribute>();
    // Each entry is expected to start with '#', which Substring(1) strips before lookup. The two
    // numeric ids get '#' prepended here to match that form.
    var names = new[] { product.ProductName, product.ProductDetails, typeof(SYCLPackage).GetCustomAttribute<ProvideProjectFactoryAttribute>().DisplayProjectFileExtensions,
      "#" + page.RootResourceId, "#" + page.CategoryResourceId, page.PageNameResourceId };
    // GetString gives null for an unknown name, so IsNullOrEmpty fails both missing and empty
    // strings.
    Assert.All(names, name => Assert.False(string.IsNullOrEmpty(resources.GetString(name.Substring(1)))));
  }
}

using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using SYCLToolsets;
using SYCLToolsets.ToolOptions;
using Xunit;

// The DPC++ packages (006) on a made registry (Mono's file store under MONO_REGISTRY_PATH), a made
// Visual Studio instance with the toolset folders of 2025 and 2026, and the aoc.exe stand-in
// under the newest suite's product folder. RegLoader reads the registry once per process, so the
// fixture makes it first.
public class MadeSuites
{
  internal const string Dpcpp2025 = "Intel(R) oneAPI DPC++ Compiler 2025", Dpcpp2026 = "Intel(R) oneAPI DPC++ Compiler 2026";
  // Mono's registry gives key names in lower case: the builds are named so.
  internal const string Build2024 = "{e0000000-0000-0000-0000-000000020242}", Build2025 = "{a0000000-0000-0000-0000-000000020250}",
    Build2025Newer = "{b0000000-0000-0000-0000-000000020251}", Build2026Old = "{d0000000-0000-0000-0000-000000020260}", Build2026 = "{c0000000-0000-0000-0000-000000020261}";
  internal static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
  internal static readonly string Instance = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
  // The suites as loaded, before a test changes them.
  internal readonly DPCPPSuites Loaded;

  public MadeSuites()
  {
    // Mono keeps HKCU in the home folder (MONO_REGISTRY_PATH moves HKLM only): an earlier run's keys go.
    Registry.CurrentUser.DeleteSubKeyTree(@"Software\Intel\DPCPPSuites", false);
    Registry.CurrentUser.DeleteSubKeyTree(@"Software\Intel\IDE\Infobar\dpcpp", false);
    foreach (string toolset in new[] { Dpcpp2025, Dpcpp2026 })
      Directory.CreateDirectory(Instance + @"/MSBuild/Microsoft/VC/v180/Platforms/x64/PlatformToolsets/" + toolset);
    // 2024 has no toolset folder in the instance: its build is not loaded. 2025.0 and 2025.1 share a toolset.
    Build("2024.2", Build2024, 2024, 2, 0, "Intel® oneAPI DPC++ Compiler 2024");
    Build("2025.0", Build2025, 2025, 0, 0, "Intel® oneAPI DPC++ Compiler 2025");
    Build("2025.1", Build2025Newer, 2025, 1, 0, "Intel® oneAPI DPC++ Compiler 2025");
    Build("2026.0", Build2026Old, 2026, 0, 0, "Intel® oneAPI DPC++ Compiler 2026");
    Build("2026.0", Build2026, 2026, 0, 1, "Intel® oneAPI DPC++ Compiler 2026");
    using (var user = Registry.CurrentUser.CreateSubKey(@"Software\Intel\DPCPPSuites"))
    {
      user.CreateSubKey(@"SelectedTools\VS18\2026.0\DPC++").SetValue("SubKey", Build2026Old);
      user.CreateSubKey(@"2026.0\" + Build2026Old + @"\DPC++\VS18").SetValue("DefaultOptions", "-fsycl-targets=spir64_x86_64");
    }

    string product = ProductDir("2026.0");
    Directory.CreateDirectory(product + "/bin");
    File.Copy(Root + "/stubs/tools/aoc.exe", product + "/bin/aoc.exe");
    foreach (string board in new[] { "agilex7", "stratix10" })
      Directory.CreateDirectory(product + "/board/" + board);
    VsHost.Start();
    // The Visual Studio instances, which the setup COM service (Windows only) hands in: the made one.
    typeof(Utilities).GetField("vsInstancesInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null,
      new System.Collections.Generic.List<Utilities.VSInstanceInfo> { new Utilities.VSInstanceInfo { InstallPath = Instance, VCTargetsPath = Instance + Utilities.VS2026VCTARGETS } });
    Loaded = Load();
  }

  // Mono runs RegLoader's static initializer when it compiles a method that reads it: not here, so
  // that it reads the made registry.
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  static DPCPPSuites Load() => new DPCPPSuites(RegLoader.DPCPPSuites);

  internal static string ProductDir(string suite) => Path.Combine(Instance, "oneAPI", suite);

  // A build of a suite, which its Defaults key names (the last one made).
  static void Build(string suite, string build, int major, int minor, int revision, string toolset)
  {
    using (var suiteKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(@"Software\Intel\DPCPPSuites\" + suite))
    {
      var dpcpp = suiteKey.CreateSubKey(build + @"\DPC++");
      dpcpp.SetValue("Major Version", major, RegistryValueKind.DWord);
      dpcpp.SetValue("Minor Version", minor, RegistryValueKind.DWord);
      dpcpp.SetValue("Revision", revision, RegistryValueKind.DWord);
      dpcpp.SetValue("PlatformToolset", toolset);
      dpcpp.SetValue("ProductDir", ProductDir(suite));
      dpcpp.SetValue("DisplayString", "DPC++ " + major + "." + minor + "." + revision);
      dpcpp.SetValue("CompilerInfo", "Build " + build);
      suiteKey.CreateSubKey(@"Defaults\DPC++").SetValue("SubKey", build);
    }
  }

  static string FindRoot(string folder) => File.Exists(Path.Combine(folder, "IntelTools.sln")) ? folder : FindRoot(Path.GetDirectoryName(folder));
}

public class SYCLToolsetsTests : IClassFixture<MadeSuites>
{
  readonly MadeSuites made;
  public SYCLToolsetsTests(MadeSuites made) { this.made = made; }

  static object Get(object target, string name) =>
    (target as Type ?? target.GetType()).GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(target is Type ? null : target);

  static T Find<T>(Control control, string name) where T : Control => (T)control.Controls.Find(name, true).Single();

  // A page as Visual Studio makes it; its DialogPage part is Visual Studio's, which Mono cannot make.
  static T Page<T>() => (T)FormatterServices.GetUninitializedObject(typeof(T));

  // Runs a page's load or save; DialogPage's own part, which comes last (Visual Studio's settings
  // store), needs Visual Studio's internal interop assembly and a page Visual Studio made.
  static void Run(Action pageMethod)
  {
    var e = Record.Exception(pageMethod);
    Assert.True(e == null || e.Message.Contains("Microsoft.Internal.VisualStudio.Interop") || e.TargetSite.DeclaringType == typeof(DialogPage), e?.ToString());
  }

  static string User(string key, string value) => Registry.CurrentUser.OpenSubKey(@"Software\Intel\DPCPPSuites\" + key)?.GetValue(value) as string;

  [Fact]
  public void LoaderGivesOneSuitePerInstalledToolsetWithItsBuildsLatestAndThePerUserChoice()
  {
    var suites = made.Loaded;
    Assert.Equal(new[] { MadeSuites.Dpcpp2025, MadeSuites.Dpcpp2026 }, suites.Select(suite => suite.PlatformToolset).OrderBy(name => name));

    // Two suites of one toolset: their builds in one list, newest first, with one "Latest" on the newest.
    DPCPPSuite dpcpp2025 = suites[MadeSuites.Dpcpp2025];
    Assert.Equal(new[] { "Latest", "DPC++ 2025.1.0", "DPC++ 2025.0.0" }, dpcpp2025.MapGuids.Values.Select(compiler => compiler.DisplayStringUI));
    Assert.Equal(MadeSuites.Build2025Newer, Assert.IsType<LatestCompiler>(dpcpp2025.MapGuids[dpcpp2025.SelectedCompiler]).BuildGuid);

    // The per-user choice and options of HKCU.
    DPCPPSuite dpcpp2026 = suites[MadeSuites.Dpcpp2026];
    Compiler selected = dpcpp2026.MapGuids[dpcpp2026.SelectedCompiler];
    Assert.Equal(MadeSuites.Build2026Old, selected.BuildGuid);
    Assert.Equal("-fsycl-targets=spir64_x86_64", selected.DefaultOptions);
    Assert.Equal("Build " + MadeSuites.Build2026Old, selected.CompilerInfo);
  }

  [Fact]
  public void CompilersPageListsEachToolsetAndSavesOnlyChangedChoicesAndResetAll()
  {
    var page = Page<CompilerSelectionPage>();
    Run(page.LoadSettingsFromStorage);
    using (var form = new Form())
    {
      var control = (CompilerSelectionControl)Get(page, "Window");
      form.Controls.Add(control);
      form.Show();
      var grid = Find<DataGridView>(control, "dataGridView");
      var rows = grid.Rows.Cast<DataGridViewRow>().ToDictionary(row => (string)row.Cells[0].Value);
      Assert.Equal(new[] { MadeSuites.Dpcpp2025, MadeSuites.Dpcpp2026 }, rows.Keys.OrderBy(name => name));
      var combo = (DataGridViewComboBoxCell)rows[MadeSuites.Dpcpp2026].Cells[1];
      Assert.Equal(new[] { "Latest", "DPC++ 2026.0.1", "DPC++ 2026.0.0" }, combo.Items.Cast<Compiler>().Select(compiler => compiler.DisplayStringUI));
      Assert.Equal("DPC++ 2026.0.0", combo.Value.ToString());

      // The user picks the older 2025 build, then edits the environment of the 2026 choice.
      grid.CurrentCell = rows[MadeSuites.Dpcpp2025].Cells[1];
      grid.BeginEdit(true);
      var editor = (DataGridViewComboBoxEditingControl)grid.EditingControl;
      editor.Focus();
      Application.DoEvents();
      editor.SelectedIndex = 2;
      grid.EndEdit();
      grid.CurrentCell = rows[MadeSuites.Dpcpp2026].Cells[1];
      // Mono's grid keeps editing the new cell; the user leaves it unchanged.
      grid.CancelEdit();
      Assert.Equal("-fsycl-targets=spir64_x86_64", Find<TextBox>(control, "txtDefaultOpts").Text);
      Find<TextBox>(control, "txtEnvironment").Text = "SYCL_CACHE=1";
      Run(page.SaveSettingsToStorage);

      string suite2025 = page.DPCPPSuites[MadeSuites.Dpcpp2025].SuiteName;
      Assert.Equal(MadeSuites.Build2025, User(@"SelectedTools\VS18\" + suite2025 + @"\DPC++", "SubKey"));
      Assert.Equal("SYCL_CACHE=1", User(@"2026.0\" + MadeSuites.Build2026Old + @"\DPC++\VS18", "EnvVariables"));
      Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Intel\DPCPPSuites\" + suite2025 + @"\" + MadeSuites.Build2025Newer));

      // Reset All: "Latest" everywhere, no options or environment.
      Find<Button>(control, "btnResetToDefault").PerformClick();
      Run(page.SaveSettingsToStorage);
      Assert.Equal("", User(@"SelectedTools\VS18\" + suite2025 + @"\DPC++", "SubKey"));
      Assert.Equal("", User(@"SelectedTools\VS18\2026.0\DPC++", "SubKey"));
      Assert.Equal("", User(@"2026.0\" + MadeSuites.Build2026Old + @"\DPC++\VS18", "DefaultOptions"));
      Assert.Equal("", User(@"2026.0\" + MadeSuites.Build2026Old + @"\DPC++\VS18", "EnvVariables"));
      Assert.All(grid.Rows.Cast<DataGridViewRow>(), row => Assert.IsType<LatestCompiler>(row.Cells[1].Value));
    }
  }

  [Fact]
  public void FpgaSettingsPageShowsTheBoardPackagesOfTheNewestSuitesAoc()
  {
    var page = Page<FPGASettingsPage>();
    using (var form = new Form())
    {
      var control = (FPGASettingsControl)Get(page, "Window");
      form.Controls.Add(control);
      form.Show();
      typeof(FPGASettingsPage).GetMethod("OnActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { new CancelEventArgs() });
      var text = Find<RichTextBox>(control, "richTextBoxBoardPackages");
      for (var wait = DateTime.Now.AddSeconds(30); text.Text == "" && DateTime.Now < wait;)
        Application.DoEvents();

      // 2026.0 is past 2025.3: aoc gets INTELFPGAOCLSDKROOT, the folder above its own.
      string boards = MadeSuites.ProductDir("2026.0") + "/board/";
      Assert.Equal(new[] { "Installed board packages:", "    " + boards + "agilex7", "    " + boards + "stratix10" }, text.Lines.Where(line => line != ""));
    }
  }

  [Fact]
  public void InfoBarIsNotShownWithACompilerOrOnceTheUserSaysNotAgain()
  {
    Type infoBar = typeof(SYCLPackage).Assembly.GetType("SYCLToolsets.InfoBar");
    Assert.True((bool)typeof(SYCLPackage).GetMethod("SupportedCompilerExists", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
    Assert.True((bool)Get(infoBar, "visibleFlag"));

    var bar = (IVsInfoBarUIEvents)Activator.CreateInstance(infoBar, new object[] { null, null });
    var element = new Element();
    bar.OnActionItemClicked(element, new InfoBarHyperlink("Don't show this message again", "notShowMessage"));
    Assert.True(element.Closed);
    Assert.Equal("False", Registry.CurrentUser.OpenSubKey(@"Software\Intel\IDE\Infobar\dpcpp\2026.2").GetValue("visibleFlag"));
    Assert.False((bool)Get(infoBar, "visibleFlag"));
  }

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
    var symbols = XDocument.Load(MadeSuites.Root + "/006_SYCLToolsets/Menus.vsct").Descendants(ns + "GuidSymbol").ToDictionary(symbol => (string)symbol.Attribute("name"));
    Type command = typeof(SYCLPackage).Assembly.GetType("SYCLToolsets.FPGAReportsCommand");
    Assert.Equal(new Guid(SYCLPackage.PackageGuidString), new Guid((string)symbols["guidSYCLPackage"].Attribute("value")));
    Assert.Equal(command.GetField("CommandSet").GetValue(null), new Guid((string)symbols["guidSYCLPackageCmdSet"].Attribute("value")));
    var button = XDocument.Load(MadeSuites.Root + "/006_SYCLToolsets/Menus.vsct").Descendants(ns + "Button").Single();
    var id = symbols["guidSYCLPackageCmdSet"].Elements(ns + "IDSymbol").Single(symbol => (string)symbol.Attribute("name") == (string)button.Attribute("id"));
    Assert.Equal(command.GetField("CommandId").GetValue(null), Convert.ToInt32((string)id.Attribute("value"), 16));
    Assert.Equal(typeof(FPGAReportsWindow), typeof(SYCLPackage).GetCustomAttribute<ProvideToolWindowAttribute>().ToolType);

    // Every "#name" the registration attributes give is a string of the package resources.
    var resources = new ResourceManager("VSPackage", typeof(SYCLPackage).Assembly);
    var product = typeof(SYCLPackage).GetCustomAttribute<InstalledProductRegistrationAttribute>();
    var page = typeof(ToolOptionsPackage).GetCustomAttribute<ProvideIntelOptionPageAttribute>();
    var names = new[] { product.ProductName, product.ProductDetails, typeof(SYCLPackage).GetCustomAttribute<ProvideProjectFactoryAttribute>().DisplayProjectFileExtensions,
      "#" + page.RootResourceId, "#" + page.CategoryResourceId, page.PageNameResourceId };
    Assert.All(names, name => Assert.False(string.IsNullOrEmpty(resources.GetString(name.Substring(1)))));
  }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Intel.CommonTools;
using Intel.Cpp.Settings;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using Xunit;

// IntelCommonPkg as Visual Studio meets it: the automation objects under the names that are asked
// for, and the "compiler not installed" info bar's decision at load.
[Collection("Visual Studio")]
public class PackageTests
{
  [Fact]
  public void AutomationObjectsAreServedUnderTheirRegisteredNames()
  {
    VsHost.OnUIThread();
    var package = new IntelCommonPkg();
    var names = typeof(IntelCommonPkg).GetCustomAttributes<ProvideAutomationObjectAttribute>().Select(a => a.Name).ToList();
    Func<string, object> getObject = name => typeof(IntelCommonPkg).GetMethod("GetAutomationObject", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(package, new object[] { name });

    // Intel.Misc.Utilities' PGOHelper.RunPGO asks the DTE for "IcxPGOHelper".
    Assert.Equal(new[] { "IcxPGOHelper", "IcxCodeCoverageHelper", "IcxOptReportHelper" }, names);
    Assert.IsAssignableFrom<IProfilerHelper>(getObject("IcxPGOHelper"));
    Assert.IsAssignableFrom<IProfilerHelper>(getObject("IcxCodeCoverageHelper"));
    Assert.IsType<AutomationObjectOptReport>(getObject("IcxOptReportHelper"));
  }

  [Fact]
  public void InfoBarShowsWhenNoSupportedCompilerSuiteIsRegistered()
  {
    VsHost.OnUIThread();
    // RegLoader reads the machine's suites once, when first used; the C++ test projects make theirs
    // in the same registry under a lock file: RegLoader is first used (in the method below) under it.
    using (HoldSuitesLock())
      CompilerFoundWithoutAndWithSuites();

    // Without one, the package puts the bar in the main window's info bar host.
    var shown = new System.Collections.Generic.List<object>();
    var globalProvider = ServiceProvider.GlobalProvider;
    var host = new VsHost.ShellObject(typeof(IVsInfoBarHost));
    host.Members["AddInfoBar"] = args => { shown.Add(args[0]); return null; };
    var shell = new VsHost.ShellObject(typeof(IVsShell));
    shell.Members["GetProperty"] = args => { args[1] = host.Object; return 0; };
    var factory = new VsHost.ShellObject(typeof(IVsInfoBarUIFactory));
    factory.Members["CreateInfoBar"] = args => new ShownBar();
    VsHost.Services[typeof(SVsShell).GUID] = shell.Object;
    VsHost.Services[typeof(SVsInfoBarUIFactory).GUID] = factory.Object;
    try
    {
      ThreadHelper.JoinableTaskFactory.Run(async () => await (await InfoBarFactory.CreateAsync(globalProvider)).ShowInfoBarUIAsync());
      Assert.IsType<ShownBar>(Assert.Single(shown));
    }
    finally
    {
      VsHost.Services.Clear();
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  static void CompilerFoundWithoutAndWithSuites()
  {
    var package = new IntelCommonPkg();
    Func<bool> compilerFound = () => (bool)typeof(IntelCommonPkg).GetMethod("SupportedCompilerExists", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(package, null);
    RegLoader.MapPlatforms = null;
    Assert.False(compilerFound());

    // Suites as Intel.Cpp.Settings' RegLoader gives them from the registry (its own tests make them there).
    var platform = new CICPlatformObj("IA32", "Win32");
    platform.GetSuite("19.2", true);
    RegLoader.MapPlatforms = new CICPlatformCollection { platform };
    Assert.False(compilerFound());
    platform.GetSuite("2024", true);
    Assert.True(compilerFound());
  }

  static IDisposable HoldSuitesLock()
  {
    string lockFile = Path.Combine(Path.GetTempPath(), "Intel.Cpp.MadeSuites.lock");
    for (var waited = Stopwatch.StartNew(); ; Thread.Sleep(100))
    {
      try { return new FileStream(lockFile, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose); }
      catch (IOException) when (waited.Elapsed < TimeSpan.FromMinutes(2)) { }
      catch (IOException) { File.Delete(lockFile); }
    }
  }

  class ShownBar : IVsInfoBarUIElement
  {
    internal bool Closed;
    public int Close() { Closed = true; return 0; }
    public int Unadvise(uint cookie) => 0;
    public int Advise(IVsInfoBarUIEvents eventSink, out uint cookie) { cookie = 1; return 0; }
    public int get_DataSource(out IVsUISimpleDataSource ppDataSource) => throw new NotImplementedException();
    public int put_DataSource(IVsUISimpleDataSource pDataSource) => throw new NotImplementedException();
    public int TranslateAccelerator(IVsUIAccelerator pAccel) => throw new NotImplementedException();
    public int GetUIObject(out object ppUnk) => throw new NotImplementedException();
  }

  [Fact]
  public void InfoBarIsNotShownAgainOnceTheUserDeclines()
  {
    VsHost.OnUIThread();
    const string flagKey = @"Software\Intel\IDE\Infobar\cpp";
    Registry.CurrentUser.DeleteSubKeyTree(flagKey, false);
    try
    {
      Assert.True(InfoBar.visibleFlag);
      var bar = new ShownBar();
      new InfoBar(null, null).OnActionItemClicked(bar, new InfoBarHyperlink("Don't show this message again", "notShowMessage"));
      Assert.True(bar.Closed);
      Assert.Equal("False", Registry.CurrentUser.OpenSubKey(flagKey + @"\2026.2").GetValue("visibleFlag"));
      Assert.False(InfoBar.visibleFlag);
    }
    finally
    {
      Registry.CurrentUser.DeleteSubKeyTree(flagKey, false);
    }
  }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;
using SYCLToolsets;
using SYCLToolsets.ToolOptions;

// The SYCL packages (SYCLToolsets) on a made registry (Mono's file store under MONO_REGISTRY_PATH), a made
// Visual Studio instance with the toolset folders of 2025 and 2026, and the aoc.exe stand-in
// under the newest suite's product folder. RegLoader reads the registry once per process, so the
// fixture makes it first.
public class MadeSuites : IDisposable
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
    Dispose();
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
      new List<Utilities.VSInstanceInfo> { new Utilities.VSInstanceInfo { InstallPath = Instance, VCTargetsPath = Instance + Utilities.VS2026VCTARGETS } });
    Loaded = Load();
  }

  // Mono runs RegLoader's static initializer when it compiles a method that reads it: not here, so
  // that it reads the made registry.
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  static DPCPPSuites Load() => new DPCPPSuites(RegLoader.DPCPPSuites);

  // Mono keeps HKCU in the home folder (MONO_REGISTRY_PATH moves HKLM only): the per-user keys go before and after.
  public void Dispose()
  {
    Registry.CurrentUser.DeleteSubKeyTree(@"Software\Intel\DPCPPSuites", false);
    Registry.CurrentUser.DeleteSubKeyTree(@"Software\Intel\IDE\Infobar\dpcpp", false);
  }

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

  // A page as Visual Studio makes it; its DialogPage part is Visual Studio's, which Mono cannot make.
  internal static T Page<T>() => (T)FormatterServices.GetUninitializedObject(typeof(T));

  internal static Control Window(DialogPage page) => (Control)typeof(DialogPage).GetProperty("Window", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);

  internal static void Activate(DialogPage page)
  {
    try { typeof(DialogPage).GetMethod("OnActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { new CancelEventArgs() }); }
    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
  }

  // Runs a page's load or save; DialogPage's own part, which comes last (Visual Studio's settings
  // store), needs Visual Studio's internal interop assembly and a page Visual Studio made: it alone fails.
  internal static void Run(Action pageMethod)
  {
    try { pageMethod(); }
    catch (Exception e) when (e.Message.Contains("Microsoft.Internal.VisualStudio.Interop") || e.TargetSite.DeclaringType == typeof(DialogPage)) { }
  }

  static string FindRoot(string folder) => File.Exists(Path.Combine(folder, "IntelTools.sln")) ? folder : FindRoot(Path.GetDirectoryName(folder));
}

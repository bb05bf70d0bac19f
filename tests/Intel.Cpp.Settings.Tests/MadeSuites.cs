using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Runtime.Serialization;
using Intel.Cpp.Settings;
using Microsoft.Win32;

// The C++ settings package (Intel.Cpp.Settings) on a made registry (Mono's file store under MONO_REGISTRY_PATH) and
// made toolset folders. RegLoader reads the registry once per process, so the fixture makes it first.
public class MadeSuites : IDisposable
{
  internal const string Icx2024 = "Intel C++ Compiler 2024", Icx2026 = "Intel C++ Compiler 2026", Icx2021 = "Intel C++ Compiler 2021", Icl192 = "Intel C++ Compiler 19.2";
  internal const string Build2024 = "{A0000000-0000-0000-0000-000000002024}", Build2024Old = "{B0000000-0000-0000-0000-000000002024}";
  internal readonly AOIntelCppSettings Settings = new AOIntelCppSettings();
  // The pages as the package hands them to the automation object; their DialogPage part is Visual
  // Studio's, which Mono cannot make.
  internal readonly CompilersPage Compilers = (CompilersPage)FormatterServices.GetUninitializedObject(typeof(CompilersPage));
  internal readonly ConverterPage Converter = (ConverterPage)FormatterServices.GetUninitializedObject(typeof(ConverterPage));

  // The C++ settings and retargeting tests both make these keys, and `dotnet test` runs the two
  // projects side by side: one holds them at a time (a lock left by a killed run is taken after 2 minutes).
  static readonly string LockFile = Path.Combine(Path.GetTempPath(), "Intel.Cpp.MadeSuites.lock");
  readonly FileStream held;

  public MadeSuites()
  {
    for (var waited = Stopwatch.StartNew(); held == null; Thread.Sleep(100))
    {
      try { held = new FileStream(LockFile, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose); }
      catch (IOException) when (waited.Elapsed < TimeSpan.FromMinutes(2)) { }
      catch (IOException) { File.Delete(LockFile); }
    }
    Clean();
    string programFiles = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    Environment.SetEnvironmentVariable("ProgramFiles", programFiles);
    foreach (var toolset in new[] { "Win32|" + Icx2024, "x64|" + Icx2024, "Win32|" + Icx2026, "x64|" + Icx2026, "Win32|" + Icx2021, "Win32|" + Icl192 })
      Directory.CreateDirectory(programFiles + @"\MSBuild\Microsoft.Cpp\v4.0\v120\Platforms\" + toolset.Replace("|", @"\PlatformToolsets\"));

    Build(@"Suites\2024\" + Build2024, 2024, 1, 5, Icx2024, "IA32", "EM64T");
    Build(@"Suites\2024\" + Build2024Old, 2024, 0, 3, Icx2024, "IA32");
    // ITANIUM has no Visual C++ platform: it is skipped.
    Build(@"Suites\2026\{C0000000-0000-0000-0000-000000002026}", 2026, 0, 7, Icx2026, "IA32", "EM64T", "ITANIUM");
    Build(@"Suites\19.2\{D0000000-0000-0000-0000-000000000192}", 19, 2, 1, Icl192, "IA32");
    // A 19.2 build under 1ASuites is the "-ICX" suite.
    Build(@"1ASuites\19.2\{E0000000-0000-0000-0000-000000000192}", 19, 2, 2, Icx2021, "IA32");

    using (var user = Registry.CurrentUser.CreateSubKey(@"Software\Intel\Suites"))
    {
      user.CreateSubKey(@"SelectedTools\VS17\2024\C++\IA32").SetValue("Revision", 3, RegistryValueKind.DWord);
      user.CreateSubKey(@"2024\" + Build2024 + @"\C++\EM64T\VS17").SetValue("DefaultOptions", "/O3");
    }

    VsHost.Start();
    VsHost.Dte.Members["GetObject"] = args => (string)args[0] == "IntelIcxCppOptions" ? Settings : null;
    Compilers.LoadSettingsFromStorage();
    Settings.Init(Compilers, Converter);
  }

  public void Dispose()
  {
    Clean();
    held.Dispose();
  }

  // Mono keeps HKCU in the user's home whatever MONO_REGISTRY_PATH says: the keys made here go.
  static void Clean()
  {
    foreach (var key in new[] { @"Software\Intel\Suites", @"Software\Intel\1ASuites", @"Software\Intel\IDE\C++\192" })
    {
      Registry.CurrentUser.DeleteSubKeyTree(key, false);
      RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).DeleteSubKeyTree(key, false);
    }
  }

  static void Build(string key, int major, int minor, int revision, string toolset, params string[] platforms)
  {
    using (var cpp = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(@"Software\Intel\" + key + @"\C++"))
    {
      cpp.SetValue("Major Version", major, RegistryValueKind.DWord);
      cpp.SetValue("Minor Version", minor, RegistryValueKind.DWord);
      cpp.SetValue("Revision", revision, RegistryValueKind.DWord);
      cpp.SetValue("ProductDir", @"C:\Program Files (x86)\Intel\oneAPI\compiler");
      cpp.SetValue("PlatformToolset", toolset);
      foreach (string platform in platforms)
      {
        var platformKey = cpp.CreateSubKey(platform);
        platformKey.SetValue("DisplayString", "Intel C++ " + major + "." + minor + "." + revision + " " + platform);
        platformKey.SetValue("CompilerInfo", "Build " + revision);
        platformKey.CreateSubKey("VS17").SetValue("DefaultOptions", "/QxHost");
      }
    }
  }
}


using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using Intel.CommonTools;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using Xunit;

// F1 help (CustomHelpProvider) over a product registered in Mono's registry (HKLM, as the installer
// writes it) with a documentation folder holding one index file. shell32's FindExecutableW is the
// stand-in of stubs/shell32 (libshell32.so, built beside the tests): it names xdg-open, which here is
// a script on the PATH that records the page it is asked to open.
[Collection("Visual Studio")]
public class HelpTests
{
  class ShellHelp : IVsHelpProvider
  {
    internal readonly List<string> Keywords = new List<string>();
    public int DisplayTopic(Array keywords, Array attributes) { Keywords.Add((string)keywords.GetValue(0)); return 7; }
  }

  class Site : IServiceProvider
  {
    internal readonly ShellHelp Help = new ShellHelp();
    public object GetService(Type serviceType) => Help;
  }

  static readonly string Docs;
  static readonly string Opened;
  static readonly string Bin;
  static readonly string Standalone;

  static HelpTests()
  {
    VsHost.Start();
    string root = Path.Combine(Path.GetTempPath(), "f1help-" + Guid.NewGuid().ToString("N"));
    // The compiler 2026.2 and an older 2025.1, registered under the product key read last; both index
    // the keyword: the newest one's page opens.
    Docs = Product(@"Software\Intel\Products\Compiler\2026.2", Path.Combine(root, "2026"), 2026, "pgo.htm");
    Product(@"Software\Intel\1AProducts\Compiler\2025.1", Path.Combine(root, "2025"), 2025, "old.htm");
    // A standalone Fortran compiler whose documentation is under its product folder, not the registered one.
    Standalone = Product(@"Software\Intel\Compilers\Fortran\2024.0", Path.Combine(root, "2024"), 2024, "start.htm",
      Path.Combine("share", "documentation", "en", "compiler_f"), "intel.for.compiler_get_start");
    // Mono's registry gives key names in lower case, and the scan takes a standalone named "...Fortran": while the
    // products are read, a folder of that name beside the key's in Mono's store lists it so (opening it opens the key).
    string listed;
    using (RegistryKey standalones = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"Software\Intel\Compilers"))
    {
      object store = typeof(RegistryKey).GetField("handle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(standalones);
      Directory.CreateDirectory(listed = Path.Combine((string)store.GetType().GetField("Dir").GetValue(store), "Fortran"));
    }
    CustomHelpProvider.IsDocumentationInstalled("compiler_f");
    Directory.Delete(listed);
    string bin = Bin = Path.Combine(root, "bin");
    Directory.CreateDirectory(bin);
    Opened = Path.Combine(root, "opened.txt");
    File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\nprintf '%s' \"$1\" > '" + Opened + "'\n");
    System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
    Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
  }

  // A product's registry entry and its documentation: an index in the compiler_c folder (or the one given).
  static string Product(string key, string productDir, int major, string page, string folder = @"documentation/compiler_c", string term = "intel.cpp.pgo_main_dialog")
  {
    string docs = Path.Combine(productDir, folder);
    Directory.CreateDirectory(docs);
    File.WriteAllText(Path.Combine(docs, "index.xml"),
      "<interchange><internal><keyword term=\"" + term + "\" target=\"" + page + "\" index=\"false\"/></internal><external/></interchange>");
    File.WriteAllText(Path.Combine(docs, page), "<html/>");
    using (RegistryKey entry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(key))
    {
      entry.SetValue("ProductDir", productDir);
      entry.SetValue("DocumentationDir", Path.Combine(productDir, "documentation"));
      entry.SetValue("MajorVersion", major);
      entry.SetValue("MinorVersion", 1);
      entry.SetValue("PackageNumber", 0);
    }
    return docs;
  }

  [Fact]
  public void KeywordOpensItsPageFromTheNewestRegisteredDocumentation()
  {
    VsHost.OnUIThread();
    File.Delete(Opened);
    var site = new Site();
    var help = new CustomHelpProvider(site, null);

    Assert.Equal(VSConstants.S_OK, help.DisplayTopic(new[] { "intel.cpp.pgo_main_dialog" }, null));

    for (int i = 0; i < 100 && !File.Exists(Opened); i++) Thread.Sleep(100);
    Assert.Equal(new Uri(Path.Combine(Docs, "pgo.htm")).ToString(), File.ReadAllText(Opened));
    Assert.Empty(site.Help.Keywords);
  }

  [Fact]
  public void StandaloneDocumentationFolderServesItsComponent()
  {
    VsHost.OnUIThread();
    File.Delete(Opened);
    var site = new Site();

    Assert.Equal(VSConstants.S_OK, new CustomHelpProvider(site, null).DisplayTopic(new[] { "intel.for.compiler_get_start" }, null));

    for (int i = 0; i < 100 && !File.Exists(Opened); i++) Thread.Sleep(100);
    Assert.Equal(new Uri(Path.Combine(Standalone, "start.htm")).ToString(), File.ReadAllText(Opened));
  }

  [Fact]
  public void OptimizationReportMessageOpensItsWebPage()
  {
    // Mono starts a URL by looking for it along the PATH as a program: the page is a script there.
    string page = Path.Combine(Bin, "http:", "docs.example", "en-us", "articles", "cdiag15300");
    Directory.CreateDirectory(Path.GetDirectoryName(page));
    string marker = Path.Combine(Bin, "web.txt");
    File.WriteAllText(page, "#!/bin/sh\ntouch '" + marker + "'\n");
    System.Diagnostics.Process.Start("chmod", "+x " + page).WaitForExit();
    VsHost.OnUIThread();
    var site = new Site();

    Assert.Equal(VSConstants.S_OK, new CustomHelpProvider(site, null).DisplayTopic(new[] { "intel.optreport.cpp.15300" }, null));

    for (int i = 0; i < 100 && !File.Exists(marker); i++) Thread.Sleep(100);
    Assert.True(File.Exists(marker));
    Assert.Empty(site.Help.Keywords);
  }

  [Fact]
  public void UnknownIntelKeywordGetsTheNoHelpNoticeAndOthersGoToTheShell()
  {
    VsHost.OnUIThread();
    var site = new Site();
    var help = new CustomHelpProvider(site, null);

    // The notice is a WPF dialog (a Window), which Mono cannot load: the path ends there.
    var e = Assert.ThrowsAny<Exception>(() => help.DisplayTopic(new[] { "intel.cpp.no_such_topic" }, null));
    Assert.Contains("PresentationFramework", e.Message);
    Assert.Empty(site.Help.Keywords);

    Assert.Equal(7, help.DisplayTopic(new[] { "vs.texteditor" }, null));
    Assert.Equal(new[] { "vs.texteditor" }, site.Help.Keywords);
  }
}

/*
 * Checks the retargeting package: its command table file against the package type and its
 * GuidList, and the toolset choices its dialog and commands make on the MadeSuites registry and
 * the VsHost shell. The table is read from the source tree, found from the test output folder. The
 * two toolset tests each make their own MadeSuites in a using block, so the file lock and the made
 * keys are held only for that test. The services and DTE members the last test hands to VsHost are
 * static and stay after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Intel.Misc.Utilities.Cpp;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Xml.Linq;
using Intel.Cpp;
using Xunit;

// The retargeting package (Intel.Cpp): its command table against the commands the package handles.
public class IntelPackageTests
{
  static readonly Assembly Cpp = typeof(IntelPackage).Assembly;

  [Fact]
  public void CommandTableHoldsTheCommandsThePackageHandles()
  {
    XNamespace ns = "http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable";
    // Five folders up from the output folder, then into the package's source.
    var table = XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "../../../../../Intel.Cpp/src/Menus.vsct"));
    // ToDictionary throws if two GuidSymbols share a name.
    var symbols = table.Descendants(ns + "GuidSymbol").ToDictionary(g => (string)g.Attribute("name"));
    // Reads a public static field of GuidList by its name.
    Func<string, Guid> guid = name => (Guid)Cpp.GetType("Intel.Cpp.GuidList").GetField(name).GetValue(null);
    // For each Button of the set, its id attribute names an IDSymbol of that GuidSymbol, whose
    // value Convert.ToUInt32 parses as decimal; Single throws if the name matches none or several.
    Func<string, IEnumerable<uint>> buttons = set => table.Descendants(ns + "Button").Where(b => (string)b.Attribute("guid") == set)
      .Select(b => Convert.ToUInt32((string)symbols[set].Elements(ns + "IDSymbol").Single(s => (string)s.Attribute("name") == (string)b.Attribute("id")).Attribute("value")));

    Assert.Equal(typeof(IntelPackage).GUID, Guid.Parse((string)symbols["guidIntelPkg"].Attribute("value")));
    Assert.Equal(guid("guidIntelPkgCmdSet_PE"), Guid.Parse((string)symbols["guidIntelPkgCmdSet_PE"].Attribute("value")));
    Assert.Equal(guid("guidIntelPkgConvFileCmdSet_PE"), Guid.Parse((string)symbols["guidIntelPkgConvFileCmdSet_PE"].Attribute("value")));
    // The IDs Exec and QueryStatus handle in each set.
    Assert.Equal(new uint[] { 9, 10, 40969, 40970 }, buttons("guidIntelPkgCmdSet_PE").OrderBy(id => id));
    Assert.Equal(new uint[] { 11, 12, 40971, 40972 }, buttons("guidIntelPkgConvFileCmdSet_PE").OrderBy(id => id));
  }

  [Fact]
  public void FileDialogOffersTheValidIntelToolsetsNewestFirstOrVisualCpp()
  {
    using (var made = new MadeSuites())
    {
      var dialogType = Cpp.GetType("Intel.Cpp.UseIntelCppFileDialog", true);
      // The constructor takes the current platform, the project's platforms and the command ID;
      // NonPublic finds it whatever its access.
      Func<string, int, System.Windows.Forms.Form> dialog = (platform, cmdId) => (System.Windows.Forms.Form)Activator.CreateInstance(dialogType,
        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { platform, new System.Collections.ObjectModel.Collection<string> { "Win32", "x64" }, cmdId }, null);
      Func<System.Windows.Forms.Form, IEnumerable<object>> offered = form => form.Controls.OfType<System.Windows.Forms.ComboBox>().Single().Items.Cast<object>();

      using (var toIntel = dialog("Win32", 11))
      {
        // Newest first; the Win32 list leaves out Icl192 although the fixture made its folder and
        // suite.
        Assert.Equal(new[] { MadeSuites.Icx2026, MadeSuites.Icx2024, MadeSuites.Icx2021 }, offered(toIntel));
        // The newest is selected at first.
        Assert.Equal(MadeSuites.Icx2026, dialogType.GetProperty("SelectedToolsetName").GetValue(toIntel));
        Assert.Equal(true, dialogType.GetProperty("IsActiveConfigurationOnly").GetValue(toIntel));
      }
      // 40971 offers the same kind of list; on x64 only 2024 and 2026 have toolsets.
      using (var toIntel = dialog("x64", 40971))
        Assert.Equal(new[] { MadeSuites.Icx2026, MadeSuites.Icx2024 }, offered(toIntel));
      // 12 offers the Visual C++ toolset instead.
      using (var toMsvc = dialog("x64", 12))
        Assert.Equal(new[] { "v145" }, offered(toMsvc));
    }
  }

  [Fact]
  public void UseIntelCppTakesTheNewestValidIntelToolsetOfTheSelectedProjects()
  {
    using (var made = new MadeSuites())
    {
      // Makes this thread the UI thread that ThreadHelper checks.
      typeof(ThreadHelper).GetMethod("SetUIThread", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
      // The shell's task scheduler, whose context has this thread as the main thread.
      var scheduler = new VsHost.ShellObject(typeof(IVsTaskSchedulerService2));
#pragma warning disable VSSDK005 // the shell makes this one context
      scheduler.Members["GetAsyncTaskContext"] = args => new Microsoft.VisualStudio.Threading.JoinableTaskContext();
#pragma warning restore VSSDK005
      // VsHost.Services is asked before the shell's own services.
      VsHost.Services[typeof(SVsTaskSchedulerService).GUID] = scheduler.Object;
      // The solution selected in Solution Explorer: its C++ project, whose platforms are ARM64 (no
      // Intel toolset) and x64.
      var configurations = new VsHost.ShellObject(typeof(EnvDTE.ConfigurationManager));
      // Only x64 has toolsets from the fixture.
      configurations.Members["get_PlatformNames"] = args => new object[] { "ARM64", "x64" };
      var project = new VsHost.ShellObject(typeof(EnvDTE.Project));
      project.Members["get_Kind"] = args => "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
      project.Members["get_Object"] = args => new object();
      project.Members["get_ConfigurationManager"] = args => configurations.Object;
      var projects = new VsHost.ShellObject(typeof(EnvDTE.Projects));
      projects.Members["get_Count"] = args => 1;
      projects.Members["Item"] = args => project.Object;
      var solution = new VsHost.ShellObject(typeof(EnvDTE.Solution));
      solution.Members["get_Projects"] = args => projects.Object;
      VsHost.Dte.Members["get_Solution"] = args => solution.Object;
      var selection = new VsHost.ShellObject(typeof(IVsMonitorSelection));
      // The answer writes the out arguments into args: no hierarchy pointer and the root item.
      selection.Members["GetCurrentSelection"] = args => { args[0] = IntPtr.Zero; args[1] = (uint)VSConstants.VSITEMID.Root; return 0; };
      VsHost.Services[typeof(SVsShellMonitorSelection).GUID] = selection.Object;

      // What "Use Intel C++" (9, 40969) and "Use Visual C++" (10, 40970) set PlatformToolset to.
      Assert.Equal(MadeSuites.Icx2026, Toolsets.DefaultIntelIcxPlatformToolset);
      Assert.Equal("v145", Toolsets.DefaultVCPlatformToolset);
    }
  }
}

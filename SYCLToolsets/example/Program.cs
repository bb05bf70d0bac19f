using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SYCLToolsets.ToolOptions;

// Visual Studio's part for the two SYCL option pages and no more: each page's control, made by the
// page, in a window; the Compilers page is filled by RegLoader from a made registry, the FPGA Settings
// page runs the aoc.exe stand-in when it is activated. OK saves as the Options dialog's OK does; "Reset
// All" is the page's own. With "--ok" it presses "Reset All" and OK itself.
static class Program
{
  [STAThread]
  static void Main(string[] args)
  {
    using (new MadeSuites())
      Show(args);
  }

  static void Show(string[] args)
  {
    var compilers = MadeSuites.Page<CompilerSelectionPage>();
    var fpga = MadeSuites.Page<FPGASettingsPage>();
    MadeSuites.Run(compilers.LoadSettingsFromStorage);
    var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
    var pages = new TabControl { Dock = DockStyle.Fill };
    pages.TabPages.Add(new TabPage("DPC++ - Compilers") { Controls = { MadeSuites.Window(compilers) } });
    pages.TabPages.Add(new TabPage("Intel oneAPI - FPGA Settings") { Controls = { MadeSuites.Window(fpga) } });
    using (var form = new Form { Text = "Options", AcceptButton = ok, ClientSize = new Size(420, 520), Controls = { pages, ok } })
    {
      form.Shown += (sender, e) => MadeSuites.Activate(fpga);
      if (args.Contains("--ok"))
        form.Shown += (sender, e) => form.BeginInvoke((Action)(() =>
        {
          ((Button)form.Controls.Find("btnResetToDefault", true).Single()).PerformClick();
          ok.PerformClick();
        }));
      if (form.ShowDialog() != DialogResult.OK)
        return;
      MadeSuites.Run(compilers.SaveSettingsToStorage);
    }

    using (var selected = Registry.CurrentUser.OpenSubKey(@"Software\Intel\DPCPPSuites\SelectedTools\VS18"))
      foreach (string suite in selected?.GetSubKeyNames() ?? new string[0])
        Console.WriteLine("HKCU selection: suite {0}: build {1}", suite, selected.OpenSubKey(suite + @"\DPC++").GetValue("SubKey") as string is string build && build != "" ? build : "Latest");
  }
}

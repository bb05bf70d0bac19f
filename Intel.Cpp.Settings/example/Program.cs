using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Intel.Cpp.Settings;
using Microsoft.Win32;

// Visual Studio's part for the Compilers page and no more: the page's control, filled by RegLoader
// from a made registry, in a window; OK commits the grid and saves the per-user choice as the Options
// dialog's OK does. With "--ok" it picks the newer 2024 build for Win32 and presses OK itself.
static class Program
{
  [STAThread]
  static void Main(string[] args)
  {
    using (var made = new MadeSuites())
    {
      CompilersPage page = made.Compilers;
      page.LoadSettingsFromStorage();
      var control = new CompilersControl(page) { Dock = DockStyle.Fill };
      var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
      using (var form = new Form { Text = "Options - Intel Compiler - C++ - Compilers", AcceptButton = ok, ClientSize = new Size(420, 400) })
      {
        form.Controls.Add(control);
        form.Controls.Add(ok);
        if (args.Contains("--ok"))
          form.Shown += (sender, e) =>
          {
            var grid = (DataGridView)control.Controls.Find("dataGridView", true).Single();
            DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells[0].Value.ToString() == MadeSuites.Icx2024);
            grid.CurrentCell = row.Cells[1];
            row.Cells[1].Value = "Intel C++ 2024.1.5 IA32";
            ok.PerformClick();
          };
        if (form.ShowDialog() != DialogResult.OK)
          return;
        control.BeforeCommit(false);
        page.SaveSettingsToStorage();
      }

      using (var selected = Registry.CurrentUser.OpenSubKey(@"Software\Intel\Suites\SelectedTools\VS17"))
        foreach (string suite in selected?.GetSubKeyNames() ?? new string[0])
          using (var platforms = selected.OpenSubKey(suite + @"\C++"))
            foreach (string platform in platforms.GetSubKeyNames())
              Console.WriteLine("HKCU selection: suite {0}, {1}: revision {2}", suite, platform, platforms.OpenSubKey(platform).GetValue("Revision") ?? "Latest");
    }
  }
}

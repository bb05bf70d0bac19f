/*
 * Checks the C++ settings package on the registry and toolset folders that the MadeSuites fixture
 * builds: the suites loaded per platform, toolset validity, the converter default, and the
 * compilers page saving the per-user choice. xUnit makes one MadeSuites for the class and hands it
 * to each test, so the settings, the pages and the per-user keys are shared, and what one test
 * sets stays for the tests after it.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Intel.Cpp.Settings;
using Intel.Misc.Utilities.Cpp;
using Microsoft.Win32;
using Xunit;

public class CompilerSettingsTests : IClassFixture<MadeSuites>
{
  readonly MadeSuites made;
  public CompilerSettingsTests(MadeSuites made) { this.made = made; }

  [Fact]
  public void LoaderGivesTheSuitesPerPlatformWithThePerUserChoice()
  {
    // These are the Visual C++ platform names; MapPlatforms below is keyed by the registry's
    // names, IA32 and EM64T.
    Assert.Equal(new[] { "Win32", "x64" }, made.Settings.GetPlatforms());
    // Ordered by rank; suites of one rank ("19.2" and the 1ASuites "19.2-ICX") stay apart.
    Assert.Equal(new[] { "19.2", "19.2-ICX", "2024", "2026" }, RegLoader.MapPlatforms["IA32"].MapSuites.Keys);
    // Only the 2024 and 2026 builds list EM64T.
    Assert.Equal(new[] { "2024", "2026" }, RegLoader.MapPlatforms["EM64T"].MapSuites.Keys);
    // Sorted first, as the order GetIntelToolsets returns is not checked.
    Assert.Equal(made.Settings.GetIntelToolsets("IA32").OrderBy(t => t), new[] { MadeSuites.Icl192, MadeSuites.Icx2021, MadeSuites.Icx2024, MadeSuites.Icx2026 });

    CICSuite ia32 = RegLoader.MapPlatforms["IA32"].MapSuites["2024"], em64t = RegLoader.MapPlatforms["EM64T"].MapSuites["2024"];
    // IA32 2024 has two builds, revisions 3 and 5, and the per-user SelectedTools value picks 3.
    Assert.Equal(3, ia32.SelectedRevision);
    // int.MaxValue is the entry for the latest build.
    Assert.Equal(new[] { 3, 5, int.MaxValue }, ia32.MapCompilers.Keys);
    Assert.Equal(5, ((CICLatestCompiler)ia32.MapCompilers[int.MaxValue]).Parent.Revision);
    // There is no per-user choice for EM64T, so it takes the latest.
    Assert.Equal(int.MaxValue, em64t.SelectedRevision);
    // DefaultOptions gives the per-user /O3, while HKLMDefaultOptions keeps the machine's value.
    Assert.Equal("/O3", em64t.GetCompiler(5).DefaultOptions);
    Assert.Equal("/QxHost", em64t.GetCompiler(5).HKLMDefaultOptions);
    // The selected revision is 5, the latest, so this is the display string of build 2024.1.5.
    Assert.Equal("Intel C++ 2024.1.5 EM64T", made.Settings.GetSelectedCompiler("x64", MadeSuites.Icx2024).DisplayString);
    Assert.Equal(MadeSuites.Icx2026, made.Settings.GetLatestPlatformToolset("Win32"));
  }

  [Fact]
  public void AutomationObjectAnswersWhetherAToolsetIsValid()
  {
    // Through DTE.GetObject("IntelIcxCppOptions"), as the utilities ask.
    Assert.True(Toolsets.ToolsetIsValid(MadeSuites.Icx2024, "x64", true));
    Assert.True(Toolsets.ToolsetIsValid(MadeSuites.Icx2021, "Win32", true));
    // 2021 has a Win32 toolset folder and an IA32 suite only.
    Assert.False(Toolsets.ToolsetIsValid(MadeSuites.Icx2021, "x64", true));
    // No suite or folder has this name.
    Assert.False(Toolsets.ToolsetIsValid("Intel C++ Compiler 2025", "Win32", true));
  }

  [Fact]
  public void ConverterDefaultIsTheNewestToolsetUntilTheUserSetsOne()
  {
    // 1ASuites comes before Suites; within one, the highest version wins.
    Assert.Equal(MadeSuites.Icx2021, made.Settings.GetConverterDefaultPlatformToolset("Win32"));
    // x64 has only the 2024 and 2026 Suites builds, and 2026 is higher.
    Assert.Equal(MadeSuites.Icx2026, made.Settings.GetConverterDefaultPlatformToolset("x64"));

    made.Settings.SetConverterDefaultPlatformToolset("Win32", MadeSuites.Icx2024);
    // A toolset with no suite: the x64 default below stays 2026.
    made.Settings.SetConverterDefaultPlatformToolset("x64", "Intel C++ Compiler 2025");
    // Setting a default flags the converter page for reload.
    Assert.True(ConverterPage.ReloadRequired);
    Assert.Equal(MadeSuites.Icx2024, made.Settings.GetConverterDefaultPlatformToolset("Win32"));
    Assert.Equal(MadeSuites.Icx2026, made.Settings.GetConverterDefaultPlatformToolset("x64"));
  }

  [Fact]
  public void CompilersControlShowsTheSuitesAndSavingWritesThePerUserChoice()
  {
    // The page activates as in the Options dialog: from then on it edits a copy of the loaded suites.
    made.Compilers.LoadSettingsFromStorage();
    // A shown form gives the control its handle, and DoEvents pumps the queued messages before the
    // lookups.
    using (var form = new Form())
    {
      var control = new CompilersControl(made.Compilers);
      form.Controls.Add(control);
      form.Show();
      Application.DoEvents();

      var platforms = (ComboBox)control.Controls.Find("comboPlatform", true).Single();
      var grid = (DataGridView)control.Controls.Find("dataGridView", true).Single();
      Assert.Equal(new[] { "Win32", "x64 (Windows)" }, platforms.Items.Cast<object>().Select(platforms.GetItemText));
      Assert.Equal(new[] { MadeSuites.Icl192, MadeSuites.Icx2021, MadeSuites.Icx2024, MadeSuites.Icx2026 }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()));
      // Row 2 is the 2024 suite; column 1 holds its selected compiler, revision 3 from the
      // per-user choice.
      DataGridViewRow row = grid.Rows[2];
      Assert.Equal(3, ((CICCompiler)row.Cells[1].Value).Revision);

      // The user picks the newer build of 2024 in the combo; the grid commits its text.
      grid.CurrentCell = row.Cells[1];
      // The text is the display string of revision 5.
      row.Cells[1].Value = "Intel C++ 2024.1.5 IA32";
      made.Compilers.SaveSettingsToStorage();
      using (var selected = Registry.CurrentUser.OpenSubKey(@"Software\Intel\Suites\SelectedTools\VS17\2024\C++\IA32"))
        Assert.Equal(5, selected.GetValue("Revision"));

      // Latest is no revision.
      row.Cells[1].Value = "<Latest>";
      made.Compilers.SaveSettingsToStorage();
      using (var selected = Registry.CurrentUser.OpenSubKey(@"Software\Intel\Suites\SelectedTools\VS17\2024\C++\IA32"))
        Assert.Null(selected.GetValue("Revision"));

      // The page opened again makes a new control, which lists the suites too.
      var again = new CompilersControl(made.Compilers);
      form.Controls.Add(again);
      Application.DoEvents();
      Assert.Equal(4, ((DataGridView)again.Controls.Find("dataGridView", true).Single()).Rows.Count);
    }
  }
}

/*
 * Checks that RegUpdatePkg's option-page update rewrites registry entries seeded with a stale GUID
 * under the test configuration root. The test points each listed page key and the report tool
 * window at that one GUID, marks two packages as installed, calls the non-public update method
 * through reflection, and then reads the keys back. The test key is deleted before and after, so
 * one run leaves nothing for the next.
 */
using System;
using System.Reflection;
using Intel.CommonTools;
using Intel.CommonTools.RegUpdate;
using Intel.Cpp.Settings;
using Microsoft.Win32;
using Xunit;

// RegUpdatePkg at load: the Tools > Options registrations that an older install left in the
// configuration hive point again at the pages' packages (the common package's and Intel.Cpp.Settings'), and the report window at
// the package that shows it.
[Collection("Visual Studio")]
public class RegUpdateTests
{
  static string Braced(string guid) => new Guid(guid).ToString("B");

  [Fact]
  public void LoadRepointsOptionPagesAndReportWindowLeftByAnOlderInstall()
  {
    VsHost.OnUIThread();
    // Passing false lets the call succeed when the key is missing, for example on a first run.
    Registry.CurrentUser.DeleteSubKeyTree(VsHost.TestKey, false);
    string old = Braced("11111111-2222-3333-4444-555555555555");
    string pages = VsHost.ConfigurationRoot + @"\ToolsOptionsPages\Intel_Composer_XE";
    foreach (string page in new[] { "", @"\General", @"\Code Coverage", @"\Optimization Reports", @"\Profile Guided Optimization", @"\C++", @"\C++\Compilers", @"\C++\Converter" })
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(pages + page))
      {
        key.SetValue("Package", old);
        key.SetValue("Page", old);
      }
    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(VsHost.ConfigurationRoot + @"\ToolWindows\{271d5c74-3ac9-4328-910a-713e65f6ec25}"))
      key.SetValue("", old);
    VsHost.InstalledPackages.Add(new Guid("ccd8b67c-5d99-40ae-a136-eb652b9f0a5c"));
    VsHost.InstalledPackages.Add(new Guid("397e715c-bfae-47ab-8f49-1538ddd77757"));

    try
    {
      var package = VsHost.Site(new RegUpdatePkg());
      // The method is non-public, so reflection runs it directly instead of going through the
      // package's load.
      typeof(RegUpdatePkg).GetMethod("UpdateOptionPageRegistry", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(package, null);

      string common = Braced("769E6842-B0AF-4C53-A1E0-F09C6F7699FF"), cpp = Braced("EFF3C3D2-ACCA-478C-ACC6-82B3061BD7F6");
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(pages))
      {
        Assert.Equal(common, key.GetValue("Package"));
        // The default value is expected to be a "#id" resource reference, which the shell resolves
        // through the package's resources.
        Assert.Equal("#101", key.GetValue(""));
        Assert.Equal(typeof(GeneralPage).GUID.ToString("B"), key.OpenSubKey("General").GetValue("Page"));
        Assert.Equal(typeof(OptReportPage).GUID.ToString("B"), key.OpenSubKey("Optimization Reports").GetValue("Page"));
        Assert.Equal(common, key.OpenSubKey("Profile Guided Optimization").GetValue("Package"));
        Assert.Equal(cpp, key.OpenSubKey("C++").GetValue("Package"));
        Assert.Equal(typeof(CompilersPage).GUID.ToString("B"), key.OpenSubKey(@"C++\Compilers").GetValue("Page"));
        Assert.Equal(typeof(ConverterPage).GUID.ToString("B"), key.OpenSubKey(@"C++\Converter").GetValue("Page"));
      }
      // The tool window's default value should end up as the second installed package, not the
      // stale GUID.
      Assert.Equal(Braced("397e715c-bfae-47ab-8f49-1538ddd77757"),
        Registry.CurrentUser.OpenSubKey(VsHost.ConfigurationRoot + @"\ToolWindows\{271d5c74-3ac9-4328-910a-713e65f6ec25}").GetValue(""));
    }
    finally
    {
      // Runs even when an assertion fails.
      Registry.CurrentUser.DeleteSubKeyTree(VsHost.TestKey, false);
    }
  }
}

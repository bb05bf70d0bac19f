/*
 * Runs the package type's option-page and automation-object attributes against a
 * RegistrationRecorder and checks the keys and values they record, looked up as "key@value name";
 * an empty value name is the key's default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Intel.Cpp.Settings;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;
using Xunit;

// What the package's registration attributes write for Visual Studio.
public class PackageRegistrationTests
{
  [Fact]
  public void PackageRegistersThePagesCommonToolsRewritesAndTheAutomationObjectUnderBothNames()
  {
    var context = new RegistrationRecorder(typeof(IntelCppOptPkg));
    // Only these two attribute kinds are run, the option pages first.
    foreach (RegistrationAttribute attribute in typeof(IntelCppOptPkg).GetCustomAttributes(typeof(ProvideIntelOptionPageAttribute), false)
      .Concat(typeof(IntelCppOptPkg).GetCustomAttributes(typeof(ProvideAutomationObjectAttribute), false)))
      attribute.Register(context);

    // The keys and package GUID that the common package's RegUpdatePkg rewrites.
    string category = @"ToolsOptionsPages\Intel_Composer_XE\C++";
    Assert.Equal("{eff3c3d2-acca-478c-acc6-82b3061bd7f6}", context.Values[category + "@Package"]);
    var strings = new ResourceManager("VSPackage", typeof(IntelCppOptPkg).Assembly);
    // The default value is '#' followed by a resource name, which must name the category's string
    // in the VSPackage resources.
    Assert.Equal("C++", strings.GetString(((string)context.Values[category + "@"]).TrimStart('#')));
    foreach (var page in new Dictionary<string, Type> { { "Compilers", typeof(CompilersPage) }, { "Converter", typeof(ConverterPage) } })
    {
      // The page GUID is in braces, as ToString("B") writes it; the recorder's keys ignore case.
      Assert.Equal(page.Value.GUID.ToString("B"), context.Values[category + "\\" + page.Key + "@Page"]);
      Assert.Equal(page.Key, strings.GetString(((string)context.Values[category + "\\" + page.Key + "@"]).TrimStart('#')));
    }
    // The names Intel.Misc.Utilities' two halves give DTE.GetObject.
    Assert.NotEqual(Guid.Empty, typeof(CompilersPage).GUID);
    // Both names are registered under the one package key.
    Assert.True(context.Values.ContainsKey(@"Packages\{eff3c3d2-acca-478c-acc6-82b3061bd7f6}\Automation@IntelCppOptions"));
    Assert.True(context.Values.ContainsKey(@"Packages\{eff3c3d2-acca-478c-acc6-82b3061bd7f6}\Automation@IntelIcxCppOptions"));
  }
}

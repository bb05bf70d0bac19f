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
  // Records what the registration attributes write.
  class Context : RegistrationAttribute.RegistrationContext
  {
    internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
    class RecordingKey : RegistrationAttribute.Key
    {
      readonly Context context; readonly string path;
      internal RecordingKey(Context context, string path) { this.context = context; this.path = path; }
      public override void Close() { }
      public override RegistrationAttribute.Key CreateSubkey(string name) => new RecordingKey(context, path + "\\" + name);
      public override void SetValue(string valueName, object value) => context.Values[path + "@" + valueName] = value;
    }
    public override string ComponentPath => "";
    public override Type ComponentType => typeof(IntelCppOptPkg);
    public override string InprocServerPath => "";
    public override string CodeBase => "";
    public override string RootFolder => "";
    public override RegistrationMethod RegistrationMethod => RegistrationMethod.Default;
    public override System.IO.TextWriter Log => System.IO.TextWriter.Null;
    public override string EscapePath(string str) => str;
    public override RegistrationAttribute.Key CreateKey(string name) => new RecordingKey(this, name);
    public override void RemoveKey(string name) { }
    public override void RemoveValue(string keyname, string valuename) { }
    public override void RemoveKeyIfEmpty(string name) { }
  }

  [Fact]
  public void PackageRegistersThePagesCommonToolsRewritesAndTheAutomationObjectUnderBothNames()
  {
    var context = new Context();
    foreach (RegistrationAttribute attribute in typeof(IntelCppOptPkg).GetCustomAttributes(typeof(ProvideIntelOptionPageAttribute), false)
      .Concat(typeof(IntelCppOptPkg).GetCustomAttributes(typeof(ProvideAutomationObjectAttribute), false)))
      attribute.Register(context);

    // The keys and package GUID that the common package's RegUpdatePkg rewrites.
    string category = @"ToolsOptionsPages\Intel_Composer_XE\C++";
    Assert.Equal("{eff3c3d2-acca-478c-acc6-82b3061bd7f6}", context.Values[category + "@Package"]);
    var strings = new ResourceManager("VSPackage", typeof(IntelCppOptPkg).Assembly);
    Assert.Equal("C++", strings.GetString(((string)context.Values[category + "@"]).TrimStart('#')));
    foreach (var page in new Dictionary<string, Type> { { "Compilers", typeof(CompilersPage) }, { "Converter", typeof(ConverterPage) } })
    {
      Assert.Equal(page.Value.GUID.ToString("B"), context.Values[category + "\\" + page.Key + "@Page"]);
      Assert.Equal(page.Key, strings.GetString(((string)context.Values[category + "\\" + page.Key + "@"]).TrimStart('#')));
    }
    // The names the 004 and 012 utilities give DTE.GetObject.
    Assert.NotEqual(Guid.Empty, typeof(CompilersPage).GUID);
    Assert.True(context.Values.ContainsKey(@"Packages\{eff3c3d2-acca-478c-acc6-82b3061bd7f6}\Automation@IntelCppOptions"));
    Assert.True(context.Values.ContainsKey(@"Packages\{eff3c3d2-acca-478c-acc6-82b3061bd7f6}\Automation@IntelIcxCppOptions"));
  }
}

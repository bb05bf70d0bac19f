using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Intel.CommonTools;
using Intel.Misc.Utilities;
using Intel.Misc.Utilities.ToolsOptions;
using Microsoft.VisualStudio.Settings;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using Xunit;

// The Tools > Options package (ToolsOptionsPkg) in the common package's assembly. Its pages derive from DialogPage,
// which Mono cannot construct (no WPF), so the tests run what lies under them: the registration, the
// Options bag with the converters through which the page's store keeps each value, and OnApply.
public class ToolsOptionsTests
{
  static readonly ResourceManager Strings = new ResourceManager("Intel.CommonTools.Resources.Resources", typeof(ToolsOptionsPkg).Assembly);

  [Fact]
  public void PackageRegistersItsFourPagesUnderNamesItsResourcesHold()
  {
    var context = new RegistrationRecorder(typeof(ToolsOptionsPkg));
    foreach (ProvideIntelOptionPageAttribute page in typeof(ToolsOptionsPkg).GetCustomAttributes(typeof(ProvideIntelOptionPageAttribute), false))
      page.Register(context);

    string root = @"ToolsOptionsPages\Intel_Composer_XE";
    Assert.Equal("{769e6842-b0af-4c53-a1e0-f09c6f7699ff}", context.Values[root + "@Package"]);
    var pages = new Dictionary<string, Type> { { "General", typeof(GeneralPage) }, { "Code Coverage", typeof(CodeCoveragePage) },
      { "Optimization Reports", typeof(OptReportPage) }, { "Profile Guided Optimization", typeof(PGOPage) } };
    foreach (var page in pages)
    {
      Assert.Equal(page.Value.GUID.ToString("B"), context.Values[root + "\\" + page.Key + "@Page"]);
      // The shell shows "#<id>" by looking the id up in the package's managed resources.
      var name = (string)context.Values[root + "\\" + page.Key + "@"];
      Assert.Equal(page.Key, Strings.GetString(name.TrimStart('#')));
      Assert.Equal("." + page.Key, context.Values[@"AutomationProperties\" + page.Key + "@Name"]);
    }
    Assert.Equal("Intel Compiler", Strings.GetString(((string)context.Values[root + "@"]).TrimStart('#')));
  }

  [Fact]
  public void SettingsKeepTheirValuesThroughTheStore()
  {
    // The pages' settings of each kind, added as the pages add them.
    Func<Options> create = () =>
    {
      var options = new Options();
      options.AddProperty<bool>("ShowPGODialog", true, "General", "Show", "Shows the dialog");
      options.AddProperty<Color>("cc_pcolor", Color.LightGoldenrodYellow, "Code coverage", "Partially covered", "Colour");
      options.AddProperty<string>("cc_mname", null, "Code coverage", "Owner", "Owner name");
      options.AddProperty<OPTREPLOC>("ShowLocation", OPTREPLOC.Caller, "Notes", "Show notes for", "Where", null, typeof(EnumDescriptionTypeConverter));
      return options;
    };
    var saved = create();
    saved["ShowPGODialog"] = false;
    saved["cc_pcolor"] = Color.Pink;
    saved["cc_mname"] = "Owner";
    saved["ShowLocation"] = OPTREPLOC.Callee;
    Assert.Null(saved["NoSuchSetting"]);

    // The store keeps each value as the string of the property's converter; the drop-down shows and
    // parses the localized text of OPTREPLOC.
    using (var key = Registry.CurrentUser.CreateSubKey(@"Software\IntelToolsTests\" + Guid.NewGuid().ToString("N")))
    {
      foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(saved))
        key.SetValue(property.Name, property.Converter.ConvertToInvariantString(property.GetValue(saved)));
      Assert.Equal("Callsite", key.GetValue("ShowLocation"));

      var loaded = create();
      foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(loaded))
        property.SetValue(loaded, property.Converter.ConvertFromInvariantString((string)key.GetValue(property.Name)));
      foreach (var name in new[] { "ShowPGODialog", "cc_pcolor", "cc_mname", "ShowLocation" })
        Assert.Equal(saved[name], loaded[name]);
      Assert.True(TypeDescriptor.GetProperties(loaded)["ShowLocation"].ShouldSerializeValue(loaded));
    }
  }

  [Fact]
  public void OptReportPageRaisesValueChangedAfterApply()
  {
    // The page is made without its constructor, which needs the VS shell; with no settings manager
    // the base apply stores nothing, then the page tells its listeners.
    var page = (OptReportPage)FormatterServices.GetUninitializedObject(typeof(OptReportPage));
    GC.SuppressFinalize(page);
    typeof(DialogPage).GetField("settingsManager2Lazy", BindingFlags.Instance | BindingFlags.NonPublic)
      .SetValue(page, new AsyncLazy<ISettingsManager2>(() => Task.FromResult<ISettingsManager2>(null)));
    var args = Activator.CreateInstance(typeof(DialogPage).GetNestedType("PageApplyEventArgs", BindingFlags.NonPublic), true);
    var behavior = args.GetType().GetProperty("ApplyBehavior");
    behavior.SetValue(args, Enum.Parse(behavior.PropertyType, "Apply"));
    object sender = null;
    EventHandler handler = (s, e) => sender = s;
    OptReportPage.ValueChanged += handler;
    try
    {
      typeof(OptReportPage).GetMethod("OnApply", BindingFlags.Instance | BindingFlags.NonPublic)
        .Invoke(page, new[] { args });
    }
    finally
    {
      OptReportPage.ValueChanged -= handler;
    }
    Assert.Same(page, sender);
  }
}

using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Intel.CommonTools;
using Xunit;

// The command table (VSPackage.vsct, compiled by the VSSDK tools on Windows) against the IDs and
// GUIDs the package answers in Exec and QueryStatus.
public class CommandTableTests
{
  static readonly XNamespace Vsct = "http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable";
  static readonly XDocument Table = XDocument.Load(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(CommandTableTests).Assembly.Location), "VSPackage.vsct"));
  static readonly Assembly Package = typeof(CustomHelpProvider).Assembly;

  static XElement Symbol(string guid) => Table.Descendants(Vsct + "GuidSymbol").Single(s => (string)s.Attribute("name") == guid);

  [Fact]
  public void ButtonsAndMenusCarryTheIdsAndCommandSetOfThePackage()
  {
    var ids = Symbol("guidIntelCommonPkgCmdSet").Elements(Vsct + "IDSymbol")
      .ToDictionary(s => (string)s.Attribute("name"), s => Convert.ToUInt32((string)s.Attribute("value"), 16));
    var commands = Table.Descendants(Vsct + "Button").Concat(Table.Descendants(Vsct + "Menu"))
      .Select(c => (string)c.Attribute("id")).ToList();
    var pkgCmdIds = Package.GetType("Intel.CommonTools.PkgCmdIDList").GetFields(BindingFlags.Public | BindingFlags.Static)
      .ToDictionary(f => f.Name, f => (uint)f.GetValue(null));

    Assert.Equal(pkgCmdIds.Keys.OrderBy(n => n), commands.OrderBy(n => n));
    foreach (var id in pkgCmdIds)
      Assert.Equal(id.Value, ids[id.Key]);

    var cmdSet = (Guid)Package.GetType("Intel.CommonTools.GuidList").GetField("guidIntelCommonPkgCmdSet").GetValue(null);
    Assert.Equal(cmdSet, new Guid((string)Symbol("guidIntelCommonPkgCmdSet").Attribute("value")));
    Assert.Equal(typeof(IntelCommonPkg).GUID, new Guid((string)Symbol((string)Table.Root.Element(Vsct + "Commands").Attribute("package")).Attribute("value")));

    // Every command that Exec and QueryStatus answer is a button or menu of the table.
    var answered = typeof(IntelCommonPkg).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
      .Where(f => f.IsLiteral && f.Name.StartsWith("cmdid")).Select(f => (uint)f.GetValue(null)).ToList();
    Assert.Equal(11, answered.Count);
    Assert.Empty(answered.Except(commands.Select(c => ids[c])));

    // Exec reads "silent [phase]" for these three: the shell passes Command Window arguments only to
    // commands that allow them.
    var withParams = Table.Descendants(Vsct + "Button").Where(b => b.Elements(Vsct + "CommandFlag").Any(f => f.Value == "AllowParams"))
      .Select(b => (string)b.Attribute("id"));
    Assert.Equal(new[] { "cmdidCodeCoverage", "cmdidHWPGO", "cmdidPGO" }, withParams.OrderBy(n => n, StringComparer.Ordinal));
  }
}

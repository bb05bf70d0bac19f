/*
 * Cross-checks the menu registration code against the command table file and the package's
 * embedded resources. A recorder plays the menu command service, and OneApiMenu.Register fills it.
 * Menus.vsct is then read and each guid/id attribute pair is resolved through the table's
 * GuidSymbol entries into a CommandID. The recorded commands must equal the table's buttons in
 * order, and every button's parent must be a declared group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Resources.Extensions;
using System.Xml.Linq;
using OneApi.Views.Menu;
using Xunit;

namespace OneApi.Tests
{
    /// <summary>
    /// The package as Visual Studio joins it: its command table and resources.
    /// </summary>
    public class PackageTests
    {
        [Fact]
        public void TheCommandTableHasAButtonInAMenuGroupForEachCommandTheMenuRegistersAndTheResourcesThePackageNames()
        {
            var commands = new CommandRecorder();
            // Only the command service is needed to register commands, so the other two arguments
            // are passed as null.
            OneApiMenu.Register(commands, null, null);

            XNamespace vsct = "http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable";
            var directory = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(directory, "OneApi/src/Menus.vsct"))) directory = Path.GetDirectoryName(directory);
            var table = XDocument.Load(Path.Combine(directory, "OneApi/src/Menus.vsct"));
            // Symbols are keyed by name; a duplicate name makes ToDictionary throw.
            var symbols = table.Descendants(vsct + "GuidSymbol").ToDictionary(symbol => (string)symbol.Attribute("name"));
            // The guid attribute names a GuidSymbol whose value is the GUID, and the id attribute
            // names one IDSymbol under it whose value is parsed in base 16, e.g. "0x0100" gives
            // 256. Single throws if the id is absent or repeated.
            CommandID Symbol(XElement element) => new CommandID(new Guid((string)symbols[(string)element.Attribute("guid")].Attribute("value")),
                Convert.ToInt32((string)symbols[(string)element.Attribute("guid")].Elements(vsct + "IDSymbol")
                    .Single(id => (string)id.Attribute("name") == (string)element.Attribute("id")).Attribute("value"), 16));
            var groups = table.Descendants(vsct + "Group").Select(Symbol).ToList();
            var buttons = table.Descendants(vsct + "Button").ToList();

            // The Commands element's package attribute names a symbol that must hold the same GUID
            // as the package class's constant.
            Assert.Equal(new Guid(OneApiPackage.PackageGuidString),
                new Guid((string)symbols[(string)table.Root.Element(vsct + "Commands").Attribute("package")].Attribute("value")));
            // Order matters here: the i-th AddCommand call must match the i-th Button in the file,
            // and the counts must be equal.
            Assert.Equal(commands.Added.Select(command => command.CommandID), buttons.Select(Symbol));
            // Each button's Parent element is resolved the same way and must be one of the Group
            // symbols.
            Assert.All(buttons, button => Assert.Contains(Symbol(button.Element(vsct + "Parent")), groups));

            // InstalledProductRegistration("#110", "#112", IconResourceID = 400)
            using (var resources = new DeserializingResourceReader(typeof(OneApiMenu).Assembly.GetManifestResourceStream("VSPackage.resources")))
            {
                // Only the keys are compared, sorted so that reader order does not matter; the
                // resource set must hold exactly these three keys.
                Assert.Equal(new[] { "110", "112", "400" }, resources.Cast<System.Collections.DictionaryEntry>().Select(entry => (string)entry.Key).OrderBy(key => key));
            }
        }

        /// <summary>
        /// Stands in for the host's menu command service: records the commands added.
        /// </summary>
        private class CommandRecorder : IMenuCommandService
        {
            /// <summary>
            /// Holds the commands in the order the menu added them.
            /// </summary>
            public List<MenuCommand> Added { get; } = new List<MenuCommand>();
            public DesignerVerbCollection Verbs => null;
            public void AddCommand(MenuCommand command) => Added.Add(command);
            /// <summary>
            /// Every other member throws, so a registration that tried to find, remove or invoke a
            /// command fails the test.
            /// </summary>
            public void AddVerb(DesignerVerb verb) => throw new NotSupportedException();
            public MenuCommand FindCommand(CommandID commandID) => throw new NotSupportedException();
            public bool GlobalInvoke(CommandID commandID) => throw new NotSupportedException();
            public void RemoveCommand(MenuCommand command) => throw new NotSupportedException();
            public void RemoveVerb(DesignerVerb verb) => throw new NotSupportedException();
            public void ShowContextMenu(CommandID menuID, int x, int y) => throw new NotSupportedException();
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Vsix.Tests
{
    /// <summary>
    /// The extension as Visual Studio finds it, read from the tree: each package class is registered by the pkgdef of
    /// its project, each MEF export is in a MEF component, and each command table belongs to its package.
    /// A source file's project is the one whose Compile items cover it, else (a part not built yet) the VSIX
    /// project's reference in the file's folder.
    /// </summary>
    public class ManifestTests
    {
        private static readonly XNamespace Vsx = "http://schemas.microsoft.com/developer/vsx-schema/2011";
        private static readonly XNamespace Design = "http://schemas.microsoft.com/developer/vsx-schema-design/2011";
        private static readonly XNamespace CommandTable = "http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable";
        private static readonly Regex PackageRegistration = new Regex(@"\[\s*(?:[\w.]+\.)?PackageRegistration(?:Attribute)?\s*\(");
        private static readonly Regex Export = new Regex(@"\[\s*(?:[\w.]+\.)?Export\s*[(\]]");

        private static readonly string Root = FindRoot();
        private static readonly string[] Sources = Files("*.cs").ToArray();

        /// <summary>The projects the VSIX project references (full paths).</summary>
        private static readonly string[] References = XDocument.Load(Path.Combine(Root, "Vsix", "IntelTools.Vsix.csproj")).Descendants("ProjectReference")
            .Select(r => Full(Path.Combine(Root, "Vsix"), (string)r.Attribute("Include"))).ToArray();

        /// <summary>The parts' Compile and VSCTCompile items: each one's project and the path its files start with.</summary>
        private static readonly (string Project, string Prefix)[] Items = Files("*.csproj")
            .SelectMany(p => XDocument.Load(p).Descendants().Where(e => e.Name == "Compile" || e.Name == "VSCTCompile").Select(c => (Project: p, Prefix: Full(Path.GetDirectoryName(p), Stem((string)c.Attribute("Include"))))))
            .ToArray();

        [Fact]
        public void ManifestRegistersTheProjectOfEveryPackageClass()
        {
            var packages = Packages().ToList();
            Assert.NotEmpty(packages);
            var assets = Assets("Microsoft.VisualStudio.VsPackage");
            var missing = packages.Where(p => !Packed(p.Project, assets)).Select(p => p.Name + " (" + Name(p.Project) + ")");
            Assert.Empty(missing);
        }

        [Fact]
        public void ManifestLoadsEveryAssemblyWithMefExports()
        {
            var exporting = Sources.Where(f => Export.IsMatch(Code(f))).ToList();
            Assert.NotEmpty(exporting);
            var assets = Assets("Microsoft.VisualStudio.MefComponent");
            var missing = exporting.Where(f => !Packed(Owner(f), assets)).Select(f => Relative(f));
            Assert.Empty(missing);
        }

        [Fact]
        public void EachCommandTableIsLoadedByItsPackage()
        {
            var packages = Packages().ToList();
            foreach (var vsct in Files("*.vsct"))
            {
                var table = XDocument.Load(vsct).Root;
                string symbol = (string)table.Element(CommandTable + "Commands").Attribute("package");
                string guid = (string)table.Descendants(CommandTable + "GuidSymbol").Single(g => (string)g.Attribute("name") == symbol).Attribute("value");
                string project = Owner(vsct);
                var loading = packages.Where(p => p.Project == project && p.MenuResource != null && new Guid(p.Guid) == new Guid(guid)).ToList();
                Assert.True(loading.Count == 1, Relative(vsct) + ": no package of " + Name(project) + " with a menu resource has the GUID " + guid);

                // The compiled table is the resource that the package's ProvideMenuResource names.
                var item = File.Exists(project) ? XDocument.Load(project).Descendants("VSCTCompile")
                    .SingleOrDefault(i => Full(Path.GetDirectoryName(project), (string)i.Attribute("Include")) == vsct) : null;
                if (item != null)
                {
                    Assert.Equal(loading[0].MenuResource, (string)item.Attribute("ResourceName") ?? "Menus.ctmenu");
                }
            }
        }

        [Fact]
        public void BuildTasksAndReportDatabaseArePackedWithWhatTheyLoad()
        {
            // Each file the VSIX project packs: (install root, sub path, file name, path given).
            var vsix = XDocument.Load(Path.Combine(Root, "Vsix", "IntelTools.Vsix.csproj")).Descendants().ToList();
            var packed = vsix.Where(e => (string)e.Attribute("IncludeInVSIX") == "true")
                .SelectMany(e => ((string)e.Attribute("Include")).Split(';').Select(f => (Root: (string)e.Attribute("InstallRoot"), Sub: (string)e.Attribute("VSIXSubPath"), File: Path.GetFileName(f), Include: f)))
                .Concat(vsix.Where(e => e.Name == "ProjectReference" && e.Attribute("IncludeOutputGroupsInVSIX") != null)
                    .Select(e => (Root: (string)e.Attribute("InstallRoot"), Sub: (string)e.Attribute("VSIXSubPath"), File: Assembly(Full(Path.Combine(Root, "Vsix"), (string)e.Attribute("Include"))) + ".dll", Include: (string)e.Attribute("Include"))))
                .ToList();

            // The task assembly, in MSBuild\Intel, loads the parts it references from its own folder; the stand-ins are Visual Studio's.
            var tasks = packed.Single(p => p.File == "Intel.Build.ICXTasks.dll");
            Assert.Equal(("MSBuild", "Intel"), (tasks.Root, tasks.Sub));
            string project = Full(Path.Combine(Root, "Vsix"), tasks.Include);
            var loaded = XDocument.Load(project).Descendants("ProjectReference").Select(r => Full(Path.GetDirectoryName(project), (string)r.Attribute("Include"))).ToList();
            Assert.All(loaded.Where(r => !Relative(r).StartsWith("stubs/")), r => Assert.Contains(("MSBuild", "Intel", Assembly(r) + ".dll"), packed.Select(p => (p.Root, p.Sub, p.File))));
            Assert.All(loaded.Where(r => Relative(r).StartsWith("stubs/")), r => Assert.DoesNotContain(packed, p => p.File == Assembly(r) + ".dll"));

            // System.Data.SQLite, beside the report database in the extension's folder, loads the native library from there.
            var native = packed.Single(p => p.File == "e_sqlite3.dll");
            Assert.Equal((null, @"runtimes\win-x64\native"), (native.Root, native.Sub));
            Assert.EndsWith("/runtimes/win-x64/native/e_sqlite3.dll", native.Include);
        }

        /// <summary>The assembly name a project builds.</summary>
        private static string Assembly(string project) =>
            (string)XDocument.Load(project).Descendants("AssemblyName").FirstOrDefault() ?? Path.GetFileNameWithoutExtension(project);

        private static bool Packed(string project, ISet<string> assets)
        {
            return project != null && References.Contains(project) && assets.Contains(Name(project));
        }

        /// <summary>The projects that the manifest's assets of one type come from.</summary>
        private static ISet<string> Assets(string type)
        {
            var manifest = XDocument.Load(Path.Combine(Root, "Vsix", "source.extension.vsixmanifest"));
            return new HashSet<string>(manifest.Descendants(Vsx + "Asset")
                .Where(a => (string)a.Attribute("Type") == type)
                .Select(a => (string)a.Attribute(Design + "ProjectName")));
        }

        /// <summary>Each class with PackageRegistration: its name, project, Guid and menu resource.</summary>
        private static IEnumerable<(string Name, string Project, string Guid, string MenuResource)> Packages()
        {
            foreach (var file in Sources)
            {
                string code = Code(file);
                foreach (Match m in PackageRegistration.Matches(code))
                {
                    // The attribute block: the attribute (and #pragma) lines above the class that PackageRegistration marks.
                    var cls = new Regex(@"\bclass\s+(\w+)").Match(code, m.Index);
                    var lines = code.Substring(0, cls.Index).Split('\n').Reverse().Skip(1).Select(l => l.Trim())
                        .TakeWhile(l => l.Length == 0 || l[0] == '[' || l[0] == '#');
                    string block = string.Join("\n", lines);
                    var guid = Regex.Match(block, @"\bGuid\s*\(\s*(?:""(?<value>[^""]+)""|(?<name>[\w.]+))\s*\)");
                    var menu = Regex.Match(block, @"ProvideMenuResource(?:Attribute)?\s*\(\s*""([^""]+)""");
                    string value = guid.Groups["value"].Success ? guid.Groups["value"].Value : Constant(file, guid.Groups["name"].Value.Split('.').Last());
                    yield return (cls.Groups[1].Value, Owner(file), value, menu.Success ? menu.Groups[1].Value : null);
                }
            }
        }

        /// <summary>A string constant: the one in the same file, else the first in the tree.</summary>
        private static string Constant(string file, string name)
        {
            var pattern = new Regex(@"const\s+string\s+" + name + @"\s*=\s*""([^""]+)""");
            return new[] { file }.Concat(Sources).Select(f => pattern.Match(Code(f))).First(m => m.Success).Groups[1].Value;
        }

        /// <summary>The project that builds a file or compiles a command table (full path of its .csproj, which may not exist yet).</summary>
        private static string Owner(string file)
        {
            var covering = Items.Where(c => c.Prefix != null && file.StartsWith(c.Prefix, StringComparison.Ordinal))
                .OrderByDescending(c => c.Prefix.Length).Select(c => c.Project).FirstOrDefault();
            if (covering != null)
            {
                return covering;
            }

            string folder = Path.Combine(Root, Relative(file).Split('/')[0]) + "/";
            return References.FirstOrDefault(p => p.StartsWith(folder, StringComparison.Ordinal));
        }

        /// <summary>The part of a Compile item's path before its first wildcard.</summary>
        private static string Stem(string include)
        {
            if (include == null)
            {
                return null;
            }

            int wildcard = include.IndexOf('*');
            return wildcard < 0 ? include : include.Substring(0, wildcard);
        }

        private static IEnumerable<string> Files(string pattern) =>
            Directory.EnumerateFiles(Root, pattern, SearchOption.AllDirectories).Where(Ours).OrderBy(f => f, StringComparer.Ordinal);

        /// <summary>The parts' own files: not tests, stand-ins, the VSIX project or build output.</summary>
        private static bool Ours(string path)
        {
            string[] parts = Relative(path).Split('/');
            return !new[] { "tests", "stubs", "Vsix", ".git" }.Contains(parts[0]) && !parts.Contains("bin") && !parts.Contains("obj");
        }

        /// <summary>A source without its whole-line comments.</summary>
        private static string Code(string file) => Regex.Replace(File.ReadAllText(file), @"^\s*//.*$", string.Empty, RegexOptions.Multiline);

        private static string Full(string dir, string path) => path == null ? null : Path.GetFullPath(Path.Combine(dir, path.Replace('\\', '/')));

        private static string Relative(string path) => path.Substring(Root.Length + 1);

        private static string Name(string project) => project == null ? "no project" : Path.GetFileNameWithoutExtension(project);

        private static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "IntelTools.sln")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }

            return Path.GetFullPath(dir).TrimEnd('/');
        }
    }
}

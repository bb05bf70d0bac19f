/*
 * Checks the SYCL compile and link targets end to end through MSBuildProject: each test writes
 * files into a temporary project, builds one target with item and property markup, then checks the
 * exit code, the tool command lines that ToolRuns pulls from the log, and the files the build
 * leaves behind. The tool path points at the stubs tools folder, whose output, echoed into the log
 * and written to disk, is what the assertions read.
 */
using System.IO;
using Xunit;

namespace Intel.Build.ICXTasks.Tests
{
    public class SYCLTests
    {
        /// <summary>
        /// Spliced into the project's PropertyGroup by Build to pick a compiler the tasks accept.
        /// </summary>
        private const string DPCPP2025 = "<DPCPPCompiler>DPCPP2025</DPCPPCompiler>";

        [Fact]
        public void CommandLineFollowsSwitchOrderWithBackslashesDoubledForTheTool()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("a.cpp", "int a;\n");
                var (exitCode, log) = project.Build(
                    "<ClCompile Include=\"a.cpp\"><SYCLWarningLevel>Level3</SYCLWarningLevel>"
                    + "<SpecifySyclTargets>GPUTarget</SpecifySyclTargets><PreprocessorDefinitions>A;B</PreprocessorDefinitions><LanguageStandard>stdcpp17</LanguageStandard>"
                    + "<SYCLShowVerboseInformation>true</SYCLShowVerboseInformation><AdditionalOptions>/clr:nostdlib /Iinc\\sub</AdditionalOptions></ClCompile>", DPCPP2025, "ClCompile");

                Assert.Equal(0, exitCode);
                // ToolRuns keeps the text after "/tools/", so the line starts at the tool name.
                // The switches come in a fixed order, with AdditionalOptions after /Fo and the
                // source last, and /clr:nostdlib from AdditionalOptions does not appear in the
                // expected line.
                Assert.Equal(new[] { "icx-cl.exe /fsycl /c /v /W3 /fsycl-targets=spir64_gen /D A /D B /std:c++17 /Foobj/ /Iinc\\sub a.cpp" }, MSBuildProject.ToolRuns(log));
                // The tool's own echo shows inc\\sub, which proves the backslash reached it
                // doubled.
                Assert.Contains("icx-cl: /fsycl /c /v /W3 /fsycl-targets=spir64_gen /D A /D B /std:c++17 /Foobj/ /Iinc\\\\sub a.cpp", log);
                Assert.True(File.Exists(project.Path("obj/a.obj")));
            }
        }

        [Fact]
        public void CompilerOtherThanDPCPP2024To2026IsRefused()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("a.cpp", "int a;\n");
                // DPCPP2023 lies outside the accepted compilers, so the build must fail before any
                // object is written.
                var (exitCode, log) = project.Build("<ClCompile Include=\"a.cpp\" />", "<DPCPPCompiler>DPCPP2023</DPCPPCompiler>", "ClCompile");

                Assert.NotEqual(0, exitCode);
                Assert.Contains("error : The selected platform toolset is not supported by the SYCL build tasks", log);
                Assert.False(File.Exists(project.Path("obj/a.obj")));
            }
        }

        [Fact]
        public void LinkWritesEachLibraryDirectoryAndDependencyAsItsOwnSwitchAfterLink()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("a.obj", "object\n");
                Directory.CreateDirectory(project.Path("lib"));
                Directory.CreateDirectory(project.Path("lib2"));
                project.Write("lib/dep.lib", "library\n");
                project.Write("lib2/other.lib", "library\n");
                var (exitCode, log) = project.Build("<Link Include=\"a.obj\"><AdditionalLibraryDirectories>lib;lib2</AdditionalLibraryDirectories>"
                    + "<AdditionalDependencies>dep.lib;other.lib</AdditionalDependencies></Link>", DPCPP2025, "Link");

                Assert.Equal(0, exitCode);
                // Each library directory becomes its own /LIBPATH switch and each dependency its
                // own argument, all after /link.
                Assert.Equal(new[] { "icx-cl.exe /fsycl /Febin/test.exe a.obj /link /LIBPATH:lib /LIBPATH:lib2 dep.lib other.lib" }, MSBuildProject.ToolRuns(log));
                Assert.True(File.Exists(project.Path("bin/test.exe")));
            }
        }

        [Fact]
        public void OnlyOutOfDateSourcesAreCompiledAndLinkInputsToIgnoreDoNotRelink()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("main.cpp", "int main() { return 0; }\n");
                project.Write("util.cpp", "int util;\n");
                Directory.CreateDirectory(project.Path("lib"));
                project.Write("lib/dep.lib", "library\n");
                string items = "<ClCompile Include=\"main.cpp;util.cpp\" /><Link Include=\"obj/util.obj\"><AdditionalLibraryDirectories>lib</AdditionalLibraryDirectories>"
                    + "<AdditionalDependencies>dep.lib</AdditionalDependencies></Link>";

                // The first build runs the tool twice. An immediate second build finds nothing out
                // of date and runs nothing.
                Assert.Equal(2, MSBuildProject.ToolRuns(project.Build(items, DPCPP2025).Log).Length);
                Assert.Empty(MSBuildProject.ToolRuns(project.Build(items, DPCPP2025).Log));

                // Setting util.cpp five seconds into the future makes it newer than obj/util.obj,
                // so only util.cpp recompiles, and the link that depends on it runs again.
                File.SetLastWriteTimeUtc(project.Path("util.cpp"), System.DateTime.UtcNow.AddSeconds(5));
                Assert.Equal(new[] { "icx-cl.exe /fsycl /c /Foobj/ util.cpp", "icx-cl.exe /fsycl /Febin/test.exe obj/util.obj /link /LIBPATH:lib dep.lib" },
                    MSBuildProject.ToolRuns(project.Build(items, DPCPP2025).Log));

                // Calls SYCLLink directly so TrackedInputFilesToIgnore can name lib/dep.lib.
                project.Write("ignore.targets", "<Project><Target Name=\"IgnoredLink\"><SYCLLink Sources=\"obj/util.obj\" AdditionalLibraryDirectories=\"lib\" AdditionalDependencies=\"dep.lib\""
                    + " TrackedInputFilesToIgnore=\"lib/dep.lib\" OutputFile=\"bin/ignored.exe\" Compiler=\"DPCPP2025\" TrackerLogDirectory=\"obj/ignored.tlog/\""
                    + " TrackFileAccess=\"true\" MinimalRebuildFromTracking=\"true\" ToolPath=\"$(ICXToolPath)\" /></Target></Project>");
                // Closes the PropertyGroup that Build opens, adds the import, and reopens a
                // PropertyGroup so the markup stays well formed.
                string ignoring = DPCPP2025 + "</PropertyGroup><Import Project=\"ignore.targets\" /><PropertyGroup>";
                Assert.Single(MSBuildProject.ToolRuns(project.Build("", ignoring, "IgnoredLink").Log));
                File.SetLastWriteTimeUtc(project.Path("lib/dep.lib"), System.DateTime.UtcNow.AddSeconds(10));
                // A newer dep.lib does not relink here because the tracking skips it. The Link
                // target below, which does not skip it, relinks once.
                Assert.Empty(MSBuildProject.ToolRuns(project.Build("", ignoring, "IgnoredLink").Log));
                Assert.Single(MSBuildProject.ToolRuns(project.Build(items, DPCPP2025, "Link").Log));
            }
        }
    }
}

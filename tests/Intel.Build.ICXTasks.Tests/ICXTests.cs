/*
 * Runs small C++ projects through MSBuildProject and compares the exact tool command lines that
 * ToolRuns pulls from each build log, so every switch, its order and its spelling are asserted.
 * The cases cover how item metadata and project properties become compiler and linker switches,
 * and the refusal of an unsupported toolset without an object being written. They also check which
 * tools run again after a source or a property changes, how compiler diagnostics reach the MSBuild
 * log, and where preprocessed output ends up.
 */
using System.IO;
using Xunit;

namespace Intel.Build.ICXTasks.Tests
{
    public class ICXTests
    {
        [Fact]
        public void CommandLineFollowsSwitchOrderWithDeferredSwitchesBuiltForCompilerAndPlatform()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("a.cpp", "int a;\n");
                var (exitCode, log) = project.Build(
                    "<ClCompile Include=\"a.cpp\"><AdditionalOptions>/Qextra</AdditionalOptions><EnableSyclOffload>true</EnableSyclOffload>"
                    + "<SpecifySyclTargets>GPUTarget</SpecifySyclTargets><EnableEnhancedInstructionSet>NoExtensions</EnableEnhancedInstructionSet>"
                    + "<OpenMP>GenerateParallelCode</OpenMP><PreprocessorDefinitions>A;B</PreprocessorDefinitions><WarningLevel>Level4</WarningLevel></ClCompile>",
                    "<Platform>Win32</Platform>", "ClCompile");

                Assert.Equal(0, exitCode);
                // Worked through the metadata: Level4 gives /W4, A;B gives one /D per definition,
                // NoExtensions on the Win32 platform gives /arch:IA32, GenerateParallelCode gives
                // /Qiopenmp and GPUTarget gives /fsycl-targets=spir64_gen. /fsycl and its targets
                // come after /Fo, and /Qextra from AdditionalOptions follows every switch, just
                // ahead of the source file.
                Assert.Equal(new[] { "icx-cl.exe /c /W4 /D A /D B /arch:IA32 /Qiopenmp /Foobj/ /fsycl /fsycl-targets=spir64_gen /Qextra a.cpp" }, MSBuildProject.ToolRuns(log));
            }
        }

        [Fact]
        public void ProjectsProfilingPropertiesReachTheCompilerAndLinker()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("a.cpp", "int main() { return 0; }\n");
                // As the PGO and code coverage workflows set them on the project.
                string profile = "<IclCodeCoverageOperations>Disabled</IclCodeCoverageOperations><IclProfileDirectory>prof/test.profraw</IclProfileDirectory>";
                // With no target named, the build reaches the linker too; PGOInstrument with the
                // profile directory puts /fprofile-instr-generate=prof/test.profraw on the
                // compiler and -qprofile-instr-generate on the linker.
                var log = project.Build("<ClCompile Include=\"a.cpp\" />", profile + "<IclProfileGuidedOptimization>PGOInstrument</IclProfileGuidedOptimization>").Log;
                // PGO Disabled with MaxFidelity hardware PGO gives
                // /fprofile-sample-generate=max-fidelity on the compiler only, and the linker line
                // gets no profiling switch; coverage set to Disabled adds nothing to either line.
                var hardwareLog = project.Build("<ClCompile Include=\"a.cpp\" />", profile + "<IclProfileGuidedOptimization>Disabled</IclProfileGuidedOptimization><IclHWPGOProfile>MaxFidelity</IclHWPGOProfile>").Log;

                Assert.Equal(new[] { "icx-cl.exe /c /fprofile-instr-generate=prof/test.profraw /Foobj/ a.cpp", "xilink.exe /OUT:bin/test.exe -qprofile-instr-generate obj/a.obj" }, MSBuildProject.ToolRuns(log));
                Assert.Equal(new[] { "icx-cl.exe /c /fprofile-sample-generate=max-fidelity /Foobj/ a.cpp", "xilink.exe /OUT:bin/test.exe obj/a.obj" }, MSBuildProject.ToolRuns(hardwareLog));
            }
        }

        [Fact]
        public void UnsupportedToolsetIsRefusedWithItsMessage()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("a.cpp", "int a;\n");
                var (exitCode, log) = project.Build("<ClCompile Include=\"a.cpp\" />", "<ICXCompiler>COMPPRO2022</ICXCompiler>", "ClCompile");

                Assert.NotEqual(0, exitCode);
                Assert.Contains("error : The selected platform toolset is not supported", log);
                // The missing obj/a.obj shows that the refusal stops the build without an object
                // being written.
                Assert.False(File.Exists(project.Path("obj/a.obj")));
            }
        }

        [Fact]
        public void OnlyOutOfDateSourcesAreCompiledAndLinked()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("main.cpp", "int main() { return 0; }\n");
                project.Write("util.cpp", "int util;\n");
                // PreprocessorDefinitions takes $(Defines), so the last build can change the
                // compiler switches through a property alone, without touching any source.
                string items = "<ClCompile Include=\"main.cpp;util.cpp\"><PreprocessorDefinitions>$(Defines)</PreprocessorDefinitions></ClCompile>"
                    + "<Lib Include=\"obj/util.obj\"><OutputFile>bin/util.lib</OutputFile></Lib><Link Include=\"obj/main.obj;bin/util.lib\" />";

                // A clean build runs three tools: the compiler, xilib for bin/util.lib and xilink
                // for bin/test.exe; the rebuild right after it runs none, as nothing is out of
                // date.
                Assert.Equal(3, MSBuildProject.ToolRuns(project.Build(items).Log).Length);
                Assert.True(File.Exists(project.Path("bin/test.exe")));
                Assert.Empty(MSBuildProject.ToolRuns(project.Build(items).Log));

                // Moving util.cpp's write time five seconds ahead makes it newer than
                // obj/util.obj, so only util.cpp is compiled again, and the library and the
                // executable built from it are redone.
                File.SetLastWriteTimeUtc(project.Path("util.cpp"), System.DateTime.UtcNow.AddSeconds(5));
                Assert.Equal(new[] { "icx-cl.exe /c /Foobj/ util.cpp", "xilib.exe /OUT:bin/util.lib obj/util.obj", "xilink.exe /OUT:bin/test.exe obj/main.obj" },
                    MSBuildProject.ToolRuns(project.Build(items).Log));

                // With Defines set to NEW the command line changes, so both sources compile again
                // in one run with /D NEW although neither file changed; only ClCompile is built
                // here.
                Assert.Equal(new[] { "icx-cl.exe /c /D NEW /Foobj/ main.cpp util.cpp" }, MSBuildProject.ToolRuns(project.Build(items, "<Defines>NEW</Defines>", "ClCompile").Log));
            }
        }

        [Fact]
        public void CompilerDiagnosticsBecomeMSBuildWarningsAndErrorsWithFileAndLine()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("a.cpp", "int a;\n#warning check this\n");
                project.Write("b.cpp", "#error stop here\n");
                // a.cpp only warns and b.cpp stops with #error, so the build fails while the
                // warning is still counted; each diagnostic keeps its source file and line, as in
                // a.cpp(2) and b.cpp(1).
                var (exitCode, log) = project.Build("<ClCompile Include=\"a.cpp;b.cpp\" />", "", "ClCompile");

                Assert.NotEqual(0, exitCode);
                Assert.Contains("a.cpp(2): warning #1224: #warning directive: check this", log);
                Assert.Contains("b.cpp(1): error #35: #error directive: stop here", log);
                Assert.Contains("1 Warning(s)", log);

                // Replacing the #error with a declaration makes the same build succeed, with
                // a.cpp's warning still in place.
                project.Write("b.cpp", "int b;\n");
                Assert.Equal(0, project.Build("<ClCompile Include=\"a.cpp;b.cpp\" />", "", "ClCompile").ExitCode);
            }
        }

        [Fact]
        public void PreprocessToFileMovesTheFilesBesideTheObjects()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("a.cpp", "int a;\n");
                // ObjectFileName pre/ is written as /Fopre/ after /P; the compiler writes a.i, and
                // the asserts require it to end up in pre/ and not at the project root.
                var (exitCode, log) = project.Build("<ClCompile Include=\"a.cpp\"><PreprocessToFile>true</PreprocessToFile><ObjectFileName>pre/</ObjectFileName></ClCompile>", "", "ClCompile");

                Assert.Equal(0, exitCode);
                Assert.Equal(new[] { "icx-cl.exe /c /P /Fopre/ a.cpp" }, MSBuildProject.ToolRuns(log));
                Assert.True(File.Exists(project.Path("pre/a.i")));
                Assert.False(File.Exists(project.Path("a.i")));
            }
        }
    }
}

/*
 * Checks linker command lines. With LinkTool set to ICXLINK the link runs through icx-cl.exe: the
 * objects and compiler-side switches such as /Qiopenmp and /fsycl come first, then one /link, then
 * the linker switches. A warnings-as-errors setting in metadata gives way to a /WX or /WX:NO that
 * AdditionalOptions already writes, for both xilib and xilink.
 */
using System.Linq;
using Xunit;

namespace Intel.Build.ICXTasks.Tests
{
    public class LinkTests
    {
        [Fact]
        public void ICXLINKWritesOneLinkBeforeTheLinkerSwitches()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("a.obj", "object\n");
                var (exitCode, log) = project.Build("<Link Include=\"a.obj\"><OpenMP>GenerateParallelCode</OpenMP><EnableSyclOffload>true</EnableSyclOffload><SubSystem>Console</SubSystem></Link>", "<LinkTool>ICXLINK</LinkTool>");
                var (withOptionsExitCode, withOptionsLog) = project.Build("<Link Include=\"a.obj\"><AdditionalOptions>/DEBUG /link /OPT:REF</AdditionalOptions></Link>", "<LinkTool>ICXLINK</LinkTool>");

                Assert.Equal(0, exitCode);
                Assert.Equal(new[] { "icx-cl.exe a.obj /Qiopenmp /fsycl /link /OUT:bin/test.exe /SUBSYSTEM:CONSOLE" }, MSBuildProject.ToolRuns(log));
                Assert.Equal(0, withOptionsExitCode);
                // AdditionalOptions holds its own /link, yet the line keeps a single /link, with
                // /DEBUG and /OPT:REF placed after /OUT among the linker switches.
                Assert.Equal(new[] { "icx-cl.exe a.obj /link /OUT:bin/test.exe /DEBUG /OPT:REF" }, MSBuildProject.ToolRuns(withOptionsLog));
            }
        }

        [Fact]
        public void WarningsAsErrorsGiveWayToAdditionalOptions()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("a.obj", "object\n");
                var log = project.Build("<Lib Include=\"a.obj\"><TreatLibWarningAsErrors>true</TreatLibWarningAsErrors><AdditionalOptions>/WX:NO</AdditionalOptions></Lib>"
                    + "<Link Include=\"a.obj\"><TreatLinkerWarningAsErrors>false</TreatLinkerWarningAsErrors><AdditionalOptions>/WX</AdditionalOptions></Link>").Log;

                // Each line carries only the /WX form that AdditionalOptions gives: a true
                // TreatLibWarningAsErrors adds no /WX next to /WX:NO, and a false
                // TreatLinkerWarningAsErrors adds no /WX:NO next to /WX.
                Assert.Equal(new[] { "xilib.exe /OUT:bin/test.lib a.obj /WX:NO", "xilink.exe /OUT:bin/test.exe a.obj /WX" }, MSBuildProject.ToolRuns(log));
            }
        }
    }
}

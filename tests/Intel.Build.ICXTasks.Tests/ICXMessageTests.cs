/*
 * Builds a targets file that calls ICXMessage three times and checks the log. A known code logs
 * its resource text with the semicolon-separated Arguments filled in as COMPPRO2024 and x64. An
 * unknown code gives warning ICX1101, and an unknown Type gives error ICX1100, which fails the
 * build.
 */
using Xunit;

namespace Intel.Build.ICXTasks.Tests
{
    public class ICXMessageTests
    {
        [Fact]
        public void LogsTheResourceTextOfItsCodeAndRefusesUnknownCodesAndTypes()
        {
            using (var project = new MSBuildProject())
            {
                project.Write("messages.targets", "<Project><Target Name=\"Messages\">"
                    + "<ICXMessage Code=\"ICX.Toolset\" Arguments=\"COMPPRO2024;x64\" />"
                    + "<ICXMessage Code=\"No.Such.Code\" ContinueOnError=\"true\" />"
                    + "<ICXMessage Code=\"ICX.Toolset\" Type=\"Note\" /></Target></Project>");
                // The property text closes the helper's PropertyGroup, imports messages.targets
                // and opens a new group, so the Messages target exists; ContinueOnError on the
                // second call lets the third call still run.
                var (exitCode, log) = project.Build("", "</PropertyGroup><Import Project=\"messages.targets\" /><PropertyGroup>", "Messages");

                Assert.NotEqual(0, exitCode);
                Assert.Contains("Compiling with the Intel C++ Compiler toolset COMPPRO2024 for x64.", log);
                Assert.Contains("warning ICX1101: Unknown message code \"No.Such.Code\".", log);
                Assert.Contains("error ICX1100: Unknown message type \"Note\"", log);
            }
        }
    }
}

/*
 * Checks that the OptreportsDBAssemblyResolver finds a copy of the assembly under
 * Common7/IDE/PublicAssemblies when only the tools-root variable is set. It also checks that it
 * declines other names. The variable is process-wide, so the test sets it and restores the old
 * value in finally.
 */
using System;
using System.IO;
using Intel.Misc.Utilities;
using Xunit;

namespace Intel.Misc.Utilities.Tests
{
    public class AssemblyResolverTests
    {
        [Fact]
        public void ReportDatabaseAssemblyIsResolvedByNameFromPublicAssemblies()
        {
            // Each run gets a fresh folder, so the copied dll never collides with an earlier run's
            // files.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string toolsRoot = Path.Combine(root, "MSBuild");
            // The tools root (root/MSBuild) and PublicAssemblies
            // (root/Common7/IDE/PublicAssemblies) are siblings under root, and only the tools root
            // is handed to the resolver.
            string publicAssemblies = Path.Combine(root, "Common7", "IDE", "PublicAssemblies");
            Directory.CreateDirectory(toolsRoot);
            Directory.CreateDirectory(publicAssemblies);
            string dll = Path.Combine(publicAssemblies, "Intel.Compiler.IDE.OptReports.DB.dll");
            // The test assembly is copied under the expected file name, and only its location is
            // compared afterwards.
            File.Copy(typeof(AssemblyResolverTests).Assembly.Location, dll);
            string saved = Environment.GetEnvironmentVariable("EnvVariableMSBuildToolsRoot");
            Environment.SetEnvironmentVariable("EnvVariableMSBuildToolsRoot", toolsRoot);
            try
            {
                // The request carries a full display name with version and culture, and it must
                // still match the file by its simple name.
                var found = AssemblyResolver.OptreportsDBAssemblyResolver(null,
                    new ResolveEventArgs("Intel.Compiler.IDE.OptReports.DB, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"));
                Assert.NotNull(found);
                // GetFullPath on both sides normalizes separators before comparing.
                Assert.Equal(Path.GetFullPath(dll), Path.GetFullPath(found.Location));

                // Another assembly's name, and the resources assembly whose file is missing, give null.
                Assert.Null(AssemblyResolver.OptreportsDBAssemblyResolver(null, new ResolveEventArgs("Intel.Misc.Utilities, Version=1.0.0.0")));
                // No file for this culture-specific resources name exists under the folder, so
                // null is the expected answer.
                Assert.Null(AssemblyResolver.OptreportsDBresourcesAssemblyResolver(null,
                    new ResolveEventArgs("Intel.Compiler.IDE.OptReports.DB.resources, Version=1.0.0.0, Culture=ja")));
            }
            finally
            {
                // Restores the previous value even when an assertion fails; a null value removes
                // the variable.
                Environment.SetEnvironmentVariable("EnvVariableMSBuildToolsRoot", saved);
            }
        }
    }
}

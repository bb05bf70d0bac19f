using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Intel.Build.ICXTasks.Tests
{
    /// <summary>A project in a temporary folder that imports the tasks' .targets file, built by `dotnet msbuild`.</summary>
    internal sealed class MSBuildProject : IDisposable
    {
        public MSBuildProject()
        {
            Directory = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "icxtasks-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);
        }

        public string Directory { get; }

        public string Path(string name) => System.IO.Path.Combine(Directory, name);

        public void Write(string name, string text) => File.WriteAllText(Path(name), text);

        /// <summary>Writes the project with the given items and properties and builds the target; returns the exit code and the log.</summary>
        public (int ExitCode, string Log) Build(string items, string properties = "", string target = "Build")
        {
            string tasks = AppDomain.CurrentDomain.BaseDirectory;
            string tools = System.IO.Path.Combine(FindUp(tasks, "stubs"), "tools") + "/";
            Write("test.proj", "<Project><PropertyGroup><ICXToolPath>" + tools + "</ICXToolPath>" + properties + "</PropertyGroup>"
                + "<ItemGroup>" + items + "</ItemGroup><Import Project=\"" + System.IO.Path.Combine(tasks, "Intel.Build.ICXTasks.targets") + "\" /></Project>");
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "msbuild test.proj -nologo -nodeReuse:false -v:n -t:" + target)
            {
                WorkingDirectory = Directory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // Without TEMP, as on Linux, so that the tasks' TEMP filters meet an unset variable.
            foreach (string name in start.EnvironmentVariables.Keys.Cast<string>().Where(name => name.StartsWith("MSBUILD", StringComparison.OrdinalIgnoreCase) || name == "TEMP").ToList())
            {
                start.EnvironmentVariables.Remove(name);
            }
            using (Process process = Process.Start(start))
            {
                string log = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, log);
            }
        }

        /// <summary>The tool command lines that the build ran, one per tool run.</summary>
        public static string[] ToolRuns(string log) => log.Split('\n').Select(line => line.Trim())
            .Where(line => line.Contains("/stubs/tools/")).Select(line => line.Substring(line.IndexOf("/tools/") + 7)).ToArray();

        private static string FindUp(string directory, string name)
        {
            while (!System.IO.Directory.Exists(System.IO.Path.Combine(directory, name)))
            {
                directory = System.IO.Path.GetDirectoryName(directory.TrimEnd('/'));
            }
            return System.IO.Path.Combine(directory, name);
        }

        public void Dispose() => System.IO.Directory.Delete(Directory, true);
    }
}

/*
 * Wraps file system, process and environment operations on Windows, and prepares the process
 * environment for oneAPI tools. SetOneApiEnvironment first fills WindowsSDKVersion from the
 * registry when it is unset. It then runs setvars.bat through cmd.exe with a configuration file
 * built from SETVARS_CONFIG, and copies the resulting variables into the current process.
 * Environment lookups fall back from process to user to machine scope. GetUniqueDirectoryPath
 * picks a free numbered directory name.
 */
using Microsoft.Win32;
using OneApi.Core.Constants;
using OneApi.Core.Contracts;
using OneApi.Core.Contracts.MessageQueue;
using OneApi.Core.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace OneApi.Gateways
{
    public class WindowsOS : IOperatingSystem
    {
        IOneApiLogger Logger { get; set; }

        /// <summary>
        /// True only when SETVARS_COMPLETED equals "1". When the variable is unset, Equals is
        /// called on null, and the catch turns that into false.
        /// </summary>
        public static bool EnvironmentInitialized
        {
            get
            {
                try
                {
                    return GetEnvironmentVariable("SETVARS_COMPLETED").Equals("1");
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        public void DeleteDirectory(string path)
        {
            // Deletes recursively, including all files and subdirectories.
            new DirectoryInfo(path).Delete(true);
        }

        public void DeleteFile(string path)
        {
            File.Delete(path);
        }

        public void MoveFile(string srcFileName, string destFileName) 
        {
            File.Move(srcFileName, destFileName);
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public void OpenWebPage(Uri address)
        {
            // Starting a process with the URI string lets the shell open it with the default
            // handler.
            Process.Start(address.AbsoluteUri);
        }

        public void WriteFile(Stream sample, string directory, string filename)
        {
            // Creates any missing directories first so that File.Create does not fail on the path.
            // An existing file is overwritten, and copying starts at the stream's current
            // position.
            Directory.CreateDirectory(directory);
            // FileOptions.Encrypted asks for NTFS encryption of the file; on file systems that do
            // not support it the file is written plainly.
            Stream destination;
            try
            {
                destination = File.Create(directory + @"\" + filename , 1024, FileOptions.Encrypted);
            }
            catch (IOException)
            {
                destination = File.Create(directory + @"\" + filename , 1024);
            }
            using (destination)
            {
                sample.CopyTo(destination);
            }
        }

        #region services

        /// <summary>
        /// Exceptions from either step are swallowed, so the End entry is logged whatever happens.
        /// The SDK variable is set first, and the cmd.exe process started by RunSetvars inherits
        /// it.
        /// </summary>
        public static void SetOneApiEnvironment(IOneApiLogger logger )
        {
            logger.Info("SetOneApiEnvironment...Begin");
            try
            {
                SetWindowsSdkEnvironmentVariable(logger);
                RunSetvars(logger);
            }
            catch (Exception)
            {
            }
            finally
            {
                logger.Info("SetOneApiEnvironment...End");
            }
        }

        /// <summary>
        /// Checks ONEAPI_ROOT at any scope first, then the intel\oneapi folder under Program Files
        /// (x86). Returns null when neither directory exists.
        /// </summary>
        public static DirectoryInfo GetRootInstallLocation()
        {
            var rootPath = GetEnvironmentVariable("ONEAPI_ROOT");
            if (Directory.Exists(rootPath))
            {
                return new DirectoryInfo(rootPath);
            }

            rootPath = Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles(x86)"), "intel", "oneapi");
            if (Directory.Exists(rootPath))
            {
                return new DirectoryInfo(rootPath);
            }

            return null;
        }

        /// <summary>
        /// Returns the first value found in process, then user, then machine scope, or null when
        /// the key is set in none of them.
        /// </summary>
        public static string GetEnvironmentVariable(string key)
        {
            var variable = Environment.GetEnvironmentVariable(key, EnvironmentVariableTarget.Process);
            if (variable == null)
            {
                variable = Environment.GetEnvironmentVariable(key, EnvironmentVariableTarget.User);
                if (variable == null)
                {
                    variable = Environment.GetEnvironmentVariable(key, EnvironmentVariableTarget.Machine);
                }
            }
            return variable;
        }

        public static bool IsOnPath(string executable) 
        {
            // WHERE exits with 0 when it finds a match, and the call blocks until WHERE finishes.
            var process = Process.Start(new ProcessStartInfo { FileName = "WHERE", Arguments = executable, UseShellExecute = false, CreateNoWindow = true });
            process.WaitForExit();
            return process.ExitCode == 0;
        }
        #endregion

        #region helpers
        /// <summary>
        /// Returns the directory name, followed by the lowest free number
        /// if directories sharing that name already exist.
        /// </summary>
        /// <param name="path">the directory path</param>
        /// <param name="directoryName">the new directory name</param>
        public static string GetUniqueDirectoryPath(string path, string directoryName) 
        {
            // Returns directoryName unchanged when the parent directory does not exist.
            if (!Directory.Exists(path))
            {
                return directoryName;
            }

            var directoryPath = new DirectoryInfo(Path.Combine(path, directoryName));
            // Collects the sibling directories whose names start with the requested name,
            // including a directory with exactly that name.
            var directoriesSharingADirectoryName = directoryPath.Parent.GetDirectories().Where(d => d.Name.StartsWith(directoryPath.Name)).ToList();
            if (directoriesSharingADirectoryName.Count() == 0)
            {
                return directoryPath.Name;
            }

            var suffixes = new List<int>();
            directoriesSharingADirectoryName.ForEach(x => {
                // The suffix is the name with the requested name removed. Names that leave no
                // integer, such as the exact name or a text suffix, are ignored.
                if (int.TryParse(x.Name.Replace(directoryPath.Name, string.Empty), out var suffix))
                {
                    suffixes.Add(suffix);
                } 
            });

            suffixes.Sort();
            // Walks the sorted suffixes from 1 and returns the first gap. For example, with
            // Sample, Sample1 and Sample3 present, the suffixes are 1 and 3. The 1 matches, then 3
            // differs from 2, so Sample2 is returned. With only Sample present the list is empty
            // and Sample1 results.
            var currentMax = 1;
            foreach (var name in suffixes)
            {
                if (name != currentMax)
                {
                    return directoryPath.Name + currentMax.ToString();
                }
                currentMax++;
            }
            return directoryPath.Name + currentMax.ToString();
        }

        /// <summary>
        /// Determines the SDK version. 
        /// </summary>
        /// <param name="logger"></param>
        private static void SetWindowsSdkEnvironmentVariable(IOneApiLogger logger)
        {
            // Does nothing when WindowsSDKVersion is already set at any scope. Otherwise two
            // registry sources are read in parallel, and each lambda writes only its own result
            // variable.
            var windowsSDK = "WindowsSDKVersion";
            var versionFromManifest = string.Empty;
            var versionFromRootKeys = string.Empty;
            if (!GetEnvironmentVariable(windowsSDK).IsNullOrWhiteSpace()) 
            {
                return;
            }

            Parallel.Invoke(
            // First way
            () =>
            {
                using (RegistryKey x86WindowsSDK = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Microsoft SDKs\Windows\v10.0"))
                {
                    if (x86WindowsSDK?.GetValue("InstallationFolder") == null)
                    {
                        return;
                    }
                    var windowsSpecialFolder = Directory.CreateDirectory(x86WindowsSDK.GetValue("InstallationFolder").ToString().Trim());
                    if (windowsSpecialFolder == null)
                    {
                        return;
                    }

                    var manifestFile = windowsSpecialFolder.GetFiles("SDKManifest.xml", SearchOption.TopDirectoryOnly).FirstOrDefault();
                    if (manifestFile == null)
                    {
                        return;
                    }
                    var doc = new XmlDocument();
                    doc.Load(manifestFile.FullName);
                    // The manifest's root FileList element holds the PlatformIdentity attribute.
                    // Without that element this source yields nothing.
                    if (!(doc.SelectSingleNode("FileList") is XmlElement list))
                    {
                        return;
                    }
                    var platformIdentity = list.GetAttribute("PlatformIdentity");
                    if (platformIdentity.IsNullOrWhiteSpace()) {
                        return;
                    }
                    // Only comma-separated parts that begin with a space and Version= count. For
                    // example, "UAP, Version=10.0.19041.0" gives 10.0.19041.0, and the last value
                    // in string order is taken.
                    var versions = platformIdentity.Split(',').Where(x => x.StartsWith(" Version=")).Select(x => x.Split('=')[1]).OrderBy(x => x);
                    versionFromManifest = versions.LastOrDefault() ?? string.Empty;
                }
            },
            // Second way
            () => 
            {
                // Each subkey name under Installed Roots is taken as a version, and the last one
                // in string order wins.
                using (RegistryKey installedRootsKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows Kits\Installed Roots"))
                {
                    if (installedRootsKey == null)
                    {
                        return;
                    }
                    var versions = installedRootsKey.GetSubKeyNames().Select(x => x.Trim());
                    versionFromRootKeys = versions.OrderBy(x => x).LastOrDefault() ?? string.Empty;
                }
            });

            // The manifest version wins when it is found, and the root-key version is used only as
            // a fallback.
            var sdkVersion = versionFromManifest.IsNullOrWhiteSpace() 
                ? versionFromRootKeys 
                : versionFromManifest;

            if(!sdkVersion.IsNullOrWhiteSpace())
            {
                // Set at process scope only, so it affects this process and the processes it
                // starts.
                Environment.SetEnvironmentVariable(windowsSDK, sdkVersion);
            }
        }

        private static void RunSetvars(IOneApiLogger logger)
        {
            // Skips the run when an earlier setvars run has already marked the environment
            // complete.
            if (EnvironmentInitialized)
            {
                logger.Info("Environment previously initialized...");
                return;
            }

            var userConfig = GetUserConfigArgs(logger);
            // Null means SETVARS_CONFIG is not set at any scope, and this is reported through the
            // message queue rather than the logger. An empty list still proceeds, and an empty
            // config file is passed.
            if (userConfig == null)
            {
                MessageService.Instance.EnQueue(new OneApiMessage(MessageType.Information, "SETVARS_CONFIG environment variable is not present. Skipping SETVARS run"));
                return;
            }
            else if (userConfig.Count == 0)
            {
                logger.Info("No configuration options specified.");
            }

            var rootInstallLocation = GetRootInstallLocation();
            if (rootInstallLocation == null)
            {
                logger.Info("Could not find root install location for oneAPI. Skipping SETVARS run");
                return;
            }

            var setvars = rootInstallLocation.GetFiles("setvars.bat");
            if (setvars.Length == 0)
            {
                logger.Info("Setvars.bat could not be located.");
                return;
            }

            var setvarsBatch = setvars.First();
            var vsVersion = "vs2017";
            // The Visual Studio major version picks the setvars target. Seventeen maps to vs2017,
            // Eighteen and Nineteen map to vs2019, and any other value keeps the vs2017 default.
            var enumVsVersion = (VsVersions)(SolutionService.Version.Major);
            switch (enumVsVersion)
            {
                case VsVersions.Seventeen:
                    vsVersion = "vs2017";
                    break;
                case VsVersions.Eighteen:
                case VsVersions.Nineteen:
                    vsVersion = "vs2019";
                    break;
            }
            logger.Info("Visual Studio Version: " + vsVersion);
            if (!Directory.Exists(Program.RootConfigDirectory))
            {
                logger.Info("Creating Root Config Directory: " + Program.RootConfigDirectory);
                Directory.CreateDirectory(Program.RootConfigDirectory);
            }
            var environmentPath = Path.Combine(Program.RootConfigDirectory, @"Samples\Environment\");
            if (!Directory.Exists(environmentPath))
            {
                logger.Info("Creating Samples Environment Directory: " + environmentPath);
            }
            // Called unconditionally, since CreateDirectory does nothing when the directory
            // already exists.
            Directory.CreateDirectory(environmentPath);
            //write program args to file
            var args = string.Join(Environment.NewLine, userConfig);
            var configArgPath = Path.Combine(environmentPath, "setvars-config.txt");
            // The user's configuration lines are copied into a file that the batch file reads
            // through --config, overwriting any earlier copy.
            File.WriteAllText(configArgPath, args);

            var itemArg = "--config=" + configArgPath;
            logger.Info("setvars args: " + args);


            using (var process = new Process())
            {

                // The "&set" makes cmd print every environment variable after setvars.bat
                // finishes, so the variables it set can be read from standard output.
                var arguments = $"/C \"{setvarsBatch.FullName}\" {itemArg} {vsVersion}&set";
                var psi = new ProcessStartInfo
                {
                    RedirectStandardOutput = true,
                    FileName = "cmd.exe",
                    Arguments = arguments,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                process.StartInfo = psi;

                process.Start();

                // Read the output
                var lines = process.StandardOutput.ReadToEnd().Split(Environment.NewLine.ToCharArray());
                // Splitting on CR and LF separately leaves empty entries between lines; they
                // contain no "=" and are skipped.
                foreach (var line in lines)
                {
                    // Only the first "=" separates the key and the rest is rejoined, so "A=b=c"
                    // yields key A and value b=c.
                    var items = new List<string>(line.Split(new char[] { '=' }));
                    if (items.Count > 1)
                    {
                        var key = items[0].Trim();
                        items.RemoveAt(0); //remove the key
                        var value = string.Join("=", items);
                        // Only changed variables are logged at Debug and copied into this process.
                        if (Environment.GetEnvironmentVariable(key) != value)
                        {
                            logger.Debug(line);
                            Environment.SetEnvironmentVariable(key, value);
                        }
                    }
                }
            }
        }
        #region setvars helpers
        private static bool IsConfigInvalid(string config)
        {
            var configInvalid = true;
            if(!string.IsNullOrEmpty(config)
                && config.Split(new char[] { '=' }).Length > 1)
            {
                configInvalid = false;
            }
            return configInvalid;
        }

        private static List<String> GetUserConfigArgs(IOneApiLogger logger)
        {
            var output = new List<string>();
            try
            {
                // Null when SETVARS_CONFIG is missing at every scope. An empty value, or a path to
                // a file that does not exist, yields an empty list.
                var configFile = GetEnvironmentVariable("SETVARS_CONFIG");
                if (configFile == null)
                {
                    return null;
                }
                else if (!string.IsNullOrEmpty(configFile))
                {
                    if (File.Exists(configFile))
                    {
                        logger.Info("Configuration file specified: " + configFile);
                        // Splits on CR and LF separately, so a file with CRLF line endings
                        // produces empty entries between lines, and these are written out
                        // unchanged.
                        var configArgs = File.ReadAllText(configFile).Split(Environment.NewLine.ToCharArray());
                        output.AddRange(configArgs);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, and the lines gathered so far, possibly none, are returned
                // instead of null.
                logger.Error(ex, "Retrieving user configuration arguments failed.");
            }
            return output;
        }

        #endregion
        #endregion
    }
}

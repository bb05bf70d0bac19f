/*
 * Describes how an application is launched and applies that to a process start. LaunchInfo takes
 * the expanded application, arguments and directory from the view model, resolves the directory
 * against the project directory and builds an environment dictionary. SetLaunchInfo copies these
 * into a ProcessStartInfo with no window and redirected output, which AppRunHelper needs to
 * capture output through events. The other extensions are general collection and string helpers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Collections.Specialized;

namespace Intel.CommonTools {
    using Misc.Utilities;

    public static class ExtensionMethods {
        internal static void SetLaunchInfo(this ProcessStartInfo startInfo, LaunchInfo launchInfo) {
            startInfo.FileName = launchInfo.Application;
            startInfo.Arguments = launchInfo.Arguments;
            // Shell execution must be off for output redirection and for custom environment
            // variables to take effect.
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = launchInfo.Directory;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            // The environment is cleared first, so the child process gets only what is copied from
            // EnvironmentSettings.
            launchInfo.SetEnvironment(startInfo.EnvironmentVariables);
        }
        public static void AddRange<T>(this IList<T> destination, IList<T> source) {
            if (destination == null)
                throw new ArgumentNullException("destination");
            if (source == null)
                throw new ArgumentNullException("source");

            // Items are added one at a time in source order, after both lists have been checked
            // for null.
            source.ForEach(item => destination.Add(item));
        }

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) {
            return new ObservableCollection<T>(source);
        }

        /// <summary>
        /// Returns true when either string is null or empty, so Contains("abc", "") and
        /// Contains(null, "x") are both true. Otherwise it searches with the given comparison.
        /// </summary>
        public static bool Contains(this string source, string destination, StringComparison comp) {
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(destination)) {
                return true;
            }

            return source.IndexOf(destination, comp) >= 0;
        }
    }

    internal class LaunchInfo {
        public string Application { get; private set; }
        public string Arguments { get; private set; }
        public string Directory { get; private set; }
        public string ProjectDir { get; private set; }
        public string ApplicationEnvironment { get; private set; }
        public bool MergeEnvironment { get; private set; }
        public StringDictionary EnvironmentSettings { get; private set; }
        public LaunchInfo(ProjectEx project, AppDataViewModel data) {
            Application = data.ApplicationExpanded;
            Arguments = data.ArgumentsExpanded;
            Directory = data.DirectoryExpanded;
            ApplicationEnvironment = data.Environment;
            MergeEnvironment = data.MergeEnvironment;
            string rawEnvString;
            // For C++ and Fortran projects the environment text is passed through
            // RefProject.Evaluate; a null result becomes an empty string.
            if (project.IsCppOrFortranProject) {
                rawEnvString = RefProject.Evaluate(project, ApplicationEnvironment);
            } else {
                rawEnvString = ApplicationEnvironment;
            }
            if (rawEnvString == null) rawEnvString = string.Empty;

            ProjectDir = RefProject.GetProjectDirectory(project);
            // A relative working directory is resolved against the project directory.
            Directory = Utils.GetFullPath(Directory, ProjectDir, false);
            EnvironmentSettings = Utilities.PopulateEnvironment(rawEnvString, MergeEnvironment);
        }

        /// <summary>
        /// Used for post-run applications. The project directory and environment dictionary are
        /// passed in, so the data's own environment text does not affect EnvironmentSettings.
        /// </summary>
        public LaunchInfo(string projectDir, StringDictionary environmentSettings, AppDataViewModel data) {
            Application = data.ApplicationExpanded;
            Arguments = data.ArgumentsExpanded;
            Directory = data.DirectoryExpanded;
            ApplicationEnvironment = data.Environment;
            MergeEnvironment = data.MergeEnvironment;
            ProjectDir = projectDir;
            Directory = Utils.GetFullPath(Directory, ProjectDir, false);
            EnvironmentSettings = environmentSettings;
        }

        internal void SetEnvironment(StringDictionary environment) {
            // The target is cleared before copying, so leftover entries from an earlier launch are
            // removed.
            environment.Clear();
            environment.CopyFrom(EnvironmentSettings);
        }
    }
}

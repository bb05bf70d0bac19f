// Stand-in for Microsoft.Build.CPPTasks (Visual Studio's C++ build-task library, not served):
// the tool task that keeps read, write and command tlogs and runs the tool only for out-of-date
// sources. There is no file tracker here: the tool runs directly, and the file accesses that it
// reports through the TRACKER_ACCESS_LOG file (one "R path" or "W path" a line) are written as
// the tracker would write them, rooted at RootSource, or, without composite rooting markers, at the
// source that the tool last named on an "S path" line.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

namespace Microsoft.Build.CPPTasks
{
    public abstract class TrackedVCToolTask : VCToolTask
    {
        private string accessLog;

        protected TrackedVCToolTask(ResourceManager taskResources)
            : base(taskResources)
        {
        }

        public bool TrackFileAccess { get; set; }

        public bool MinimalRebuildFromTracking { get; set; }

        public ITaskItem[] TLogReadFiles { get; set; }

        public ITaskItem[] TLogWriteFiles { get; set; }

        public ITaskItem TLogCommandFile { get; set; }

        public ITaskItem[] ExcludedInputPaths { get; set; } = new ITaskItem[0];

        /// <summary>
        /// In this stub neither this list nor TrackedOutputFilesToIgnore is ever read, and
        /// PostExecuteTool saves both tlogs without a filter. In the real task, the files these
        /// lists name are kept out of the saved read and write tlogs.
        /// </summary>
        public ITaskItem[] TrackedInputFilesToIgnore { get; set; }

        public ITaskItem[] TrackedOutputFilesToIgnore { get; set; }

        [Output]
        public bool SkippedExecution { get; set; }

        [Output]
        public ITaskItem[] SourcesCompiled { get; set; }

        public string RootSource { get; set; }

        protected CanonicalTrackedInputFiles SourceDependencies { get; set; }

        public virtual bool AttributeFileTracking => false;

        protected virtual bool MaintainCompositeRootingMarkers => false;

        protected abstract string[] ReadTLogNames { get; }

        protected abstract string[] WriteTLogNames { get; }

        protected virtual string[] DeleteTLogNames => new string[0];

        protected abstract string CommandTLogName { get; }

        protected abstract string TrackerIntermediateDirectory { get; }

        protected abstract ITaskItem[] TrackedInputFiles { get; }

        protected override bool SkipTaskExecution() => ComputeOutOfDateSources();

        protected void AssignDefaultTLogPaths()
        {
            string directory = TrackerIntermediateDirectory;
            ITaskItem[] Items(string[] names) => (names ?? new string[0]).Select(name => (ITaskItem)new TaskItem(Path.Combine(directory, name))).ToArray();
            TLogReadFiles = TLogReadFiles ?? Items(ReadTLogNames);
            TLogWriteFiles = TLogWriteFiles ?? Items(WriteTLogNames);
            TLogCommandFile = TLogCommandFile ?? new TaskItem(Path.Combine(directory, CommandTLogName));
        }

        /// <summary>A full rebuild is due while no command tlog has been written.</summary>
        protected virtual bool ForcedRebuildRequired()
            => TLogCommandFile == null || !File.Exists(TLogCommandFile.GetMetadata("FullPath"));

        /// <summary>Sets SourcesCompiled to the out-of-date sources; true (skip) when there are none.</summary>
        protected virtual bool ComputeOutOfDateSources()
        {
            if (MinimalRebuildFromTracking || TrackFileAccess)
            {
                AssignDefaultTLogPaths();
            }
            if (MinimalRebuildFromTracking && !ForcedRebuildRequired())
            {
                CanonicalTrackedOutputFiles outputs = new CanonicalTrackedOutputFiles(this, TLogWriteFiles);
                SourceDependencies = new CanonicalTrackedInputFiles(this, TLogReadFiles, TrackedInputFiles, ExcludedInputPaths, outputs, true, MaintainCompositeRootingMarkers);
                SourcesCompiled = MergeOutOfDateSourceLists(SourceDependencies.ComputeSourcesNeedingCompilation(), GenerateSourcesOutOfDateDueToCommandLine());
                if (SourcesCompiled.Length == 0)
                {
                    SkippedExecution = true;
                    return SkippedExecution;
                }
                SourcesCompiled = AssignOutOfDateSources(SourcesCompiled);
            }
            else
            {
                SourcesCompiled = TrackedInputFiles;
            }
            if (TrackFileAccess)
            {
                RootSource = FileTracker.FormatRootingMarker(SourcesCompiled);
            }
            SkippedExecution = false;
            return SkippedExecution;
        }

        protected virtual ITaskItem[] AssignOutOfDateSources(ITaskItem[] sources) => sources;

        /// <summary>The sources in either list, in the order of TrackedInputFiles.</summary>
        protected ITaskItem[] MergeOutOfDateSourceLists(ITaskItem[] sourcesOutOfDateThroughTracking, List<ITaskItem> sourcesWithChangedCommandLines)
        {
            HashSet<string> outOfDate = new HashSet<string>(sourcesOutOfDateThroughTracking.Concat(sourcesWithChangedCommandLines)
                .Select(item => item.GetMetadata("FullPath")), StringComparer.OrdinalIgnoreCase);
            return TrackedInputFiles.Where(item => outOfDate.Contains(item.GetMetadata("FullPath"))).ToArray();
        }

        /// <summary>The sources whose stored command line differs from the current one.</summary>
        protected List<ITaskItem> GenerateSourcesOutOfDateDueToCommandLine()
        {
            IDictionary<string, string> sourcesToCommandLines = MapSourcesToCommandLines();
            return TrackedCommandLines(TrackedInputFiles)
                .Where(entry => !sourcesToCommandLines.TryGetValue(FileTracker.FormatRootingMarker(entry.Key), out string stored)
                    || ApplyPrecompareCommandFilter(stored) != ApplyPrecompareCommandFilter(entry.Value))
                .SelectMany(entry => entry.Key).ToList();
        }

        /// <summary>
        /// The command line kept for the sources: for composite rooting the whole command for all of
        /// them, else for each source the command without the sources followed by its upper-case full path.
        /// </summary>
        private IEnumerable<KeyValuePair<ITaskItem[], string>> TrackedCommandLines(ITaskItem[] sources)
        {
            if (MaintainCompositeRootingMarkers)
            {
                return new[] { new KeyValuePair<ITaskItem[], string>(sources, GenerateCommandLine(CommandLineFormat.ForTracking)) };
            }
            string baseline = GenerateCommandLineExceptSwitches(new[] { "Sources" }, CommandLineFormat.ForTracking);
            return sources.Select(source => new KeyValuePair<ITaskItem[], string>(new[] { source }, baseline + " " + source.GetMetadata("FullPath").ToUpperInvariant()));
        }

        /// <summary>Reads the command tlog: "^" and a rooting marker, then the command line on the lines after it.</summary>
        protected IDictionary<string, string> MapSourcesToCommandLines()
        {
            Dictionary<string, string> table = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string path = TLogCommandFile?.GetMetadata("FullPath");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return table;
            }
            string root = null;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.StartsWith("^"))
                {
                    root = line.Substring(1);
                    table[root] = null;
                }
                else if (root != null)
                {
                    table[root] = table[root] == null ? line : table[root] + "\r\n" + line;
                }
            }
            return table;
        }

        protected void WriteSourcesToCommandLinesTable(IDictionary<string, string> sourcesToCommandLines)
        {
            string path = TLogCommandFile.GetMetadata("FullPath");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Concat(sourcesToCommandLines.Select(entry => "^" + entry.Key + "\r\n" + entry.Value + "\r\n")), Encoding.Unicode);
        }

        protected virtual void AddTaskSpecificOutputs(ITaskItem[] sources, CanonicalTrackedOutputFiles compactOutputs)
        {
        }

        protected virtual void RemoveTaskSpecificOutputs(CanonicalTrackedOutputFiles compactOutputs)
        {
        }

        protected virtual void RemoveTaskSpecificInputs(CanonicalTrackedInputFiles compactInputs)
        {
        }

        protected override int ExecuteTool(string pathToTool, string responseFileCommands, string commandLineCommands)
            => PostExecuteTool(TrackerExecuteTool(pathToTool, responseFileCommands, commandLineCommands));

        /// <summary>
        /// Runs the tool. With TrackFileAccess the files it reports reading and writing are appended
        /// to the first read and write tlogs under RootSource.
        /// </summary>
        protected int TrackerExecuteTool(string pathToTool, string responseFileCommands, string commandLineCommands)
        {
            accessLog = TrackFileAccess ? Path.GetTempFileName() : null;
            try
            {
                int exitCode = base.ExecuteTool(pathToTool, responseFileCommands, commandLineCommands);
                if (accessLog != null)
                {
                    string root = string.IsNullOrEmpty(RootSource) ? FileTracker.FormatRootingMarker(TrackedInputFiles) : RootSource;
                    List<KeyValuePair<string, string>> accesses = new List<KeyValuePair<string, string>>();
                    foreach (string line in File.ReadAllLines(accessLog).Where(line => line.Length > 2))
                    {
                        if (line.StartsWith("S ") && !MaintainCompositeRootingMarkers)
                        {
                            root = FileTracker.FormatRootingMarker(new TaskItem(line.Substring(2)));
                        }
                        accesses.Add(new KeyValuePair<string, string>(root, line));
                    }
                    foreach (IGrouping<string, string> rooted in accesses.GroupBy(access => access.Key, access => access.Value))
                    {
                        AppendTLog(ReadTLogNames, rooted.Key, rooted.Where(line => line.StartsWith("R ")));
                        AppendTLog(WriteTLogNames, rooted.Key, rooted.Where(line => line.StartsWith("W ")));
                    }
                }
                return exitCode;
            }
            finally
            {
                if (accessLog != null)
                {
                    File.Delete(accessLog);
                }
                accessLog = null;
            }
        }

        private void AppendTLog(string[] names, string root, IEnumerable<string> accesses)
        {
            string path = Path.Combine(TrackerIntermediateDirectory, names[0].Replace("*", "1"));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.AppendAllText(path, "^" + root + "\r\n" + string.Concat(accesses.Select(line => Path.GetFullPath(line.Substring(2))).Distinct().Select(path => path + "\r\n")), Encoding.Unicode);
        }

        protected override ProcessStartInfo GetProcessStartInfo(string pathToTool, string commandLineCommands, string responseFileSwitch)
        {
            ProcessStartInfo startInfo = base.GetProcessStartInfo(pathToTool, commandLineCommands, responseFileSwitch);
            if (accessLog != null)
            {
                startInfo.EnvironmentVariables["TRACKER_ACCESS_LOG"] = accessLog;
            }
            return startInfo;
        }

        /// <summary>
        /// After a run: drops the tracking of failed sources, or saves the tlogs and each compiled
        /// source's command line.
        /// </summary>
        protected virtual int PostExecuteTool(int exitCode)
        {
            if (!MinimalRebuildFromTracking && !TrackFileAccess)
            {
                return exitCode;
            }
            CanonicalTrackedOutputFiles outputs = new CanonicalTrackedOutputFiles(TLogWriteFiles);
            CanonicalTrackedInputFiles inputs = new CanonicalTrackedInputFiles(TLogReadFiles, TrackedInputFiles, ExcludedInputPaths, outputs, true, MaintainCompositeRootingMarkers);
            IDictionary<string, string> sourcesToCommandLines = MapSourcesToCommandLines();
            if (exitCode != 0)
            {
                outputs.RemoveEntriesForSource(SourcesCompiled);
                inputs.RemoveEntriesForSource(SourcesCompiled);
                foreach (ITaskItem source in SourcesCompiled)
                {
                    sourcesToCommandLines.Remove(FileTracker.FormatRootingMarker(source));
                }
                sourcesToCommandLines.Remove(FileTracker.FormatRootingMarker(SourcesCompiled));
            }
            else
            {
                AddTaskSpecificOutputs(SourcesCompiled, outputs);
                RemoveTaskSpecificOutputs(outputs);
                outputs.RemoveDependenciesFromEntryIfMissing(SourcesCompiled);
                RemoveTaskSpecificInputs(inputs);
                inputs.RemoveDependenciesFromEntryIfMissing(SourcesCompiled);
                foreach (KeyValuePair<ITaskItem[], string> entry in TrackedCommandLines(SourcesCompiled))
                {
                    sourcesToCommandLines[FileTracker.FormatRootingMarker(entry.Key)] = entry.Value;
                }
            }
            outputs.SaveTlog();
            inputs.SaveTlog();
            WriteSourcesToCommandLinesTable(sourcesToCommandLines);
            return exitCode;
        }
    }
}

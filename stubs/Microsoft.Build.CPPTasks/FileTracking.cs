// Stand-in for the file-tracking classes of Microsoft.Build.Utilities.Core (FileTracker,
// CanonicalTrackedInputFiles, CanonicalTrackedOutputFiles, DependencyFilter): only the .NET
// Framework build of that package holds them, and the MSBuild that runs the tasks here
// (`dotnet msbuild`, on .NET) loads its own .NET build, which lacks them. Tlogs hold "^" and a
// rooting marker (the upper-case full paths of the sources, joined by '|'), then one file a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Build.Framework;

namespace Microsoft.Build.Utilities
{
    public delegate bool DependencyFilter(string fullPath);

    public static class FileTracker
    {
        public static string FormatRootingMarker(ITaskItem source) => FormatRootingMarker(new[] { source }, null);

        public static string FormatRootingMarker(ITaskItem[] sources) => FormatRootingMarker(sources, null);

        public static string FormatRootingMarker(ITaskItem[] sources, ITaskItem[] outputs)
            => string.Join("|", (sources ?? new ITaskItem[0]).Concat(outputs ?? new ITaskItem[0])
                .Select(item => Path.GetFullPath(item.ItemSpec).ToUpperInvariant()).Distinct().OrderBy(path => path, StringComparer.Ordinal));
    }

    /// <summary>The table of one kind of tlog: rooting marker to the files tracked under it.</summary>
    public abstract class CanonicalTrackedFiles
    {
        private readonly ITaskItem[] tlogFiles;

        protected CanonicalTrackedFiles(ITaskItem[] tlogs)
        {
            tlogFiles = (tlogs ?? new ITaskItem[0]).SelectMany(Expand).ToArray();
            foreach (ITaskItem tlog in tlogFiles)
            {
                Dictionary<string, DateTime> entry = null;
                foreach (string line in File.ReadAllLines(tlog.ItemSpec).Where(line => line.Length > 0 && !line.StartsWith("#")))
                {
                    if (line.StartsWith("^"))
                    {
                        entry = Entry(line.Substring(1));
                    }
                    else if (entry != null)
                    {
                        entry[line] = LastWriteTime(line);
                    }
                }
            }
        }

        public Dictionary<string, Dictionary<string, DateTime>> DependencyTable { get; } = new Dictionary<string, Dictionary<string, DateTime>>(StringComparer.OrdinalIgnoreCase);

        protected bool TlogsAvailable => tlogFiles.Length > 0;

        private static IEnumerable<ITaskItem> Expand(ITaskItem tlog)
        {
            string path = tlog.ItemSpec;
            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            if (path.IndexOfAny(new[] { '*', '?' }) < 0)
            {
                return File.Exists(path) ? new[] { tlog } : new ITaskItem[0];
            }
            return Directory.Exists(directory)
                ? Directory.GetFiles(directory, Path.GetFileName(path)).OrderBy(file => file, StringComparer.Ordinal).Select(file => (ITaskItem)new TaskItem(file))
                : new ITaskItem[0];
        }

        /// <summary>The file's last write time, or DateTime.MinValue when it is missing.</summary>
        protected static DateTime LastWriteTime(string path) => File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;

        protected Dictionary<string, DateTime> Entry(string root)
        {
            if (!DependencyTable.TryGetValue(root, out Dictionary<string, DateTime> entry))
            {
                entry = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
                DependencyTable[root] = entry;
            }
            return entry;
        }

        protected IEnumerable<string> Roots(ITaskItem[] sources, ITaskItem[] correspondingOutputs)
        {
            foreach (ITaskItem source in sources ?? new ITaskItem[0])
            {
                yield return FileTracker.FormatRootingMarker(source);
            }
            yield return FileTracker.FormatRootingMarker(sources);
            if (correspondingOutputs != null)
            {
                yield return FileTracker.FormatRootingMarker(sources, correspondingOutputs);
            }
        }

        public void RemoveEntriesForSource(ITaskItem[] source) => RemoveEntriesForSource(source, null);

        public void RemoveEntriesForSource(ITaskItem[] source, ITaskItem[] correspondingOutputs)
        {
            foreach (string root in Roots(source, correspondingOutputs))
            {
                DependencyTable.Remove(root);
            }
        }

        public void RemoveDependenciesFromEntryIfMissing(ITaskItem[] source) => RemoveDependenciesFromEntryIfMissing(source, null);

        public void RemoveDependenciesFromEntryIfMissing(ITaskItem[] source, ITaskItem[] correspondingOutputs)
        {
            foreach (string root in Roots(source, correspondingOutputs))
            {
                if (DependencyTable.TryGetValue(root, out Dictionary<string, DateTime> entry))
                {
                    entry.Keys.Where(file => !File.Exists(file)).ToList().ForEach(file => entry.Remove(file));
                }
            }
        }

        public void SaveTlog() => SaveTlog(null);

        /// <summary>Writes the whole table to the first tlog, keeping the files the filter accepts, and empties the others.</summary>
        public void SaveTlog(DependencyFilter includeInTLog)
        {
            if (!TlogsAvailable)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, Dictionary<string, DateTime>> entry in DependencyTable)
            {
                text.Append("^").Append(entry.Key).Append("\r\n");
                foreach (string file in entry.Value.Keys.Where(file => includeInTLog == null || includeInTLog(file)))
                {
                    text.Append(file).Append("\r\n");
                }
            }
            foreach (ITaskItem tlog in tlogFiles)
            {
                File.WriteAllText(tlog.ItemSpec, tlog == tlogFiles[0] ? text.ToString() : "", Encoding.Unicode);
            }
        }
    }

    public class CanonicalTrackedOutputFiles : CanonicalTrackedFiles
    {
        public CanonicalTrackedOutputFiles(ITaskItem[] tlogFiles)
            : base(tlogFiles)
        {
        }

        /// <summary>
        /// The ownerTask argument is ignored in this stub; the real class logs its messages through
        /// the owner task.
        /// </summary>
        public CanonicalTrackedOutputFiles(ITask ownerTask, ITaskItem[] tlogFiles)
            : base(tlogFiles)
        {
        }

        /// <summary>
        /// With constructOutputsFromTLogs false, this stub drops the tlog list as well, so the
        /// table starts empty and SaveTlog writes nothing. The real class still keeps the tlogs to
        /// save to and only skips reading them.
        /// </summary>
        public CanonicalTrackedOutputFiles(ITask ownerTask, ITaskItem[] tlogFiles, bool constructOutputsFromTLogs)
            : base(constructOutputsFromTLogs ? tlogFiles : null)
        {
        }

        public void AddComputedOutputForSourceRoot(string sourceKey, string computedOutput)
        {
            string fullPath = Path.GetFullPath(computedOutput);
            Entry(sourceKey)[fullPath] = LastWriteTime(fullPath);
        }

        public void AddComputedOutputsForSourceRoot(string sourceKey, ITaskItem[] computedOutputs)
        {
            foreach (ITaskItem output in computedOutputs ?? new ITaskItem[0])
            {
                AddComputedOutputForSourceRoot(sourceKey, output.ItemSpec);
            }
        }

        public bool RemoveOutputForSourceRoot(string sourceRoot, string outputPathToRemove)
            => DependencyTable.TryGetValue(sourceRoot, out Dictionary<string, DateTime> entry) && entry.Remove(Path.GetFullPath(outputPathToRemove));
    }

    public class CanonicalTrackedInputFiles : CanonicalTrackedFiles
    {
        private readonly ITaskItem[] sourceFiles;
        private readonly ITaskItem[] excludedInputPaths;
        private readonly CanonicalTrackedOutputFiles outputs;
        private readonly bool maintainCompositeRootingMarkers;

        public CanonicalTrackedInputFiles(ITaskItem[] tlogFiles, ITaskItem[] sourceFiles, ITaskItem[] excludedInputPaths, CanonicalTrackedOutputFiles outputs, bool useMinimalRebuildOptimization, bool maintainCompositeRootingMarkers)
            : base(tlogFiles)
        {
            this.sourceFiles = sourceFiles ?? new ITaskItem[0];
            this.excludedInputPaths = excludedInputPaths ?? new ITaskItem[0];
            this.outputs = outputs;
            this.maintainCompositeRootingMarkers = maintainCompositeRootingMarkers;
        }

        /// <summary>
        /// The ownerTask argument is ignored in this stub; the real class logs its messages through
        /// the owner task.
        /// </summary>
        public CanonicalTrackedInputFiles(ITask ownerTask, ITaskItem[] tlogFiles, ITaskItem[] sourceFiles, ITaskItem[] excludedInputPaths, CanonicalTrackedOutputFiles outputs, bool useMinimalRebuildOptimization, bool maintainCompositeRootingMarkers)
            : this(tlogFiles, sourceFiles, excludedInputPaths, outputs, useMinimalRebuildOptimization, maintainCompositeRootingMarkers)
        {
        }

        /// <summary>
        /// The sources with no tracked entry, no or missing outputs, or an input (the source
        /// included) newer than their oldest output; all of them, under one composite marker.
        /// </summary>
        public ITaskItem[] ComputeSourcesNeedingCompilation()
        {
            if (maintainCompositeRootingMarkers)
            {
                return OutOfDate(FileTracker.FormatRootingMarker(sourceFiles), sourceFiles) ? sourceFiles : new ITaskItem[0];
            }
            return sourceFiles.Where(source => OutOfDate(FileTracker.FormatRootingMarker(source), new[] { source })).ToArray();
        }

        private bool OutOfDate(string root, ITaskItem[] sources)
        {
            if (!DependencyTable.TryGetValue(root, out Dictionary<string, DateTime> inputs) || outputs == null
                || !outputs.DependencyTable.TryGetValue(root, out Dictionary<string, DateTime> written) || written.Count == 0
                || written.ContainsValue(DateTime.MinValue))
            {
                return true;
            }
            DateTime oldestOutput = written.Values.Min();
            IEnumerable<DateTime> times = inputs.Where(input => !excludedInputPaths.Any(excluded => input.Key.StartsWith(Path.GetFullPath(excluded.ItemSpec), StringComparison.OrdinalIgnoreCase)))
                .Select(input => input.Value).Concat(sources.Select(source => LastWriteTime(Path.GetFullPath(source.ItemSpec))));
            return times.Any(time => time == DateTime.MinValue || time > oldestOutput);
        }

        public void RemoveDependencyFromEntry(ITaskItem source, ITaskItem dependencyToRemove)
        {
            if (DependencyTable.TryGetValue(FileTracker.FormatRootingMarker(source), out Dictionary<string, DateTime> entry))
            {
                entry.Remove(Path.GetFullPath(dependencyToRemove.ItemSpec));
            }
        }
    }
}

using System.Collections.Generic;
using Microsoft.Build.CPPTasks;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

namespace Intel.Build.ICXTasks.Tasks
{
    /// <summary>
    /// Decides which sources need recompiling from tracking logs and command-line changes.
    /// </summary>
    public class ICXMultiToolTask : MultiToolTask
    {
        protected override bool ComputeOutOfDateSources()
        {
            // A missing, empty or null-first source list means there is nothing to compile, so execution is skipped.
            if (Sources == null || Sources.Length == 0 || Sources[0] == null)
            {
                SkippedExecution = true;
                return SkippedExecution;
            }

            // The tlog paths must be assigned before the tracked file sets below read
            // TLogWriteFiles and TLogReadFiles.
            if (MinimalRebuildFromTracking || TrackFileAccess)
            {
                AssignDefaultTLogPaths();
            }

            if (MinimalRebuildFromTracking && !ForcedRebuildRequired())
            {
                // Second, see if any of the sources have changed independently of the tool's
                // other inputs that might force a rebuild (obj date/time is earlier than the source file, etc.)
                // 1) Make sure that our sources are out-of-date w.r.t. our outputs (timestamps are taken into account)
                CanonicalTrackedOutputFiles compiledOutputFiles = new CanonicalTrackedOutputFiles(this, TLogWriteFiles, false);

                // Each source is rooted to its own .obj name, taken from ObjectFileName metadata,
                // so its outputs can be matched with its inputs.
                foreach (ITaskItem source in Sources)
                {
                    string rootMarker = FileTracker.FormatRootingMarker(source);
                    string objFileOut = Helpers.GetOutputFileName(source.ItemSpec, source.GetMetadata("ObjectFileName"), "obj");
                    compiledOutputFiles.AddComputedOutputForSourceRoot(rootMarker, objFileOut);
                }

                // This must come here instead of waiting until after the sourceDependencies check,
                // because this will fill in CommandTLogFile, which must ALWAYS be filled in, even
                // if we decide later that no rebuild is necessary!
                SourceDependencies = new CanonicalTrackedInputFiles(this, TLogReadFiles, Sources, ExcludedInputPaths, compiledOutputFiles, true, MaintainCompositeRootingMarkers);

                // Finally, do the expensive check to see if the source files have really changed, and if they
                // have, add them to the list of files to be compiled that were passed to us by the caller.
                ITaskItem[] sourcesFromDependencies = SourceDependencies.ComputeSourcesNeedingCompilation();
                List<ITaskItem> outOfDateSources = GenerateSourcesOutOfDateDueToCommandLine();
                // A source that is out of date for either reason is compiled once.
                SourcesCompiled = MergeOutOfDateSourceLists(sourcesFromDependencies, outOfDateSources);

                // When nothing is out of date the tool run is skipped, but the tracking data above
                // is already filled in.
                if (SourcesCompiled.Length == 0)
                {
                    SkippedExecution = true;
                    return SkippedExecution;
                }
                else
                {
                    AssignOutOfDateSources(SourcesCompiled);
                }
            }
            else
            {
                // Without minimal rebuild, or when a full rebuild is forced, every source is
                // compiled.
                SourcesCompiled = Sources;
            }

            // If source tracking is on, inform the FileTracker which source we're compiling now. This will
            // augment the command-line arguments with source information that the user configured.
            if (TrackFileAccess)
            {
                // The rooting marker covers exactly the sources chosen to compile.
                RootSource = FileTracker.FormatRootingMarker(SourcesCompiled);
            }

            SkippedExecution = false;
            return SkippedExecution;
        }
    }
}

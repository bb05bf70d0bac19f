#define CODE_ANALYSIS

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Serialization;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Microsoft.Build.CPPTasks;
using Intel.Build.ICXTasks;

#pragma warning disable 1591

namespace Intel.Build.SYCLTasks
{
  /// <summary>
  /// Task that runs icx-cl.exe for SYCL sources. Project settings become ToolSwitch entries in
  /// ActiveToolSwitches, and file accesses are recorded in tlogs so later builds recompile only
  /// out-of-date sources.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "SYCL")]
  public class SYCL : TrackedVCToolTask
  {
    /// <summary>
    /// The resource manager supplies the message texts used by Log.*FromResources, such as
    /// "UnsupportedToolset.Error", "Move.FileComment" and "Move.Error".
    /// </summary>
    public SYCL()
        : base(new ResourceManager("Intel.Build.SYCLTasks.Resources.Resources", Assembly.GetExecutingAssembly()))
    {
        // Text the compiler writes to stderr is not logged as an error by itself. Errors are found
        // by parsing each line in LogEventsFromTextOutput.
        LogStandardErrorAsError = false;

        // The order of the names in this list sets the order of the switches on the generated
        // command line. A property whose name is not listed here is never emitted, however it is
        // set.
        switchOrderList = new System.Collections.ArrayList();

        switchOrderList.Add("AlwaysAppend");
        switchOrderList.Add("DebugInformationFormat");
        switchOrderList.Add("SYCLShowVerboseInformation");
        switchOrderList.Add("SYCLWarningLevel");
        switchOrderList.Add("SYCLOptimization");
        switchOrderList.Add("FSYCLEarlyOptimizations");
        switchOrderList.Add("FSYCLDeadArgsOptimization");
        switchOrderList.Add("PGOUsePreTrainedModel");
        switchOrderList.Add("SpecifySyclTargets");
        switchOrderList.Add("SpecifySyclForceTarget");
        switchOrderList.Add("SpecifySyclFrontendTargetOptions");
        switchOrderList.Add("EnableFPGACompilationAhead");
        switchOrderList.Add("OpenMP");
        switchOrderList.Add("OpenMPOffloading");
        switchOrderList.Add("SpecifySyclFrontendTargetOptionsForOpenMP");
        switchOrderList.Add("SpecifyBuffersSizeForOpenMP");
        switchOrderList.Add("CheckUnicodeSecurity");
        switchOrderList.Add("SuppressStartupBanner");
        switchOrderList.Add("PreprocessorDefinitions");
        switchOrderList.Add("UndefinePreprocessorDefinitions");
        switchOrderList.Add("PreprocessToFile");
        switchOrderList.Add("TreatWarningAsError");
        switchOrderList.Add("ExceptionHandling");
        switchOrderList.Add("LanguageStandard");
        switchOrderList.Add("OptimizationDiagnosticLevel");
        switchOrderList.Add("EmitOptimizationDiagnosticsToFile");
        switchOrderList.Add("OptimizationDiagnosticsFile");
        switchOrderList.Add("RuntimeLibrary");
        switchOrderList.Add("AdditionalIncludeDirectories");
        switchOrderList.Add("TrackerLogDirectory");
        switchOrderList.Add("ObjectFileName");
        // AdditionalOptions comes after every mapped switch and just before Sources. A switch the
        // user adds by hand can therefore appear after the switch generated from a property.
        switchOrderList.Add("AdditionalOptions");
        switchOrderList.Add("Sources");
        switchOrderList.Add("BuildingInIde");
        switchOrderList.Add("FSYCLUnnamedLambda");
    }
    /// <summary>
    /// Calls every deferred setter a second time through reflection, now with its key present in
    /// taskParamValues. Because of this, switches that depend on Compiler are built only after all
    /// task parameters, Compiler included, have been assigned, whatever order MSBuild used to set
    /// them.
    /// </summary>
    private void ReEvaluateParams()
    {
      foreach (var item in taskParamValues)
      {
        var prop_name = item.Key;
        var prop_value = item.Value;

        // GetProperty looks up a public property by its exact name. Every key stored in
        // taskParamValues must therefore be the name of a public property of this class, or this
        // call throws.
        this.GetType().GetProperty(prop_name).SetValue(this, prop_value);
      }
    }

    /// <summary>
    /// Flag indicating if only supported platform tools are used
    /// </summary>
    public bool IsPlatformToolsetSupported
    {
      // Ordinal, case-insensitive match against exactly three names. Any other value, null
      // included, makes ExecuteTool log an error and return -1 without running the compiler.
      get
      {
        return
          string.Equals(this.Compiler, "DPCPP2024", StringComparison.OrdinalIgnoreCase) ||
          string.Equals(this.Compiler, "DPCPP2025", StringComparison.OrdinalIgnoreCase) ||
          string.Equals(this.Compiler, "DPCPP2026", StringComparison.OrdinalIgnoreCase);
      }
    }

    /// <summary>
    /// These options are removed from AdditionalOptions before the command line is built.
    /// </summary>
    private readonly string[] unsupportedAdditionalOptions = { "/clr:nostdlib", "/d1clr:nostdlib" };

    /// <summary>
    /// Runs after the switches are collected and before the command line is generated. The object
    /// file names are computed here so each source carries "ObjectFile" metadata before tracking
    /// reads it.
    /// </summary>
    protected override void PostProcessSwitchList()
    {
      foreach(string unsupportedOption in this.unsupportedAdditionalOptions)
      {
        // Only the exact text is removed; the spaces around it stay. For example "/O2
        // /clr:nostdlib /Zi" becomes "/O2  /Zi".
        this.AdditionalOptions = this.AdditionalOptions?.Replace(unsupportedOption, "");
      }
      this.ComputeObjectFiles();
    }

    /// <summary>
    /// Removes switches that do not affect the output, so changing them alone does not make the
    /// command tlog treat a source as out of date.
    /// </summary>
    public override String ApplyPrecompareCommandFilter(String commandLine)
    {
      int endIndex = 0;

      String filteredCommandLine = commandLine;

      // Remove the /Wpch-messages- switch
      int foundIndex = filteredCommandLine.IndexOf("/Wpch-messages-", StringComparison.Ordinal);
      if (foundIndex >= 0)
      {
        endIndex = filteredCommandLine.IndexOf(' ', foundIndex);
        if (endIndex == -1) // Nothing following
        {
          endIndex = filteredCommandLine.Length;
        }
        else // Include the space after the switch
        {
          endIndex++;
        }
        filteredCommandLine = filteredCommandLine.Remove(foundIndex, endIndex - foundIndex);
      }

      // Remove the multi-process build switch /MP
      foundIndex = filteredCommandLine.IndexOf("/MP", StringComparison.Ordinal);
      if (foundIndex >= 0)
      {
        endIndex = filteredCommandLine.IndexOf(' ', foundIndex);
        if (endIndex == -1) // Nothing following
        {
          endIndex = filteredCommandLine.Length;
        }
        else // Include the space after the Command
        {
          endIndex++;
        }
        filteredCommandLine = filteredCommandLine.Remove(foundIndex, endIndex - foundIndex);
      }

      return base.ApplyPrecompareCommandFilter(filteredCommandLine);
    }

    /// <summary>
    /// The name of the tool that this wrapper class will execute.
    /// </summary>
    protected override string ToolName
    {
      get
      {
          // This is the default executable. ToolExe, when set, takes precedence for the tlog names
          // below.
          return "icx-cl.exe";
      }
    }

    private string ToolNameWithoutExtension
    {
      get
      {
        // The ToolExe can be a complete path, even though the vcxproj does not explicitly 
        // say what the full path to the tool should be.
        if (!string.IsNullOrEmpty(this.ToolExe))
        {
          // For example "C:\bin\icx-cl.exe" gives "icx-cl". Tlog names then never contain a
          // directory or an extension.
          return Path.GetFileNameWithoutExtension(this.ToolExe);
        }
        else
        {
          return Path.GetFileNameWithoutExtension(this.ToolName);
        }
      }
    }

    /// <summary>
    /// Always-on switches, which are not operated upon by ApplyPrecompareCommandFilter().
    /// </summary>
    protected override string AlwaysAppend
    {
      get
      {
        // The result always begins the command line and always includes "/c", so the compiler only
        // compiles and never links.
        string lines = "/c ";
        
        // This is an ordinal string comparison, not a numeric one. "DPCPP2024" sorts after
        // "DPCPP2023", so it gets "/fsycl /c ". A null Compiler sorts before every string, so no
        // /fsycl is added.
        if (string.Compare(this.Compiler, "DPCPP2023", StringComparison.OrdinalIgnoreCase) >= 0)
        {
          lines = "/fsycl " + lines;
        }

        // Both option strings are added as written, each followed by a space. Blank or
        // whitespace-only values add nothing.
        if (!string.IsNullOrWhiteSpace(DPCPPOptions))
        {
          lines += this.DPCPPOptions + " ";
        }
        if (!string.IsNullOrWhiteSpace(DPCPPVSOptions))
        {
          lines += this.DPCPPVSOptions + " ";
        }
        return lines;
      }
    }

    /// <summary>
    /// Different tools can share the same root tracking directory (i.e. $(TargetName).tlog)
    /// so in order to create uniquely named tracking log files, we should use the executable
    /// name more specifically in our file names.
    /// 
    /// Observe that these file names are sufficiently specific so as to never collide with
    /// MS-generated tracking log files.
    /// 
    /// Also watch out for the completely-qualifed path which may be used by a vcxproj; this
    /// must be trimmed away.
    /// </summary>
    protected override string[] ReadTLogNames
    {
      get
      {
        // The first pattern uses the task's type name. The other three use the tool name, so reads
        // logged by its child processes are also picked up; for example "icx-cl.read.1.tlog" and
        // "icx-cl-x.read.1.tlog" both match.
        return new string[] {   this.GetType().FullName + ".read.*.tlog",
                                ToolNameWithoutExtension + ".read.*.tlog",
                                ToolNameWithoutExtension + ".*.read.*.tlog",
                                ToolNameWithoutExtension + "-*.read.*.tlog" };
      }
    }

    /// <summary>
    /// Different tools can share the same root tracking directory (i.e. $(TargetName).tlog)
    /// so in order to create uniquely named tracking log files, we should use the executable
    /// name more specifically in our file names.
    /// 
    /// Observe that these file names are sufficiently specific so as to never collide with
    /// MS-generated tracking log files.
    /// 
    /// Also watch out for the completely-qualifed path which may be used by a vcxproj; this
    /// must be trimmed away.
    /// </summary>
    protected override string[] WriteTLogNames
    {
      get
      {
        return new string[] {   this.GetType().FullName + ".write.*.tlog",
                                ToolNameWithoutExtension + ".write.*.tlog",
                                ToolNameWithoutExtension + ".*.write.*.tlog",
                                ToolNameWithoutExtension + "-*.write.*.tlog" };
      }
    }
    
    /// <summary>
    /// Different tools can share the same root tracking directory (i.e. $(TargetName).tlog)
    /// so in order to create uniquely named tracking log files, we should use the executable
    /// name more specifically in our file names.
    /// 
    /// Observe that these file names are sufficiently specific so as to never collide with
    /// MS-generated tracking log files.
    /// 
    /// Also watch out for the completely-qualifed path which may be used by a vcxproj; this
    /// must be trimmed away.
    /// </summary>
    protected override string[] DeleteTLogNames
    {
      get
      {
        return new string[] {   this.GetType().FullName + ".delete.*.tlog",
                                ToolNameWithoutExtension + ".delete.*.tlog",
                                ToolNameWithoutExtension + ".*.delete.*.tlog",
                                ToolNameWithoutExtension + "-*.delete.*.tlog" };
      }
    }

    /// <summary>
    /// Different tools can share the same root tracking directory (i.e. $(TargetName).tlog)
    /// so in order to maintain strong dependency checking for required tools, we should check
    /// against the actual target executable name to build a more specific .command.1.tlog
    /// </summary>
    protected override string CommandTLogName
    {
      get
      {
        // For example "icx-cl.command.1.tlog". ConstructCommandTLog and
        // WriteSourcesToCommandLinesTable write the per-source command lines to this file.
        return ToolNameWithoutExtension + ".command.1.tlog";
      }
    }

    /// <summary>
    /// Intermediate tracking directory.
    /// </summary>
    protected override string TrackerIntermediateDirectory
    {
      // A null directory becomes an empty string, so the tlog paths are resolved relative to the
      // current directory.
      get { return TrackerLogDirectory != null ? TrackerLogDirectory : string.Empty; }
    }

    /// <summary>
    /// The engine tracking tools backend need an ITaskItem[] version
    /// of the source sent to the compiler.
    /// </summary>
    protected override ITaskItem[] TrackedInputFiles
    {
      // Out-of-date checks cover exactly the Sources items. AssignOutOfDateSources later replaces
      // the Sources switch's item array with only the stale ones.
      get { return Sources; }
    }

    /// <summary>
    /// Returns the order of the switches used by the compiler
    /// </summary>
    protected override ArrayList SwitchOrderList
    {
      get { return switchOrderList; }
    }

    /// <summary>
    /// Adjusts the SYCL target switches before the command line is generated and
    /// passes all other switches on to the base implementation.
    /// </summary>
    /// <param name="builder">Contains the switches as a string for evaluation</param>
    /// <param name="toolSwitch">The switch to be generated for evaluation</param>
    /// <param name="recursive">Flag indicating if this will be evaluated recursively</param>
    /// <param name="format">Command line format type</param>
    /// <param name="escapeFormat">Escape format</param>
    protected override void GenerateCommandsAccordingToType(CommandLineBuilder builder, ToolSwitch toolSwitch, bool recursive, CommandLineFormat format, EscapeFormat escapeFormat)
    {
      // Example: "spir64_gen-unknown-unknown-sycldevice" becomes "spir64_gen". Only a value that
      // ends with this suffix is trimmed.
      if (toolSwitch.Name == "SpecifySyclTargets" && toolSwitch.SwitchValue.EndsWith("-unknown-unknown-sycldevice"))
      {
        // This changes the shared ToolSwitch in place, so the trimmed value is also what the
        // command tlog records.
        toolSwitch.SwitchValue = toolSwitch.SwitchValue.Substring(0, toolSwitch.SwitchValue.LastIndexOf("-unknown-unknown-sycldevice"));
      }
      // All leading dashes are turned into one slash, for example "--foo" becomes "/foo".
      // SpecifySyclForceTarget is excluded and keeps its dash form.
      if (toolSwitch.SwitchValue.StartsWith("-") && toolSwitch.Name != "SpecifySyclForceTarget")
      {
        toolSwitch.SwitchValue = '/' + toolSwitch.SwitchValue.TrimStart("-".ToCharArray());
      }
      // These two switches are written here and never reach the base class.
      if (toolSwitch.Name == "SpecifySyclFrontendTargetOptions" || toolSwitch.Name == "SpecifySyclFrontendTargetOptionsForOpenMP")
      {
        // A non-spir64 value has its surrounding quotes removed and is then passed as a separate
        // argument after a space. AppendSwitchIfNotNull may quote it again if it contains spaces.
        if (!toolSwitch.Value.StartsWith("spir64"))
        {
          if (toolSwitch.Value.StartsWith("\""))
          {
            // TrimStart and TrimEnd remove every leading or trailing quote, not just one. For
            // example "\"\"a b\"" becomes "a b".
            toolSwitch.Value = toolSwitch.Value.TrimStart(new[] { '"' });
          }
          if (toolSwitch.Value.EndsWith("\""))
          {
            toolSwitch.Value = toolSwitch.Value.TrimEnd(new[] { '"' });
          }
          builder.AppendSwitchIfNotNull(toolSwitch.SwitchValue + " ", toolSwitch.Value);
        }
        else
        {
          // A spir64 value is joined to the switch with "=" and is never quoted. For example "/Xs"
          // and "spir64_x86_64" give "/Xs=spir64_x86_64", as an illustration of the format.
          builder.AppendSwitchUnquotedIfNotNull(toolSwitch.SwitchValue + "=", toolSwitch.Value);
        }
      }
      else
      {
        base.GenerateCommandsAccordingToType(builder, toolSwitch, recursive, format, escapeFormat);
      }
    }

    /// <summary>
    /// Specifies a directory to route tlog files to.
    /// </summary>
    public virtual string TrackerLogDirectory
    {
      get { return GetStringProperty("TrackerLogDirectory"); }
      // EnsureTrailingSlash makes sure the directory ends in a separator, so tlog file names can
      // be appended to it directly.
      set { SetStringProperty("TrackerLogDirectory", EnsureTrailingSlash(value), ToolSwitchType.Directory, new ArrayList()); }
    }

    [Required]
    public virtual ITaskItem[] Sources
    {
      get { return GetTaskItemArrayProperty("Sources"); }
      // Items are separated by single spaces. Marked as required, so the base class checks that
      // Sources is present.
      set { SetTaskItemArrayProperty("Sources", value, ToolSwitchType.ITaskItemArray, " ", true /*Required*/, new System.Collections.ArrayList()); }
    }

    [Output]
    public string[] ObjectFiles
    {
        get { return objectFiles; }
        set { objectFiles = value; }
    }

    [Output]
    public string[] BrowseInformationFiles
    {
        get { return browseInformationFiles; }
        set { browseInformationFiles = value; }
    }


    /// <summary>
    /// taskParamValues is cleared in finally, even when Execute throws. Any later assignment on the
    /// same instance is then deferred again, and the next Execute replays it.
    /// </summary>
    public override bool Execute()
    {
      try
      {
        // This must run before base.Execute, which builds the command line from
        // ActiveToolSwitches. Without it the deferred properties would have no switch at all.
        ReEvaluateParams();
        return base.Execute();
      }
      finally
      {
        taskParamValues.Clear();
      }
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    protected override int ExecuteTool(string pathToTool, string responseFileCommands, string commandLineCommands)
    {
      // The check happens here, after the out-of-date analysis but before any process is started.
      // An unsupported Compiler therefore fails the task on every build, even when nothing is
      // stale.
      if (this.IsPlatformToolsetSupported == false)
      {
        Log.LogErrorFromResources("UnsupportedToolset.Error");
        return -1;
      }

      int returnValue = 0;
      try
      {
        // Every backslash is doubled before TrackerExecuteTool receives the commands. For example
        // "/IC:\inc" is passed as "/IC:\\inc".
        string escapedResponseFileCommands = responseFileCommands.Replace("\\", "\\\\");
        string escapedCommandLineCommands = commandLineCommands.Replace("\\", "\\\\");

        returnValue = this.TrackerExecuteTool(pathToTool, escapedResponseFileCommands, escapedCommandLineCommands);
      }
      finally
      {
        // The tlogs are updated in finally, so they are made consistent even when the compiler
        // throws or returns a failure code.
        if (this.MinimalRebuildFromTracking || this.TrackFileAccess)
        {
          CanonicalTrackedOutputFiles compactOutputs = new CanonicalTrackedOutputFiles(this.TLogWriteFiles);
          // The true argument asks for inputs to be read from the tlogs. The rooting-marker mode
          // follows MaintainCompositeRootingMarkers.
          CanonicalTrackedInputFiles compactInputs = new CanonicalTrackedInputFiles(this.TLogReadFiles, this.Sources, this.ExcludedInputPaths,
                                                                                    compactOutputs, true, this.MaintainCompositeRootingMarkers);
          DependencyFilter outputFilter = new DependencyFilter(this.OutputDependencyFilter);
          DependencyFilter inputFilter = new DependencyFilter(this.InputDependencyFilter);

          // Paths are compared case-insensitively. A duplicate FullPath in
          // TrackedInputFilesToIgnore makes Add throw.
          trackedInputFilesToRemove = new Dictionary<string, ITaskItem>(StringComparer.OrdinalIgnoreCase);
          if (TrackedInputFilesToIgnore != null)
          {
              foreach (ITaskItem trackedInputFileToRemove in this.TrackedInputFilesToIgnore)
              {
                  trackedInputFilesToRemove.Add(trackedInputFileToRemove.GetMetadata("FullPath"), trackedInputFileToRemove);
              }
          }

          // The same rules apply here: the comparison ignores case, and a repeated FullPath
          // throws.
          trackedOutputFilesToRemove = new Dictionary<string, ITaskItem>(StringComparer.OrdinalIgnoreCase);
          if (TrackedOutputFilesToIgnore != null)
          {
              foreach (ITaskItem trackedOutputFileToRemove in this.TrackedOutputFilesToIgnore)
              {
                  trackedOutputFilesToRemove.Add(trackedOutputFileToRemove.GetMetadata("FullPath"), trackedOutputFileToRemove);
              }
          }

          // Dependencies recorded for files that no longer exist are dropped before anything is
          // saved. In preprocess mode this uses the composite root built from the preprocess
          // outputs.
          if (this.PreprocessToFile)
          {
            compactOutputs.RemoveDependenciesFromEntryIfMissing(this.SourcesCompiled, preprocessOutput);
            compactInputs.RemoveDependenciesFromEntryIfMissing(this.SourcesCompiled, preprocessOutput);
          }
          else
          {
            compactOutputs.RemoveDependenciesFromEntryIfMissing(this.SourcesCompiled);
            compactInputs.RemoveDependenciesFromEntryIfMissing(this.SourcesCompiled);
          }

          if (returnValue != 0)
          {
            // If the compiler failed then there are no guarantees that it wrote or read the required
            // dependencies. We must ensure that the compilation is marked as out of date the next time
            // that it is run. We must also ensure that the intermediate tlogs are consistent. To do this
            // we must remove the output tlog entry and source tlog entries for the required files.
            // All other entries should be preserved, which ensures that the up to date check
            // will only fail next time around for the source files involved and their dependencies.

            ITaskItem[] sourcesCausingCompileFailures;
            ITaskItem[] upToDateSources;
            // With one source, or in preprocess mode, the failing source cannot be isolated, so
            // every compiled source is treated as failed.
            if (!PreprocessToFile && SourcesCompiled.Length > 1)
            {
              // Add the object files of all sources as outputs so that the failing sources can be determined
              KeyValuePair<string, bool>[] replaceOutputs = new[] { new KeyValuePair<string, bool>("ObjectFile", true) };

              foreach (ITaskItem source in this.Sources)
              {
                string rootingMarker = FileTracker.FormatRootingMarker(source);

                foreach (KeyValuePair<string, bool> replaceOutput in replaceOutputs)
                {
                  string key = replaceOutput.Key;
                  bool replacesOutput = replaceOutput.Value;
                  if (replacesOutput)
                  {
                    string output = source.GetMetadata(key);
                    // Sources with no ObjectFile metadata get no computed output.
                    if (!string.IsNullOrWhiteSpace(output))
                    {
                        compactOutputs.AddComputedOutputForSourceRoot(rootingMarker, output);
                    }
                  }
                }
              }

              // The result lists the sources that failed in this run. It is matched against
              // SourcesCompiled below.
              sourcesCausingCompileFailures = compactInputs.ComputeSourcesNeedingCompilation();

              List<ITaskItem> newSourcesCompiled = new List<ITaskItem>();
              int failuresIndex = 0;

              // This is a two-pointer walk. It assumes the failures appear in the same relative
              // order as SourcesCompiled. Example: compiled [a, b, c] with failures [b] gives
              // up-to-date [a, c]. If the orders differ, a failure is kept as up to date.
              foreach (ITaskItem item in this.SourcesCompiled)
              {
                if (failuresIndex >= sourcesCausingCompileFailures.Length)
                {
                  newSourcesCompiled.Add(item);
                  continue;
                }

                // Equals compares ITaskItem references or implementations, not item specs.
                if (sourcesCausingCompileFailures[failuresIndex].Equals(item))
                {
                  failuresIndex++;
                  continue;
                }

                newSourcesCompiled.Add(item);
              }

              // The sources that compiled successfully
              upToDateSources = newSourcesCompiled.ToArray();

              // Remove the outputs added above again
              foreach (ITaskItem source in this.Sources)
              {
                String rootingMarker = FileTracker.FormatRootingMarker(source);

                foreach (KeyValuePair<string, bool> replaceOutput in replaceOutputs)
                {
                  string key = replaceOutput.Key;
                  bool replacesOutput = replaceOutput.Value;
                  if (replacesOutput)
                  {
                    // The ObjectFile outputs added above are removed again, so the saved write
                    // tlog keeps only what was actually recorded.
                    compactOutputs.RemoveOutputForSourceRoot(rootingMarker, source.GetMetadata(key));
                  }
                }
              }
            }
            else
            {
              // All compiled sources are treated as failed, and none has its command line
              // recorded.
              sourcesCausingCompileFailures = this.SourcesCompiled;
              upToDateSources = new ITaskItem[0];
            }

            // Only the failing sources lose their entries. The entries of every other source are
            // kept, so the next up-to-date check fails only for these sources and their
            // dependencies.
            compactOutputs.RemoveEntriesForSource(sourcesCausingCompileFailures, preprocessOutput);
            compactOutputs.SaveTlog(outputFilter);
            compactInputs.RemoveEntriesForSource(sourcesCausingCompileFailures);
            compactInputs.SaveTlog(inputFilter);

            // We must also write a *.command.n.tlog file so that the next build can be sure that
            // the same command is being run.
            this.ConstructCommandTLog(upToDateSources, inputFilter);
          }
          else if (this.PreprocessToFile)
          {
            // Move the output of the preprocessor to the preprocess output file.
            bool success = true;
            foreach (ITaskItem source in this.SourcesCompiled)
            {
              // The && short-circuits: after the first failed move, the remaining sources are not
              // moved.
              success = success && this.MovePreprocessedOutput(source, compactInputs, compactOutputs);
            }

            // If any move fails, no tlog is saved. The task result is still the compiler's exit
            // code of zero.
            if (success)
            {
              if (this.directoriesToFilterOut == null)
              {
                this.directoriesToFilterOut = new List<string>();
              }

              // A missing TEMP is skipped, so no null entry reaches the filter list.
              string tempPath = Environment.GetEnvironmentVariable("TEMP");
              if (!string.IsNullOrEmpty(tempPath))
              {
                // Ignore file accesses in the Temp path.
                this.directoriesToFilterOut.Add(tempPath);
              }

              compactOutputs.SaveTlog(outputFilter);
              compactInputs.SaveTlog(inputFilter);
              this.ConstructCommandTLog(this.SourcesCompiled, inputFilter);
            }
          }
          else // Success. Save TLogs.
          {
            // This only checks that compactInputs is not null and throws if it is; it removes no
            // inputs.
            this.RemoveTaskSpecificInputs(compactInputs);

            if (this.directoriesToFilterOut == null)
            {
              this.directoriesToFilterOut = new List<string>();
            }

            // Ignore file accesses in the Temp path, when there is one.
            string tempPath = Environment.GetEnvironmentVariable("TEMP");
            if (!string.IsNullOrEmpty(tempPath))
            {
              directoriesToFilterOut.Add(tempPath);
            }

            // and save the tlogs
            compactOutputs.SaveTlog(outputFilter);
            compactInputs.SaveTlog(inputFilter);
            this.ConstructCommandTLog(this.SourcesCompiled, inputFilter);
          }
        }
        else
        {
          // Without tracking, the .i files are still moved. A failed move turns a successful
          // compile into an exit code of -1.
          if (this.PreprocessToFile)
          {
            bool success = true;
            foreach (ITaskItem source in this.SourcesCompiled)
            {
              success = success && this.MovePreprocessedOutput(source, null, null);
            }

            if (!success)
            {
              // Failure moving preprocessed output causes overall failure of the task
              returnValue = -1;
            }
          }
        }
      }
      return returnValue;
    }

    protected override ITaskItem[] AssignOutOfDateSources(ITaskItem[] sources)
    {
      // Replaces the item array of the Sources switch, so the command line lists only the
      // out-of-date sources.
      base.ActiveToolSwitches["Sources"].TaskItemArray = sources;
      return sources;
    }

    protected override void RemoveTaskSpecificInputs(CanonicalTrackedInputFiles compactInputs)
    {
      if (compactInputs == null)
      {
        throw new ArgumentNullException("compactInputs");
      }
    }

    protected override bool ComputeOutOfDateSources()
    {
      // A missing or empty list, or a null first item, skips the whole run.
      if (Sources == null || Sources.Length == 0 || Sources[0] == null)
      {
          SkippedExecution = true;
          return SkippedExecution;
      }
      
      if (this.MinimalRebuildFromTracking || this.TrackFileAccess)
      {
        AssignDefaultTLogPaths();
      }

      // Preprocess output names must be known before the out-of-date check, because the composite
      // rooting marker below is built from them.
      if (this.PreprocessToFile)
      {
        ComputePreprocessedOutputFiles();
      }
      else
      {
        foreach (ITaskItem source in this.Sources)
        {
          // "PreprocessOutputFile" is only used when preprocessing to a file, so remove it if set.
          source.RemoveMetadata("PreprocessOutputFile");
        }
      }

      if (MinimalRebuildFromTracking && !ForcedRebuildRequired())
      {
        // Load the outputs from last time
        CanonicalTrackedOutputFiles previousOutputs = new CanonicalTrackedOutputFiles(this, this.TLogWriteFiles, false);
        // ObjectFile metadata must be set on each source before it is read below as that source's
        // expected output.
        this.ComputeObjectFiles();

        // Our outputs will be the object files.
        KeyValuePair<string, bool>[] replaceOutputs = new[] { new KeyValuePair<string, bool>("ObjectFile", true) };

        if (this.PreprocessToFile)
        {
          // In preprocess mode all sources share one composite root, made from every source plus
          // every .i output.
          this.RootSource = FileTracker.FormatRootingMarker(this.Sources, preprocessOutput);

          previousOutputs.AddComputedOutputsForSourceRoot(this.RootSource, this.preprocessOutput);

          // The expected output becomes the .i file instead of the .obj.
          replaceOutputs[0] = new KeyValuePair<string, bool>("PreprocessOutputFile", true);
        }

        // Get the last recorded outputs from the previous compilations
        foreach (ITaskItem source in this.Sources)
        {
          string rootingMarker = FileTracker.FormatRootingMarker(source);
          foreach (KeyValuePair<string, bool> replaceOutput in replaceOutputs)
          {
            string key = replaceOutput.Key;
            bool replacesOutput = replaceOutput.Value;
            if (replacesOutput)
            {
              // load the outputs in the tlogs
              previousOutputs.AddComputedOutputForSourceRoot(rootingMarker, source.GetMetadata(key));

              // If the object file exists but the expected output does not, delete the object file
              // so that the source is rebuilt.
              if (File.Exists(source.GetMetadata("ObjectFile")) && !File.Exists(source.GetMetadata(key)))
              {
                File.Delete(source.GetMetadata("ObjectFile"));
              }
            }
          }
        }

        SourceDependencies = new CanonicalTrackedInputFiles(this, this.TLogReadFiles, Sources,
                                                            ExcludedInputPaths, previousOutputs,
                                                            true, this.MaintainCompositeRootingMarkers);

        // now determine the sources that need compilation
        ITaskItem[] outOfDateSources = SourceDependencies.ComputeSourcesNeedingCompilation();

        // A source is stale if either its dependencies changed or its recorded command line
        // differs from the current one.
        List<ITaskItem> outOfDateSourcesDueToCommandLine = GenerateSourcesOutOfDateDueToCommandLine();
        SourcesCompiled = this.MergeOutOfDateSourceLists(outOfDateSources, outOfDateSourcesDueToCommandLine);

        // If nothing is out of date then there is nothing to do
        if (SourcesCompiled.Length == 0)
        {
            SkippedExecution = true;
            return SkippedExecution;
        }

        if (this.PreprocessToFile)
        {
          // We need to remove the out of date information from the Dependency table
          // for the files we are compiling
          SourceDependencies.RemoveEntriesForSource(SourcesCompiled);
          SourceDependencies.SaveTlog();

          // We also need to refresh the outputs table so when CanonicalTrackedOutputFiles saves
          // to the tlog, it doesn't write the old entries.
          previousOutputs = new CanonicalTrackedOutputFiles(this,this.TLogWriteFiles);
          previousOutputs.RemoveEntriesForSource(SourcesCompiled, preprocessOutput);
          previousOutputs.SaveTlog();

          // Also need to remove the old entry for the command line
          IDictionary<string, string> sourceCommands = MapSourcesToCommandLines();
          foreach(ITaskItem preprocessSource in SourcesCompiled)
          {
              sourceCommands.Remove(FileTracker.FormatRootingMarker(preprocessSource));
          }
          this.WriteSourcesToCommandLinesTable(sourceCommands);
        }

        this.AssignOutOfDateSources(SourcesCompiled);
      }
      else
      {
        // We are recompiling all files
        SourcesCompiled = Sources;
      }

      if (this.PreprocessToFile)
      {
        if (!this.MinimalRebuildFromTracking)
        {
          this.RootSource = FileTracker.FormatRootingMarker(this.Sources, preprocessOutput);
        }
      }
      else if (this.TrackFileAccess)
      {
        // The root covers only the sources actually compiled, not every source in Sources.
        this.RootSource = FileTracker.FormatRootingMarker(SourcesCompiled);
      }


      SkippedExecution = false;
      return SkippedExecution;
    }

    private bool PdbIsRequired()
    {
        return false;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private bool MovePreprocessedOutput(ITaskItem source, CanonicalTrackedInputFiles replaceInputs,
                                        CanonicalTrackedOutputFiles replaceOutputs)
    {
      // This is the final name of the .i file, derived from ObjectFileName when one is set.
      string output = Helpers.GetOutputFileName(source.ItemSpec, this.ObjectFileName, "i");

      // The compiler writes the preprocessed output to the file name of the source with a ".i" extension
      // in the current directory.
      string preProcessSource = source.ItemSpec;
      bool success = true;
      try
      {
        // Example: source "src\foo.cpp" gives "<current directory>\foo.i", because only the file
        // name is kept. Two sources with the same file name in different folders write the same .i
        // file.
        preProcessSource = Path.GetFullPath(Path.ChangeExtension(Path.GetFileName(source.ItemSpec), ".i"));
        output = Path.GetFullPath(output);

        // When the compiler's .i file is already at the target path, it is not moved. The tlog
        // entries are still rewritten below.
        if (String.Compare(preProcessSource, output, StringComparison.OrdinalIgnoreCase) != 0)
        {
          // A pre-existing file can cause a "file already exists" exception when calling File.Move().
          if (File.Exists(output))
          {
            File.Delete(output);
          }

          // A missing .i file is not an error; nothing is moved and success stays true.
          if (File.Exists(preProcessSource))
          {
            Log.LogMessageFromResources(MessageImportance.Low, "Move.FileComment", preProcessSource, output);
            File.Move(preProcessSource, output);
          }
        }

        // Replace the recorded output with the moved file
        if (replaceOutputs != null)
        {
          // The composite root covers all sources, so this must match the root that
          // ComputeOutOfDateSources built in preprocess mode.
          string rootingMarker = FileTracker.FormatRootingMarker(this.Sources, preprocessOutput);
          replaceOutputs.RemoveOutputForSourceRoot(rootingMarker, preProcessSource);
          replaceOutputs.AddComputedOutputForSourceRoot(rootingMarker, output);
        }

        // Also fix up *.read.1.tlogs in the same way
        if (replaceInputs != null)
        {
          // The .i file was written by the compiler, not read as a dependency, so it is dropped
          // from this source's inputs.
          replaceInputs.RemoveDependencyFromEntry(source, new TaskItem(preProcessSource));
        }
      }
      catch (Exception e)
      {
        Log.LogErrorWithCodeFromResources("Move.Error", preProcessSource, output, e.Message);
        success = false;
      }

      return success;
    }

    private void ComputePreprocessedOutputFiles()
    {
      // Get the final output file name.
      // If the user overrode the object file name, use that to determine the final output file name.
      List<ITaskItem> outputFiles = new List<ITaskItem>();
      foreach (ITaskItem sourceItem in this.Sources)
      {
        // The ObjectFileName is applied to the source to get the name. If that name is not empty,
        // it is applied a second time in the same way.
        string outputFile1 = Helpers.GetOutputFileName(sourceItem.ItemSpec, ObjectFileName, "i");
        string outputFile;

        if (!String.IsNullOrEmpty(outputFile1))
        {
          outputFile = Helpers.GetOutputFileName(sourceItem.ItemSpec, outputFile1, "i");
        }
        else
        {
          outputFile = Helpers.GetOutputFileName(sourceItem.ItemSpec, ObjectFileName, "i");
        }

        string fullOutputFile = Path.GetFullPath(outputFile);
        // The full path is stored on the source, which is what ComputeOutOfDateSources checks with
        // File.Exists. The item created below keeps the path as it was given.
        sourceItem.SetMetadata("PreprocessOutputFile", fullOutputFile);

        TaskItem preprocessedItem = new TaskItem(outputFile);
        // The preprocessed item carries every metadata value of its source, ObjectFile included.
        sourceItem.CopyMetadataTo(preprocessedItem);

        outputFiles.Add(preprocessedItem);
      }
      preprocessOutput = outputFiles.ToArray();
    }

    private void ComputeObjectFiles()
    {
        // There is one entry per source, in the same order as Sources. The ObjectFiles output and
        // the ObjectFile metadata always hold the same name.
        ObjectFiles = new string[Sources.Length];
        int i = 0;
        foreach (ITaskItem sourceItem in this.Sources)
        {
            ObjectFiles[i] = Helpers.GetOutputFileName(sourceItem.ItemSpec, ObjectFileName, "obj");
            sourceItem.SetMetadata("ObjectFile", ObjectFiles[i]);
            ++i;
        }
    }

    // result of DPCPP preprocessing step
    private ITaskItem[] preprocessOutput = new ITaskItem[] { };


    /// <summary>
    /// A key present here means its setter has already deferred once. The next assignment, made by
    /// ReEvaluateParams, builds the real switch.
    /// </summary>
    private readonly Dictionary<string, object> taskParamValues = new Dictionary<string, object>();
    private void
      ConstructCommandTLog(ITaskItem[] upToDateSources, // can be null 
                           DependencyFilter inputFilter) // can be null
    {
      // Starts from the existing table, so sources not passed in keep their earlier command lines.
      IDictionary<string, string> newUpToDateCommands = MapSourcesToCommandLines();

      // Sources are excluded; each source is appended to the command line individually.
      string responseFileOnlyCommands = GenerateCommandLineExceptSwitches(new[] { "Sources" },
                                                                          CommandLineFormat.ForBuildLogging,
                                                                          EscapeFormat.Default);
      if (upToDateSources != null)
      {
        // The old commands are not just copied across because the command line being used
        // may have changed; it is recomputed for every up to date source.
        foreach (ITaskItem source in upToDateSources)
        {
          string fullPath = source.GetMetadata("FullPath");

          // we upcase the path, because we upcase the tlog input cache too
          if (inputFilter == null || inputFilter(fullPath))
          {
            // The path is upper-cased so it matches the tlog input cache, for example
            // "C:\SRC\FOO.CPP".
            newUpToDateCommands[FileTracker.FormatRootingMarker(source)] = responseFileOnlyCommands + " " + fullPath.ToUpperInvariant();
          }
          else
          {
            newUpToDateCommands.Remove(FileTracker.FormatRootingMarker(source));
          }
        }
      }

      WriteSourcesToCommandLinesTable(newUpToDateCommands);
    }

    private readonly System.Collections.ArrayList switchOrderList;
    private Dictionary<string, ITaskItem> trackedInputFilesToRemove;
    private Dictionary<string, ITaskItem> trackedOutputFilesToRemove;
    private IList<string> directoriesToFilterOut;

    private string[] objectFiles;
    private string[] browseInformationFiles;

    /// <summary>
    /// Returns false for outputs that must not be written to the write tlog.
    /// </summary>
    private bool OutputDependencyFilter(string fullOutputPath)
    {
      // Ignore files in the filtered directories.
      if (this.directoriesToFilterOut != null &&
        this.directoriesToFilterOut.Any(elem =>fullOutputPath.StartsWith(elem, StringComparison.OrdinalIgnoreCase)))
      {
        return false;
      }

      if (fullOutputPath.EndsWith(".TLH", StringComparison.OrdinalIgnoreCase) ||
          fullOutputPath.EndsWith(".TLI", StringComparison.OrdinalIgnoreCase) ||
          fullOutputPath.EndsWith(".DLL", StringComparison.OrdinalIgnoreCase) ||
          fullOutputPath.EndsWith(".DPI", StringComparison.OrdinalIgnoreCase) ||
          fullOutputPath.EndsWith(".SPI", StringComparison.OrdinalIgnoreCase) ||
          isFlexNetFile(fullOutputPath))
      {
        // Don't track these files.
        return false;
      }

      // Throws if trackedOutputFilesToRemove is null. ExecuteTool always builds it before saving
      // tlogs with this filter.
      return !this.trackedOutputFilesToRemove.ContainsKey(fullOutputPath);
    }

    /// <summary>
    /// Matches only files directly inside CommonApplicationData\FLEXnet, not files in its
    /// subdirectories.
    /// </summary>
    private static bool isFlexNetFile(string fullOutputPath)
    {
      string directoryWithFilename = Path.GetDirectoryName(fullOutputPath);

      return string.Compare(directoryWithFilename, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "FLEXnet"), StringComparison.OrdinalIgnoreCase) == 0;
    }

    /// <summary>
    /// Depends on trackedInputFilesToRemove being built in ExecuteTool before any tlog is saved.
    /// </summary>
    private bool InputDependencyFilter(string fullInputPath)
    {
      return !this.trackedInputFilesToRemove.ContainsKey(fullInputPath);
    }

    protected override bool
        ForcedRebuildRequired()
    {
        return base.ForcedRebuildRequired();
    }

    /// <summary>
    /// Additional options appended to the command line.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "ICVS")]
    public virtual string DPCPPVSOptions { get; set; }

    /// <summary>
    /// Specifies additional options, separating each option with a space.
    /// </summary>
    public virtual string DPCPPOptions { get; set; }

    /// <summary>
    /// The target platform for the build.
    /// </summary>
    public virtual string Platform { get; set; }

    /// <summary>
    /// Selects the compiler for the build. DPCPP2024, DPCPP2025 and DPCPP2026 are supported.
    /// </summary>
    public virtual string Compiler { get; set; }

    /// <summary>
    /// Project file path used when logging compiler messages.
    /// </summary>
    public virtual string ProjectFilePath { get; set; }

    /// <summary>
    /// Solution path. Empty string if standalone project is executed (.vcxproj)
    /// </summary>
    public virtual string SolutionPath { get; set; }
    
    /// <summary>
    /// Display information about targets and tools.
    /// </summary>
    public virtual bool SYCLShowVerboseInformation
    {
        get { return GetBoolProperty("SYCLShowVerboseInformation"); }
        set { SetBoolProperty("SYCLShowVerboseInformation", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// Select the type of debugging information generated by the compiler
    /// </summary>
    public virtual string DebugInformationFormat
    {
        get { return GetEnumProperty("DebugInformationFormat"); }
        set { SetEnumProperty("DebugInformationFormat", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// Compiler treats all warnings as errors.(/WX)
    /// </summary>
    public virtual bool TreatWarningAsError
    {
      get { return GetBoolProperty("TreatWarningAsError"); }

      set
      {
        // We expect that when TreatWarningAsError is true SwitchValue="/WX" and false SwitchValue="/WX-"
        ToolSwitch toolSwitch = SetBoolProperty("TreatWarningAsError", value, new ArrayList(), "/WX-");

        // /WX and /WX- should override each other
        toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("WX", "WX-"));
        toolSwitch.Overrides.AddLast(new KeyValuePair<string, string>("WX-", "WX"));
      }
    }

    /// <summary>
    /// Suppresses the display of the copyright banner when the compiler starts up and display of informational messages during compiling.
    /// (/nologo)
    /// </summary>
    public virtual bool SuppressStartupBanner
    {
        get { return GetBoolProperty("SuppressStartupBanner"); }
        set { SetBoolProperty("SuppressStartupBanner", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// This property gets or sets a value that adds additional security checks for unicode string handling
    /// </summary>
    public virtual bool CheckUnicodeSecurity
    {
        get { return GetBoolProperty("CheckUnicodeSecurity"); }

        set
    {
      // The first assignment is only stored; the switch is built when Execute replays it through
      // ReEvaluateParams.
      if (!this.taskParamValues.ContainsKey("CheckUnicodeSecurity"))
      {
        this.taskParamValues["CheckUnicodeSecurity"] = value;
        return;
      }

      SetBoolProperty("CheckUnicodeSecurity", value, new System.Collections.ArrayList());
        }
    }

    /// <summary>
    /// This property gets or sets the warning level for the SYCL tool.
  /// </summary>
    public virtual string SYCLWarningLevel
    {
      get { return GetEnumProperty("SYCLWarningLevel"); }
      set { SetEnumProperty("SYCLWarningLevel", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// This property gets or sets the optimization level for the SYCL tool.
    /// </summary>
    public virtual string SYCLOptimization
    {
      get { return GetEnumProperty("SYCLOptimization"); }
      set { SetEnumProperty("SYCLOptimization", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// This property gets or sets the early optimization level for the SYCL tool.
    /// </summary>
    public virtual string FSYCLEarlyOptimizations
    {
      get { return GetEnumProperty("FSYCLEarlyOptimizations"); }
      set { SetEnumProperty("FSYCLEarlyOptimizations", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// This property gets or sets the Optimization for Dead Arguments level for the SYCL tool.
    /// </summary>
    public virtual string FSYCLDeadArgsOptimization
    {
      get { return GetEnumProperty("FSYCLDeadArgsOptimization"); }
      set { SetEnumProperty("FSYCLDeadArgsOptimization", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// This property gets or sets the PGO optimization for the SYCL tool.
    /// </summary>
    public virtual bool PGOUsePreTrainedModel
    {
      get { return GetBoolProperty("PGOUsePreTrainedModel"); }
      set 
      {
        if (!this.taskParamValues.ContainsKey("PGOUsePreTrainedModel"))
        {
          this.taskParamValues["PGOUsePreTrainedModel"] = value;
          return;
        }
        // For DPCPP2023 no switch is built. An earlier switch with this name also stays in place.
        if (!string.Equals(this.Compiler, "DPCPP2023", StringComparison.OrdinalIgnoreCase))
        {
          SetBoolProperty("PGOUsePreTrainedModel", value, new System.Collections.ArrayList());
        }
      }
    }

    /// <summary>
    /// This property gets or sets the preprocessor definitions for the build.
    /// </summary>
    public virtual string[] PreprocessorDefinitions
    {
        get { return GetStringArrayProperty("PreprocessorDefinitions"); }
        set { SetStringArrayProperty("PreprocessorDefinitions", value, " ", new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// This property gets or sets the C++ Preprocessor macro names to undefine.
    /// </summary>
    public virtual string[] UndefinePreprocessorDefinitions
    {
        get { return GetStringArrayProperty("UndefinePreprocessorDefinitions"); }
        set { SetStringArrayProperty("UndefinePreprocessorDefinitions", value, " ", new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// This property gets or sets the PreprocessToFile value for the build.
    /// </summary>
    public virtual bool PreprocessToFile
    {
        get { return GetBoolProperty("PreprocessToFile"); }
        set { SetBoolProperty("PreprocessToFile", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// This property gets or sets the exception handling used during the build.
    /// </summary>
    public virtual string ExceptionHandling
    {
        get { return GetEnumProperty("ExceptionHandling"); }
        set { SetEnumProperty("ExceptionHandling", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// Set SYCL Compilation Options for Specific Target
    /// </summary>
    public virtual string SpecifySyclTargets
    {
        get { return GetEnumProperty("SpecifySyclTargets"); }
        set { SetEnumProperty("SpecifySyclTargets", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// Force SYCL Compilation for the selected target; ignored for DPCPP2022
    /// </summary>
    public virtual string SpecifySyclForceTarget
    {
      get { return GetEnumProperty("SpecifySyclForceTarget"); }
      set 
      {
        if (!this.taskParamValues.ContainsKey("SpecifySyclForceTarget"))
        {
          this.taskParamValues["SpecifySyclForceTarget"] = value;
          return;
        }

        // The same applies to DPCPP2022: the assignment is ignored, so no force-target switch is
        // emitted.
        if (!string.Equals(this.Compiler, "DPCPP2022", StringComparison.OrdinalIgnoreCase))
        {
          SetEnumProperty("SpecifySyclForceTarget", value, new System.Collections.ArrayList());
        }
      }
    }

    /// <summary>
    /// Specify SYCL Device Related Options for Frontend target
    /// </summary>
    public virtual string SpecifySyclFrontendTargetOptions
    {
      get { return GetStringProperty("SpecifySyclFrontendTargetOptions"); }
      set 
      {
        // This goes through GenerateCommandsAccordingToType in this class, which handles quoting
        // and the choice between "=" and a space.
        SetStringProperty("SpecifySyclFrontendTargetOptions",
        value,
        ToolSwitchType.String,
        null,
        new ArrayList());
      }
    }

    /// <summary>
    /// Specify SYCL Device Related Options for Frontend target on OpenMP
    /// </summary>
    public virtual string SpecifySyclFrontendTargetOptionsForOpenMP
    {
      get { return GetStringProperty("SpecifySyclFrontendTargetOptionsForOpenMP"); }
      set
      {
        SetStringProperty("SpecifySyclFrontendTargetOptionsForOpenMP",
        value,
        ToolSwitchType.String,
        null,
        new ArrayList());
      }
    }

    /// <summary>
    /// Enable FPGA Compilation for target devices
    /// </summary>
    public virtual bool EnableFPGACompilationAhead
    {
      get { return GetBoolProperty("EnableFPGACompilationAhead"); }
      set
      {
        SetBoolProperty("EnableFPGACompilationAhead", value, new System.Collections.ArrayList());
      }
    }

    /// <summary>
    /// Enable unnamed lambda objects for all files
    /// </summary>
    public virtual string FSYCLUnnamedLambda
    {
      get { return GetEnumProperty("FSYCLUnnamedLambda"); }
      set { SetEnumProperty("FSYCLUnnamedLambda", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// Support for the OpenMP programming model on the host
    /// </summary>
    public virtual string OpenMP
    {
        get { return GetEnumProperty("OpenMP"); }
        set { SetEnumProperty("OpenMP", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// Support for target offload from OpenMP regions
    /// </summary>
    public virtual string OpenMPOffloading
    {
      get { return GetEnumProperty("OpenMPOffloading"); }
      set { SetEnumProperty("OpenMPOffloading", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// Specify Buffers Size for OpenMP
    /// </summary>
    public virtual string SpecifyBuffersSizeForOpenMP
    {
      get { return GetEnumProperty("SpecifyBuffersSizeForOpenMP"); }
      set { SetEnumProperty("SpecifyBuffersSizeForOpenMP", value, new System.Collections.ArrayList()); }
    }

    /// <summary>
    /// The runtime library to link with.
    /// <p/>
    /// <remarks>Corresponds to the compiler's /MD and /MDd flags</remarks>
    /// </summary>
    public virtual string RuntimeLibrary
    {
      get
      {
        return IsPropertySet("RuntimeLibrary") ? ActiveToolSwitches["RuntimeLibrary"].Value : null;
      }

      set
      {
        // Only "MultiThreadedDLL" (/MD) and "MultiThreadedDebugDLL" (/MDd) are mapped.
        // ReadSwitchMap handles any other value.
        ActiveToolSwitches.Remove("RuntimeLibrary");
        var toolSwitch = new ToolSwitch(ToolSwitchType.String);
        toolSwitch.DisplayName = "Runtime Library";
        toolSwitch.Description = "Specify runtime library for linking.     (/MD, /MDd)";
        toolSwitch.ArgumentRelationList = new ArrayList();
        string[][] runtimeLibraryMap = new string[2][];
        string[] mdEntry = new string[2];
        mdEntry[0] = "MultiThreadedDLL";
        mdEntry[1] = "/MD";
        runtimeLibraryMap[0] = mdEntry;
        string[] mddEntry = new string[2];
        mddEntry[0] = "MultiThreadedDebugDLL";
        mddEntry[1] = "/MDd";
        runtimeLibraryMap[1] = mddEntry;
        toolSwitch.SwitchValue = this.ReadSwitchMap("RuntimeLibrary", runtimeLibraryMap, value);
        toolSwitch.Name = "RuntimeLibrary";
        toolSwitch.Value = value;
        toolSwitch.MultipleValues = true;
        this.ActiveToolSwitches.Add("RuntimeLibrary", toolSwitch);
        this.AddActiveSwitchToolValue(toolSwitch);
      }
}

    /// <summary>
    /// A list of strings that specify the directories the compiler searches for include files.
    /// <p/>
    /// <remarks>This value corresponds to the /I compiler setting.</remarks>
    /// </summary>
    public virtual string[] AdditionalIncludeDirectories
    {
      get
      {
        return this.IsPropertySet("AdditionalIncludeDirectories") ? this.ActiveToolSwitches["AdditionalIncludeDirectories"].StringList : null;
      }
      set
      {
        this.ActiveToolSwitches.Remove("AdditionalIncludeDirectories");
        var toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);
        toolSwitch.DisplayName = "Additional Include Directories";
        toolSwitch.Description = "Specifies one or more directories to add to the include path; separate with semi-colons if more than one.     (/I[path])";
        toolSwitch.ArgumentRelationList = new ArrayList();
        // Each directory in StringList is emitted with /I.
        toolSwitch.SwitchValue = "/I";
        toolSwitch.Name = "AdditionalIncludeDirectories";
        toolSwitch.StringList = value;
        this.ActiveToolSwitches.Add("AdditionalIncludeDirectories", toolSwitch);
        this.AddActiveSwitchToolValue(toolSwitch);
      }
    }

    /// <summary>
    /// Indicates that the build is running inside Visual Studio.
    /// </summary>
    public virtual bool BuildingInIde
    {
        get { return GetBoolProperty("BuildingInIde"); }
        set { SetBoolProperty("BuildingInIde", value, new ArrayList()); }
    }

    /// <summary>
    /// This property gets or sets the name of the obj/preprocess/assembly file name.
    /// </summary>
    public virtual string ObjectFileName
    {
      get
      {
        return this.IsPropertySet("ObjectFileName") ? this.ActiveToolSwitches["ObjectFileName"].Value : null;
      }
      set
      {
        this.ActiveToolSwitches.Remove("ObjectFileName");
        var toolSwitch = new ToolSwitch(ToolSwitchType.File);
        toolSwitch.DisplayName = "Object File Name";
        toolSwitch.Description = "Specifies a name to override the default object file name; can be file or directory name.     (/Fo[name])";
        toolSwitch.ArgumentRelationList = new ArrayList();
        // The value may be a file or a directory. Helpers.GetOutputFileName uses it to derive the
        // .obj and .i names.
        toolSwitch.SwitchValue = "/Fo";
        toolSwitch.Name = "ObjectFileName";
        toolSwitch.Value = value;
        this.ActiveToolSwitches.Add("ObjectFileName", toolSwitch);
        this.AddActiveSwitchToolValue(toolSwitch);
      }
    }

    /// <summary>
    /// Gets a value indicating whether the tool output is read as Unicode. This is necessary
    /// when parsing the output of the tool.
    /// </summary>
    /// <remarks>
    /// If the tool is being executed from the IDE with an older compiler, output will be Unicode
    /// </remarks>
    protected override bool UseUnicodeOutput
    {
        get
        {
            // This uses the same ordinal comparison as AlwaysAppend. Every supported compiler name
            // sorts at or after "DPCPP2023", so output is read as Unicode only for older names
            // when BuildingInIde is true.
            if (String.Compare(this.Compiler, "DPCPP2023", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }

            return BuildingInIde;
        }
    }

    /// <summary>
    /// Specify language standard to compile with
    /// </summary>
    public virtual string LanguageStandard
    {
      get { return GetEnumProperty("LanguageStandard"); }
      set
      {
        // This is deferred so the map below can depend on Compiler, whatever order the parameters
        // arrive in.
        if (!this.taskParamValues.ContainsKey("LanguageStandard"))
        {
          this.taskParamValues["LanguageStandard"] = value;
          return;
        }
        this.ActiveToolSwitches.Remove("LanguageStandard");
        var toolSwitch = new ToolSwitch(ToolSwitchType.String);
        toolSwitch.ArgumentRelationList = new System.Collections.ArrayList();

        string[][] languageStandard;
        // DPCPP2022 has no "stdcpp20" entry, so that value is not in its map.
        if (string.Equals(this.Compiler, "DPCPP2022", StringComparison.OrdinalIgnoreCase))
        {
          // "Default" maps to an empty switch, so no language standard is passed to the compiler.
          languageStandard = new string[][]{
            new string[] { "Default", "" },
            new string[] { "stdcpp14", SYCLProperties.GetSwitch("LanguageStandard") + "c++14"},
            new string[] { "stdcpp17", SYCLProperties.GetSwitch("LanguageStandard") + "c++17"},
            new string[] { "stdcpplatest", SYCLProperties.GetSwitch("LanguageStandard") + "c++latest" }
          };
        }
        else
        {
          languageStandard = new string[][]{
            new string[] { "Default", "" },
            new string[] { "stdcpp14", SYCLProperties.GetSwitch("LanguageStandard") + "c++14"},
            new string[] { "stdcpp17", SYCLProperties.GetSwitch("LanguageStandard") + "c++17"},
            new string[] { "stdcpp20", SYCLProperties.GetSwitch("LanguageStandard") + "c++20"},
            new string[] { "stdcpplatest", SYCLProperties.GetSwitch("LanguageStandard") + "c++latest" }
          };
        }

        toolSwitch.SwitchValue = this.ReadSwitchMap("LanguageStandard", languageStandard, value);
        toolSwitch.Name = "LanguageStandard";
        toolSwitch.Value = value;
        toolSwitch.MultipleValues = true;
        this.ActiveToolSwitches.Add("LanguageStandard", toolSwitch);
        this.AddActiveSwitchToolValue(toolSwitch);
      }
    }

    /// <summary>
    /// Behavior of the optimization report emitter.
    /// Specified (/Qopt-report:n), where
    /// "Disable" ( ),
    /// "Minimum" or "Level1" (:1),
    /// "Medium" or "Level2" (:2), or
    /// "Maximum" or "Level3" (:3). 
    ///</summary>
    public virtual string OptimizationDiagnosticLevel
    {
      get { return GetStringProperty("OptimizationDiagnosticLevel"); }
      set
      {
        if (!this.taskParamValues.ContainsKey("OptimizationDiagnosticLevel"))
        {
          this.taskParamValues["OptimizationDiagnosticLevel"] = value;
          return;
        }
        this.ActiveToolSwitches.Remove("OptimizationDiagnosticLevel");
        var toolSwitch = new ToolSwitch(ToolSwitchType.String);
        toolSwitch.DisplayName = "Optimization Diagnostic Level";
        toolSwitch.Description = "";
        toolSwitch.ArgumentRelationList = new ArrayList();
        // "MinimumN" and "LevelN" are aliases. For example "Medium" and "Level2" both give
        // "/Qopt-report:2". "Disable" gives no switch.
        string[][] diagnosticFormat = new string[][]
        {
            new string[] { "Disable", "" },
            new string[] { "Minimum", "/Qopt-report:1" },
            new string[] { "Medium", "/Qopt-report:2" },
            new string[] { "Maximum", "/Qopt-report:3" },
            new string[] { "Level1", "/Qopt-report:1" },
            new string[] { "Level2", "/Qopt-report:2" },
            new string[] { "Level3", "/Qopt-report:3" }
        };

        toolSwitch.SwitchValue = this.ReadSwitchMap("OptimizationDiagnosticLevel", diagnosticFormat, value);
        toolSwitch.Name = "OptimizationDiagnosticLevel";
        toolSwitch.Value = value;
        toolSwitch.MultipleValues = true;
        this.ActiveToolSwitches.Add("OptimizationDiagnosticLevel", toolSwitch);
        this.AddActiveSwitchToolValue(toolSwitch);
      }
    }

    /// <summary>
    /// Enable saving of optimization diagnostic messages to the file specified in the OptimizationDiagnosticsFile setting.
    /// <p />
    /// <remarks>
    /// This property corresponds to the /Qopt-report-file compiler flag.
    /// </remarks>
    /// </summary>    
    public virtual bool EmitOptimizationDiagnosticsToFile
    {
      get { return GetBoolProperty("EmitOptimizationDiagnosticsToFile"); }
      set
      {
        if (!this.taskParamValues.ContainsKey("EmitOptimizationDiagnosticsToFile"))
        {
          this.taskParamValues["EmitOptimizationDiagnosticsToFile"] = value;
          return;
        }

        this.ActiveToolSwitches.Remove("EmitOptimizationDiagnosticsToFile");
        var toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
        toolSwitch.DisplayName = "Emit Optimization Diagnostics to File";
        toolSwitch.Description = "Tells the compiler to send optimization diagnostics to the file specified in the Optimization Diagnostics File property.     (/Qopt-report-file)";
        toolSwitch.ArgumentRelationList = new ArrayList();
        // This switch is related to OptimizationDiagnosticsFile through an ArgumentRelation.
        toolSwitch.ArgumentRelationList.Add(new ArgumentRelation("OptimizationDiagnosticsFile", "true", false, ""));
        toolSwitch.SwitchValue = "/Qopt-report-file";
        toolSwitch.Name = "EmitOptimizationDiagnosticsToFile";
        toolSwitch.BooleanValue = value;
        this.ActiveToolSwitches.Add("EmitOptimizationDiagnosticsToFile", toolSwitch);
        this.AddActiveSwitchToolValue(toolSwitch);
      }
    }

    /// <summary>
    /// Specifies the name of the optimization report file.
    /// <p/>
    /// <remarks>
    /// This property corresponds to the compiler's /Qopt-report-file:<name> flag.
    /// </remarks>
    /// </summary>    
    public virtual string OptimizationDiagnosticsFile
    {
      get { return GetStringProperty("OptimizationDiagnosticsFile"); }
      set
      {
        if (!this.taskParamValues.ContainsKey("OptimizationDiagnosticsFile"))
        {
          this.taskParamValues["OptimizationDiagnosticsFile"] = value;
          return;
        }
        this.ActiveToolSwitches.Remove("OptimizationDiagnosticsFile");
        var toolSwitch = new ToolSwitch(ToolSwitchType.File);
        // With ":" as the separator, the file name is attached to its parent switch, giving
        // "/Qopt-report-file:<name>".
        toolSwitch.Separator = ":";
        toolSwitch.DisplayName = "Diagnostics File";
        toolSwitch.Description = "Specifies the name of the optimization report file.     (/Qopt-report-file:<name>)";
        // Its parent is EmitOptimizationDiagnosticsToFile, so the file name is tied to that
        // switch.
        toolSwitch.Parents.AddLast("EmitOptimizationDiagnosticsToFile");
        toolSwitch.ArgumentRelationList = new ArrayList();
        toolSwitch.Name = "OptimizationDiagnosticsFile";
        toolSwitch.Value = value;
        this.ActiveToolSwitches.Add("OptimizationDiagnosticsFile", toolSwitch);
        this.AddActiveSwitchToolValue(toolSwitch);
      }
    }

    #region Utilty Get/Set Methods
    private bool GetBoolProperty(string propertyName)
    {
        // A property that was never set reads as false. Its switch is simply absent from
        // ActiveToolSwitches.
        return (IsPropertySet(propertyName)) ? ActiveToolSwitches[propertyName].BooleanValue : false;
    }

    private ToolSwitch SetBoolProperty(string propertyName, bool value, ArrayList argumentRelationList, string reverseSwitchValue)
    {
        // Every setter removes the old switch first, so a property assigned twice keeps only the
        // last value and Add never sees a duplicate key.
        ActiveToolSwitches.Remove(propertyName);
        ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.Boolean);
        toolSwitch.ArgumentRelationList = argumentRelationList;
        // A property with no switch text in SYCLProperties gets a ToolSwitch whose SwitchValue is
        // never set here.
        if (!string.IsNullOrWhiteSpace(SYCLProperties.GetSwitch(propertyName)))
        {
            toolSwitch.SwitchValue = SYCLProperties.GetSwitch(propertyName);
        }

        if (reverseSwitchValue != null)
        {
            toolSwitch.ReverseSwitchValue = reverseSwitchValue;
        }

        toolSwitch.Name = propertyName;
        toolSwitch.BooleanValue = value;
        ActiveToolSwitches.Add(propertyName, toolSwitch);
        AddActiveSwitchToolValue(toolSwitch);

        return toolSwitch;
    }

    private ToolSwitch SetBoolProperty(string propertyName, bool value, ArrayList argumentRelationList)
    {
        return SetBoolProperty(propertyName, value, argumentRelationList, null);
    }

    private string GetEnumProperty(string propertyName)
    {
        return (IsPropertySet(propertyName)) ? ActiveToolSwitches[propertyName].Value : null;
    }

    private void SetEnumProperty(string propertyName, string value, ArrayList argumentRelationList)
    {
        ActiveToolSwitches.Remove(propertyName);
        ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.String);
        toolSwitch.ArgumentRelationList = argumentRelationList;

        // The text of the emitted switch comes from the SYCLProperties map for the given value.
        // The raw value is kept in Value for the getter.
        toolSwitch.SwitchValue = ReadSwitchMap(propertyName, SYCLProperties.GetSwitchMap(propertyName), value);
        toolSwitch.Name = propertyName;
        toolSwitch.Value = value;

        toolSwitch.MultipleValues = true;
        ActiveToolSwitches.Add(propertyName, toolSwitch);
        AddActiveSwitchToolValue(toolSwitch);
    }

    private string[] GetStringArrayProperty(string propertyName)
    {
        return (IsPropertySet(propertyName)) ? ActiveToolSwitches[propertyName].StringList : null;
    }

    private void SetStringArrayProperty(string propertyName, string[] value, string seperator, ArrayList argumentRelationList)
    {
        ActiveToolSwitches.Remove(propertyName);
        ToolSwitch toolSwitch = new ToolSwitch(ToolSwitchType.StringArray);

        toolSwitch.ArgumentRelationList = argumentRelationList;
        if (!string.IsNullOrWhiteSpace(SYCLProperties.GetSwitch(propertyName)))
        {
            string tempValue = null;
            tempValue = SYCLProperties.GetSwitch(propertyName);
            // Example: switch "/D" with separator " " gives "/D ", so each definition is written
            // as "/D NAME".
            if (seperator != null)
            {
                tempValue += seperator;
            }
            toolSwitch.SwitchValue = tempValue;
        }
        toolSwitch.Name = propertyName;
        toolSwitch.StringList = value;
        ActiveToolSwitches.Add(propertyName, toolSwitch);
        AddActiveSwitchToolValue(toolSwitch);
    }

    private void SetStringArrayProperty(string propertyName, string[] value, ArrayList argumentRelationList)
    {
        SetStringArrayProperty(propertyName, value, null, argumentRelationList);
    }

    private string GetStringProperty(string propertyName)
    {
        return (IsPropertySet(propertyName)) ? ActiveToolSwitches[propertyName].Value : null;
    }

    private void SetStringProperty(string propertyName, string value, ToolSwitchType switchType, string seperator, ArrayList argumentRelationList)
    {
        ActiveToolSwitches.Remove(propertyName);
        ToolSwitch toolSwitch = new ToolSwitch(switchType);
        toolSwitch.ArgumentRelationList = argumentRelationList;
        if (!string.IsNullOrWhiteSpace(SYCLProperties.GetSwitch(propertyName)))
        {
            toolSwitch.SwitchValue = SYCLProperties.GetSwitch(propertyName);
        }

        if (seperator != null)
        {
            toolSwitch.Separator = seperator;
        }
        toolSwitch.Name = propertyName;
        toolSwitch.Value = value;
        ActiveToolSwitches.Add(propertyName, toolSwitch);
        AddActiveSwitchToolValue(toolSwitch);
    }

    private void SetStringProperty(string propertyName, string value, ToolSwitchType switchType, ArrayList argumentRelationList)
    {
        SetStringProperty(propertyName, value, switchType, null, argumentRelationList);
    }

    private ITaskItem[] GetTaskItemArrayProperty(string propertyName)
    {
        return (IsPropertySet(propertyName)) ? ActiveToolSwitches[propertyName].TaskItemArray : null;
    }

    private void SetTaskItemArrayProperty(string propertyName, ITaskItem[] value, ToolSwitchType switchType, string seperator, bool required, ArrayList argumentRelationList)
    {
        ActiveToolSwitches.Remove(propertyName);
        ToolSwitch toolSwitch = new ToolSwitch(switchType);
        if (seperator != null)
        {
            toolSwitch.Separator = seperator;
        }
        toolSwitch.Required = required;
        toolSwitch.ArgumentRelationList = argumentRelationList;
        // The item array given is kept as is, not copied. AssignOutOfDateSources later replaces it
        // on the same switch.
        toolSwitch.TaskItemArray = value;
        ActiveToolSwitches.Add(propertyName, toolSwitch);
        AddActiveSwitchToolValue(toolSwitch);
    }

    private void SetTaskItemArrayProperty(string propertyName, ITaskItem[] value, ToolSwitchType switchType, bool required, ArrayList argumentRelationList)
    {
        SetTaskItemArrayProperty(propertyName, value, switchType, null, required, argumentRelationList);
    }
    #endregion

    /// <summary>
    /// Logs a single line of text output.
    /// </summary>
    /// <param name="singleLine">A single line of text.</param>
    /// <param name="messageImportance">The importance of the message.</param>
    protected override void LogEventsFromTextOutput(string singleLine, MessageImportance messageImportance)
    {
        // A null line is treated as a programming error and throws, rather than being logged.
        if (singleLine == null)
        {
            throw new ArgumentNullException("singleLine", "cannot be null");
        }

        // Parser.Parse returns null for a line that is not a diagnostic. A non-null result is
        // logged as a structured event with the project and solution paths.
        Parser.Parts parts = Parser.Parse(this.TaskResources, singleLine);

        // if it didn't provide parts and returned null, this is a simple message
        if (parts == null)
        {
            // While trackerError is positive, each empty line uses up one count and is dropped
            // without logging. Non-empty lines are always logged.
            if (trackerError > 0 && singleLine.Length == 0)
            {
                trackerError = trackerError - 1;
            }
            else
            {
                // simple output
                this.Log.LogMessage(messageImportance, singleLine);
            }
        }
        else
        {
            Parser.LogEvents(parts, Log, ProjectFilePath, SolutionPath);
        }
    }

    /// <summary>
    /// This is the number of empty output lines still to be dropped. Within this class it is only
    /// ever decremented, so it never goes below zero.
    /// </summary>
    int trackerError = 0;
  }
}

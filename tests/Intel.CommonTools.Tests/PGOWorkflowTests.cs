using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Intel.CommonTools;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell.Interop;
using Xunit;

// The PGO, hardware PGO and code coverage workflows of the common package. Their providers reach Visual Studio through
// ThreadHelper and run tools under a WPF progress dialog, and Mono has no WPF; nor does it treat the
// embedded VC project engine types of two assemblies as one. So the tests run what lies under them:
// the build settings of each phase and method, the build's end handed on, the settings file's format,
// the launch of an application, and the coverage workflow from its application runs to the merge, with
// its command lines run by the Debian LLVM tools.
[Collection("Visual Studio")]
public class PGOWorkflowTests
{
  public PGOWorkflowTests() => VsHost.Start();

  // A provider as far as its phase settings go (its constructor asks Visual Studio for the selection).
  static T Provider<T>() where T : DataProvider => (T)FormatterServices.GetUninitializedObject(typeof(T));

  static string PhaseSetting(PGOProvider provider, PGOOption phase) =>
    (string)typeof(PGOProvider).GetMethod("PGOPhaseToString", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(provider, new object[] { phase });

  class BuildResults : IDataProvider
  {
    public readonly List<SolutionBuildResult> Results = new List<SolutionBuildResult>();
    public void Run() { }
    public void Run(ProfilerPhases phases) { }
    public void OnSolutionBuildFinished(SolutionBuildResult result) => Results.Add(result);
  }

  [Fact]
  public void PhasesBuildWithTheMethodsSettingsAndTheBuildsEndMovesThemOn()
  {
    var pgo = Provider<PGOProvider>();
    pgo.SelectedPGOMethod = PGOMethod.InstrumentLLVM;
    Assert.Equal("PGOInstrumentLLVM", PhaseSetting(pgo, PGOOption.Instrument));
    Assert.Equal("PGOOptimizeLLVM", PhaseSetting(pgo, PGOOption.Optimize));
    pgo.SelectedPGOMethod = PGOMethod.InstrumentClang;
    Assert.Equal("PGOInstrument", PhaseSetting(pgo, PGOOption.Instrument));
    Assert.Equal("PGOOptimize", PhaseSetting(pgo, PGOOption.Optimize));
    // Hardware PGO samples: the build's instrumentation stays off (its own switches carry the phase).
    var hwpgo = Provider<HWPGOProvider>();
    hwpgo.SelectedPGOMethod = PGOMethod.HWPGOMaxFidelity;
    Assert.Equal(new[] { "Disabled", "Disabled" }, new[] { PhaseSetting(hwpgo, PGOOption.Instrument), PhaseSetting(hwpgo, PGOOption.Optimize) });

    // The build that a phase starts ends: its result goes to the provider, which moves on or stops.
    var provider = new BuildResults();
    IVsUpdateSolutionEvents build = new UpdateSolutionEventsHandler(provider);
    build.UpdateSolution_Done(1, 1, 0);
    build.UpdateSolution_Done(0, 1, 0);
    build.UpdateSolution_Done(0, 0, 1);
    Assert.Equal(new List<SolutionBuildResult> { SolutionBuildResult.Succeeded, SolutionBuildResult.Failed, SolutionBuildResult.Canceled }, provider.Results);
  }

  static string NewDirectory() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

  static CommonSettings RoundTrip(CommonSettings settings, string file)
  {
    var serializer = new XmlSerializer(typeof(CommonSettings));
    using (var stream = File.Create(file)) serializer.Serialize(stream, settings);
    using (var stream = File.OpenRead(file)) return (CommonSettings)serializer.Deserialize(stream);
  }

  [Fact]
  public void SettingsFileKeepsApplicationsProfileDirectoryPhasesAndEachToolsChoices()
  {
    var app = new AppDataViewModel { Application = "$(TargetPath)", Arguments = "-n 3", Directory = "$(ProjectDir)", Environment = "A=1", MergeEnvironment = true };
    app.PostRunApps.Add(new AppDataViewModel { Application = "post.exe", Arguments = "x" });
    var view = new DataViewModel { RunPhase1 = false, ProfileDirectory = @"$(ProjectDir)prof" };
    view.AppCollection.Add(app);
    var map = new SerializableDictionary<string, object> { { "cc_format", "text" }, { "cc_expansions", true } };
    var saved = new CommonSettings
    {
      Pgo = new PGOSettings { ViewModel = view, SelectedInstrumentOption = PGOMethod.InstrumentLLVM, InstrumentThreadSafe = true },
      HWPgo = new HWPGOSettings { SelectedInstrumentOption = PGOMethod.HWPGOMaxFidelity, SelectedHWProfileType = HWProfileType.ExecutionFrequencyAndBranchMispredict },
      CCov = new CodeCoverageSettings { ViewModel = new DataViewModel(), Dictionary = map }
    };

    var loaded = RoundTrip(saved, Path.Combine(NewDirectory(), "App.common.settings"));

    Assert.False(loaded.Pgo.ViewModel.RunPhase1);
    Assert.True(loaded.Pgo.ViewModel.RunPhase2 && loaded.Pgo.ViewModel.RunPhase3);
    Assert.Equal(@"$(ProjectDir)prof", loaded.Pgo.ViewModel.ProfileDirectory);
    var loadedApp = Assert.Single(loaded.Pgo.ViewModel.AppCollection);
    Assert.Equal(new[] { "$(TargetPath)", "-n 3", "$(ProjectDir)", "A=1" }, new[] { loadedApp.Application, loadedApp.Arguments, loadedApp.Directory, loadedApp.Environment });
    Assert.True(loadedApp.MergeEnvironment);
    Assert.Equal("post.exe", Assert.Single(loadedApp.PostRunApps).Application);
    Assert.Equal(PGOMethod.InstrumentLLVM, loaded.Pgo.SelectedInstrumentOption);
    Assert.True(loaded.Pgo.InstrumentThreadSafe);
    Assert.Equal(PGOMethod.HWPGOMaxFidelity, loaded.HWPgo.SelectedInstrumentOption);
    Assert.Equal(HWProfileType.ExecutionFrequencyAndBranchMispredict, loaded.HWPgo.SelectedHWProfileType);
    Assert.Equal("text", loaded.CCov.Dictionary["cc_format"]);
    Assert.Equal(true, loaded.CCov.Dictionary["cc_expansions"]);
  }

  // Runs a tool as the provider launches it (LaunchInfo, SetLaunchInfo), output captured.
  static (int exitCode, string output) Launch(string tool, string arguments, string directory)
  {
    var environment = new StringDictionary();
    foreach (System.Collections.DictionaryEntry variable in Environment.GetEnvironmentVariables()) environment[(string)variable.Key] = (string)variable.Value;
    var data = new AppDataViewModel { ApplicationExpanded = tool, ArgumentsExpanded = arguments, DirectoryExpanded = directory };
    using (var process = new Process())
    {
      process.StartInfo.SetLaunchInfo(new LaunchInfo(directory, environment, data));
      process.Start();
      string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
      process.WaitForExit();
      return (process.ExitCode, output);
    }
  }

  [Fact]
  public void ApplicationRunsWithItsArgumentsInItsWorkingFolderWithItsEnvironment()
  {
    string projectDir = NewDirectory();
    Directory.CreateDirectory(Path.Combine(projectDir, "run"));
    var environment = new StringDictionary { { "PATH", Environment.GetEnvironmentVariable("PATH") }, { "profile_kind", "instrumented" } };
    var data = new AppDataViewModel { ApplicationExpanded = "/bin/sh", ArgumentsExpanded = "-c \"pwd; echo $profile_kind $HOME; exit 3\"", DirectoryExpanded = "run" };
    using (var process = new Process())
    {
      process.StartInfo.SetLaunchInfo(new LaunchInfo(projectDir, environment, data));
      process.Start();
      string[] lines = process.StandardOutput.ReadToEnd().Split('\n');
      process.WaitForExit();
      // The folder relative to the project, and the given environment in place of the IDE's own
      // (names as a StringDictionary keeps them: lower case).
      Assert.Equal(Path.Combine(projectDir, "run"), lines[0]);
      Assert.Equal("instrumented", lines[1].Trim());
      Assert.Equal(3, process.ExitCode);
    }
  }

  // Work posted to the UI thread (the background worker's end), run when the test asks, on the test's
  // thread, which is Visual Studio's main thread here.
  class UIThread : SynchronizationContext
  {
    readonly BlockingCollection<Action> posted = new BlockingCollection<Action>();
    public override void Post(SendOrPostCallback callback, object state) => posted.Add(() => callback(state));
    public Exception RunNext() => posted.TryTake(out var work, 60000) ? Record.Exception(work) : new TimeoutException();
  }

  // The startup project in the given folder, as the DTE shows it. Mono cannot cast a shell object to
  // the VC project engine's embedded interfaces, so it stands as a C# project, whose directory the DTE
  // gives and whose text has no macros to expand; the tools' launch, for C++ projects alone, is left out.
  static ProjectEx StartupProject(string directory)
  {
    var fullPath = new VsHost.ShellObject(typeof(EnvDTE.Property));
    fullPath.Members["get_Value"] = args => directory + "/";
    var properties = new VsHost.ShellObject(typeof(EnvDTE.Properties));
    properties.Members["Item"] = args => fullPath.Object;
    var configuration = new VsHost.ShellObject(typeof(EnvDTE.Configuration));
    configuration.Members["get_ActiveConfiguration"] = args => configuration.Object;
    configuration.Members["get_PlatformName"] = args => "x64";
    var project = new VsHost.ShellObject(typeof(EnvDTE.Project));
    project.Members["get_ConfigurationManager"] = args => configuration.Object;
    project.Members["get_Kind"] = args => "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
    project.Members["get_Properties"] = args => properties.Object;
    return new ProjectEx((EnvDTE.Project)project.Object);
  }

  [Fact]
  public void CoverageRunsEachApplicationOnceThenMergesAndTheReportCountsEveryRun()
  {
    // App built as the coverage phase builds it: ICX's /fprofile-instr-generate=<profile dir>/App%p.profraw
    // and /fcoverage-mapping, given to clang.
    string profileDir = NewDirectory();
    File.WriteAllText(Path.Combine(profileDir, "app.c"), "#include <stdio.h>\n#include <stdlib.h>\nint square(int x) { return x * x; }\nint main(int argc, char **argv) {\n"
      + "  int n = atoi(argv[1]);\n  printf(\"input %d\\n\", n);\n  if (n < 0)\n    return 1;\n  return square(n) > 100;\n}\n");
    var (compiled, compilerOutput) = Launch("clang-14", "-fprofile-instr-generate=" + profileDir + "/App%p.profraw -fcoverage-mapping app.c -o app", profileDir);
    Assert.True(compiled == 0, compilerOutput);

    // The coverage provider at its application run (phase 2): App with two inputs, then the report.
    var thread = new UIThread();
    SynchronizationContext.SetSynchronizationContext(thread);
    VsHost.OnUIThread();
    var outputPane = new VsHost.ShellObject(typeof(IVsOutputWindowPane));
    outputPane.Members["OutputString"] = args => 0;
    var output = new VsHost.ShellObject(typeof(IVsOutputWindow));
    output.Members["GetPane"] = args => { args[1] = outputPane.Object; return 0; };
    VsHost.Services[typeof(SVsOutputWindow).GUID] = output.Object;
    var provider = Provider<CodeCoverageProvider>();
    DataProvider.StartupProject = StartupProject(profileDir);
    typeof(DataProvider).GetProperty("SelectedProjects").SetValue(provider, new List<ProjectEx> { DataProvider.StartupProject });
    provider.ViewModel = new DataViewModel { ProfileDirectory = profileDir };
    foreach (string input in new[] { "-3", "5" })
      provider.ViewModel.AppCollection.Add(new AppDataViewModel { ApplicationExpanded = Path.Combine(profileDir, "app"), ArgumentsExpanded = input, DirectoryExpanded = profileDir });
    provider.PropertiesMap = new SerializableDictionary<string, object> { { "cc_format", "text" }, { "pm_output_filename", "code coverage.profdata" } };
    typeof(CodeCoverageProvider).GetMethod("CreateProperties", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(provider, null);
    typeof(DataProvider).GetProperty("Logger", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(provider, new Logger(provider));
    // The applications' runner without its progress dialog (a WPF control, which Mono cannot build).
    var runner = (AppRunHelper)FormatterServices.GetUninitializedObject(typeof(AppRunHelper));
    foreach (var (field, value) in new (string, object)[] { ("provider", provider), ("standardOutputBuffer", new StringBuilder()), ("standardErrorBuffer", new StringBuilder()) })
      typeof(AppRunHelper).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(runner, value);
    typeof(DataProvider).GetField("applicationRunHelper", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(provider, runner);
    ActionHelper.CurrentAction = ProviderAction.RunApplication;
    try
    {
      // The applications run while the dialog would show (Mono cannot show it, and says so), and their
      // end comes back to the workflow on the UI thread.
      Assert.Contains("Presentation", Record.Exception(() => provider.RunPhase()).Message);
      // The UI thread's work (output printed while the next application waits, then the run's end).
      while (ActionHelper.CurrentAction == ProviderAction.SaveRunLog)
        Assert.Null(thread.RunNext());
    }
    finally
    {
      SynchronizationContext.SetSynchronizationContext(null);
      VsHost.Services.Clear();
    }

    // Each application ran once and wrote its own profile; the run was logged and the workflow went
    // on to the merge, whose tools run here with the command lines it made.
    Assert.Equal(2, Directory.GetFiles(profileDir, "App*.profraw").Length);
    string log = File.ReadAllText(Path.Combine(profileDir, provider.Title + ".log"));
    Assert.Contains("SaveRunLog: done", log);
    // Each application's output reached the log, the last one's too.
    Assert.Contains("input -3", log);
    Assert.Contains("input 5", log);
    Assert.Equal(ProviderAction.CodeCoverage, ActionHelper.CurrentAction);
    var (merged, mergeOutput) = Launch("llvm-profdata", "merge " + provider.ProfmergeCommandLine + " " + string.Join(" ", Directory.GetFiles(profileDir, "*.profraw")), profileDir);
    Assert.True(merged == 0, mergeOutput);
    var (shown, reportOutput) = Launch("llvm-cov", "show " + provider.CodeCovCommandLine + " -output-dir=\"code coverage\" -object app", profileDir);
    Assert.True(shown == 0, reportOutput);
    // Both runs count: every line of app.c ran (the last run alone leaves the early return out).
    Assert.Matches(@"app\.c(\s+\S+){7}\s+0\s+100\.00%", File.ReadAllText(Path.Combine(profileDir, "code coverage", "index.txt")));
  }
}

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Intel.CommonTools;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell.Interop;
using Xunit;

// The PGO, hardware PGO and code coverage workflows (001). Their providers reach Visual Studio through
// ThreadHelper and run tools under a WPF progress dialog, and Mono has no WPF; nor does it treat the
// embedded VC project engine types of two assemblies as one. So the tests run what lies under them:
// the build settings of each phase and method, the build's end handed on, the settings file's format,
// the launch of an application, and the coverage command lines, run by the Debian LLVM tools.
public class PGOWorkflowTests
{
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

  [Fact]
  public void SavedCoverageOptionsMakeTheMergeAndReportCommandLinesThatLlvmRuns()
  {
    // The options as the settings file gives them back, loaded into a provider: the command lines follow them.
    var saved = RoundTrip(new CommonSettings { CCov = new CodeCoverageSettings { Dictionary = new SerializableDictionary<string, object> { { "cc_format", "html" }, { "cc_expansions", true } } } },
      Path.Combine(NewDirectory(), "App.common.settings"));
    var provider = Provider<CodeCoverageProvider>();
    provider.PropertiesMap = saved.CCov.Dictionary;
    typeof(CodeCoverageProvider).GetMethod("CreateProperties", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(provider, null);
    Assert.Equal(" -o \"codecov.profdata\"", provider.ProfmergeCommandLine);
    Assert.Equal(" -instr-profile=codecov.profdata -format=\"html\" -show-expansions", provider.CodeCovCommandLine);

    // A small instrumented program and the profile of one run, in the profile directory.
    string profileDir = NewDirectory();
    File.WriteAllText(Path.Combine(profileDir, "app.c"), "int f(int x) { return x ? 1 : 2; }\nint main(void) { return f(0); }\n");
    var (compiled, compilerOutput) = Launch("clang-14", "-c -fprofile-instr-generate -fcoverage-mapping app.c -o app.o", profileDir);
    Assert.True(compiled == 0, compilerOutput);
    File.WriteAllText(Path.Combine(profileDir, "App.profraw"), "main\n# Func Hash:\n24\n# Num Counters:\n1\n# Counter Values:\n1\n\n");

    // The provider's own argument order; the Windows tools expand "*.profraw" themselves, here it is named.
    var (merged, mergeOutput) = Launch("llvm-profdata", "merge " + provider.ProfmergeCommandLine + " App.profraw", profileDir);
    Assert.True(merged == 0, mergeOutput);
    var (shown, reportOutput) = Launch("llvm-cov", "show " + provider.CodeCovCommandLine + " -output-dir=\"code coverage\" -object app.o", profileDir);
    Assert.True(shown == 0, reportOutput);
    Assert.True(File.Exists(Path.Combine(profileDir, "code coverage", "index.html")));
  }
}

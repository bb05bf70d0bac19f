using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using EnvDTE;
using Intel.CommonTools;
using Intel.Misc.Utilities;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using Xunit;

// A solution build with optimization reports, as the common package meets it: the shell's build
// events reach IntelCommonPkg and its CompilerReportProvider, each C++ project's reports go through
// Intel.Compiler.IDE.OptReports.DB into <solution>.db3, and at the build's end the report windows read the database into the
// tables and rows they show. Visual Studio's objects (solution, projects, window frames) are shell
// objects answering the members the path reads; the windows' WPF content is not built (Mono has no WPF).
[Collection("Visual Studio")]
public class ReportBuildTests : IDisposable
{
  const string FilterKey = @"Software\Microsoft\VisualStudio\18.0\OptReport";
  IntelCommonPkg package;
  System.Collections.Generic.Dictionary<string, VsHost.ShellObject> projects;
  InlineReportViewModel inlineModel;
  readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

  public ReportBuildTests()
  {
    VsHost.Start();
    Registry.CurrentUser.DeleteSubKeyTree(FilterKey, false);
  }

  public void Dispose()
  {
    Registry.CurrentUser.DeleteSubKeyTree(FilterKey, false);
    VsHost.Dte.Members.Clear();
    VsHost.Services.Clear();
  }

  static object Set(object target, string name, object value)
  {
    for (var type = target.GetType(); ; type = type.BaseType)
    {
      var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
      if (field != null)
      {
        field.SetValue(target, value);
        return target;
      }
    }
  }

  static void Raise(IntelCommonPkg package, string handler, params object[] args) =>
    typeof(IntelCommonPkg).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(package, args);

  // A C++ project of the solution, by its unique name.
  VsHost.ShellObject Project(string name)
  {
    string file = Path.Combine(Directory.CreateDirectory(Path.Combine(root, name)).FullName, name + ".vcxproj");
    var project = new VsHost.ShellObject(typeof(EnvDTE.Project));
    project.Members["get_Kind"] = args => "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
    project.Members["get_Name"] = args => name;
    project.Members["get_FullName"] = args => file;
    // No items: the inline report's rows ask their project for its files.
    var items = new VsHost.ShellObject(typeof(ProjectItems));
    items.Members["GetEnumerator"] = args => new object[0].GetEnumerator();
    project.Members["get_ProjectItems"] = args => items.Object;
    return project;
  }

  // Solution App (projects A and B, by their unique names) open, with the package's report windows
  // made, and built; the Optimization Report window's view model comes back.
  OptReportViewModel Build()
  {
    VsHost.OnUIThread();
    projects = new[] { "A", "B" }.ToDictionary(name => Path.Combine(name, name + ".vcxproj"), Project);
    var solution = new VsHost.ShellObject(typeof(Solution));
    solution.Members["get_FullName"] = args => Path.Combine(root, "App.sln");
    solution.Members["get_IsOpen"] = args => true;
    VsHost.Dte.Members["get_Solution"] = args => solution.Object;
    var shellSolution = new VsHost.ShellObject(typeof(IVsSolution));
    shellSolution.Members["GetProjectOfUniqueName"] = args =>
    {
      var hierarchy = new VsHost.ShellObject(typeof(IVsHierarchy));
      hierarchy.Members["GetProperty"] = property => { property[2] = projects[(string)args[0]].Object; return 0; };
      args[1] = hierarchy.Object;
      return 0;
    };
    VsHost.Services[typeof(SVsSolution).GUID] = shellSolution.Object;

    package = new IntelCommonPkg();
    var options = new Options();
    options.AddProperty<bool>("ShowCompilerInlineReport", true, "General", "Inline", "Shows the inline report");
    options.AddProperty<bool>("ShowCompilerOptReport", true, "General", "Optimization", "Shows the optimization report");
    var provider = new CompilerReportProvider(package, options);
    typeof(IntelCommonPkg).GetProperty("ReportsProvider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(package, provider);

    // The report windows as the shell makes them when the provider asks: each in its frame, with its
    // control's view model and the empty tables OnToolWindowCreated gives the provider.
    var model = new OptReportViewModel(provider);
    var optPane = Set(Set(FormatterServices.GetUninitializedObject(typeof(OptReportPane)), "provider", provider), "adornmentLocation", OPTREPLOC.All);
    Set(optPane, "control", Set(FormatterServices.GetUninitializedObject(typeof(OptReportToolWindow)), "viewModel", model));
    model.ContextFilter.OnUpdateFilter += (EventHandler<TEventAtgs<bool>>)Delegate.CreateDelegate(typeof(EventHandler<TEventAtgs<bool>>), optPane, "UpdateFilter");
    provider.LoopBasedHeaderMessagesInToolWindowTable = new TagsCollection();
    provider.LoopBasedHeaderMessagesInAdornmentTable = new TagsCollection();
    provider.LoopBasedMessagesInToolWindowTable = new System.Collections.ObjectModel.Collection<LoopBasedDetailedMessage>();
    provider.LoopBasedMessagesInAdornmentTable = new System.Collections.ObjectModel.Collection<LoopBasedDetailedMessage>();
    provider.SimpleMessagesTable = new System.Collections.ObjectModel.Collection<SimpleDetailedMessage>();
    var inlineFilter = new InlineReportContextFilter(null);
    var inlineControl = Set(Set(Set(FormatterServices.GetUninitializedObject(typeof(InlineReportToolWindow)), "provider", provider),
      "viewModel", inlineModel = new InlineReportViewModel(inlineFilter)), "<filter>k__BackingField", inlineFilter);
    var inlinePane = Set(Set(FormatterServices.GetUninitializedObject(typeof(InlineReportPane)), "provider", provider), "control", inlineControl);
    provider.InlineMessagesTable = new KeyedCollectionExtension<uint, InliningData>(data => data.Id);
    var frame = new VsHost.ShellObject(typeof(IVsWindowFrame2));
    frame.Members["Advise"] = args => { args[1] = 1u; return 0; };
    frame.Members["Show"] = args => 0;
    var windows = typeof(Package).GetProperty("ToolWindows", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(package);
    foreach (var pane in new[] { Set(optPane, "frame", frame.Object), Set(inlinePane, "frame", frame.Object) })
      windows.GetType().GetMethod("GetLazyToolWindowPane").Invoke(windows, new object[] { pane.GetType().GUID, 0, (Func<Task<ToolWindowPane>>)(() => Task.FromResult((ToolWindowPane)pane)) });

    BuildSolution(true);
    return model;
  }

  // A solution build: A's compiler writes an .optrpt (unless told not to), B's an .opt.yaml (a
  // vectorized loop, and heavy inlined into main).
  void BuildSolution(bool withA)
  {
    string a = Path.Combine(root, "A", "a.cpp");
    Raise(package, "buildEvents_OnBuildBegin", vsBuildScope.vsBuildScopeSolution, vsBuildAction.vsBuildActionBuild);
    Raise(package, "buildEvents_OnBuildProjConfigBegin", projects.Keys.First(), "Release|x64", "x64", "Release|x64");
    if (withA)
      Parse(projects.Keys.First(), "a.optrpt",
        "LOOP BEGIN at " + a + "(12,5)",
        "   remark #15300: LOOP WAS VECTORIZED",
        "LOOP END",
        "",
        "LOOP BEGIN at " + a + "(30,5)",
        "   remark #16200: OpenMP DEFINED LOOP WAS PARALLELIZED",
        "   remark #25436: completely unrolled by 4",
        "LOOP END",
        "",
        a + "(20,5):remark #34051: REGISTER ALLOCATION",
        "Compiler generated:remark #34051: REGISTER ALLOCATION");
    Raise(package, "buildEvents_OnBuildProjConfigBegin", projects.Keys.Last(), "Release|x64", "x64", "Release|x64");
    Parse(projects.Keys.Last(), "b.opt.yaml", "--- !Passed", "Pass: loop-vectorize", "Name: Vectorized", "DebugLoc: { File: b.cpp, Line: 7, Column: 3 }", "Function: main",
      "Args:", "  - String: 'vectorized loop'", "...",
      "--- !Passed", "Pass: inline", "Name: Inlined", "DebugLoc: { File: b.cpp, Line: 8, Column: 10 }", "Function: main",
      "Args:", "  - Callee: heavy", "  - String: ' inlined into '", "  - Caller: main", "    DebugLoc: { File: b.cpp, Line: 5, Column: 0 }", "...");
    Raise(package, "buildEvents_OnBuildDone", vsBuildScope.vsBuildScopeSolution, vsBuildAction.vsBuildActionBuild);
  }

  // A project's build done: its compiler's report goes through the reports database's parser as the provider's
  // OnCppBuildProjConfigDone hands it on. That method cannot run under Mono: it passes its VC project
  // engine configuration to Intel.Misc.Utilities' PropHelper, and Mono does not unify the interop types that each
  // assembly embeds (the call's signature is not found).
  void Parse(string project, string report, params string[] lines)
  {
    string file = Path.Combine(root, Path.GetDirectoryName(project), report);
    File.WriteAllLines(file, lines);
    if (report.EndsWith(".optrpt"))
      Intel.Compiler.IDE.OptReports.DB.MessageParser.ParseOptReports(new[] { file }, Path.Combine(root, "App.sln"), Path.Combine(root, project), "Level3");
    else
      Intel.Compiler.IDE.OptReports.DB.MessageParser.ParseICXOptReports(new[] { file }, Path.Combine(root, "App.sln"), Path.Combine(root, project), "Level3");
  }

  static string[] Rows(OptReportViewModel model) =>
    model.Messages.Select(message => (message is LoopBasedHeaderMessage ? "" : "  ") + message.Position.ShortFilePath + "(" + message.Position.Line + ") " + message.Message).ToArray();

  [Fact]
  public void SolutionBuildReportsOfEveryProjectFillTheOptimizationReportWindowAndTheNextBuildReplacesThem()
  {
    var model = Build();
    var provider = IntelCommonPkg.Package.ReportsProvider;

    Assert.True(File.Exists(Path.Combine(root, "App.db3")));
    Assert.Equal(new[] { "REGISTER ALLOCATION", "REGISTER ALLOCATION" }, provider.SimpleMessagesTable.Select(message => message.Message));
    // A remark at a compiler-generated position is flagged so: its text names no line.
    var generated = provider.SimpleMessagesTable.Last();
    Assert.True(generated.Position.CompilerGenerated);
    Assert.Equal("34051: REGISTER ALLOCATION", generated.AnnotationMessage);
    Assert.Equal(new[] { "LOOP WAS VECTORIZED", "OpenMP DEFINED LOOP WAS PARALLELIZED", "completely unrolled by 4", "vectorized loop" },
      provider.LoopBasedMessagesInToolWindowTable.Select(message => message.Message));
    Assert.Equal(new[] { OptReportPhase.VEC, OptReportPhase.OMP, OptReportPhase.Loop, OptReportPhase.VEC },
      provider.LoopBasedMessagesInToolWindowTable.Select(message => message.Component).ToArray());
    Assert.Equal("B", provider.LoopBasedMessagesInToolWindowTable.Last().ProjectName);
    // The notes: one per noted line of each file.
    Assert.Equal(new[] { "a.cpp(12)", "a.cpp(30)", "b.cpp(7)", "a.cpp(20)", "Compiler generated(0)" },
      provider.LoopBasedHeaderMessagesInAdornmentTable.Select(tag => Path.GetFileName(tag.Location.Key) + "(" + tag.Location.Value + ")"));

    // The window's rows: the simple messages, then each loop with its remarks.
    Assert.Equal(new[] { "  a.cpp(20) REGISTER ALLOCATION", "  Compiler generated(0) REGISTER ALLOCATION", "a.cpp(12) MAIN LOOP", "  a.cpp(12) LOOP WAS VECTORIZED", "a.cpp(30) MAIN LOOP",
      "  a.cpp(30) OpenMP DEFINED LOOP WAS PARALLELIZED", "  a.cpp(30) completely unrolled by 4", "b.cpp(7) MAIN LOOP", "  b.cpp(7) vectorized loop" }, Rows(model));
    Assert.Equal(new[] { "VEC (2)", "OMP (1)", "Loop (1)", "CG (2)", "PGO (0)" }, new[] { model.ContextFilter.VECFilterButtonText,
      model.ContextFilter.OMPFilterButtonText, model.ContextFilter.LoopFilterButtonText, model.ContextFilter.CGFilterButtonText, model.ContextFilter.PGOFilterButtonText });

    // The next build's first project cleans the database: A's old reports go.
    BuildSolution(false);
    Assert.Equal(new[] { "b.cpp(7) MAIN LOOP", "  b.cpp(7) vectorized loop" }, Rows(model));
    Assert.Empty(provider.SimpleMessagesTable);
  }

  [Fact]
  public void KindSearchAndFileFiltersNarrowTheRowsAndEachKindIsCountedInItsOwnTable()
  {
    var model = Build();
    var filter = model.ContextFilter;
    Func<string[]> captions = () => new[] { filter.OMPFilterButtonText, filter.VECFilterButtonText, filter.CGFilterButtonText };

    // The search text keeps the matching remarks under their loops; a kind's filtered count and its
    // total come from the same table (OMP remarks are loop remarks).
    filter.searchPatternFilter.SearchString = "openmp";
    Assert.Equal(new[] { "a.cpp(30) MAIN LOOP", "  a.cpp(30) OpenMP DEFINED LOOP WAS PARALLELIZED" }, Rows(model));
    Assert.Equal(new[] { "OMP (1)", "VEC (0 of 2)", "CG (0 of 2)" }, captions());
    // The .opt.yaml remark has its pass's kind (VEC), so it is searched and counted with the others.
    filter.searchPatternFilter.SearchString = "vectorized";
    Assert.Equal(new[] { "a.cpp(12) MAIN LOOP", "  a.cpp(12) LOOP WAS VECTORIZED", "b.cpp(7) MAIN LOOP", "  b.cpp(7) vectorized loop" }, Rows(model));
    filter.searchPatternFilter.SearchString = "";
    Assert.Equal(9, model.Messages.Count);
    Assert.Equal(new[] { "OMP (1)", "VEC (2)", "CG (2)" }, captions());

    // A hidden kind leaves the rows and the editor notes, the other kinds' .opt.yaml rows stay; the choice is kept.
    filter.ShowOMPReport = false;
    Assert.Equal(new[] { "  a.cpp(20) REGISTER ALLOCATION", "  Compiler generated(0) REGISTER ALLOCATION", "a.cpp(12) MAIN LOOP", "  a.cpp(12) LOOP WAS VECTORIZED",
      "a.cpp(30) MAIN LOOP", "  a.cpp(30) completely unrolled by 4", "b.cpp(7) MAIN LOOP", "  b.cpp(7) vectorized loop" }, Rows(model));
    Assert.Equal(new[] { true, false, true, true }, IntelCommonPkg.Package.ReportsProvider.LoopBasedMessagesInAdornmentTable.Select(message => message.IsVisible).ToArray());
    Assert.Equal("False", Registry.GetValue(@"HKEY_CURRENT_USER\" + FilterKey, "showOMPReport", null));
    filter.ShowOMPReport = true;

    // The file scope: the document open in the editor.
    var document = new VsHost.ShellObject(typeof(Document));
    document.Members["get_FullName"] = args => Path.Combine(root, "B", "b.cpp");
    document.Members["get_Name"] = args => "b.cpp";
    VsHost.Dte.Members["get_ActiveDocument"] = args => document.Object;
    filter.ShowForCurrentDocument = true;
    Assert.Equal(new[] { "b.cpp(7) MAIN LOOP", "  b.cpp(7) vectorized loop" }, Rows(model));
  }

  [Fact]
  public void WhereInlinedOnAnOptYamlRoutineShowsItsCalls()
  {
    Build();
    // Command 273 on "int heavy(int)" in b.cpp: the .opt.yaml node holds the bare callee.
    IntelCommonPkg.Package.ReportsProvider.ShowInlineReport(new RoutineFilterInfo { RoutineName = "int heavy(int)", RoutineFile = Path.Combine(root, "B", "b.cpp"), RoutineStartLine = 1, RoutineEndLine = 3 });
    var main = inlineModel.Functions.Single();
    Assert.Equal(("main", "heavy"), (main.Data.Name, main.Children.Single().Data.Name));
  }
}

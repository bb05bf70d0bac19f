using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Intel.CommonTools;
using Intel.Misc.Utilities;
using System.Collections.ObjectModel;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Xunit;

// The optimization report window, editor notes and margin marks of the common package. The panes,
// notes and margin are WPF and Visual Studio parts, so the tests run what lies under them: the
// tables the provider holds, the filters and view models that read them, and TagsCollection.
// Messages are made as the panes make them from the database rows, without their Visual Studio
// project lookup.
public class ReportTests
{
  static readonly string Source = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "a.cpp");
  static readonly string Header = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "b.h");

  static T Make<T>(object values)
  {
    var message = (T)FormatterServices.GetUninitializedObject(typeof(T));
    foreach (var value in values.GetType().GetProperties())
    {
      var property = typeof(T).GetProperty(value.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      property.DeclaringType.GetProperty(value.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(message, value.GetValue(values));
    }
    return message;
  }

  static Position At(string file, int line) =>
    (Position)Activator.CreateInstance(typeof(Position), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { file, line, 1, null }, null);

  static SimpleDetailedMessage Simple(string id, string text, int line, int number) =>
    Make<SimpleDetailedMessage>(new { MessageId = id, Message = text, Component = PhaseRanges.GetPhaseById(id), Position = At(Source, line), ProjectName = "App", Number = number, MessageKind = OptReportMessageKind.CategorizedMessage });

  static LoopBasedHeaderMessage Loop(int loopId, int line, int number, Position callSite = null) =>
    Make<LoopBasedHeaderMessage>(new { LoopId = loopId, Message = "LOOP", Component = OptReportPhase.Undefined, Position = At(callSite == null ? Source : Header, line), ProjectName = "App", Number = number, MessageId = "00000",
      IsInlined = callSite != null, CallerSitePosition = callSite ?? At(Source, 0), MessageKind = OptReportMessageKind.LoopBasedHeader });

  static LoopBasedDetailedMessage Remark(int loopId, string id, string text, int line, int number) =>
    Make<LoopBasedDetailedMessage>(new { LoopId = loopId, MessageId = id, Message = text, Component = PhaseRanges.GetPhaseById(id), Position = At(Source, line), ProjectName = "App", Number = number, CallerSitePosition = At(Source, 0), MessageKind = OptReportMessageKind.LoopBasedMessage });

  [Fact]
  public void RemarkNumbersMapToTheirPhases()
  {
    Assert.Equal(new[] { OptReportPhase.VEC, OptReportPhase.OMP, OptReportPhase.PAR, OptReportPhase.Loop, OptReportPhase.Offload, OptReportPhase.PGO, OptReportPhase.CG, OptReportPhase.Undefined, OptReportPhase.Undefined },
      new[] { "15300", "16200", "17108", "25436", "26001", "30010", "34051", "00000", "x" }.Select(PhaseRanges.GetPhaseById).ToArray());
    // An .opt.yaml record's code is its pass name.
    Assert.Equal(new[] { OptReportPhase.VEC, OptReportPhase.OMP, OptReportPhase.Loop, OptReportPhase.PGO, OptReportPhase.CG, OptReportPhase.Undefined },
      new[] { "slp-vectorizer", "openmp-opt", "loop-unroll", "pgo-icall-prom", "regalloc", "inline" }.Select(PhaseRanges.GetPhaseById).ToArray());
  }

  [Fact]
  public void MessagesGroupByFileAndLineAndInlinedLoopsFollowTheNoteLocation()
  {
    var tags = new TagsCollection();
    tags.Add(Loop(1, 12, 1));
    tags.Add(Simple("34051", "REGISTER ALLOCATION", 12, 2));
    tags.Add(Simple("34051", "REGISTER ALLOCATION", 20, 3));
    Assert.Equal(new[] { 12, 20 }, tags.Select(tag => tag.Location.Value));
    Assert.Equal(new[] { 2, 1 }, tags.Select(tag => tag.CategorizedMessages.Count));
    Assert.All(tags, tag => Assert.Equal(Source, tag.Location.Key, StringComparer.OrdinalIgnoreCase));

    // A loop of b.h inlined at a.cpp line 40: noted at its own code (Caller) or at the call site.
    var inlined = Loop(2, 14, 4, At(Source, 40));
    tags.AddAnnotation(inlined, OPTREPLOC.Caller);
    Assert.Equal((Header, 14), (tags.Last().Location.Key, tags.Last().Location.Value));
    Assert.Equal(MessageSite.Callee, inlined.Site);
    Assert.EndsWith("a.cpp(40,1)", inlined.InlinedLink);
    tags.Clear();
    tags.AddAnnotation(inlined, OPTREPLOC.Callee);
    Assert.Equal((Source, 40), (tags.Single().Location.Key, tags.Single().Location.Value));
    // The note at the call site links to the loop's own line and column.
    Assert.EndsWith("b.h(14,1)", inlined.InlinedLink);
  }

  // The package's report provider, as IntelCommonPkg hands it to the windows, notes and margin.
  static CompilerReportProvider Provider()
  {
    var provider = new CompilerReportProvider(null, new Options());
    var package = FormatterServices.GetUninitializedObject(typeof(IntelCommonPkg));
    typeof(IntelCommonPkg).GetField("package", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, package);
    typeof(IntelCommonPkg).GetProperty("ReportsProvider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(package, provider);
    provider.LoopBasedMessagesInAdornmentTable = new Collection<LoopBasedDetailedMessage>();
    return provider;
  }

  static InliningData Node(uint id, uint parent, string prefix, string name, int line, uint footnote = 0) =>
    Make<InliningData>(new { ReportID = 1u, Id = id, ParentId = parent, Prefix = prefix, Name = name, Position = At(Source, line), IsExternal = prefix == "EXTERN:", FootNoteId = footnote });

  [Fact]
  public void InlineTreeShowsTheRoutineAtTheCaretOrWhereItWasInlined()
  {
    var provider = Provider();
    var table = new KeyedCollectionExtension<uint, InliningData>(data => data.Id);
    foreach (var node in new[] { Node(1, 0, "", "main()", 5), Node(2, 1, "-> INLINE:", "foo(int)", 7), Node(3, 2, "EXTERN:", "printf", 8),
      Node(4, 1, "-> NOFORCE:", "bar", 9, 1), Node(5, 0, "", "other()", 50), Node(6, 5, "-> INLINE:", "foo(int)", 52) })
      table.Add(node);
    provider.InlineMessagesTable = table;
    provider.InlineFootnotesTable = new[] { Make<InliningFootnotesData>(new { ReportID = 1u, FootnoteId = 1u, Footnote = "The callee is larger than the limit." }) };

    // The window's filter and view model; the filter's constructor takes the WPF window, so the
    // filter gets its provider and search box here.
    var filter = (InlineReportContextFilter)FormatterServices.GetUninitializedObject(typeof(InlineReportContextFilter));
    typeof(InlineReportContextFilter).GetField("provider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(filter, provider);
    typeof(InlineReportContextFilter).GetProperty("searchPatternFilter").SetValue(filter, new SearchPatternFilter("inlineReportSearchFilter") { SearchString = "" });
    var model = new InlineReportViewModel(filter);
    filter.UpdateLocalFilter();
    Assert.Equal(new[] { "main()", "other()" }, model.Functions.Select(node => node.Data.Name));
    var main = model.Functions[0];
    Assert.Equal(new[] { "foo(int)", "bar" }, main.Children.Select(node => node.Data.Name));
    Assert.Equal("printf", main.Children[0].Children.Single().Data.Name);
    Assert.Equal("The callee is larger than the limit.", main.Children[1].Footnote);
    Assert.Null(main.Children[0].Children.Single().GotoSourceLineCommand);

    // The routine at the caret: its own report only.
    filter.SetFilter(new RoutineFilterInfo { RoutineName = "int main()", RoutineFile = Source, RoutineStartLine = 4, RoutineEndLine = 20, IsRoutine = true });
    Assert.Equal("main()", model.Functions.Single().Data.Name);
    Assert.Equal(3, model.Functions.Single().Children.Sum(node => 1 + node.Children.Count));

    // Where it was inlined: every call of foo, under the routines that call it.
    filter.SetFilter(new RoutineFilterInfo { RoutineName = "void foo(int)", RoutineFile = Header, RoutineStartLine = 1, RoutineEndLine = 3, IsRoutine = false });
    Assert.Equal(new[] { "main()", "other()" }, model.Functions.Select(node => node.Data.Name));
    Assert.All(model.Functions, node => Assert.Equal("foo(int)", node.Children.Single().Data.Name));
    Assert.Empty(model.Functions[0].Children[0].Children);

    // The search text keeps the matching calls with the routines above them.
    filter.SetFilter(null);
    filter.searchPatternFilter.SearchString = "PRINTF";
    filter.UpdateLocalFilter();
    Assert.Equal("printf", model.Functions.Single().Children.Single().Children.Single().Data.Name);
    filter.searchPatternFilter.SearchString = "";
    filter.UpdateLocalFilter();
    Assert.Equal(2, model.Functions.Count);
  }

  [Fact]
  public void NoteShowsTheCountOfVisibleMessagesAndAToolTipOfAtMost23Lines()
  {
    var provider = Provider();
    var tags = new TagsCollection();
    var loop = Loop(7, 12, 1);
    var registers = Simple("34051", "REGISTER ALLOCATION", 12, 2);
    tags.Add(loop);
    tags.Add(registers);
    for (int i = 0; i < 30; i++)
      provider.LoopBasedMessagesInAdornmentTable.Add(Remark(7, "15300", "remark " + i, 12, 3 + i));
    provider.LoopBasedMessagesInAdornmentTable.Add(Remark(8, "15300", "other loop", 40, 40));

    var tag = new Intel.CommonTools.Tags.AnnotationTag(tags.Single(), false);
    var model = new Intel.CommonTools.Annotations.AdornmentViewModel(tag, null);
    Assert.Equal("No optimization notes", model.AnnotationHeader);
    loop.IsVisible = true;
    Assert.Equal("1 optimization note", model.AnnotationHeader);
    registers.IsVisible = true;
    Assert.Equal("2 optimization notes", model.AnnotationHeader);

    // Expanded, the note shows its tree and no tool tip; collapsed, the tool tip lists the loop's
    // remarks under it, cut after 22 lines.
    Assert.Null(model.ToolTipMessage);
    model.IsReportExpanded = false;
    var lines = model.ToolTipMessage.TrimEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
    Assert.Equal(23, lines.Length);
    Assert.StartsWith("LOOP", lines[0]);
    Assert.Equal("    15300: remark 0 at (12, 1)", lines[1]);
    Assert.Equal("...", lines[22]);
    Assert.DoesNotContain(lines, line => line.Contains("other loop"));
  }

  [Fact]
  public void MarginMarksTheVisibleNotesOfItsBuffer()
  {
    var tags = new TagsCollection();
    // A loop of b.h inlined at a.cpp line 12, noted at the call site.
    var loop = Loop(1, 40, 1, At(Source, 12));
    var registers = Simple("34051", "REGISTER ALLOCATION", 20, 2);
    var hidden = Simple("34051", "HIDDEN", 30, 3);
    tags.AddAnnotation(loop, OPTREPLOC.Callee); tags.Add(registers); tags.Add(hidden);
    loop.IsVisible = registers.IsVisible = true;

    // The editor's buffer of 100 lines and its overview-mark tags: one AnnotationTag per noted line.
    ITextSnapshot snapshot = null;
    snapshot = Fake<ITextSnapshot>(call => call == "get_Length" ? 1000 : call == "get_LineCount" ? (object)100 : null);
    var buffer = Fake<ITextBuffer>(call => snapshot);
    var aggregator = Fake<ITagAggregator<IOverviewMarkTag>>(call => call == "GetTags"
      ? tags.Select(data => (IMappingTagSpan<IOverviewMarkTag>)new MappingTagSpan<IOverviewMarkTag>(Fake<IMappingSpan>(c => null), new Intel.CommonTools.Tags.AnnotationTag(data, true))).ToList()
      : null);

    var model = new Intel.CommonTools.Navigation.NavigationMarginViewModel(buffer, aggregator);
    Assert.Equal(new[] { 12, 20 }, model.Tags.Select(data => data.Location.Value));
    Assert.Equal(100, model.LineCount);
    Assert.Equal(2, model.MarkCount);
    Assert.Equal("34051: REGISTER ALLOCATION", model.GetTooltipMessage(model.Tags[1]).Split(' ')[0] + " REGISTER ALLOCATION");
    // The tool tip holds the whole note, with the link text the note shows.
    Assert.Equal("LOOP -  inlined from b.h(40,1)", model.GetTooltipMessage(model.Tags[0]));

    // A note made visible shows up when the tags change.
    hidden.IsVisible = true;
    model.OnTagsChanged(null, null);
    Assert.Equal(new[] { 12, 20, 30 }, model.Tags.Select(data => data.Location.Value));
  }

  // An editor object answering each call through the given function.
  static T Fake<T>(Func<string, object> answer) => (T)new FakeObject(typeof(T), answer).GetTransparentProxy();

  class FakeObject : RealProxy
  {
    readonly Func<string, object> answer;
    public FakeObject(Type type, Func<string, object> answer) : base(type) { this.answer = answer; }
    public override IMessage Invoke(IMessage message)
    {
      var call = (IMethodCallMessage)message;
      return new ReturnMessage(answer(call.MethodName), null, 0, call.LogicalCallContext, call);
    }
  }
}

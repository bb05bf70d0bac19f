using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Intel.CommonTools;
using Intel.Misc.Utilities;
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
}

/*
 * Tests the path from optimization reports to database rows. Each test writes report text (classic
 * .optrpt or YAML records) into a fresh temporary project folder and passes it to MessageParser.
 * It then reads the rows back through the DBUtilities singleton, either as DataRows or with typed
 * casts. The database file sits next to the solution with a db3 extension. The tests check which
 * table each kind of remark lands in, how inlining trees link parent and child, that cleaning and
 * reparsing rebuilds the same rows, and how missing, truncated or malformed input is handled.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Intel.Misc.Utilities;
using Xunit;

namespace Intel.Compiler.IDE.OptReports.DB.Tests
{
    /// <summary>
    /// Reports made in a temporary solution folder are parsed as the common package's CompilerReportProvider
    /// parses them and read back as its panes read them. The parser and the database are
    /// process-wide singletons, so the tests stay in this one class and run one at a time.
    /// </summary>
    public class OptReportsDatabaseTests
    {
        /// <summary>
        /// The solution sits at the temporary root, and the project and source sit in its App
        /// subfolder. The source file is never created; the reports only name its path.
        /// </summary>
        private readonly string solution;
        private readonly string project;
        private readonly string source;

        public OptReportsDatabaseTests()
        {
            // xUnit builds the class once per test, and a dash-free GUID gives each test its own
            // root, so each test's database file is new.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "App"));
            solution = Path.Combine(root, "App.sln");
            project = Path.Combine(root, "App", "App.vcxproj");
            source = Path.Combine(root, "App", "a.cpp");
        }

        /// <summary>
        /// Files go beside the project, with lines joined by '\n' and a final newline.
        /// </summary>
        private string Write(string name, params string[] lines)
        {
            string path = Path.Combine(Path.GetDirectoryName(project), name);
            File.WriteAllText(path, string.Join("\n", lines) + "\n");
            return path;
        }

        private string OptReport()
        {
            return Write("a.optrpt",
                "INLINING OPTION VALUES:",
                "    -inline-factor: 100",
                "    -inline-max-size: 230",
                "",
                source + "(5,1):INLINING REPORT: (main()) [1/2=50.0%]",
                "  " + source + "(7,3):(1)-> INLINE: foo(int) (isz = 7) (sz = 12)",
                "  " + source + "(70000,3):(2)-> EXTERN: printf",
                "  " + source + "(9,3):(1)-> NOFORCE: bar",
                "    [[Callee is too large <1>]]",
                "",
                "LOOP BEGIN at " + source + "(12,5)",
                "<Multiversioned v1>",
                "   remark #15300: LOOP WAS VECTORIZED",
                "   LOOP BEGIN at " + source + "(14,9) inlined into " + source + "(40,2)",
                "      remark #25436: completely unrolled by 4",
                "   LOOP END",
                "LOOP END",
                "",
                source + "(20,5):remark #34051: REGISTER ALLOCATION",
                "",
                "INLINING FOOTNOTES:",
                "",
                "<1> The callee is larger than the",
                "limit.");
        }

        /// <summary>
        /// The table name is looked up from the enum, so the query reads every column of every row.
        /// </summary>
        private static DataRow[] Rows(DBTableType table)
        {
            return DBUtilities.GetInstance().RetrieveDataFromTable("SELECT * FROM [" + DbTables.GetTableNameByType(table) + "]").AsEnumerable().ToArray();
        }

        private static InlineRow[] InlineRows()
        {
            // Read with the casts of the common package's InlineReportPane.GetInliningData.
            return DBUtilities.GetInstance().RetrieveDataFromTableNew("SELECT * FROM [" + DbTables.GetTableNameByType(DBTableType.InlineMessages) + "]",
                r => new InlineRow((string)r["Name"], r["Prefix"] as string ?? string.Empty, (uint)r["Line"], (uint)r["Level"], (bool)r["IsExternal"], (bool)r["IsInlined"], r["Reason"] as string, (uint)r["InlineFootnote"], r["ParentId"] as string, (string)r["ID"])).ToArray();
        }

        /// <summary>
        /// The typed view of one inlining row. Line, level and footnote are unsigned, and prefix,
        /// reason and parent id may be absent.
        /// </summary>
        private sealed class InlineRow
        {
            internal readonly string Name, Prefix, Reason, ParentId, Id;
            internal readonly uint Line, Level, Footnote;
            internal readonly bool IsExternal, IsInlined;

            internal InlineRow(string name, string prefix, uint line, uint level, bool isExternal, bool isInlined, string reason, uint footnote, string parentId, string id)
            {
                Name = name; Prefix = prefix; Line = line; Level = level; IsExternal = isExternal; IsInlined = isInlined; Reason = reason; Footnote = footnote; ParentId = parentId; Id = id;
            }
        }

        [Fact]
        public void OptReportBecomesRowsInTheTablesThePanesRead()
        {
            MessageParser.ParseOptReports(new[] { OptReport() }, solution, project, "Level3");

            // The database is named after the solution, here App.db3 in the root folder.
            Assert.True(File.Exists(Path.ChangeExtension(solution, "db3")));
            Assert.True(DBUtilities.GetInstance().CheckTablePresens(DBTableType.All));

            // Loop headers and their remarks, as OptReportPane reads them; the inner loop was
            // inlined, so it and its remark carry the call site.
            var headers = Rows(DBTableType.LoopBasedHeaderMessages).OrderBy(r => r.Field<int>("Line")).ToArray();
            // The outer loop's annotation line becomes its header message. The inner loop has no
            // annotation, so it gets "MAIN LOOP". Ordering by line puts 12 before 14.
            Assert.Equal(new[] { "<Multiversioned v1>", "MAIN LOOP" }, headers.Select(r => r.Field<string>("Message")));
            Assert.Equal(new[] { 12, 14 }, headers.Select(r => r.Field<int>("Line")));
            Assert.All(headers, r => Assert.Equal("a.cpp", r.Field<string>("File")));
            // File keeps only the file name, and Project is stored relative to the solution
            // folder: root/App/App.vcxproj becomes App/App.vcxproj.
            Assert.All(headers, r => Assert.Equal(Path.Combine("App", "App.vcxproj"), r.Field<string>("Project")));
            Assert.Equal(new[] { 0, 1 }, headers.Select(r => r.Field<int>("IsInlined")));
            Assert.Equal(40, headers[1].Field<int>("InlineLine"));
            var remarks = Rows(DBTableType.LoopBasedMessages).OrderBy(r => r.Field<int>("Line")).ToArray();
            Assert.Equal(new[] { "LOOP WAS VECTORIZED", "completely unrolled by 4" }, remarks.Select(r => r.Field<string>("Message")));
            // The remark number is stored as a string, without the '#'.
            Assert.Equal(new[] { "15300", "25436" }, remarks.Select(r => r.Field<string>("Code")));
            Assert.All(remarks, r => Assert.Equal(OutputCategory.Remark, r.Field<OutputCategory>("Category")));
            // Each remark carries its loop's LoopID, so the two sequences match pair by pair.
            Assert.Equal(headers.Select(r => r.Field<string>("LoopID")), remarks.Select(r => r.Field<string>("LoopID")));

            // A remark outside the loops is a simple message.
            var simple = Assert.Single(Rows(DBTableType.CategorizedMessages));
            Assert.Equal("REGISTER ALLOCATION", simple.Field<string>("Message"));
            Assert.Equal(20, simple.Field<int>("Line"));
            // The remark outside the loops comes from the same report file, so it shares the loop
            // header's ReportID.
            Assert.Equal(headers[0].Field<uint>("ReportID"), simple.Field<uint>("ReportID"));

            // The inlining tree, with a line past 65535, the reason and its footnote.
            var nodes = InlineRows();
            Assert.Equal(new[] { "main()", "foo(int)", "printf", "bar" }, nodes.Select(n => n.Name));
            Assert.Equal(new uint[] { 0, 1, 2, 1 }, nodes.Select(n => n.Level));
            Assert.Equal(new uint[] { 5, 7, 70000, 9 }, nodes.Select(n => n.Line));
            Assert.Equal(new[] { false, true, false, false }, nodes.Select(n => n.IsInlined));
            Assert.True(nodes[2].IsExternal);
            Assert.Equal(nodes[1].Id, nodes[2].ParentId);
            Assert.Equal(nodes[0].Id, nodes[3].ParentId);
            // The reason is the text inside [[ ]] without its <1> marker; the marker becomes
            // footnote number 1.
            Assert.Equal("Callee is too large", nodes[3].Reason);
            Assert.Equal(1u, nodes[3].Footnote);

            var options = Assert.Single(Rows(DBTableType.InlineOptions));
            // Option lines lose their leading spaces and each ends with Environment.NewLine. The
            // heading and the blank line are left out.
            Assert.Equal("-inline-factor: 100" + Environment.NewLine + "-inline-max-size: 230" + Environment.NewLine, options.Field<string>("Data"));
            var footnote = Assert.Single(Rows(DBTableType.InlineFootnote));
            Assert.Equal(1u, footnote.Field<uint>("FootnoteID"));
            // The two lines of footnote <1> are joined with a single space.
            Assert.Equal("The callee is larger than the limit.", footnote.Field<string>("InlineFootnote"));
        }

        [Fact]
        public void OptYamlRecordsBecomeRowsInTheSameTables()
        {
            // LLVM-style records, each between "---" and "...". The tag (Passed, Analysis, Missed,
            // Failure) and the Pass name decide which table a record lands in.
            string records = Write("a.opt.yaml",
                "--- !Passed",
                "Pass:            loop-vectorize",
                "Name:            Vectorized",
                "DebugLoc:        { File: a.cpp, Line: 12, Column: 5 }",
                "Function:        main",
                "Args:",
                "  - String:          'vectorized loop (vectorization width: '",
                "  - VectorizationFactor: '4'",
                "  - String:          ')'",
                "...",
                "--- !Analysis",
                "Pass:            loop-unroll",
                "Name:            Note",
                "DebugLoc:        { File: a.cpp, Line: 12, Column: 5 }",
                "Function:        main",
                "Args:",
                "  - String:          'not unrolled'",
                "...",
                "--- !Passed",
                "Pass:            inline",
                "Name:            Inlined",
                "DebugLoc:        { File: a.cpp, Line: 7, Column: 3 }",
                "Function:        main",
                "Args:",
                "  - Callee:          foo",
                "    DebugLoc:        { File: a.cpp, Line: 2, Column: 0 }",
                "  - String:          ' inlined into '",
                "  - Caller:          main",
                "    DebugLoc:        { File: a.cpp, Line: 5, Column: 0 }",
                "...",
                "--- !Missed",
                "Pass:            inline",
                "Name:            NoDefinition",
                "DebugLoc:        { File: a.cpp, Line: 8, Column: 3 }",
                "Function:        main",
                "Args:",
                "  - Callee:          printf",
                "  - String:          ' will not be inlined into '",
                "  - Caller:          main",
                "...",
                "--- !Failure",
                "Pass:            transform-warning",
                "Name:            FailedRequestedVectorization",
                "DebugLoc:        { File: a.cpp, Line: 20, Column: 5 }",
                "Function:        main",
                "Args:",
                "  - String:          'loop not vectorized'",
                "...");

            MessageParser.ParseICXOptReports(new[] { records }, solution, project, "Level2");

            // Both loop remarks share the header of their loop position.
            var header = Assert.Single(Rows(DBTableType.LoopBasedHeaderMessages));
            Assert.Equal("MAIN LOOP", header.Field<string>("Message"));
            Assert.Equal(12, header.Field<int>("Line"));
            Assert.Equal("a.cpp", header.Field<string>("File"));
            var remarks = Rows(DBTableType.LoopBasedMessages);
            // The message joins the Args values in order: 'vectorized loop (vectorization width: '
            // + '4' + ')' gives "vectorized loop (vectorization width: 4)". Code holds the pass
            // name.
            Assert.Equal(new[] { "vectorized loop (vectorization width: 4)", "not unrolled" }, remarks.Select(r => r.Field<string>("Message")));
            Assert.Equal(new[] { "loop-vectorize", "loop-unroll" }, remarks.Select(r => r.Field<string>("Code")));
            Assert.All(remarks, r => Assert.Equal(header.Field<string>("LoopID"), r.Field<string>("LoopID")));

            // The inliner's remarks are the tree of their caller.
            var nodes = InlineRows();
            Assert.Equal(new[] { "main", "foo", "printf" }, nodes.Select(n => n.Name));
            Assert.Equal(new uint[] { 5, 7, 8 }, nodes.Select(n => n.Line));
            Assert.Equal(new[] { "", "INLINE", "" }, nodes.Select(n => n.Prefix));
            Assert.All(nodes.Skip(1), n => Assert.Equal(nodes[0].Id, n.ParentId));
            // The reason joins the Args: "printf" + " will not be inlined into " + "main".
            Assert.Equal("printf will not be inlined into main", nodes[2].Reason);

            // Other remarks are simple messages; a failure is a warning.
            var simple = Assert.Single(Rows(DBTableType.CategorizedMessages));
            Assert.Equal("loop not vectorized", simple.Field<string>("Message"));
            Assert.Equal(OutputCategory.Warning, simple.Field<OutputCategory>("Category"));
            Assert.Equal(20, simple.Field<int>("Line"));
        }

        [Fact]
        public void NextBuildReplacesTheRowsOfTheSameReports()
        {
            string report = OptReport();
            MessageParser.ParseOptReports(new[] { report }, solution, project, "Level3");
            // Row counts are taken per table in enum order, for comparison after the rebuild.
            int[] counts = DbTables.GetDBTableValues(DBTableType.All).Select(t => Rows(t).Length).ToArray();

            // What CompilerReportProvider.OnBuildProjConfigBegin does before the next build.
            Assert.True(DBUtilities.GetInstance().CheckTablePresens(DBTableType.All));
            DBUtilities.GetInstance().CleanTables(DBTableType.All);
            DBUtilities.GetInstance().CleanServiceTableRecord();
            // After the tables and the service record are cleaned, every table must be empty
            // before the reparse.
            Assert.True(DBUtilities.GetInstance().IsEmptyTable(DBTableType.All));
            MessageParser.ParseOptReports(new[] { report }, solution, project, "Level3");

            // Equal counts show that the reparse neither duplicates nor loses rows.
            Assert.Equal(counts, DbTables.GetDBTableValues(DBTableType.All).Select(t => Rows(t).Length));
        }

        [Fact]
        public void MalformedBlocksAndFilesTakeTheirErrorPaths()
        {
            // Only missing files: no database is made.
            MessageParser.ParseOptReports(new[] { source + ".optrpt" }, solution, project, "Level3");
            MessageParser.ParseICXOptReports(new[] { source + ".opt.yaml" }, solution, project, "Level3");
            // A parse that finds no readable input does not create the database file at all.
            Assert.False(File.Exists(Path.ChangeExtension(solution, "db3")));

            // A loop block without its "at" line stores nothing, and does not repeat the block
            // before it.
            string report = Write("b.optrpt",
                "LOOP BEGIN at " + source + "(12,5)",
                "   remark #15300: LOOP WAS VECTORIZED",
                "LOOP END",
                "LOOP BEGIN",
                "   remark #15344: loop was not vectorized",
                "LOOP END");
            // A records file cut short is skipped; the next file still counts.
            string broken = Write("b.opt.yaml", "--- !Missed", "Pass: gvn", "Args:", "  - String: 'load not", "");
            // A complete Missed record that is not on a loop lands in the simple-message table.
            string records = Write("c.opt.yaml", "--- !Missed", "Pass: gvn", "Name: LoadClobbered", "DebugLoc: { File: a.cpp, Line: 3, Column: 1 }", "Args:", "  - String: 'load clobbered'", "...");
            MessageParser.ParseOptReports(new[] { report }, solution, project, "Level3");
            MessageParser.ParseICXOptReports(new[] { broken, records }, solution, project, "Level3");

            // Only the first block yields a header, so the block without a position adds nothing
            // of its own.
            Assert.Single(Rows(DBTableType.LoopBasedHeaderMessages));
            Assert.Equal("LOOP WAS VECTORIZED", Assert.Single(Rows(DBTableType.LoopBasedMessages)).Field<string>("Message"));
            // The truncated file adds no row, and the valid file read after it still does.
            Assert.Equal("load clobbered", Assert.Single(Rows(DBTableType.CategorizedMessages)).Field<string>("Message"));
            // A query that fails (a table that is not there) reads as no rows.
            Assert.Empty(DBUtilities.GetInstance().RetrieveDataFromTable("SELECT * FROM [NoSuchTable]").AsEnumerable());
        }

        [Fact]
        public void PlainLineAfterALoopRemarkIsNotTheLoopsAnnotation()
        {
            // The third line has neither a remark number nor angle brackets.
            string report = Write("d.optrpt",
                "LOOP BEGIN at " + source + "(12,5)",
                "   remark #15300: LOOP WAS VECTORIZED",
                "   unroll factor set to 2",
                "LOOP END");
            MessageParser.ParseOptReports(new[] { report }, solution, project, "Level3");

            // The header stays "MAIN LOOP", so the plain line was not taken as the loop's
            // annotation.
            Assert.Equal("MAIN LOOP", Assert.Single(Rows(DBTableType.LoopBasedHeaderMessages)).Field<string>("Message"));
        }

        [Fact]
        public void MovedSolutionLeavesItsOldDatabaseAlone()
        {
            string report = OptReport();
            MessageParser.ParseOptReports(new[] { report }, solution, project, "Level3");
            // Closing the database releases its file, so the folder can be moved.
            DBUtilities.GetInstance().CloseDB();

            string oldRoot = Path.GetDirectoryName(solution);
            string newRoot = oldRoot + "-moved";
            // The whole root moves, App.db3 included.
            Directory.Move(oldRoot, newRoot);
            string movedSolution = Path.Combine(newRoot, "App.sln");
            MessageParser.ParseOptReports(new[] { Path.Combine(newRoot, "App", "a.optrpt") }, movedSolution, Path.Combine(newRoot, "App", "App.vcxproj"), "Level3");

            // Parsing under the new solution path must not create a database at the old path.
            Assert.False(File.Exists(Path.ChangeExtension(solution, "db3")));
            // The moved database holds the rows of both parses.
            Assert.Equal(2, Rows(DBTableType.CategorizedMessages).Length);
        }
    }
}

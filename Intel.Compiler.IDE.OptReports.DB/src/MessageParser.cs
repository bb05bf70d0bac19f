/*
 * Reads compiler optimization report files and turns them into rows of one in-memory
 * OptReportsDataBase, which is committed through DBUtilities and then cleared. For text reports,
 * each file is read whole. A balancing regex first pulls out the loop blocks and parses them line
 * by line. The loop text is then removed, and the remaining lines go through a line state machine
 * that picks inline options, footnotes, inlining trees, dead static functions or one-line
 * diagnostics. Each parser returns a row, and ProcessDataRow folds rows into tables using the
 * shared static header, tree and footnote state, so rows must arrive in file order. YAML records
 * build the same tables directly.
 */
namespace Intel.Compiler.IDE.OptReports.DB
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection.Emit;
    using System.Text;
    using System.Text.RegularExpressions;
    using DB.Resources;
    using Intel.Misc.Utilities;
    using YamlDotNet.Core;
    using YamlDotNet.RepresentationModel;

    /// <summary>
    /// Every field is static, so two parse runs at the same time would share one set of block
    /// flags, pending headers and tables.
    /// </summary>
    public static class MessageParser
    {
        /// <summary>
        /// Multiline lets ^ and $ match at line breaks. The parsers are fed single lines, so these
        /// anchors normally mean the start and end of that line.
        /// </summary>
        private static readonly RegexOptions myRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Multiline;

        /// <summary>
        /// The source position may be the compiler-generated marker, a drive-style path whose colon
        /// follows one word character, or any text. Then come the inlining start marker, the
        /// function name in parentheses (nested parameter lists are allowed), an optional
        /// cloned-from name and an optional bracketed progress value.
        /// </summary>
        private static Regex markerBeginInliningBlockExpression = new Regex("^(?<SOURCEPOSITION>" + Resources.Resources.MarkerCompilerGenerated + @"|\w:[^:]*|\s*.*)(:*)?" + Resources.Resources.MarkerInliningStart + @":\s*\((?<FUNCNAME>[^\(]*(?:\(.*\))*)\) (" + Resources.Resources.MarkerClonedFrom + @" (?<CLONEDFUNCNAME>.*) )?(\[(?<PROGRESS>.*)\])?$", myRegexOptions);
        /// <summary>
        /// Uses the same source-position prefix as the inlining begin pattern, followed by the dead
        /// static function marker and the function name in parentheses up to the end of the line.
        /// </summary>
        private static Regex markerDeadStaticFunctionExpression = new Regex("^(?<SOURCEPOSITION>" + Resources.Resources.MarkerCompilerGenerated + @"|\w:[^:]*|\s*.*)(:)?" + Resources.Resources.MarkerDeadStaticFunction + @":\s*\((?<FUNCNAME>.*)\)\s*$", myRegexOptions);
        /// <summary>
        /// This field and the pattern fields below that start as null are built by the first method
        /// that needs them and are then kept for later calls.
        /// </summary>
        private static Regex markerBodyInliningBlockExpression = null;
        private static Regex markerEndInliningBlockExpression = null;
        private static Regex markerBeginLoopBlockLongExpression = null;
        private static Regex markerBeginLoopBlockShortExpression = null;
        private static Regex originCategoryCodeTextExpressionNew = null;
        private static Regex oneLineDiagnosticsExpression = null;
        private static Regex loopBlockPatternExpression = null;
        private static Regex filenameLocationFromOriginNew = new Regex(@"^(?<FILENAME>.*)[^\(]*\((?<LINE>\d+),\s*(?<COL>\d+)\)(:)?\s*$", myRegexOptions);

        /// <summary>
        /// True from a loop's "at" header line until the end of that loop's text in
        /// ParseLoopBasedReport.
        /// </summary>
        private static bool inLoopBlock = false;
        /// <summary>
        /// True between an inlining begin line and the inlining end marker. While it is set,
        /// ParseLine sends lines to ParseInlineReport.
        /// </summary>
        private static bool inInliningBlock = false;
        /// <summary>
        /// Set by the options marker line. Cleared by the first following line that does not start
        /// with whitespace.
        /// </summary>
        private static bool inInlineOptionsBlock = false;
        /// <summary>
        /// Reset only at the end of ParseSimpleReport, so a footnote block never carries over into
        /// the next file.
        /// </summary>
        private static bool inInlineFootnotesBlock = false;
        /// <summary>
        /// When set, the next loop line that is not a diagnostic becomes the loop header's
        /// annotation.
        /// </summary>
        private static bool nextIsAnnotation = false;
        /// <summary>
        /// Set after a callee line at high detail level, so the following [[reason]] line is
        /// attached to that callee.
        /// </summary>
        private static bool nextIsReason = false;
        /// <summary>
        /// Header of the loop being assembled. It is set at LoopBlockBegin and cleared at
        /// LoopBlockEnd.
        /// </summary>
        private static LoopBasedMessage loopBasedMessageHeader = null;
        /// <summary>
        /// Footnote being assembled from a numbered line and its continuation lines. It is stored
        /// at the next empty line.
        /// </summary>
        private static Footnote footNote = null;
        /// <summary>
        /// Id given to the current loop's header and to each of its diagnostics.
        /// </summary>
        private static string internalLoopGuid = Guid.NewGuid().ToString();
        private static string internalInlineGuid = Guid.NewGuid().ToString();
        /// <summary>
        /// Counts report files across all calls and is never reset here. Every row of the file
        /// being parsed carries this value as reportFileId; the first file gets 1.
        /// </summary>
        private static uint internalReportIndex = 0;
        /// <summary>
        /// True only for the exact strings Level3, Level4 or Level5. Reason lines are read only at
        /// these levels, and {{comment}} lines only below them.
        /// </summary>
        private static bool isHighDetalizationLevel = false;
        /// <summary>
        /// Diagnostics of the loop currently being read. They are cleared at each LoopBlockBegin
        /// and copied into the table at LoopBlockEnd.
        /// </summary>
        private static ICollection<LoopBasedMessage> loopBasedMessages = new Collection<LoopBasedMessage>();
        /// <summary>
        /// Nodes of the current inlining block, in file order. The parent search walks this list
        /// backwards.
        /// </summary>
        private static IList<InlineMessage> inlineBlock = new List<InlineMessage>();
        /// <summary>
        /// One database object is reused for every run. CommitToDataBase empties its tables after
        /// each commit.
        /// </summary>
        private static OptReportsDataBase db = new OptReportsDataBase();
        /// <summary>
        /// Root node of the current inlining block. Level-1 nodes, and comments seen before any
        /// node, attach to it.
        /// </summary>
        private static InlineMessage inlineHead;

        #region Parce Reports

        public static void ParseOptReports(IEnumerable<string> optReportFiles, string solutionPath, string projectFilePath, string optLevel, bool isXmainCompiler = false)
        {
            // Local to each call, so the database is created at most once per call, and only when
            // at least one listed file exists.
            bool dbCreated = false;

            // Set init state
            inLoopBlock = false;
            inInliningBlock = false;
            inInlineOptionsBlock = false;
            inInlineFootnotesBlock = false;
            nextIsAnnotation = false;
            nextIsReason = false;
            // With a null or empty level the flag keeps whatever value an earlier call left in it.
            if (!string.IsNullOrEmpty(optLevel))
            {
                // The comparisons are ordinal and case-sensitive, so "level3" counts as low
                // detail.
                isHighDetalizationLevel = optLevel.Equals("Level3") ||
                                          optLevel.Equals("Level4") ||
                                          optLevel.Equals("Level5");
            }

            // If the database cannot be created, the lambda returns for that file only. The next
            // file tries to create it again, because dbCreated stays false.
            optReportFiles.ForEach(reportName =>
            {
                try
                {
                    // A file missing at this check is skipped quietly, as is one that vanishes
                    // before it is opened (FileNotFoundException). Other exceptions leave the
                    // whole call.
                    if (File.Exists(reportName))
                    {
                        if (!CreateDBOnce(solutionPath, ref dbCreated))
                        {
                            return;
                        }

                        // Incremented before parsing, so every row from this file shares one
                        // index.
                        internalReportIndex++;
                        var buffer = string.Empty;
                        // Uses the system default encoding, unless a byte order mark names another
                        // one.
                        using (var reader = new StreamReader(reportName, Encoding.Default, true))
                        {
                            buffer = reader.ReadToEnd();
                        }

                        // Loop blocks are parsed from the full text first, using their own begin
                        // and end markers.
                        ParseLoopBasedReport(buffer, projectFilePath, solutionPath);
                        // For the xmain compiler only loop data is taken. Otherwise the loop text
                        // is cut out first, so the line parser does not see loop lines a second
                        // time.
                        if (!isXmainCompiler)
                        {
                            ParseSimpleReport(RemoveLoopReport(buffer), solutionPath, projectFilePath);
                        }
                    }
                }
                catch (FileNotFoundException)
                { }
            });

            // Runs once after the file loop, whether or not any file existed or the database was
            // created.
            CommitToDataBase(solutionPath, projectFilePath);
        }

        /// <summary>
        /// Creates the database and its tables for the first report file found; false when the
        /// database cannot be created.
        /// </summary>
        private static bool CreateDBOnce(string solutionPath, ref bool dbCreated)
        {
            if (!dbCreated)
            {
                // On failure no tables are made and dbCreated stays false.
                if (!DBUtilities.GetInstance().CreateDB(solutionPath))
                {
                    return false;
                }

                // All table kinds are created together before the first rows are parsed.
                DBUtilities.GetInstance().CreateTables(DBTableType.All);
                dbCreated = true;
            }

            return true;
        }

        /// <summary>
        /// Parses the ICX optimization records (*.opt.yaml: one YAML document per remark, tagged
        /// !Passed, !Missed, !Analysis or !Failure, with Pass, Name, DebugLoc, Function and Args)
        /// into the same tables as ParseOptReports, creating the database in the same way. A file
        /// that is not valid YAML adds nothing; the other files still run. optLevel is not used:
        /// the records carry no detail levels.
        /// </summary>
        public static void ParseICXOptReports(IEnumerable<string> optReportFiles, string solutionPath, string projectFilePath, string optLevel)
        {
            // Same once-per-call creation rule as ParseOptReports, shared through CreateDBOnce.
            bool dbCreated = false;

            optReportFiles.ForEach(reportName =>
            {
                try
                {
                    if (File.Exists(reportName))
                    {
                        if (!CreateDBOnce(solutionPath, ref dbCreated))
                        {
                            return;
                        }

                        // Counted before loading, so a file that fails YAML parsing still uses up
                        // an index.
                        internalReportIndex++;
                        var yaml = new YamlStream();
                        using (var reader = new StreamReader(reportName, Encoding.Default, true))
                        {
                            // Load reads every document before any is parsed. A YamlException
                            // anywhere in the file therefore drops the whole file, and the other
                            // files continue.
                            yaml.Load(reader);
                        }

                        // Only documents whose root is a mapping are parsed. Scalar or sequence
                        // roots are skipped.
                        ParseOptRecords(yaml.Documents.Select(document => document.RootNode).OfType<YamlMappingNode>());
                    }
                }
                catch (FileNotFoundException)
                { }
                catch (YamlException)
                { }
            });

            CommitToDataBase(solutionPath, projectFilePath);
        }

        /// <summary>
        /// The remark text is its Args values joined in order. Remarks of loop passes (a Pass name
        /// starting with "loop") become a loop block per loop position, headed by the main-loop title;
        /// remarks of the inliner (Pass "inline") become an inlining tree per caller, whose nodes
        /// are the callees, INLINE where passed, with the remark as reason where missed; the others
        /// become one-line diagnostics. A !Failure is a warning, as the compiler prints it; the
        /// rest are remarks. The pass name is the message code.
        /// </summary>
        private static void ParseOptRecords(IEnumerable<YamlMappingNode> records)
        {
            // Keyed per call to this method, so the same loop position in two files gets two
            // separate headers.
            var loopHeaders = new Dictionary<string, LoopBasedMessage>();
            // One inlining tree per caller function in this file, built up as remarks for that
            // caller arrive.
            var inlineTrees = new Dictionary<string, List<InlineMessage>>();
            foreach (var record in records)
            {
                // Missing Pass or Function keys become empty strings. A record without Pass is
                // then a one-line diagnostic with an empty code.
                string pass = GetScalar(record, "Pass") ?? string.Empty;
                string function = GetScalar(record, "Function") ?? string.Empty;
                Position position = GetDebugLoc(record);
                // If Args is missing or is not a sequence, the remark has no arguments and its
                // text is empty.
                var args = (GetNode(record, "Args") as YamlSequenceNode)?.OfType<YamlMappingNode>() ?? Enumerable.Empty<YamlMappingNode>();
                // Takes the first value of each Args entry. For example, [{String: "not inlined:
                // "}, {Callee: foo}] gives "not inlined: foo". A non-scalar value yields null,
                // which Concat treats as empty.
                string text = string.Concat(args.Select(arg => (arg.Children.First().Value as YamlScalarNode)?.Value));
                // Compared by the tag's text. A record with any other tag, or with no tag, is a
                // remark.
                OutputCategory category = record.Tag.ToString() == "!Failure" ? OutputCategory.Warning : OutputCategory.Remark;

                // Ordinal and case-sensitive, so only pass names that begin with lowercase "loop"
                // form loop blocks.
                if (pass.StartsWith("loop", StringComparison.Ordinal))
                {
                    string loopKey = position.file + "(" + position.line + "," + position.column + ")";
                    if (!loopHeaders.TryGetValue(loopKey, out LoopBasedMessage header))
                    {
                        // A header gets a fresh loop id and the main-loop title. It is stored as
                        // soon as it is made, unlike the text path, which waits for the
                        // annotation.
                        header = new LoopBasedMessage { reportFileId = internalReportIndex, kind = OptReportElementKind.LoopBlockBegin, loopId = Guid.NewGuid().ToString(), position = position, text = Resources.Resources.MainLoop };
                        loopHeaders.Add(loopKey, header);
                        db.loopBasedHeadersTable.Add(header);
                    }

                    // Each loop remark is its own diagnostic under the header of its position.
                    db.loopBasedMessagesTable.Add(new LoopBasedMessage { reportFileId = internalReportIndex, kind = OptReportElementKind.LoopDiagnostics, loopId = header.loopId, position = position, category = category, messageId = pass, text = text });
                }
                else if (pass == "inline")
                {
                    // Keyed by the Function value, which is the caller. The root is made from the
                    // first inline remark for that caller.
                    if (!inlineTrees.TryGetValue(function, out List<InlineMessage> tree))
                    {
                        // The root's position comes from the DebugLoc nested in the first Args
                        // entry that has a Caller key. Without one, it is an empty position.
                        var caller = args.FirstOrDefault(arg => GetNode(arg, "Caller") != null);
                        tree = new List<InlineMessage> { new InlineMessage { reportFileId = internalReportIndex, kind = OptReportElementKind.InliningBlockBegin, id = Guid.NewGuid().ToString(), parentId = string.Empty, childrenIds = new List<string>(), functionName = function, position = caller != null ? GetDebugLoc(caller) : new Position() } };
                        inlineTrees.Add(function, tree);
                        // The list is stored by reference, so callees added by later records still
                        // end up in this table entry.
                        db.inlineReportTable.Add(tree);
                    }

                    // All callees are level 1 directly under the root. Records give no deeper
                    // nesting.
                    var node = new InlineMessage { reportFileId = internalReportIndex, kind = OptReportElementKind.InliningDiagnostics, id = Guid.NewGuid().ToString(), parentId = tree[0].id, level = 1, position = position, inlineMessageKindStr = string.Empty };
                    // The callee name is the first Args entry that has a scalar Callee value, or
                    // empty if none has one.
                    node.functionName = args.Select(arg => GetScalar(arg, "Callee")).FirstOrDefault(callee => callee != null) ?? string.Empty;
                    // Only !Passed gets the inline kind. Missed and analysis remarks keep the
                    // default kind and carry their text as the reason.
                    if (record.Tag.ToString() == "!Passed")
                    {
                        node.inlineMessageKind = InlineMessageKind.Inline;
                        node.inlineMessageKindStr = Resources.Resources.DataPrefixInline;
                    }
                    else
                    {
                        node.reason = text;
                    }

                    // The root lists its children in record order.
                    tree[0].childrenIds.Add(node.id);
                    tree.Add(node);
                }
                else
                {
                    // Remarks of any other pass become one-line diagnostics, with the pass name as
                    // their code.
                    db.oneLineDiagnosticsTable.Add(new CategorizedMessage { reportFileId = internalReportIndex, kind = OptReportElementKind.OneLineDiagnostics, position = position, category = category, messageId = pass, text = text });
                }
            }
        }

        private static YamlNode GetNode(YamlMappingNode node, string key)
        {
            // Looks the key up as a scalar node and returns null when the mapping has no such key.
            return node.Children.TryGetValue(new YamlScalarNode(key), out YamlNode value) ? value : null;
        }

        private static string GetScalar(YamlMappingNode node, string key)
        {
            // Null when the key is missing or its value is not a scalar, such as a nested mapping.
            return (GetNode(node, key) as YamlScalarNode)?.Value;
        }

        /// <summary>
        /// DebugLoc is a flow mapping, e.g. "{ File: a.cpp, Line: 12, Column: 5 }"; without one the
        /// position has no file and zeros.
        /// </summary>
        private static Position GetDebugLoc(YamlMappingNode node)
        {
            // If DebugLoc is missing, the fields keep the values of a new Position. A missing or
            // non-numeric Line or Column becomes 0.
            var position = new Position();
            if (GetNode(node, "DebugLoc") is YamlMappingNode debugLoc)
            {
                position.file = GetScalar(debugLoc, "File");
                position.line = ConvertToIntWithDefault(GetScalar(debugLoc, "Line"));
                position.column = ConvertToIntWithDefault(GetScalar(debugLoc, "Column"));
            }

            return position;
        }

        private static string RemoveLoopReport(string buffer)
        {
            // (?s) lets the lazy (.*?) span line breaks. Each match ends at the first end marker
            // after a begin marker.
            string regexString = "(?s)" + Resources.Resources.MarkerLoopBegin + "(.*?)" + Resources.Resources.MarkerLoopEnd;
            // IgnorePatternWhitespace also ignores any whitespace inside the resource marker
            // strings.
            const RegexOptions regexOptions = RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace;
            var regex = new Regex(regexString, regexOptions);
            var result = regex.Replace(buffer, string.Empty);
            // With nested loops, the first pass stops at the inner end marker, so outer end
            // markers can remain. This second pass deletes them so they never reach the line
            // parser.
            var regexEnd = new Regex(Resources.Resources.MarkerLoopEnd, regexOptions);
            result = regexEnd.Replace(result, string.Empty);
            return result;
        }

        private static void ParseSimpleReport(string buffer, string solutionPath, string projectFilePath)
        {
            // Empty lines are kept, because an empty line is what ends a footnote.
            foreach (var buf in buffer.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                var row = ParseLine(buf);
                if (row != null)
                {
                    ProcessDataRow(row, projectFilePath, solutionPath);
                }
            }

            // Only the footnote flag is reset here. The other block flags keep their values into
            // the next file.
            inInlineFootnotesBlock = false;
        }

        private static OptReportMessage ParseLine(string message)
        {
            // While a block is open, its parser takes the line, in this priority: options,
            // footnotes, inlining. An open loop flag alone sends lines to the one-line parser,
            // because loop text has already been removed.
            if (inLoopBlock || inInliningBlock || inInlineOptionsBlock || inInlineFootnotesBlock)
            {
                if (inInlineOptionsBlock)
                {
                    return ParseInlineOptionsReport(message);
                }

                if (inInlineFootnotesBlock)
                {
                    return ParseInlineFootnotes(message);
                }

                if (inInliningBlock)
                {
                    return ParseInlineReport(message);
                }

                return ParseOneLineDiagnosticsReport(message);
            }

            // Marker lines must be alone on their line, apart from trailing whitespace. This
            // pattern is rebuilt for every line parsed.
            var markerBeginInlineOptionsBlockExpression = new Regex("^" + Resources.Resources.MarkerInliningOptions + ":\\s*$", myRegexOptions);
            if (markerBeginInlineOptionsBlockExpression.Match(message).Success)
            {
                return ParseInlineOptionsReport(message);
            }

            var markerInliningFootnotes = new Regex("^" + Resources.Resources.MarkerInliningFootnotes + ":\\s*$", myRegexOptions);
            if (markerInliningFootnotes.Match(message).Success)
            {
                return ParseInlineFootnotes(message);
            }

            // Outside any block, markers are tried in this order: options, footnotes, inlining
            // begin, dead static function, then a one-line diagnostic. A line matching none
            // returns null and is dropped.
            if (markerBeginInliningBlockExpression.Match(message).Success)
            {
                return ParseInlineReport(message);
            }

            if (markerDeadStaticFunctionExpression.Match(message).Success)
            {
                return ParseDeadStaticFunctionReport(message);
            }
            return ParseOneLineDiagnosticsReport(message);
        }

        // Parse inline options report.
        private static OptReportMessage ParseInlineOptionsReport(string message)
        {
            var report = new OptReportMessage();
            report.reportFileId = internalReportIndex;
            // The first call comes from the marker line itself. It only opens the block and yields
            // a begin row, which ProcessDataRow ignores.
            if (!inInlineOptionsBlock)
            {
                // First line of the options block.
                inInlineOptionsBlock = true;
                report.kind = OptReportElementKind.InliningOptionsBegin;
                return report;
            }

            // Option lines start with whitespace. For example, "  -inline-level=2" matches one
            // whitespace, one more character and no word characters, which leaves
            // "-inline-level=2" as the text.
            var optionsLineExpression = new Regex("^^\\s.\\w*(?<LINE>.*)$", myRegexOptions);
            nextIsAnnotation = true;
            var match = optionsLineExpression.Match(message);

            if (match.Success)
            {
                report.text = match.Groups["LINE"].Value.Trim();
                report.kind = OptReportElementKind.InliningOptionsMessage;
                return report;
            }

            // The first line that is not indented closes the block. That line is consumed here and
            // is not checked against the other markers.
            report.kind = OptReportElementKind.InliningOptionsEnd;
            inInlineOptionsBlock = false;
            return report;
        }

        // Parse inline footnotes report.
        private static OptReportMessage ParseInlineFootnotes(string message)
        {
            // Even the end row is a Footnote object, so ProcessDataRow's casts always succeed for
            // footnote kinds.
            var report = new Footnote();
            report.reportFileId = internalReportIndex;
            // Every line matches one of the three patterns below. Once opened, the block therefore
            // lasts until ParseSimpleReport clears the flag at the end of the text.
            if (!inInlineFootnotesBlock)
            {
                inInlineFootnotesBlock = true;
                // A footnote of an earlier report must not be stored again at this block's first
                // empty line.
                footNote = null;
                return null;
            }

            // A numbered line starts a footnote. For example, "<3> callee too large" gives id 3
            // and the text "callee too large".
            var optionsFootnoteExpression = new Regex(@"^\<(?<FOOTNOTEID>\d+)\>\s(?<FOOTNOTE>.*)$", myRegexOptions);
            var match = optionsFootnoteExpression.Match(message);
            if (match.Success)
            {
                report.footnoteId = ConvertToIntWithDefault(match.Groups["FOOTNOTEID"].Value.Trim());
                report.text = match.Groups["FOOTNOTE"].Value.Trim();
                report.kind = OptReportElementKind.InliningFootnoteBegin;
                return report;
            }

            // Any other non-empty line is continuation text for the current footnote.
            optionsFootnoteExpression = new Regex(@"^(?<FOOTNOTE>.+)$", myRegexOptions);
            match = optionsFootnoteExpression.Match(message);
            if (match.Success)
            {
                report.text = match.Groups["FOOTNOTE"].Value.Trim();
                report.kind = OptReportElementKind.InliningFootnote;
                return report;
            }

            // An empty line ends the current footnote, and ProcessDataRow stores it.
            optionsFootnoteExpression = new Regex(@"^$", myRegexOptions);
            match = optionsFootnoteExpression.Match(message);
            if (match.Success)
            {
                report.kind = OptReportElementKind.InliningFootnoteEnd;
                return report;
            }

            inInlineFootnotesBlock = false;
            return null;
        }

        // Parce loop based report and fill database.
        private static void ParseLoopBasedReport(string report, string projectFilePath, string solutionPath)
        {
            // Identical loop texts are kept once, so a block repeated in the file is parsed a
            // single time.
            HashSet<string> setOfLoopReports = new HashSet<string>();
            if (markerBeginLoopBlockShortExpression == null)
            {
                // Short form: a line starting with "at" (any case) followed by the loop's source
                // position.
                markerBeginLoopBlockShortExpression = new Regex("^\\s*(?:(at))\\s*(?<ORIGIN>.*)$", myRegexOptions);
            }

            if (markerBeginLoopBlockLongExpression == null)
            {
                // Long form: the position, then the inlined-into marker, then the caller's
                // position. It is tried first, because the short form would also match and would
                // swallow the marker into ORIGIN. This pattern is built without Multiline.
                markerBeginLoopBlockLongExpression = new Regex("^\\s*(?:(at))\\s*(?<ORIGIN>.*)\\s*(?<INLININGMARKER>(" + Resources.Resources.MarkerInlinedInto + "))\\s*(?<INLINEORIGIN>.*)\\s*$", RegexOptions.IgnoreCase);
            }

            if (originCategoryCodeTextExpressionNew == null)
            {
                // An optional "origin:" prefix, a category word (English or from resources), an
                // optional "#code", a colon, then the text. For example, "remark #123: loop text"
                // gives category remark, code 123 and text "loop text".
                originCategoryCodeTextExpressionNew = new Regex("^\\s*((?<ORIGIN>.*):)?\\s*((?<CATEGORY>(message|warning|remark|" + Resources.Resources.LogRemark + "|" + Resources.Resources.LogWarning + "|" + Resources.Resources.LogMessage + "))(\\s+#(?<CODE>[^: ]*))?\\s*:)(?<TEXT>.*)$", myRegexOptions);
            }

            if (loopBlockPatternExpression == null)
            {
                // Balancing groups: each begin marker pushes LEVEL and marks CURRENT. At each end
                // marker, LAST captures the text since the latest CURRENT. (?(LEVEL)(?!)) rejects
                // the match while any begin is unclosed. LAST ends up with one capture per loop,
                // in the order their end markers appear, so inner loops come first.
                loopBlockPatternExpression = new Regex(@"(?> " + Resources.Resources.MarkerLoopBegin + @" (?<LEVEL>)(?<CURRENT>) | 
                                   (?=" + Resources.Resources.MarkerLoopEnd + @")(?<LAST-CURRENT>)(?(?<=" + Resources.Resources.MarkerLoopBegin+@"\k<LAST>)(?<-LEVEL> " + Resources.Resources.MarkerLoopEnd + @")) | 
                                    .? )+ 
                                   (?(LEVEL)(?!))", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);
            }

            Match match = loopBlockPatternExpression.Match(report);
            // No loop blocks, or an unbalanced text for which the match fails, leaves nothing to
            // parse.
            if (match.Groups["LAST"].Captures.Count == 0)
            {
                return;
            }

            foreach (Capture capture in match.Groups["LAST"].Captures)
            {
                var buffer = capture.Value;
                // An outer loop's capture also contains its inner loops' text. Begin-to-end spans
                // with no '*' inside are removed, so inner loop lines are not parsed again as the
                // outer loop's rows.
                if (capture.Value.Contains(Resources.Resources.MarkerLoopBeginString))
                {
                    var regexString = Resources.Resources.MarkerLoopBegin + @" [^*]+  " + Resources.Resources.MarkerLoopEnd;
                    const RegexOptions regexOptions = RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace;
                    var regex = new Regex(regexString, regexOptions);
                    buffer = regex.Replace(capture.Value, string.Empty);
                }

                setOfLoopReports.Add(buffer);
            }

            foreach (var currentReport in setOfLoopReports)
            {
                // Each loop text is parsed with the shared flags. Its first "at" line opens the
                // block.
                foreach (var message in currentReport.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
                {
                    var row = ParseLoopBasedReportRecord(message);
                    if (row != null)
                    {
                        ProcessDataRow(row, projectFilePath, solutionPath);
                    }
                }

                // An end row is fed after each loop text, so ProcessDataRow stores the header and
                // its collected diagnostics.
                LoopBasedMessage endLoopMessage = new LoopBasedMessage();
                internalLoopGuid = Guid.NewGuid().ToString();
                endLoopMessage.reportFileId = internalReportIndex;
                endLoopMessage.kind = OptReportElementKind.LoopBlockEnd;
                endLoopMessage.loopId = internalLoopGuid;
                // Reset so the next loop text starts by looking for its "at" line again.
                inLoopBlock = false;
                nextIsAnnotation = false;
                ProcessDataRow(endLoopMessage, projectFilePath, solutionPath);
            }
        }

        // Parce loop based report line.
        private static OptReportMessage ParseLoopBasedReportRecord(string rawMessage)
        {
            Match match;
            LoopBasedMessage report = new LoopBasedMessage();
            report.reportFileId = internalReportIndex;
            // Until an "at" header is found, every line is dropped.
            if (!inLoopBlock)
            {
                // Lets the line right after the header become the loop's annotation.
                nextIsAnnotation = true;
                match = markerBeginLoopBlockLongExpression.Match(rawMessage);
                if (!match.Success)
                {
                    match = markerBeginLoopBlockShortExpression.Match(rawMessage);
                    if (!match.Success)
                    {
                        return null;
                    }
                }

                inLoopBlock = true;
                report.kind = OptReportElementKind.LoopBlockBegin;
                internalLoopGuid = Guid.NewGuid().ToString();
                report.loopId = internalLoopGuid;
                report.position = ParseMessagePosition(match.Groups["ORIGIN"].Value.Trim());
                // The group is empty when the short form matched, which leaves the loop marked as
                // not inlined.
                if (!string.IsNullOrEmpty(match.Groups["INLININGMARKER"].Value.Trim()))
                {
                    report.isInlined = true;
                    report.callerSitePosition = ParseMessagePosition(match.Groups["INLINEORIGIN"].Value.Trim());
                    return report;
                }

                report.isInlined = false;
                return report;
            }

            match = originCategoryCodeTextExpressionNew.Match(rawMessage);
            if (!match.Success)
            {
                // Only the first non-diagnostic line right after the header becomes the
                // annotation. A blank one leaves the text null, and LoopBlockEnd then uses the
                // main-loop title.
                if (nextIsAnnotation)
                {
                    nextIsAnnotation = false;
                    report.kind = OptReportElementKind.LoopAnnotation;
                    if (!rawMessage.Trim().IsNullOrWhiteSpace())
                    {
                        report.text = rawMessage.Trim();
                    }

                    return report;
                }
                else
                {
                    // Any other unmatched line inside the loop is dropped.
                    nextIsAnnotation = false;
                    return null;
                }
            }

            nextIsAnnotation = false;
            report.kind = OptReportElementKind.LoopDiagnostics;
            report.loopId = internalLoopGuid;
            string category = match.Groups["CATEGORY"].Value.Trim();
            report.messageId = match.Groups["CODE"].Value.Trim();
            report.text = match.Groups["TEXT"].Value.Trim();
            // A diagnostic without its own origin takes the position of the header that
            // ProcessDataRow set at LoopBlockBegin. This relies on rows being processed in order.
            report.position = !string.IsNullOrEmpty(match.Groups["ORIGIN"].Value.Trim()) ? ParseMessagePosition(match.Groups["ORIGIN"].Value.Trim()) : loopBasedMessageHeader.position;
            // Warning words map to Warning, and both remark and message words map to Remark.
            // Anything else falls to Error.
            if (string.Compare(category, Resources.Resources.LogWarning, StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(category, "warning", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                report.category = OutputCategory.Warning;
            }
            else if (string.Compare(category, Resources.Resources.LogRemark, StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(category, "remark", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                report.category = OutputCategory.Remark;
            }
            else if (string.Compare(category, Resources.Resources.LogMessage, StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(category, "message", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                report.category = OutputCategory.Remark;
            }
            else
            {
                report.category = OutputCategory.Error;
            }

            return report;
        }

        private static Position ParseMessagePosition(string sourcePosition)
        {
            Position position = new Position();
            string compGenStr = Resources.Resources.MarkerCompilerGenerated;
            // Any position containing the compiler-generated marker uses the marker as its file,
            // with line and column 0.
            if (sourcePosition.Contains(compGenStr))
            {
                position.file = compGenStr;
                position.line = 0;
                position.column = 0;
                return position;
            }

            // If the position has no "(line, col)" part, the fields keep the values of a new
            // Position.
            var match = filenameLocationFromOriginNew.Match(sourcePosition);
            if (match.Success)
            {
                position.file = match.Groups["FILENAME"].Value.Trim();
                position.line = ConvertToIntWithDefault(match.Groups["LINE"].Value.Trim());
                position.column = ConvertToIntWithDefault(match.Groups["COL"].Value.Trim());
            }

            return position;
        }

        // Parce inline report.
        private static OptReportMessage ParseInlineReport(string rawMessage)
        {
            InlineMessage report = new InlineMessage();
            report.reportFileId = internalReportIndex;
            if (markerEndInliningBlockExpression == null)
            {
                markerEndInliningBlockExpression = new Regex("^" + Resources.Resources.MarkerInliningEnd, myRegexOptions);
            }

            if (markerBodyInliningBlockExpression == null)
            {
                markerBodyInliningBlockExpression = new Regex("^(?<SOURCEPOSITION>" + Resources.Resources.MarkerCompilerGenerated + @"|\w:[^:]*|\s*.*):\((?<LEVEL>\d+)\)-> (?<INFO>.*)$", myRegexOptions);
            }

            Match match;
            // Outside a block only a begin line counts. Any other line returns null.
            if (!inInliningBlock)
            {
                nextIsReason = false;
                match = markerBeginInliningBlockExpression.Match(rawMessage);
                if (!match.Success)
                {
                    return null;
                }

                inInliningBlock = true;
                report.kind = OptReportElementKind.InliningBlockBegin;
                internalInlineGuid = Guid.NewGuid().ToString();
                report.id = internalInlineGuid;
                report.functionName = match.Groups["FUNCNAME"].Value.Trim();
                report.clonedFunctionName = match.Groups["CLONEDFUNCNAME"].Value.Trim();
                report.position = ParseMessagePosition(match.Groups["SOURCEPOSITION"].Value.Trim());
                return report;
            }

            // Body lines look like "position:(level)-> info". For example, "a.cpp(20,3):(2)->
            // INLINE: foo(int) (isz = 5) (sz = 12)" gives level 2, status INLINE, function
            // foo(int), inline size 5 and size 12.
            match = markerBodyInliningBlockExpression.Match(rawMessage);
            if (match.Success)
            {
                report.kind = OptReportElementKind.InliningDiagnostics;
                report.position = ParseMessagePosition(match.Groups["SOURCEPOSITION"].Value.Trim());
                report.level = ConvertToIntWithDefault(match.Groups["LEVEL"].Value.Trim());
                internalInlineGuid = Guid.NewGuid().ToString();
                report.id = internalInlineGuid;
                nextIsReason = false;

                string reportMessage = match.Groups["INFO"].Value.Trim();
                // A ": " separates a status from the callee. Without one, the line names a callee
                // only.
                if (reportMessage.Contains(": "))
                {
                    var inlineStatusExpression = new Regex("^(?<STATUS>.*): (?<FUNCTION>.*) (\\(isz = (?<INLINESIZE>\\d+)\\))?( \\(sz = (?<SIZE>\\d+).*)?$", myRegexOptions);
                    var simpleStatusExpression = new Regex("^(?<STATUS>.*): (?<FUNCTION>.*)$", myRegexOptions);
                    match = inlineStatusExpression.Match(reportMessage);
                    // The simple pattern has no size groups, so when only it matches, both sizes
                    // come out as 0.
                    var simpleMatch = simpleStatusExpression.Match(reportMessage);
                    if (match.Success || simpleMatch.Success)
                    {
                        report.inlineMessageKindStr = match.Success ? match.Groups["STATUS"].Value.Trim() : simpleMatch.Groups["STATUS"].Value.Trim();
                        // The status is checked for each prefix in turn, and a later match
                        // overwrites the kind. Indirect is checked last, and it also replaces the
                        // function name.
                        if (report.inlineMessageKindStr.Contains(Resources.Resources.DataPrefixArgInRegs))
                        {
                            // At high detail, a reason line follows these kinds, so the next
                            // [[...]] line is read as this node's reason.
                            nextIsReason = isHighDetalizationLevel;
                            report.inlineMessageKind = InlineMessageKind.ArgsInRegs;
                        }

                        if (report.inlineMessageKindStr.Contains(Resources.Resources.DataPrefixInline))
                        {
                            report.inlineMessageKind = InlineMessageKind.Inline;
                        }

                        if (report.inlineMessageKindStr.Contains(Resources.Resources.DataPrefixDeleted))
                        {
                            report.inlineMessageKind = InlineMessageKind.Deleted;
                        }

                        if (report.inlineMessageKindStr.Contains(Resources.Resources.DataPrefixExtern))
                        {
                            report.inlineMessageKind = InlineMessageKind.Extern;
                        }

                        if (report.inlineMessageKindStr.Contains(Resources.Resources.DataPrefixNoforce))
                        {
                            report.inlineMessageKind = InlineMessageKind.Noforce;
                            nextIsReason = isHighDetalizationLevel;
                        }

                        report.functionName = match.Success ? match.Groups["FUNCTION"].Value.Trim() : simpleMatch.Groups["FUNCTION"].Value.Trim();
                        if (report.inlineMessageKindStr.Contains(Resources.Resources.DataPrefixInderect))
                        {
                            report.inlineMessageKind = InlineMessageKind.Indirect;
                            report.functionName = "(INDIRECT-)";
                            nextIsReason = isHighDetalizationLevel;
                        }

                        report.inlineSize = ConvertToIntWithDefault(match.Success ? match.Groups["INLINESIZE"].Value.Trim() : simpleMatch.Groups["INLINESIZE"].Value.Trim());
                        report.size = ConvertToIntWithDefault(match.Success ? match.Groups["SIZE"].Value.Trim() : simpleMatch.Groups["SIZE"].Value.Trim());
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // A callee-only line. The pattern needs a space after the name, and the simple
                    // pattern catches names without sizes.
                    var inlineStatusExpression = new Regex("^(?<FUNCTION>.*) (\\(isz = (?<INLINESIZE>\\d+)\\))?( \\(sz = (?<SIZE>\\d+).*)?$", myRegexOptions);
                    var simpleStatusExpression = new Regex("^(?<FUNCTION>.*)$", myRegexOptions);
                    match = inlineStatusExpression.Match(reportMessage);
                    var simpleMatch = simpleStatusExpression.Match(reportMessage);
                    match = inlineStatusExpression.Match(reportMessage);
                    if (match.Success || simpleMatch.Success)
                    {
                        report.inlineMessageKindStr = string.Empty;
                        report.functionName = match.Success ? match.Groups["FUNCTION"].Value.Trim() : simpleMatch.Groups["FUNCTION"].Value.Trim();
                        report.inlineSize = ConvertToIntWithDefault(match.Success ? match.Groups["INLINESIZE"].Value.Trim() : simpleMatch.Groups["INLINESIZE"].Value.Trim());
                        report.size = ConvertToIntWithDefault(match.Success ? match.Groups["SIZE"].Value.Trim() : simpleMatch.Groups["SIZE"].Value.Trim());
                        // At high detail, a plain callee line is also followed by a reason line.
                        nextIsReason = isHighDetalizationLevel;
                    }
                    else
                    {
                        return null;
                    }
                }

                return report;
            }

            // The end marker closes the block. ProcessDataRow then stores the tree.
            match = markerEndInliningBlockExpression.Match(rawMessage);
            if (match.Success)
            {
                nextIsReason = false;
                report.kind = OptReportElementKind.InliningBlockEnd;
                inInliningBlock = false;
                return report;
            }

            // For example, "... [[too large<4>]] ..." gives reason "too large" and footnote 4.
            // While waiting, a line that does not match is dropped, and the flag stays set for the
            // next line.
            if (nextIsReason)
            {
                var inlineReasonExpression =
                    new Regex(@"^.*\[\[(?<REASON>.*?)(\<(?<FOOTNOTE>\d+)\>)?\]\].*$", myRegexOptions);
                match = inlineReasonExpression.Match(rawMessage);
                if (match.Success)
                {
                    nextIsReason = false;
                    report.kind = OptReportElementKind.InliningDiagnostics;
                    report.reason = match.Groups["REASON"].Value.Trim();
                    report.footnoteId = ConvertToIntWithDefault(match.Groups["FOOTNOTE"].Value.Trim());
                }
                else
                {
                    return null;
                }

                return report;
            }

            nextIsReason = false;
            // Below high detail, {{comment}} lines attach a comment to the latest node instead.
            if (!isHighDetalizationLevel)
            {
                var inlineCommentExpression = new Regex(@"^.*\{\{(?<COMMENT>.*?)\}\}.*$", myRegexOptions);
                match = inlineCommentExpression.Match(rawMessage);
                if (match.Success)
                {
                    report.kind = OptReportElementKind.InliningDiagnostics;
                    report.comment = match.Groups["COMMENT"].Value.Trim();
                    return report;
                }
            }

            // Any other line inside the block yields no row.
            return null;
        }

        // Parce dead static function inline report.
        private static OptReportMessage ParseDeadStaticFunctionReport(string rawMessage)
        {
            InlineMessage report = new InlineMessage();
            report.reportFileId = internalReportIndex;

            // This is an one-line message and presence of "inInliningBlock" is not allowed
            if (!inInliningBlock)
            {
                var match = markerDeadStaticFunctionExpression.Match(rawMessage);
                if (!match.Success)
                {
                    return null;
                }

                // A one-line entry that ProcessDataRow stores as a tree of its own.
                report.kind = OptReportElementKind.InliningDeadFunction;
                internalInlineGuid = Guid.NewGuid().ToString();
                report.id = internalInlineGuid;
                report.position = ParseMessagePosition(match.Groups["SOURCEPOSITION"].Value.Trim());
                report.functionName = match.Groups["FUNCNAME"].Value.Trim();
                report.inlineMessageKindStr = Resources.Resources.DataPrefixDeadStaticFunction;
                report.inlineMessageKind = InlineMessageKind.Dead;

                return report;
            }

            return null;
        }

        // Parce one-line total report.
        private static CategorizedMessage ParseOneLineDiagnosticsReport(string rawMessage)
        {
            if (oneLineDiagnosticsExpression == null)
            {
                // The category word must follow the position's colon directly, then whitespace,
                // '#', an optional code and a colon. For example, "a.cpp(3,1):remark #123: text".
                oneLineDiagnosticsExpression = new Regex("^(?<SOURCEPOSITION>" + Resources.Resources.MarkerCompilerGenerated + @"|\w:[^:]*|\s*.*):(?<CATEGORY>(message|warning|remark|" + Resources.Resources.LogRemark + "|" + Resources.Resources.LogWarning + "|" + Resources.Resources.LogMessage + "))(?:\\s+#(?<CODE>[^: ]*)?\\s*:)(?<TEXT>.*)$", myRegexOptions);
            }

            Match match = oneLineDiagnosticsExpression.Match(rawMessage);
            if (!match.Success)
            {
                return null;
            }

            CategorizedMessage report = new CategorizedMessage();
            report.reportFileId = internalReportIndex;
            report.kind = OptReportElementKind.OneLineDiagnostics;
            string category = match.Groups["CATEGORY"].Value.Trim();
            report.messageId = match.Groups["CODE"].Value.Trim();
            report.text = match.Groups["TEXT"].Value.Trim();
            // The same category mapping as for loop diagnostics. Message words also become Remark.
            if (string.Compare(category, Resources.Resources.LogWarning, StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(category, "warning", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                report.category = OutputCategory.Warning;
            }
            else if (string.Compare(category, Resources.Resources.LogRemark, StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(category, "remark", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                report.category = OutputCategory.Remark;
            }
            else if (string.Compare(category, Resources.Resources.LogMessage, StringComparison.CurrentCultureIgnoreCase) == 0 || string.Compare(category, "message", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                report.category = OutputCategory.Remark;
            }
            else
            {
                report.category = OutputCategory.Error;
            }

            report.position = ParseMessagePosition(match.Groups["SOURCEPOSITION"].Value.Trim());
            return report;
        }

        private static UInt32 ConvertToIntWithDefault(string value)
        {
            UInt32 result;
            // NumberStyles.Integer allows surrounding whitespace and a sign. For example, "42"
            // gives 42, while "", "-1", "abc" or a value above UInt32.MaxValue give 0.
            if (UInt32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) && (result >= 0))
            {
                return result;
            }

            return 0;
        }

        // Put record into one row
        private static void ProcessDataRow(OptReportMessage row, string projectFilePath, string solutionPath)
        {
            // Rows are folded in file order. Begin rows set up shared state that later rows of the
            // same block depend on.
            switch (row.kind)
            {
                case OptReportElementKind.InliningFootnoteBegin:
                    // A new numbered footnote replaces any pending one that was not stored.
                    footNote = row as Footnote;
                    break;
                case OptReportElementKind.InliningFootnote:
                    var msg = row as Footnote;
                    if (msg != null && footNote != null)
                    {
                        // Continuation lines are appended with a space; a continuation before any
                        // numbered footnote is dropped.
                        footNote.text += " " + msg.text;
                    }

                    break;
                case OptReportElementKind.InliningFootnoteEnd:
                    if (footNote != null)
                    {
                        // A later end row without a new begin adds nothing.
                        db.footnotesTable.Add(footNote);
                        footNote = null;
                    }

                    break;
                case OptReportElementKind.InliningOptionsMessage:
                    // Each option line is stored as its own row.
                    db.inlineOptionsBlock.Add(row);
                    break;
                case OptReportElementKind.LoopBlockBegin:
                    // Starts a fresh diagnostic list for this loop. The header is stored later, by
                    // the annotation or by the block end.
                    loopBasedMessages.Clear();
                    loopBasedMessageHeader = row as LoopBasedMessage;
                    break;
                case OptReportElementKind.LoopAnnotation:
                    var annotationRow = row as LoopBasedMessage;
                    if (annotationRow != null)
                    {
                        // The header is stored when its annotation arrives; if none or a blank one
                        // arrives, the block end stores it with the main-loop title instead.
                        loopBasedMessageHeader.text = annotationRow.text;
                        if (loopBasedMessageHeader.text != null)
                        {
                            db.loopBasedHeadersTable.Add(loopBasedMessageHeader);
                        }
                    }

                    break;
                case OptReportElementKind.LoopDiagnostics:
                    // Collected until LoopBlockEnd, which copies them into the table.
                    loopBasedMessages.Add(row as LoopBasedMessage);
                    break;
                case OptReportElementKind.LoopBlockEnd:
                    // A block without its "at" line has no header of its own: nothing is stored.
                    if (loopBasedMessageHeader == null)
                    {
                        break;
                    }

                    // The text is still null only when no stored annotation arrived, so the header
                    // has not been added yet.
                    if (loopBasedMessageHeader.text == null)
                    {
                        loopBasedMessageHeader.text = Resources.Resources.MainLoop;
                        db.loopBasedHeadersTable.Add(loopBasedMessageHeader);
                    }

                    // Each diagnostic takes its header's inlined flag and caller position.
                    CopyInlinedInfo(loopBasedMessageHeader, loopBasedMessages);
                    db.loopBasedMessagesTable.AddRange(loopBasedMessages);
                    // Cleared so a second end row without a new header adds nothing.
                    loopBasedMessageHeader = null;
                    break;
                case OptReportElementKind.InliningBlockBegin:
                    // The previous block's list was copied into the table, so clearing here does
                    // not touch stored trees.
                    inlineBlock.Clear();
                    inlineHead = row as InlineMessage;
                    if (inlineHead != null)
                    {
                        // An empty parent id marks the tree's root.
                        inlineHead.parentId = string.Empty;
                    }

                    break;
                case OptReportElementKind.InliningDiagnostics:
                    InlineMessage msgInline = row as InlineMessage;

                    if (msgInline != null)
                    {
                        // Only rows without a reason or comment are nodes. Reason and comment rows
                        // just decorate earlier nodes.
                        if (string.IsNullOrWhiteSpace(msgInline.reason) && string.IsNullOrWhiteSpace(msgInline.comment))
                        {
                            inlineBlock.Add(msgInline);
                            if (msgInline.level == 1)
                            {
                                if (inlineHead.childrenIds == null)
                                {
                                    inlineHead.childrenIds = new List<string>();
                                }

                                inlineHead.childrenIds.Add(msgInline.id);
                                msgInline.parentId = inlineHead.id;
                            }
                            else
                            {
                                InlineMessage parent = null;
                                // The parent is the nearest earlier node one level up. For
                                // example, with levels 1, 2, 2, 1, 2, the last node attaches to
                                // the second level-1 node.
                                foreach (var msg2 in inlineBlock.Reverse())
                                {
                                    if (msg2.level == msgInline.level - 1)
                                    {
                                        parent = msg2;
                                        break;
                                    }
                                }

                                if (parent == null)
                                {
                                    // With no such parent, the node stays in the block but is
                                    // linked to no parent.
                                    break;
                                }

                                if (parent.childrenIds == null)
                                {
                                    parent.childrenIds = new List<string>();
                                }

                                parent.childrenIds.Add(msgInline.id);
                                msgInline.parentId = parent.id;
                            }
                        }
                        else
                        {
                            // A comment goes to the latest node, or to the root when the block has
                            // no nodes yet.
                            if (!string.IsNullOrWhiteSpace(msgInline.comment))
                            {
                                if (inlineBlock.Count > 0)
                                {
                                    inlineBlock[inlineBlock.Count - 1].comment = msgInline.comment;
                                }
                                else
                                {
                                    inlineHead.comment = msgInline.comment;
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(msgInline.reason))
                            {
                                inlineBlock[inlineBlock.Count - 1].reason = msgInline.reason;
                                inlineBlock[inlineBlock.Count - 1].footnoteId = msgInline.footnoteId;
                            }
                        }
                    }

                    break;
                case OptReportElementKind.InliningBlockEnd:
                    // The root goes first, and the list is copied so the next block's Clear does
                    // not empty the stored tree.
                    inlineBlock.Insert(0, inlineHead);
                    db.inlineReportTable.Add(new List<InlineMessage>(inlineBlock));
                    break;
                case OptReportElementKind.InliningDeadFunction:
                    // A dead function forms a tree of just its own node.
                    inlineBlock.Clear();
                    inlineHead = row as InlineMessage;
                    inlineBlock.Insert(0, inlineHead);
                    db.inlineReportTable.Add(new List<InlineMessage>(inlineBlock));
                    break;
                // Options begin and end rows store nothing, because only the option lines carry
                // data.
                case OptReportElementKind.InliningOptionsBegin:
                    break;
                case OptReportElementKind.InliningOptionsEnd:
                    break;
                case OptReportElementKind.OneLineDiagnostics:
                    db.oneLineDiagnosticsTable.Add(row as CategorizedMessage);
                    break;
            }
        }

        // Commit structure to database.
   	 private static void CommitToDataBase(string solutionPath, string projectFilePath)
        {
            // Commits the tables filled by all files of this call in one step.
            DBUtilities.GetInstance().Commit(db, projectFilePath, solutionPath);
            // Empties the shared tables so the next call starts with no rows from this one.
            clearOptReportsDataBase();
        }

        private static void clearOptReportsDataBase()
        {
            db.footnotesTable.Clear();
            db.inlineOptionsBlock.Clear();
            db.inlineReportTable.Clear();
            db.loopBasedHeadersTable.Clear();
            db.loopBasedMessagesTable.Clear();
            db.oneLineDiagnosticsTable.Clear();
        }

        /// <summary>
        /// Applies the header's inlined flag and caller position to each given diagnostic,
        /// overwriting whatever they held.
        /// </summary>
        private static void CopyInlinedInfo(LoopBasedMessage header, ICollection<LoopBasedMessage> messages)
        {
            messages.ForEach(message =>
            {
                message.isInlined = header.isInlined;
                message.callerSitePosition = header.callerSitePosition;
            });
        }

        #endregion
    }
}

/*
 * Declares two internal enums: one sorts optimization report elements, mostly as Begin, entry and
 * End groups for loops, inlining options, inlining blocks and footnotes; the other sorts inline
 * messages.
 */
namespace Intel.Compiler.IDE.OptReports.DB {
    internal enum OptReportElementKind {
        /// <summary>
        /// Unknown is the zero value, so a default OptReportElementKind reads as Unknown.
        /// </summary>
        Unknown,

        // Loop optimization messages
        LoopBlockBegin,
        LoopBlockEnd,
        LoopAnnotation,
        LoopDiagnostics,

        InliningOptionsBegin,
        InliningOptionsMessage,
        InliningOptionsEnd,

        InliningBlockBegin,
        InliningBlockEnd,
        InliningDeadFunction,
        InliningDiagnostics,

        InliningFootnoteBegin,
        InliningFootnote,
        InliningFootnoteEnd,

        OneLineDiagnostics,
    }

    internal enum InlineMessageKind {
        /// <summary>
        /// Empty is the zero value and so the default for an unset InlineMessageKind.
        /// </summary>
        Empty,
        ArgsInRegs,
        Extern,
        Dead,
        Deleted,
        Indirect,
        Inline,
        Noforce,
    }
}

//------------------------------------------------------------------------------
// PUBLIC CONSTANTS
//

namespace Intel.Compiler.IDE.OptReports.DB {
    /// <summary>
    /// Every member other than None and All is a distinct single bit, so values combine with | and
    /// are tested with &amp; or HasFlag.
    /// </summary>
    [System.Flags]
    public enum DBTableType {
        None = 0,
        /// <summary>
        /// Service uses bit 0x40, above the table bits, and is left out of All, so All equals
        /// 0x01|0x02|0x04|0x08|0x10|0x20 = 0x3F.
        /// </summary>
        Service = 0x40,
        LoopBasedHeaderMessages = 0x01,
        InlineMessages = 0x02,
        LoopBasedMessages = 0x04,
        CategorizedMessages = 0x08,
        InlineOptions = 0x10,
        InlineFootnote = 0x20,
        All = LoopBasedHeaderMessages
              | InlineMessages
              | LoopBasedMessages
              | CategorizedMessages
              | InlineOptions
              | InlineFootnote
    }

    /// <summary>
    /// Explicit values 0 to 2 fix each kind's number regardless of member order.
    /// </summary>
    public enum DBServiceRecordKind {
        DBVersion = 0,
        ConnectionString = 1,
        CommandLine = 2,
    }
}

/*
 * Holds the SQL used to create, fill and empty the optimization report tables, and lookups from
 * DBTableType to table names. Every create string and five of the seven insert strings take the
 * table name through a {0} placeholder. The '?' parameters of each insert are bound by position,
 * in the listed column order. GetDBTableValues splits a flag combination into single table types,
 * and GetTableNameByType maps each type to its table name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.Compiler.IDE.OptReports.DB
{
    public static class DbTables
    {
        /// <summary>
        /// LoopBasedHeaderMessages
        /// </summary>
        internal const string LOOPBASEDHEADERMESSAGES_CREATE_STRING =
            @"CREATE TABLE [{0}] 
            ([ReportID] uint NOT NULL,
             [LoopID] varchar(36) NOT NULL,
             [File] varchar(512) NOT NULL,
             [Line] int NOT NULL,
             [Column] int,
             [Message] varchar(256) NOT NULL,
             [IsInlined] int,
             [InlineFile] varchar(512),
             [InlineLine] int,
             [InlineColumn] int,
             [Project] varchar(512) NOT NULL,
             [Component] varchar(20));
        CREATE UNIQUE INDEX [Unique{0}RecordIndex] ON [{0}] ([LoopID]);";

        /// <summary>
        /// LoopBasedMessages
        /// </summary>
        internal const string LOOPBASEDMESSAGES_CREATE_STRING =
            @"CREATE TABLE [{0}]
            ([ReportID] uint NOT NULL,
             [LoopID] varchar(36) NOT NULL,
             [Category] int NOT NULL,
             [Message] varchar(1024) NOT NULL,
             [File] varchar(512) NOT NULL,
             [Line] int NOT NULL,
             [Column] int,
             [Project] varchar(512) NOT NULL,
             [Component] varchar(20),
             [Code] varchar(20),
             [IsInlined] int,
             [InlineFile] varchar(512),
             [InlineLine] int,
             [InlineColumn] int);";

        /// <summary>
        /// CategorizedMessages
        /// </summary>
        internal const string SIMPLEMESSAGES_CREATE_STRING =
            @"CREATE TABLE [{0}]
            ([ReportID] uint NOT NULL,
             [Category] int NOT NULL,
             [Message] varchar(1024) NOT NULL,
             [File] varchar(512) NOT NULL,
             [Line] int NOT NULL,
             [Column] int,
             [Project] varchar(512) NOT NULL,
             [Component] varchar(20),
             [Code] varchar(20));";

        /// <summary>
        /// InlineMessages
        /// </summary>
        internal const string INLINEMESSAGES_CREATE_STRING =
            @"CREATE TABLE [{0}] 
            ([ReportID] uint NOT NULL,
             [ID] varchar(36) NOT NULL,
             [ChildrenIds] varchar,
             [ParentId] varchar,
             [IsExternal] bit,
             [IsInlined] bit,
             [IsCloned] bit,
             [ClonedName] varchar(256),
             [File] varchar(512) NOT NULL,
             [Line] uint NOT NULL,
             [Column] uint,
             [Level] uint,
             [Name] varchar(256) NOT NULL,
             [Size] uint,
             [InlineSize] uint,
             [Reason] varchar(255),
             [Comment] varchar(255),
             [Prefix] varchar(64),
             [Project] varchar(512) NOT NULL,
             [InlineFootnote] uint);";

        /// <summary>
        /// The unique index on (Key, Kind) lets the same Key appear once for each Kind.
        /// </summary>
        internal const string SERVICE_CREATE_STRING = @"CREATE TABLE [{0}]
            ([Key] varchar(512) NOT NULL,
             [Kind] uint NOT NULL,
             [Data] varchar(1024));
        CREATE UNIQUE INDEX [Unique{0}RecordIndex] ON [{0}] ([Key], [Kind]);";

        /// <summary>
        /// All unique inline options.
        /// </summary>
        internal const string INLINEOPTIONS_CREATE_STRING =
            @"CREATE TABLE [{0}]
            ([ReportID] uint,
             [Project] varchar(512),
             [Data] varchar(1024));
        CREATE UNIQUE INDEX [Unique{0}RecordIndex] ON [{0}] ([ReportID], [Project]);";

        /// <summary>
        /// All unique inline footnote.
        /// </summary>
        internal const string INLINEFOOTNOTE_CREATE_STRING =
            @"CREATE TABLE [{0}]
            ([ReportID] uint,
             [FootnoteID] uint,
             [Project] varchar(512) NOT NULL,
             [InlineFootnote] varchar(1024));
        CREATE UNIQUE INDEX [Unique{0}RecordIndex] ON [{0}] ([FootnoteID], [Project], [ReportID]);";

        /// <summary>
        /// OR IGNORE skips a row whose LoopID already exists, so the first header for a loop is
        /// kept instead of the insert failing on the unique index. Twelve placeholders match the
        /// twelve columns.
        /// </summary>
        internal const string LOOPBASEDHEADERMESSAGES_INSERT_STRING =
            @"INSERT OR IGNORE INTO [{0}]
        (ReportID, LoopID, File, Line, Column, Message, IsInlined, InlineFile, InlineLine, InlineColumn, Project, Component)
        VALUES(?, ?,?,?,?,?,?,?,?,?,?,?)";

        /// <summary>
        /// A plain INSERT is enough because this table has no unique index. Its fourteen
        /// placeholders follow the column list, not the table's declared column order.
        /// </summary>
        internal const string LOOPBASEDMESSAGES_INSERT_STRING =
            @"INSERT INTO [{0}]
        (ReportID, LoopID, Category, Message, File, Line, Column, Project, Component, Code, IsInlined, InlineFile, InlineLine, InlineColumn) 
        VALUES(?, ?,?,?,?,?,?,?,?,?,?,?,?,?)";

        internal const string SIMPLEMESSAGES_INSERT_STRING =
            @"INSERT INTO [{0}]
        (ReportID, Category, Message, File, Line, Column, Project, Component, Code) 
        VALUES(?,?,?,?,?,?,?,?,?)";

        internal const string INLINEMESSAGES_INSERT_STRING =
            @"INSERT INTO [{0}]
        (ReportID, ID, ChildrenIds, ParentId, IsExternal, IsInlined, IsCloned, ClonedName, File, Line, Column, Level, Name, Size, InlineSize, Reason, Comment, Prefix, Project, InlineFootnote) 
        VALUES(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

        /// <summary>
        /// Names the inlineoptions table directly instead of using {0}. A second row with the same
        /// ReportID and Project is silently ignored.
        /// </summary>
        internal const string INLINEOPTIONS_INSERT_STRING =
            @"INSERT OR IGNORE INTO inlineoptions
        (ReportID, Project, Data) 
        VALUES(?,?,?)";

        /// <summary>
        /// A footnote repeated for the same project and report is dropped by OR IGNORE.
        /// </summary>
        internal const string INLINEFOOTNOTE_INSERT_STRING =
           @"INSERT OR IGNORE INTO [{0}]
        (ReportID, FootnoteID, Project, InlineFootnote) 
        VALUES(?,?,?,?)";

        /// <summary>
        /// Targets the service table by its fixed name. A duplicate (Key, Kind) pair keeps the
        /// first Data value.
        /// </summary>
        internal const string SERVICE_INSERT_STRING = @"INSERT OR IGNORE INTO service
        (Key, Kind, Data) 
        VALUES(?,?,?)";

        /// <summary>
        /// Each DELETE has no WHERE clause, so it empties its table but leaves the table and its
        /// indexes in place. The table names match DBTablesMap.
        /// </summary>
        internal static readonly Dictionary<DBTableType, string> TablesDeleteStringsMap = new Dictionary<DBTableType, string>()
        {
            {DBTableType.LoopBasedHeaderMessages, @"delete from loopbasedheadermessages" },
            {DBTableType.InlineMessages, @"delete from inlinemessages" },
            {DBTableType.LoopBasedMessages, @"delete from loopbasedmessages" },
            {DBTableType.CategorizedMessages, @"delete from categorizedmessages" },
            {DBTableType.InlineOptions, @"delete from inlineoptions" },
            {DBTableType.InlineFootnote, @"delete from inlinefootnote" },
            {DBTableType.Service, @"delete from service" }
        };

        private static readonly Dictionary<DBTableType, string> DBTablesMap = new Dictionary<DBTableType, string>()
        {
            {DBTableType.LoopBasedHeaderMessages, @"loopbasedheadermessages" },
            {DBTableType.InlineMessages, @"inlinemessages" },
            {DBTableType.LoopBasedMessages, @"loopbasedmessages" },
            {DBTableType.CategorizedMessages, @"categorizedmessages" },
            {DBTableType.InlineOptions, @"inlineoptions" },
            {DBTableType.InlineFootnote, @"inlinefootnote" },
            {DBTableType.Service, @"service" }
        };

        public static IEnumerable<DBTableType> GetDBTableValues(DBTableType tableTypes)
        {
            // A member is kept when all of its bits are set in tableTypes. None and All are
            // dropped explicitly, so a request built from LoopBasedMessages and Service returns
            // those members rather than the catch-all entries.
            return Enum.GetValues(typeof(DBTableType)).Cast<DBTableType>().Where(s => tableTypes.HasFlag(s) && !s.Equals(DBTableType.None) && !s.Equals(DBTableType.All));
        }

        public static string GetTableNameByType(DBTableType type)
        {
            // The indexer throws KeyNotFoundException for any type missing from the map, such as
            // None or All.
            return DBTablesMap[type];
        }
    }
}

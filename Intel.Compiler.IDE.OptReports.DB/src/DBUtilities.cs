/*
 * Keeps optimization-report data in a SQLite file that sits beside the open solution, with the
 * solution's name and a .db3 extension. One lazily built instance holds a single SQLiteConnection.
 * DBIsValid or CreateDB must set that connection before most other methods can use it, and CloseDB
 * drops it again. Read, clear and create operations each open the connection, do their work and
 * close it. Commit instead opens it once and passes it, already open, to the Insert* methods, and
 * each of those writes its batch in one transaction. Before each operation, the code confirms
 * through sqlite_master that the tables exist. A Service table of key, kind and data rows stores
 * the recorded connection string and cached command lines.
 */
using Intel.Misc.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

#pragma warning disable SA1649
#nullable enable

namespace Intel.Compiler.IDE.OptReports.DB
{
#pragma warning disable SA1201
    /// <summary>
    /// DBU singleton.
    /// </summary>
    public sealed class DBUtilities
    {
#pragma warning restore SA1201
        /// <summary>
        /// Lock object for the creation step in GetInstance. It is static, so every thread locks
        /// the same object.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Marked volatile so that a thread doing the unlocked null check in GetInstance sees the
        /// instance another thread has already stored.
        /// </summary>
        private static volatile DBUtilities? classInstance;

        /// <summary>
        /// Null until DBIsValid or CreateDB assigns it, and reset to null by CloseDB. Its
        /// connection string has the form "Data Source = &lt;solution path with .db3&gt;". Most
        /// methods open and close it around their own work. Commit keeps it open while the Insert*
        /// helpers run, and those helpers never open it themselves.
        /// </summary>
        private SQLiteConnection? dbConnection { get; set; }

        private DBUtilities()
        {
            // The constructor runs only through GetInstance, so this resolver is added to the
            // current AppDomain once for the single instance, before any SQLite type is touched.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.SQLiteAssemblyResolver;
        }

        /// <summary>
        /// DBU singleton instance.
        /// </summary>
        /// <returns>DBU singleton instance.</returns>
        public static DBUtilities GetInstance()
        {
            // This fast path skips the lock once the instance exists, so later calls cost only a
            // volatile read.
            if (classInstance == null)
            {
                lock (locker)
                {
                    // Checked again under the lock, because another thread may have created the
                    // instance while this one waited to enter.
                    if (classInstance == null)
                    {
                        classInstance = new DBUtilities();
                    }
                }
            }

            return classInstance;
        }

        /// <summary>
        /// Checks if there is a valid db.
        /// </summary>
        /// <returns>True if the db is valid.</returns>
        public bool DBIsValid()
        {
            // Passes the All combination of table types.
            return DBIsValid(DBTableType.All);
        }

        /// <summary>
        /// Checks if there is a valid db.
        /// </summary>
        /// <param name="tableTypes">Table types.</param>
        /// <returns>True if the db is valid.</returns>
        public bool DBIsValid(DBTableType tableTypes)
        {
            // Returns false when there is no DTE object, no solution, or a solution without a
            // saved path (blank FullName), because no database file name can be derived.
            if (Intel.Misc.Utilities.DteUtilities.Dte == null || string.IsNullOrWhiteSpace(Intel.Misc.Utilities.DteUtilities.Dte.Solution?.FullName))
            {
                return false;
            }

            // Path.ChangeExtension swaps only the extension. For example, C:\work\App.sln becomes
            // C:\work\App.db3, in the same folder.
            string dbPath = Path.ChangeExtension(Intel.Misc.Utilities.DteUtilities.Dte.Solution.FullName, "db3");

            try
            {
                // A missing file makes the database invalid. This method never creates the file;
                // CreateDB does that.
                if (!File.Exists(dbPath))
                {
                    return false;
                }

                // A connection is built only when none is held. An existing connection keeps its
                // connection string, whatever file that string names.
                if (dbConnection == null)
                {
                    dbConnection = new SQLiteConnection();
                    // Uses the same "Data Source = " format as CreateDB, so the string comparisons
                    // made there against the stored record match character for character.
                    dbConnection.ConnectionString = "Data Source = " + dbPath;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the file check or connection setup is written to debug output
                // and reported as an invalid database.
                System.Diagnostics.Debug.WriteLine("Can not check that Data base is valid:\n" + ex.Message + "\n");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates a .db3 file based on the name of the solution.
        /// </summary>
        /// <returns>If the db was successfully created.</returns>
        public bool CreateDB()
        {
            // Without a DTE object there is no solution path, so nothing is created.
            if (Intel.Misc.Utilities.DteUtilities.Dte == null)
            {
                return false;
            }

            // An unsaved solution has a blank FullName, and the overload below returns false for
            // it.
            return CreateDB(Intel.Misc.Utilities.DteUtilities.Dte.Solution.FullName);
        }

        /// <summary>
        /// Creates a .db3 file based on the name and path of the given solution.
        /// </summary>
        /// <param name="solutionPath">Full path name to solution file.</param>
        /// <returns>If the db was successfully created.</returns>
        public bool CreateDB(string solutionPath)
        {
            // A null or blank path returns false before any disk access.
            if (string.IsNullOrWhiteSpace(solutionPath))
            {
                return false;
            }

            // Derived the same way as in DBIsValid, so both methods point at one file per
            // solution.
            string dbPath = Path.ChangeExtension(solutionPath, "db3");

            try
            {
                // SQLiteConnection.CreateFile writes a new, empty database file. An existing file
                // is left untouched along with its tables and rows.
                if (!File.Exists(dbPath))
                {
                    SQLiteConnection.CreateFile(dbPath);
                }

                // Rebuilt on every call so it can be compared, as a plain string, with the
                // connection string recorded in the Service table.
                string dbConnectionString = "Data Source = " + dbPath;

                // On the first call, this connects to the current solution's file. When a
                // connection is already held, it is kept for now and may be replaced below after
                // the comparison.
                if (dbConnection == null)
                {
                    dbConnection = new SQLiteConnection();
                    dbConnection.ConnectionString = dbConnectionString;
                }

                // GetConnectionString queries through the held dbConnection, so it reads the
                // Service table of whichever file that connection names. It yields null when that
                // file has no Service table or no connection-string row.
                string curentDbConnectionString = GetConnectionString();

                // A stored record that differs from the path just computed means a connection to
                // another database was recorded earlier. The connection held is closed before
                // switching to the current solution's file; the database the record names is not
                // touched.
                if ((curentDbConnectionString != null) && string.Compare(curentDbConnectionString, dbConnectionString) != 0)
                {
                    // Closed only when open.
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                    }

                    // The empty value goes through InsertServiceDataToTable on the still-held
                    // connection. That uses INSERT OR IGNORE against the unique (Key, Kind) index
                    // with an empty key, so it stores a row only where no connection-string row
                    // exists yet.
                    SetConnectionString(string.Empty);

                    dbConnection = null;
                    // A fresh connection to the current solution's file replaces the old one. No
                    // other method still refers to the old one.
                    dbConnection = new SQLiteConnection();
                    dbConnection.ConnectionString = dbConnectionString;
                }

                // This also runs when nothing was recorded, because comparing null with a string
                // gives a non-zero result. For example, on a brand-new .db3 there is no Service
                // table, so GetConnectionString returns null. InsertServiceDataToTable then
                // creates the Service table and stores "Data Source = C:\work\App.db3" as the
                // connection-string row.
                if (string.Compare(curentDbConnectionString, dbConnectionString) != 0)
                {
                    SetConnectionString(dbConnection.ConnectionString);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from file creation or the Service table are logged to debug output
                // and reported as a failed creation.
                System.Diagnostics.Debug.WriteLine("Can not create Data base:\n" + ex.Message + "\n");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes a db connection. Properly shuts down a SQLiteConnection object to prevent DB3 being corrupted.
        /// </summary>
        public void CloseDB()
        {
            // Does nothing when no connection is held, so repeated calls are harmless.
            if (dbConnection != null)
            {
                // Read through the held connection, from the Service table of the file that
                // connection currently names.
                string? curentDbConnectionString = GetConnectionString();

                // When the recorded string names a different file, a connection to that recorded
                // file replaces the held one. The close and the cleanup below then act on that
                // file.
                if ((curentDbConnectionString != null) && string.Compare(curentDbConnectionString, dbConnection.ConnectionString) != 0)
                {
                    dbConnection = new SQLiteConnection();
                    dbConnection.ConnectionString = curentDbConnectionString;
                }

                // Closed only when open, which is the state Commit or a failed insert can leave
                // behind.
                if (dbConnection.State == ConnectionState.Open)
                {
                    dbConnection.Close();
                }

                // CleanServiceTableRecord reopens the connection itself and deletes the cached
                // command-line rows. It must run before the field is cleared, because it uses
                // dbConnection. It runs after the close because it opens the connection on its
                // own.
                CleanServiceTableRecord();

                // Once cleared, DBIsValid or CreateDB must run again before the table and data
                // methods have a connection to use.
                dbConnection = null;
            }
        }

        /// <summary>
        /// Checks whether the given tables are present.
        /// </summary>
        /// <param name="tableTypes">Table types to check.</param>
        /// <param name="checkAll">True to require all tables, false to require at least one.</param>
        /// <returns>If the db has the tables.</returns>
        public bool CheckTablePresens(DBTableType tableTypes, bool checkAll = true)
        {
            // With no connection or no requested types, every table counts as missing. The guarded
            // methods, such as CleanTables and the command-line getters, then return early.
            if (dbConnection == null || tableTypes == DBTableType.None)
            {
                return false;
            }

            // Opening a connection that is already open throws. That is why Commit and
            // InsertServiceDataToTable run this check before they open the connection themselves.
            dbConnection.Open();
            int numberOfFindedTables = 0;
            // Expands the combined value into the individual table types, as DbTables lists them.
            // The count is taken once for the final comparison.
            IEnumerable<DBTableType> tablesTypesList = DbTables.GetDBTableValues(tableTypes);
            int numberOfTables = tablesTypesList.Count();

            foreach (DBTableType tableType in tablesTypesList)
            {
                using (SQLiteCommand cmd = new SQLiteCommand(dbConnection))
                {
                    // sqlite_master lists every schema object. Filtering on type 'table' and a
                    // bound name parameter returns the table's name when it exists and no row
                    // otherwise.
                    cmd.CommandText = "select NAME from SQLITE_MASTER where type='table' and NAME=@tablename;";
                    cmd.Parameters.Add(new SQLiteParameter("@tablename", DbTables.GetTableNameByType(tableType)));

                    try
                    {
                        // ExecuteScalar gives null when the query returns no row, so only an
                        // existing table increases the count. A query that throws is caught below
                        // and counts as not found.
                        if (cmd.ExecuteScalar() != null)
                        {
                            ++numberOfFindedTables;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Closed again so the caller can open the connection for its own work.
            dbConnection.Close();

            // With checkAll false, one found table is enough. For example, with three requested
            // types of which two exist, this returns true, while the checkAll branch below returns
            // false (3 != 2).
            if (!checkAll)
            {
                return (numberOfFindedTables) > 0;
            }

            return numberOfTables == numberOfFindedTables;
        }

        /// <summary>
        /// Creates the given tables (if needed).
        /// </summary>
        /// <param name="tableTypes">Table types to create.</param>
        public void CreateTables(DBTableType tableTypes = DBTableType.All)
        {
            // When every requested table already exists, nothing runs. Otherwise every requested
            // type gets a CREATE statement, including those already present. The CREATE fails for
            // those and the empty catch below ignores it.
            if (CheckTablePresens(tableTypes, true))
            {
                return;
            }

            // CheckTablePresens closed the connection on return, so opening here is valid.
            dbConnection.Open();

            foreach (DBTableType tableType in DbTables.GetDBTableValues(tableTypes))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(dbConnection))
                {
                    // Each case fills CommandText with the table's name from DbTables, so the name
                    // used to create a table matches the one CheckTablePresens looks up.
                    switch (tableType)
                    {
                        case DBTableType.LoopBasedHeaderMessages:
                            // The unique index on LoopID, together with the INSERT OR IGNORE in
                            // InsertLoopBasedHeadersToTable, keeps one header per loop id. A later
                            // header with the same LoopID is dropped.
                            cmd.CommandText = string.Format(@"CREATE TABLE [{0}] 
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
        CREATE UNIQUE INDEX [Unique{0}RecordIndex] ON [{0}] ([LoopID]);", DbTables.GetTableNameByType(tableType));
                            break;

                        case DBTableType.InlineMessages:
                            // There is no unique index, so the plain INSERT in
                            // InsertInliningToTable adds every row. ChildrenIds holds child ids
                            // joined with "|".
                            cmd.CommandText = string.Format("CREATE TABLE [{0}] " +
                                @"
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
             [InlineFootnote] uint);", DbTables.GetTableNameByType(tableType));
                            break;

                        case DBTableType.LoopBasedMessages:
                            // There is no index, so InsertLoopBasedMessagesToTable adds every
                            // message, repeated ones included.
                            cmd.CommandText = string.Format(@"CREATE TABLE [{0}]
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
             [InlineColumn] int);", DbTables.GetTableNameByType(tableType));
                            break;

                        case DBTableType.CategorizedMessages:
                            // Like the loop messages table but without loop or inlining columns.
                            // Every CategorizedMessage becomes its own row.
                            cmd.CommandText = string.Format(@"CREATE TABLE [{0}]
            ([ReportID] uint NOT NULL,
             [Category] int NOT NULL,
             [Message] varchar(1024) NOT NULL,
             [File] varchar(512) NOT NULL,
             [Line] int NOT NULL,
             [Column] int,
             [Project] varchar(512) NOT NULL,
             [Component] varchar(20),
             [Code] varchar(20));", DbTables.GetTableNameByType(tableType));
                            break;

                        case DBTableType.InlineOptions:
                            // The unique index on (ReportID, Project) keeps one options text per
                            // report and project. A later insert for the same pair is ignored.
                            cmd.CommandText = string.Format(@"CREATE TABLE [{0}]
            ([ReportID] uint,
             [Project] varchar(512),
             [Data] varchar(1024));
        CREATE UNIQUE INDEX [Unique{0}RecordIndex] ON [{0}] ([ReportID], [Project]);", DbTables.GetTableNameByType(tableType));
                            break;

                        case DBTableType.InlineFootnote:
                            // The unique index on (FootnoteID, Project, ReportID) makes a footnote
                            // that is written again for the same report and project a no-op.
                            cmd.CommandText = string.Format(@"CREATE TABLE [{0}]
            ([ReportID] uint,
             [FootnoteID] uint,
             [Project] varchar(512) NOT NULL,
             [InlineFootnote] varchar(1024));
        CREATE UNIQUE INDEX [Unique{0}RecordIndex] ON [{0}] ([FootnoteID], [Project], [ReportID]);", DbTables.GetTableNameByType(tableType));
                            break;

                        case DBTableType.Service:
                            // The unique index on (Key, Kind) holds at most one Data value per key
                            // and kind. The getters rely on this when they take the first matching
                            // row.
                            cmd.CommandText = string.Format(@"CREATE TABLE [{0}]
            ([Key] varchar(512) NOT NULL,
             [Kind] uint NOT NULL,
             [Data] varchar(1024));
        CREATE UNIQUE INDEX [Unique{0}RecordIndex] ON [{0}] ([Key], [Kind]);", DbTables.GetTableNameByType(tableType));
                            break;
                    }

                    try
                    {
                        // Both the CREATE TABLE and any CREATE UNIQUE INDEX in this command text
                        // are run. An error, such as the table already existing, is swallowed, and
                        // the loop moves on to the next type.
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Closed so later calls that open the connection themselves can do so.
            dbConnection.Close();
        }

        /// <summary>
        /// Checks if db tables are empty.
        /// </summary>
        /// <param name="tableTypes">Table types to check.</param>
        /// <param name="checkAll">True to require all tables empty, false to require at least one.</param>
        /// <returns>If the db tables are empty.</returns>
        public bool IsEmptyTable(DBTableType tableTypes, bool checkAll = true)
        {
            // If any requested table is missing, this returns true, so absent tables count as
            // empty.
            if (!CheckTablePresens(tableTypes, true))
            {
                return true;
            }

            dbConnection.Open();
            int numberOfEmptyTables = 0;
            IEnumerable<DBTableType> tablesTypesList = DbTables.GetDBTableValues(tableTypes);
            int numberOfTables = tablesTypesList.Count();

            foreach (DBTableType tableType in tablesTypesList)
            {
                using (SQLiteCommand cmd = new SQLiteCommand(dbConnection))
                {
                    // Reads the whole table only to count its rows.
                    cmd.CommandText = string.Format("SELECT * FROM [{0}]", DbTables.GetTableNameByType(tableType));

                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                    {
                        try
                        {
                            DataSet ds = new DataSet();
                            adapter.Fill(ds);

                            // For example, with All requested and one table holding rows, checkAll
                            // true gives false because the empty count is below the total.
                            // checkAll false gives true as long as any other table has no rows.
                            if (ds.Tables[0].Rows.Count == 0)
                            {
                                ++numberOfEmptyTables;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            dbConnection.Close();

            if (!checkAll)
            {
                return (numberOfEmptyTables) > 0;
            }

            return numberOfTables == numberOfEmptyTables;
        }

        /// <summary>
        /// Clears all data in db tables.
        /// </summary>
        /// <param name="tableTypes">Table types to clear.</param>
        public void CleanTables(DBTableType tableTypes = DBTableType.All)
        {
            // Clears only when every requested table exists. A single missing table means nothing
            // is deleted.
            if (!CheckTablePresens(tableTypes, true))
            {
                return;
            }

            dbConnection.Open();

            foreach (DBTableType tableType in DbTables.GetDBTableValues(tableTypes))
            {
                using (SQLiteCommand cmd = new SQLiteCommand(dbConnection))
                {
                    // The delete statement for each type comes from
                    // DbTables.TablesDeleteStringsMap rather than being built here.
                    cmd.CommandText = DbTables.TablesDeleteStringsMap[tableType];
                    try
                    {
                        // A failing delete is ignored, and the remaining tables are still cleared.
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            dbConnection.Close();
        }

        /// <summary>
        /// Clears "Service" table.
        /// </summary>
        public void CleanServiceTableRecord()
        {
            // Without a Service table there is nothing to delete.
            if (!CheckTablePresens(DBTableType.Service, true))
            {
                return;
            }

            dbConnection.Open();

            using (SQLiteCommand cmd = new SQLiteCommand(dbConnection))
            {
                // Removes only CommandLine rows, for every key. The connection-string row stays,
                // so CreateDB and CloseDB can still read it.
                cmd.CommandText = string.Format("delete from {0} where [Kind] = @kind", DbTables.GetTableNameByType(DBTableType.Service));
                cmd.Parameters.Add(new SQLiteParameter("@kind", (uint)DBServiceRecordKind.CommandLine));

                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
            }

            dbConnection.Close();
        }

        /// <summary>
        /// An iterator, so nothing runs until the caller enumerates it. It uses its own connection
        /// built from dbConnection's connection string, which leaves the shared connection's open
        /// state alone. The factory is called once per row while the reader sits on that row, so it
        /// must copy what it needs before returning. The using blocks close the connection when
        /// enumeration ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<T> RetrieveDataFromTableNew<T>(string sql, Func<IDataRecord, T> factory)
        {
            using (var connection = new SQLiteConnection(dbConnection.ConnectionString))
            {
                using (var command = new SQLiteCommand(sql, connection))
                {
                    connection.Open();
                    // CommandBehavior.CloseConnection ties the connection's lifetime to the
                    // reader, in addition to the using block around the connection.
                    var reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        yield return factory(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves a row ftom given table.
        /// </summary>
        /// <param name="sql">SQL query.</param>
        /// <returns>Row from table.</returns>
        public DataTable RetrieveDataFromTable(string sql)
        {
            // Stays empty when the query fails, since the exception below is swallowed.
            DataTable table = new DataTable();

            // Must be called with the connection closed. Callers such as GetConnectionString and
            // the command-line getters first run CheckTablePresens, which closes it again.
            dbConnection.Open();

            using (SQLiteCommand cmd = new SQLiteCommand(dbConnection))
            {
                cmd.CommandText = sql;

                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                {
                    try
                    {
                        DataSet ds = new DataSet();
                        adapter.Fill(ds);
                        // Only the first result set is kept. A statement batch that returns
                        // several result sets yields only the first.
                        table = ds.Tables[0];
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Closed even after a failed query, because the catch above does not return.
            dbConnection.Close();

            return table;
        }

        /// <summary>
        /// Gets cached command line command.
        /// </summary>
        /// <param name="projectPath">Key path to the project file.</param>
        /// <returns>cached command line command</returns>
        public string? GetXilinkCommandLine(string projectPath)
        {
            // No Service table means nothing is cached, so the result is null.
            if (!CheckTablePresens(DBTableType.Service, true))
            {
                return null;
            }

            // The key is put into the SQL text as a quoted literal, so any single quote is
            // doubled. For example, C:\a'b\p.vcxproj becomes C:\a''b\p.vcxproj inside the quotes.
            DataTable rows = RetrieveDataFromTable(string.Format(
                CultureInfo.CurrentCulture,
                "SELECT * FROM [{0}] WHERE ([Key] = '{1}' AND [Kind] = '{2}')",
                DbTables.GetTableNameByType(DBTableType.Service),
                projectPath?.Replace("'", "''"),
                ((uint)DBServiceRecordKind.CommandLine).ToString()));

            // An empty result, including one from a failed query, gives null.
            if (rows.AsEnumerable().Count() == 0)
            {
                return null;
            }

            // The unique (Key, Kind) index allows at most one row, so the first row's Data is the
            // cached command line.
            return rows.AsEnumerable().First().Field<string>("Data");
        }

        /// <summary>
        /// Sets cached command line command.
        /// </summary>
        /// <param name="projectPath">Key path to the project file.</param>
        /// <param name="data">Command string for caching.</param>
        public void SetXilinkCommandLine(string projectPath, string data)
        {
            // The insert is INSERT OR IGNORE, so a value already stored for this path and kind is
            // kept and the new one is dropped.
            InsertServiceDataToTable(projectPath, DBServiceRecordKind.CommandLine, data);
        }

        /// <summary>
        /// Gets command line for xild tool.
        /// </summary>
        /// <param name="projectPath">Key path to the project file.</param>
        /// <returns>Command line.</returns>
        public string? GetXildCommandLine(string projectPath)
        {
            if (!CheckTablePresens(DBTableType.Service, true))
            {
                return null;
            }

            // Uses the same key and CommandLine kind as GetXilinkCommandLine, so for one project
            // path both getters return the same row.
            DataTable rows = RetrieveDataFromTable(string.Format(
                CultureInfo.CurrentCulture,
                "SELECT * FROM [{0}] WHERE ([Key] = '{1}' AND [Kind] = '{2}')",
                DbTables.GetTableNameByType(DBTableType.Service),
                projectPath?.Replace("'", "''"),
                ((uint)DBServiceRecordKind.CommandLine).ToString()));

            if (rows.AsEnumerable().Count() == 0)
            {
                return null;
            }

            // The unique (Key, Kind) index allows at most one row.
            return rows.AsEnumerable().First().Field<string>("Data");
        }

        /// <summary>
        /// Sets command line for xild tool.
        /// </summary>
        /// <param name="projectPath">Key path to the project file.</param>
        /// <param name="data">Command line.</param>
        public void SetXildCommandLine(string projectPath, string data)
        {
            // This stores under the same key and kind as SetXilinkCommandLine. Whichever setter
            // runs first for a path fixes the value both getters see.
            InsertServiceDataToTable(projectPath, DBServiceRecordKind.CommandLine, data);
        }

        /// <summary>
        /// Sets all components of the db (from a MainReportData object read from the .optrpt file)
        /// into a .db3 file.
        /// </summary>
        /// <param name="db">Report data to write (from an opt report .xml).</param>
        /// <param name="projectFilePath">Path to the project, necessary for opening the db.</param>
        /// <param name="solutionPath">Path to the solution, necessary for opening tje db.</param>
        internal void Commit(OptReportsDataBase db, string projectFilePath, string solutionPath)
        {
            // Writes only when every table type exists. Tables are not created here, so
            // CreateTables must have run first.
            if (!CheckTablePresens(DBTableType.All, true))
            {
                return;
            }

            // Opened once for every insert below. The Insert* helpers expect an open connection
            // and never open or close it themselves.
            dbConnection.Open();

            // Each collection is written only when it has entries. InsertOptionsToTable also
            // relies on at least one entry being present.
            if (db.inlineOptionsBlock.Count > 0)
            {
                InsertOptionsToTable(db.inlineOptionsBlock, projectFilePath);
            }

            if (db.loopBasedHeadersTable.Count > 0)
            {
                InsertLoopBasedHeadersToTable(db.loopBasedHeadersTable, projectFilePath, solutionPath);
            }

            if (db.loopBasedMessagesTable.Count > 0)
            {
                InsertLoopBasedMessagesToTable(db.loopBasedMessagesTable, projectFilePath, solutionPath);
            }

            if (db.inlineReportTable.Count > 0)
            {
                InsertInliningToTable(db.inlineReportTable, projectFilePath, solutionPath);
            }

            if (db.footnotesTable.Count > 0)
            {
                InsertFootNotesToTable(db.footnotesTable, projectFilePath, solutionPath);
            }

            if (db.oneLineDiagnosticsTable.Count > 0)
            {
                InsertCategorizedMessagesToTable(db.oneLineDiagnosticsTable, projectFilePath, solutionPath);
            }

            // Closed after all batches, including when a helper's failure was swallowed.
            dbConnection.Close();
        }

        /// <summary>
        /// Creates the Service table on demand, which is how CreateDB stores the first
        /// connection-string row in a new file. It opens the connection itself, so it must be
        /// called while the connection is closed.
        /// </summary>
        internal void InsertServiceDataToTable(string key, DBServiceRecordKind kind, string data)
        {
            if (!CheckTablePresens(DBTableType.Service, true))
            {
                CreateTables(DBTableType.Service);
            }

            dbConnection.Open();

            using (SQLiteCommand dbCommand = new SQLiteCommand(dbConnection))
            {
                // Binds the three ? placeholders by position, in the order the parameters are
                // added: key, kind, then data. INSERT OR IGNORE keeps an existing (Key, Kind) row.
                dbCommand.CommandText = "INSERT OR IGNORE INTO service\r\n        (Key, Kind, Data) \r\n        VALUES(?,?,?)";
                SQLiteParameter KeyParameter = dbCommand.CreateParameter();
                SQLiteParameter KindParameter = dbCommand.CreateParameter();
                SQLiteParameter DataParameter = dbCommand.CreateParameter();
                dbCommand.Parameters.Add(KeyParameter);
                dbCommand.Parameters.Add(KindParameter);
                dbCommand.Parameters.Add(DataParameter);

                try
                {
                    KeyParameter.Value = key;
                    KindParameter.Value = (uint)kind;
                    DataParameter.Value = data;

                    dbCommand.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    // The connection is closed on failure and closed again below. Closing an
                    // already closed connection has no effect.
                    dbConnection.Close();
                }
            }

            dbConnection.Close();
        }

        /// <summary>
        /// Creates a row with a given IReportElement and writes it to the db.
        /// </summary>
        /// <param name="options">Inline options messages.</param>
        /// <param name="projectFilePath">Project.Path.</param>
        internal void InsertOptionsToTable(ICollection<OptReportMessage> options, string projectFilePath)
        {
            // Runs on the connection Commit has already opened. No transaction is used because
            // only one row is written.
            using (SQLiteCommand dbCommand = new SQLiteCommand(dbConnection))
            {
                dbCommand.CommandText = "INSERT OR IGNORE INTO inlineoptions\r\n        (ReportID, Project, Data) \r\n        VALUES(?,?,?)";
                SQLiteParameter reportIdParameter = dbCommand.CreateParameter();
                SQLiteParameter projectParameter = dbCommand.CreateParameter();
                SQLiteParameter optionsParameter = dbCommand.CreateParameter();
                dbCommand.Parameters.Add(reportIdParameter);
                dbCommand.Parameters.Add(projectParameter);
                dbCommand.Parameters.Add(optionsParameter);

                try
                {
                    // The whole collection becomes one row, keyed by the first message's report
                    // id. Commit calls this only when the collection is not empty.
                    reportIdParameter.Value = options.FirstOrDefault().reportFileId;
                    projectParameter.Value = projectFilePath;

                    StringBuilder sb = new StringBuilder(options.Count);
                    // Each option's text is written followed by a line break. For example, options
                    // "a" and "b" give "a", newline, "b", newline.
                    options.ForEach<OptReportMessage>(option => sb.AppendLine(option.text));
                    optionsParameter.Value = sb.ToString();

                    // A row already stored for the same (ReportID, Project) is kept, and this
                    // insert is ignored.
                    dbCommand.ExecuteNonQuery();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Creates a row with a given IReportElement and writes it to the db.
        /// </summary>
        /// <param name="loopDataTable">Register.</param>
        /// <param name="projectFilePath">Project.Path.</param>
        /// <param name="solutionPath">Solution.FullName.</param>
        internal void InsertLoopBasedHeadersToTable(ICollection<LoopBasedMessage> loopDataTable, string projectFilePath, string solutionPath)
        {
            // One command is reused for every row. Only the parameter values change between
            // executions.
            using (SQLiteCommand dbCommand = new SQLiteCommand(dbConnection))
            {
                // The ? placeholders bind by position, so the Parameters.Add calls below must
                // follow the column list in order.
                dbCommand.CommandText = string.Format(@"INSERT OR IGNORE INTO [{0}]
        (ReportID, LoopID, File, Line, Column, Message, IsInlined, InlineFile, InlineLine, InlineColumn, Project, Component)
        VALUES(?, ?,?,?,?,?,?,?,?,?,?,?)", DbTables.GetTableNameByType(DBTableType.LoopBasedHeaderMessages));
                dbCommand.CommandType = CommandType.Text;
                SQLiteParameter reportIdParameter = dbCommand.CreateParameter();
                SQLiteParameter loopIdParameter = dbCommand.CreateParameter();
                SQLiteParameter fileParameter = dbCommand.CreateParameter();
                SQLiteParameter lineParameter = dbCommand.CreateParameter();
                SQLiteParameter columnParameter = dbCommand.CreateParameter();
                SQLiteParameter annotationParameter = dbCommand.CreateParameter();
                SQLiteParameter isInlinedParameter = dbCommand.CreateParameter();
                SQLiteParameter inlineFileParameter = dbCommand.CreateParameter();
                SQLiteParameter inlineLineParameter = dbCommand.CreateParameter();
                SQLiteParameter inlineColumnParameter = dbCommand.CreateParameter();
                SQLiteParameter projectParameter = dbCommand.CreateParameter();
                SQLiteParameter componentParameter = dbCommand.CreateParameter();
                dbCommand.Parameters.Add(reportIdParameter);
                dbCommand.Parameters.Add(loopIdParameter);
                dbCommand.Parameters.Add(fileParameter);
                dbCommand.Parameters.Add(lineParameter);
                dbCommand.Parameters.Add(columnParameter);
                dbCommand.Parameters.Add(annotationParameter);
                dbCommand.Parameters.Add(isInlinedParameter);
                dbCommand.Parameters.Add(inlineFileParameter);
                dbCommand.Parameters.Add(inlineLineParameter);
                dbCommand.Parameters.Add(inlineColumnParameter);
                dbCommand.Parameters.Add(projectParameter);
                dbCommand.Parameters.Add(componentParameter);

                try
                {
                    // File paths in each message are stored relative to the project file. The
                    // project path itself is stored relative to the solution file.
                    Uri projectBaseUri = new Uri(projectFilePath);
                    Uri solutionBaseUri = new Uri(solutionPath);
                    // For example, solution C:\w\App.sln and project C:\w\p\p.vcxproj give
                    // p\p.vcxproj.
                    string projectRelativePath = createRelativePath(solutionBaseUri, projectFilePath);

                    // All rows go into one transaction. If any row throws, Commit is skipped,
                    // disposing the transaction rolls the batch back, and the empty catch hides
                    // the failure.
                    using (var tran = dbConnection.BeginTransaction())
                    {
                        loopDataTable.ForEach<LoopBasedMessage>(loopData =>
                                                                        {
                                                                            string fileRelativePath = createRelativePath(projectBaseUri, loopData.position.file);
                                                                            string inlineRelativePath = createRelativePath(projectBaseUri, loopData.callerSitePosition.file);
                                                                            reportIdParameter.Value = loopData.reportFileId;
                                                                            loopIdParameter.Value = loopData.loopId;
                                                                            fileParameter.Value = fileRelativePath;
                                                                            lineParameter.Value = loopData.position.line;
                                                                            columnParameter.Value = loopData.position.column;
                                                                            annotationParameter.Value = loopData.text;
                                                                            isInlinedParameter.Value = loopData.isInlined;
                                                                            inlineFileParameter.Value = inlineRelativePath;
                                                                            inlineLineParameter.Value = loopData.callerSitePosition.line;
                                                                            inlineColumnParameter.Value = loopData.callerSitePosition.column;
                                                                            projectParameter.Value = projectRelativePath;
                                                                            // The Component column is always written as an empty
                                                                            // string.
                                                                            componentParameter.Value = string.Empty;
                                                                            dbCommand.ExecuteNonQuery();
                                                                        });
                        // The rows become visible only once Commit succeeds.
                        tran.Commit();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Creates a row with a given IReportElement and writes it to the db.
        /// </summary>
        /// <param name="messageDataTable">Register.</param>
        /// <param name="projectFilePath">Project.Path.</param>
        /// <param name="solutionPath">Solution.FullName.</param>
        private void InsertLoopBasedMessagesToTable(ICollection<LoopBasedMessage> messageDataTable, string projectFilePath, string solutionPath)
        {
            using (SQLiteCommand dbCommand = new SQLiteCommand(dbConnection))
            {
                // A plain INSERT with no unique index, so every message becomes a row, even when
                // it repeats one already stored.
                dbCommand.CommandText = string.Format(@"INSERT INTO [{0}]
        (ReportID, LoopID, Category, Message, File, Line, Column, Project, Component, Code, IsInlined, InlineFile, InlineLine, InlineColumn) 
        VALUES(?, ?,?,?,?,?,?,?,?,?,?,?,?,?)", DbTables.GetTableNameByType(DBTableType.LoopBasedMessages));
                // The 14 ? placeholders bind by position to the parameters, in the order they are
                // added below.
                dbCommand.CommandType = CommandType.Text;
                SQLiteParameter reportIdParameter = dbCommand.CreateParameter();
                SQLiteParameter loopIdParameter = dbCommand.CreateParameter();
                SQLiteParameter categoryParameter = dbCommand.CreateParameter();
                SQLiteParameter descriptionParameter = dbCommand.CreateParameter();
                SQLiteParameter fileParameter = dbCommand.CreateParameter();
                SQLiteParameter lineParameter = dbCommand.CreateParameter();
                SQLiteParameter columnParameter = dbCommand.CreateParameter();
                SQLiteParameter projectParameter = dbCommand.CreateParameter();
                SQLiteParameter componentParameter = dbCommand.CreateParameter();
                SQLiteParameter codeParameter = dbCommand.CreateParameter();
                SQLiteParameter isInlinedParameter = dbCommand.CreateParameter();
                SQLiteParameter inlineFileParameter = dbCommand.CreateParameter();
                SQLiteParameter inlineLineParameter = dbCommand.CreateParameter();
                SQLiteParameter inlineColumnParameter = dbCommand.CreateParameter();
                dbCommand.Parameters.Add(reportIdParameter);
                dbCommand.Parameters.Add(loopIdParameter);
                dbCommand.Parameters.Add(categoryParameter);
                dbCommand.Parameters.Add(descriptionParameter);
                dbCommand.Parameters.Add(fileParameter);
                dbCommand.Parameters.Add(lineParameter);
                dbCommand.Parameters.Add(columnParameter);
                dbCommand.Parameters.Add(projectParameter);
                dbCommand.Parameters.Add(componentParameter);
                dbCommand.Parameters.Add(codeParameter);
                dbCommand.Parameters.Add(isInlinedParameter);
                dbCommand.Parameters.Add(inlineFileParameter);
                dbCommand.Parameters.Add(inlineLineParameter);
                dbCommand.Parameters.Add(inlineColumnParameter);

                try
                {
                    // File paths are made relative to the project, and the project path is made
                    // relative to the solution.
                    Uri projectBaseUri = new Uri(projectFilePath);
                    Uri solutionBaseUri = new Uri(solutionPath);
                    string projectRelativePath = createRelativePath(solutionBaseUri, projectFilePath);

                    // One transaction per batch. A failure part-way rolls back every message from
                    // this call.
                    using (var tran = dbConnection.BeginTransaction())
                    {
                        messageDataTable.ForEach<LoopBasedMessage>(messageData =>
                                                                    {
                                                                        string fileRelativePath = createRelativePath(projectBaseUri, messageData.position.file);
                                                                        string inlineRelativePath = createRelativePath(projectBaseUri, messageData.callerSitePosition.file);
                                                                        reportIdParameter.Value = messageData.reportFileId;
                                                                        loopIdParameter.Value = messageData.loopId;
                                                                        categoryParameter.Value = messageData.category;
                                                                        descriptionParameter.Value = messageData.text;
                                                                        fileParameter.Value = fileRelativePath;
                                                                        lineParameter.Value = messageData.position.line;
                                                                        columnParameter.Value = messageData.position.column;
                                                                        projectParameter.Value = projectRelativePath;
                                                                        componentParameter.Value = string.Empty;
                                                                        // The message's id goes into the Code column.
                                                                        codeParameter.Value = messageData.messageId;
                                                                        isInlinedParameter.Value = messageData.isInlined;
                                                                        inlineFileParameter.Value = inlineRelativePath;
                                                                        inlineLineParameter.Value = messageData.callerSitePosition.line;
                                                                        inlineColumnParameter.Value = messageData.callerSitePosition.column;
                                                                        dbCommand.ExecuteNonQuery();
                                                                    });
                        tran.Commit();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Creates a row with a given IReportElement and writes it to the db.
        /// </summary>
        /// <param name="messageDataTable">Register.</param>
        /// <param name="projectFilePath">Project.Path.</param>
        /// <param name="solutionPath">Solution.FullName.</param>
        private void InsertCategorizedMessagesToTable(ICollection<CategorizedMessage> messageDataTable, string projectFilePath, string solutionPath)
        {
            using (SQLiteCommand dbCommand = new SQLiteCommand(dbConnection))
            {
                // Plain INSERT, so repeated messages are all stored.
                dbCommand.CommandText = string.Format(@"INSERT INTO [{0}]
        (ReportID, Category, Message, File, Line, Column, Project, Component, Code) 
        VALUES(?,?,?,?,?,?,?,?,?)", DbTables.GetTableNameByType(DBTableType.CategorizedMessages));
                dbCommand.CommandType = CommandType.Text;
                SQLiteParameter reportIdParameter = dbCommand.CreateParameter();
                SQLiteParameter categoryParameter = dbCommand.CreateParameter();
                SQLiteParameter descriptionParameter = dbCommand.CreateParameter();
                SQLiteParameter fileParameter = dbCommand.CreateParameter();
                SQLiteParameter lineParameter = dbCommand.CreateParameter();
                SQLiteParameter columnParameter = dbCommand.CreateParameter();
                SQLiteParameter projectParameter = dbCommand.CreateParameter();
                SQLiteParameter componentParameter = dbCommand.CreateParameter();
                SQLiteParameter codeParameter = dbCommand.CreateParameter();
                dbCommand.Parameters.Add(reportIdParameter);
                dbCommand.Parameters.Add(categoryParameter);
                dbCommand.Parameters.Add(descriptionParameter);
                dbCommand.Parameters.Add(fileParameter);
                dbCommand.Parameters.Add(lineParameter);
                dbCommand.Parameters.Add(columnParameter);
                dbCommand.Parameters.Add(projectParameter);
                dbCommand.Parameters.Add(componentParameter);
                dbCommand.Parameters.Add(codeParameter);

                try
                {
                    // As in the other inserters, source files are stored relative to the project
                    // and the project relative to the solution.
                    Uri projectBaseUri = new Uri(projectFilePath);
                    Uri solutionBaseUri = new Uri(solutionPath);
                    string projectRelativePath = createRelativePath(solutionBaseUri, projectFilePath);

                    // One transaction for the batch. Any exception discards all rows of this call.
                    using (var tran = dbConnection.BeginTransaction())
                    {
                        messageDataTable.ForEach<CategorizedMessage>(messageData =>
                                                                    {
                                                                        string fileRelativePath = createRelativePath(projectBaseUri, messageData.position.file);
                                                                        reportIdParameter.Value = messageData.reportFileId;
                                                                        categoryParameter.Value = messageData.category;
                                                                        descriptionParameter.Value = messageData.text;
                                                                        fileParameter.Value = fileRelativePath;
                                                                        lineParameter.Value = messageData.position.line;
                                                                        columnParameter.Value = messageData.position.column;
                                                                        projectParameter.Value = projectRelativePath;
                                                                        componentParameter.Value = string.Empty;
                                                                        codeParameter.Value = messageData.messageId;
                                                                        dbCommand.ExecuteNonQuery();
                                                                    });
                        tran.Commit();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Creates a row with a given IReportElement and writes it to the db.
        /// </summary>
        /// <param name="inlineDataTable">Inline.</param>
        /// <param name="projectFilePath">Project.Path.</param>
        /// <param name="solutionPath">Solution.FullName.</param>
        /// <returns>Inserted rows number.</returns>
        internal int InsertInliningToTable(ICollection<ICollection<InlineMessage>> inlineDataTable, string projectFilePath, string solutionPath)
        {
            // Counts the statements that ran. The value is returned to the caller, while Commit
            // does not use it.
            int insertedRowsNumber = 0;

            using (SQLiteCommand dbCommand = new SQLiteCommand(dbConnection))
            {
                dbCommand.CommandText = string.Format(@"INSERT INTO [{0}]
        (ReportID, ID, ChildrenIds, ParentId, IsExternal, IsInlined, IsCloned, ClonedName, File, Line, Column, Level, Name, Size, InlineSize, Reason, Comment, Prefix, Project, InlineFootnote) 
        VALUES(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", DbTables.GetTableNameByType(DBTableType.InlineMessages));
                dbCommand.CommandType = CommandType.Text;

                // The collection is nested, one inner collection per group, and every item in
                // every group becomes one row.
                try
                {
                    Uri projectBaseUri = new Uri(projectFilePath);
                    Uri solutionBaseUri = new Uri(solutionPath);
                    string projectRelativePath = createRelativePath(solutionBaseUri, projectFilePath);

                    using (var tran = dbConnection.BeginTransaction())
                    {
                        inlineDataTable.ForEach<ICollection<InlineMessage>>(inlineData =>
                                                                    {
                                                                        inlineData.ForEach<InlineMessage>(item =>
                                                                        {
                                                                            string fileRelativePath = createRelativePath(projectBaseUri, item.position.file);
                                                                            // Child ids are joined with "|". For example, ids 4
                                                                            // and 7 give "4|7", and a null list gives an empty
                                                                            // string.
                                                                            string childrenList = item.childrenIds != null ? string.Join("|", item.childrenIds) : string.Empty;

                                                                            // Parameters are cleared and re-added for each row.
                                                                            // Their order follows the column list, which is how
                                                                            // the ? placeholders pick them up.
                                                                            dbCommand.Parameters.Clear();
                                                                            dbCommand.Parameters.Add("ReportID", DbType.UInt32).Value = item.reportFileId;
                                                                            dbCommand.Parameters.Add("ID", DbType.String).Value = item.id;
                                                                            dbCommand.Parameters.Add("ChildrenIds", DbType.String).Value = childrenList;
                                                                            dbCommand.Parameters.Add("ParentId", DbType.String).Value = item.parentId;
                                                                            dbCommand.Parameters.Add("IsExternal", DbType.Boolean).Value = item.isExternal();
                                                                            dbCommand.Parameters.Add("IsInlined", DbType.Boolean).Value = item.isInlined();
                                                                            dbCommand.Parameters.Add("IsCloned", DbType.Boolean).Value = item.isCloned();
                                                                            dbCommand.Parameters.Add("ClonedName", DbType.String).Value = item.clonedFunctionName;
                                                                            dbCommand.Parameters.Add("File", DbType.String).Value = fileRelativePath;
                                                                            dbCommand.Parameters.Add("Line", DbType.UInt32).Value = item.position.line;
                                                                            dbCommand.Parameters.Add("Column", DbType.UInt32).Value = item.position.column;
                                                                            dbCommand.Parameters.Add("Level", DbType.UInt32).Value = item.level;
                                                                            dbCommand.Parameters.Add("Name", DbType.String).Value = item.functionName;
                                                                            dbCommand.Parameters.Add("Size", DbType.UInt32).Value = item.size;
                                                                            dbCommand.Parameters.Add("InlineSize", DbType.UInt32).Value = item.inlineSize;
                                                                            dbCommand.Parameters.Add("Reason", DbType.String).Value = item.reason;
                                                                            dbCommand.Parameters.Add("Comment", DbType.String).Value = item.comment;
                                                                            dbCommand.Parameters.Add("Prefix", DbType.String).Value = item.inlineMessageKindStr;
                                                                            dbCommand.Parameters.Add("Project", DbType.String).Value = projectRelativePath;
                                                                            // This is the 20th value added, so it fills the 20th
                                                                            // placeholder, the InlineFootnote column.
                                                                            dbCommand.Parameters.Add("Footnote", DbType.UInt32).Value = item.footnoteId;

                                                                            dbCommand.ExecuteNonQuery();
                                                                            ++insertedRowsNumber;
                                                                        });
                                                                    });
                        // Commits the rows from every group together, once all have run.
                        tran.Commit();
                    }
                }
                catch (Exception)
                {
                }
            }

            // Returns the number of statements run.
            return insertedRowsNumber;
        }

        /// <summary>
        /// Creates a row with a given IReportElement and writes it to the db.
        /// </summary>
        /// <param name="footnoteDataTable">Footnotes.</param>
        /// <param name="projectFilePath">Project.Path.</param>
        /// <param name="solutionPath">Solution.FullName.</param>
        internal void InsertFootNotesToTable(ICollection<Footnote> footnoteDataTable, string projectFilePath, string solutionPath)
        {
            using (SQLiteCommand dbCommand = new SQLiteCommand(dbConnection))
            {
                // INSERT OR IGNORE against the (FootnoteID, Project, ReportID) unique index, so
                // repeated footnotes are skipped.
                dbCommand.CommandText = string.Format(@"INSERT OR IGNORE INTO [{0}]
        (ReportID, FootnoteID, Project, InlineFootnote) 
        VALUES(?,?,?,?)", DbTables.GetTableNameByType(DBTableType.InlineFootnote));
                dbCommand.CommandType = CommandType.Text;
                SQLiteParameter reportIdParameter = dbCommand.CreateParameter();
                SQLiteParameter footNoteIdParameter = dbCommand.CreateParameter();
                SQLiteParameter projectParameter = dbCommand.CreateParameter();
                SQLiteParameter footNoteParameter = dbCommand.CreateParameter();
                dbCommand.Parameters.Add(reportIdParameter);
                dbCommand.Parameters.Add(footNoteIdParameter);
                dbCommand.Parameters.Add(projectParameter);
                dbCommand.Parameters.Add(footNoteParameter);

                try
                {
                    Uri projectBaseUri = new Uri(projectFilePath);
                    Uri solutionBaseUri = new Uri(solutionPath);
                    // Only the project path is made relative here. Footnotes carry no file path.
                    string projectRelativePath = createRelativePath(solutionBaseUri, projectFilePath);

                    // One transaction for all footnotes. A failure rolls the whole batch back.
                    using (var tran = dbConnection.BeginTransaction())
                    {
                        footnoteDataTable.ForEach<Footnote>(footNoteData =>
                                                                    {
                                                                        reportIdParameter.Value = footNoteData.reportFileId;
                                                                        footNoteIdParameter.Value = footNoteData.footnoteId;
                                                                        footNoteParameter.Value = footNoteData.text;
                                                                        projectParameter.Value = projectRelativePath;
                                                                        dbCommand.ExecuteNonQuery();
                                                                    });
                        tran.Commit();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Makes relative path from given.
        /// </summary>
        /// <param name="baseUri">Base Uri.</param>
        /// <param name="path">Path string.</param>
        /// <returns>Relative path.</returns>
        private static string createRelativePath(Uri baseUri, string path)
        {
            // A null or blank path yields an empty string.
            string relativePath = string.Empty;

            if (!string.IsNullOrWhiteSpace(path))
            {
                // RelativeOrAbsolute accepts both forms. C:\w\p\a.cpp parses as absolute, and
                // src\a.cpp stays relative.
                Uri pathUri = new Uri(path, UriKind.RelativeOrAbsolute);

                if (pathUri.IsAbsoluteUri)
                {
                    // MakeRelativeUri resolves against the folder of the base file and returns
                    // forward slashes, which are turned back into the platform separator. For
                    // example, base C:\w\p\p.vcxproj and path C:\w\p\src\a.cpp give src\a.cpp,
                    // while C:\other\a.cpp gives ..\..\other\a.cpp.
                    relativePath = baseUri.MakeRelativeUri(pathUri).ToString().Replace('/', Path.DirectorySeparatorChar);
                }
                else
                {
                    // A path that is already relative is returned unchanged.
                    relativePath = pathUri.ToString();
                }
            }
            return relativePath;
        }

        /// <summary>
        /// Retrieves internal connection string used for RegOpt tool.
        /// </summary>
        /// <returns>Connection string.</returns>
        private string? GetConnectionString()
        {
            // Null when the file has no Service table yet. CreateDB treats that as nothing
            // recorded.
            if (!CheckTablePresens(DBTableType.Service, true))
            {
                return null;
            }

            // Matches on kind only, whatever the key. SetConnectionString always uses an empty
            // key.
            DataTable serviceRows = RetrieveDataFromTable(string.Format(
                CultureInfo.CurrentCulture,
                "SELECT * FROM [{0}] WHERE ([Kind] = '{1}')",
                DbTables.GetTableNameByType(DBTableType.Service),
                ((uint)DBServiceRecordKind.ConnectionString).ToString()));

            // Null when no connection-string row exists, or when the query failed.
            if (serviceRows.AsEnumerable().Count() == 0)
            {
                return null;
            }

            // Returns the recorded connection string from the first matching row.
            return serviceRows.AsEnumerable().First().Field<string>("Data");
        }

        /// <summary>
        /// Stores internal connection string used for RegOpt tool.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        private void SetConnectionString(string connectionString)
        {
            // The key is always empty, so the unique (Key, Kind) index and INSERT OR IGNORE allow
            // a single connection-string row. A later call does not replace the stored value.
            InsertServiceDataToTable(string.Empty, DBServiceRecordKind.ConnectionString, connectionString);
        }
    }
}

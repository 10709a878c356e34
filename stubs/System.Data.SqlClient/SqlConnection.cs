// Part of the SQL Server stand-in over SQLite (stubs/System.Data.SqlClient), not the real SqlClient.
// SqlConnection and SqlTransaction over a SQLite database file named by the connection string's
// Data Source; WAL journal and a 30 s busy timeout let readers and writers on separate connections
// proceed; LIKE is replaced by SQL Server's LIKE (case-insensitive, with [a-z] / [^a-z] classes).
using System.Collections.Concurrent;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public sealed class SqlConnection : DbConnection
    {
        string _connectionString;
        SqliteConnection _db;
        internal SqlTransaction CurrentTransaction;

        public SqlConnection(string connectionString) { _connectionString = connectionString; }

        public override string ConnectionString
        {
            get => _connectionString ?? "";
            set
            {
                if (State != ConnectionState.Closed) throw new InvalidOperationException("Not allowed to change the 'ConnectionString' property. The connection's current state is open.");
                _connectionString = value;
                _db?.Dispose();
                _db = null;
            }
        }

        public override string Database => new SqlConnectionStringBuilder(ConnectionString).InitialCatalog;
        public override string DataSource => new SqlConnectionStringBuilder(ConnectionString).DataSource;
        /// <summary>
        /// A fixed prefix plus SQLite's own version string, where SqlClient returns the server's
        /// version number.
        /// </summary>
        public override string ServerVersion => "SQL Server stand-in over SQLite " + (_db?.ServerVersion ?? "");
        public override ConnectionState State => _db != null && _db.State == ConnectionState.Open ? ConnectionState.Open : ConnectionState.Closed;

        internal SqliteConnection Sqlite => _db;

        public override void Open()
        {
            if (State == ConnectionState.Open) throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            if (_db == null)
            {
                var file = new SqlConnectionStringBuilder(ConnectionString).DataSource;
                if (string.IsNullOrWhiteSpace(file)) throw new InvalidOperationException("The ConnectionString property has not been initialized: Data Source must name the SQLite database file of the SQL Server stand-in.");
                var cs = new SqliteConnectionStringBuilder { DataSource = file, Mode = SqliteOpenMode.ReadWriteCreate, Pooling = true, DefaultTimeout = 30 };
                _db = new SqliteConnection(cs.ToString());
                _db.CreateFunction("like", (string pattern, string input) => Like(pattern, input, null), isDeterministic: true);
                _db.CreateFunction("like", (string pattern, string input, string escape) => Like(pattern, input, escape), isDeterministic: true);
            }
            _db.Open();
            using (var c = _db.CreateCommand())
            {
                c.CommandText = "PRAGMA busy_timeout = 30000; PRAGMA journal_mode;";
                if (!"wal".Equals(c.ExecuteScalar() as string, StringComparison.OrdinalIgnoreCase))
                {
                    c.CommandText = "PRAGMA journal_mode = WAL;";
                    c.ExecuteNonQuery();
                }
            }
            Catalog.Ensure(_db);
        }

        public override void Close()
        {
            if (CurrentTransaction != null) CurrentTransaction.Rollback();
            _db?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
                _db?.Dispose();
                _db = null;
            }
            base.Dispose(disposing);
        }

        public new SqlTransaction BeginTransaction() => (SqlTransaction)BeginDbTransaction(IsolationLevel.Unspecified);

        /// <summary>
        /// The requested isolation level is not used here, since every transaction is a deferred
        /// SQLite transaction; SqlClient instead asks the server for the level it is given.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (State != ConnectionState.Open) throw new InvalidOperationException("BeginTransaction requires an open and available Connection. The connection's current state is closed.");
            if (CurrentTransaction != null) throw new InvalidOperationException("SqlConnection does not support parallel transactions.");
            // Deferred: the write lock is taken at the first write, so a unit of work that only reads
            // does not hold up writers on other connections.
            CurrentTransaction = new SqlTransaction(this, _db.BeginTransaction(deferred: true));
            return CurrentTransaction;
        }

        public new SqlCommand CreateCommand() => new SqlCommand(null, this);
        protected override DbCommand CreateDbCommand() => CreateCommand();

        /// <summary>
        /// Always throws here, whereas SqlClient switches the open connection to the named
        /// database.
        /// </summary>
        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException("The SQL Server stand-in has one database per file.");

        // ---- SQL Server's LIKE ----

        static readonly ConcurrentDictionary<string, Regex> LikeCache = new ConcurrentDictionary<string, Regex>();

        /// <summary>SQL Server LIKE: % _ [abc] [a-z] [^a-z], case-insensitive as under the default collation.</summary>
        internal static bool? Like(string pattern, string input, string escape)
        {
            if (pattern == null || input == null) return null;
            var re = LikeCache.GetOrAdd(pattern + "\u0001" + escape, _ => new Regex(LikeToRegex(pattern, escape),
                RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline));
            return re.IsMatch(input);
        }

        static string LikeToRegex(string p, string escape)
        {
            var sb = new StringBuilder("^");
            char? esc = string.IsNullOrEmpty(escape) ? (char?)null : escape[0];
            for (int i = 0; i < p.Length; i++)
            {
                char c = p[i];
                if (esc == c && i + 1 < p.Length) { sb.Append(Regex.Escape(p[++i].ToString())); continue; }
                if (c == '%') sb.Append(".*");
                else if (c == '_') sb.Append('.');
                else if (c == '[' && p.IndexOf(']', i + 1) > i + 1)
                {
                    int end = p.IndexOf(']', i + 1);
                    var body = p.Substring(i + 1, end - i - 1);
                    var cls = new StringBuilder("[");
                    int k = 0;
                    if (body[0] == '^') { cls.Append('^'); k = 1; }
                    for (; k < body.Length; k++)
                        cls.Append(body[k] == '-' && k > 0 && k < body.Length - 1 ? "-" : Regex.Escape(body[k].ToString()).Replace("]", "\\]").Replace("-", "\\-"));
                    sb.Append(cls).Append(']');
                    i = end;
                }
                else sb.Append(Regex.Escape(c.ToString()));
            }
            return sb.Append('$').ToString();
        }
    }

    public sealed class SqlTransaction : DbTransaction
    {
        SqlConnection _connection;
        internal readonly SqliteTransaction Sqlite;

        internal SqlTransaction(SqlConnection connection, SqliteTransaction tx) { _connection = connection; Sqlite = tx; }

        /// <summary>Null once the transaction is committed or rolled back, as in SqlClient.</summary>
        public new SqlConnection Connection => _connection;
        protected override DbConnection DbConnection => _connection;
        /// <summary>
        /// Always reports Serializable, whatever level BeginTransaction was given, unlike
        /// SqlClient, whose transaction reflects the requested level.
        /// </summary>
        public override IsolationLevel IsolationLevel => IsolationLevel.Serializable;

        public override void Commit() { Check(); Sqlite.Commit(); Done(); }
        public override void Rollback() { Check(); Sqlite.Rollback(); Done(); }

        void Check()
        {
            if (_connection == null) throw new InvalidOperationException("This SqlTransaction has completed; it is no longer usable.");
        }

        void Done()
        {
            _connection.CurrentTransaction = null;
            _connection = null;
            Sqlite.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _connection != null) Rollback();
            base.Dispose(disposing);
        }
    }
}

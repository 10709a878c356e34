// Part of the SQL Server stand-in over SQLite (stubs/System.Data.SqlClient), not the real SqlClient.
// SqlCommand, and the batch runner that splits the T-SQL text into statements, translates each one
// and runs it on SQLite, binding the command's parameters strictly.
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    /// <summary>
    /// Only the two constructors that take a connection exist here. The real SqlCommand also has a
    /// parameterless constructor and one that takes only the command text.
    /// </summary>
    public sealed class SqlCommand : DbCommand
    {
        SqlConnection _connection;
        readonly SqlParameterCollection _parameters = new SqlParameterCollection();

        public SqlCommand(string cmdText, SqlConnection connection) { CommandText = cmdText; _connection = connection; }
        public SqlCommand(string cmdText, SqlConnection connection, SqlTransaction transaction) : this(cmdText, connection) { Transaction = transaction; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new SqlConnection Connection { get => _connection; set => _connection = value; }
        public new SqlTransaction Transaction { get; set; }
        public new SqlParameterCollection Parameters => _parameters;

        protected override DbConnection DbConnection { get => _connection; set => _connection = (SqlConnection)value; }
        protected override DbParameterCollection DbParameterCollection => _parameters;
        protected override DbTransaction DbTransaction { get => Transaction; set => Transaction = (SqlTransaction)value; }

        /// <summary>
        /// Cancel does nothing here, while the real SqlCommand tries to cancel a command that is
        /// running on the server.
        /// </summary>
        public override void Cancel() { }
        /// <summary>
        /// Prepare does nothing here, while the real one prepares the command on the server.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new SqlParameter();

        public override int ExecuteNonQuery() => Run("ExecuteNonQuery").Affected;

        public override object ExecuteScalar()
        {
            var r = Run("ExecuteScalar").Result;
            return r == null || r.Rows.Count == 0 || r.Names.Length == 0 ? null : r.Rows[0][0];
        }

        public new SqlDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);

        public new SqlDataReader ExecuteReader(CommandBehavior behavior)
        {
            var batch = Run("ExecuteReader");
            // The whole batch has already run when the reader is returned, and only the first
            // result set is buffered. The real SqlCommand streams results as the reader is read
            // and gives later result sets through NextResult.
            return new SqlDataReader(batch.Result, batch.Affected, (behavior & CommandBehavior.CloseConnection) != 0 ? _connection : null);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => ExecuteReader(behavior);

        StandInBatch Run(string method)
        {
            if (_connection == null) throw new InvalidOperationException(method + ": Connection property has not been initialized.");
            if (_connection.State != ConnectionState.Open) throw new InvalidOperationException(method + " requires an open and available Connection. The connection's current state is closed.");
            // Stored procedures and TableDirect are refused here, while the real SqlCommand can
            // run CommandType.StoredProcedure.
            if (CommandType != CommandType.Text) throw new NotSupportedException("The SQL Server stand-in runs only CommandType.Text.");
            if (string.IsNullOrWhiteSpace(CommandText)) throw new InvalidOperationException(method + ": CommandText property has not been initialized");
            var pending = _connection.CurrentTransaction;
            if (Transaction != null && (Transaction.Connection != _connection || Transaction != pending))
                throw new InvalidOperationException("The transaction is either not associated with the current connection or has been completed.");
            if (pending != null && Transaction == null)
                throw new InvalidOperationException(method + " requires the command to have a transaction when the connection assigned to the command is in a pending local transaction.  The Transaction property of the command has not been initialized.");
            var batch = new StandInBatch(_connection.Sqlite, pending?.Sqlite, _parameters.Items, CommandTimeout);
            batch.Run(CommandText);
            return batch;
        }

        protected override void Dispose(bool disposing) => base.Dispose(disposing);   // Component.Dispose raises Disposed
    }

    /// <summary>Buffered rows of one result set, with SqlClient's types and names.</summary>
    internal sealed class ResultSet
    {
        public string[] Names;
        public Type[] FieldTypes;
        public string[] TypeNames;
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>Runs one command text: statement after statement, in order, on one SQLite connection.</summary>
    internal sealed partial class StandInBatch
    {
        readonly SqliteConnection _db;
        readonly SqliteTransaction _tx;
        readonly Dictionary<string, SqlParameter> _params = new Dictionary<string, SqlParameter>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> _tableVars = new List<string>();
        readonly Dictionary<string, FunctionDef> _functions = new Dictionary<string, FunctionDef>(StringComparer.OrdinalIgnoreCase);
        readonly int _timeout;
        string _text;
        Rewriter _rewriter;

        public int Affected = -1;
        public ResultSet Result;

        public StandInBatch(SqliteConnection db, SqliteTransaction tx, IEnumerable<SqlParameter> parameters, int timeout)
        {
            _db = db;
            _tx = tx;
            _timeout = timeout;
            foreach (var p in parameters)
                _params[Bare(p.ParameterName)] = p;
            _rewriter = new Rewriter(Function, _tableVars);
        }

        static string Bare(string name) => name == null ? "" : name.StartsWith("@") ? name.Substring(1) : name;

        public void Run(string text)
        {
            _text = text;
            try
            {
                foreach (var s in TSql.SplitStatements(TSql.Tokenize(text)))
                    Statement(s);
            }
            catch (SqliteException e)
            {
                // SQLite errors come out as DbExceptionStandIn. The real SqlClient throws
                // SqlException, which carries the server's error number and class.
                throw new DbExceptionStandIn(e.Message + " [SQL Server stand-in over SQLite]", e);
            }
            finally
            {
                foreach (var v in _tableVars) Exec("DROP TABLE IF EXISTS temp." + Tok.Q(v).Text);
            }
        }

        void Statement(List<Tok> s)
        {
            // Only statements that begin with these keywords are accepted. Statements such as SET,
            // EXEC, BEGIN or MERGE, which SQL Server runs, raise a syntax error here.
            switch (s[0].Text.ToUpperInvariant())
            {
                case "SELECT": Select(s); break;
                case "INSERT": Insert(s); break;
                case "UPDATE": Update(s); break;
                case "DELETE": Delete(s); break;
                case "DECLARE": Declare(s); break;
                case "IF": If(s); break;
                case "CREATE": Create(s); break;
                case "DROP": Drop(s); break;
                default: throw TSql.Err("Incorrect syntax near '" + s[0].Text + "'.");
            }
        }

        void Count(int n) { if (n >= 0) Affected = Math.Max(Affected, 0) + n; }

        static List<Tok> R(string sql) => new List<Tok> { Tok.R(sql) };

        // ---- statements ----

        void Select(List<Tok> s)
        {
            int from = TSql.Find(s, 1, "FROM");
            int into = TSql.Find(s, 1, "INTO");
            if (into >= 0 && (from < 0 || into < from)) { SelectInto(s, into, from); return; }
            Query(_rewriter.Rewrite(s), s, 0);
        }

        /// <summary>SELECT cols INTO #T FROM t ...: the new table takes the declared types of t's columns.</summary>
        void SelectInto(List<Tok> s, int into, int from)
        {
            var target = s[into + 1];
            string targetSql = TargetName(target);
            var select = new List<Tok>(s);
            select.RemoveRange(into, 2);
            from -= 2;
            var shape = SelectShape.Parse(select, 0, null);
            var columns = new List<string>();
            if (shape.Sources.Count == 1 && shape.Sources[0].Name != null && !shape.Sources[0].IsFunction)
            {
                var src = shape.Sources[0].Name;
                var info = TableInfo(src);
                if (info.Count > 0)
                {
                    foreach (var e in shape.Exprs)
                    {
                        if (e[e.Count - 1].Text == "*") { foreach (var c in info) columns.Add(ColumnDef(c)); continue; }
                        if (!SelectShape.IsColumnRef(e)) { columns = null; break; }
                        var ci = info.FirstOrDefault(c => c.Name.Equals(e[e.Count - 1].Name, StringComparison.OrdinalIgnoreCase));
                        if (ci == null) throw TSql.Err("Invalid column name '" + e[e.Count - 1].Name + "'.");
                        columns.Add(ColumnDef(ci));
                    }
                }
                else columns = null;
            }
            else columns = null;
            var rewritten = _rewriter.Rewrite(select);
            if (columns == null)
            {
                NonQuery(R("CREATE TABLE " + targetSql + " AS"), rewritten);
                return;
            }
            Exec("CREATE TABLE " + targetSql + " (" + string.Join(", ", columns) + ")");
            Count(NonQuery(R("INSERT INTO " + targetSql), rewritten));
        }

        static string ColumnDef(ColumnInfo c)
        {
            var ty = Types.ForDeclared(c.Decl);
            if (c.Pk && c.Decl.Equals("INTEGER", StringComparison.OrdinalIgnoreCase)) return Tok.Q(c.Name).Text + " INTEGER PRIMARY KEY";
            return Tok.Q(c.Name).Text + " " + c.Decl + (ty == typeof(string) || ty == typeof(Guid) ? " COLLATE NOCASE" : "");
        }

        string TargetName(Tok t) => t.Kind == TokKind.Temp || t.Kind == TokKind.Var ? "temp." + Tok.Q(t.Text).Text : Tok.Q(t.Name).Text;

        void Insert(List<Tok> s)
        {
            int output = TSql.Find(s, 1, "OUTPUT");
            if (output < 0) { Count(NonQuery(_rewriter.Rewrite(s))); return; }
            int src = TSql.Find(s, output + 1, "SELECT", "VALUES", "DEFAULT");
            int into = TSql.Find(s, output + 1, "INTO");
            if (into > src) into = -1;
            var items = new List<Tok>();
            for (int i = output + 1; i < (into >= 0 ? into : src); i++)
            {
                if (s[i].IsAny("INSERTED", "DELETED") && s[i + 1].Kind == TokKind.Dot) { i++; continue; }
                items.Add(s[i]);
            }
            var insert = s.GetRange(0, output);
            insert.AddRange(s.GetRange(src, s.Count - src));
            var sql = _rewriter.Rewrite(insert);
            sql.Add(Tok.W("RETURNING"));
            sql.AddRange(_rewriter.Rewrite(items));
            if (into < 0)
            {
                var outShape = new List<Tok> { Tok.W("SELECT") };
                outShape.AddRange(items);
                Query(sql, outShape, 0);
                Count(Result?.Rows.Count ?? 0);
                return;
            }
            var target = TargetName(s[into + 1]);
            string cols = "";
            if (s[into + 2].Kind == TokKind.LParen) cols = " " + TSql.Emit(s.GetRange(into + 2, TSql.Close(s, into + 2) - into - 1));
            var rows = new List<object[]>();
            using (var c = Command(sql))
            using (var r = c.ExecuteReader())
                while (r.Read())
                {
                    var row = new object[r.FieldCount];
                    r.GetValues(row);
                    rows.Add(row);
                }
            if (rows.Count > 0)
            {
                int n = rows[0].Length;
                using var ins = NewCommand("INSERT INTO " + target + cols + " VALUES (" + string.Join(", ", Enumerable.Range(0, n).Select(k => "$v" + k)) + ")");
                foreach (var row in rows)
                {
                    ins.Parameters.Clear();
                    for (int k = 0; k < n; k++) ins.Parameters.AddWithValue("$v" + k, row[k]);
                    ins.ExecuteNonQuery();
                }
            }
            Count(rows.Count);
        }

        /// <summary>UPDATE target SET ... FROM t target JOIN s source ON c: SQLite wants UPDATE t AS target SET ... FROM s source WHERE c.</summary>
        void Update(List<Tok> s)
        {
            int set = TSql.Find(s, 1, "SET");
            int from = TSql.Find(s, set, "FROM");
            if (from < 0) { Count(NonQuery(_rewriter.Rewrite(s))); return; }
            int where = TSql.Find(s, from, "WHERE");
            if (where < 0) where = s.Count;
            var targetName = s[set - 1].Name;
            // first source of the FROM clause
            int j = from + 1;
            var nameToks = new List<Tok> { s[j++] };
            while (j + 1 < where && s[j].Kind == TokKind.Dot) { nameToks.Add(s[j]); nameToks.Add(s[j + 1]); j += 2; }
            if (j < where && s[j].Is("AS")) j++;
            string alias = j < where && s[j].IsIdent && !SelectShape.NotAlias.Contains(s[j].Text) ? s[j++].Name : null;
            string srcName = nameToks[nameToks.Count - 1].Kind == TokKind.Temp ? nameToks[nameToks.Count - 1].Text : nameToks[nameToks.Count - 1].Name;
            var o = new List<Tok>();
            if (!(targetName.Equals(alias ?? "", StringComparison.OrdinalIgnoreCase) || targetName.Equals(srcName, StringComparison.OrdinalIgnoreCase)))
            {
                Count(NonQuery(_rewriter.Rewrite(s)));   // the target is not in FROM: SQLite takes it as written
                return;
            }
            o.Add(Tok.W("UPDATE")); o.AddRange(nameToks);
            if (alias != null) { o.Add(Tok.W("AS")); o.Add(Tok.Q(alias)); }
            o.Add(Tok.W("SET"));
            foreach (var a in TSql.SplitCommas(s, set + 1, from))
            {
                int eq = a.FindIndex(x => x.Text == "=");
                o.Add(a[eq - 1]);
                o.AddRange(a.GetRange(eq, a.Count - eq));
                o.Add(Tok.P(","));
            }
            o.RemoveAt(o.Count - 1);
            var cond = new List<Tok>();
            if (j < where)
            {
                if (s[j].Kind == TokKind.Comma) j++;
                else
                {
                    if (s[j].Is("INNER")) j++;
                    if (!s[j].Is("JOIN")) throw TSql.Err("The stand-in supports UPDATE ... FROM target [INNER] JOIN source ON ... only.");
                    j++;
                    int on = TSql.Find(s, j, "ON");
                    int next = TSql.Find(s, on, "JOIN", "INNER", "LEFT", "RIGHT", "CROSS", "FULL");
                    if (next < 0 || next > where) next = where;
                    o.Add(Tok.W("FROM")); o.AddRange(s.GetRange(j, on - j));
                    cond.AddRange(s.GetRange(on + 1, next - on - 1));
                    o.AddRange(s.GetRange(next, where - next));
                    j = where;
                }
                if (j < where) { o.Add(Tok.W("FROM")); o.AddRange(s.GetRange(j, where - j)); }
            }
            if (cond.Count > 0 || where < s.Count)
            {
                o.Add(Tok.W("WHERE"));
                if (cond.Count > 0) { o.Add(Tok.P("(")); o.AddRange(cond); o.Add(Tok.P(")")); }
                if (cond.Count > 0 && where < s.Count) o.Add(Tok.W("AND"));
                if (where < s.Count) { o.Add(Tok.P("(")); o.AddRange(s.GetRange(where + 1, s.Count - where - 1)); o.Add(Tok.P(")")); }
            }
            Count(NonQuery(_rewriter.Rewrite(o)));
        }

        /// <summary>DELETE [TOP (n)] [FROM] t [WHERE ...].</summary>
        void Delete(List<Tok> s)
        {
            int i = 1;
            List<Tok> top = null;
            if (s[i].Is("TOP"))
            {
                int end = s[i + 1].Kind == TokKind.LParen ? TSql.Close(s, i + 1) : i + 1;
                top = s.GetRange(i + 1, end - i);
                i = end + 1;
            }
            if (s[i].Is("FROM")) i++;
            int where = TSql.Find(s, i, "WHERE");
            var table = s.GetRange(i, (where < 0 ? s.Count : where) - i);
            if (TSql.Find(table, 0, "FROM", "JOIN") >= 0) throw TSql.Err("The stand-in does not support DELETE with a FROM or JOIN clause.");
            var o = new List<Tok> { Tok.W("DELETE"), Tok.W("FROM") };
            o.AddRange(table);
            if (top == null) { if (where >= 0) o.AddRange(s.GetRange(where, s.Count - where)); }
            else
            {
                o.Add(Tok.R("WHERE rowid IN (SELECT rowid FROM")); o.AddRange(table);
                if (where >= 0) o.AddRange(s.GetRange(where, s.Count - where));
                o.Add(Tok.W("LIMIT")); o.AddRange(top); o.Add(Tok.P(")"));
            }
            Count(NonQuery(_rewriter.Rewrite(o)));
        }

        /// <summary>DECLARE @t TABLE (...): a temp table that lives until the end of the batch.</summary>
        void Declare(List<Tok> s)
        {
            if (s.Count < 4 || s[1].Kind != TokKind.Var || !s[2].Is("TABLE"))
                throw TSql.Err("The stand-in supports DECLARE @name TABLE (...) only.");
            string name = s[1].Text;
            Exec("DROP TABLE IF EXISTS temp." + Tok.Q(name).Text);
            CreateTableCore("temp." + Tok.Q(name).Text, name, s, 3, false);
            _tableVars.Add(name);
        }

        /// <summary>IF condition statement (no ELSE).</summary>
        void If(List<Tok> s)
        {
            int body = -1, depth = 0;
            for (int i = 1; i < s.Count && body < 0; i++)
            {
                if (s[i].Kind == TokKind.LParen) depth++;
                else if (s[i].Kind == TokKind.RParen) depth--;
                else if (depth == 0 && s[i].IsAny("SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "DROP", "DECLARE")) body = i;
            }
            if (body < 0) throw TSql.Err("Incorrect syntax near 'IF'.");
            if (TSql.Find(s, body, "ELSE") >= 0) throw TSql.Err("The stand-in does not support IF ... ELSE.");
            var cond = new List<Tok> { Tok.R("SELECT CASE WHEN") };
            cond.AddRange(_rewriter.Rewrite(s.GetRange(1, body - 1)));
            cond.Add(Tok.R("THEN 1 ELSE 0 END"));
            using var c = Command(cond);
            if (Convert.ToInt64(c.ExecuteScalar()) == 1) Statement(s.GetRange(body, s.Count - body));
        }

        // ---- running SQL ----

        SqliteCommand NewCommand(string sql)
        {
            var c = _db.CreateCommand();
            c.Transaction = _tx;
            c.CommandTimeout = _timeout;
            c.CommandText = sql;
            return c;
        }

        internal void Exec(string sql) { using var c = NewCommand(sql); c.ExecuteNonQuery(); }

        int NonQuery(params List<Tok>[] parts)
        {
            using var c = Command(parts);
            return c.ExecuteNonQuery();
        }

        /// <summary>A SQLite command for the translated tokens, with the parameters they name bound.</summary>
        SqliteCommand Command(params List<Tok>[] parts)
        {
            var all = new List<Tok>();
            foreach (var p in parts) all.AddRange(p);
            var c = NewCommand("");
            var bound = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var t in all)
            {
                if (t.Kind != TokKind.Var) continue;
                string name = Bare(t.Text);
                if (!_params.TryGetValue(name, out var p)) throw TSql.Err("Must declare the scalar variable \"" + t.Text + "\".");
                if (p.Value == null)
                    throw TSql.Err("The parameterized query expects the parameter '" + t.Text + "', which was not supplied.");
                if (p.Value is DateTime d && d < MinSqlDate)
                    throw new SqlTypeException("SqlDateTime overflow. Must be between 1/1/1753 12:00:00 AM and 12/31/9999 11:59:59 PM.");
                string canonical = "@" + Bare(p.ParameterName);
                t.Text = canonical;
                // Values are bound from the value alone through Types.ToSqlite, so the parameter's
                // SqlDbType, Size, Precision and Scale play no part. The real SqlClient sends each
                // parameter's declared type.
                if (bound.Add(canonical)) c.Parameters.AddWithValue(canonical, Types.ToSqlite(p.Value));
            }
            c.CommandText = TSql.Emit(all);
            return c;
        }

        static readonly DateTime MinSqlDate = new DateTime(1753, 1, 1);

        /// <summary>
        /// Runs a row-returning statement; the first result set of the batch is kept, as SqlClient's reader
        /// shows it first. Each column's .NET type is, in this order:
        /// 1. the T-SQL type of its SQLite declared type, when it has one (a table, view, temp table or table
        ///    variable column named directly, also through views, derived tables and scalar sub-queries);
        /// 2. else the type SQL Server gives the select-list expression, inferred from the T-SQL text
        ///    (TypeInference: CAST/CONVERT target; SUM/AVG/MIN/MAX/ISNULL of a column -> that column's type;
        ///    COALESCE, CASE and arithmetic -> highest by SQL Server's precedence; COUNT -> int; a column of a
        ///    view or inline function -> its type in the catalogue; a parameter -> its value's type;
        ///    integer literal -> int, decimal literal -> decimal);
        /// 3. else by SQLite storage class: INTEGER -> Int32 when it fits, else Int64; REAL -> Decimal;
        ///    TEXT -> String; BLOB -> byte[].
        /// </summary>
        void Query(List<Tok> sql, List<Tok> original, int selectIdx)
        {
            using var c = Command(sql);
            using var r = c.ExecuteReader();
            var rs = new ResultSet();
            int n = r.FieldCount;
            rs.Names = new string[n];
            rs.FieldTypes = new Type[n];
            rs.TypeNames = new string[n];
            var declared = new Type[n];
            bool needHints = false;
            for (int i = 0; i < n; i++)
            {
                rs.Names[i] = r.GetName(i);
                string decl = null;
                try { decl = r.GetDataTypeName(i); } catch (InvalidOperationException) { }
                declared[i] = Types.ForDeclared(decl);
                needHints |= declared[i] == null;
            }
            Type[] hints = new Type[n];
            if (needHints) Hints(original, selectIdx, rs.Names, hints);
            while (r.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++)
                {
                    if (i == 0 && rs.Rows.Count == 0)
                        for (int k = 0; k < n; k++) if (declared[k] == null) declared[k] = Types.ForDeclared(r.GetDataTypeName(k));
                    row[i] = Types.FromSqlite(r.GetValue(i), declared[i] ?? hints[i]);
                }
                rs.Rows.Add(row);
            }
            for (int i = 0; i < n; i++)
            {
                rs.FieldTypes[i] = declared[i] ?? hints[i] ?? rs.Rows.Select(x => x[i]).FirstOrDefault(v => !(v is DBNull))?.GetType() ?? typeof(object);
                rs.TypeNames[i] = TSqlName(rs.FieldTypes[i]);
            }
            if (Result == null) Result = rs;
        }

        /// <summary>Types (and SQL Server's empty names) of result columns from the T-SQL select list.</summary>
        void Hints(List<Tok> original, int selectIdx, string[] names, Type[] hints)
        {
            var shape = SelectShape.Parse(original, selectIdx, null);
            var inference = new TypeInference(ColumnType, ParameterType);
            var types = inference.ItemTypes(shape);
            if (!shape.HasStar && shape.Exprs.Count == names.Length)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    hints[i] = types[i];
                    if (shape.Names[i] == null) names[i] = "";
                }
                return;
            }
            for (int i = 0; i < names.Length; i++)
            {
                int k = shape.Names.FindIndex(x => x != null && x.Equals(names[i], StringComparison.OrdinalIgnoreCase));
                if (k >= 0) hints[i] = types[k];
                else if (shape.HasStar) hints[i] = inference.Column(null, names[i], shape);   // a column of a view or function under *
            }
        }

        Type ParameterType(string name)
        {
            if (!_params.TryGetValue(Bare(name), out var p) || p.Value == null || p.Value is DBNull) return null;
            var t = p.Value.GetType();
            return t.IsEnum ? Enum.GetUnderlyingType(t) : t;
        }

        internal static string TSqlName(Type t)
        {
            if (t == typeof(int)) return "int";
            if (t == typeof(long)) return "bigint";
            if (t == typeof(short)) return "smallint";
            if (t == typeof(byte)) return "tinyint";
            if (t == typeof(bool)) return "bit";
            if (t == typeof(decimal)) return "decimal";
            if (t == typeof(double)) return "float";
            if (t == typeof(float)) return "real";
            if (t == typeof(DateTime)) return "datetime";
            if (t == typeof(Guid)) return "uniqueidentifier";
            if (t == typeof(byte[])) return "varbinary";
            if (t == typeof(TimeSpan)) return "time";
            // Type names come from the .NET type alone, so every string column reports nvarchar
            // and every DateTime reports datetime. The real reader reports the column's server
            // type, such as varchar, datetime2 or date.
            return t == typeof(string) ? "nvarchar" : "sql_variant";
        }
    }
}

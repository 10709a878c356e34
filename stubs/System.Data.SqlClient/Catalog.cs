// Part of the SQL Server stand-in over SQLite (stubs/System.Data.SqlClient), not the real SqlClient.
// DDL: CREATE TABLE / VIEW / FUNCTION, DROP, and the stand-in's catalogue, kept in the
// database file (so every later connection sees it): the declared T-SQL type, default constraint
// (name and definition text as written) and position of each column of each table, view and inline
// function, and the parameters and body of each inline table-valued function.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    internal sealed class ColumnInfo
    {
        public string Name, Decl;
        public bool Pk;
    }

    internal static class Catalog
    {
        public const string CreateSql =
            "CREATE TABLE IF NOT EXISTS main.__stand_in_columns (object_name nvarchar(128) COLLATE NOCASE NOT NULL, object_type nvarchar(2) NOT NULL, " +
            "column_name nvarchar(128) COLLATE NOCASE NOT NULL, ordinal int NOT NULL, data_type nvarchar(128) COLLATE NOCASE, char_max_length int, " +
            "numeric_precision tinyint, numeric_scale int, is_nullable varchar(3), is_identity bit, default_name nvarchar(128), default_definition nvarchar(4000), " +
            "PRIMARY KEY (object_name, column_name)); " +
            "CREATE TABLE IF NOT EXISTS main.__stand_in_functions (name nvarchar(128) COLLATE NOCASE PRIMARY KEY, parameters nvarchar(4000), body nvarchar(4000));";

        /// <summary>Creates the catalogue tables in a database that has none yet (reads only when they exist).</summary>
        public static void Ensure(SqliteConnection db)
        {
            using var c = db.CreateCommand();
            c.CommandText = "SELECT count(*) FROM main.sqlite_master WHERE name IN ('__stand_in_columns', '__stand_in_functions')";
            if (Convert.ToInt64(c.ExecuteScalar()) == 2) return;
            c.CommandText = CreateSql;
            c.ExecuteNonQuery();
        }
    }

    internal sealed partial class StandInBatch
    {
        void Create(List<Tok> s)
        {
            switch (s[1].Text.ToUpperInvariant())
            {
                case "TABLE": CreateTable(s, 2); break;
                case "VIEW": CreateView(s, 2); break;
                case "FUNCTION": CreateFunction(s, 2); break;
                // Only TABLE, VIEW and FUNCTION are accepted here. SQL Server also creates
                // procedures, indexes, triggers and other objects with CREATE, and this throws on
                // those.
                default: throw TSql.Err("The SQL Server stand-in does not support CREATE " + s[1].Text + ".");
            }
        }

        /// <summary>Reads [dbo].[Name], dbo.Name, Name or #Name at s[i], moving i past it.</summary>
        static Tok ObjectName(List<Tok> s, ref int i)
        {
            if (s[i].IsIdent && s[i].Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < s.Count && s[i + 1].Kind == TokKind.Dot) i += 2;
            return s[i++];
        }

        void CreateTable(List<Tok> s, int i)
        {
            var name = ObjectName(s, ref i);
            if (name.Kind == TokKind.Temp) { CreateTableCore("temp." + Tok.Q(name.Text).Text, name.Text, s, i, false); return; }
            CreateTableCore("main." + Tok.Q(name.Name).Text, name.Name, s, i, true);
        }

        /// <summary>
        /// Translates the column list at s[open] ("( defs )") and creates the table. IDENTITY becomes
        /// INTEGER PRIMARY KEY AUTOINCREMENT; text and GUID columns get COLLATE NOCASE; rowversion gets a
        /// fresh 8-byte value on insert and update; each typed column gets a CHECK that refuses values
        /// SQL Server could not convert; defaults are translated for SQLite and kept as written in the catalogue.
        /// </summary>
        internal void CreateTableCore(string sqlName, string name, List<Tok> s, int open, bool catalogue)
        {
            if (s[open].Kind != TokKind.LParen) throw TSql.Err("Incorrect syntax near '" + s[open].Text + "'.");
            int close = TSql.Close(s, open);
            var defs = new List<string>();
            var rows = new List<object[]>();
            List<string> pk = null;
            var uniques = new List<string>();
            string identity = null, rowversion = null;
            var colNames = new List<string>();
            foreach (var d in TSql.SplitCommas(s, open + 1, close))
            {
                int k = 0;
                string cname = null;
                if (d[k].Is("CONSTRAINT")) { cname = d[k + 1].Name; k += 2; }
                if (d[k].IsAny("PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX"))
                {
                    if (d[k].IsAny("PRIMARY", "UNIQUE"))
                    {
                        int p = d.FindIndex(k, x => x.Kind == TokKind.LParen);
                        var cols = TSql.SplitCommas(d, p + 1, TSql.Close(d, p)).Select(c => c[0].Name).ToList();
                        if (d[k].Is("PRIMARY")) pk = cols; else uniques.Add("UNIQUE (" + string.Join(", ", cols.Select(c => Tok.Q(c).Text)) + ")");
                    }
                    // Table-level INDEX clauses are skipped too, so no index is built, and the
                    // database enforces neither foreign keys nor CHECKs. SQL Server builds the
                    // index and enforces both constraints.
                    continue;   // FOREIGN KEY and CHECK: the library runs its own checks
                }
                string col = d[k++].Name;
                colNames.Add(col);
                var ty = TSqlType.Parse(d, ref k);
                bool notNull = false, isIdentity = false, colPk = false, colUnique = false;
                string defName = null, defText = null, defSql = null, pendingName = null;
                while (k < d.Count)
                {
                    var w = d[k];
                    // An IDENTITY(seed, increment) argument list is skipped, so keys follow SQLite
                    // AUTOINCREMENT, starting at 1 and rising by 1. SQL Server starts at the
                    // declared seed and steps by the declared increment.
                    if (w.Is("IDENTITY")) { isIdentity = true; k++; if (k < d.Count && d[k].Kind == TokKind.LParen) k = TSql.Close(d, k) + 1; }
                    else if (w.Is("NOT") && d[k + 1].Is("NULL")) { notNull = true; k += 2; }
                    else if (w.Is("NULL")) k++;
                    else if (w.Is("CONSTRAINT")) { pendingName = d[k + 1].Name; k += 2; }
                    else if (w.Is("DEFAULT"))
                    {
                        int start = k + 1, end;
                        if (d[start].Kind == TokKind.LParen) end = TSql.Close(d, start) + 1;
                        else { end = start + 1; if (d[start].Kind == TokKind.Op && end < d.Count) end++; }
                        var expr = d.GetRange(start, end - start);
                        defText = expr[0].Pos >= 0 ? _text.Substring(expr[0].Pos, expr[expr.Count - 1].End - expr[0].Pos) : TSql.Emit(expr);
                        if (!defText.StartsWith("(")) defText = expr.Count == 1 && expr[0].Kind == TokKind.Num || expr.Count == 2 ? "((" + defText + "))" : "(" + defText + ")";
                        defSql = TSql.Emit(_rewriter.Rewrite(expr));
                        defName = pendingName ?? ("DF__" + name + "__" + col);
                        pendingName = null;
                        k = end;
                    }
                    else if (w.Is("PRIMARY")) { colPk = true; k += 2; while (k < d.Count && d[k].IsAny("CLUSTERED", "NONCLUSTERED", "ASC", "DESC")) k++; }
                    else if (w.Is("UNIQUE")) { colUnique = true; k++; while (k < d.Count && d[k].IsAny("CLUSTERED", "NONCLUSTERED")) k++; }
                    else if (w.IsAny("ROWGUIDCOL", "SPARSE", "FILESTREAM")) k++;
                    else if (w.Is("COLLATE")) k += 2;
                    else if (w.Is("CHECK")) k = TSql.Close(d, k + 1) + 1;
                    else if (w.Is("REFERENCES") || w.Is("FOREIGN"))
                    {
                        // A column-level REFERENCES clause is read past and no foreign key is
                        // created. Unlike in SQL Server, an insert naming a missing key is not
                        // refused.
                        k++;
                        while (k < d.Count && !d[k].IsAny("CONSTRAINT", "DEFAULT", "NOT", "NULL", "CHECK", "UNIQUE", "PRIMARY")) k = d[k].Kind == TokKind.LParen ? TSql.Close(d, k) + 1 : k + 1;
                    }
                    else throw TSql.Err("The SQL Server stand-in does not support '" + w.Text + "' in the definition of column " + col + ".");
                }
                if (colPk) pk = new List<string> { col };
                if (colUnique) uniques.Add("UNIQUE (" + Tok.Q(col).Text + ")");
                if (isIdentity) identity = col;
                if (ty.Name == "timestamp") rowversion = col;
                string q = Tok.Q(col).Text;
                string def;
                if (isIdentity) def = q + " INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL";
                else
                {
                    // Text columns get NOCASE whatever COLLATE the definition names, because that
                    // clause is skipped in the loop above. SQLite NOCASE folds only ASCII letters,
                    // while SQL Server applies the declared or database collation, which may be
                    // case-sensitive or may fold other letters too.
                    def = q + " " + ty.SqliteDecl() + (ty.IsText ? " COLLATE NOCASE" : "") + (notNull ? " NOT NULL" : "");
                    if (defSql != null) def += " DEFAULT (" + defSql + ")";
                    else if (ty.Name == "timestamp") def += " DEFAULT (randomblob(8))";
                    var check = ty.CheckExpr(q);
                    string message = ty.Name == "timestamp" ? ": cannot insert or update an explicit value into a timestamp column" : ": value does not fit " + ty.Name;
                    if (check != null) def += " CONSTRAINT " + Tok.Q(name + "." + col + message).Text + " CHECK (" + q + " IS NULL OR (" + check + "))";
                }
                defs.Add(def);
                rows.Add(new object[] { name, col, colNames.Count, ty.DataType, ty.CharMaxLength, ty.NumericPrecision, ty.NumericScale,
                    notNull || isIdentity || colPk ? "NO" : "YES", isIdentity ? 1L : 0L, defName, defText });
            }
            if (pk != null && !(pk.Count == 1 && identity != null && pk[0].Equals(identity, StringComparison.OrdinalIgnoreCase)))
            {
                var clause = "(" + string.Join(", ", pk.Select(c => Tok.Q(c).Text)) + ")";
                defs.Add(identity != null ? "UNIQUE " + clause : "PRIMARY KEY " + clause);
                foreach (var r in rows) if (pk.Any(c => c.Equals((string)r[1], StringComparison.OrdinalIgnoreCase))) r[7] = "NO";
            }
            defs.AddRange(uniques);
            Exec("CREATE TABLE " + sqlName + " (" + string.Join(", ", defs) + ")");
            // Triggers are made only for catalogued, non-temporary tables, so a rowversion in a
            // temp table gets a value on insert but keeps it on update. The values are also random
            // 8-byte blobs. In SQL Server, rowversion rises with each change in the database and
            // is renewed in temp tables too.
            if (rowversion != null && catalogue)
            {
                string t = Tok.Q(name).Text, c = Tok.Q(rowversion).Text;
                Exec($"CREATE TRIGGER main.{Tok.Q("__stand_in_rv_ins_" + name).Text} AFTER INSERT ON {t} WHEN NEW.{c} IS NULL BEGIN UPDATE {t} SET {c} = randomblob(8) WHERE rowid = NEW.rowid; END");
                Exec($"CREATE TRIGGER main.{Tok.Q("__stand_in_rv_upd_" + name).Text} AFTER UPDATE ON {t} BEGIN UPDATE {t} SET {c} = randomblob(8) WHERE rowid = NEW.rowid; END");
            }
            if (catalogue) SaveColumns("U", rows);
        }

        void SaveColumns(string type, List<object[]> rows)
        {
            using var c = NewCommand("INSERT OR REPLACE INTO main.__stand_in_columns (object_name, object_type, column_name, ordinal, data_type, char_max_length, numeric_precision, numeric_scale, is_nullable, is_identity, default_name, default_definition) " +
                                     "VALUES ($0, $t, $1, $2, $3, $4, $5, $6, $7, $8, $9, $10)");
            foreach (var r in rows)
            {
                c.Parameters.Clear();
                c.Parameters.AddWithValue("$t", type);
                for (int k = 0; k < r.Length; k++) c.Parameters.AddWithValue("$" + k, r[k] ?? DBNull.Value);
                c.ExecuteNonQuery();
            }
        }

        /// <summary>Catalogue rows for the columns of a new view or function: names from SQLite, types declared or inferred.</summary>
        void SaveResultColumns(string name, string type, string selectSql, List<Tok> body, SelectShape scopeParent = null)
        {
            var names = new List<string>();
            var decl = new List<Type>();
            using (var c = NewCommand("SELECT * FROM (" + selectSql + ") LIMIT 0"))
            using (var r = c.ExecuteReader())
                for (int i = 0; i < r.FieldCount; i++) { names.Add(r.GetName(i)); decl.Add(Types.ForDeclared(r.GetDataTypeName(i))); }
            var hints = new Type[names.Count];
            if (decl.Any(x => x == null)) Hints(body, 0, names.ToArray(), hints);
            var rows = new List<object[]>();
            for (int i = 0; i < names.Count; i++)
            {
                var t = decl[i] ?? hints[i];
                rows.Add(new object[] { name, names[i], i + 1, t == null ? null : TSqlName(t), null, null, null, "YES", 0L, null, null });
            }
            SaveColumns(type, rows);
        }

        void CreateView(List<Tok> s, int i)
        {
            var name = ObjectName(s, ref i).Name;
            int asIdx = TSql.Find(s, i, "AS");
            var body = s.GetRange(asIdx + 1, s.Count - asIdx - 1);
            var sql = TSql.Emit(_rewriter.Rewrite(body));
            Exec("CREATE VIEW main." + Tok.Q(name).Text + " AS " + sql);
            SaveResultColumns(name, "V", "SELECT * FROM main." + Tok.Q(name).Text, body);
        }

        /// <summary>CREATE FUNCTION name (@p type, ...) RETURNS TABLE AS RETURN (SELECT ...): kept in the catalogue, expanded where used.</summary>
        void CreateFunction(List<Tok> s, int i)
        {
            var name = ObjectName(s, ref i).Name;
            if (s[i].Kind != TokKind.LParen) throw TSql.Err("Incorrect syntax near '" + s[i].Text + "'.");
            int close = TSql.Close(s, i);
            var fn = new FunctionDef { Name = name };
            var paramTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in TSql.SplitCommas(s, i + 1, close))
            {
                if (p.Count == 0) continue;
                fn.Params.Add(p[0].Text);
                int k = p[1].Is("AS") ? 2 : 1;
                paramTypes[p[0].Text] = TSqlType.Parse(p, ref k).ClrType;
            }
            int ret = close + 1;
            // Only inline table-valued functions are accepted. SQL Server also has scalar and
            // multi-statement table-valued functions, which this refuses.
            if (!(s[ret].Is("RETURNS") && s[ret + 1].Is("TABLE")))
                throw TSql.Err("The SQL Server stand-in supports inline table-valued functions only (RETURNS TABLE AS RETURN SELECT ...).");
            int r = TSql.Find(s, ret, "RETURN");
            var body = s.GetRange(r + 1, s.Count - r - 1);
            while (body[0].Kind == TokKind.LParen && TSql.Close(body, 0) == body.Count - 1) body = body.GetRange(1, body.Count - 2);
            fn.Body = _text.Substring(body[0].Pos, body[body.Count - 1].End - body[0].Pos);
            if (Function(name) != null) throw TSql.Err("There is already an object named '" + name + "' in the database.");
            using (var c = NewCommand("INSERT INTO main.__stand_in_functions (name, parameters, body) VALUES ($n, $p, $b)"))
            {
                c.Parameters.AddWithValue("$n", name);
                c.Parameters.AddWithValue("$p", string.Join(",", fn.Params));
                c.Parameters.AddWithValue("$b", fn.Body);
                c.ExecuteNonQuery();
            }
            _functions[name] = fn;
            // Check the body now and record its columns: parameters are NULL for this look.
            var probe = TSql.Tokenize(fn.Body).Select(t => t.Kind == TokKind.Var && !t.Text.StartsWith("@@") ? Tok.W("NULL") : t).ToList();
            var saved = new Dictionary<string, SqlParameter>(_params, StringComparer.OrdinalIgnoreCase);
            foreach (var p in paramTypes) _params[p.Key.Substring(1)] = new SqlParameter(p.Key, p.Value == null ? DBNull.Value : TypeSample(p.Value));
            try { SaveResultColumns(name, "IF", TSql.Emit(_rewriter.Rewrite(probe)), TSql.Tokenize(fn.Body)); }
            finally { _params.Clear(); foreach (var p in saved) _params[p.Key] = p.Value; }
        }

        static object TypeSample(Type t) => t == typeof(string) ? "" : t == typeof(byte[]) ? new byte[0] : Activator.CreateInstance(t);

        void Drop(List<Tok> s)
        {
            string kind = s[1].Text.ToUpperInvariant();
            int i = 2;
            bool ifExists = false;
            if (s[i].Is("IF") && s[i + 1].Is("EXISTS")) { ifExists = true; i += 2; }
            foreach (var part in TSql.SplitCommas(s, i, s.Count))
            {
                int k = 0;
                var name = ObjectName(part, ref k);
                if (name.Kind == TokKind.Temp)
                {
                    if (kind != "TABLE") throw TSql.Err("Incorrect syntax near '" + name.Text + "'.");
                    Exec("DROP TABLE " + (ifExists ? "IF EXISTS " : "") + "temp." + Tok.Q(name.Text).Text);
                }
                else DropObject(kind, name.Name, ifExists);
            }
        }

        /// <summary>
        /// Only FUNCTION, TABLE and VIEW can be dropped here. SQL Server's DROP also covers
        /// procedures, indexes, triggers and other objects.
        /// </summary>
        void DropObject(string kind, string name, bool ifExists)
        {
            if (kind == "FUNCTION")
            {
                if (Function(name) == null) { if (ifExists) return; throw TSql.Err("Cannot drop the function '" + name + "', because it does not exist or you do not have permission."); }
                Exec("DELETE FROM main.__stand_in_functions WHERE name = " + Tok.S(name).Text);
                _functions.Remove(name);
            }
            else if (kind == "TABLE" || kind == "VIEW")
                Exec("DROP " + kind + (ifExists ? " IF EXISTS " : " ") + "main." + Tok.Q(name).Text);
            else throw TSql.Err("The SQL Server stand-in does not support DROP " + kind + ".");
            Exec("DELETE FROM main.__stand_in_columns WHERE object_name = " + Tok.S(name).Text);
        }

        // ---- catalogue look-ups ----

        FunctionDef Function(string name)
        {
            if (_functions.TryGetValue(name, out var fn)) return fn;
            using var c = NewCommand("SELECT parameters, body FROM main.__stand_in_functions WHERE name = $n");
            c.Parameters.AddWithValue("$n", name);
            using var r = c.ExecuteReader();
            if (r.Read())
            {
                fn = new FunctionDef { Name = name, Body = r.GetString(1) };
                var p = r.GetString(0);
                if (p.Length > 0) fn.Params.AddRange(p.Split(','));
            }
            _functions[name] = fn;
            return fn;
        }

        /// <summary>Columns of a table (temp tables and table variables included) with their SQLite declared types.</summary>
        List<ColumnInfo> TableInfo(string name)
        {
            bool temp = name.StartsWith("#") || name.StartsWith("@");
            var list = new List<ColumnInfo>();
            using var c = NewCommand("SELECT name, type, pk FROM pragma_table_info($n, $s)");
            c.Parameters.AddWithValue("$n", name);
            c.Parameters.AddWithValue("$s", temp ? "temp" : "main");
            using var r = c.ExecuteReader();
            while (r.Read()) list.Add(new ColumnInfo { Name = r.GetString(0), Decl = r.GetString(1), Pk = r.GetInt64(2) > 0 });
            return list;
        }

        /// <summary>The .NET type of a column of a table, view or function, from the catalogue or SQLite's declared type.</summary>
        Type ColumnType(string obj, string column, bool isFunction)
        {
            if (!obj.StartsWith("#") && !obj.StartsWith("@"))
            {
                using var c = NewCommand("SELECT data_type FROM main.__stand_in_columns WHERE object_name = $o AND column_name = $c");
                c.Parameters.AddWithValue("$o", obj);
                c.Parameters.AddWithValue("$c", column);
                var v = c.ExecuteScalar();
                if (v is string dt) return Types.ForTSqlName(dt);
                if (isFunction) return null;
            }
            var ci = TableInfo(obj).FirstOrDefault(x => x.Name.Equals(column, StringComparison.OrdinalIgnoreCase));
            return ci == null ? null : Types.ForDeclared(ci.Decl);
        }
    }
}

// Part of the SQL Server stand-in over SQLite (stubs/System.Data.SqlClient), not the real SqlClient.
// Rewrites T-SQL expressions and queries into SQLite SQL, token by token: names ([dbo].[T], #temp,
// table variables, catalogue views), functions (ISNULL, CONVERT, CAST, GETDATE, NEWID, OBJECT_ID,
// @@IDENTITY), inline table-valued functions (CROSS APPLY and FROM fn(...)), and TOP -> LIMIT.
using System.Collections.Generic;

namespace System.Data.SqlClient
{
    /// <summary>An inline table-valued function kept in the stand-in's catalogue.</summary>
    internal sealed class FunctionDef
    {
        public string Name;
        public List<string> Params = new List<string>();
        public string Body;     // the T-SQL SELECT it returns
    }

    internal sealed class Rewriter
    {
        readonly Func<string, FunctionDef> _function;
        readonly ICollection<string> _tableVars;

        public Rewriter(Func<string, FunctionDef> function, ICollection<string> tableVars)
        {
            _function = function;
            _tableVars = tableVars;
        }

        public const string Now = "(strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime') || '0000')";
        public const string NewGuid = "(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))";

        // Catalogue views, as derived tables over the stand-in's catalogue (see Catalog.cs).
        static readonly Dictionary<string, string> CatalogViews = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["INFORMATION_SCHEMA.VIEWS"] = "(SELECT 'dbo' AS TABLE_SCHEMA, name COLLATE NOCASE AS TABLE_NAME, sql AS VIEW_DEFINITION FROM main.sqlite_master WHERE type = 'view')",
            ["INFORMATION_SCHEMA.COLUMNS"] = "(SELECT 'dbo' AS TABLE_SCHEMA, object_name AS TABLE_NAME, column_name AS COLUMN_NAME, ordinal AS ORDINAL_POSITION, default_definition AS COLUMN_DEFAULT, is_nullable AS IS_NULLABLE, data_type AS DATA_TYPE, char_max_length AS CHARACTER_MAXIMUM_LENGTH, numeric_precision AS NUMERIC_PRECISION, numeric_scale AS NUMERIC_SCALE FROM main.__stand_in_columns WHERE object_type IN ('U', 'V'))",
            ["sys.default_constraints"] = "(SELECT default_name AS name, object_name AS parent_object_id, ordinal AS parent_column_id, default_definition AS definition FROM main.__stand_in_columns WHERE default_definition IS NOT NULL)",
            ["sys.objects"] = "(SELECT DISTINCT object_name AS object_id, object_name AS name, object_type AS type FROM main.__stand_in_columns)",
            ["sys.all_columns"] = "(SELECT object_name AS object_id, ordinal AS column_id, column_name AS name FROM main.__stand_in_columns)",
        };

        // Words SQLite reserves that T-SQL does not; as identifiers they get brackets.
        static readonly HashSet<string> SqliteOnlyReserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "LIMIT", "GLOB", "REGEXP", "NOTNULL", "INDEXED", "AUTOINCREMENT", "RETURNING", "TEMP", "TEMPORARY", "VACUUM", "PRAGMA", "RAISE", "ISNULL", "OFFSET" };

        public List<Tok> Rewrite(List<Tok> t)
        {
            t = ExpandFunctions(t);
            var o = Map(t, 0, t.Count);
            TopToLimit(o);
            return o;
        }

        // ---- inline table-valued functions ----

        /// <summary>
        /// CROSS APPLY fn(args) AS B: the APPLY leaves the FROM clause and every B.col becomes the
        /// correlated scalar sub-query (SELECT [col] FROM (body with the parameters replaced by args)).
        /// FROM fn(args) AS B becomes FROM (body) AS B.
        /// </summary>
        List<Tok> ExpandFunctions(List<Tok> t)
        {
            for (int round = 0; round < 16; round++)
            {
                bool changed = false;
                for (int i = 0; i < t.Count && !changed; i++)
                {
                    bool apply = t[i].IsAny("CROSS", "OUTER") && i + 1 < t.Count && t[i + 1].Is("APPLY");
                    bool from = (t[i].IsAny("FROM", "JOIN") || t[i].Kind == TokKind.Comma) && i + 2 < t.Count && t[i + 1].IsIdent;
                    if (!apply && !from) continue;
                    int j = apply ? i + 2 : i + 1;
                    if (j + 2 < t.Count && t[j].Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && t[j + 1].Kind == TokKind.Dot) j += 2;
                    if (j + 1 >= t.Count || !t[j].IsIdent || t[j + 1].Kind != TokKind.LParen) continue;
                    var fn = _function(t[j].Name);
                    if (fn == null)
                    {
                        if (apply) throw TSql.Err("Invalid object name '" + t[j].Name + "'.");
                        continue;
                    }
                    int close = TSql.Close(t, j + 1);
                    var args = TSql.SplitCommas(t, j + 2, close);
                    if (args.Count != fn.Params.Count)
                        throw TSql.Err("An insufficient number of arguments were supplied for the procedure or function " + fn.Name + ".");
                    var body = new List<Tok> { Tok.P("(") };
                    foreach (var bt in TSql.Tokenize(fn.Body))
                    {
                        int p = bt.Kind == TokKind.Var ? fn.Params.FindIndex(x => x.Equals(bt.Text, StringComparison.OrdinalIgnoreCase)) : -1;
                        if (p < 0) { body.Add(bt); continue; }
                        body.Add(Tok.P("(")); body.AddRange(args[p]); body.Add(Tok.P(")"));
                    }
                    body.Add(Tok.P(")"));
                    int k = close + 1;
                    if (k < t.Count && t[k].Is("AS")) k++;
                    string alias = k < t.Count && t[k].IsIdent && !SelectShape.NotAlias.Contains(t[k].Text) ? t[k++].Name : fn.Name;
                    if (!apply)
                    {
                        t.RemoveRange(j, close + 1 - j);
                        t.InsertRange(j, body);
                        if (i + 1 < j) t.RemoveRange(i + 1, j - i - 1);   // the dbo. prefix
                        changed = true;
                        continue;
                    }
                    t.RemoveRange(i, k - i);
                    for (int m = 0; m + 2 < t.Count; m++)
                    {
                        if (!(t[m].IsIdent && t[m].Name.Equals(alias, StringComparison.OrdinalIgnoreCase) && t[m + 1].Kind == TokKind.Dot && t[m + 2].IsIdent)) continue;
                        if (m > 0 && t[m - 1].Kind == TokKind.Dot) continue;
                        var sub = new List<Tok> { Tok.P("("), Tok.W("SELECT"), Tok.Q(t[m + 2].Name), Tok.W("FROM") };
                        sub.AddRange(body);
                        sub.Add(Tok.P(")"));
                        t.RemoveRange(m, 3);
                        t.InsertRange(m, sub);
                        m += sub.Count - 1;
                    }
                    changed = true;
                }
                if (!changed) return t;
            }
            throw TSql.Err("Maximum function nesting level exceeded.");
        }

        // ---- names and functions ----

        List<Tok> Map(List<Tok> t, int from, int to)
        {
            var o = new List<Tok>();
            for (int i = from; i < to; i++)
            {
                var x = t[i];
                bool call = i + 1 < to && t[i + 1].Kind == TokKind.LParen && x.Kind == TokKind.Word;
                // [dbo].[T] -> [T]
                if (x.IsIdent && x.Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 2 < to && t[i + 1].Kind == TokKind.Dot && t[i + 2].IsIdent
                    && (i == from || t[i - 1].Kind != TokKind.Dot)) { i++; continue; }
                if (x.IsIdent && i + 2 < to && t[i + 1].Kind == TokKind.Dot && t[i + 2].IsIdent
                    && CatalogViews.TryGetValue(x.Name + "." + t[i + 2].Name, out var view))
                { o.Add(Tok.R(view)); i += 2; continue; }
                if (x.Kind == TokKind.Temp) { o.Add(Tok.R("temp." + Tok.Q(x.Text).Text)); continue; }
                if (x.Kind == TokKind.Var)
                {
                    // last_insert_rowid() gives the rowid of the latest insert into any rowid
                    // table, while SQL Server's @@IDENTITY is NULL when the statement inserted
                    // into no table with an identity column.
                    if (x.Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase)) { o.Add(Tok.R("last_insert_rowid()")); continue; }
                    if (x.Text.StartsWith("@@")) throw TSql.Err("The stand-in does not support " + x.Text + ".");
                    if (IsTableVar(x.Text)) { o.Add(Tok.R("temp." + Tok.Q(x.Text).Text)); continue; }
                    o.Add(x);
                    continue;
                }
                if (call)
                {
                    int close = TSql.Close(t, i + 1);
                    string fn = x.Text.ToUpperInvariant();
                    switch (fn)
                    {
                        case "ISNULL": o.Add(Tok.W("IFNULL")); continue;
                        case "GETDATE": o.Add(Tok.R(Now)); i = close; continue;
                        case "NEWID": o.Add(Tok.R(NewGuid)); i = close; continue;
                        case "CAST":
                        {
                            int asIdx = TSql.Find(t, i + 2, "AS");
                            int k = asIdx + 1;
                            var ty = TSqlType.Parse(t, ref k);
                            o.AddRange(Convert(Map(t, i + 2, asIdx), ty));
                            i = close;
                            continue;
                        }
                        case "CONVERT":
                        {
                            int k = i + 2;
                            var ty = TSqlType.Parse(t, ref k);
                            var args = TSql.SplitCommas(t, k + 1, close);
                            o.AddRange(Convert(Map(args[0], 0, args[0].Count), ty));
                            i = close;
                            continue;
                        }
                        case "OBJECT_ID":
                        {
                            string name = t[i + 2].StrValue;
                            bool temp = name.StartsWith("tempdb.", StringComparison.OrdinalIgnoreCase) || name.Contains("#");
                            name = name.Substring(name.LastIndexOf('.') + 1);
                            name = TSql.Unquote(name);
                            o.Add(Tok.R("(SELECT 1 FROM " + (temp ? "temp" : "main") + ".sqlite_master WHERE name = " + Tok.S(name).Text + " COLLATE NOCASE)"));
                            i = close;
                            continue;
                        }
                    }
                }
                if (x.Kind == TokKind.Word && SqliteOnlyReserved.Contains(x.Text) && !call) { o.Add(Tok.Q(x.Text)); continue; }
                o.Add(x);
            }
            return o;
        }

        bool IsTableVar(string name)
        {
            foreach (var v in _tableVars) if (v.Equals(name, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>CAST / CONVERT to a T-SQL type, in SQLite terms.</summary>
        static List<Tok> Convert(List<Tok> e, TSqlType ty)
        {
            var o = new List<Tok>();
            string sqlite;
            switch (ty.Name)
            {
                case "date": o.Add(Tok.W("date")); o.Add(Tok.P("(")); o.AddRange(e); o.Add(Tok.P(")")); return o;
                case "datetime": case "datetime2": case "smalldatetime":
                    o.Add(Tok.R("(strftime('%Y-%m-%d %H:%M:%f', ")); o.AddRange(e); o.Add(Tok.R(") || '0000')")); return o;
                case "uniqueidentifier":
                    o.Add(Tok.R("upper(CAST(")); o.AddRange(e); o.Add(Tok.R("AS TEXT))")); return o;
                // bit maps to plain INTEGER, so CAST(5 AS bit) stays 5 here, where SQL Server
                // gives 1.
                case "int": case "bigint": case "smallint": case "tinyint": case "bit": sqlite = "INTEGER"; break;
                // Exact numeric types become REAL, a binary floating point, so precision and scale
                // are not kept as SQL Server's decimal keeps them.
                case "decimal": case "numeric": case "money": case "smallmoney": case "float": case "real": sqlite = "REAL"; break;
                case "varbinary": case "binary": case "image": case "timestamp": sqlite = "BLOB"; break;
                // Only the type's name is read in this method, so a length such as varchar(3) does
                // not truncate the value as SQL Server does.
                default: sqlite = "TEXT"; break;
            }
            o.Add(Tok.W("CAST")); o.Add(Tok.P("(")); o.AddRange(e); o.Add(Tok.W("AS")); o.Add(Tok.W(sqlite)); o.Add(Tok.P(")"));
            return o;
        }

        // ---- TOP ----

        /// <summary>SELECT TOP n / TOP (expr) ... becomes SELECT ... LIMIT (expr), at the end of that SELECT.</summary>
        public static void TopToLimit(List<Tok> o)
        {
            for (int k = o.Count - 2; k >= 0; k--)
            {
                if (!(o[k].Is("SELECT") && o[k + 1].Is("TOP"))) continue;
                int argEnd = o[k + 2].Kind == TokKind.LParen ? TSql.Close(o, k + 2) : k + 2;
                var limit = o.GetRange(k + 2, argEnd - k - 1);
                if (argEnd + 1 < o.Count && o[argEnd + 1].IsAny("PERCENT", "WITH")) throw TSql.Err("The stand-in does not support TOP PERCENT or WITH TIES.");
                o.RemoveRange(k + 1, argEnd - k);
                int depth = 0, end = o.Count;
                for (int i = k + 1; i < o.Count; i++)
                {
                    if (o[i].Kind == TokKind.LParen) depth++;
                    else if (o[i].Kind == TokKind.RParen && --depth < 0) { end = i; break; }
                    else if (depth == 0 && o[i].IsAny("UNION", "EXCEPT", "INTERSECT")) { end = i; break; }
                }
                o.Insert(end, Tok.W("LIMIT"));
                if (limit.Count == 1) o.Insert(end + 1, limit[0]);
                else o.InsertRange(end + 1, limit);
            }
        }
    }
}

// Part of the SQL Server stand-in over SQLite (stubs/System.Data.SqlClient), not the real SqlClient.
// Types of select-list expressions, worked out from the T-SQL text the way SQL Server types them,
// for result columns that SQLite gives without a declared type (aggregates, CAST, CASE, arithmetic,
// columns of views and table-valued functions whose body computes them, parameters).
using System.Collections.Generic;
using System.Globalization;

namespace System.Data.SqlClient
{
    /// <summary>One source of a FROM clause: a table, view, temp table, table variable, function or derived table.</summary>
    internal sealed class FromSource
    {
        public string Alias, Name;
        public SelectShape Derived;
        public bool IsFunction;
    }

    /// <summary>What a SELECT returns: its items, the names SQL Server gives them, and its FROM scope.</summary>
    internal sealed class SelectShape
    {
        public List<List<Tok>> Exprs = new List<List<Tok>>();
        public List<string> Names = new List<string>();   // alias, column name, or null for an unnamed expression
        public bool HasStar;
        public List<FromSource> Sources = new List<FromSource>();
        public SelectShape Parent;

        static readonly string[] ItemEnd = { "FROM", "INTO", "WHERE", "GROUP", "HAVING", "ORDER", "UNION", "EXCEPT", "INTERSECT", "OPTION" };
        static readonly string[] FromEnd = { "WHERE", "GROUP", "HAVING", "ORDER", "UNION", "EXCEPT", "INTERSECT", "OPTION" };
        internal static readonly HashSet<string> NotAlias = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "ON", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "JOIN", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "WITH", "APPLY",
          "SET", "OPTION", "EXCEPT", "INTERSECT", "AND", "OR", "INTO", "VALUES", "SELECT", "FROM", "END", "OUTPUT", "AS", "NOT", "IS", "NULL", "LIKE", "IN", "BETWEEN" };

        /// <summary>End of the clause starting at <paramref name="from"/>: a stop word at depth 0, an unmatched ')', or the end.</summary>
        static int ClauseEnd(List<Tok> t, int from, string[] stops)
        {
            int depth = 0;
            for (int i = from; i < t.Count; i++)
            {
                if (t[i].Kind == TokKind.LParen) depth++;
                else if (t[i].Kind == TokKind.RParen) { if (--depth < 0) return i; }
                else if (depth == 0 && t[i].IsAny(stops)) return i;
            }
            return t.Count;
        }

        public static SelectShape Parse(List<Tok> t, int selectIdx, SelectShape parent)
        {
            var s = new SelectShape { Parent = parent };
            int i = selectIdx + 1;
            if (i < t.Count && t[i].IsAny("ALL", "DISTINCT")) i++;
            if (i < t.Count && t[i].Is("TOP")) { i++; i = t[i].Kind == TokKind.LParen ? TSql.Close(t, i) + 1 : i + 1; }
            int end = ClauseEnd(t, i, ItemEnd);
            foreach (var item in TSql.SplitCommas(t, i, end))
            {
                if (item.Count == 0) continue;
                string name = null;
                var expr = item;
                int n = item.Count;
                if (n >= 3 && item[n - 2].Is("AS")) { name = item[n - 1].Kind == TokKind.Str ? item[n - 1].StrValue : item[n - 1].Name; expr = item.GetRange(0, n - 2); }
                else if (n >= 2 && item[n - 1].IsIdent && !NotAlias.Contains(item[n - 1].Text) && item[n - 2].Kind != TokKind.Dot && item[n - 2].Kind != TokKind.Op)
                { name = item[n - 1].Name; expr = item.GetRange(0, n - 1); }
                if (expr[expr.Count - 1].Text == "*") { s.HasStar = true; s.Exprs.Add(expr); s.Names.Add(null); continue; }
                if (name == null && IsColumnRef(expr)) name = expr[expr.Count - 1].Name;
                s.Exprs.Add(expr);
                s.Names.Add(name);
            }
            if (end < t.Count && t[end].Is("INTO")) end = ClauseEnd(t, end + 1, ItemEnd);
            if (end < t.Count && t[end].Is("FROM"))
            {
                int fe = ClauseEnd(t, end + 1, FromEnd);
                int j = end + 1;
                while (j < fe)
                {
                    var src = new FromSource();
                    if (t[j].Kind == TokKind.LParen)
                    {
                        int close = TSql.Close(t, j);
                        if (t[j + 1].Is("SELECT")) src.Derived = Parse(t, j + 1, s);
                        j = close + 1;
                    }
                    else
                    {
                        src.Name = t[j].Kind == TokKind.Temp || t[j].Kind == TokKind.Var ? t[j].Text : t[j].Name;
                        j++;
                        while (j + 1 < fe && t[j].Kind == TokKind.Dot) { src.Name = t[j + 1].Name; j += 2; }
                        if (j < fe && t[j].Kind == TokKind.LParen) { src.IsFunction = true; j = TSql.Close(t, j) + 1; }
                    }
                    if (j < fe && t[j].Is("AS")) j++;
                    if (j < fe && t[j].IsIdent && !NotAlias.Contains(t[j].Text)) { src.Alias = t[j].Name; j++; }
                    src.Alias = src.Alias ?? src.Name;
                    s.Sources.Add(src);
                    int depth = 0;
                    for (; j < fe; j++)
                    {
                        if (t[j].Kind == TokKind.LParen) depth++;
                        else if (t[j].Kind == TokKind.RParen) depth--;
                        else if (depth == 0 && (t[j].Kind == TokKind.Comma || t[j].IsAny("JOIN", "APPLY"))) { j++; break; }
                    }
                }
            }
            return s;
        }

        public static bool IsColumnRef(List<Tok> e)
        {
            if (e.Count % 2 == 0) return false;
            for (int k = 0; k < e.Count; k++)
                if (k % 2 == 0 ? !(e[k].IsIdent || e[k].Kind == TokKind.Temp) : e[k].Kind != TokKind.Dot) return false;
            return e.Count > 1 || !NotAlias.Contains(e[0].Text);
        }
    }

    /// <summary>Infers the .NET type SqlClient would return for a T-SQL expression.</summary>
    internal sealed class TypeInference
    {
        readonly Func<string, string, bool, Type> _columnType;   // (object, column, isFunction) -> type
        readonly Func<string, Type> _parameterType;

        public TypeInference(Func<string, string, bool, Type> columnType, Func<string, Type> parameterType)
        {
            _columnType = columnType;
            _parameterType = parameterType;
        }

        public List<Type> ItemTypes(SelectShape s)
        {
            var types = new List<Type>();
            foreach (var e in s.Exprs) types.Add(Infer(e, s));
            return types;
        }

        public Type Infer(List<Tok> e, SelectShape scope)
        {
            if (e.Count == 0) return null;
            try { return InferCore(e, scope); }
            catch (DbExceptionStandIn) { return null; }
            catch (ArgumentException) { return null; }
        }

        Type InferCore(List<Tok> e, SelectShape scope)
        {
            while (e.Count > 1 && e[0].Kind == TokKind.LParen && TSql.Close(e, 0) == e.Count - 1)
            {
                if (e[1].Is("SELECT"))
                {
                    var sub = SelectShape.Parse(e, 1, scope);
                    return sub.Exprs.Count > 0 ? Infer(sub.Exprs[0], sub) : null;
                }
                e = e.GetRange(1, e.Count - 2);
            }
            // Binary arithmetic at depth 0: SQL Server's type precedence decides.
            var operands = new List<List<Tok>>();
            int depth = 0, last = 0;
            bool inCase = false;
            for (int i = 0; i < e.Count; i++)
            {
                if (e[i].Kind == TokKind.LParen) depth++;
                else if (e[i].Kind == TokKind.RParen) depth--;
                else if (depth == 0 && e[i].Is("CASE")) inCase = true;
                else if (depth == 0 && e[i].Is("END")) inCase = false;
                else if (depth == 0 && !inCase && i > last && e[i].Kind == TokKind.Op && "+-*/%".Contains(e[i].Text) && e[i].Text.Length == 1
                         && e[i - 1].Kind != TokKind.Op)
                { operands.Add(e.GetRange(last, i - last)); last = i + 1; }
            }
            if (operands.Count > 0)
            {
                operands.Add(e.GetRange(last, e.Count - last));
                Type r = null;
                foreach (var o in operands) r = Types.Higher(r, Infer(o, scope));
                return r;
            }
            if (e[0].Kind == TokKind.Op && (e[0].Text == "-" || e[0].Text == "+")) return Infer(e.GetRange(1, e.Count - 1), scope);
            if (e.Count == 1)
            {
                var t = e[0];
                switch (t.Kind)
                {
                    case TokKind.Num:
                        if (t.Text.Contains("e") || t.Text.Contains("E")) return typeof(double);
                        if (t.Text.Contains(".")) return typeof(decimal);
                        return long.TryParse(t.Text, out var l) && l <= int.MaxValue ? typeof(int) : typeof(decimal);
                    case TokKind.Str: return typeof(string);
                    // Every @@ function other than @@ROWCOUNT is typed decimal here. SQL Server
                    // gives decimal only for functions such as @@IDENTITY, and types @@ERROR and
                    // @@TRANCOUNT as int, @@SPID as smallint and @@VERSION as nvarchar.
                    case TokKind.Var: return t.Text.StartsWith("@@") ? (t.Is("@@ROWCOUNT") ? typeof(int) : typeof(decimal)) : _parameterType(t.Text);
                }
                if (t.Is("NULL")) return null;
            }
            if (SelectShape.IsColumnRef(e))
                return Column(e.Count > 1 ? e[e.Count - 3].Name : null, e[e.Count - 1].Name, scope);
            if (e[0].Is("CASE"))
            {
                Type r = null;
                int d = 0, start = -1;
                for (int i = 1; i < e.Count; i++)
                {
                    if (e[i].Kind == TokKind.LParen) d++;
                    else if (e[i].Kind == TokKind.RParen) d--;
                    if (d != 0) continue;
                    if (e[i].IsAny("WHEN", "ELSE", "END") && start >= 0) { r = Types.Higher(r, Infer(e.GetRange(start, i - start), scope)); start = -1; }
                    if (e[i].IsAny("THEN", "ELSE")) start = i + 1;
                }
                return r;
            }
            if (e.Count >= 3 && e[0].Kind == TokKind.Word && e[1].Kind == TokKind.LParen && TSql.Close(e, 1) == e.Count - 1)
            {
                var args = TSql.SplitCommas(e, 2, e.Count - 1);
                Type Arg(int k) => args.Count > k ? Infer(args[k], scope) : null;
                switch (e[0].Text.ToUpperInvariant())
                {
                    case "CAST":
                    {
                        int asIdx = TSql.Find(e, 2, "AS");
                        int k = asIdx + 1;
                        return asIdx < 0 ? null : TSqlType.Parse(e, ref k).ClrType;
                    }
                    case "CONVERT": case "TRY_CONVERT": { int k = 0; return TSqlType.Parse(args[0], ref k).ClrType; }
                    case "SUM": case "AVG":
                    {
                        var a = Arg(0);
                        // A bit argument gives int here, while SQL Server refuses SUM or AVG over
                        // a bit value with an operand type error.
                        return a == typeof(byte) || a == typeof(short) || a == typeof(bool) ? typeof(int) : a == typeof(float) ? typeof(double) : a;
                    }
                    case "MIN": case "MAX": case "ABS": case "ROUND": case "FLOOR": case "CEILING": case "ISNULL": case "NULLIF": return Arg(0);
                    case "COALESCE": case "IFNULL":
                    { Type r = null; for (int k = 0; k < args.Count; k++) r = Types.Higher(r, Arg(k)); return r; }
                    // LEN, DATALENGTH and CHARINDEX are always int here. SQL Server returns bigint
                    // for them when the argument is a varchar(max), nvarchar(max) or
                    // varbinary(max) value.
                    case "COUNT": case "LEN": case "DATALENGTH": case "DATEDIFF": case "DATEPART": case "YEAR": case "MONTH": case "DAY": case "CHARINDEX": return typeof(int);
                    case "COUNT_BIG": return typeof(long);
                    case "GETDATE": case "GETUTCDATE": case "SYSDATETIME": return typeof(DateTime);
                    case "DATEADD": return Arg(2) ?? typeof(DateTime);
                    case "NEWID": return typeof(Guid);
                    case "SCOPE_IDENTITY": case "IDENT_CURRENT": return typeof(decimal);
                    case "UPPER": case "LOWER": case "LTRIM": case "RTRIM": case "TRIM": case "SUBSTRING": case "LEFT": case "RIGHT": case "REPLACE":
                    case "CONCAT": case "DATENAME": case "STR": return typeof(string);
                }
            }
            return null;
        }

        public Type Column(string qualifier, string column, SelectShape scope)
        {
            for (var s = scope; s != null; s = s.Parent)
            {
                foreach (var src in s.Sources)
                {
                    if (qualifier != null && !string.Equals(src.Alias, qualifier, StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(src.Name, qualifier, StringComparison.OrdinalIgnoreCase)) continue;
                    Type t = null;
                    if (src.Derived != null)
                    {
                        int k = src.Derived.Names.FindIndex(x => string.Equals(x, column, StringComparison.OrdinalIgnoreCase));
                        if (k >= 0) t = Infer(src.Derived.Exprs[k], src.Derived);
                    }
                    else if (src.Name != null) t = _columnType(src.Name, column, src.IsFunction);
                    if (t != null || qualifier != null) return t;
                }
            }
            return null;
        }
    }
}

// Part of the SQL Server stand-in over SQLite (stubs/System.Data.SqlClient), not the real SqlClient.
// Tokens of T-SQL text, the splitter that cuts a batch into statements, and helpers to emit SQLite text.
using System.Collections.Generic;
using System.Text;

namespace System.Data.SqlClient
{
    internal enum TokKind { Word, Quoted, Var, Temp, Str, Num, Op, LParen, RParen, Comma, Semi, Dot, Raw }

    internal sealed class Tok
    {
        public TokKind Kind;
        public string Text;
        public int Pos = -1, End = -1;

        public Tok(TokKind kind, string text) { Kind = kind; Text = text; }

        /// <summary>Identifier value: brackets and quotes removed.</summary>
        public string Name => Kind == TokKind.Quoted ? Text.Substring(1, Text.Length - 2).Replace("]]", "]") : Text;
        public bool IsIdent => Kind == TokKind.Word || Kind == TokKind.Quoted;
        public bool Is(string word) => Kind == TokKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        public bool IsAny(params string[] words) { foreach (var w in words) if (Is(w)) return true; return false; }
        public override string ToString() => Text;

        public static Tok W(string text) => new Tok(TokKind.Word, text);
        public static Tok Q(string name) => new Tok(TokKind.Quoted, "[" + name.Replace("]", "]]") + "]");
        public static Tok R(string text) => new Tok(TokKind.Raw, text);
        public static Tok S(string value) => new Tok(TokKind.Str, "'" + value.Replace("'", "''") + "'");
        public static Tok P(string text) => text == "(" ? new Tok(TokKind.LParen, "(") : text == ")" ? new Tok(TokKind.RParen, ")")
            : text == "," ? new Tok(TokKind.Comma, ",") : text == "." ? new Tok(TokKind.Dot, ".") : new Tok(TokKind.Op, text);
        public string StrValue => Text.Substring(1, Text.Length - 2).Replace("''", "'");
    }

    internal static class TSql
    {
        public static List<Tok> Tokenize(string sql)
        {
            var list = new List<Tok>();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    int depth = 0;
                    do
                    {
                        if (i + 1 < n && sql[i] == '/' && sql[i + 1] == '*') { depth++; i += 2; }
                        else if (i + 1 < n && sql[i] == '*' && sql[i + 1] == '/') { depth--; i += 2; }
                        else i++;
                    } while (i < n && depth > 0);
                    continue;
                }
                int start = i;
                TokKind kind;
                if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\''))
                {
                    if (c != '\'') { i++; start = i; }
                    i++;
                    while (i < n) { if (sql[i] == '\'') { if (i + 1 < n && sql[i + 1] == '\'') i += 2; else break; } else i++; }
                    if (i >= n) throw Err("Unclosed quotation mark after the character string '" + sql.Substring(start) + "'.");
                    i++; kind = TokKind.Str;
                }
                else if (c == '[')
                {
                    i++;
                    while (i < n) { if (sql[i] == ']') { if (i + 1 < n && sql[i + 1] == ']') i += 2; else break; } else i++; }
                    if (i >= n) throw Err("Unclosed bracketed identifier.");
                    i++; kind = TokKind.Quoted;
                }
                else if (c == '"')
                {
                    i++; while (i < n && sql[i] != '"') i++;
                    i++;
                    string name = sql.Substring(start + 1, i - start - 2);
                    list.Add(new Tok(TokKind.Quoted, "[" + name.Replace("]", "]]") + "]") { Pos = start, End = i });
                    continue;
                }
                else if (c == '@' || c == '#')
                {
                    i++;
                    while (i < n && (sql[i] == '@' || sql[i] == '#')) i++;
                    while (i < n && IsWordChar(sql[i])) i++;
                    kind = c == '@' ? TokKind.Var : TokKind.Temp;
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || ((sql[i + 1] == '-' || sql[i + 1] == '+') && i + 2 < n && char.IsDigit(sql[i + 2]))))
                    { i += 2; while (i < n && char.IsDigit(sql[i])) i++; }
                    kind = TokKind.Num;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < n && IsWordChar(sql[i])) i++;
                    kind = TokKind.Word;
                }
                else
                {
                    i++;
                    switch (c)
                    {
                        case '(': kind = TokKind.LParen; break;
                        case ')': kind = TokKind.RParen; break;
                        case ',': kind = TokKind.Comma; break;
                        case ';': kind = TokKind.Semi; break;
                        case '.': kind = TokKind.Dot; break;
                        default:
                            kind = TokKind.Op;
                            if (i < n && ((c == '<' && (sql[i] == '=' || sql[i] == '>')) || (c == '>' && sql[i] == '=') || (c == '!' && (sql[i] == '=' || sql[i] == '<' || sql[i] == '>')) || (c == '|' && sql[i] == '|')))
                                i++;
                            break;
                    }
                }
                list.Add(new Tok(kind, sql.Substring(start, i - start)) { Pos = start, End = i });
            }
            return list;
        }

        static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '@' || c == '#';

        public static DbExceptionStandIn Err(string message) => new DbExceptionStandIn(message);

        /// <summary>
        /// Only these eight keywords end a statement that has no ';'. SQL Server also starts
        /// statements with other keywords, such as SET, EXEC, WHILE or BEGIN, and here those words
        /// stay part of the statement before them.
        /// </summary>
        static readonly string[] Starters = { "SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "IF", "CREATE", "DROP" };

        /// <summary>
        /// Cuts a batch into statements: at ';' and, as T-SQL allows statements without semicolons,
        /// before each statement keyword at depth 0 that cannot continue the current statement.
        /// CREATE VIEW / FUNCTION take the rest of the batch, as in T-SQL.
        /// </summary>
        public static List<List<Tok>> SplitStatements(List<Tok> toks)
        {
            var result = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0;
            bool wholeBatch = false, insertHasSource = false, ifHasBody = false;
            for (int i = 0; i < toks.Count; i++)
            {
                var t = toks[i];
                if (wholeBatch) { cur.Add(t); continue; }
                if (t.Kind == TokKind.LParen) depth++;
                else if (t.Kind == TokKind.RParen) depth--;
                if (t.Kind == TokKind.Semi && depth == 0) { Flush(); continue; }
                if (depth == 0 && t.Kind == TokKind.Word && cur.Count > 0 && IsStarter(t))
                {
                    var first = cur[0];
                    var prev = cur[cur.Count - 1];
                    bool split = true;
                    if (t.Is("SELECT"))
                    {
                        if (prev.IsAny("UNION", "ALL", "EXCEPT", "INTERSECT")) split = false;
                        else if (first.Is("INSERT") && !insertHasSource) { split = false; insertHasSource = true; }
                    }
                    if ((t.Is("UPDATE") || t.Is("DELETE")) && prev.Is("ON")) split = false;
                    if (first.Is("IF") && !ifHasBody) { split = false; ifHasBody = true; }
                    if (split) Flush();
                }
                if (depth == 0 && first0() && t.Is("VALUES")) insertHasSource = true;
                cur.Add(t);
                // Nothing here refuses a CREATE VIEW or CREATE FUNCTION that comes after other
                // statements in the batch, while SQL Server rejects it because such a statement
                // must be the first in its batch.
                if (cur.Count == 2 && cur[0].Is("CREATE") && cur[1].IsAny("VIEW", "FUNCTION"))
                    wholeBatch = true;
            }
            Flush();
            return result;

            bool first0() => cur.Count > 0 && cur[0].Is("INSERT");
            void Flush()
            {
                if (cur.Count > 0) result.Add(cur);
                cur = new List<Tok>();
                insertHasSource = false; ifHasBody = false;
            }
        }

        static bool IsStarter(Tok t) { foreach (var s in Starters) if (t.Is(s)) return true; return false; }

        /// <summary>Index of the parenthesis closing the one at <paramref name="open"/>.</summary>
        public static int Close(List<Tok> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].Kind == TokKind.LParen) depth++;
                else if (t[i].Kind == TokKind.RParen && --depth == 0) return i;
            }
            throw Err("Incorrect syntax: missing ')'.");
        }

        /// <summary>Splits t[from..to) at commas of depth 0.</summary>
        public static List<List<Tok>> SplitCommas(List<Tok> t, int from, int to)
        {
            var parts = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0;
            for (int i = from; i < to; i++)
            {
                if (t[i].Kind == TokKind.LParen) depth++;
                else if (t[i].Kind == TokKind.RParen) depth--;
                if (t[i].Kind == TokKind.Comma && depth == 0) { parts.Add(cur); cur = new List<Tok>(); continue; }
                cur.Add(t[i]);
            }
            if (cur.Count > 0 || parts.Count > 0) parts.Add(cur);
            return parts;
        }

        /// <summary>Index of the first word of <paramref name="words"/> at depth 0 in t[from..), or -1.</summary>
        public static int Find(List<Tok> t, int from, params string[] words)
        {
            int depth = 0;
            for (int i = from; i < t.Count; i++)
            {
                if (t[i].Kind == TokKind.LParen) depth++;
                else if (t[i].Kind == TokKind.RParen) { if (--depth < 0) return -1; }
                else if (depth == 0 && t[i].IsAny(words)) return i;
            }
            return -1;
        }

        public static string Emit(IEnumerable<Tok> toks)
        {
            var sb = new StringBuilder();
            Tok prev = null;
            foreach (var t in toks)
            {
                if (prev != null && !(t.Kind == TokKind.Dot || prev.Kind == TokKind.Dot || t.Kind == TokKind.Comma || t.Kind == TokKind.RParen
                    || prev.Kind == TokKind.LParen || (t.Kind == TokKind.LParen && prev.Kind == TokKind.Word && !IsKeywordBeforeParen(prev))))
                    sb.Append(' ');
                sb.Append(t.Text);
                prev = t;
            }
            return sb.ToString();
        }

        static bool IsKeywordBeforeParen(Tok t) => t.IsAny("IN", "AS", "ON", "AND", "OR", "NOT", "EXISTS", "VALUES", "FROM", "JOIN", "WHERE", "SELECT", "THEN", "ELSE", "WHEN", "KEY", "CHECK", "DEFAULT", "UNIQUE", "TABLE", "INTO", "IS");

        public static string Unquote(string name) => name.Length > 1 && name[0] == '[' ? name.Substring(1, name.Length - 2).Replace("]]", "]") : name;
    }

    /// <summary>Error raised by the stand-in where SQL Server would raise a SqlException.</summary>
    internal sealed class DbExceptionStandIn : Common.DbException
    {
        /// <summary>
        /// These errors carry only a message and an optional inner exception. Unlike the
        /// SqlException that SqlClient throws, they have no Number, State or Errors collection, and
        /// a catch block for SqlException does not catch them.
        /// </summary>
        public DbExceptionStandIn(string message, Exception inner = null) : base(message, inner) { }
    }
}

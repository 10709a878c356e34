// Part of the SQL Server stand-in over SQLite (stubs/System.Data.SqlClient), not the real SqlClient.
// T-SQL types: how a column is declared in SQLite, which .NET type SqlClient would give for it,
// how values go to SQLite and come back, and the type of select-list expressions.
using System.Collections.Generic;
using System.Globalization;

namespace System.Data.SqlClient
{
    /// <summary>A T-SQL column type such as nvarchar(50), decimal(19,4), money or int.</summary>
    internal sealed class TSqlType
    {
        public string Name;            // lower case, e.g. "nvarchar"
        public int? Length;            // char/binary length, -1 for (max)
        public byte? Precision;
        public int? Scale;

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Parses a type from t[i..]: one or more words, then an optional (n), (max) or (p,s). Moves i past it.</summary>
        public static TSqlType Parse(List<Tok> t, ref int i)
        {
            var ty = new TSqlType { Name = t[i].Name.ToLowerInvariant() };
            i++;
            if (ty.Name == "double" && i < t.Count && t[i].Is("PRECISION")) { ty.Name = "float"; i++; }
            if (ty.Name == "dbo" && i + 1 < t.Count && t[i].Kind == TokKind.Dot) { ty.Name = t[i + 1].Name.ToLowerInvariant(); i += 2; }
            if (i < t.Count && t[i].Kind == TokKind.LParen)
            {
                int close = TSql.Close(t, i);
                var args = TSql.SplitCommas(t, i + 1, close);
                int a0 = args.Count > 0 && args[0].Count > 0 && args[0][0].Kind == TokKind.Num ? int.Parse(args[0][0].Text, Inv) : -1;
                if (IsChar(ty.Name) || IsBinary(ty.Name)) ty.Length = a0;
                else if (ty.Name == "decimal" || ty.Name == "numeric" || ty.Name == "dec")
                {
                    ty.Precision = (byte)a0;
                    ty.Scale = args.Count > 1 ? int.Parse(args[1][0].Text, Inv) : 0;
                }
                else if (ty.Name == "float") ty.Name = a0 > 0 && a0 <= 24 ? "real" : "float";
                i = close + 1;
            }
            if (ty.Name == "dec") ty.Name = "decimal";
            if (ty.Name == "integer") ty.Name = "int";
            if (ty.Name == "rowversion") ty.Name = "timestamp";
            if (IsChar(ty.Name) && ty.Length == null) ty.Length = ty.Name.EndsWith("text") ? (ty.Name == "ntext" ? 1073741823 : 2147483647) : 1;
            if ((ty.Name == "varbinary" || ty.Name == "binary") && ty.Length == null) ty.Length = 1;
            if ((ty.Name == "decimal" || ty.Name == "numeric") && ty.Precision == null) { ty.Precision = 18; ty.Scale = 0; }
            return ty;
        }

        public static bool IsChar(string n) => n == "nvarchar" || n == "varchar" || n == "nchar" || n == "char" || n == "text" || n == "ntext" || n == "sysname" || n == "xml";
        public static bool IsBinary(string n) => n == "varbinary" || n == "binary" || n == "image";
        public bool IsText => IsChar(Name) || Name == "uniqueidentifier";

        /// <summary>
        /// The SQLite declared type. It starts with the T-SQL name (read back by the reader's type
        /// mapping) and, where SQLite's affinity rules would not give the storage wanted, adds a word
        /// that does: decimals and money are stored as REAL, dates and GUIDs as TEXT, binaries as BLOB.
        /// </summary>
        public string SqliteDecl()
        {
            switch (Name)
            {
                case "int": case "bigint": case "smallint": case "tinyint": case "bit": case "float": return Name;
                case "real": return "real FLOAT";
                case "decimal": case "numeric": return Name + " REAL(" + Precision + "," + Scale + ")";
                case "money": case "smallmoney": return Name + " REAL";
                case "nvarchar": case "varchar": case "nchar": case "char":
                    return Length > 0 ? Name + "(" + Length + ")" : Name;
                case "text": return "text";
                case "ntext": case "xml": case "sysname": return Name + " TEXT";
                case "datetime": case "datetime2": case "smalldatetime": case "date": case "time": case "datetimeoffset":
                case "uniqueidentifier": return Name + " TEXT";
                case "varbinary": case "binary": case "image": case "timestamp": return Name + " BLOB";
                default: throw TSql.Err("Column, parameter, or variable: cannot find data type " + Name + ".");
            }
        }

        /// <summary>A CHECK that refuses what SQL Server could not convert or store in the column.</summary>
        public string CheckExpr(string col)
        {
            switch (Name)
            {
                case "tinyint": return $"typeof({col}) = 'integer' AND {col} BETWEEN 0 AND 255";
                case "smallint": return $"typeof({col}) = 'integer' AND {col} BETWEEN -32768 AND 32767";
                case "int": return $"typeof({col}) = 'integer' AND {col} BETWEEN -2147483648 AND 2147483647";
                case "bigint": case "bit": return $"typeof({col}) = 'integer'";
                case "decimal": case "numeric": case "money": case "smallmoney": case "float": case "real": return $"typeof({col}) IN ('real', 'integer')";
                case "datetime": case "datetime2": case "smalldatetime": case "date": return $"julianday({col}) IS NOT NULL";
                case "uniqueidentifier": return $"{col} GLOB '????????-????-????-????-????????????'";
                case "timestamp": return $"typeof({col}) = 'blob'";
                case "nvarchar": case "varchar": case "nchar": case "char": case "varbinary": case "binary":
                    return Length > 0 ? $"length({col}) <= {Length}" : null;
                default: return null;
            }
        }

        // INFORMATION_SCHEMA.COLUMNS values, in SQL Server's conventions.
        public string DataType => Name == "sysname" ? "nvarchar" : Name;
        public int? CharMaxLength => IsChar(Name) || IsBinary(Name) ? (Name == "image" ? 2147483647 : Length) : null;
        public byte? NumericPrecision => Name switch
        {
            "tinyint" => 3, "smallint" => 5, "int" => 10, "bigint" => 19, "decimal" => Precision, "numeric" => Precision,
            "money" => 19, "smallmoney" => 10, "float" => 53, "real" => 24, _ => null
        };
        public int? NumericScale => Name switch
        {
            "tinyint" or "smallint" or "int" or "bigint" => 0, "decimal" or "numeric" => Scale, "money" or "smallmoney" => 4, _ => null
        };
        public Type ClrType => Types.ForTSqlName(Name);
    }

    internal static class Types
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fffffff";

        /// <summary>The .NET type SqlClient returns for a T-SQL type name, or null when unknown.</summary>
        public static Type ForTSqlName(string name)
        {
            switch (name?.ToLowerInvariant())
            {
                case "int": case "integer": return typeof(int);
                case "smallint": return typeof(short);
                case "tinyint": return typeof(byte);
                case "bigint": return typeof(long);
                case "bit": return typeof(bool);
                case "decimal": case "numeric": case "money": case "smallmoney": return typeof(decimal);
                case "float": return typeof(double);
                case "real": return typeof(float);
                case "datetime": case "datetime2": case "smalldatetime": case "date": return typeof(DateTime);
                case "time": return typeof(TimeSpan);
                case "uniqueidentifier": return typeof(Guid);
                case "nvarchar": case "varchar": case "nchar": case "char": case "text": case "ntext": case "xml": case "sysname": return typeof(string);
                case "varbinary": case "binary": case "image": case "timestamp": case "rowversion": return typeof(byte[]);
                default: return null;
            }
        }

        /// <summary>
        /// The .NET type for a result column from its SQLite declared type (as SqliteDataReader.GetDataTypeName
        /// gives it). Null when the column has no declared type: GetDataTypeName then gives the storage
        /// class of the value (INTEGER, REAL, TEXT, BLOB), which the stand-in never declares itself,
        /// except INTEGER for IDENTITY columns, which maps to Int32 either way.
        /// </summary>
        public static Type ForDeclared(string decl)
        {
            if (string.IsNullOrEmpty(decl) || decl == "INTEGER" || decl == "REAL" || decl == "TEXT" || decl == "BLOB") return null;
            int sp = decl.IndexOfAny(new[] { ' ', '(' });
            string first = sp < 0 ? decl : decl.Substring(0, sp);
            return ForTSqlName(first);
        }

        /// <summary>
        /// Type of a value that has neither a declared type nor an inferred one: by storage class,
        /// INTEGER gives Int32 when it fits and Int64 otherwise, REAL gives Decimal (decimal and money
        /// are the non-integer numbers of the store database; float columns have a declared type),
        /// TEXT gives String, BLOB gives byte[].
        /// </summary>
        public static object ByStorage(object raw)
        {
            switch (raw)
            {
                case long l: return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                case double d: return ToDecimal(d);
                default: return raw;
            }
        }

        public static decimal ToDecimal(double d) => (decimal)d;

        /// <summary>A .NET parameter value as SQLite stores it.</summary>
        public static object ToSqlite(object v)
        {
            switch (v)
            {
                case null: case DBNull: return DBNull.Value;
                case Enum e: return Convert.ToInt64(e, Inv);
                case bool b: return b ? 1L : 0L;
                case Guid g: return g.ToString("D").ToUpperInvariant();
                case DateTime d: return d.ToString(DateFormat, Inv);
                case DateTimeOffset o: return o.DateTime.ToString(DateFormat, Inv);
                case TimeSpan ts: return ts.ToString("c", Inv);
                case decimal m: return (double)m;
                case double: return v;
                case float f: return (double)f;
                case long: return v;
                case int or short or byte or sbyte or ushort or uint: return Convert.ToInt64(v, Inv);
                case ulong u: return (long)u;
                case string: case byte[]: return v;
                case char c: return c.ToString();
                default: throw new ArgumentException("No mapping exists from object type " + v.GetType().FullName + " to a known managed provider native type.");
            }
        }

        /// <summary>A SQLite value converted to <paramref name="target"/>; by storage class when target is null.</summary>
        public static object FromSqlite(object raw, Type target)
        {
            if (raw == null || raw is DBNull) return DBNull.Value;
            if (target == null || target == typeof(object)) return ByStorage(raw);
            if (raw.GetType() == target) return raw;
            try
            {
                if (target == typeof(Guid)) return raw is byte[] b ? new Guid(b) : Guid.Parse(Convert.ToString(raw, Inv));
                if (target == typeof(DateTime))
                {
                    string s = Convert.ToString(raw, Inv);
                    if (DateTime.TryParseExact(s, DateFormat, Inv, DateTimeStyles.None, out var d)) return d;
                    return DateTime.Parse(s, Inv, DateTimeStyles.None);
                }
                if (target == typeof(TimeSpan)) return TimeSpan.Parse(Convert.ToString(raw, Inv), Inv);
                if (target == typeof(decimal)) return raw is double dd ? ToDecimal(dd) : Convert.ToDecimal(raw, Inv);
                if (target == typeof(bool)) return raw is string bs ? (bs == "1" || bool.Parse(bs)) : Convert.ToInt64(raw, Inv) != 0;
                if (target == typeof(string)) return raw is byte[] ? raw : Convert.ToString(raw, Inv);
                if (target == typeof(byte[])) return raw;
                if (target == typeof(float)) return (float)Convert.ToDouble(raw, Inv);
                return Convert.ChangeType(raw, target, Inv);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                throw new InvalidCastException("The stand-in cannot read the stored value '" + raw + "' as " + target.Name + ".", e);
            }
        }

        /// <summary>SQL Server's data type precedence, highest first, for the result of an operator.</summary>
        static readonly Type[] Precedence = { typeof(DateTime), typeof(double), typeof(float), typeof(decimal), typeof(long), typeof(int), typeof(short), typeof(byte), typeof(bool), typeof(Guid), typeof(string) };

        public static Type Higher(Type a, Type b)
        {
            if (a == null) return b;
            if (b == null) return a;
            int ia = Array.IndexOf(Precedence, a), ib = Array.IndexOf(Precedence, b);
            if (ia < 0) return b;
            if (ib < 0) return a;
            return ia <= ib ? a : b;
        }
    }
}

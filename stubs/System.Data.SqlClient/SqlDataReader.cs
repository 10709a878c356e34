// Part of the SQL Server stand-in over SQLite (stubs/System.Data.SqlClient), not the real SqlClient.
// SqlDataReader over the buffered first result set of a batch; values already carry SqlClient's types.
using System.Collections;
using System.Data.Common;
using System.Globalization;

namespace System.Data.SqlClient
{
    public sealed class SqlDataReader : DbDataReader
    {
        readonly ResultSet _rs;
        readonly int _recordsAffected;
        SqlConnection _closeWith;
        int _row = -1;
        bool _closed;

        internal SqlDataReader(ResultSet rs, int recordsAffected, SqlConnection closeWith)
        {
            _rs = rs ?? new ResultSet { Names = new string[0], FieldTypes = new Type[0], TypeNames = new string[0] };
            _recordsAffected = recordsAffected;
            _closeWith = closeWith;
        }

        public override bool Read()
        {
            if (_closed) throw new InvalidOperationException("Invalid attempt to call Read when reader is closed.");
            if (_row < _rs.Rows.Count) _row++;
            return _row < _rs.Rows.Count;
        }

        /// <summary>
        /// Always false, so a batch yields only its first result set, whereas SqlClient's reader
        /// moves on to each further result set.
        /// </summary>
        public override bool NextResult() => false;
        public override void Close()
        {
            if (_closed) return;
            _closed = true;
            _closeWith?.Close();
            _closeWith = null;
        }

        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }

        public override int FieldCount => _rs.Names.Length;
        public override bool HasRows => _rs.Rows.Count > 0;
        public override bool IsClosed => _closed;
        public override int RecordsAffected => _recordsAffected;
        public override int Depth => 0;
        public override string GetName(int ordinal) => _rs.Names[ordinal];
        public override Type GetFieldType(int ordinal) => _rs.FieldTypes[ordinal];
        public override string GetDataTypeName(int ordinal) => _rs.TypeNames[ordinal];

        public override int GetOrdinal(string name)
        {
            for (int i = 0; i < _rs.Names.Length; i++) if (string.Equals(_rs.Names[i], name, StringComparison.OrdinalIgnoreCase)) return i;
            throw new IndexOutOfRangeException(name);
        }

        public override object GetValue(int ordinal)
        {
            if (_closed) throw new InvalidOperationException("Invalid attempt to read when reader is closed.");
            if (_row < 0 || _row >= _rs.Rows.Count) throw new InvalidOperationException("Invalid attempt to read when no data is present.");
            return _rs.Rows[_row][ordinal];
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override bool IsDBNull(int ordinal) => GetValue(ordinal) is DBNull;

        /// <summary>Typed getters cast as SqlClient does: the column's own type only, no conversion.</summary>
        T Get<T>(int ordinal)
        {
            var v = GetValue(ordinal);
            if (v is DBNull) throw new InvalidCastException("Data is Null. This method or property cannot be called on Null values.");
            if (v is T t) return t;
            throw new InvalidCastException("Unable to cast object of type '" + v.GetType() + "' to type '" + typeof(T) + "'.");
        }

        public override bool GetBoolean(int ordinal) => Get<bool>(ordinal);
        public override byte GetByte(int ordinal) => Get<byte>(ordinal);
        public override char GetChar(int ordinal) => Get<string>(ordinal)[0];
        public override DateTime GetDateTime(int ordinal) => Get<DateTime>(ordinal);
        public override decimal GetDecimal(int ordinal) => Get<decimal>(ordinal);
        public override double GetDouble(int ordinal) => Get<double>(ordinal);
        public override float GetFloat(int ordinal) => Get<float>(ordinal);
        public override Guid GetGuid(int ordinal) => Get<Guid>(ordinal);
        public override short GetInt16(int ordinal) => Get<short>(ordinal);
        public override int GetInt32(int ordinal) => Get<int>(ordinal);
        public override long GetInt64(int ordinal) => Get<long>(ordinal);
        public override string GetString(int ordinal) => Get<string>(ordinal);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var b = Get<byte[]>(ordinal);
            if (buffer == null) return b.Length;
            int n = (int)Math.Max(0, Math.Min(length, b.Length - dataOffset));
            Array.Copy(b, dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var s = Get<string>(ordinal);
            if (buffer == null) return s.Length;
            int n = (int)Math.Max(0, Math.Min(length, s.Length - dataOffset));
            s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }
    }
}

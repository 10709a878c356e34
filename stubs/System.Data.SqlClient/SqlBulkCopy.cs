// Part of the SQL Server stand-in over SQLite (stubs/System.Data.SqlClient), not the real SqlClient.
// SqlBulkCopy.WriteToServer(DataTable): one prepared INSERT per row, in the given transaction.
using System.Collections.Generic;
using System.Linq;

namespace System.Data.SqlClient
{
    public enum SqlBulkCopyOptions
    {
        Default = 0,
    }

    public sealed class SqlBulkCopyColumnMapping
    {
        public SqlBulkCopyColumnMapping(string sourceColumn, string destinationColumn) { SourceColumn = sourceColumn; DestinationColumn = destinationColumn; }
        public string SourceColumn { get; set; }
        public string DestinationColumn { get; set; }
    }

    public sealed class SqlBulkCopyColumnMappingCollection
    {
        internal readonly List<SqlBulkCopyColumnMapping> Items = new List<SqlBulkCopyColumnMapping>();
        public SqlBulkCopyColumnMapping Add(SqlBulkCopyColumnMapping mapping) { Items.Add(mapping); return mapping; }
        public SqlBulkCopyColumnMapping Add(string sourceColumn, string destinationColumn) => Add(new SqlBulkCopyColumnMapping(sourceColumn, destinationColumn));
    }

    public sealed class SqlBulkCopy : IDisposable
    {
        readonly SqlConnection _connection;
        readonly SqlTransaction _transaction;

        /// <summary>
        /// copyOptions is ignored here, and the enum holds only Default. The real
        /// SqlBulkCopyOptions has flags such as KeepIdentity and CheckConstraints that change how
        /// the copy runs.
        /// </summary>
        public SqlBulkCopy(SqlConnection connection, SqlBulkCopyOptions copyOptions, SqlTransaction externalTransaction)
        {
            _connection = connection;
            _transaction = externalTransaction;
        }

        public string DestinationTableName { get; set; }
        public SqlBulkCopyColumnMappingCollection ColumnMappings { get; } = new SqlBulkCopyColumnMappingCollection();

        public void WriteToServer(DataTable table)
        {
            if (_connection.State != ConnectionState.Open) throw new InvalidOperationException("WriteToServer requires an open and available Connection.");
            if (_transaction != null && _transaction != _connection.CurrentTransaction)
                throw new InvalidOperationException("Unexpected existing transaction.");
            // With no mappings, this stub matches source columns to destination columns by name.
            // The real SqlBulkCopy matches them by ordinal position.
            var maps = ColumnMappings.Items.Count > 0
                ? ColumnMappings.Items.ToList()
                : table.Columns.Cast<DataColumn>().Select(c => new SqlBulkCopyColumnMapping(c.ColumnName, c.ColumnName)).ToList();
            var toks = TSql.Tokenize(DestinationTableName);
            var dest = toks[toks.Count - 1];
            string target = dest.Kind == TokKind.Temp ? "temp." + Tok.Q(dest.Text).Text : "main." + Tok.Q(dest.Name).Text;
            using var cmd = _connection.Sqlite.CreateCommand();
            cmd.Transaction = _transaction?.Sqlite;
            cmd.CommandText = "INSERT INTO " + target + " (" + string.Join(", ", maps.Select(m => Tok.Q(m.DestinationColumn).Text)) + ") VALUES ("
                              + string.Join(", ", maps.Select((m, i) => "$" + i)) + ")";
            var ps = maps.Select((m, i) => cmd.Parameters.Add("$" + i, Microsoft.Data.Sqlite.SqliteType.Text)).ToArray();
            var sources = maps.Select(m => table.Columns[m.SourceColumn] ?? throw new InvalidOperationException("The given ColumnMapping does not match up with any column in the source or destination.")).ToArray();
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                for (int i = 0; i < maps.Count; i++)
                {
                    var v = Types.ToSqlite(row[sources[i]]);
                    ps[i].SqliteType = v is long ? Microsoft.Data.Sqlite.SqliteType.Integer : v is double ? Microsoft.Data.Sqlite.SqliteType.Real : v is byte[] ? Microsoft.Data.Sqlite.SqliteType.Blob : Microsoft.Data.Sqlite.SqliteType.Text;
                    ps[i].Value = v;
                }
                cmd.ExecuteNonQuery();
            }
        }

        void IDisposable.Dispose() { }
    }
}

/*
 * Writes collections of models to SQL Server in bulk, all on the caller's SqlTransaction. Each
 * write first stages rows in a temp table with SqlBulkCopy, then runs one set-based statement
 * against the real table. AddRange stages into a copy of the target's shape and inserts the rows,
 * returning their new IDs. UpdateRangeInBatches reads column names and types from
 * INFORMATION_SCHEMA once, through GetTableColumns and GetColumnDefinitions. It then recreates a
 * typed temp table per batch of 1000 models, copies the batch in and updates the target by joining
 * on the key column. ToDataTable is a separate static converter from properties to DataTable
 * columns.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class BaseServiceV2 : BaseService
    {
        public BaseServiceV2() : base() { }

        public BaseServiceV2(string connectionString) : base(connectionString) { }

        /// <summary>
        /// Returns one ID per row reported by OUTPUT INSERTED.ID, or null when IsNullOrEmpty judges
        /// the collection empty; transaction must be non-null because its Connection feeds both the
        /// bulk copy and the insert command.
        /// </summary>
        protected virtual IList<int> AddRange<TModel>(ICollection<TModel> models, SqlTransaction transaction)
        {
            if (models.IsNullOrEmpty())
                return null;

            DataTable dataTable = models.ToDataTable();

            // Get table name from the model class.
            string tableName = SqlBuilder.GetTableName<TModel>();

            // SELECT INTO with WHERE 1=0 copies the target's columns and types with no rows;
            // dropping any earlier #TempTable first lets the method run again on the same session.
            string sqlToExecute = $@"
                    IF OBJECT_ID('TempDB..#TempTable') IS NOT NULL
                        DROP TABLE #TempTable;
                    SELECT * INTO #TempTable FROM {tableName} WHERE 1=0;";
            ExecuteNonQuery(sqlToExecute, CommandType.Text);

            // Insert all the required rows.
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(transaction.Connection, SqlBulkCopyOptions.Default, transaction))
            {
                // Destination table in the database.
                bulkCopy.DestinationTableName = "#TempTable";

                // Set the automatic mapping for columnns.
                // Note: This is not very foolproof. The expectation here is that the columns are in the same order as defined in the database.
                dataTable.Columns.Cast<DataColumn>().ToList().ForEach(x => bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(x.ColumnName, x.ColumnName)));

                // Write the data to the server.
                bulkCopy.WriteToServer(dataTable);
            }

            // The doubled braces leave literal {0} and {1} for the later string.Format; e.g.
            // columns [A],[B] and table Customer give INSERT INTO [Customer] ([A],[B]) ... SELECT
            // [A],[B] FROM #TempTable, and the table variable collects INSERTED.ID so the final
            // SELECT can return them.
            string sqlCommand = $@"
                DECLARE @tempTableInsertedResult TABLE (
                   ID int
                )

                INSERT INTO [{{1}}] ({{0}})
                OUTPUT INSERTED.ID
                INTO @tempTableInsertedResult
                SELECT {{0}}
                FROM #TempTable

                SELECT * FROM @tempTableInsertedResult";

            // Construct the query; ensure that the columns are in the same order as in the database -- excluding the ID column.
            using (SqlCommand command = _dataContext.CreateCommand())
            {
                // The column list is every column of the DataTable, in its order, each wrapped in
                // brackets.
                string columns = string.Join(",", dataTable.Columns.Cast<DataColumn>().Select(x => $"[{x.ColumnName}]"));
                sqlCommand = string.Format(sqlCommand, columns.Trim(','), tableName);

                command.Transaction = transaction;
                command.CommandType = CommandType.Text;
                command.CommandText = sqlCommand;
                // Each result row is mapped to IdModel and only its ID is kept.
                return command.ExecuteReader().MapToList<IdModel>().Select(x => x.ID).ToList();
            }
        }

        /// <summary>
        /// Throws ArgumentException for a blank keyColumn; a null or empty columnsToUpdate means
        /// every table column except the key (compared case-insensitively). Reassigning
        /// columnsToUpdate changes only the local reference, not the caller's list.
        /// </summary>
        protected virtual void UpdateRangeInBatches<TModel>(ICollection<TModel> models, SqlTransaction transaction, string keyColumn, List<string> columnsToUpdate)
        {
            if (models == null || models.Count == 0)
                return;

            if (string.IsNullOrWhiteSpace(keyColumn))
                throw new ArgumentException("Key column must be specified.", nameof(keyColumn));

            string tableName = SqlBuilder.GetTableName<TModel>();

            if (columnsToUpdate == null || columnsToUpdate.Count == 0)
            {
                // Names come back in ORDINAL_POSITION order.
                columnsToUpdate = GetTableColumns(transaction, tableName)
                    .Where(c => !c.Equals(keyColumn, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }

            // The key column goes first, so the staged rows carry it alongside every column being
            // set.
            List<string> columns = new List<string> { keyColumn };
            columns.AddRange(columnsToUpdate);

            // Fetched once for all batches; throws InvalidOperationException if any requested
            // column is not in the table.
            var columnDefs = GetColumnDefinitions(transaction, tableName, columns);

            List<TModel> modelList = models.ToList();

            // Slices the list into chunks of 1000; e.g. 2500 models run at i = 0, 1000, 2000 with
            // 1000, 1000 and 500 rows.
            for (int i = 0; i < modelList.Count; i += 1000)
            {
                var batch = modelList.Skip(i).Take(1000).ToList();
                var dataTable = batch.ToDataTableWithRequiredFields(columns);

                // Rebuilds the batch with exactly the key and update columns, dropping any other
                // model fields, and throws InvalidOperationException if the model lacks one.
                DataTable filteredTable = new DataTable();

                foreach (string column in columns)
                {
                    if (!dataTable.Columns.Contains(column))
                        throw new InvalidOperationException($"Column '{column}' does not exist in the model.");

                    filteredTable.Columns.Add(dataTable.Columns[column].ColumnName, dataTable.Columns[column].DataType);
                }

                foreach (DataRow row in dataTable.Rows)
                {
                    DataRow newRow = filteredTable.NewRow();
                    foreach (string column in columns)
                    {
                        newRow[column] = row[column];
                    }
                    filteredTable.Rows.Add(newRow);
                }

                dataTable = filteredTable;

                // Create the temporary table
                using (var cmd = transaction.Connection.CreateCommand())
                {
                    cmd.Transaction = transaction;
                    // Dropping and recreating per batch means each UPDATE joins only the current
                    // batch's rows.
                    cmd.CommandText = @"IF OBJECT_ID('tempdb..#TempTableUpdateRangeInBatches') IS NOT NULL DROP TABLE #TempTableUpdateRangeInBatches;";
                    cmd.ExecuteNonQuery();

                    // Build temp table creation with defined columns
                    string createTable = "CREATE TABLE #TempTableUpdateRangeInBatches (";
                    // Types come from GetColumnDefinitions, e.g. ("Name", "nvarchar(50)") gives
                    // [Name] nvarchar(50); their order follows the INFORMATION_SCHEMA reader,
                    // which is harmless because the bulk copy maps columns by name.
                    createTable += string.Join(", ", columnDefs.Select(c => $"[{c.Item1}] {c.Item2}"));
                    createTable += ")";

                    cmd.CommandText = createTable;
                    cmd.ExecuteNonQuery();
                }

                // Bulk copy to temp table
                using (var bulkCopy = new SqlBulkCopy(transaction.Connection, SqlBulkCopyOptions.Default, transaction))
                {
                    bulkCopy.DestinationTableName = "#TempTableUpdateRangeInBatches";

                    foreach (DataColumn column in dataTable.Columns)
                    {
                        bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                    }

                    bulkCopy.WriteToServer(dataTable);
                }

                // Update the real SyncGuid table with all specified columns
                using (var updateCmd = transaction.Connection.CreateCommand())
                {
                    updateCmd.Transaction = transaction;
                    // E.g. columnsToUpdate Price and Qty give target.[Price] = source.[Price],
                    // target.[Qty] = source.[Qty]; target rows with no matching key are left alone
                    // by the INNER JOIN, and if a batch repeats a key, SQL Server applies one of
                    // the matching source rows without saying which.
                    string setCols = string.Join(", ", columnsToUpdate.Select(c => $"target.[{c}] = source.[{c}]"));
                    string sql = $@"UPDATE target
                                        SET {setCols}
                                        FROM {tableName} target
                                        INNER JOIN #TempTableUpdateRangeInBatches source
                                            ON target.[{keyColumn}] = source.[{keyColumn}];";
                    updateCmd.CommandText = sql;
                    updateCmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Matches on TABLE_NAME alone and returns an empty list when no table matches.
        /// </summary>
        private List<string> GetTableColumns(SqlTransaction transaction, string tableName)
        {
            var columns = new List<string>();

            using (var cmd = new SqlCommand(@"
            SELECT COLUMN_NAME 
            FROM INFORMATION_SCHEMA.COLUMNS
            WHERE TABLE_NAME = @TableName
            ORDER BY ORDINAL_POSITION", transaction.Connection, transaction))
            {
                cmd.Parameters.AddWithValue("@TableName", tableName);

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        columns.Add(reader.GetString(0));
                    }
                }
            }

            return columns;
        }

        private List<Tuple<string, string>> GetColumnDefinitions(SqlTransaction transaction, string tableName, List<string> columns)
        {
            var columnDefinitions = new List<Tuple<string, string>>();

            var sql = $@"
                    SELECT COLUMN_NAME, DATA_TYPE, 
                           CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE
                    FROM INFORMATION_SCHEMA.COLUMNS
                    WHERE TABLE_NAME = @TableName AND COLUMN_NAME IN ({string.Join(", ", columns.Select((c, i) => $"@col{i}"))})";

            using (var cmd = new SqlCommand(sql, transaction.Connection, transaction))
            {
                cmd.Parameters.AddWithValue("@TableName", tableName);
                for (int i = 0; i < columns.Count; i++)
                {
                    cmd.Parameters.AddWithValue($"@col{i}", columns[i]);
                }

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string name = reader.GetString(0);
                        string dbType = reader.GetString(1);

                        // Build SQL type string
                        switch (dbType.ToLower())
                        {
                            case "nvarchar":
                            case "varchar":
                            case "char":
                            case "nchar":
                            case "varbinary":
                            case "binary":
                                // CHARACTER_MAXIMUM_LENGTH is -1 for max types and is also treated
                                // as -1 when null; e.g. 50 gives nvarchar(50) and -1 gives
                                // nvarchar(max).
                                int maxLength = reader.IsDBNull(2) ? -1 : reader.GetInt32(2);
                                dbType += maxLength == -1 ? "(max)" : $"({maxLength})";
                                break;

                            case "decimal":
                            case "numeric":
                                // NUMERIC_PRECISION is tinyint and NUMERIC_SCALE is int, hence
                                // GetByte and GetInt32; nulls fall back to 18 and 0, and e.g. 10
                                // and 2 give decimal(10,2). Types not listed, such as int or
                                // datetime, pass through unchanged.
                                byte precision = reader.IsDBNull(3) ? (byte)18 : reader.GetByte(3);
                                int scale = reader.IsDBNull(4) ? 0 : reader.GetInt32(4);
                                dbType += $"({precision},{scale})";
                                break;
                        }

                        columnDefinitions.Add(Tuple.Create(name, dbType));
                    }
                }
            }

            // Compares case-insensitively, so a requested column with no matching
            // INFORMATION_SCHEMA row is reported by name.
            var missingColumns = columns.Except(columnDefinitions.Select(d => d.Item1), StringComparer.OrdinalIgnoreCase).ToList();
            if (missingColumns.Count > 0)
            {
                throw new InvalidOperationException(
                    $"Columns not found in table: {string.Join(", ", missingColumns)}"
                );
            }

            return columnDefinitions;
        }

        /// <summary>
        /// Converts a collection of class instances to a DataTable, 
        /// using the [Column(Name = "...")] attribute if present.
        /// If an attribute is not present, the property name is used.
        /// </summary>
        public static DataTable ToDataTable<T>(ICollection<T> items)
        {
            // The table is named after the type; each public instance property becomes a column,
            // with Nullable<T> unwrapped to T because a DataColumn cannot take a Nullable type.
            var dataTable = new DataTable(typeof(T).Name);

            // Get all properties of the type
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            // Create DataTable columns based on these properties
            foreach (var prop in properties)
            {
                // Check if there's a [Column] attribute
                var columnAttr = prop.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.Schema.ColumnAttribute), false)
                                     .FirstOrDefault() as System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;

                // Use attribute name if present; otherwise, property name
                var columnName = columnAttr != null ? columnAttr.Name : prop.Name;

                // For nullable types, use the underlying type
                Type columnType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

                // Add the column to the DataTable
                dataTable.Columns.Add(columnName, columnType);
            }

            // Populate the DataTable
            foreach (var item in items)
            {
                // Gather all property values in the same order
                var values = new object[properties.Length];
                // Values are read in the same property order used to create the columns, so each
                // position lines up with its column.
                for (int i = 0; i < properties.Length; i++)
                {
                    values[i] = properties[i].GetValue(item, null);
                }

                // Add a new row to the DataTable
                dataTable.Rows.Add(values);
            }

            return dataTable;
        }
    }
}

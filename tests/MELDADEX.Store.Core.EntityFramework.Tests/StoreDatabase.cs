using System;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    /// <summary>
    /// One fresh store database, made from the schema that ships with the library, for every test of
    /// the "store database" collection. The library keeps static state (the last connection string,
    /// the schema and default-constraint caches, the ignore list), so these tests share one database
    /// and run one after another; each uses its own codes.
    /// </summary>
    public sealed class StoreDatabase : IDisposable
    {
        private readonly string _folder;

        public StoreDatabase()
        {
            _folder = Path.Combine(Path.GetTempPath(), "store-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            ConnectionString = Create("store.db");
            Proxy = new MELDADEXStoreEntityFramework(ConnectionString);
        }

        public string ConnectionString { get; }

        /// <summary>The proxy a caller would construct; constructing it also makes it the library's current one.</summary>
        public MELDADEXStoreEntityFramework Proxy { get; }

        /// <summary>Makes another database file from the schema and returns its connection string.</summary>
        public string Create(string fileName)
        {
            string connectionString = "Data Source=" + Path.Combine(_folder, fileName);
            string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema", "StoreDatabase.sql"));
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                foreach (var batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (batch.Trim().Length > 0)
                    {
                        new SqlCommand(batch, connection).ExecuteNonQuery();
                    }
                }
            }
            return connectionString;
        }

        /// <summary>Runs SQL straight on the database, outside the library (test set-up only).</summary>
        public object Scalar(string sql, string connectionString = null)
        {
            using (var connection = new SqlConnection(connectionString ?? ConnectionString))
            {
                connection.Open();
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        public void Dispose()
        {
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("store database")]
    public class StoreDatabaseCollection : ICollectionFixture<StoreDatabase>
    {
    }
}

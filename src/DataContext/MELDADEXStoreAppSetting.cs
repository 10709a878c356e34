/*
 * Caches, per table name, the default-constraint definitions read from SQL Server, through a
 * shared instance that holds the connection string. On the first request for a table, it opens a
 * connection, runs the default-constraints query, maps the rows to DefaultConstraintsModel and
 * stores them. Later requests read the cache without querying. ConnectionString must be set before
 * any uncached lookup. Cached entries are never removed or refreshed for the life of the instance.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.DataContext
{
    public class MELDADEXStoreAppSetting
    {
        private static MELDADEXStoreAppSetting _instance;

        private readonly ConcurrentDictionary<string, IList<DefaultConstraintsModel>> _dicDefaultConstraints =
            new ConcurrentDictionary<string, IList<DefaultConstraintsModel>>();

        private static readonly object _lock = new object();

        public MELDADEXStoreAppSetting()
        {

        }

        public string ConnectionString { get; set; }

        public IList<DefaultConstraintsModel> GetDefaultConstrains(string tableName)
        {
            // The unlocked check is a fast path for cached tables, so only cache misses serialise
            // on the lock and open a connection.
            if (!_dicDefaultConstraints.ContainsKey(tableName))
            {
                lock (_lock)
                {
                    using (var sqlConnection = new SqlConnection(ConnectionString))
                    {
                        sqlConnection.Open();

                        // Doubling quotes keeps the name inside the SQL string literal: O'Brien
                        // becomes O''Brien.
                        var strSql = string.Format(
                            MELDADEXStoreSqlCommandText.SQLCOMMANDTEXT_DEFAULT_CONSTRAINTS, tableName.Replace("'", "''"));

                        var cmd = new SqlCommand(strSql, sqlConnection);
                        var reader = cmd.ExecuteReader();

                        // Whatever the mapping returns is cached, even for a table without
                        // defaults, so that table is not queried again.
                        IList<DefaultConstraintsModel> result = reader.MapToList<DefaultConstraintsModel>();

                        // Rechecked inside the lock: another thread may have added the table while
                        // this one waited.
                        if (!_dicDefaultConstraints.ContainsKey(tableName))
                        {
                            _dicDefaultConstraints.TryAdd(tableName, result);
                        }

                        reader.Close();
                    }
                }
            }

            //Get Default Values From List
            return _dicDefaultConstraints.FirstOrDefault(f => f.Key == tableName).Value;
        }
        
        /// <summary>
        /// Creates the shared instance on first access. The public constructor still allows
        /// separate instances, each with its own cache and connection string.
        /// </summary>
        public static MELDADEXStoreAppSetting Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MELDADEXStoreAppSetting();
                }

                return _instance;
            }
        }
    }
}

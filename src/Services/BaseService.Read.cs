using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Linq;
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// The base service
    /// </summary>
    public partial class BaseService
    {
        /// <summary>
        /// The data context
        /// </summary>
        protected readonly MELDADEXStoreDbContext _dataContext;

        /// <summary>
        /// The event created
        /// </summary>
        public EventCreatedHandler Event_Created;

        /// <summary>
        /// The eveent updated
        /// </summary>
        public EventUpdatedHanlder Event_Updated;

        /// <summary>
        /// The eveent deleted
        /// </summary>
        public EventDeletedHandler Event_Deleted;

        /// <summary>
        /// The eveent creating before.
        /// </summary>
        public CancelEventHandler Event_CreateBefore;

        /// <summary>
        /// The eveent updating before.
        /// </summary>
        public CancelEventHandler Event_UpdateBefore;

        /// <summary>
        /// The eveent deleting before.
        /// </summary>
        public CancelEventHandler Event_DeleteBefore;


        /// <summary>
        /// Initializes a new instance of the <see cref="BaseService" /> class.
        /// </summary>
        public BaseService()
        {
            // This overwrites the shared MELDADEXStoreAppSetting instance, so the service
            // constructed last decides the connection string that instance holds.
            MELDADEXStoreAppSetting.Instance.ConnectionString = GALTATIAStoreSettings.ConnectionString;
            _dataContext = new MELDADEXStoreDbContext(GALTATIAStoreSettings.ConnectionString);
        }

        /// <summary>
        /// The contructor initialize a new instance of the <see cref="BaseService" /> class.
        /// </summary>
        public BaseService(string connectionString)
        {
            // This also replaces the shared connection string on MELDADEXStoreAppSetting.Instance
            // for every other user of that instance.
            MELDADEXStoreAppSetting.Instance.ConnectionString = connectionString;
            _dataContext = new MELDADEXStoreDbContext(connectionString);
        }

        /// <summary>
        /// Gets the en by.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <returns>A list of TModel</returns>
        protected virtual IList<TModel> GetAll<TModel>() 
			where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandText = SqlBuilder.SelectCommand<TModel>();
                // With CloseConnection, closing the reader also closes the connection the command
                // opened.
                return command.ExecuteReader(CommandBehavior.CloseConnection).MapToList<TModel>();
            }
        }

        /// <summary>
        /// This reads every row of TModel's table with no filter, loading the whole table into
        /// memory.
        /// </summary>
        protected virtual async Task<IList<TModel>> GetAllAsync<TModel>() 
            where TModel : new()
        {
            using (var command =  _dataContext.CreateCommand())
            {
                command.CommandText = SqlBuilder.SelectCommand<TModel>();
                // The first await obtains the reader and the second awaits the mapping of its
                // rows.
                return await (await command.ExecuteReaderAsync()).MapToListAsync<TModel>();
            }
        }

        /// <summary>
        /// Gets the en by.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="id">The identifier.</param>
        /// <returns>An instance of TModel</returns>
        protected virtual TModel GetById<TModel>(int id)
            where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                var primaryKey = "Id";
                // For primaryKey "Id" this builds the filter "Id = {Id}". The braced token is the
                // placeholder that AddArrayParameters is given by the same name, so the two
                // strings must stay identical.
                command.CommandText = SqlBuilder.SelectCommand<TModel>($"{primaryKey} = {{{primaryKey}}}");
                // A single id is passed through the array helper as a one-element array, so single
                // and multi-id lookups share one placeholder format.
                command.AddArrayParameters(primaryKey, new int[] { id });

                // All matching rows are mapped before the first is taken. With no match this
                // returns default(TModel), which is null for reference types.
                return command.ExecuteReader(CommandBehavior.CloseConnection).MapToList<TModel>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the en by.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="sql">The SQL.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <returns>A list of TModel</returns>
        protected virtual IList<TModel> GetBy<TModel>(
            string sql,
            dynamic parameters = null,
            CommandType commandType = CommandType.Text)
            where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandText = sql;
                // With CommandType.StoredProcedure, sql must hold the procedure name rather than a
                // statement.
                command.CommandType = commandType;

                // Without parameters the SQL runs exactly as passed.
                if (parameters != null)
                {
                    // Because parameters is dynamic, this call is bound at run time. A mismatch in
                    // the argument's type surfaces as a RuntimeBinderException when the query
                    // runs, not at compile time.
                    command.Parameters.AddRange(SqlBuilder.GetSqlParameters(parameters));
                }

                // Closing this reader also closes the connection.
                var reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                return reader.MapToList<TModel>();
            }
        }

        /// <summary>
        /// Gets the en by.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="id">The identifier.</param>
        /// <returns>An instance of TModel</returns>
        protected virtual async Task<TModel> GetByIdAsync<TModel>(int id)
            where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                var primaryKey = "Id";
                // This builds the same "Id = {Id}" filter as the synchronous GetById.
                command.CommandText = SqlBuilder.SelectCommand<TModel>($"{primaryKey} = {{{primaryKey}}}");
                command.AddArrayParameters(primaryKey, new int[] { id });

                return await (await command.ExecuteReaderAsync()).MapToSingleAsync<TModel>();
            }
        }

        /// <summary>
        /// Gets the en by.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="ids">The ids.</param>
        /// <returns>A list of TModel</returns>
        protected virtual IList<TModel> GetById<TModel>(int[] ids)
            where TModel : new()
        {
            // TModel's table must have a column named "Id".
            return GetByInternal<TModel, int>(ids, "Id");
        }

        /// <summary>
        /// Gets the en by.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="paramName">Name of the parameter.</param>
        /// <returns>A list of TModel</returns>
        protected virtual IList<TModel> GetBy<TModel, T>(IEnumerable<T> values, string paramName)
            where TModel : new()
        {
            return GetByInternal<TModel, T>(values, paramName);
        }

        /// <summary>
        /// Gets the en by.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="ids">The ids.</param>
        /// <returns>A list of TModel</returns>
        protected virtual async Task<IList<TModel>> GetByIdAsync<TModel>(int[] ids)
            where TModel : new()
        {
            // This uses the same hard-coded "Id" column as the synchronous overload.
            return await GetByInternalAsync<TModel, int>(ids, "Id");
        }

        /// <summary>
        /// Gets the en by.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="paramName">Name of the parameter.</param>
        /// <returns>A list of TModel</returns>
        protected virtual async Task<IList<TModel>> GetByAsync<TModel, T>(IEnumerable<T> values, string paramName)
            where TModel : new()
        {
            return await GetByInternalAsync<TModel, T>(values, paramName);
        }

        /// <summary>
        /// Gets the en by.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="sql">The SQL.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <returns>
        /// A list of TModel
        /// </returns>
        protected virtual async Task<IList<TModel>> GetByAsync<TModel>(
            string sql,
            dynamic parameters = null,
            CommandType commandType = CommandType.Text)
            where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandText = sql;
                command.CommandType = commandType;

                if (parameters != null)
                {
                    command.Parameters.AddRange(SqlBuilder.GetSqlParameters(parameters));
                }

                return await (await command.ExecuteReaderAsync()).MapToListAsync<TModel>();
            }
        }

        /// <summary>
        /// Determines whether the specified model exist.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="sql">The SQL.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <returns>
        ///   <c>true</c> if the specified model exist; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool Exist<TModel>(
            string sql,
            dynamic parameters = null,
            CommandType commandType = CommandType.Text)
            where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandType = commandType;
                command.CommandText = sql;

                if (parameters != null)
                {
                    command.Parameters.AddRange(SqlBuilder.GetSqlParameters(parameters));
                }

                // ExecuteScalar returns null only when the query yields no rows. A row whose first
                // column is NULL comes back as DBNull.Value and still counts as a match. A query
                // that always returns a row, such as SELECT COUNT(*), always reports true, so the
                // SQL must return no rows when nothing matches.
                return command.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Determines whether the specified model exist.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="paramName">Name of the parameter.</param>
        /// <returns>
        ///   <c>true</c> if the specified model exist; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool Exist<TModel, T>(IEnumerable<T> values, string paramName)
            where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The SQL from ExistBy names its placeholder after paramName, and
                // AddArrayParameters must receive the same name to fill it.
                command.CommandText = SqlBuilder.ExistBy<TModel>(paramName);
                command.AddArrayParameters(paramName, values);

                // The same rule applies here: a match is any returned row, even one whose first
                // column is NULL.
                return command.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Determines whether the specified model exist.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="paramName">Name of the parameter.</param>
        /// <returns>
        ///   <c>true</c> if the specified model exist; otherwise, <c>false</c>.
        /// </returns>
        protected virtual async Task<bool> ExistAsync<TModel, T>(IEnumerable<T> values, string paramName)
            where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = SqlBuilder.ExistBy<TModel>(paramName);
                command.AddArrayParameters(paramName, values);

                // A match is any returned row, even one whose first column is NULL.
                return await command.ExecuteScalarAsync() != null;
            }
        }

        /// <summary>
        /// Determines whether the specified model exist.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="sql">The SQL.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <returns>
        ///   <c>true</c> if the specified model exist; otherwise, <c>false</c>.
        /// </returns>
        protected virtual async Task<bool> ExistAsync<TModel>(
            string sql,
            dynamic parameters = null,
            CommandType commandType = CommandType.Text)
            where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandType = commandType;
                command.CommandText = sql;

                if (parameters != null)
                {
                    command.Parameters.AddRange(SqlBuilder.GetSqlParameters(parameters));
                }

                // As in Exist, the SQL must return no rows when nothing matches, or this reports
                // true.
                return await command.ExecuteScalarAsync() != null;
            }
        }

        /// <summary>
        /// Adds the specified model.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="model">The model.</param>
        /// <returns>The identity value</returns>
        protected virtual object Add<TModel>(TModel model)
            where TModel : new()
        {
            // A null or empty model runs no insert and returns a boxed int 0, so callers see 0
            // rather than an identity.
            if (model.IsNullOrEmpty()) { return 0; }

            using (var command = _dataContext.CreateCommand())
            {
                var cmd = SqlBuilder.Insert(model);

                command.CommandType = CommandType.Text;
                command.CommandText = cmd.Sql;

                if (cmd.Parameters != null)
                {
                    // The parameters are copied into an array because AddRange takes an array.
                    command.Parameters.AddRange(cmd.Parameters.ToArray());
                }

                // The result is the first column of the first row produced by the insert SQL. It
                // is null if that SQL returns no rows.
                return command.ExecuteScalar();
            }
        }

    }
}

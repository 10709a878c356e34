using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public partial class BaseService
    {
        #region Sql Builder

        /// <summary>
        /// Run a query and map each row to the result type.
        /// </summary>
        ///
        /// <typeparam name="T1">    The type of the 1.</typeparam>
        /// <typeparam name="T2">    The type of the 2.</typeparam>
        /// <typeparam name="TReturn">The type of the return.</typeparam>
        /// <param name="query">     The query.</param>
        /// <param name="map">       The map.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="splitOn">   The split on.</param>
        ///
        /// <returns>The mapped results.</returns>
        public IList<TReturn> Query<T1, T2, TReturn>(string query, Func<T1, T2, TReturn> map, dynamic parameters = null, string splitOn = "Id")
        {
            // The two unused type slots after T2 are padded with DontMap, so map takes just two
            // arguments.
            return MultiMap<T1, T2, DataReaderExtension.DontMap, DataReaderExtension.DontMap, DataReaderExtension.DontMap, DataReaderExtension.DontMap, TReturn>(query, map, parameters, splitOn);
        }

        /// <summary>
        /// Run a query and map each row to the result type.
        /// </summary>
        /// <typeparam name="T1">      The type of the 1.</typeparam>
        /// <typeparam name="T2">      The type of the 2.</typeparam>
        /// <typeparam name="T3">      The type of the 3.</typeparam>
        /// <typeparam name="TReturn"> The type of the return.</typeparam>
        /// <param name="query">       The query.</param>
        /// <param name="map">         The map.</param>
        /// <param name="parameters">  The parameters.</param>
        /// <param name="splitOn">     The split on.</param>
        /// <returns>The mapped results.</returns>
        public IList<TReturn> Query<T1, T2, T3, TReturn>(string query, Func<T1, T2, T3, TReturn> map, dynamic parameters = null, string splitOn = "Id")
        {
            // Because parameters is dynamic, this call is bound at run time. Its result is
            // converted to IList<TReturn> without ToList, so the object returned must itself
            // implement that interface.
            return MultiMap<T1, T2, T3, DataReaderExtension.DontMap, DataReaderExtension.DontMap, DataReaderExtension.DontMap, TReturn>(query, map, parameters, splitOn);
        }

        /// <summary>
        /// Run a query and map each row to the result type.
        /// </summary>
        /// <typeparam name="T1">The type of the 1.</typeparam>
        /// <typeparam name="T2">The type of the 2.</typeparam>
        /// <typeparam name="T3">The type of the 3.</typeparam>
        /// <typeparam name="T4">The type of the 4.</typeparam>
        /// <typeparam name="TReturn">The type of the return.</typeparam>
        /// <param name="query">The query.</param>
        /// <param name="map">The map.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="splitOn">The split on.</param>
        /// <returns>The mapped results.</returns>
        public IList<TReturn> Query<T1, T2, T3, T4, TReturn>(string query, Func<T1, T2, T3, T4, TReturn> map, dynamic parameters = null, string splitOn = "Id")
        {
            return MultiMap<T1, T2, T3, T4, DataReaderExtension.DontMap, DataReaderExtension.DontMap, TReturn>(query, map, parameters, splitOn);
        }

        /// <summary>
        /// Run a query and map each row to the result type.
        /// </summary>
        /// <typeparam name="T1">The type of the 1.</typeparam>
        /// <typeparam name="T2">The type of the 2.</typeparam>
        /// <typeparam name="T3">The type of the 3.</typeparam>
        /// <typeparam name="T4">The type of the 4.</typeparam>
        /// <typeparam name="T5">The type of the 5.</typeparam>
        /// <typeparam name="TReturn">The type of the return.</typeparam>
        /// <param name="query">The query.</param>
        /// <param name="map">The map.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="splitOn">The split on.</param>
        /// <returns>The mapped results.</returns>
        public IList<TReturn> Query<T1, T2, T3, T4, T5, TReturn>(string query, Func<T1, T2, T3, T4, T5, TReturn> map, dynamic parameters = null, string splitOn = "Id")
        {
            return MultiMap<T1, T2, T3, T4, T5, DataReaderExtension.DontMap, TReturn>(query, map, parameters, splitOn);
        }

        /// <summary>
        /// Run a query and map each row to the result type.
        /// </summary>
        /// <typeparam name="T1">The type of the 1.</typeparam>
        /// <typeparam name="T2">The type of the 2.</typeparam>
        /// <typeparam name="T3">The type of the 3.</typeparam>
        /// <typeparam name="T4">The type of the 4.</typeparam>
        /// <typeparam name="T5">The type of the 5.</typeparam>
        /// <typeparam name="T6">The type of the 6.</typeparam>
        /// <typeparam name="TReturn">The type of the return.</typeparam>
        /// <param name="query">The query.</param>
        /// <param name="map">The map.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="splitOn">The split on.</param>
        /// <returns>The mapped results.</returns>
        public IList<TReturn> Query<T1, T2, T3, T4, T5, T6, TReturn>(string query, Func<T1, T2, T3, T4, T5, T6, TReturn> map, dynamic parameters = null, string splitOn = "Id")
        {
            // All six slots are real types here, so no DontMap padding is passed.
            return MultiMap<T1, T2, T3, T4, T5, T6, TReturn>(query, map, parameters, splitOn);
        }

        /// <summary>
        /// Run a query asynchronously using Task.
        /// </summary>
        /// <typeparam name="T1">      The type of the 1.</typeparam>
        /// <typeparam name="T2">      The type of the 2.</typeparam>
        /// <typeparam name="TReturn"> The type of the return.</typeparam>
        /// <param name="query">       The query.</param>
        /// <param name="map">         The map.</param>
        /// <param name="parameters">  The parameters.</param>
        /// <param name="splitOn">     The split on.</param>
        /// <returns>An enumerator that allows foreach to be used to process query async in this
        /// collection.</returns>
        public async Task<IList<TReturn>> QueryAsync<T1, T2, TReturn>(string query, Func<T1, T2, TReturn> map, object parameters = null, string splitOn = "Id")
        {
            // Here parameters is typed object, so the call binds at compile time. ToList copies
            // the awaited sequence into the list the signature promises.
            return (await MultiMapAsync<T1, T2, DataReaderExtension.DontMap, TReturn>(query, map, parameters, splitOn)).ToList();
        }

        /// <summary>
        /// Run a query asynchronously using Task.
        /// </summary>
        /// <typeparam name="T1">      The type of the 1.</typeparam>
        /// <typeparam name="T2">      The type of the 2.</typeparam>
        /// <typeparam name="T3">      The type of the 3.</typeparam>
        /// <typeparam name="TReturn"> The type of the return.</typeparam>
        /// <param name="query">       The query.</param>
        /// <param name="map">         The map.</param>
        /// <param name="parameters">  The parameters.</param>
        /// <param name="splitOn">     The split on.</param>
        /// <returns>An enumerator that allows foreach to be used to process query async in this
        /// collection.</returns>
        public async Task<IList<TReturn>> QueryAsync<T1, T2, T3, TReturn>(string query, Func<T1, T2, T3, TReturn> map, object parameters = null, string splitOn = "Id")
        {
            // ToList runs only after the await, so the mapped rows are copied once MultiMapAsync
            // has completed.
            return (await MultiMapAsync<T1, T2, T3, TReturn>(query, map, parameters, splitOn)).ToList();
        }

        /// <summary>
        /// All Query overloads funnel into this six-slot method. Slots a caller does not use are
        /// filled with DontMap, and the map delegate is typed only as Delegate, so its parameter
        /// count must match the number of real types. Being virtual, it can be replaced for every
        /// arity at once.
        /// </summary>
        public virtual IEnumerable<TReturn> MultiMap<T1, T2, T3, T4, T5, T6, TReturn>(
            string query,
            Delegate map,
            dynamic parameters = null,
            string splitOn = "Id")
        {
            using (var cmd = _dataContext.CreateCommand())
            {
                cmd.CommandText = query;
                // The query is sent as raw SQL text, not as a stored procedure name.
                cmd.CommandType = CommandType.Text;

                // When parameters is null, no parameters are added, so the SQL text must then
                // contain no placeholders.
                if (parameters != null)
                {
                    // GetSqlParameters receives the dynamic value, so its overload is chosen by
                    // the argument's runtime type.
                    cmd.Parameters.AddRange(SqlBuilder.GetSqlParameters(parameters));
                }

                // CloseConnection ties the connection to the reader, so closing the reader also
                // closes the connection. The command itself is disposed as soon as this method
                // returns.
                return DataReaderExtension.MultiMap<T1, T2, T3, T4, T5, T6, TReturn>(cmd.ExecuteReader(CommandBehavior.CloseConnection), map, splitOn);
            }
        }

        #endregion
    }
}

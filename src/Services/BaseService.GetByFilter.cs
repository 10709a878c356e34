/*
 * Offers three filtered-query overloads on the shared service. The single-model one builds its
 * select command from a filter fragment and runs it through GetByAsync. The two- and three-type
 * ones pass a caller-written query and row-mapping delegate straight to MultiMapAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading.Tasks;

using Microsoft.CSharp.RuntimeBinder;
using MELDADEX.Store.Core.EntityFramework.Common;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public partial class BaseService
    {
        #region "Private Methods"

        public async Task<IList<TReturn>> GetByFilterAsync<T1, T2, TReturn>(string query, Func<T1, T2, TReturn> map, dynamic parameters, string splitOn = "Id")
        {
            // The DontMap type argument fills the third type slot, so the three-type MultiMapAsync
            // can serve a two-type map.
            return await MultiMapAsync<T1, T2, Extensions.DataReaderExtension.DontMap, TReturn>(query, map, parameters, splitOn);
        }

        public async Task<IList<TModel>> GetByFilterAsync<TModel>(string filterCommand, dynamic prarameterValues)
            where TModel : new()
        {
            // The caller supplies only the filter, and SqlBuilder turns it into the full select
            // command for TModel.
            string sqlCommand = SqlBuilder.SelectCommand<TModel>(filterCommand);
            
            return await GetByAsync<TModel>(sqlCommand, prarameterValues);
        }

        public async Task<IList<TReturn>> GetByFilterAsync<T1, T2, T3, TReturn>(string query, Func<T1, T2, T3, TReturn> map, dynamic parameters, string splitOn = "Id")
        {
           return await MultiMapAsync<T1, T2, T3, TReturn>(query, map, parameters, splitOn);
        }

        #endregion
    }
}

/*
 * Declares three delegate types for notifications that a model was updated, created or deleted,
 * each passing the model as object with EventArgs, and adds an async helper to BaseService that
 * runs a SQL command with parameter values by forwarding to GetByAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// 共通部品となるメソッド類を集約したクラス
    /// </summary>
    public partial class BaseService
    {
        #region Event

        // Model更新イベント
        public delegate void EventUpdatedHanlder(object model, EventArgs e);

        // Model作成イベント
        public delegate void EventCreatedHandler(object model, EventArgs e);

        // Model削除イベント
        public delegate void EventDeletedHandler(object model, EventArgs e);

        #endregion

        #region Method

        /// <summary>
        /// 与えられたコマンドとパラメータ値を使用してデータベースに対して非同期操作を実行し、
        /// DBのレコードをモデルのリストとして返す
        /// </summary>
        /// <typeparam name="TModel">モデルクラスのジェネリックス</typeparam>
        /// <param name="sqlCommand">sqlコマンド</param>
        /// <param name="prarameterValues">パラメータ値</param>
        /// <returns>モデルのリスト</returns>
        public async Task<IList<TModel>> GetListAsync<TModel>(string sqlCommand, dynamic prarameterValues)
            where TModel : new()
        {
            // Because prarameterValues is dynamic, this call is bound at runtime; the awaited
            // result is converted to IList<TModel> only then, so a mismatched return type fails at
            // runtime instead of compile time.
            return await GetByAsync<TModel>(sqlCommand, prarameterValues);
        }

        #endregion
    }
}

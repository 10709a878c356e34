/*
 * Manages store-user password history rows in the MELDADEX_StoreUserPasswordHistory table. It
 * supports lookups by row ID or by cashier auto ID, creation, deletion, and a check of whether a
 * candidate password matches any of a cashier's most recent stored passwords. Create and Delete
 * raise a cancellable before-event, do their write inside a unit of work followed by SaveChanges,
 * then raise an after-event. Stored passwords are decrypted with CryptographerCentral before
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.ComponentModel;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Central.Models.Cryptographer;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class StoreUserPasswordHistoryService : BaseService
    {
        private const string SQL_SELECT_SINGLE_BY_AUTO_ID = "SELECT TOP(@Top) * FROM [MELDADEX_StoreUserPasswordHistory] WHERE [CashierAutoID]=@CashierAutoID ORDER BY LastUpdated DESC";

        public StoreUserPasswordHistoryService() { }
        /// <summary>
        /// 初始化实例
        /// </summary>
        /// <param name="connectionString"></param>
        public StoreUserPasswordHistoryService(string connectionString) : base(connectionString) { }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IList<StoreUserPasswordHistoryModel> GetByID(int id)
        {
            // Filters on the ID column and returns the matching rows as a list.
            var sql = SqlBuilder.SelectCommand<StoreUserPasswordHistoryModel>("ID = @ID");
            return GetBy<StoreUserPasswordHistoryModel>(sql, new { ID = id });
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="autoID"></param>
        /// <returns></returns>
        public IList<StoreUserPasswordHistoryModel> GetByAutoID(int autoID)
        {
            // Filters on CashierAutoID with no row cap in the condition, unlike the password check
            // below, which limits rows to @Top.
            var sql = SqlBuilder.SelectCommand<StoreUserPasswordHistoryModel>("CashierAutoID = @CashierAutoID");
            return GetBy<StoreUserPasswordHistoryModel>(sql, new { CashierAutoID = autoID });
        }

        public int Create(StoreUserPasswordHistoryModel model)
        {
            if (Event_CreateBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel) return 0;
            }
            // Validation rejects a null or empty model, or one whose model state is invalid, and
            // the method then returns 0.
            if (!IsValid(model)) { return 0; }
            
            object result;

            var unitOfWork = _dataContext.CreateUnitOfWork();
            result = Add(model);
            unitOfWork.SaveChanges();
            
            if (Event_Created != null) Event_Created(model, null);
            return result.ToInt();
        }

        public int Delete(int id, bool bForce = false)
        {
            var model = GetById<StoreUserPasswordHistoryModel>(id);
            // A missing id returns 0 without raising any event.
            if (model == null) return 0;
            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(model, e);
                if (e.Cancel) return 0;
            }
            int result;

            var unitOfWork = _dataContext.CreateUnitOfWork();
            result = Remove(model);
            unitOfWork.SaveChanges();
            
            if (Event_Deleted != null) Event_Deleted(model, null);
            return result;
        }

        public bool CheckPasswordHistoryByCashierAutoIDAndPassword(int autoID, string password, int keepPasswordHistory)
        {
            var sql = SQL_SELECT_SINGLE_BY_AUTO_ID;
            var parameters = new[]
            {
                new SqlParameter("@Top", keepPasswordHistory),
                new SqlParameter("@CashierAutoID", autoID)
            };
            var models = QueryBy<StoreUserPasswordHistoryModel>(sql, System.Data.CommandType.Text, parameters);
            // A null result from the query is treated as no history, so the method returns false.
            if (models != null) 
            {
                foreach (var model in models)
                {
                    try
                    {
                        // A row whose stored value cannot be decrypted is skipped. For example,
                        // with keepPasswordHistory 5 and one unreadable row, the other four are
                        // still compared.
                        var oldPassword = CryptographerCentral.Decrypt(model.Password);
                        // Ordinal, case-sensitive equality; the first match returns true and stops
                        // the scan.
                        if (oldPassword == password) return true;
                    }
                    catch (Exception) { }
                }
            }
            return false;
        }

        private bool IsValid(StoreUserPasswordHistoryModel model)
        {
            if (model.IsNullOrEmpty()) { return false; }

            if (!ModelState(model).IsValidIfNoThrowException) { return false; }

            return true;
        }
    }
}

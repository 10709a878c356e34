/*
 * Stores and reads password history rows in the PasswordHistory table. It uses the inherited data
 * helpers for inserts and deletes, and a raw SQL query to test whether a candidate password
 * matches one of the most recent stored entries. Writes follow the before-event, validation,
 * unit-of-work, SaveChanges, after-event order, and return 0 when cancelled, invalid or not found.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.ComponentModel;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Extensions;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class PasswordHistoryService : BaseService
    {
        private string SQL_SELECT_SINGLE_BY_ID = "SELECT TOP(@Top) * FROM [PasswordHistory] WHERE [ID]=@ID ORDER BY LastUpdated DESC";

        public PasswordHistoryService() { }
        /// <summary>
        /// 初始化实例
        /// </summary>
        /// <param name="connectionString"></param>
        public PasswordHistoryService(string connectionString) : base(connectionString) { }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IList<PasswordHistoryModel> Get(int id)
        {
            var sql = SqlBuilder.SelectCommand<PasswordHistoryModel>("ID = @ID");
            // The id is bound as a parameter through an anonymous object, and the matching rows
            // come back as a list.
            return GetBy<PasswordHistoryModel>(sql, new { ID = id });
        }

        public int Create(PasswordHistoryModel model)
        {
            // Setting Cancel in a before-create handler returns 0 with nothing written.
            if (Event_CreateBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel) return 0;
            }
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
            var model = GetById<PasswordHistoryModel>(id);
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

        public bool CheckPasswordHistoryByCashierIDAndPassword(int cashierID, string password, int keepPasswordHistory)
        {
            // cashierID is bound to @ID, the filter on the [ID] column, and keepPasswordHistory to
            // @Top. With keepPasswordHistory of 3, at most the three newest rows by LastUpdated
            // are compared; with 0, no rows come back and the method returns false.
            var sql = this.SQL_SELECT_SINGLE_BY_ID;
            var parameters = new[]
            {
                new SqlParameter("@Top", keepPasswordHistory),
                new SqlParameter("@ID", cashierID)
            };
            var models = QueryBy<PasswordHistoryModel>(sql, System.Data.CommandType.Text, parameters);
            foreach (var model in models)
            {
                // A stored value that fails to decrypt is skipped and the loop moves on, so one
                // such row does not stop the check.
                try
                {
                    var oldPassword = Cryptographer.Decrypt(model.Password);
                    // The comparison is ordinal, case-sensitive string equality, and the first
                    // match returns true without decrypting the remaining rows.
                    if (oldPassword == password) return true;
                }
                catch (Exception) { }
            }
            return false;
        }

        private bool IsValid(PasswordHistoryModel model)
        {
            if (model.IsNullOrEmpty()) { return false; }

            if (!ModelState(model).IsValidIfNoThrowException) { return false; }

            return true;
        }
    }
}

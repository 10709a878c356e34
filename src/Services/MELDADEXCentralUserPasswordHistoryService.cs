using System;
using System.Collections.Generic;
using System.Linq;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Stores a user's earlier passwords and checks a new password against the most recent ones.
    /// </summary>
    public class MELDADEXCentralUserPasswordHistoryService : BaseService
    {
        #region Fields

        /// <summary>
        /// This sets up the SQL query to retrieve the 'x' latest entries from the database
        /// </summary>
        private string SQL_SELECT_SINGLE_BY_ID = "SELECT TOP({0}) * FROM [MELDADEX_CentralUserPasswordHistory] WHERE [HQUserID]={1} ORDER BY LastUpdated DESC";

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MELDADEXCentralUserPasswordHistoryService"/> class.
        /// </summary>
        public MELDADEXCentralUserPasswordHistoryService()
            : base()
        {
        }

        /// <summary>
        /// The object constructor with the connection string parameter.
        /// </summary>
        /// <param name="connectionString">The connection string to the database.</param>
        public MELDADEXCentralUserPasswordHistoryService(string connectionString)
            : base(connectionString)
        {
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Retrieves an existing MELDADEXCentralUserPasswordHistoryModel instance based on the MELDADEXCentralUserPasswordHistoryModel ID.
        /// </summary>
        /// <param name="id">The MELDADEXCentralUserPasswordHistoryModel ID to filter the results on.</param>
        /// <returns>Retrieves a list of MELDADEXCentralUserPasswordHistoryModels.</returns>
        public IList<MELDADEXCentralUserPasswordHistoryModel> GetByID(int id)
        {
            // The result is a list, which is empty when no row has this ID.
            string query = SqlBuilder.SelectCommand<MELDADEXCentralUserPasswordHistoryModel>("ID = @ID");
            return this.GetBy<MELDADEXCentralUserPasswordHistoryModel>(query, new { ID = id }, System.Data.CommandType.Text);
        }

        /// <summary>
        /// Retrieves existing MELDADEXCentralUserPasswordHistoryModel instances based on the hqUserID.
        /// </summary>
        /// <param name="hqUserID">The hqUserID to filter the results on.</param>
        /// <returns>Retrieves a list of MELDADEXCentralUserPasswordHistoryModels.</returns>
        public IList<MELDADEXCentralUserPasswordHistoryModel> GetByHQUserID(int hqUserID)
        {
            string query = SqlBuilder.SelectCommand<MELDADEXCentralUserPasswordHistoryModel>("HQUserID = @HQUserID");
            return this.GetBy<MELDADEXCentralUserPasswordHistoryModel>(query, new { HQUserID = hqUserID }, System.Data.CommandType.Text);
        }

        /// <summary>
        /// Adds a new MELDADEXCentralUserPasswordHistoryModel instance in the database.
        /// </summary>
        /// <param name="model">The MELDADEXCentralUserPasswordHistoryModel form model.</param>
        /// <returns>Retrieves an integer value.</returns>
        public int Create(MELDADEXCentralUserPasswordHistoryModel model)
        {
            object result;

            // Fire before save event
            if (Event_CreateBefore != null)
            {
                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                this.Event_CreateBefore(model, args);
                if (args.Cancel)
                    return 0;
            }

            // A cancelled or invalid create returns 0 before any unit of work is opened.
            if (!IsValid(model))
                return 0;
                        
            IUnitOfWork work = this._dataContext.CreateUnitOfWork();
            result = this.Add(model);
            work.SaveChanges();

            // Fire after save event
            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Removes an MELDADEXCentralUserPasswordHistoryModel instance from the database
        /// </summary>
        /// <param name="id">The ID of the MELDADEXCentralUserPasswordHistoryModel.</param>
        /// <param name="bForce">Whether or not to force deletion when constraints are in place.</param>
        /// <returns>Retrieves back a value from the Remove function.</returns>
        public int Delete(int id, bool bForce = false)
        {
            // A missing row returns 0 without raising DeleteBefore or Deleted.
            MELDADEXCentralUserPasswordHistoryModel model = this.GetById<MELDADEXCentralUserPasswordHistoryModel>(id);
            

            if (model == null)
                return 0;

            // Fire before delete event
            if (Event_DeleteBefore != null)
            {
                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                this.Event_DeleteBefore(model, args);
                if (args.Cancel)
                    return 0;
            }
            
            IUnitOfWork work = this._dataContext.CreateUnitOfWork();
            int result = base.Remove(model);
            work.SaveChanges();

            // Fire afterdelete event
            this.Event_Deleted?.Invoke(model, null);
            
            return result;
        }

        /// <summary>
        /// Tells whether the given password matches any of the previously entered passwords for the given user.
        /// </summary>
        /// <param name="hqUserID">The user ID to filter the items on.</param>
        /// <param name="password">The password to check.</param>
        /// <param name="keepPasswordHistory">The number of password history results to include.</param>       
        /// <returns>Retrieves a boolean value to indicate whether the password matches a previous one for this user.</returns>
        public bool CheckPasswordHistoryByCashierIDAndPassword(int hqUserID, string password, int keepPasswordHistory)
        {
            // {0} is the number of newest entries to check and {1} the user ID. Example:
            // keepPasswordHistory 5 and user 12 give "SELECT TOP(5) ... WHERE [HQUserID]=12 ORDER
            // BY LastUpdated DESC". A value of 0 selects no rows, so the check returns false.
            string sqlSelect = string.Format(this.SQL_SELECT_SINGLE_BY_ID, keepPasswordHistory, hqUserID);
            IList<MELDADEXCentralUserPasswordHistoryModel> passwordHistory = this.QueryBy<MELDADEXCentralUserPasswordHistoryModel>(sqlSelect, System.Data.CommandType.Text);
           
            if (passwordHistory != null)
            {
                foreach (MELDADEXCentralUserPasswordHistoryModel pass in passwordHistory)
                {
                    // An entry whose stored value cannot be decrypted is skipped and never counts
                    // as a match.
                    try
                    {
                        // The stored value is decrypted and compared to the given password with
                        // ordinal, case-sensitive string equality.
                        if (MELDADEX.Central.Models.Cryptographer.CryptographerCentral.Decrypt(pass.Password) == password)
                            return true; // If the entered password matches any of the previous passwords, deny it.
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // This is also the result when the user has no history.
            return false; 
        }

        #endregion Methods

        #region Private Methods

        /// <summary>
        /// Validates the model to be saved in the database.
        /// </summary>
        /// <param name="model">A MELDADEXCentralUserPasswordHistoryModel instance.</param>
        /// <returns>True if the model is valid, otherwise false.</returns>
        private bool IsValid(MELDADEXCentralUserPasswordHistoryModel model)
        {
            // Only the model itself is checked here; there are no related objects to validate.
            if (model.IsNullOrEmpty())
                return false;

            if (!base.ModelState(model).IsValidIfNoThrowException)
                return false;

            return true;
        }

        #endregion Private Methods
    }
}

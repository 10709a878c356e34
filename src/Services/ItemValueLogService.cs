/*
 * Manages item-value log records with the same BaseService pipeline: a before-event that may
 * cancel, validation, a unique-constraint check, then add, modify or remove inside a unit of work
 * that is saved before the after-event fires. Reads return the record by key alone. Each
 * synchronous method has an async twin with the same order of steps. A return of 0 stands for a
 * cancelled, invalid or missing record.
 */
using System;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.DataContext;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Services for table '<see cref="ItemValueLogModel"/>'.
    /// </summary>
    public class ItemValueLogService : BaseService
    {
        #region Constructors

        public ItemValueLogService() : base()
        {
        }

        public ItemValueLogService(string connectionString) : base(connectionString)
        {
        }

        #endregion

        #region Select Methods

        /// <summary>
        /// Loads the log record by key and returns it as the lookup yields it.
        /// </summary>
        public ItemValueLogModel Get(int id, params RelatedReasonCode[] includedObjects)
        {
            var model = GetById<ItemValueLogModel>(id);
            return model;
        }

        /// <summary>
        /// Async counterpart of Get, awaiting the key lookup.
        /// </summary>
        public async Task<ItemValueLogModel> GetAsync(int id, params RelatedReasonCode[] includedObjects)
        {
            var model = await GetByIdAsync<ItemValueLogModel>(id);
            return model;
        }

        #endregion

        #region Add Methods

        /// <summary>
        /// Same order as the other Create methods, with a unique-constraint check between
        /// validation and the insert. Create passes true as that check's second argument and Update
        /// passes false. The result is Add's value converted with ToInt, or 0 when cancelled or
        /// invalid.
        /// </summary>
        public int Create(ItemValueLogModel model)
        {
            if (null != Event_CreateBefore)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel) return 0;
            }
            if (!IsValid(model)) return 0;

            if (Check.NotNull(model))
            {
                // The unique-constraint check runs before the unit of work is opened and before
                // Add is called.
                CheckUniqueConstraint(model, true);
            }

            var uow = _dataContext.CreateUnitOfWork();
            var id = Add(model);
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);
            return id.ToInt();
        }

        /// <summary>
        /// Async counterpart of Create, awaiting both the constraint check and the add, then saving
        /// the unit of work synchronously.
        /// </summary>
        public async Task<int> CreateAsync(ItemValueLogModel model)
        {
            if (null != Event_CreateBefore)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel) return 0;
            }
            if (!IsValid(model)) return 0;

            if (Check.NotNull(model))
            {
                await CheckUniqueConstraintAsync(model, true);
            }

            var uow = _dataContext.CreateUnitOfWork();
            var id = await AddAsync(model);
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);
            return id.ToInt();
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Returns Modify's result, or 0 when the before-update handler cancels or validation
        /// fails. The constraint check here gets false as its second argument.
        /// </summary>
        public int Update(ItemValueLogModel model)
        {
            if (null != Event_UpdateBefore)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, args);
                if (args.Cancel) return 0;
            }
            if (!IsValid(model)) return 0;

            if (Check.NotNull(model))
            {
                CheckUniqueConstraint(model, false);
            }

            var uow = _dataContext.CreateUnitOfWork();
            var result = Modify(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }

        /// <summary>
        /// Async counterpart of Update, awaiting the constraint check and ModifyAsync in turn.
        /// </summary>
        public async Task<int> UpdateAsync(ItemValueLogModel model)
        {
            if (null != Event_UpdateBefore)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, args);
                if (args.Cancel) return 0;
            }
            if (!IsValid(model)) return 0;

            if (Check.NotNull(model))
            {
                await CheckUniqueConstraintAsync(model, false);
            }

            var uow = _dataContext.CreateUnitOfWork();
            var result = await ModifyAsync(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }

        #endregion

        #region Remove Methods

        /// <summary>
        /// Has no bForce parameter and no foreign-key check. The record is fetched, offered to the
        /// before-delete handler, removed and saved. An unknown id returns 0 with no events raised.
        /// </summary>
        public int Delete(int id)
        {
            var model = GetById<ItemValueLogModel>(id);
            var result = 0;
            if (null != model)
            {
                if (null != Event_DeleteBefore)
                {
                    var args = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    if (args.Cancel) return 0;
                }

                var uow = _dataContext.CreateUnitOfWork();
                result = Remove(model);
                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
            }
            return result;
        }

        /// <summary>
        /// Async counterpart of Delete, awaiting the lookup and RemoveAsync.
        /// </summary>
        public async Task<int> DeleteAsync(int id)
        {
            var model = await GetByIdAsync<ItemValueLogModel>(id);
            var result = 0;
            if (null != model)
            {
                if (null != Event_DeleteBefore)
                {
                    var args = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    if (args.Cancel) return 0;
                }

                var uow = _dataContext.CreateUnitOfWork();
                result = await RemoveAsync(model);
                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
            }
            return result;
        }

        #endregion

        #region Validate Methods

        /// <summary>
        /// Validates only the log model itself, through IsNullOrEmpty and then ModelState, with no
        /// related collection to check.
        /// </summary>
        private bool IsValid(ItemValueLogModel model)
        {
            if (model.IsNullOrEmpty<ItemValueLogModel>()) return false;
            if (!ModelState<ItemValueLogModel>(model).IsValidIfNoThrowException) return false;
            return true;
        }

        #endregion
    }
}

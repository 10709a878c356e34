/*
 * Reads, creates, updates and deletes item-message records through the inherited BaseService
 * helpers. Reads can also attach the ItemModel rows whose MessageID points at each message. Every
 * write method runs the same sequence: raise the matching before-event so a handler can cancel,
 * validate, open a unit of work from _dataContext, add, modify or remove, save the unit of work,
 * then raise the after-event. Each synchronous method has an async twin that follows it step for
 * step. A return of 0 covers a cancelled, invalid or missing record as well as whatever the
 * underlying helper itself reports.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.DataContext;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Services for table '<see cref="ItemMessageModel"/>'.
    /// </summary>
    public class ItemMessageService : BaseService
    {
        #region Constructors

        public ItemMessageService() : base()
        {
        }

        public ItemMessageService(string connectionString) : base(connectionString)
        {
        }

        #endregion

        #region Select Methods

        /// <summary>
        /// Loads one message by key and, only when it exists, fills each requested relation in the
        /// order given. Passing RelatedItemMessage.Item twice queries and assigns Items twice. When
        /// no record has that id, related data is never queried.
        /// </summary>
        public ItemMessageModel Get(int id, params RelatedItemMessage[] includedObjects)
        {
            var model = GetById<ItemMessageModel>(id);
            if (null != model)
            {
                foreach (var includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        // Items are found by querying ItemModel on its MessageID column with a
                        // one-element key array that holds this message's id.
                        case RelatedItemMessage.Item:
                            {
                                //join from other side
                                model.Items = GetBy<ItemModel, int>(new int[] { model.Id }, "MessageID");
                            }
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Same flow as Get, awaiting the key lookup and then the related-item query one after the
        /// other.
        /// </summary>
        public async Task<ItemMessageModel> GetAsync(int id, params RelatedItemMessage[] includedObjects)
        {
            var model = await GetByIdAsync<ItemMessageModel>(id);
            if (null != model)
            {
                foreach (var includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        case RelatedItemMessage.Item:
                            {
                                //join from other side
                                model.Items = await GetByAsync<ItemModel, int>(new int[] { model.Id }, "MessageID");
                            }
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// criteriaSearch is bound unchanged to a LIKE parameter, so callers supply any % or _
        /// wildcards themselves. For example, "Low%" matches titles starting with Low, while "Low"
        /// with no wildcard matches only that exact title.
        /// </summary>
        public IList<ItemMessageModel> GetMulti(string criteriaSearch, params RelatedItemMessage[] includedObjects)
        {
            var strSql = SqlBuilder.SelectCommand<ItemMessageModel>("Title LIKE @Title");
            var models = GetBy<ItemMessageModel>(strSql, new
            {
                Title = criteriaSearch
            }, CommandType.Text);

            if (null != models)
            {
                foreach (var includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        case RelatedItemMessage.Item:
                            {
                                // Related items for all matched messages are loaded in one query
                                // keyed by every message id, then split in memory. With messages 3
                                // and 7 and items whose MessageId values are 3, 3 and 7, message 3
                                // gets two items and message 7 gets one. A message with no items
                                // gets an empty list.
                                var relatedObjects = GetBy<ItemModel, int>(models.Select(f => f.Id).ToArray(), "MessageID");
                                foreach (var model in models)
                                {
                                    model.Items = relatedObjects.Where(f => f.MessageId == model.Id).ToList();
                                }
                            }
                            break;
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Async twin of GetMulti with the same wildcard rule and the same single batched item
        /// query.
        /// </summary>
        public async Task<IList<ItemMessageModel>> GetMultiAsync(string criteriaSearch, params RelatedItemMessage[] includedObjects)
        {
            var strSql = SqlBuilder.SelectCommand<ItemMessageModel>("Title LIKE @Title");
            var models = await GetByAsync<ItemMessageModel>(strSql, new
            {
                Title = criteriaSearch
            }, CommandType.Text);

            if (null != models)
            {
                foreach (var includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        case RelatedItemMessage.Item:
                            {
                                var relatedObjects = await GetByAsync<ItemModel, int>(models.Select(f => f.Id).ToArray(), "MessageID");
                                foreach (var model in models)
                                {
                                    model.Items = relatedObjects.Where(f => f.MessageId == model.Id).ToList();
                                }
                            }
                            break;
                    }
                }
            }

            return models;
        }

        #endregion

        #region Add Methods

        /// <summary>
        /// The before-handler sees the model before validation, so it can still adjust or cancel
        /// it. Only a model that passes IsValid is added. The result is the value from Add
        /// converted with ToInt, or 0 when a handler cancelled or validation failed.
        /// </summary>
        public int Create(ItemMessageModel model)
        {
            if (null != Event_CreateBefore)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel) return 0;
            }
            if (!IsValid(model)) return 0;

            // The unit of work is opened before Add and saved after it, so the insert is committed
            // by SaveChanges. The after-event fires only once that save returns.
            var uow = _dataContext.CreateUnitOfWork();
            var id = Add(model);
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);
            return id.ToInt();
        }

        /// <summary>
        /// Async counterpart of Create: the add is awaited, while SaveChanges on the unit of work
        /// is called synchronously.
        /// </summary>
        public async Task<int> CreateAsync(ItemMessageModel model)
        {
            if (null != Event_CreateBefore)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel) return 0;
            }
            if (!IsValid(model)) return 0;

            var uow = _dataContext.CreateUnitOfWork();
            var id = await AddAsync(model);
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);
            return id.ToInt();
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Mirrors Create with the update events and Modify. It returns Modify's result unchanged,
        /// or 0 when a handler cancels or validation fails.
        /// </summary>
        public int Update(ItemMessageModel model)
        {
            if (null != Event_UpdateBefore)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, args);
                if (args.Cancel) return 0;
            }
            if (!IsValid(model)) return 0;

            var uow = _dataContext.CreateUnitOfWork();
            var result = Modify(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }

        /// <summary>
        /// Async counterpart of Update, awaiting ModifyAsync between opening and saving the unit of
        /// work.
        /// </summary>
        public async Task<int> UpdateAsync(ItemMessageModel model)
        {
            if (null != Event_UpdateBefore)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, args);
                if (args.Cancel) return 0;
            }
            if (!IsValid(model)) return 0;

            var uow = _dataContext.CreateUnitOfWork();
            var result = await ModifyAsync(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }

        #endregion

        #region Remove Methods

        /// <summary>
        /// Looks the record up first so the before- and after-delete handlers receive the full
        /// model. An unknown id returns 0 without raising any event.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var model = GetById<ItemMessageModel>(id);
            var result = 0;
            if (null != model)
            {
                if (null != Event_DeleteBefore)
                {
                    var args = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    if (args.Cancel) return 0;
                }

                // Unless bForce is set, the item table is checked for rows whose MessageId equals
                // this id before anything is removed. Passing bForce as true skips that check
                // entirely.
                if (!bForce)
                {
                    CheckForeignKeyConstraint<ItemModel>(nameof(ItemModel.MessageId), model.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();
                result = Remove(model);
                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
            }
            return result;
        }

        /// <summary>
        /// Async counterpart of Delete by id, awaiting the lookup, the foreign-key check and the
        /// removal in turn.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var model = await GetByIdAsync<ItemMessageModel>(id);
            var result = 0;
            if (null != model)
            {
                if (null != Event_DeleteBefore)
                {
                    var args = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    if (args.Cancel) return 0;
                }

                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<ItemModel>(nameof(ItemModel.MessageId), model.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();
                result = await RemoveAsync(model);
                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
            }
            return result;
        }

        /// <summary>
        /// Removes every message whose title equals messageTitle exactly, using = rather than LIKE,
        /// in a single RemoveRange. Handlers receive the whole list of matched models as the sender
        /// rather than a single model.
        /// </summary>
        public int Delete(string messageTitle, bool bForce = false)
        {
            var strSql = SqlBuilder.SelectCommand<ItemMessageModel>("Title = @Title");
            var models = GetBy<ItemMessageModel>(strSql, new
            {
                Title = messageTitle
            }, CommandType.Text);

            // No matching title means no events, no constraint check and a result of 0.
            if (!models.Any()) return 0;

            var result = 0;
            if (null != Event_DeleteBefore)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                Event_DeleteBefore(models, args);
                if (args.Cancel) return 0;
            }

            if (!bForce)
            {
                // The foreign-key check receives every matched id at once instead of one call per
                // message.
                CheckForeignKeyConstraint<ItemModel, int>(nameof(ItemModel.MessageId), models.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();
            result = RemoveRange(models);
            uow.SaveChanges();
            Event_Deleted?.Invoke(models, null);
            return result;
        }

        /// <summary>
        /// Async counterpart of Delete by title. It proceeds whenever the query result is not null,
        /// raising the delete events and removing the matched models in one RemoveRangeAsync call.
        /// </summary>
        public async Task<int> DeleteAsync(string messageTitle, bool bForce = false)
        {
            var strSql = SqlBuilder.SelectCommand<ItemMessageModel>("Title = @Title");
            var models = await GetByAsync<ItemMessageModel>(strSql, new
            {
                Title = messageTitle
            }, CommandType.Text);

            if (null != models)
            {
                if (null != Event_DeleteBefore)
                {
                    var args = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(models, args);
                    if (args.Cancel) return 0;
                }

                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<ItemModel, int>(nameof(ItemModel.MessageId), models.Select(f => f.Id).ToList());
                }

                var uow = _dataContext.CreateUnitOfWork();
                var result = await RemoveRangeAsync(models);
                uow.SaveChanges();
                Event_Deleted?.Invoke(models, null);
                return result;
            }
            return 0;
        }

        #endregion

        #region Validate Methods

        /// <summary>
        /// Rejects a model that IsNullOrEmpty reports as null or empty, then asks ModelState about
        /// the message and about its Items collection. The first failing check returns false, so
        /// every item attached to a message must also be valid for the message to be saved.
        /// </summary>
        private bool IsValid(ItemMessageModel model)
        {
            if (model.IsNullOrEmpty<ItemMessageModel>()) return false;
            if (!ModelState<ItemMessageModel>(model).IsValidIfNoThrowException) return false;
            if (!ModelState<ItemModel>(model.Items).IsValidIfNoThrowException) return false;
            return true;
        }

        #endregion
    }
}

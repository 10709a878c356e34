/*
 * Reads message records, optionally filling in their items, and writes them through a fixed
 * sequence of cancelable events, validation and unit-of-work commits. The readers fetch messages
 * by id or by a title LIKE pattern, then fill Items for each RelatedMessage.Items request by
 * querying items whose MessageID matches. The multi-row readers fetch every matching item in one
 * query and share them out in memory. Each writer raises the before event and stops with 0 if it
 * is cancelled, validates on create and update, then opens a unit of work from the shared
 * _dataContext, does the add, modify or remove, and saves before raising the after event. Deletes
 * check item foreign keys unless bForce is set, and every sync method has an async twin that
 * follows the same steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ComponentModel;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;

using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// The MessageModel service
    /// </summary>
    public class MessageService : BaseService
    {
        #region Constructors

        /// <summary>
        /// The constructor
        /// </summary>
        public MessageService()
            : base()
        {
        }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="connectionString">The DB connection string</param>
        public MessageService(string connectionString)
            : base(connectionString)
        {
        }

        #endregion

        #region Methods
        #region Reader

        /// <summary>
        /// Gets the MessageModel identified by the given id
        /// </summary>
        /// <param name="id">The MessageModel id</param>
        /// <param name="includedObjects">The included objects</param>
        /// <returns>The MessageModel</returns>
        public MessageModel Get(int id, params RelatedMessage[] includedObjects)
        {
            // The message is fetched first, so an unknown id returns null and no item query is
            // made.
            MessageModel model = this.GetById<MessageModel>(id);

            if (model != null)
            {
                // Loaded related objects
                foreach (RelatedMessage includedObject in includedObjects)
                {
                    // Only RelatedMessage.Items is acted on, and any other value passed in
                    // includedObjects is skipped. If Items is passed twice, the list is loaded
                    // twice.
                    if (includedObject == RelatedMessage.Items)
                    {
                        // The single message id is wrapped in an array, so the same id-list lookup
                        // used by GetMulti matches items by their MessageID column.
                        model.Items = this.GetBy<ItemModel, int>(new int[] { model.Id }, "MessageID");
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Gets the MessageModel identified by the given id
        /// </summary>
        /// <param name="id">The MessageModel id</param>
        /// <param name="includedObjects">The included objects</param>
        /// <returns>The MessageModel</returns>
        public async Task<MessageModel> GetAsync(int id, params RelatedMessage[] includedObjects)
        {
            // Awaited twin of Get: a null result skips all related loading and is returned as is.
            MessageModel model = await this.GetByIdAsync<MessageModel>(id);

            if (model != null)
            {
                // Loaded related objects
                foreach (RelatedMessage includedObject in includedObjects)
                {
                    if (includedObject == RelatedMessage.Items)
                    {
                        // Replaces whatever Items the loaded model held with the items queried for
                        // this message id.
                        model.Items = await this.GetByAsync<ItemModel, int>(new int[] { model.Id }, "MessageID");
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Gets multiple MessageModel
        /// </summary>
        /// <param name="criteriaSearch">The search criteria</param>
        /// <param name="includedObjects">The included objects</param>
        /// <returns>Lit of MessageModel</returns>
        public IList<MessageModel> GetMulti(string criteriaSearch, params RelatedMessage[] includedObjects)
        {
            // The search text is bound to @Title as given, so the caller supplies any wildcards.
            // For example, "Order%" matches titles that start with Order, while text without
            // wildcards matches only that exact title.
            const string WHERE_SQL = "Title LIKE @Title";

            // The WHERE fragment is handed to SqlBuilder to produce the full select statement for
            // MessageModel.
            string sqlCommand = SqlBuilder.SelectCommand<MessageModel>(WHERE_SQL);

            // The anonymous object's Title property supplies the value for the @Title parameter,
            // and CommandType.Text runs the statement as plain SQL.
            var models = this.GetBy<MessageModel>(sqlCommand, new
            {
                Title = criteriaSearch
            }, CommandType.Text);

            // Related loading is skipped when the query returns null.
            if (models != null)
            {
                // Loaded related objects
                foreach (RelatedMessage includedObject in includedObjects)
                {
                    if (includedObject == RelatedMessage.Items)
                    {
                        // A single item query covers all matched messages instead of one query per
                        // message. For example, messages 3 and 7 lead to one fetch of the items
                        // for ids [3, 7].
                        var itemModels = this.GetBy<ItemModel, int>(models.Select(f => f.Id).ToArray(), "MessageID");

                        foreach (MessageModel model in models)
                        {
                            // Each message gets the items whose MessageId equals its Id. A message
                            // with no items gets an empty list rather than null, because ToList on
                            // an empty filter yields an empty list.
                            model.Items = itemModels.Where(f => f.MessageId == model.Id).ToList();
                        }
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Gets multiple MessageModel
        /// </summary>
        /// <param name="criteriaSearch">The search criteria</param>
        /// <param name="includedObjects">The included objects</param>
        /// <returns>Lit of MessageModel</returns>
        public async Task<IList<MessageModel>> GetMultiAsync(string criteriaSearch, params RelatedMessage[] includedObjects)
        {
            const string WHERE_SQL = "Title LIKE @Title";

            string sqlCommand = SqlBuilder.SelectCommand<MessageModel>(WHERE_SQL);

            // Awaited twin of the GetMulti query, with the same LIKE semantics for criteriaSearch.
            var models = await this.GetByAsync<MessageModel>(sqlCommand, new
            {
                Title = criteriaSearch
            }, CommandType.Text);

            if (models != null)
            {
                // Loaded related objects
                foreach (RelatedMessage includedObject in includedObjects)
                {
                    if (includedObject == RelatedMessage.Items)
                    {
                        // As in GetMulti, one awaited query loads the items for every matched
                        // message id, and they are then split per message below.
                        var itemModels = await this.GetByAsync<ItemModel, int>(models.Select(f => f.Id).ToArray(), "MessageID");

                        foreach (MessageModel model in models)
                        {
                            model.Items = itemModels.Where(f => f.MessageId == model.Id).ToList();
                        }
                    }
                }
            }

            return models;
        }

        #endregion

        #region Writer

        /// <summary>
        /// Create the given MessageModel
        /// </summary>
        /// <param name="model">The MessageModel</param>
        /// <returns>The created MessageModel id</returns>
        public int Create(MessageModel model)
        {
            // The before event gets the model as its sender, and any handler may set Cancel to
            // veto the create.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
                {
                    // 0 is returned both for a vetoed create and for a failed validation, so
                    // callers cannot tell the two apart from the result.
                    return 0;
                }
            }

            // Validation runs after the before event, so any changes a handler makes to the model
            // are what gets validated.
            if (!this.IsValid(model))
            {
                return 0;
            }

            // The unit of work is created before Add, and its SaveChanges commits the pending
            // insert.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            // Add returns the new key as an object, which is converted to int only when it is
            // returned.
            object id = this.Add(model);
            uow.SaveChanges();

            // The after event fires only once SaveChanges has returned, and it passes null as its
            // event args.
            if (Event_Created != null)
            {
                Event_Created(model, null);
            }

            return id.ToInt();
        }

        /// <summary>
        /// Create asynchronously the given MessageModel
        /// </summary>
        /// <param name="model">The MessageModel</param>
        /// <returns>The created MessageModel id</returns>
        public async Task<int> CreateAsync(MessageModel model)
        {
            // Same order as Create: cancelable event, validation, unit of work, awaited add, save,
            // then the after event.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            if (!this.IsValid(model))
            {
                return 0;
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            object id = await this.AddAsync(model);
            uow.SaveChanges();

            if (Event_Created != null)
            {
                Event_Created(model, null);
            }

            return id.ToInt();
        }

        /// <summary>
        /// Update the given MessageModel
        /// </summary>
        /// <param name="model">The MessageModel</param>
        /// <returns>The number of updated rows</returns>
        public int Update(MessageModel model)
        {
            // Handlers of the update event may cancel it, in which case 0 rows are reported.
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            // The same validation as create applies, covering both the message and its Items.
            if (!this.IsValid(model))
            {
                return 0;
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            // Modify reports how many rows it changed, and that count is returned unchanged after
            // the save.
            int nbRows = this.Modify(model);
            uow.SaveChanges();

            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }

            return nbRows;
        }

        /// <summary>
        /// Update asynchronously the given MessageModel
        /// </summary>
        /// <param name="model">The MessageModel</param>
        /// <returns>The number of updated rows</returns>
        public async Task<int> UpdateAsync(MessageModel model)
        {
            // Awaited twin of Update, keeping the same event, validation and save order.
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            if (!this.IsValid(model))
            {
                return 0;
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            int nbRows = await this.ModifyAsync(model);
            uow.SaveChanges();

            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }

            return nbRows;
        }

        /// <summary>
        /// Deletes the MessageModel identified by the given id
        /// </summary>
        /// <param name="id">The MessageModel id</param>
        /// <param name="bForce">Use the force :)</param>
        /// <returns>The number of deleted rows</returns>
        public int Delete(int id, bool bForce = false)
        {
            // The message is loaded before any events fire, so an unknown id returns 0 and raises
            // no delete events.
            MessageModel model = this.GetById<MessageModel>(id);

            int nbRows = 0;

            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel)
                    {
                       return 0;
                    }
                }

                // Check foreign constraints
                if (!bForce)
                {
                    // Unless bForce is set, items that still reference this message through
                    // MessageId are checked before the removal goes ahead.
                    this.CheckForeignKeyConstraint<ItemModel>("MessageId", model.Id);
                }

                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                // The removal is counted here, but it is committed only by the SaveChanges call
                // that follows.
                nbRows = this.Remove(model);
                uow.SaveChanges();

                if (Event_Deleted != null)
                {
                    Event_Deleted(model, null);
                }
            }

            return nbRows;
        }

        /// <summary>
        /// Deletes asynchronously the MessageModel identified by the given id
        /// </summary>
        /// <param name="id">The MessageModel id</param>
        /// <param name="bForce">Use the force :)</param>
        /// <returns>A task</returns>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            // Awaited twin of the id-based Delete, with the same lookup, event, constraint check
            // and save order.
            MessageModel model = await this.GetByIdAsync<MessageModel>(id);

            int nbRows = 0;

            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel)
                    {
                        return 0;
                    }
                }

                // Check foreign constraints
                if (!bForce)
                {
                    await this.CheckForeignKeyConstraintAsync<ItemModel>("MessageId", model.Id);
                }

                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                nbRows = await this.RemoveAsync(model);
                uow.SaveChanges();

                if (Event_Deleted != null)
                {
                    Event_Deleted(model, null);
                }
            }

            return nbRows;
        }

        /// <summary>
        /// Deletes the MessageModel identified by the given title
        /// </summary>
        /// <param name="messageTitle">The MessageModel title</param>
        /// <param name="bForce">Use the force :)</param>
        /// <returns>The number of deleted rows</returns>
        public int Delete(string messageTitle, bool bForce = false)
        {
            // This is an exact title match, unlike the LIKE pattern GetMulti uses, so every
            // message with precisely this title is selected.
            const string WHERE_SQL = "Title = @Title";

            string sqlCommand = SqlBuilder.SelectCommand<MessageModel>(WHERE_SQL);

            var models = this.GetBy<MessageModel>(sqlCommand, new { Title = messageTitle }, CommandType.Text);

            // When no message has the title, 0 is returned and no events are raised.
            if (!models.Any())
            {
                return 0;
            }

            int nbRows = 0;

            if (Event_DeleteBefore != null)
            {
                var eventCancel = new CancelEventArgs();
                // The sender here is the whole list of messages, not a single model, so a handler
                // shared with the id-based Delete receives a different sender type.
                Event_DeleteBefore(models, eventCancel);
                if (eventCancel.Cancel)
                {
                   return 0;
                }
            }

            // Check foreign constraints
            if (!bForce)
            {
                // The foreign-key check covers the ids of all matched messages in one call.
                this.CheckForeignKeyConstraint<ItemModel, int>("MessageId", models.Select(f => f.Id).ToList());
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            // Every message with the title is removed in one batch. For example, two messages
            // titled "Hello" are both deleted by a single SaveChanges.
            nbRows = this.RemoveRange(models);
            uow.SaveChanges();

            if (Event_Deleted != null)
            {
                // The after event also receives the list of removed models as its sender.
                Event_Deleted(models, null);
            }

            return nbRows;
        }

        /// <summary>
        /// Deletes asynchronously the MessageModel identified by the given title
        /// </summary>
        /// <param name="messageTitle">The MessageModel title</param>
        /// <param name="bForce">Use the force :)</param>
        /// <returns>A task</returns>
        public async Task<int> DeleteAsync(string messageTitle, bool bForce = false)
        {
            const string WHERE_SQL = "Title = @Title";

            string sqlCommand = SqlBuilder.SelectCommand<MessageModel>(WHERE_SQL);

            var models = await this.GetByAsync<MessageModel>(sqlCommand, new { Title = messageTitle }, CommandType.Text);

            // This async variant tests only for a null result before raising events and removing.
            if (models == null)
            {
                return 0;
            }

            if (Event_DeleteBefore != null)
            {
                var eventCancel = new CancelEventArgs();
                Event_DeleteBefore(models, eventCancel);
                if (eventCancel.Cancel)
                {
                    return 0;
                }
            }

            // Check foreign constraints
            if (!bForce)
            {
                // Unless bForce is set, items referencing any of the matched ids are checked
                // together before the batch removal.
                await this.CheckForeignKeyConstraintAsync<ItemModel, int>("MessageId", models.Select(f => f.Id).ToList());
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            // RemoveRangeAsync reports the number of removed rows, which becomes the task result
            // after the save.
            int nbRows = await this.RemoveRangeAsync(models);
            uow.SaveChanges();

            if (Event_Deleted != null)
            {
                Event_Deleted(models, null);
            }

            return nbRows;
        }

        #endregion

        #region Privates

        /// <summary>
        /// Indicates if the model is valid
        /// </summary>
        /// <param name="model">The model</param>
        /// <returns>True if the model is valid</returns>
        private bool IsValid(MessageModel model)
        {
            // A model that is null or empty fails at once, before any model-state check runs.
            if (model.IsNullOrEmpty()) return false;

            // Both the message and its Items collection must pass their model-state check, and the
            // first failure makes the whole model invalid.
            if (!this.ModelState(model).IsValidIfNoThrowException) return false;
            if (!this.ModelState(model.Items).IsValidIfNoThrowException) return false;

            return true;
        }

        #endregion
        #endregion
    }
}

/*
 * Loads, creates, updates and deletes alias records, and can attach the linked item record to each
 * alias. Reads fetch the aliases first and then, only when RelatedAlias.Item is requested, fetch
 * items by ItemId and assign them. Writes follow one sequence: raise the "before" event (a handler
 * may set Cancel), validate, check unique constraints, open a unit of work from _dataContext,
 * write the item before the alias, save, then raise the "after" event with null arguments. Each
 * operation has a synchronous and an asynchronous form that take the same steps.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using static MELDADEX.Store.Core.EntityFramework.Models.ItemModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// GetById, Add, Modify, Remove, the event fields and _dataContext used below come from
    /// BaseService.
    /// </summary>
    public class AliasService : BaseService
    {
        #region Constructors

        public AliasService() : base() { }

        public AliasService(string connectionString) : base(connectionString) { }

        #endregion Constructors

        #region Public Functions

        /// <summary>
        /// Returns null when no alias has the id, and includedObjects is then ignored. Passing
        /// RelatedAlias.Item more than once just reloads the same item.
        /// </summary>
        public AliasModel Get(int id, params RelatedAlias[] includedObjects)
        {
            var model = GetById<AliasModel>(id);
            if (model != null)
            {
                foreach (var item in includedObjects)
                {
                    if(item == RelatedAlias.Item)
                    {
                        // The item is looked up by the alias's own ItemId, so the attached object
                        // follows the stored link.
                        model.Item = GetById<ItemModel>(model.ItemId);
                    }
                }
            }
            
            //  Returns model
            return model;
        }

        /// <summary>
        /// Asynchronous twin of Get. The item fetch has to wait for the alias, because ItemId is
        /// only known once the alias has loaded.
        /// </summary>
        public async Task<AliasModel> GetAsync(int id, params RelatedAlias[] includedObjects)
        {
            var model = await GetByIdAsync<AliasModel>(id);
            if (model != null)
            {
                foreach (var item in includedObjects)
                {
                    if(item == RelatedAlias.Item)
                    {
                        model.Item = await GetByIdAsync<ItemModel>(model.ItemId);
                    }
                }
            }

            //  Returns model
            return model;
        }

        /// <summary>
        /// criteriaSearch goes straight into a SQL LIKE parameter, so the caller supplies any
        /// wildcards. For example "red%" matches aliases that start with "red", while "red" with no
        /// wildcard matches only that text. Items are loaded in one batch, not once per alias.
        /// </summary>
        public IList<AliasModel> GetMulti(string criteriaSearch, params RelatedAlias[] includedObjects)
        {
            var sql = SqlBuilder.SelectCommand<AliasModel>("Alias LIKE @Alias");
            var models = GetBy<AliasModel>(sql, new { Alias = criteriaSearch }, CommandType.Text);
            // A null or empty result skips item loading and is returned as is.
            if(models != null && models.Count > 0)
            {
                foreach (var item in includedObjects)
                {
                    if(item == RelatedAlias.Item)
                    {
                        // GroupBy keeps each ItemId once. Aliases with ItemIds 5, 5 and 7 lead to
                        // a single fetch for ids 5 and 7.
                        var items = GetById<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());
                        foreach (var model in models)
                        {
                            // Each alias gets the item whose Id equals its ItemId, or null when
                            // the batch holds no such item.
                            model.Item = items.FirstOrDefault(f => f.Id == model.ItemId);
                        }
                    }
                }
            }
            //  Returns models
            return models;
        }

        /// <summary>
        /// Asynchronous twin of GetMulti, with the same LIKE search and the same single batched
        /// item fetch.
        /// </summary>
        public async Task<IList<AliasModel>> GetMultiAsync(string criteriaSearch, params RelatedAlias[] includedObjects)
        {
            var sql = SqlBuilder.SelectCommand<AliasModel>("Alias LIKE @Alias");
            var models = await GetByAsync<AliasModel>(sql, new { Alias = criteriaSearch }, CommandType.Text);
            if (models != null && models.Count > 0)
            {
                foreach (var item in includedObjects)
                {
                    if (item == RelatedAlias.Item)
                    {
                        var items = await GetByIdAsync<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());
                        foreach (var model in models)
                        {
                            model.Item = items.FirstOrDefault(f => f.Id == model.ItemId);
                        }
                    }
                }
            }

            //  Returns models
            return models;
        }

        /// <summary>
        /// Returns the new alias id. It returns 0 both when a handler cancels and when validation
        /// fails, so the result alone does not tell the two cases apart.
        /// </summary>
        public int Create(AliasModel model)
        {
            //  Executes Event
            if (Event_CreateBefore != null)
            {
                var cancelEventArgs = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, cancelEventArgs);
                // Cancelling stops before validation, so nothing is written and Event_Created is
                // not raised.
                if (cancelEventArgs.Cancel)
                {
                    return 0;
                }
            }

            //  Gets if model is valid
            if (!IsValid(model))
            {
                // Invalid models are turned away before a unit of work is opened, so no rows are
                // added.
                return 0;
            }

            //  Validates unique constraints
            if (Check.NotNull(model))
                CheckUniqueConstraint(model, true);
            // When an item is supplied it is checked too. Create passes true for these checks and
            // Update passes false.
            if (Check.NotNull(model.Item))
                CheckUniqueConstraint(model.Item, true);

            //  Get new uow
            var uow = _dataContext.CreateUnitOfWork();

            //  Executes add for sub models.
            if(model.Item != null)
            {
                // The item is added first so that its new id can be stored in model.ItemId before
                // the alias row is added. The alias row then carries the link to the new item.
                model.ItemId = Add(model.Item).ToInt();
            }

            // The value from Add is converted with ToInt to give the method's return value.
            var newId = Add(model);

            //  Attempts to save changes
            uow.SaveChanges();

            //  Executes Event
            if (Event_Created != null)
            {
                // Raised only after SaveChanges, with the saved model as sender and no event
                // arguments.
                Event_Created(model, null);
            }

            //  Returns result of add
            return newId.ToInt();
        }

        /// <summary>
        /// Asynchronous twin of Create. The item add is awaited before the alias add so that the
        /// alias receives the new ItemId.
        /// </summary>
        public async Task<int> CreateAsync(AliasModel model)
        {
            //  Executes Event
            if (Event_CreateBefore != null)
            {
                var cancelEventArgs = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, cancelEventArgs);
                if (cancelEventArgs.Cancel)
                {
                    return 0;
                }
            }

            //  Gets if model is valid
            if (!IsValid(model))
            {
                return 0;
            }

            //  Validates unique constraints
            if (Check.NotNull(model))
                await CheckUniqueConstraintAsync(model, true);
            if (Check.NotNull(model.Item))
                await CheckUniqueConstraintAsync(model.Item, true);

            //  Get new uow
            var uow = _dataContext.CreateUnitOfWork();

            //  Executes add for sub models.
            if (model.Item != null)
            {
                model.ItemId = (await AddAsync(model.Item)).ToInt();
            }

            var newId = await AddAsync(model);

            //  Attempts to save changes
            uow.SaveChanges();
            //  Executes Event
            if (Event_Created != null)
            {
                Event_Created(model, null);
            }

            //  Returns result of add
            return newId.ToInt();
        }

        /// <summary>
        /// Returns the rows affected by modifying the alias alone, so a modified Item does not add
        /// to the count. Cancel and failed validation both return 0.
        /// </summary>
        public int Update(AliasModel model)
        {
            //  Executes Event
            if (Event_UpdateBefore != null)
            {
                var cancelEventArgs = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, cancelEventArgs);
                if (cancelEventArgs.Cancel)
                {
                    return 0;
                }
            }

            //  Gets if model is valid
            if (!IsValid(model))
            {
                return 0;
            }

            //  Validates unique constraints
            if (Check.NotNull(model))
                CheckUniqueConstraint(model, false);
            if (Check.NotNull(model.Item))
                CheckUniqueConstraint(model.Item, false);

            //  Get new uow
            var uow = _dataContext.CreateUnitOfWork();

            //  Executes modify for sub models.
            if (model.Item != null)
            {
                // The item is modified before the alias, in the same order as Create. model.ItemId
                // is not reassigned here, so the alias keeps the ItemId it already carries.
                Modify(model.Item);
            }
            var rowsAffected = Modify(model);

            //  Attempts to save changes
            uow.SaveChanges();

            //  Executes Event
            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }

            //  Returns success
            return rowsAffected;
        }

        /// <summary>
        /// Asynchronous twin of Update, with the same order of steps and the same return value.
        /// </summary>
        public async Task<int> UpdateAsync(AliasModel model)
        {
            //  Executes Event
            if (Event_UpdateBefore != null)
            {
                var cancelEventArgs = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, cancelEventArgs);
                if (cancelEventArgs.Cancel)
                {
                    return 0;
                }
            }

            //  Gets if model is valid
            if (!IsValid(model))
            {
                return 0;
            }

            //  Validates unique constraints
            if (Check.NotNull(model))
                await CheckUniqueConstraintAsync(model, false);
            if (Check.NotNull(model.Item))
                await CheckUniqueConstraintAsync(model.Item, false);

            //  Get new uow
            var uow = _dataContext.CreateUnitOfWork();

            //  Executes modify for sub models.
            if (model.Item != null)
            {
                await ModifyAsync(model.Item);
            }
            var rowsAffected = await ModifyAsync(model);

            //  Attempts to save changes
            uow.SaveChanges();

            //  Executes Event
            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }

            //  Returns success
            return rowsAffected;
        }

        /// <summary>
        /// Loads the alias first so the events receive the full record. An unknown id returns 0
        /// without raising any event.
        /// </summary>
        public int Delete(int id)
        {
            var model = GetById<AliasModel>(id);
            var rowsAffected = 0;

            if (model != null)
            {
                //  Executes Event
                if (Event_DeleteBefore != null)
                {
                    var cancelEventArgs = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(model, cancelEventArgs);
                    if (cancelEventArgs.Cancel)
                    {
                        return 0;
                    }
                }

                //  Get new uow
                var uow = _dataContext.CreateUnitOfWork();

                // Only the alias row is removed. Its Item is neither loaded nor removed here.
                rowsAffected = Remove(model);

                //  Attempts to save changes
                uow.SaveChanges();

                //  Executes Event
                if (Event_Deleted != null)
                {
                    Event_Deleted(model, null);
                }
            }

            //  Returns success
            return rowsAffected;
        }

        /// <summary>
        /// Asynchronous twin of Delete(int), with the same lookup, events and return value.
        /// </summary>
        public async Task<int> DeleteAsync(int id)
        {
            var model = await GetByIdAsync<AliasModel>(id);
            var rowsAffected = 0;

            if (model != null)
            {
                //  Executes Event
                if (Event_DeleteBefore != null)
                {
                    var cancelEventArgs = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(model, cancelEventArgs);
                    if (cancelEventArgs.Cancel)
                    {
                        return 0;
                    }
                }

                //  Get new uow
                var uow = _dataContext.CreateUnitOfWork();

                rowsAffected = await RemoveAsync(model);

                //  Attempts to save changes
                uow.SaveChanges();

                //  Executes Event
                if (Event_Deleted != null)
                {
                    Event_Deleted(model, null);
                }
            }

            //  Returns success
            return rowsAffected;
        }

        /// <summary>
        /// Removes every alias whose text equals aliasName. The comparison is =, not LIKE, so
        /// wildcard characters are compared as plain text. Event handlers receive the whole list of
        /// matches as sender instead of a single AliasModel.
        /// </summary>
        public int Delete(string aliasName)
        {
            var sql = SqlBuilder.SelectCommand<AliasModel>("Alias = @__p1");
            var models = GetBy<AliasModel>(sql, new { __p1 = aliasName }, CommandType.Text);
            // Only a null result returns early. An empty list still raises both events and calls
            // RemoveRange.
            if (models == null)
            {
                return 0;
            }

            int rowsAffected = 0;

            //  Executes Event
            if (Event_DeleteBefore != null)
            {
                var cancelEventArgs = new System.ComponentModel.CancelEventArgs();
                Event_DeleteBefore(models, cancelEventArgs);
                if (cancelEventArgs.Cancel)
                {
                    return 0;
                }
            }

            //  Get new uow
            var uow = _dataContext.CreateUnitOfWork();

            rowsAffected = RemoveRange(models);

            //  Attempts to save changes
            uow.SaveChanges();

            //  Executes Event
            if (Event_Deleted != null)
            {
                Event_Deleted(models, null);
            }

            //  Returns success
            return rowsAffected;
        }

        /// <summary>
        /// Asynchronous twin of Delete(string). The events again receive the list of matched
        /// aliases.
        /// </summary>
        public async Task<int> DeleteAsync(string aliasName)
        {
            var sql = SqlBuilder.SelectCommand<AliasModel>("Alias = @__p1");
            var models = await GetByAsync<AliasModel>(sql, new { __p1 = aliasName }, CommandType.Text);
            if (models == null)
            {
                return 0;
            }

            //  Executes Event
            if (Event_DeleteBefore != null)
            {
                var cancelEventArgs = new System.ComponentModel.CancelEventArgs();
                Event_DeleteBefore(models, cancelEventArgs);
                if (cancelEventArgs.Cancel)
                {
                    return 0;
                }
            }

            //  Get new uow
            var uow = _dataContext.CreateUnitOfWork();

            var rowsAffected = await RemoveRangeAsync(models);

            //  Attempts to save changes
            uow.SaveChanges();

            //  Executes Event
            if (Event_Deleted != null)
            {
                Event_Deleted(models, null);
            }

            //  Returns success
            return rowsAffected;
        }

        #endregion Public Functions

        #region Private Functions

        /// <summary>
        /// Returns false as soon as the alias fails the ModelState check, or its Item fails it when
        /// one is attached. An alias without an Item is judged on its own fields only.
        /// </summary>
        private bool IsValid(AliasModel model)
        {
            //  Gets if model is valid
            if (!ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }

            if(model.Item != null)
            {
                if (!ModelState(model.Item).IsValidIfNoThrowException)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Private Functions
    }
}

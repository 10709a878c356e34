/*
 * Loads, searches, creates, updates and deletes composite item component records through the
 * shared base service. It can also fill in three related objects: the item, the composite item and
 * the kits that point at the component. Every public operation has a synchronous and an async twin
 * that follow the same steps. Writes first raise the matching before-event, where a subscriber can
 * cancel, then validate the model and its related objects. They then open a unit of work, write
 * the related rows in a fixed order around the component, save once and raise the after-event.
 * Single loads fetch each related object by id, while multi loads use one batched query per
 * related kind for the whole list.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using static MELDADEX.Store.Core.EntityFramework.Models.CompositeItemModel.CompositeItemDimensionModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Each operation reads and writes through BaseService members such as GetById, GetBy, Add,
    /// Modify, Remove and the unit of work created from _dataContext.
    /// </summary>
    public class ItemClassComponentService : BaseService
    {
        #region Constructors.
        /// <summary>
        /// Constructors.
        /// </summary>
        public ItemClassComponentService() : base() { }
        public ItemClassComponentService(string connectionString) : base(connectionString) { }
        #endregion

        #region GetSingleAPI
        /// <summary>
        /// This API provide an option to get one Model with Id and related objects for it.
        /// We get it from database
        /// </summary>
        /// <param name="id">Model Id</param>
        public CompositeItemComponentModel Get(int id, params RelatedItemClassComponent[] includedObjects)
        {
            var item = GetById<CompositeItemComponentModel>(id);
            // If no row has this id, the includes are skipped and null is returned; otherwise
            // related objects are loaded one at a time in the order given in includedObjects.
            if (item != null)
                // for each included navigation properties.
                foreach (var property in includedObjects)
                {
                    GetRelatedModel(item, property);
                }
            return item;
        }

        /// <summary>
        /// Async version of Get() function
        /// </summary>
        public async Task<CompositeItemComponentModel> GetAsync(int id, params RelatedItemClassComponent[] includedObjects)
        {
            var model = await GetByIdAsync<CompositeItemComponentModel>(id);
            if (model != null)
            {
                // Each include is awaited before the next one starts, so the lookups run one after
                // another, not in parallel.
                foreach (var prop in includedObjects)
                    await GetRelatedModelAsync(model, prop);
            }
            return model;
        }
        #endregion

        #region GetMultipleAPI
        /// <summary>
        /// This API provide an option to get multiple Models with Criteria and related objects for it.
        /// We get it from database.
        /// </summary>
        /// <param name="criteriaSearch">Criteria Search.</param>
        /// <param name="includedObjects">Related objects need to be included in result.</param>
        public IList<CompositeItemComponentModel> GetMulti(string criteriaSearch, params RelatedItemClassComponent[] includedObjects)
        {
            // The same criteriaSearch is bound to all three parameters, so a row matches when any
            // of Detail1, Detail2 or Detail3 is LIKE it. No wildcards are added here: to match
            // part of a value a caller must pass them, for example "%bolt%", while a plain "bolt"
            // acts as an equality test.
            var sql = SqlBuilder.SelectCommand<CompositeItemComponentModel>(
                "Detail1 LIKE @Detail1 OR Detail2 LIKE @Detail2 OR Detail3 LIKE @Detail3");

            var models = GetBy<CompositeItemComponentModel>(sql, new { Detail1 = criteriaSearch, Detail2 = criteriaSearch, Detail3 = criteriaSearch }, CommandType.Text);

            // Includes run only when at least one row came back; a null or empty result is
            // returned as it is.
            if (models != null && models.Count > 0)
            {
                // for each included navigation properties.
                foreach (var property in includedObjects)
                {
                    // Each include kind costs one batched query for the whole list, not one query
                    // per model.
                    GetRelatedModelMuti(models, property);
                }
            }

            return models;
        }

        public async Task<IList<CompositeItemComponentModel>> GetMultiAsync(string criteriaSearch, params RelatedItemClassComponent[] includedObjects)
        {
            // Builds the same three-column LIKE filter as GetMulti, with the same rule that the
            // caller supplies any wildcards.
            var query = SqlBuilder.SelectCommand<CompositeItemComponentModel>(
                "Detail1 LIKE @Detail1 OR Detail2 LIKE @Detail2 OR Detail3 LIKE @Detail3");

            var models = await GetByAsync<CompositeItemComponentModel>(query, new { Detail1 = criteriaSearch, Detail2 = criteriaSearch, Detail3 = criteriaSearch }, CommandType.Text);

            if (models != null && models.Count > 0)
            {
                foreach (var property in includedObjects)
                    await GetRelatedModelMutiAsync(models, property);
            }

            return models;
        }
        #endregion
        /// <summary>
        /// This API will create a new CompositeItemComponent in database.
        /// </summary>
        /// <param name="model">CompositeItemComponent model need to be created.</param>
        public int Create(CompositeItemComponentModel model)
        {
            // A subscriber can veto the create by setting Cancel; the method then returns 0
            // without validating or writing anything.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel == true)
                {
                    return 0;
                }
            }

            // A failed validation also returns 0, so the return value alone cannot tell a
            // cancelled create from an invalid model.
            if (!IsValid(model)) return 0;

            // Uniqueness of the related objects is checked before the unit of work opens, so these
            // checks run before any row is added.
            if (model.Item.NotNull())
                CheckUniqueConstraint(model.Item);
            if (model.ComponentItem.NotNull())
                CheckUniqueConstraint(model.ComponentItem);

            var uow = _dataContext.CreateUnitOfWork();

            // Related rows are added first because their new ids must be copied into the component
            // before it is added. The ComponentItem's id is stored in CompositeItemId.
            if (model.Item != null) model.ItemId = Add(model.Item).ToInt();
            if (model.ComponentItem != null) model.CompositeItemId = Add(model.ComponentItem).ToInt();

            //Create Component
            var modelCreated = Add(model);

            //Create Kits
            if (model.Kits.NotNull())
            {
                // Kits are added only after the component, so each one can take the new component
                // id through ComponentItemId; this is the key the Kits include later searches on.
                model.Kits.Each(f => { f.ComponentItemId = modelCreated.ToInt(); });
                AddRange(model.Kits);
            }

            // Every add above shares this unit of work and is saved by this single call.
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            // Returns the new component id, converted with ToInt from what Add returned.
            return modelCreated.ToInt();
        }

        public async Task<int> CreateAsync(CompositeItemComponentModel model)
        {


            // Follows the same steps and order as Create, with each database step awaited; the
            // before-event handler itself is still invoked synchronously.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel == true)
                {
                    return 0;
                }
            }

            if (!IsValid(model)) return 0;

            if (model.Item.NotNull())
                await CheckUniqueConstraintAsync(model.Item);

            if (model.ComponentItem.NotNull())
                await CheckUniqueConstraintAsync(model.ComponentItem);

            var uow = _dataContext.CreateUnitOfWork();

            if (model.Item != null)
                model.ItemId = (await AddAsync(model.Item)).ToInt();

            if (model.ComponentItem != null)
                model.CompositeItemId = (await AddAsync(model.ComponentItem)).ToInt();

            //Create Component
            var createdObj = await AddAsync(model);

            if (model.Kits.NotNull())
            {
                // Every kit is stamped with the new component id before the batch add, just as in
                // Create.
                model.Kits.Each(f => { f.ComponentItemId = createdObj.ToInt(); });
                await AddRangeAsync(model.Kits);
            }

            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return createdObj.ToInt();

        }

        /// <summary>
        /// This API will update exsiting CompositeItemComponent information.
        /// </summary>
        /// <param name="model">CompositeItemComponent model need to be updated</param>
        public int Update(CompositeItemComponentModel model)
        {
            // A subscriber can veto the update by setting Cancel, in which case nothing is
            // validated or written and 0 is returned.
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel == true)
                {
                    return 0;
                }
            }

            if (!IsValid(model)) return 0;
            // Update passes false as the second argument to the uniqueness check, unlike Create,
            // which uses the one-argument form.
            if (model.Item.NotNull())
                CheckUniqueConstraint(model.Item, false);

            if (model.ComponentItem.NotNull())
                CheckUniqueConstraint(model.ComponentItem, false);

            var uow = _dataContext.CreateUnitOfWork();

            // Related objects are modified before the component. Kit rows are sent only when the
            // list is non-null and has at least one entry.
            if (model.Item != null) Modify(model.Item);
            if (model.ComponentItem != null) Modify(model.ComponentItem);
            if (model.Kits != null && model.Kits.Count > 0) ModifyRange(model.Kits);

            // The returned value is what Modify reports for the component row alone, not for the
            // related rows.
            var result = Modify(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// This API will update exsiting CompositeItemComponent information.
        /// </summary>
        /// <param name="model">CompositeItemComponent model need to be updated</param>
        public async Task<int> UpdateAsync(CompositeItemComponentModel model)
        {
            // Mirrors Update step for step, awaiting each uniqueness check and modification.
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel == true)
                {
                    return 0;
                }
            }

            if (!IsValid(model)) return 0;

            if (model.Item.NotNull())
                await CheckUniqueConstraintAsync(model.Item, false);

            if (model.ComponentItem.NotNull())
                await CheckUniqueConstraintAsync(model.ComponentItem, false);

            // Every modification below shares this unit of work and is saved by the single
            // SaveChanges further down.
            var uow = _dataContext.CreateUnitOfWork();

            if (model.Item != null) await ModifyAsync(model.Item);
            if (model.ComponentItem != null) await ModifyAsync(model.ComponentItem);
            if (model.Kits != null && model.Kits.Count > 0) await ModifyRangeAsync(model.Kits);

            var result = await ModifyAsync(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }

        #region DeleteAPI
        /// <summary>
        /// This API will delete an exsiing CompositeItemComponent from database.
        /// </summary>
        /// <param name="id">CompositeItemComponent Id.</param>
        /// <param name="bForce">if we should delete it whether it has children.</param>
        public int Delete(int id, bool bForce = false)
        {
            // The row is loaded first so that both delete events receive the full model; an
            // unknown id returns 0 without raising any event.
            var model = GetById<CompositeItemComponentModel>(id);
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel == true)
                    {
                        return 0;
                    }
                }

                // Unless bForce is true, kits whose ComponentItemId equals this id are checked
                // through CheckForeignKeyConstraint before removal; passing true skips that check.
                if (!bForce)
                    CheckForeignKeyConstraint<KitModel>("ComponentItemId", model.Id);

                var uow = _dataContext.CreateUnitOfWork();
                // Remove is given only the component model, and the count it returns becomes the
                // method's result.
                var result = Remove(model);
                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);

                return result;
            }

            return 0;
        }

        /// <summary>
        /// This API will delete an exsiing CompositeItemComponent from database asynchronizely.
        /// </summary>
        /// <param name="id">CompositeItemComponent Id.</param>
        /// <param name="bForce">if we should delete it whether it has children.</param>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            // Mirrors Delete: 0 is returned for an unknown id or a cancelled delete, and bForce
            // again skips the kit check.
            var model = await GetByIdAsync<CompositeItemComponentModel>(id);
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel == true)
                    {
                        return 0;
                    }
                }

                if (!bForce)
                    await CheckForeignKeyConstraintAsync<KitModel>("ComponentItemId", model.Id);

                var uow = _dataContext.CreateUnitOfWork();

                // delete it.
                var result = await RemoveAsync(model);
                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);

                return result;
            }
            return 0;
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Get Single related object.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="obj"></param>
        private void GetRelatedModel(CompositeItemComponentModel model, RelatedItemClassComponent obj)
        {
            // Values of RelatedItemClassComponent not listed here leave the model unchanged. The
            // ItemClass value fills ComponentItem from CompositeItemId.
            switch (obj)
            {
                case RelatedItemClassComponent.Item:
                    model.Item = GetById<ItemModel>(model.ItemId);
                    break;
                case RelatedItemClassComponent.ItemClass:
                    model.ComponentItem = GetById<CompositeItemModel>(model.CompositeItemId);
                    break;
                case RelatedItemClassComponent.Kits:
                    // Kits are looked up by the component's own Id against the ComponentItemID
                    // column, the same key Create writes into each kit.
                    model.Kits = GetBy<KitModel, int>(new[] { model.Id }, "ComponentItemID");

                    break;
            }
        }

        private async Task GetRelatedModelAsync(CompositeItemComponentModel model, RelatedItemClassComponent obj)
        {
            // Async twin of GetRelatedModel, with the same mapping from enum value to navigation
            // property.
            switch (obj)
            {
                case RelatedItemClassComponent.Item:
                    model.Item = await GetByIdAsync<ItemModel>(model.ItemId);
                    break;
                case RelatedItemClassComponent.ItemClass:
                    model.ComponentItem = await GetByIdAsync<CompositeItemModel>(model.CompositeItemId);
                    break;
                case RelatedItemClassComponent.Kits:
                    model.Kits = await GetByAsync<KitModel, int>(new[] { model.Id }, "ComponentItemID");
                    break;
            }
        }

        /// <summary>
        /// Get Multiple related objects.
        /// </summary>
        /// <param name="models"></param>
        /// <param name="obj"></param>
        private void GetRelatedModelMuti(IList<CompositeItemComponentModel> models, RelatedItemClassComponent obj)
        {
            switch (obj)
            {
                case RelatedItemClassComponent.Item:
                    // GroupBy on ItemId removes duplicate keys so all ids go to one query. For
                    // example, models with ItemId 5, 5 and 7 ask for [5, 7], and both models with
                    // 5 receive the same ItemModel instance. A model whose id finds no row gets
                    // null from FirstOrDefault.
                    var items = GetById<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());
                    foreach (var item in models)
                    {
                        item.Item = items.FirstOrDefault(f => f.Id == item.ItemId);
                    }
                    break;
                case RelatedItemClassComponent.ItemClass:
                    // Same batching as for items, keyed on CompositeItemId, with the result stored
                    // in ComponentItem.
                    var comps = GetById<CompositeItemModel>(models.GroupBy(f => f.CompositeItemId).Select(f => f.Key).ToArray());
                    foreach (var item in models)
                    {
                        item.ComponentItem = comps.FirstOrDefault(f => f.Id == item.CompositeItemId);
                    }

                    break;
                case RelatedItemClassComponent.Kits:
                    // Component ids are already distinct, so GroupBy here only passes them
                    // through. The kits are then split by ComponentItemId, and a component with no
                    // kits gets an empty list rather than null.
                    var kits = GetBy<KitModel, int>(models.GroupBy(f => f.Id).Select(f => f.Key).ToArray(), "ComponentItemID");
                    foreach (var model in models)
                    {
                        model.Kits = kits.Where(f => f.ComponentItemId == model.Id).ToList();
                    }
                    break;
            }
        }


        private async Task GetRelatedModelMutiAsync(IList<CompositeItemComponentModel> models, RelatedItemClassComponent obj)
        {
            // Async twin of GetRelatedModelMuti: one awaited batched query per include kind,
            // matched back to the models in memory.
            switch (obj)
            {
                case RelatedItemClassComponent.Item:
                    var items = await GetByIdAsync<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());
                    foreach (var item in models)
                    {
                        item.Item = items.FirstOrDefault(f => f.Id == item.ItemId);
                    }
                    break;
                case RelatedItemClassComponent.ItemClass:
                    var comps = await GetByIdAsync<CompositeItemModel>(models.GroupBy(f => f.CompositeItemId).Select(f => f.Key).ToArray());
                    foreach (var item in models)
                    {
                        item.ComponentItem = comps.FirstOrDefault(f => f.Id == item.CompositeItemId);
                    }
                    break;
                case RelatedItemClassComponent.Kits:
                    var kits = await GetByAsync<KitModel, int>(models.GroupBy(f => f.Id).Select(f => f.Key).ToArray(), "ComponentItemID");
                    foreach (var model in models)
                    {
                        model.Kits = kits.Where(f => f.ComponentItemId == model.Id).ToList();
                    }
                    break;
            }
        }



        /// <summary>
        /// Validate CompositeItemComponent data
        /// </summary>
        /// <param name="model"></param>
        private bool IsValid(CompositeItemComponentModel model)
        {
            // fail if Model is null.
            if (model.IsNullOrEmpty()) return false;

            // check model validation
            if (!ModelState(model).IsValidIfNoThrowException) return false;

            // check related items validation information.
            if (!ModelState(model.ComponentItem).IsValidIfNoThrowException) return false;
            if (!ModelState(model.Item).IsValidIfNoThrowException) return false;
            if (!ModelState(model.Kits).IsValidIfNoThrowException) return false;
            // Reaching this line means the component, its ComponentItem, Item and Kits all passed
            // their ModelState checks in that order; the first failure returns false earlier, so
            // later checks are skipped.
            return true;
        }
        #endregion
    }
}

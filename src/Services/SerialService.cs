/*
 * Reads, searches, creates, updates and deletes serial records through the data helpers of the
 * base class, each in a synchronous and an async form. Reads can attach the related store and
 * item: one lookup per record for a single read, or one batched lookup per relation for a search.
 * Create and Update run in a fixed order: the cancellable before-event, validation, the
 * unique-constraint checks, then writes of the related objects before the serial itself inside one
 * unit of work, then a save and the after-event. Delete loads the record first so that its
 * handlers receive the full model.
 */
namespace MELDADEX.Store.Core.EntityFramework.Services
{
    using MELDADEX.Store.Core.EntityFramework.Common;
    using MELDADEX.Store.Core.EntityFramework.DataContext;
    using MELDADEX.Store.Core.EntityFramework.Enums;
    using MELDADEX.Store.Core.EntityFramework.Extensions;
    using MELDADEX.Store.Core.EntityFramework.Models;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Service for serial records built on BaseService, whose GetById, GetBy, Add, Modify, Remove,
    /// unit-of-work context and event handlers it calls throughout.
    /// </summary>
    public class SerialService : BaseService
    {
        ///<inheritdoc cref="SerialService"/>
        public SerialService() : base() { }

        ///<inheritdoc cref="SerialService"/>
        public SerialService(string connectionString) : base(connectionString) { }

        ///<summary>
        /// Get item by ID
        ///</summary>
        public SerialModel Get(int id, params RelatedSerial[] includedObjects)
        {
            // A missing id gives null, and the null model is returned without attempting any
            // related loads.
            var model = GetById<SerialModel>(id);
            if (model is not null)
            {
                // related objects
                foreach (var item in includedObjects)
                {
                    // Each requested relation costs one extra lookup, so passing the same value
                    // twice loads it twice. Values other than Store and Item fall to the default
                    // branch and are ignored.
                    switch (item)
                    {
                        // related to table Store
                        case RelatedSerial.Store:
                            // Uses the foreign key already on the loaded serial; for example,
                            // StoreId 5 fetches store 5 and assigns it to model.Store.
                            model.Store = GetById<StoreModel>(model.StoreId);
                            break;

                        // related to table Item
                        case RelatedSerial.Item:
                            model.Item = GetById<ItemModel>(model.ItemId);
                            break;
                        default:
                            break;
                    }
                }
            }
            return model;
        }

        ///<summary>
        /// Get item by ID (async)
        ///</summary>
        public async Task<SerialModel> GetAsync(int id, params RelatedSerial[] includedObjects)
        {
            var model = await GetByIdAsync<SerialModel>(id);
            if (model is not null)
            {
                // related objects
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        // related to table Store
                        case RelatedSerial.Store:
                            model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
                            break;

                        // related to table Item
                        case RelatedSerial.Item:
                            model.Item = await GetByIdAsync<ItemModel>(model.ItemId);
                            break;
                        default:
                            break;
                    }
                }
            }
            return model;
        }

        ///<summary>
        /// Get multi items
        ///</summary>
        public IList<SerialModel> GetMulti(string criteriaSearch, params RelatedSerial[] includedObjects)
        {
            // The search text is bound unchanged to all three LIKE parameters, so callers supply
            // any wildcards themselves; for example, "AB%" matches a row whose SerialNumber,
            // SerialNumber2 or SerialNumber3 starts with AB.
            var cmd = SqlBuilder.SelectCommand<SerialModel>(@"SerialNumber LIKE @SerialNumber OR SerialNumber2 LIKE @SerialNumber2 OR SerialNumber3 LIKE @SerialNumber3");
            var models = GetBy<SerialModel>(cmd, new
            {
                SerialNumber = criteriaSearch,
                SerialNumber2 = criteriaSearch,
                SerialNumber3 = criteriaSearch,
            }, System.Data.CommandType.Text);
            // Related data is attached only when the search returned rows, so an empty or null
            // result skips every relation lookup.
            if ((models is not null) && (models.Count > 0))
            {
                // related objects
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {

                        // related to table Store
                        case RelatedSerial.Store:
                            // GroupBy reduces the store ids to distinct keys so all stores are
                            // fetched in one call; serials with StoreId 3, 3 and 7 request ids [3,
                            // 7].
                            var stores = GetById<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                // Results are matched back by Id; a serial whose store was not
                                // returned gets null.
                                model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
                            }
                            break;

                        // related to table Item
                        case RelatedSerial.Item:
                            // Same batching as for stores: distinct ItemId keys, one lookup, then
                            // matching by Id.
                            var items = GetById<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.Item = items.FirstOrDefault(f => f.Id == model.ItemId);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return models;
        }

        ///<summary>
        /// Get multi items (async)
        ///</summary>
        public async Task<IList<SerialModel>> GetMultiAsync(string criteriaSearch, params RelatedSerial[] includedObjects)
        {
            var cmd = SqlBuilder.SelectCommand<SerialModel>(@"SerialNumber LIKE @SerialNumber OR SerialNumber2 LIKE @SerialNumber2 OR SerialNumber3 LIKE @SerialNumber3");
            var models = await GetByAsync<SerialModel>(cmd, new
            {
                SerialNumber = criteriaSearch,
                SerialNumber2 = criteriaSearch,
                SerialNumber3 = criteriaSearch,
            }, System.Data.CommandType.Text);
            if ((models is not null) && (models.Count > 0))
            {
                // related objects
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {

                        // related to table Store
                        case RelatedSerial.Store:
                            // Async form of the batched store lookup, distinct ids fetched in one
                            // awaited call.
                            var stores = await GetByIdAsync<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
                            }
                            break;

                        // related to table Item
                        case RelatedSerial.Item:
                            // Async form of the batched item lookup.
                            var items = await GetByIdAsync<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.Item = items.FirstOrDefault(f => f.Id == model.ItemId);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return models;
        }

        ///<summary>
        /// Create new Item
        ///</summary>
        public int Create(SerialModel model)
        {
            // try check event create cancel
            if (Event_CreateBefore is not null)
            {
                // Handlers can set Cancel to stop the create before validation or any write
                // happens.
                var args = new CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel)
                {
                    // A cancelled create returns 0, the same value as a failed validation, so
                    // callers cannot tell the two apart from the result alone.
                    return 0;
                }
            }

            // Validation covers the serial and its attached Store and Item, and a failure ends the
            // call before any constraint check or write.
            if (!IsValid(model))
            {
                return 0;
            }
            // check unique constraint (if any)
            if (model.Store.NotNull()) { CheckUniqueConstraint(model.Store, true); }
            // Attached Store and Item are checked with the flag set to true here, while Update
            // passes false for the same checks.
            if (model.Item.NotNull()) { CheckUniqueConstraint(model.Item, true); }

            // The unit of work is opened before the adds, and its single SaveChanges call after
            // them commits the related rows and the serial together.
            var uow = _dataContext.CreateUnitOfWork();

            // add multi related objects
            if (model.Store is not null) { model.StoreId = Add(model.Store).ToInt(); }
            // Related objects are added before the serial so the ToInt value returned by Add can
            // be written into ItemId (and StoreId above) before the serial itself is added.
            if (model.Item is not null) { model.ItemId = Add(model.Item).ToInt(); }

            // add model save data
            var createdId = Add(model);
            uow.SaveChanges();

            // The after-event fires only once SaveChanges has returned, with null event arguments.
            Event_Created?.Invoke(model, null);

            // Returns the value from adding the serial, converted with ToInt.
            return createdId.ToInt();
        }

        ///<summary>
        /// Create new Item (async)
        ///</summary>
        public async Task<int> CreateAsync(SerialModel model)
        {
            // try check event create cancel
            if (Event_CreateBefore is not null)
            {
                // Same cancellation contract as Create: a set Cancel flag returns 0 with nothing
                // written.
                var args = new CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }
            // check unique constraint (if any)
            if (model.Store.NotNull()) { await CheckUniqueConstraintAsync(model.Store, true); }
            if (model.Item.NotNull()) { await CheckUniqueConstraintAsync(model.Item, true); }

            // Async counterpart of the create flow; the related AddAsync calls are awaited before
            // the serial is added.
            var uow = _dataContext.CreateUnitOfWork();

            // add multi related objects
            if (model.Store is not null) { model.StoreId = (await AddAsync(model.Store)).ToInt(); }
            if (model.Item is not null) { model.ItemId = (await AddAsync(model.Item)).ToInt(); }

            // add model save data
            var createdId = await AddAsync(model);
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return createdId.ToInt();
        }

        ///<summary>
        /// Update item
        ///</summary>
        public int Update(SerialModel model)
        {
            // try check event update cancel
            if (Event_UpdateBefore != null)
            {
                // Handlers may cancel the update before validation; cancellation returns 0.
                var args = new CancelEventArgs();
                Event_UpdateBefore(model, args);
                if (args.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }
            // check unique constraint (if any)
            if (model.Store.NotNull()) { CheckUniqueConstraint(model.Store, false); }
            // The unique-constraint checks receive false here, unlike Create, which passes true.
            if (model.Item.NotNull()) { CheckUniqueConstraint(model.Item, false); }

            // Attached related objects are modified rather than added, in the same unit of work as
            // the serial.
            var uow = _dataContext.CreateUnitOfWork();

            // update multi related objects
            if (model.Store is not null) { Modify(model.Store); }
            if (model.Item is not null) { Modify(model.Item); }

            // update model save data
            var record = Modify(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            // Returns the value from Modify on the serial itself, not on the related objects.
            return record;
        }

        ///<summary>
        /// Update item (async)
        ///</summary>
        public async Task<int> UpdateAsync(SerialModel model)
        {
            // try check event update cancel
            if (Event_UpdateBefore != null)
            {
                // Async update follows the same order: cancellable event, validation, constraint
                // checks, modifications, then one save.
                var args = new CancelEventArgs();
                Event_UpdateBefore(model, args);
                if (args.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }
            // check unique constraint (if any)
            if (model.Store.NotNull()) { await CheckUniqueConstraintAsync(model.Store, false); }
            if (model.Item.NotNull()) { await CheckUniqueConstraintAsync(model.Item, false); }

            var uow = _dataContext.CreateUnitOfWork();

            // update multi related objects
            if (model.Store is not null) { await ModifyAsync(model.Store); }
            if (model.Item is not null) { Modify(model.Item); }

            // update model save data
            var record = await ModifyAsync(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return record;
        }

        ///<summary>
        /// Delete item
        ///</summary>
        public int Delete(int id)
        {
            // Loading first gives the before and after handlers the full record; an id with no row
            // skips events and returns 0.
            var model = GetById<SerialModel>(id);
            var record = 0;

            if (model is not null)
            {
                // try check event delete cancel
                if (Event_DeleteBefore is not null)
                {
                    var args = new CancelEventArgs();
                    // A cancelling handler stops the delete with 0 before any unit of work is
                    // opened.
                    Event_DeleteBefore(model, args);
                    if (args.Cancel)
                    {
                        return 0;
                    }
                }

                var uow = _dataContext.CreateUnitOfWork();
                // Only the serial is removed; its store and item are not touched here.
                record = Remove(model);
                uow.SaveChanges();

                // Raised only after a successful save, with null event arguments.
                Event_Deleted?.Invoke(model, null);
            }

            return record;
        }

        ///<summary>
        /// Delete item (async)
        ///</summary>
        public async Task<int> DeleteAsync(int id)
        {
            // Async delete follows the same load, event, remove and save order.
            var model = await GetByIdAsync<SerialModel>(id);
            var record = 0;

            if (model is not null)
            {
                // try check event delete cancel
                if (Event_DeleteBefore is not null)
                {
                    var args = new CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    if (args.Cancel)
                    {
                        return 0;
                    }
                }
                var uow = _dataContext.CreateUnitOfWork();
                record = await RemoveAsync(model);
                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return record;
        }

        ///<summary>
        /// Validate before save
        ///</summary>
        private bool IsValid(SerialModel model)
        {
            // check null model
            if (model.IsNullOrEmpty())
            {
                // A null or empty model fails at once, before any model-state check runs.
                return false;
            }

            // check model state
            dynamic state = ModelState(model);
            // The state object is dynamic, so IsValidIfNoThrowException is resolved at runtime.
            if (!state.IsValidIfNoThrowException)
            {
                return false;
            }

            // check model state - related Store
            state = ModelState(model.Store);
            if (!state.IsValidIfNoThrowException)
            {
                return false;
            }

            // check model state - related Item
            state = ModelState(model.Item);
            if (!state.IsValidIfNoThrowException)
            {
                return false;
            }

            return true;
        }
    }
}

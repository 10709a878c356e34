/*
 * Reads and writes supplied-item records, each of which links an item to a supplier, using the
 * generic data access inherited from BaseService. Reads can attach the related item and supplier
 * records, chosen by RelatedSupplierList values. List reads batch those lookups by distinct id.
 * Each write follows the same order: a cancellable before-event, validation, unique-constraint
 * checks for attached related records, the data calls inside a unit of work from _dataContext,
 * SaveChanges, and then an after-event. Every synchronous method has an async twin with the same
 * steps.
 */
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class SupplierListService : BaseService
    {
        public SupplierListService() { }
        /// <summary>
        /// Passes the connection string straight to the BaseService constructor; the parameterless
        /// overload relies on whatever BaseService does by default.
        /// </summary>
        public SupplierListService(string connectionString) : base(connectionString) { }

        #region Get
        /// <summary>
        /// Returns null when no record has the id, and the includes are then ignored. Each include
        /// value costs one more lookup by id, so a repeated value repeats the lookup. Values the
        /// switch does not handle are skipped.
        /// </summary>
        public SuppliedItemModel Get(int id, params RelatedSupplierList[] includedObjects)
        {
            SuppliedItemModel model = base.GetById<SuppliedItemModel>(id);

            if (model != null)
            {
                foreach (RelatedSupplierList include in includedObjects)
                {
                    switch (include)
                    {
                        case RelatedSupplierList.Item:
                            model.Item = base.GetById<ItemModel>(model.ItemId);
                            break;
                        case RelatedSupplierList.Supplier:
                            model.Supplier = base.GetById<SupplierModel>(model.SupplierId);
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Same steps as Get, with each lookup awaited in turn, so the item and supplier lookups
        /// run one after the other.
        /// </summary>
        public async Task<SuppliedItemModel> GetAsync(int id, params RelatedSupplierList[] includedObjects)
        {
            SuppliedItemModel model = await base.GetByIdAsync<SuppliedItemModel>(id);

            if (model != null)
            {
                foreach (RelatedSupplierList include in includedObjects)
                {
                    switch (include)
                    {
                        case RelatedSupplierList.Item:
                            model.Item = await base.GetByIdAsync<ItemModel>(model.ItemId);
                            break;
                        case RelatedSupplierList.Supplier:
                            model.Supplier = await base.GetByIdAsync<SupplierModel>(model.SupplierId);
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// A null or empty list is returned as is. For each include, the distinct foreign ids are
        /// fetched in one call and then matched back onto the records. For example, records with
        /// ItemId 5, 5 and 9 fetch ids [5, 9], and the first two both get item 5.
        /// </summary>
        public IList<SuppliedItemModel> GetAll(params RelatedSupplierList[] includedObjects)
        {
            IList<SuppliedItemModel> models = base.GetAll<SuppliedItemModel>();

            if (models != null && models.Count > 0)
            {
                foreach (RelatedSupplierList include in includedObjects)
                {
                    switch (include)
                    {

                        case RelatedSupplierList.Item:
                            // GroupBy followed by Select(Key) gives the distinct ItemId values, so
                            // each item is requested once.
                            IList<ItemModel> items = base.GetById<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());
                            foreach (SuppliedItemModel model in models)
                            {
                                // A linear scan for each record; a record whose ItemId was not
                                // returned gets null.
                                model.Item = items.FirstOrDefault(f => f.Id == model.ItemId);
                            }
                            break;
                        case RelatedSupplierList.Supplier:
                            IList<SupplierModel> suppliers = base.GetById<SupplierModel>(models.GroupBy(f => f.SupplierId).Select(f => f.Key).ToArray());
                            foreach (SuppliedItemModel model in models)
                            {
                                model.Supplier = suppliers.FirstOrDefault(f => f.Id == model.SupplierId);
                            }
                            break;
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Same batching as GetAll, with the list load and each batch lookup awaited.
        /// </summary>
        public async Task<IList<SuppliedItemModel>> GetAllAsync(params RelatedSupplierList[] includedObjects)
        {
            IList<SuppliedItemModel> models = await base.GetAllAsync<SuppliedItemModel>();

            if (models != null && models.Count > 0)
            {
                foreach (RelatedSupplierList include in includedObjects)
                {
                    switch (include)
                    {

                        case RelatedSupplierList.Item:
                            IList<ItemModel> items = await base.GetByIdAsync<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());
                            foreach (SuppliedItemModel model in models)
                            {
                                model.Item = items.FirstOrDefault(f => f.Id == model.ItemId);
                            }
                            break;
                        case RelatedSupplierList.Supplier:
                            IList<SupplierModel> suppliers = await base.GetByIdAsync<SupplierModel>(models.GroupBy(f => f.SupplierId).Select(f => f.Key).ToArray());
                            foreach (SuppliedItemModel model in models)
                            {
                                model.Supplier = suppliers.FirstOrDefault(f => f.Id == model.SupplierId);
                            }
                            break;
                    }
                }
            }

            return models;
        }
        #endregion

        #region Create
        /// <summary>
        /// Returns the new record's key converted to int, or 0 when a handler cancels or validation
        /// fails. Attached Item and Supplier objects are added first, and their returned keys
        /// overwrite ItemId and SupplierId so that the link points at them.
        /// </summary>
        public int Create(SuppliedItemModel model)
        {
            if (Event_CreateBefore != null)
            {
                // A handler can set Cancel to stop the create before validation runs; nothing is
                // written in that case.
                CancelEventArgs e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel) { return 0; }
            }

            if (!IsValid(model)) { return 0; }

            if (model.Item.NotNull())
            {
                // The second argument is true here and false in Update.
                CheckUniqueConstraint(model.Item, true);
            }

            if (model.Supplier.NotNull())
            {
                CheckUniqueConstraint(model.Supplier, true);
            }

            // The unit of work is created only after the checks pass, and SaveChanges on it
            // follows every Add.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            if (model.Item != null)
            {
                // Add returns an object; ToInt converts it so it can be stored as the foreign key.
                model.ItemId = base.Add(model.Item).ToInt();
            }

            if (model.Supplier != null)
            {
                model.SupplierId = base.Add(model.Supplier).ToInt();
            }

            // Added last, so the related records' keys are already assigned to it.
            object obj = base.Add(model);

            uow.SaveChanges();

            // Raised only after SaveChanges returns. The event args are null.
            Event_Created?.Invoke(model, null);

            return obj.ToInt();
        }

        /// <summary>
        /// Same steps as Create, awaiting each check and add. SaveChanges itself is still called
        /// synchronously.
        /// </summary>
        public async Task<int> CreateAsync(SuppliedItemModel model)
        {
            if (Event_CreateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel) { return 0; }
            }

            if (!IsValid(model)) { return 0; }

            if (model.Item.NotNull())
            {
                await CheckUniqueConstraintAsync(model.Item, true);
            }

            if (model.Supplier.NotNull())
            {
                await CheckUniqueConstraintAsync(model.Supplier, true);
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            if (model.Item != null)
            {
                model.ItemId = (await base.AddAsync(model.Item)).ToInt();
            }

            if (model.Supplier != null)
            {
                model.SupplierId = (await base.AddAsync(model.Supplier)).ToInt();
            }

            object obj = await base.AddAsync(model);

            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return obj.ToInt();
        }
        #endregion

        #region Update
        /// <summary>
        /// Returns the count from modifying the link record alone, or 0 when cancelled or invalid.
        /// Attached Item and Supplier objects are modified as they are, and ItemId and SupplierId
        /// are not reassigned from them.
        /// </summary>
        public int Update(SuppliedItemModel model)
        {
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel) { return 0; }
            }

            if (!IsValid(model)) { return 0; }

            if (model.Item.NotNull())
            {
                CheckUniqueConstraint(model.Item, false);
            }

            if (model.Supplier.NotNull())
            {
                CheckUniqueConstraint(model.Supplier, false);
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            if (model.Item != null)
            {
                base.Modify(model.Item);
            }

            if (model.Supplier != null)
            {
                base.Modify(model.Supplier);
            }

            // The results of the related Modify calls are discarded; only this one is returned.
            int result = base.Modify(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }

        /// <summary>
        /// Same steps as Update, with the checks and Modify calls awaited and a synchronous
        /// SaveChanges.
        /// </summary>
        public async Task<int> UpdateAsync(SuppliedItemModel model)
        {
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel) { return 0; }
            }

            if (!IsValid(model)) { return 0; }

            if (model.Item.NotNull())
            {
                await CheckUniqueConstraintAsync(model.Item, false);
            }

            if (model.Supplier.NotNull())
            {
                await CheckUniqueConstraintAsync(model.Supplier, false);
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            if (model.Item != null)
            {
                await base.ModifyAsync(model.Item);
            }

            if (model.Supplier != null)
            {
                await base.ModifyAsync(model.Supplier);
            }

            int result = await base.ModifyAsync(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }
        #endregion

        #region Delete
        /// <summary>
        /// Loads the record first; if the id is missing it returns 0 and raises neither delete
        /// event. Only the link record is removed, and its Item and Supplier are left untouched.
        /// </summary>
        public int Delete(int id)
        {
            SuppliedItemModel model = base.GetById<SuppliedItemModel>(id);
            int result = 0;

            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    // A cancelled delete returns before any unit of work is created.
                    if (e.Cancel) { return 0; }
                }
                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                result = base.Remove(model);
                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
            }

            return result;
        }

        /// <summary>
        /// Same steps as Delete, with the load and Remove awaited and a synchronous SaveChanges.
        /// </summary>
        public async Task<int> DeleteAsync(int id)
        {
            SuppliedItemModel model = await base.GetByIdAsync<SuppliedItemModel>(id);
            int result = 0;

            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel) { return 0; }
                }
                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                result = await base.RemoveAsync(model);
                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Checks run in order and stop at the first failure. The model itself is checked before
        /// Item and Supplier are read.
        /// </summary>
        private bool IsValid(SuppliedItemModel model)
        {
            // Runs first, so the later checks never read Item or Supplier from a model this
            // rejects.
            if (model.IsNullOrEmpty()) { return false; }
            if (!ModelState(model).IsValidIfNoThrowException) { return false; }
            // Item and Supplier are passed to ModelState even when they are not attached; how that
            // is treated depends on ModelState.
            if (!ModelState(model.Item).IsValidIfNoThrowException) { return false; }
            if (!ModelState(model.Supplier).IsValidIfNoThrowException) { return false; }
            return true;
        }

    }
}

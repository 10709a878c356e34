/*
 * Reads, creates, updates and deletes supplier records, each operation in a synchronous and an
 * awaitable form that follow the same steps. Reads load the supplier rows first, then run one
 * extra query for each requested RelatedSupplier value and attach the results to the model. Create
 * and update raise a cancellable before-event, validate, check unique constraints, open a unit of
 * work from _dataContext, write the currency, the supplier and the child rows in a fixed order,
 * then call SaveChanges and raise an after-event. Deletes load the target rows, raise the
 * before-event, check child references unless forced, then remove the rows and save.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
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
    /// <summary>
    /// Relies on BaseService for the query, add, modify, remove and constraint helpers, the event
    /// fields and _dataContext. Its own work is ordering those calls around a supplier and its
    /// children.
    /// </summary>
    public class SupplierService : BaseService
    {
        public SupplierService() : base()
        {
        }

        public SupplierService(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Returns null when no supplier has this id, and the related lookups are then skipped.
        /// Each value in includedObjects costs one more query. A value listed twice runs its query
        /// twice and overwrites the property.
        /// </summary>
        public SupplierModel Get(int id, params RelatedSupplier[] includedObjects)
        {
            var model = GetById<SupplierModel>(id);
            if (model != null)
            {
                // An empty includedObjects array leaves every related property as GetById returned
                // it.
                foreach (RelatedSupplier relatedSupplier in includedObjects)
                {
                    switch (relatedSupplier)
                    {
                        // Items, ComponentItems and SuppliedItems are matched on the child's
                        // SupplierID column. Currency is loaded by the supplier's own CurrencyId.
                        case RelatedSupplier.Items:
                            model.Items = GetBy<ItemModel, int>(new int[] { model.Id }, "SupplierID");
                            break;
                        // The ItemClasses value fills ComponentItems with CompositeItemModel rows.
                        // SupplierLists, just below, fills SuppliedItems.
                        case RelatedSupplier.ItemClasses:
                            model.ComponentItems = GetBy<CompositeItemModel, int>(new int[] { model.Id }, "SupplierID");
                            break;
                        case RelatedSupplier.SupplierLists:
                            model.SuppliedItems = GetBy<SuppliedItemModel, int>(new int[] { model.Id }, "SupplierID");
                            break;
                        case RelatedSupplier.Currency:
                            model.Currency = GetById<CurrencyModel>(model.CurrencyId);
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Has the same contract as Get. The related queries are awaited one after another in the
        /// order the values were passed, not run in parallel.
        /// </summary>
        public async Task<SupplierModel> GetAsync(int id, params RelatedSupplier[] includedObjects)
        {
            var model = await GetByIdAsync<SupplierModel>(id);
            if (model != null)
            {
                foreach (RelatedSupplier relatedSupplier in includedObjects)
                {
                    switch (relatedSupplier)
                    {
                        case RelatedSupplier.Items:
                            model.Items = await GetByAsync<ItemModel, int>(new int[] { model.Id }, "SupplierID");
                            break;
                        case RelatedSupplier.ItemClasses:
                            model.ComponentItems = await GetByAsync<CompositeItemModel, int>(new int[] { model.Id }, "SupplierID");
                            break;
                        case RelatedSupplier.SupplierLists:
                            model.SuppliedItems = await GetByAsync<SuppliedItemModel, int>(new int[] { model.Id }, "SupplierID");
                            break;
                        case RelatedSupplier.Currency:
                            model.Currency = await GetByIdAsync<CurrencyModel>(model.CurrencyId);
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Searches suppliers by one text value and then loads the requested related data for all
        /// matches in bulk. Each related kind costs one query for the whole result, not one per
        /// supplier.
        /// </summary>
        public IList<SupplierModel> GetMulti(string criteriaSearch, params RelatedSupplier[] includedObjects)
        {
            // The same criteriaSearch value binds to all three parameters. SupplierName and
            // AccountNumber use LIKE, so a caller adds % wildcards for partial matches, while Code
            // is compared with equality.
            var sql = SqlBuilder.SelectCommand<SupplierModel>("SupplierName LIKE @SupplierName OR AccountNumber LIKE @AccountNumber OR Code = @Code");

            var models = GetBy<SupplierModel>(sql, new
            {
                SupplierName = criteriaSearch,
                AccountNumber = criteriaSearch,
                Code = criteriaSearch
            });

            // A null or empty result skips every related query and is returned as is.
            if (models != null && models.Count > 0)
            {
                foreach (RelatedSupplier relatedSupplier in includedObjects)
                {
                    switch (relatedSupplier)
                    {
                        case RelatedSupplier.Items:
                            // Fetches the children of every matched supplier at once, then splits
                            // them in memory. For example, suppliers 1 and 2 with items whose
                            // SupplierId values are 1, 1 and 2 give supplier 1 two items and
                            // supplier 2 one item. A supplier with no children gets an empty list,
                            // not null.
                            var items = GetBy<ItemModel, int>(models.Select(f => f.Id).ToArray(), "SupplierID");

                            foreach (var model in models)
                            {
                                model.Items = items.Where(f => f.SupplierId == model.Id).ToList();
                            }

                            break;
                        case RelatedSupplier.ItemClasses:
                            var compositeItems = GetBy<CompositeItemModel, int>(models.Select(f => f.Id).ToArray(), "SupplierID");

                            foreach (var model in models)
                            {
                                model.ComponentItems = compositeItems.Where(f => f.SupplierId == model.Id).ToList();
                            }
                            break;
                        case RelatedSupplier.SupplierLists:
                            var suppliedItems = GetBy<SuppliedItemModel, int>(models.Select(f => f.Id).ToArray(), "SupplierID");

                            foreach (var model in models)
                            {
                                model.SuppliedItems = suppliedItems.Where(f => f.SupplierId == model.Id).ToList();
                            }
                            break;
                        case RelatedSupplier.Currency:
                            // GroupBy removes repeated currency ids before querying. Suppliers
                            // with currency ids 3, 3 and 5 query only [3, 5], and the "ID" column
                            // is the match key.
                            var currencies = GetBy<CurrencyModel, int>(models.GroupBy(f => f.CurrencyId).Select(f => f.Key).ToArray(), "ID");
                            foreach (var model in models)
                            {
                                // A supplier whose CurrencyId has no matching row is left with a
                                // null Currency.
                                model.Currency = currencies.FirstOrDefault(f => f.Id == model.CurrencyId);
                            }
                            break;
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Has the same flow as GetMulti, except that all three columns, Code included, are
        /// compared with LIKE against criteriaSearch.
        /// </summary>
        public async Task<IList<SupplierModel>> GetMultiAsync(string criteriaSearch, params RelatedSupplier[] includedObjects)
        {
            var sql = SqlBuilder.SelectCommand<SupplierModel>("SupplierName LIKE @SupplierName OR AccountNumber LIKE @AccountNumber OR Code LIKE @Code");

            var models = await GetByAsync<SupplierModel>(sql, new
            {
                SupplierName = criteriaSearch,
                AccountNumber = criteriaSearch,
                Code = criteriaSearch
            });

            if (models != null && models.Count > 0)
            {
                foreach (RelatedSupplier relatedSupplier in includedObjects)
                {
                    switch (relatedSupplier)
                    {
                        case RelatedSupplier.Items:
                            var items = await GetByAsync<ItemModel, int>(models.Select(f => f.Id).ToArray(), "SupplierID");

                            foreach (var model in models)
                            {
                                model.Items = items.Where(f => f.SupplierId == model.Id).ToList();
                            }

                            break;
                        case RelatedSupplier.ItemClasses:
                            var compositeItems = await GetByAsync<CompositeItemModel, int>(models.Select(f => f.Id).ToArray(), "SupplierID");

                            foreach (var model in models)
                            {
                                model.ComponentItems = compositeItems.Where(f => f.SupplierId == model.Id).ToList();
                            }
                            break;
                        case RelatedSupplier.SupplierLists:
                            var suppliedItems = await GetByAsync<SuppliedItemModel, int>(models.Select(f => f.Id).ToArray(), "SupplierID");

                            foreach (var model in models)
                            {
                                model.SuppliedItems = suppliedItems.Where(f => f.SupplierId == model.Id).ToList();
                            }
                            break;
                        case RelatedSupplier.Currency:
                            var currencies = await GetByAsync<CurrencyModel, int>(models.GroupBy(f => f.CurrencyId).Select(f => f.Key).ToArray(), "ID");
                            foreach (var model in models)
                            {
                                model.Currency = currencies.FirstOrDefault(f => f.Id == model.CurrencyId);
                            }
                            break;
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Inserts a supplier with its currency and child collections and returns the new supplier
        /// id. It returns 0 when a before-event handler cancels or when validation fails.
        /// </summary>
        public int Create(SupplierModel model)
        {
            // Handlers get the model and a CancelEventArgs. Setting Cancel stops the create before
            // any validation or database work.
            if (Event_CreateBefore != null)
            {
                CancelEventArgs cancelEvent = new CancelEventArgs();
                Event_CreateBefore(model, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            // IsValid runs ahead of the constraint checks, so an invalid model never reaches them.
            if (!IsValid(model))
                return 0;

            // The flag passed to CheckUniqueConstraint is true throughout Create and false
            // throughout Update. SuppliedItems are validated in IsValid but get no
            // unique-constraint check here.
            if (model.NotNull())
                CheckUniqueConstraint(model, true);

            #region sub items
            if (model.Items.NotNull())
                CheckUniqueConstraint(model.Items, true);

            if (model.ComponentItems.NotNull())
                CheckUniqueConstraint(model.ComponentItems, true);

            if (model.Currency.NotNull())
                CheckUniqueConstraint(model.Currency, true);
            #endregion

            //Create uow
            var uow = _dataContext.CreateUnitOfWork();

            #region sub items
            // The currency is inserted before the supplier so that the new currency id can be
            // written to CurrencyId, and the supplier row then references it. A model with a null
            // Currency keeps the CurrencyId it already has.
            if (model.Currency != null)
            {
                model.CurrencyId = Add(model.Currency).ToInt();
            }
            #endregion

            // The result of Add is converted with ToInt where it is used, both to stamp the
            // children and as the return value.
            var result = Add(model);
            #region  Save sub items
            // Children are stamped with the new supplier id before AddRange, which is why they are
            // added after the supplier. Any SupplierId the caller had set on them is overwritten.
            // Empty or null collections are skipped.
            if (model.Items != null && model.Items.Count > 0)
            {
                model.Items.Each(f =>
                {
                    f.SupplierId = result.ToInt();
                });
                AddRange(model.Items);
            }

            if (model.ComponentItems != null && model.ComponentItems.Count > 0)
            {
                model.ComponentItems.Each(f =>
                {
                    f.SupplierId = result.ToInt();
                });
                AddRange(model.ComponentItems);
            }

            if (model.SuppliedItems != null && model.SuppliedItems.Count > 0)
            {
                model.SuppliedItems.Each(f =>
                {
                    f.SupplierId = result.ToInt();
                });
                AddRange(model.SuppliedItems);
            }
            #endregion

            // SaveChanges runs once, after all adds, so the currency, supplier and child writes
            // are committed together by the unit of work.
            uow.SaveChanges();

            // The after-event receives the model, whose CurrencyId and children's SupplierId
            // values are now set, and null event arguments.
            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Mirrors Create step for step. The before-event and validation stay synchronous, and the
        /// constraint checks and inserts are awaited in the same order.
        /// </summary>
        public async Task<int> CreateAsync(SupplierModel model)
        {
            if (Event_CreateBefore != null)
            {
                CancelEventArgs cancelEvent = new CancelEventArgs();
                Event_CreateBefore(model, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
                return 0;

            if (model.NotNull())
                await CheckUniqueConstraintAsync(model, true);
            #region sub items
            if (model.Items.NotNull())
                await CheckUniqueConstraintAsync(model.Items, true);

            if (model.ComponentItems.NotNull())
                await CheckUniqueConstraintAsync(model.ComponentItems, true);

            if (model.Currency.NotNull())
                await CheckUniqueConstraintAsync(model.Currency, true);
            #endregion

            //Create uow
            var uow = _dataContext.CreateUnitOfWork();

            #region sub items
            if (model.Currency != null)
            {
                // The awaited insert result is converted to the currency id before the supplier is
                // added, so the supplier row can reference it.
                model.CurrencyId = (await AddAsync(model.Currency)).ToInt();
            }
            #endregion

            var result = await AddAsync(model);
            #region  Save sub items
            if (model.Items != null && model.Items.Count > 0)
            {
                model.Items.Each(f =>
                {
                    f.SupplierId = result.ToInt();
                });
                await AddRangeAsync(model.Items);
            }

            if (model.ComponentItems != null && model.ComponentItems.Count > 0)
            {
                model.ComponentItems.Each(f =>
                {
                    f.SupplierId = result.ToInt();
                });
                await AddRangeAsync(model.ComponentItems);
            }

            if (model.SuppliedItems != null && model.SuppliedItems.Count > 0)
            {
                model.SuppliedItems.Each(f =>
                {
                    f.SupplierId = result.ToInt();
                });
                await AddRangeAsync(model.SuppliedItems);
            }
            #endregion

            // This commit is synchronous even in the async path.
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Updates the supplier and any attached currency and child rows, and returns the result of
        /// modifying the supplier itself. It returns 0 on cancellation or failed validation.
        /// </summary>
        public int Update(SupplierModel model)
        {
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs cancelEvent = new CancelEventArgs();
                Event_UpdateBefore(model, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            // The cancel, validation and unique-check steps match Create, with false passed to the
            // constraint checks.
            if (!IsValid(model))
                return 0;

            if (model.NotNull())
                CheckUniqueConstraint(model, false);

            #region sub items
            if (model.Items.NotNull())
                CheckUniqueConstraint(model.Items, false);

            if (model.ComponentItems.NotNull())
                CheckUniqueConstraint(model.ComponentItems, false);

            if (model.Currency.NotNull())
                CheckUniqueConstraint(model.Currency, false);
            #endregion

            var uow = _dataContext.CreateUnitOfWork();

            #region sub items
            // The currency is modified as supplied. Its id is not written back to CurrencyId, so
            // the supplier keeps whatever CurrencyId the model carries.
            if (model.Currency != null)
            {
                Modify(model.Currency);
            }
            #endregion

            #region Update sub items
            // Children are only modified, never added or removed, and their SupplierId is left as
            // the caller set it. Rows missing from the collection are left untouched.
            if (model.Items != null && model.Items.Count > 0)
            {
                ModifyRange(model.Items);
            }

            if (model.ComponentItems != null && model.ComponentItems.Count > 0)
            {
                ModifyRange(model.ComponentItems);
            }

            if (model.SuppliedItems != null && model.SuppliedItems.Count > 0)
            {
                ModifyRange(model.SuppliedItems);
            }
            #endregion

            // The supplier is modified after its related rows. Its result is what the method
            // returns, whatever the related modifications returned.
            var rsl = Modify(model);

            // All modifications are committed together here, before the after-event fires.
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return rsl;
        }

        /// <summary>
        /// Mirrors Update, with each modification awaited in the same order: currency, children,
        /// then supplier.
        /// </summary>
        public async Task<int> UpdateAsync(SupplierModel model)
        {
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs cancelEvent = new CancelEventArgs();
                Event_UpdateBefore(model, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
                return 0;

            if (model.NotNull())
                await CheckUniqueConstraintAsync(model, false);
            #region sub items
            if (model.Items.NotNull())
                await CheckUniqueConstraintAsync(model.Items, false);

            if (model.ComponentItems.NotNull())
                await CheckUniqueConstraintAsync(model.ComponentItems, false);

            if (model.Currency.NotNull())
                await CheckUniqueConstraintAsync(model.Currency, false);
            #endregion

            var uow = _dataContext.CreateUnitOfWork();

            #region sub items
            if (model.Currency != null)
            {
                await ModifyAsync(model.Currency);
            }
            #endregion

            #region Update sub items
            if (model.Items != null && model.Items.Count > 0)
            {
                await ModifyRangeAsync(model.Items);
            }

            if (model.ComponentItems != null && model.ComponentItems.Count > 0)
            {
                await ModifyRangeAsync(model.ComponentItems);
            }

            if (model.SuppliedItems != null && model.SuppliedItems.Count > 0)
            {
                await ModifyRangeAsync(model.SuppliedItems);
            }
            #endregion

            var rsl = await ModifyAsync(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return rsl;
        }

        /// <summary>
        /// Deletes one supplier by id and returns the result of Remove, or 0 when the id is not
        /// found or a handler cancels.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            // The row is loaded first so handlers and the constraint checks work on the stored
            // supplier rather than on the bare id.
            var model = GetById<SupplierModel>(id);
            var rsl = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs cancelEvent = new CancelEventArgs();
                    Event_DeleteBefore(model, cancelEvent);
                    if (cancelEvent.Cancel)
                    {
                        return 0;
                    }
                }

                #region CheckFKey
                // Without bForce, the composite item, item and supplied item tables are checked
                // for rows whose SupplierID is this supplier's id before anything is removed. With
                // bForce these checks are skipped and Remove runs directly.
                if (!bForce)
                {
                    CheckForeignKeyConstraint<CompositeItemModel>("SupplierID", model.Id);
                    CheckForeignKeyConstraint<ItemModel>("SupplierID", model.Id);
                    CheckForeignKeyConstraint<SuppliedItemModel>("SupplierID", model.Id);
                }
                #endregion

                // The unit of work is opened only after the checks pass. Nothing is written if the
                // before-event cancels or the method leaves earlier.
                var uow = _dataContext.CreateUnitOfWork();
                rsl = Remove(model);


                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return rsl;
        }

        /// <summary>
        /// Mirrors Delete by id. The load, the foreign key checks and the removal are awaited.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var model = await GetByIdAsync<SupplierModel>(id);
            var rsl = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs cancelEvent = new CancelEventArgs();
                    Event_DeleteBefore(model, cancelEvent);
                    if (cancelEvent.Cancel)
                    {
                        return 0;
                    }
                }

                #region CheckFKey
                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<CompositeItemModel>("SupplierID", model.Id);
                    await CheckForeignKeyConstraintAsync<ItemModel>("SupplierID", model.Id);
                    await CheckForeignKeyConstraintAsync<SuppliedItemModel>("SupplierID", model.Id);
                }
                #endregion

                var uow = _dataContext.CreateUnitOfWork();
                rsl = await RemoveAsync(model);

                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return rsl;
        }

        /// <summary>
        /// Deletes every supplier whose Code equals the given value and returns the RemoveRange
        /// result. The event handlers receive the whole list rather than a single SupplierModel.
        /// </summary>
        public int Delete(string code, bool bForce = false)
        {
            var sql = SqlBuilder.SelectCommand<SupplierModel>("Code = @Code");
            var models = GetBy<SupplierModel>(sql, new { Code = code });
            // Only a null result returns early. An empty list goes on through the before-event,
            // the key checks with no ids and RemoveRange with no rows.
            if (models == null)
                return 0;

            var rsl = 0;
            // Handlers can cancel the whole batch. There is no per-supplier cancellation.
            if (Event_DeleteBefore != null)
            {
                CancelEventArgs cancelEvent = new CancelEventArgs();
                Event_DeleteBefore(models, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            #region CheckFKey
            // Each check receives the ids of all matched suppliers as one list, so a reference to
            // any one of them is tested before any row is removed.
            if (!bForce)
            {
                CheckForeignKeyConstraint<CompositeItemModel, int>("SupplierID", models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<ItemModel, int>("SupplierID", models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<SuppliedItemModel, int>("SupplierID", models.Select(f => f.Id).ToList());
            }
            #endregion

            var uow = _dataContext.CreateUnitOfWork();
            rsl = RemoveRange(models);


            uow.SaveChanges();

            Event_Deleted?.Invoke(models, null);

            return rsl;
        }

        /// <summary>
        /// Mirrors Delete by code with awaited query, checks and removal. The SaveChanges call
        /// stays synchronous.
        /// </summary>
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
            var sql = SqlBuilder.SelectCommand<SupplierModel>("Code = @Code");
            var models = await GetByAsync<SupplierModel>(sql, new { Code = code });
            // As in the synchronous version, only a null result returns 0 here.
            if (models == null)
                return 0;

            if (Event_DeleteBefore != null)
            {
                CancelEventArgs cancelEvent = new CancelEventArgs();
                Event_DeleteBefore(models, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            #region CheckFKey
            if (!bForce)
            {
                await CheckForeignKeyConstraintAsync<CompositeItemModel, int>("SupplierID", models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<ItemModel, int>("SupplierID", models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<SuppliedItemModel, int>("SupplierID", models.Select(f => f.Id).ToList());
            }
            #endregion

            var uow = _dataContext.CreateUnitOfWork();
            var rsl = await RemoveRangeAsync(models);
            uow.SaveChanges();

            Event_Deleted?.Invoke(models, null);

            return rsl;
        }

        /// <summary>
        /// Returns false when the model is null or empty, or when any part fails its model-state
        /// check. The parts are checked in order: the supplier, ComponentItems, Items,
        /// SuppliedItems, then Currency. The first failure ends the check.
        /// </summary>
        private bool IsValid(SupplierModel model)
        {
            //Check null value
            if (model.IsNullOrEmpty())
                return false;

            //Validate model
            if (!ModelState(model).IsValidIfNoThrowException)
                return false;

            // Child collections and the currency are validated even when they will not be written,
            // so an invalid attached part blocks the whole create or update.
            if (!ModelState(model.ComponentItems).IsValidIfNoThrowException)
                return false;

            if (!ModelState(model.Items).IsValidIfNoThrowException)
                return false;

            if (!ModelState(model.SuppliedItems).IsValidIfNoThrowException)
                return false;

            if (!ModelState(model.Currency).IsValidIfNoThrowException)
                return false;

            return true;
        }
    }
}

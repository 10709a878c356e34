/*
 * Reads, creates, updates and deletes physical inventory rows through the BaseServiceV2 helpers,
 * and can attach each row's store and its entry rows. Reads fetch the main rows first.
 * LoadRelatedData then runs one extra query for each requested relation, reusing the read's WHERE
 * text and parameter object, and matches the results back by id. Each write follows the same
 * order: a before-event whose handler can cancel it (the method then returns 0), validation and
 * unique checks (skipped by delete), writes under a unit of work from _dataContext, SaveChanges,
 * and an after-event. SaveCalculatedData writes the inventory header and hands the same unit of
 * work to the entry service, so both are committed by one SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Its own members are the two SQL templates below and methods; _dataContext, the events and
    /// the data helpers such as Add, Modify, QueryBy and RemoveRange come from BaseServiceV2.
    /// </summary>
    public class PhysicalInventoryService: BaseServiceV2
    {
        #region Constructors
        public PhysicalInventoryService()
            : base()
        {
        }
        /// <summary>
        /// The connection string goes straight to the base constructor; the parameterless form
        /// calls base() with none.
        /// </summary>
        public PhysicalInventoryService(string connectionString)
            : base(connectionString)
        {
        }
        #endregion
        
        #region Queries
        /// <summary>
        /// {0} receives the caller's WHERE text, which must use PhysicalInventory columns because
        /// that is the FROM table. The LEFT JOIN gives one row per matching inventory, so two
        /// inventories on the same store return that store twice, and an inventory without a store
        /// returns null Store columns.
        /// </summary>
        private const string GetRelatedStoresQuery = @"
            SELECT Store.* FROM PhysicalInventory 
            LEFT JOIN Store ON Store.ID = PhysicalInventory.StoreID 
            WHERE {0}";
        /// <summary>
        /// The INNER JOIN gives one row per entry and skips inventories that have none. With the
        /// same {0} filter as the main read, it returns the entries of the same inventories.
        /// </summary>
        private const string GetRelatedPhysicalInventoryEntriesQuery = @"
            SELECT physicalInventoryEntry.* FROM PhysicalInventory 
            INNER JOIN physicalInventoryEntry ON physicalInventoryEntry.PhysicalInventoryID = PhysicalInventory.ID 
            WHERE {0}";
        #endregion

        #region Basic Methods

        #region [ Get/GetAsync ]

        /// <summary>
        /// The filter is qualified as PhysicalInventory.ID because the related queries join Store,
        /// which has its own ID column. With no includedObjects, only the main row is returned.
        /// </summary>
        public PhysicalInventoryModel Get(int id, params RelatedPhysicalInventory[] includedObjects)
        {
            var model = GetById<PhysicalInventoryModel>(id);
            LoadRelatedData(model, "PhysicalInventory.ID = @ID", new { ID = id }, includedObjects);
            return model;
        }

        public async Task<PhysicalInventoryModel> GetAsync(int id, params RelatedPhysicalInventory[] includedObjects)
        {
            var model = await GetByIdAsync<PhysicalInventoryModel>(id);
            // The single-model overload returns the first element of a list that wraps this model,
            // so model is reassigned to the same instance.
            model = await LoadRelatedDataAsync(model, "PhysicalInventory.ID = @ID", new { ID = id }, includedObjects);
            return model;
        }
        #endregion

        #region [ GetMulti/GetMultiAsync ]

        /// <summary>
        /// criteriaSearch is bound unchanged to both LIKE parameters, so any % or _ wildcards come
        /// from the caller. For example, "INV" matches only the exact code or description INV,
        /// while "INV%" also matches INV-002.
        /// </summary>
        public IList<PhysicalInventoryModel> GetMulti(string criteriaSearch, params RelatedPhysicalInventory[] includedObjects)
        {
            var query = SqlBuilder.SelectCommand<PhysicalInventoryModel>(@"Code LIKE @Code OR Description LIKE @Description");
            var model = GetBy<PhysicalInventoryModel>(query, new { Code = criteriaSearch, Description = criteriaSearch }, CommandType.Text);
            // The same condition is repeated with table-qualified columns, so the related queries
            // select rows for the same inventories as the main read.
            LoadRelatedData(model, "PhysicalInventory.Code LIKE @Code OR PhysicalInventory.Description LIKE @Description", new { Code = criteriaSearch, Description = criteriaSearch }, includedObjects);
            return model;
        }

        /// <summary>
        /// Only PhysicalInventoryEntries is handled here; Store and any other requested value are
        /// skipped.
        /// </summary>
        public IList<PhysicalInventoryModel> GetMultiOld(string criteriaSearch, params RelatedPhysicalInventory[] includedObjects)
        {
            var query = SqlBuilder.SelectCommand<PhysicalInventoryModel>(@"Code LIKE @Code OR Description LIKE @Description");
            var model = GetBy<PhysicalInventoryModel>(query, new { Code = criteriaSearch, Description = criteriaSearch }, CommandType.Text);
            foreach(RelatedPhysicalInventory includeObject in includedObjects)
            {
                if (includeObject == RelatedPhysicalInventory.PhysicalInventoryEntries)
                {
                    // One query fetches every entry whose PhysicalInventoryID is among the
                    // returned ids. The rows are then split per inventory in memory.
                    var physicalInventoryEntryModels = GetBy<PhysicalInventoryEntryModel, int>(model.Select(x => x.Id).ToArray(), "PhysicalInventoryID");
                    foreach (var item in model)
                    {
                        item.PhysicalInventoryEntries = physicalInventoryEntryModels.Where(x => x.PhysicalInventoryId == item.Id).ToList();
                    }
                }
            }
            return model;
        }

        public async Task<IList<PhysicalInventoryModel>> GetMultiAsync(string criteriaSearch, params RelatedPhysicalInventory[] includedObjects)
        {
            var query = SqlBuilder.SelectCommand<PhysicalInventoryModel>(@"Code LIKE @Code OR Description LIKE @Description");
            var model = await GetByAsync<PhysicalInventoryModel>(query, new { Code = criteriaSearch, Description = criteriaSearch }, CommandType.Text);
            model = await LoadRelatedDataAsync(model, "PhysicalInventory.Code LIKE @Code OR PhysicalInventory.Description LIKE @Description", new { Code = criteriaSearch, Description = criteriaSearch }, includedObjects);
            return model;
        }

        #endregion

        #region [ LoadRelatedData/LoadRelatedDataAsync ]

        /// <summary>
        /// Wraps the model in a one-element list, so the list overload takes its Count == 1 branch
        /// for entries.
        /// </summary>
        public void LoadRelatedData(PhysicalInventoryModel model, string filterCondition = "", object parameters = null, params RelatedPhysicalInventory[] includedObjects)
        {
            LoadRelatedData(new List<PhysicalInventoryModel>() { model }, filterCondition, parameters, includedObjects);
        }

        /// <summary>
        /// A null or empty list returns without any query. Each element of includedObjects runs its
        /// own query, so a repeated value runs the query again and overwrites the first result.
        /// </summary>
        public void LoadRelatedData(IList<PhysicalInventoryModel> models, string filterCondition = "", object parameters = null, params RelatedPhysicalInventory[] includedObjects)
        {
            if (models != null && models.Count > 0)
            {
                foreach(RelatedPhysicalInventory includeObject in includedObjects)
                {
                    switch (includeObject)
                    {
                        case RelatedPhysicalInventory.Store:
                            // filterCondition is placed into the SQL text by string.Format, while
                            // its values travel in parameters. The condition must therefore use
                            // only the @ names that parameters supplies.
                            var storeModels = QueryBy<StoreModel>(string.Format(GetRelatedStoresQuery, filterCondition), parameters);
                            foreach (var model in models)
                            {
                                // Stores are matched by StoreId. A model with no matching store
                                // row gets null.
                                model.Store = storeModels.FirstOrDefault(x => x.Id == model.StoreId);
                            }
                            break;
                        case RelatedPhysicalInventory.PhysicalInventoryEntries:
                            var physicalInventoryEntryModels = QueryBy<PhysicalInventoryEntryModel>(string.Format(GetRelatedPhysicalInventoryEntriesQuery, filterCondition), parameters);
                            // With one model, every returned entry row is assigned to it without
                            // checking PhysicalInventoryId, so the filter must select only that
                            // inventory.
                            if (models.Count == 1)
                            {
                                models.First().PhysicalInventoryEntries = physicalInventoryEntryModels;
                            }
                            else if (models.Count > 1)
                            {
                                foreach (var model in models)
                                {
                                    // With several models, rows are split by PhysicalInventoryId.
                                    // For example, entries for inventories 5, 5 and 7 give model 5
                                    // two entries and model 7 one, and a model with none gets an
                                    // empty list.
                                    model.PhysicalInventoryEntries = physicalInventoryEntryModels.Where(x => x.PhysicalInventoryId == model.Id).ToList();
                                }
                            }
                            break;
                    }
                }
            }
        }

        public async Task<PhysicalInventoryModel> LoadRelatedDataAsync(PhysicalInventoryModel model, string filterCondition = "", object parameters = null, params RelatedPhysicalInventory[] includedObjects)
        {
            var models = await LoadRelatedDataAsync(new List<PhysicalInventoryModel>() { model }, filterCondition, parameters, includedObjects);
            return models.FirstOrDefault();
        }

        /// <summary>
        /// Same steps as the synchronous list overload, each query awaited. It returns the list it
        /// was given, or the null or empty list unchanged.
        /// </summary>
        public async Task<IList<PhysicalInventoryModel>> LoadRelatedDataAsync(IList<PhysicalInventoryModel> models, string filterCondition = "", object parameters = null, params RelatedPhysicalInventory[] includedObjects)
        {
            if (models != null && models.Count > 0)
            {
                foreach (RelatedPhysicalInventory includeObject in includedObjects)
                {
                    switch (includeObject)
                    {
                        case RelatedPhysicalInventory.Store:
                            var storeModels = await QueryByAsync<StoreModel>(string.Format(GetRelatedStoresQuery, filterCondition), parameters);
                            foreach (var model in models)
                            {
                                model.Store = storeModels.FirstOrDefault(x => x.Id == model.StoreId);
                            }
                            break;
                        case RelatedPhysicalInventory.PhysicalInventoryEntries:
                            var physicalInventoryEntryModels = await QueryByAsync<PhysicalInventoryEntryModel>(string.Format(GetRelatedPhysicalInventoryEntriesQuery, filterCondition), parameters);
                            if (models.Count == 1)
                            {
                                models.First().PhysicalInventoryEntries = physicalInventoryEntryModels;
                            }
                            else if (models.Count > 1)
                            {
                                foreach (var model in models)
                                {
                                    model.PhysicalInventoryEntries = physicalInventoryEntryModels.Where(x => x.PhysicalInventoryId == model.Id).ToList();
                                }
                            }
                            break;
                    }
                }
            }
            return models;
        }

        #endregion

        #region [ Create/CreateAsync ]

        /// <summary>
        /// Returns the new inventory id, or 0 when a CreateBefore handler sets Cancel or IsValid
        /// fails. The handler runs before validation, so changes it makes to the model are
        /// validated.
        /// </summary>
        public int Create(PhysicalInventoryModel model)
        {
            if (Event_CreateBefore != null)
            {
                var eCreateBefore = new CancelEventArgs();
                Event_CreateBefore(model, eCreateBefore);
                if (eCreateBefore.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model))
            {
                // true is the create flag for the unique check; Update passes false for the same
                // checks.
                CheckUniqueConstraint(model, true);
            }

            if (Check.NotNull(model.Store))
            {
                CheckUniqueConstraint(model.Store, true);
            }

            var uow = _dataContext.CreateUnitOfWork();
            if (model.Store != null)
            {
                
                // The store is added before the inventory so its new id can be written into
                // StoreId first.
                model.StoreId = Add(model.Store).ToInt();
            }
            
            var result = Add(model);
            
            if (model.PhysicalInventoryEntries != null && model.PhysicalInventoryEntries.Count > 0)
            {
                // Every entry receives the new inventory's id before insertion, replacing any
                // PhysicalInventoryId it already carried.
                model.PhysicalInventoryEntries.Each(x=> x.PhysicalInventoryId = result.ToInt());
                // The cast to the concrete UnitOfWork is needed to reach its Transaction, which
                // AddRange receives.
                AddRange(model.PhysicalInventoryEntries, ((UnitOfWork)uow).Transaction);
            }
            uow.SaveChanges();

            if (Event_Created != null)
            {
                // Created fires only after SaveChanges returns, with the model as sender and null
                // arguments.
                Event_Created(model, null);
            }

            return result.ToInt();
        }

        /// <summary>
        /// Follows the same order as Create, with awaited unique checks and inserts. It returns 0
        /// in the same cases.
        /// </summary>
        public async Task<int> CreateAsync(PhysicalInventoryModel model)
        {
            if (Event_CreateBefore != null)
            {
                var eCreateBefore = new CancelEventArgs();
                Event_CreateBefore(model, eCreateBefore);
                if (eCreateBefore.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model))
            {
                await CheckUniqueConstraintAsync(model, true);
            }

            if (Check.NotNull(model.Store))
            {
                await CheckUniqueConstraintAsync(model.Store, true);
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            if (model.Store != null)
            {
                var storeId = await AddAsync(model.Store);
                model.StoreId = storeId.ToInt();
            }
            
            var result = await AddAsync(model);
            if (model.PhysicalInventoryEntries != null && model.PhysicalInventoryEntries.Count > 0)
            {
                model.PhysicalInventoryEntries.Each(x=> x.PhysicalInventoryId = result.ToInt());
                await AddRangeAsync(model.PhysicalInventoryEntries);
            }
            uow.SaveChanges();

            if (Event_Created != null)
            {
                Event_Created(model, null);
            }

            return result.ToInt();

        }

        #endregion

        #region [Update/UpdateAsync]

        /// <summary>
        /// Returns the value from Modify for the inventory row, or 0 for an empty model, a
        /// cancelled UpdateBefore or a failed IsValid. Unlike Create, it does not write
        /// PhysicalInventoryEntries.
        /// </summary>
        public int Update(PhysicalInventoryModel model)
        {
            // Checked before the event, so UpdateBefore handlers never receive an empty model.
            if (model.IsNullOrEmpty())
            {
                return 0;
            }

            if (Event_UpdateBefore != null)
            {
                var eUpdateBefore = new CancelEventArgs();
                Event_UpdateBefore(model, eUpdateBefore);
                if (eUpdateBefore.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model))
            {
                CheckUniqueConstraint(model, false);
            }

            if (Check.NotNull(model.Store))
            {
                CheckUniqueConstraint(model.Store, false);
            }

            var uow = _dataContext.CreateUnitOfWork();
            if (Check.NotNull(model.Store))
            {
                // The attached store is modified before the inventory. The returned value counts
                // only the inventory's Modify.
                Modify(model.Store);
            }
            var result = Modify(model);
            uow.SaveChanges();

            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }

            return result;
        }

        /// <summary>
        /// Same order and return values as Update, with awaited checks and writes.
        /// </summary>
        public async Task<int> UpdateAsync(PhysicalInventoryModel model)
        {
            if (model.IsNullOrEmpty())
            {
                return 0;
            }

            if (Event_UpdateBefore != null)
            {
                var eUpdateBefore = new CancelEventArgs();
                Event_UpdateBefore(model, eUpdateBefore);
                if (eUpdateBefore.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model))
            {
                await CheckUniqueConstraintAsync(model, false);
            }

            if (Check.NotNull(model.Store))
            {
                await CheckUniqueConstraintAsync(model.Store, false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            if (Check.NotNull(model.Store))
            {
                await ModifyAsync(model.Store);
            }

            var result = await ModifyAsync(model);
            uow.SaveChanges();

            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }

            return result;

        }

        #endregion

        #region [ Delete/DeleteAsync ]

        /// <summary>
        /// Loads the matching rows before deleting them, so the events receive the actual rows and
        /// the foreign-key check receives their ids. Only a null result returns 0 at once; an empty
        /// list still goes through the events and RemoveRange.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var query = SqlBuilder.SelectCommand<PhysicalInventoryModel>("ID = @__p1");
            var models = GetBy<PhysicalInventoryModel>(query, new { @__p1 = id }, CommandType.Text);

            if (models != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var eDeleteBefore = new CancelEventArgs();
                    Event_DeleteBefore(models, eDeleteBefore);
                    if (eDeleteBefore.Cancel)
                    {
                        return 0;
                    }
                }

                if (!bForce)
                {
                    // Checks PhysicalInventoryID in the entry table against the found ids. With
                    // bForce true, the rows are removed without this check.
                    CheckForeignKeyConstraint<PhysicalInventoryEntryModel, Int32>("PhysicalInventoryID", models.Select(f => f.Id).ToList());
                }

                var uow = _dataContext.CreateUnitOfWork();
                // The returned value is whatever RemoveRange reports, and it is returned after
                // Deleted fires.
                var result = RemoveRange(models);
                uow.SaveChanges();

                if (Event_Deleted != null)
                {
                    Event_Deleted(models, null);
                }

                return result;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same steps as Delete by id, with the lookup, the foreign-key check and the removal
        /// awaited.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var query = SqlBuilder.SelectCommand<PhysicalInventoryModel>("ID = @__p1");
            var models = await GetByAsync<PhysicalInventoryModel>(query, new { @__p1 = id }, CommandType.Text);

            if (models != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var eDeleteBefore = new CancelEventArgs();
                    Event_DeleteBefore(models, eDeleteBefore);
                    if (eDeleteBefore.Cancel)
                    {
                        return 0;
                    }
                }

                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<PhysicalInventoryEntryModel, Int32>("PhysicalInventoryID", models.Select(f => f.Id).ToList());
                }

                var uow = _dataContext.CreateUnitOfWork();

                var result = await RemoveRangeAsync(models);
                uow.SaveChanges();

                if (Event_Deleted != null)
                {
                    Event_Deleted(models, null);
                }

                return result;
            }
            else
            {
                return 0;
            }

        }

        /// <summary>
        /// Code is matched by equality, so all rows sharing a code are deleted together and passed
        /// to the events as one list.
        /// </summary>
        public int Delete(string code, bool bForce = false)
        {
            var query = SqlBuilder.SelectCommand<PhysicalInventoryModel>("Code = @__p1");
            var models = GetBy<PhysicalInventoryModel>(query, new { @__p1 = code }, CommandType.Text);
            
            if (models != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var eDeleteBefore = new CancelEventArgs();
                    Event_DeleteBefore(models, eDeleteBefore);
                    if (eDeleteBefore.Cancel)
                    {
                        return 0;
                    }
                }

                if (!bForce)
                {
                    CheckForeignKeyConstraint<PhysicalInventoryEntryModel, Int32>("PhysicalInventoryID", models.Select(f => f.Id).ToList());
                }

                var uow = _dataContext.CreateUnitOfWork();
                var result = RemoveRange(models);
                uow.SaveChanges();

                if (Event_Deleted != null)
                {
                    Event_Deleted(models, null);
                }

                return result;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same steps as Delete by code, with each data call awaited.
        /// </summary>
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
            var query = SqlBuilder.SelectCommand<PhysicalInventoryModel>("Code = @__p1");
            var models = await GetByAsync<PhysicalInventoryModel>(query, new { @__p1 = code }, CommandType.Text);

            if (models != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var eDeleteBefore = new CancelEventArgs();
                    Event_DeleteBefore(models, eDeleteBefore);
                    if (eDeleteBefore.Cancel)
                    {
                        return 0;
                    }
                }

                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<PhysicalInventoryEntryModel, Int32>("PhysicalInventoryID", models.Select(f => f.Id).ToList());
                }

                var uow = _dataContext.CreateUnitOfWork();

                var result = await RemoveRangeAsync(models);
                uow.SaveChanges();

                if (Event_Deleted != null)
                {
                    Event_Deleted(models, null);
                }

                return result;
            }
            else
            {
                return 0;
            }

        }

        #endregion
        #endregion

        #region Extended Methods

        /// <summary>
        /// Runs caller-built SQL text unchanged between creating a unit of work and SaveChanges.
        /// The method adds no statement of its own and discards the result of ExecuteNonQuery.
        /// </summary>
        public void UpdateItemLastCounted(string commandText)
        {
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            ExecuteNonQuery(commandText, CommandType.Text);

            uow.SaveChanges();
        }
        /// <summary>
        /// The body is identical to UpdateItemLastCounted, so commandText alone decides what is
        /// updated.
        /// </summary>
        public void UpdateItemLastCountedAndQty(string commandText)
        {
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            ExecuteNonQuery(commandText, CommandType.Text);

            uow.SaveChanges();
        }

        /// <summary>
        /// Updates a PhysicalInventory, PhysicalInventoryEntry and ItemEntity within a single transaction.
        /// </summary>
        /// <param name="model">The PhysicalInventory model to be updated.</param>
        /// <param name="itemsUpdated">The list of ItemModel objects to be saved as PhysicalInventoryEntry.</param>
        /// <param name="keyColumn">The key column used to uniquely identify PhysicalInventoryEntry records (e.g., "PhysicalInventoryId, ItemConversionId").</param>
        /// <param name="columnsToUpdate">The list of columns to be updated on matched records (e.g., "LastQtyCounted", "LastCounted").</param>
        /// <param name="inventoryTransferLogsInserted">The list of InventoryTransferLogModel objects to be inserted.</param>
        /// <param name="inventoryTransferLogsInsertedResult">The resulting list of inserted InventoryTransferLogModel example additioanl LogID or LogNumber objects.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="model"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown when <paramref name="itemsUpdated"/> is null or empty, <paramref name="keyColumn"/> is null or empty, or <paramref name="columnsToUpdate"/> is null or empty.</exception>
        /// <exception cref="InvalidOperationException">Thrown when the UnitOfWork creation fails or the update operation encounters an error.</exception>
        public void SaveCalculatedData(PhysicalInventoryModel model, ICollection<ItemModel> itemsUpdated, string keyColumn, List<string> columnsToUpdate, ICollection<InventoryTransferLogModel> inventoryTransferLogsInserted, out IList<InsertedResult> inventoryTransferLogsInsertedResult)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model), "PhysicalInventoryModel cannot be null.");
            }

            if (itemsUpdated == null || itemsUpdated.Count == 0)
            {
                throw new ArgumentException("List itemsUpdated cannot be null or empty.", nameof(itemsUpdated));
            }

            if (string.IsNullOrWhiteSpace(keyColumn))
            {
                throw new ArgumentException("Key column must be specified.", nameof(keyColumn));
            }

            if (columnsToUpdate == null || columnsToUpdate.Count == 0)
            {
                throw new ArgumentException("Columns to update must be specified.", nameof(columnsToUpdate));
            }

            // The as-cast yields null if the context returns another IUnitOfWork type. The
            // concrete UnitOfWork is what the entry service receives and what the catch block
            // inspects for a Transaction.
            var uow = _dataContext.CreateUnitOfWork() as UnitOfWork;
            if (uow == null)
            {
                throw new InvalidOperationException("Failed to create a valid UnitOfWork.");
            }

            try
            {
                // The return value is discarded, so a cancelled UpdateBefore or a failed
                // validation, which both return 0, does not stop the entry save that follows.
                UpdatePhysicalInventory(model);
                // The entry service is reached through MELDADEXStoreEntityFramework.Instance and
                // receives this unit of work. It also sets the out parameter, which is never
                // assigned if it throws first.
                MELDADEXStoreEntityFramework.Instance.PhysicalInventoryEntryService.SaveCalculatedData(uow, itemsUpdated, keyColumn, columnsToUpdate, inventoryTransferLogsInserted, out inventoryTransferLogsInsertedResult);
                // This SaveChanges is the only commit in the method, because
                // UpdatePhysicalInventory calls none.
                uow.SaveChanges();
            }
            catch (Exception ex)
            {
                // Rollback runs only when the unit of work opened a transaction. Disposing it rolls
                // back and takes it off the context, so later commands do not join the ended one.
                if (uow.Transaction != null)
                {
                    try
                    {
                        uow.Dispose();
                    }
                    catch (Exception rollbackEx)
                    {
                        // A failed rollback throws this exception instead, with rollbackEx as its
                        // inner exception; the earlier exception ex is not attached.
                        throw new InvalidOperationException("Rollback failed.", rollbackEx);
                    }
                }
                // Every other failure is wrapped in InvalidOperationException, with the original
                // exception kept as the inner exception.
                throw new InvalidOperationException("Update operation failed.", ex);
            }
        }
        /// <summary>
        /// Runs the same checks, events and writes as Update, but creates no unit of work and calls
        /// no SaveChanges. The commit is left to the caller, as SaveCalculatedData does.
        /// </summary>
        private int UpdatePhysicalInventory(PhysicalInventoryModel model)
        {
            if (model.IsNullOrEmpty())
            {
                return 0;
            }

            if (Event_UpdateBefore != null)
            {
                var eUpdateBefore = new CancelEventArgs();
                Event_UpdateBefore(model, eUpdateBefore);
                if (eUpdateBefore.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model))
            {
                CheckUniqueConstraint(model, false);
            }

            if (Check.NotNull(model.Store))
            {
                CheckUniqueConstraint(model.Store, false);
            }

            if (Check.NotNull(model.Store))
            {
                Modify(model.Store);
            }
            var result = Modify(model);

            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }

            return result;
        }
        #endregion
        /// <summary>
        /// IsValidIfNoThrowException is taken as the result for the inventory and, when one is
        /// attached, its store. The first failure returns false, so the store is not checked when
        /// the inventory fails.
        /// </summary>
        private bool IsValid(PhysicalInventoryModel model)
        {
            if (!ModelState(model).IsValidIfNoThrowException) return false;

            if (model.Store != null && !ModelState(model.Store).IsValidIfNoThrowException) return false;

            return true;

        }
    }
}

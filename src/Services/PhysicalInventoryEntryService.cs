/*
 * Reads, writes and deletes physical inventory entry rows through the BaseServiceV2 helpers, and
 * can fill in each entry's store, physical inventory, reason code and item. The read paths return
 * bare rows; a caller that wants related objects names them, and LoadRelatedData fetches each kind
 * with one id-array lookup and matches the results back by id. Create and Update follow the same
 * sequence: raise a cancellable before-event, validate, check unique constraints, write any
 * attached related objects, write the entry, call SaveChanges on a unit of work, then raise an
 * after-event. SaveCalculatedData works inside a transaction the caller supplies. It updates item
 * rows in batches and then bulk-inserts inventory transfer logs through a temp table, copying the
 * new ids back onto the log models.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Returns 0 rather than throwing when an event handler cancels, validation fails or no row is
    /// found, so callers must treat 0 as "nothing written".
    /// </summary>
    public class PhysicalInventoryEntryService : BaseServiceV2
    {
        public PhysicalInventoryEntryService() { }
        /// <summary>
        /// Passes the connection string to the base service, which owns the data context used by
        /// every method here.
        /// </summary>
        public PhysicalInventoryEntryService(string connectionString) : base(connectionString) { }

        /// <summary>
        /// Puts the single model into a list so it can go through the shared LoadRelatedData. The
        /// list holds the same reference that is returned, so the related objects set there show up
        /// on the result.
        /// </summary>
        public PhysicalInventoryEntryModel Get(int id, params RelatedPhysicalInventoryEntry[] includedObjects)
        {
            var model = this.GetById<PhysicalInventoryEntryModel>(id);
            IList<PhysicalInventoryEntryModel> models = new List<PhysicalInventoryEntryModel> { model };
            LoadRelatedData(ref models, includedObjects);
            return model;
        }

        public IList<PhysicalInventoryEntryModel> GetMulti(string criteriaSearch, params RelatedPhysicalInventoryEntry[] includedObjects)
        {
            string strSQL = SqlBuilder.SelectCommand<PhysicalInventoryEntryModel>("BinLocation LIKE @BinLocation");
            IList<PhysicalInventoryEntryModel> models = this.GetBy<PhysicalInventoryEntryModel>(strSQL, new { BinLocation = criteriaSearch });
            LoadRelatedData(ref models, includedObjects);
            return models;
        }

        /// <summary>
        /// Load lazy data
        /// </summary>
        /// <param name="models"></param>
        /// <param name="includedObjects"></param>
        public void LoadRelatedData(ref IList<PhysicalInventoryEntryModel> models, params RelatedPhysicalInventoryEntry[] includedObjects)
        {
            // An empty or null list returns before any lookup, so no query is ever built from an
            // empty id array.
            if (models == null || models.Count == 0)
            {
                return;
            }

            // Each requested relation costs one lookup, no matter how many entries there are. A
            // relation listed twice is fetched and assigned twice, and values not handled below
            // fall to the default case and are ignored.
            foreach (var RelatedObject in includedObjects)
            {
                switch (RelatedObject)
                {
                    case RelatedPhysicalInventoryEntry.Store:
                        // GroupBy on StoreId yields distinct keys, so entries with StoreId 3, 3, 7
                        // request only ids [3, 7]. Each entry then picks its store by id and gets
                        // null when none came back.
                        var Stores = this.GetById<StoreModel>(models.GroupBy(x => x.StoreId).Select(x => x.Key).ToArray());
                        foreach (var item in models)
                        {
                            item.Store = Stores.FirstOrDefault(x => x.Id == item.StoreId);
                        }
                        break;
                    case RelatedPhysicalInventoryEntry.PhysicalInventory:
                        // Same distinct-id fetch and match as for stores, keyed on
                        // PhysicalInventoryId.
                        var PhysicalInventorys = this.GetById<PhysicalInventoryModel>(models.GroupBy(x => x.PhysicalInventoryId).Select(x => x.Key).ToArray());
                        foreach (var item in models)
                        {
                            item.PhysicalInventory = PhysicalInventorys.FirstOrDefault(x => x.Id == item.PhysicalInventoryId);
                        }
                        break;
                    case RelatedPhysicalInventoryEntry.ReasonCode:
                        // Same pattern keyed on ReasonCodeId. An entry whose reason code is not in
                        // the result ends up with ReasonCode null.
                        var ReasonCodes = this.GetById<ReasonCodeModel>(models.GroupBy(x => x.ReasonCodeId).Select(x => x.Key).ToArray());
                        foreach (var item in models)
                        {
                            item.ReasonCode = ReasonCodes.FirstOrDefault(x => x.Id == item.ReasonCodeId);
                        }
                        break;
                    case RelatedPhysicalInventoryEntry.Item:
                        // Same pattern keyed on ItemId. The loop variable item is the entry, and
                        // Items holds the fetched item models.
                        var Items = this.GetById<ItemModel>(models.GroupBy(x => x.ItemId).Select(x => x.Key).ToArray());
                        foreach (var item in models)
                        {
                            item.Item = Items.FirstOrDefault(x => x.Id == item.ItemId);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Creates the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public int Create(PhysicalInventoryEntryModel model)
        {
            // The before-event is raised only when a handler is attached. The handler gets the
            // model and a CancelEventArgs, and setting Cancel makes Create return 0 before
            // anything is validated or written.
            if (Event_CreateBefore != null)
            {
                var evt = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, evt);

                if (evt.Cancel)
                {
                    return 0;
                }
            }

            // IsValid checks the entry and every attached related object, so one invalid store or
            // item also blocks the entry.
            if (IsValid(model) == false)
            {
                return 0;
            }

            // Here the entry's constraint check is called with only the model, while Update passes
            // an extra false.
            if (model.NotNull())
            {
                this.CheckUniqueConstraint(model);
            }

            if (model.Store.NotNull())
            {
                this.CheckUniqueConstraint(model.Store);
            }

            if (model.PhysicalInventory.NotNull())
            {
                this.CheckUniqueConstraint(model.PhysicalInventory);
            }

            if (model.ReasonCode.NotNull())
            {
                this.CheckUniqueConstraint(model.ReasonCode);
            }

            if (model.Item.NotNull())
            {
                this.CheckUniqueConstraint(model.Item);
            }

            // The unit of work is created before the related rows and the entry are added, and
            // SaveChanges runs only after the last Add.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            // Related objects are inserted before the entry so their new ids can fill its foreign
            // keys. A new Store whose Add returns 12 sets StoreId to 12 before the entry row is
            // added.
            if (model.Store != null)
            {
                model.StoreId = this.Add<StoreModel>(model.Store).ToInt();
            }

            if (model.PhysicalInventory != null)
            {
                model.PhysicalInventoryId = this.Add<PhysicalInventoryModel>(model.PhysicalInventory).ToInt();
            }

            if (model.ReasonCode != null)
            {
                model.ReasonCodeId = this.Add<ReasonCodeModel>(model.ReasonCode).ToInt();
            }

            if (model.Item != null)
            {
                model.ItemId = this.Add<ItemModel>(model.Item).ToInt();
            }

            // The value from Add is converted with ToInt and returned as Create's result once
            // SaveChanges has run.
            var result = Add(model);
            uow.SaveChanges();
            // The after-event fires only after SaveChanges and receives null as its event
            // argument.
            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Creates the specified collection of models.
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public IList<int> Create(ICollection<PhysicalInventoryEntryModel> models)
        {
            // The batch overload skips events, validation, constraint checks and related-object
            // inserts. It passes the unit of work's transaction to AddRange and returns the ids
            // AddRange produces.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            var ids = AddRange(models, (uow as UnitOfWork).Transaction);
            uow.SaveChanges();
            return ids;
        }

        /// <summary>
        /// Modifies the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public int Update(PhysicalInventoryEntryModel model)
        {
            // An empty model returns 0 before the before-event is raised.
            if (model.IsNullOrEmpty())
            {
                return 0;
            }

            if (Event_UpdateBefore != null)
            {
                var evt = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, evt);

                if (evt.Cancel)
                {
                    return 0;
                }
            }

            if (IsValid(model) == false)
            {
                return 0;
            }

            if (model.NotNull())
            {
                // The entry's constraint check gets false as a second argument, unlike the call in
                // Create.
                this.CheckUniqueConstraint(model, false);
            }

            if (model.Store.NotNull())
            {
                this.CheckUniqueConstraint(model.Store);
            }

            if (model.PhysicalInventory.NotNull())
            {
                this.CheckUniqueConstraint(model.PhysicalInventory);
            }

            if (model.ReasonCode.NotNull())
            {
                this.CheckUniqueConstraint(model.ReasonCode);
            }

            if (model.Item.NotNull())
            {
                this.CheckUniqueConstraint(model.Item);
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            // Attached related objects are written with Modify here, whereas Create uses Add and
            // copies the new ids into the foreign keys.
            if (model.Store.NotNull())
            {
                this.Modify(model.Store);
            }
            if (model.PhysicalInventory.NotNull())
            {
                this.Modify(model.PhysicalInventory);
            }
            if (model.ReasonCode.NotNull())
            {
                this.Modify(model.ReasonCode);
            }
            if (model.Item.NotNull())
            {
                this.Modify(model.Item);
            }

            // Returns whatever Modify reports for the entry itself. The related-object results are
            // not included.
            var result = this.Modify(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Deletes the models matching the specified criteria.
        /// </summary>
        /// <param name="deleteCriteria">The delete criteria.</param>
        /// <param name="parameters">The query parameters.</param>
        /// <returns></returns>
        public int Delete(string deleteCriteria, object parameters = null)
        {
            // deleteCriteria becomes the condition of the generated DELETE, and values are
            // supplied through parameters. For example, "BinLocation = @Bin" with new { Bin =
            // "A-1" }.
            string strSQL = SqlBuilder.Delete<PhysicalInventoryEntryModel>(deleteCriteria);
            return Remove<PhysicalInventoryEntryModel>(strSQL, parameters);
        }

        public int Delete(int id, bool bForce = false)
        {
            // Loads the matching rows first so the before- and after-delete events receive the
            // actual entities. No match returns 0 without raising either event.
            string strSQL = SqlBuilder.SelectCommand<PhysicalInventoryEntryModel>("ID = @__p1");
            var models = this.GetBy<PhysicalInventoryEntryModel>(strSQL, new { __p1 = id });

            if (models.NotNull() && models.Count > 0)
            {
                if (Event_DeleteBefore != null)
                {
                    var evt = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(models, evt);
                    if (evt.Cancel)
                    {
                        return 0;
                    }
                }

                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                int result = this.RemoveRange(models);
                uow.SaveChanges();
                Event_Deleted?.Invoke(models, null);
                return result;
            }

            return 0;
        }

        /// <summary>
        /// The caller creates and owns the unit of work. This method never calls SaveChanges, so
        /// committing or rolling back both writes is up to the caller. All four collections and
        /// strings are checked first and throw ArgumentException when null or empty.
        /// </summary>
        public void SaveCalculatedData(
            UnitOfWork uow,
            ICollection<ItemModel> itemUpdated,
            string keyColumn,
            List<string> columnsToUpdate,
            ICollection<InventoryTransferLogModel> inventoryTransferLogsInserted,
            out IList<InsertedResult> inventoryTransferLogsInsertedResult
        )
        {
            if (itemUpdated == null || itemUpdated.Count == 0)
                throw new ArgumentException("Models cannot be null or empty.", nameof(itemUpdated));

            if (string.IsNullOrWhiteSpace(keyColumn))
                throw new ArgumentException("Key column must be specified.", nameof(keyColumn));

            if (columnsToUpdate == null || columnsToUpdate.Count == 0)
                throw new ArgumentException("Columns to update must be specified.", nameof(columnsToUpdate));

            if (inventoryTransferLogsInserted == null || inventoryTransferLogsInserted.Count == 0)
                throw new ArgumentException("Inventory transfer logs cannot be null or empty.", nameof(inventoryTransferLogsInserted));

            // The unit of work is checked after the arguments, so a call with both a bad argument
            // and a null uow reports the argument.
            if (uow == null)
            {
                throw new InvalidOperationException($"Failed to create a valid {nameof(UnitOfWork)}.");
            }

            try
            {
                // Items are updated before the logs are inserted, and both calls run on
                // uow.Transaction, so they share the caller's commit or rollback. The out
                // parameter is assigned only when both calls succeed.
                UpdateRangeInBatches<ItemModel>(itemUpdated, uow.Transaction, keyColumn, columnsToUpdate);
                inventoryTransferLogsInsertedResult = AddRangeInBatches(inventoryTransferLogsInserted, uow.Transaction);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Works in batches of 1000 rows. For example, 2500 logs run as three passes starting at 0,
        /// 1000 and 2000, holding 1000, 1000 and 500 rows. Null or empty input returns null, which
        /// SaveCalculatedData's own checks never let through.
        /// </summary>
        private IList<InsertedResult> AddRangeInBatches(ICollection<InventoryTransferLogModel> models, System.Data.SqlClient.SqlTransaction transaction)
        {
            if (models == null || models.Count == 0) return null;

            string tableName = SqlBuilder.GetTableName<InventoryTransferLogModel>();
            var allInserted = new List<InsertedResult>();
            var modelList = models.ToList();

            for (int i = 0; i < modelList.Count; i += 1000)
            {
                var batch = modelList.Skip(i).Take(1000).ToList();
                // The DataTable built from the batch supplies the column names used for the temp
                // table, the bulk-copy mappings and the INSERT list.
                System.Data.DataTable dt = batch.ToDataTable();

                // The temp table gets every DataTable column except SyncGuid, matched
                // case-insensitively.
                string columnNames = string.Join(",", dt.Columns.Cast<System.Data.DataColumn>()
                    .Where(col => !col.ColumnName.Equals("SyncGuid", StringComparison.OrdinalIgnoreCase))
                    .Select(col => $"[{col.ColumnName}]"));

                // SELECT TOP 0 ... INTO copies the column definitions of the real table without
                // any rows. The leading drop clears the temp table left by an earlier batch on the
                // same connection, since a # table lives as long as the connection.
                string createTempTableSql = $@"
            IF OBJECT_ID('tempdb..#TempTableAddRangeInBatches') IS NOT NULL DROP TABLE #TempTableAddRangeInBatches;
            SELECT TOP 0 {columnNames} INTO #TempTableAddRangeInBatches FROM {tableName};";

                using (var cmd = transaction.Connection.CreateCommand())
                {
                    // Each command must be enlisted in the open transaction to run on the
                    // transaction's connection.
                    cmd.Transaction = transaction;
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = createTempTableSql;
                    cmd.ExecuteNonQuery();
                }

                // The bulk copy also runs inside the caller's transaction, so the staged rows
                // belong to the same unit of work as the final insert.
                using (var bulkCopy = new System.Data.SqlClient.SqlBulkCopy(transaction.Connection, System.Data.SqlClient.SqlBulkCopyOptions.Default, transaction))
                {
                    bulkCopy.DestinationTableName = "#TempTableAddRangeInBatches";
                    foreach (System.Data.DataColumn col in dt.Columns)
                    {
                        // Columns are mapped by name, so the DataTable's column order does not
                        // have to match the temp table's.
                        bulkCopy.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                    }
                    bulkCopy.WriteToServer(dt);
                }

                // Unlike the temp-table list, this column list keeps every DataTable column.
                string selectableColumns = string.Join(",", dt.Columns.Cast<System.Data.DataColumn>().Select(x => $"[{x.ColumnName}]"));
                string sqlInsertBatch = string.Empty;

                if (MELDADEXStoreEntityFramework.Initialize().IsCentralAware)
                {
                    // OUTPUT ... INTO collects each inserted row's ID and ItemID in the
                    // @InsertedIds table variable. The final SELECT returns them to the reader
                    // below.
                    sqlInsertBatch = $@"
                                        DECLARE @InsertedIds TABLE (ID INT, ItemID INT, SyncGuid UNIQUEIDENTIFIER);

                                        INSERT INTO [{tableName}] ({selectableColumns})
                                        OUTPUT INSERTED.ID, INSERTED.ItemID, CAST('00000000-0000-0000-0000-000000000000' AS UNIQUEIDENTIFIER)
                                        INTO @InsertedIds(ID, ItemID, SyncGuid)
                                        SELECT {selectableColumns}
                                        FROM #TempTableAddRangeInBatches AS source;

                                        SELECT ID, ItemID, SyncGuid FROM @InsertedIds;";
                }
                else
                {
                    sqlInsertBatch = $@"
                                        DECLARE @InsertedIds TABLE (ID INT, ItemID INT, SyncGuid UNIQUEIDENTIFIER);

                                        INSERT INTO [{tableName}] ({selectableColumns})
                                        OUTPUT INSERTED.ID, INSERTED.ItemID, CAST('00000000-0000-0000-0000-000000000000' AS UNIQUEIDENTIFIER)
                                        INTO @InsertedIds(ID, ItemID, SyncGuid)
                                        SELECT {selectableColumns}
                                        FROM #TempTableAddRangeInBatches AS source;

                                        SELECT ID, ItemID, SyncGuid FROM @InsertedIds;";
                }

                using (var cmd = transaction.Connection.CreateCommand())
                {
                    cmd.Transaction = transaction;
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sqlInsertBatch;

                    // Reads each returned row as ID, ItemID and a third column. A database null in
                    // the third column becomes Guid.Empty.
                    using (var reader = cmd.ExecuteReader())
                    {
                        var insertedBatch = new List<InsertedResult>();

                        while (reader.Read())
                        {
                            insertedBatch.Add(new InsertedResult
                            {
                                ID = reader.GetInt32(0),
                                ItemID = reader.GetInt32(1),
                                SyncGuid = reader.IsDBNull(2) ? Guid.Empty : reader.GetGuid(2)
                            });
                        }

                        // The new ids are matched to models by ItemID; logs that share an ItemID
                        // take that item's new ids one each. A model whose ItemID comes back from
                        // no row keeps its previous Id.
                        var idMap = insertedBatch.GroupBy(x => x.ItemID).ToDictionary(g => g.Key, g => new Queue<int>(g.Select(x => x.ID)));

                        // For example, logs with ItemId 5, 5, 9 and returned rows (101, 5), (102,
                        // 5), (103, 9) give the queues 5:[101, 102] and 9:[103]. The first log for
                        // item 5 takes 101, the second takes 102, and the log for item 9 takes
                        // 103.
                        foreach (var model in batch)
                        {
                            if (idMap.TryGetValue(model.ItemId, out var ids) && ids.Count > 0)
                            {
                                model.Id = ids.Dequeue();
                            }
                        }

                        // Results collect across all batches and reach SaveCalculatedData's caller
                        // through its out parameter.
                        allInserted.AddRange(insertedBatch);
                    }
                }
            }

            return allInserted;
        }

        /// <summary>
        /// Valiadate the specified entire model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        private bool IsValid(PhysicalInventoryEntryModel model)
        {
            // Checks the entry and then each attached related object in turn, returning false at
            // the first ModelState whose IsValidIfNoThrowException is false. Related objects that
            // are null are skipped.
            if (this.ModelState(model).IsValidIfNoThrowException == false)
            {
                return false;
            }

            if (model.Store != null)
            {
                if (this.ModelState(model.Store).IsValidIfNoThrowException == false)
                {
                    return false;
                }
            }
            if (model.PhysicalInventory != null)
            {
                if (this.ModelState(model.PhysicalInventory).IsValidIfNoThrowException == false)
                {
                    return false;
                }
            }
            if (model.ReasonCode != null)
            {
                if (this.ModelState(model.ReasonCode).IsValidIfNoThrowException == false)
                {
                    return false;
                }
            }
            if (model.Item != null)
            {
                if (this.ModelState(model.Item).IsValidIfNoThrowException == false)
                {
                    return false;
                }
            }

            return true;
        }

    }
}

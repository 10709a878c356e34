/*
 * Reads and writes transfer orders, each kept as an order row plus a companion PODOrder row that
 * points back to it through RmsID, with order entries paired the same way to PODOrder entries. The
 * Get methods load an order joined with its companion, return null for the two purchase-order
 * types, and then fill only the related objects the caller asks for. Create, Update and Delete
 * first raise a before-event that can cancel them, then make their changes between creating a unit
 * of work and calling SaveChanges on it, and raise an after-event once that commit returns. Create
 * inserts the store, supplier and currency ahead of the order, and the order ahead of its
 * companions, because each later row takes identifiers that the earlier inserts return.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Exceptions;

#endregion Using

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Transfer-order data access that uses the query, insert, update and delete helpers and the
    /// before/after event members of OrderBaseService.
    /// </summary>
    public class TransferOrderService : OrderBaseService
    {
        #region Constructors

        public TransferOrderService()
            : base()
        {
        }

        public TransferOrderService(string connectionString)
            : base(connectionString)
        {
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Checks the order, its companion PODOrder, its entries and its PODOrder entries, in that
        /// order, and stops at the first part whose ModelState reports it invalid; Create and
        /// Update return 0 when this fails.
        /// </summary>
        private bool IsValid(TransferOrderModel model)
        {
            // A null or empty model is rejected before any of its parts is looked at.
            if (model.IsNullOrEmpty()) return false;
            if (!ModelState(model).IsValidIfNoThrowException) return false;
            if (!ModelState(model.PODOrder).IsValidIfNoThrowException) return false;
            if (!ModelState(model.TransferOrderEntries).IsValidIfNoThrowException) return false;
            if (!ModelState(model.PODOrderEntries).IsValidIfNoThrowException) return false;
            return true;
        }

        /// <summary>
        /// Anything other than the two purchase-order values counts as a transfer, so a POType
        /// value added later is treated as a transfer unless it is listed here.
        /// </summary>
        private bool IsTransferOrder(POType poType)
        {
            return poType != POType.PurchaseOrder
                && poType != POType.PurchaseOrderGeneratedFromCentral;
        }

        #endregion Private Methods

        #region CRUD Methods

        /// <summary>
        /// Loads one order by id with its PODOrder attached, then runs one extra lookup for each
        /// requested related object; returns null when no row matches or when the row is a purchase
        /// order.
        /// </summary>
        public TransferOrderModel Get(int id, params RelatedTransferOrder[] includedObjects)
        {
            // The mapping lambda puts the PODOrder half of each joined row onto the order, and
            // only the first row is kept.
            var entity = Query<TransferOrderModel, PODOrderModel, TransferOrderModel>(
                GetOrderQuery,
                (order, podOrder) =>
                    {
                        order.PODOrder = podOrder;
                        return order;
                    },
                new { ID = id },
                "Split").FirstOrDefault();
            if (entity != null)
            {
                // A purchase order read through this service is reported as not found, so callers
                // cannot load or delete one by mistake.
                if (!IsTransferOrder(entity.POType))
                    return null;

                // Includes are handled in the order given; naming one twice runs its query twice
                // and keeps the second result, and values with no case below are ignored.
                foreach (var included in includedObjects)
                {
                    switch (included)
                    {
                        case RelatedTransferOrder.Store:
                            entity.Store = GetById<StoreModel>(entity.StoreId);
                            break;
                        case RelatedTransferOrder.Supplier:
                            entity.Supplier = GetById<SupplierModel>(entity.SupplierId);
                            break;
                        case RelatedTransferOrder.Currency:
                            entity.Currency = GetById<CurrencyModel>(entity.CurrencyId);
                            break;
                        case RelatedTransferOrder.OtherStore:
                            entity.OtherStore = GetById<StoreModel>(entity.OtherStoreId);
                            break;
                        case RelatedTransferOrder.OtherPO:
                            entity.OtherPO = GetById<TransferOrderModel>(entity.OtherPOId);
                            break;
                        case RelatedTransferOrder.ParentPO:
                            entity.ParentPO = GetById<TransferOrderModel>(entity.ParentPOId);
                            break;
                        case RelatedTransferOrder.RootPO:
                            entity.RootPO = GetById<TransferOrderModel>(entity.RootPOId);
                            break;
                        case RelatedTransferOrder.OriginPO:
                            entity.OriginPO = GetById<TransferOrderModel>(entity.OriginPOId);
                            break;
                        case RelatedTransferOrder.PaymentTerm:
                            // Payment term and purchaser are read from the companion PODOrder, so
                            // both stay null when the order has none.
                            entity.PaymentTerm = entity.PODOrder == null ? null : GetById<PaymentTermModel>(entity.PODOrder.PayTermID);
                            break;
                        case RelatedTransferOrder.Purchaser:
                            entity.Purchaser = entity.PODOrder == null ? null : GetById<PurchaserModel>(entity.PODOrder.PurchaserID);
                            break;
                        case RelatedTransferOrder.UoM:
                            // Units of measure are fetched with the order id, so they are the ones
                            // linked to this order rather than to any single entry.
                            entity.UoMs = QueryBy<UoMModel>(
                                GetUoMQuery,
                                new { ID = id });
                            break;
                        case RelatedTransferOrder.TransferOrderReceipt:
                            entity.TransferOrderReceipt = QueryBy<TransferOrderReceiptModel>(
                                GetOrderReceiptQuery,
                                new { ID = id }).FirstOrDefault();
                            break;
                        case RelatedTransferOrder.TransferOrderInvoice:
                            entity.TransferOrderInvoice = QueryBy<TransferOrderInvoiceModel>(
                                GetOrderInvoiceQuery,
                                new { ID = id }).FirstOrDefault();
                            break;
                        case RelatedTransferOrder.TransferOrderEntries:
                            // Each joined row gives an entry plus its PODOrder entry, and the
                            // lambda links the two before the list is built.
                            entity.TransferOrderEntries = Query<TransferOrderEntryModel, PODOrderEntryModel, TransferOrderEntryModel>(
                                GetOrderEntriesQuery,
                                (entry, podOrderEntry) =>
                                    {
                                        entry.PODOrderEntry = podOrderEntry;
                                        // The PurchaseOrderID column does not map onto TransferOrderID by name.
                                        entry.TransferOrderID = id;
                                        return entry;
                                    },
                                new { PurchaseOrderID = id },
                                "Split").ToList();

                            // The PODOrder entries list is built from the entries, one item per
                            // entry in the same order, so both lists always line up by index after
                            // this include.
                            entity.PODOrderEntries = entity.TransferOrderEntries.Select(x => x.PODOrderEntry).ToList();
                            break;
                        case RelatedTransferOrder.TransferOrderEntryDetails:
                            // The entry-detail, receipt-entry, invoice-entry and charge queries
                            // take the same order id, bound to whatever parameter name each query
                            // expects (PurchaseOrderID or RmsID).
                            entity.TransferOrderEntryDetails = QueryBy<TransferOrderEntryDetailModel>(
                                GetOrderEntryDetailsQuery,
                                new { PurchaseOrderID = id });
                            break;
                        case RelatedTransferOrder.TransferOrderReceiptEntries:
                            entity.TransferOrderReceiptEntries = QueryBy<TransferOrderReceiptEntryModel>(
                                GetOrderReceiptEntriesQuery,
                                new { RmsID = id });
                            break;
                        case RelatedTransferOrder.TransferOrderInvoiceEntries:
                            entity.TransferOrderInvoiceEntries = QueryBy<TransferOrderInvoiceEntryModel>(
                                GetOrderInvoiceEntriesQuery,
                                new { RmsID = id });
                            break;
                        case RelatedTransferOrder.Charges:
                            entity.Charges = QueryBy<ChargeModel>(
                                GetChargesQuery,
                                new { RmsID = id });
                            break;
                        case RelatedTransferOrder.SupplierDiscounts:
                            // Supplier discounts depend on the order's SupplierId, not on the
                            // order id, so every order with the same supplier gets the same list.
                            entity.SupplierDiscounts = FindBy<SupplierDiscountModel>("SupplierID = @SupplierID", new { SupplierID = entity.SupplierId });
                            break;
                    }
                }
            }
            return entity;
        }

        /// <summary>
        /// Async form of Get with the same includes and the same null results; unlike Get, it also
        /// reloads the companion PODOrder by RmsID after the joined query.
        /// </summary>
        public async Task<TransferOrderModel> GetAsync(int id, params RelatedTransferOrder[] includedObjects)
        {
            var qresults = await QueryAsync<TransferOrderModel, PODOrderModel, TransferOrderModel>(
                GetOrderQuery,
                (order, podOrder) =>
                    {
                        order.PODOrder = podOrder;
                        return order;
                    },
                new { ID = id },
                "Split");

            var model = qresults.FirstOrDefault();
            if (model != null)
            {
                if (!IsTransferOrder(model.POType))
                    return null;

                // The companion found through RmsID replaces the one from the join; if several
                // match, the first returned wins, and if none match, PODOrder becomes null, which
                // leaves PaymentTerm and Purchaser null below.
                var podOrders = await GetByAsync<PODOrderModel, int>(new[] { model.Id }, "RmsID");
                model.PODOrder = podOrders.FirstOrDefault();
                foreach (var included in includedObjects)
                {
                    switch (included)
                    {
                        case RelatedTransferOrder.Store:
                            model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
                            break;
                        case RelatedTransferOrder.Supplier:
                            model.Supplier = await GetByIdAsync<SupplierModel>(model.SupplierId);
                            break;
                        case RelatedTransferOrder.Currency:
                            model.Currency = await GetByIdAsync<CurrencyModel>(model.CurrencyId);
                            break;
                        case RelatedTransferOrder.OtherStore:
                            model.OtherStore = await GetByIdAsync<StoreModel>(model.OtherStoreId);
                            break;
                        case RelatedTransferOrder.OtherPO:
                            model.OtherPO = await GetByIdAsync<TransferOrderModel>(model.OtherPOId);
                            break;
                        case RelatedTransferOrder.ParentPO:
                            model.ParentPO = await GetByIdAsync<TransferOrderModel>(model.ParentPOId);
                            break;
                        case RelatedTransferOrder.RootPO:
                            model.RootPO = await GetByIdAsync<TransferOrderModel>(model.RootPOId);
                            break;
                        case RelatedTransferOrder.OriginPO:
                            model.OriginPO = await GetByIdAsync<TransferOrderModel>(model.OriginPOId);
                            break;
                        case RelatedTransferOrder.PaymentTerm:
                            model.PaymentTerm = model.PODOrder == null ? null : await GetByIdAsync<PaymentTermModel>(model.PODOrder.PayTermID);
                            break;
                        case RelatedTransferOrder.Purchaser:
                            model.Purchaser = model.PODOrder == null ? null : await GetByIdAsync<PurchaserModel>(model.PODOrder.PurchaserID);
                            break;
                        case RelatedTransferOrder.UoM:
                            model.UoMs = await QueryByAsync<UoMModel>(
                                GetUoMQuery,
                                new { ID = id });
                            break;
                        case RelatedTransferOrder.TransferOrderReceipt:
                            var orderReceiptResult = await QueryByAsync<TransferOrderReceiptModel>(
                                GetOrderReceiptQuery,
                                new { ID = id });

                            model.TransferOrderReceipt = orderReceiptResult.FirstOrDefault();
                            break;
                        case RelatedTransferOrder.TransferOrderInvoice:
                            var orderInvoiceResult = await QueryByAsync<TransferOrderInvoiceModel>(
                                GetOrderInvoiceQuery,
                                new { ID = id });

                            model.TransferOrderInvoice = orderInvoiceResult.FirstOrDefault();
                            break;
                        case RelatedTransferOrder.TransferOrderEntries:
                            // Entries are linked to their PODOrder entries and to this order id
                            // exactly as in Get.
                            model.TransferOrderEntries = await QueryAsync<TransferOrderEntryModel, PODOrderEntryModel, TransferOrderEntryModel>(
                                GetOrderEntriesQuery,
                                (entry, podOrderEntry) =>
                                    {
                                        entry.PODOrderEntry = podOrderEntry;
                                        entry.TransferOrderID = id;
                                        return entry;
                                    },
                                new { PurchaseOrderID = id },
                                "Split");

                            model.PODOrderEntries = model.TransferOrderEntries.Select(x => x.PODOrderEntry).ToList();
                            break;
                        case RelatedTransferOrder.TransferOrderEntryDetails:
                            model.TransferOrderEntryDetails = await QueryByAsync<TransferOrderEntryDetailModel>(
                                GetOrderEntryDetailsQuery,
                                new { PurchaseOrderID = id });
                            break;
                        case RelatedTransferOrder.TransferOrderReceiptEntries:
                            model.TransferOrderReceiptEntries = await QueryByAsync<TransferOrderReceiptEntryModel>(
                                GetOrderReceiptEntriesQuery,
                                new { RmsID = id });
                            break;
                        case RelatedTransferOrder.TransferOrderInvoiceEntries:
                            model.TransferOrderInvoiceEntries = await QueryByAsync<TransferOrderInvoiceEntryModel>(
                                GetOrderInvoiceEntriesQuery,
                                new { RmsID = id });
                            break;
                        case RelatedTransferOrder.Charges:
                            model.Charges = await QueryByAsync<ChargeModel>(
                                GetChargesQuery,
                                new { RmsID = id });
                            break;
                        case RelatedTransferOrder.SupplierDiscounts:
                            model.SupplierDiscounts = await FindByAsync<SupplierDiscountModel>("SupplierID = @SupplierID", new { SupplierID = model.SupplierId });
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Finds every transfer order whose PO number matches criteriaSearch; only the Store,
        /// Supplier and Currency includes are honoured, and any other include is ignored.
        /// </summary>
        public IList<TransferOrderModel> GetMulti(string criteriaSearch, params RelatedTransferOrder[] includedObjects)
        {
            // Only these four transfer types are searched, so purchase orders never show up; the
            // numbers come from enum constants, while the search text itself goes in as a query
            // parameter.
            var poTypeIDs = new[] { (int)POType.TransferIn, (int)POType.TransferOut, (int)POType.TransferInCreatedFromCentral, (int)POType.TransferOutCreatedFromCentral };
            // The type list is written into the query text as a comma-separated list, such as
            // "3,4,5,6" if those were the enum values.
            var entities = Query<TransferOrderModel, PODOrderModel, TransferOrderModel>(
                string.Format(GetOrderByPONumberQuery, string.Join(",", poTypeIDs)),
                (order, podOrder) =>
                    {
                        order.PODOrder = podOrder;
                        return order;
                    },
                new { PONumber = criteriaSearch },
                "Split");

            // Related lookups run only when at least one order matched, so an empty search costs
            // no extra queries.
            if (entities != null && entities.Count > 0)
            {
                foreach (var included in includedObjects)
                {
                    switch (included)
                    {
                        case RelatedTransferOrder.Store:
                            // One query returns the stores for all matching orders at once, and
                            // each order then picks its own store by StoreId; an order whose store
                            // is not in the result gets null.
                            var stores = QueryBy<StoreModel>(
                                string.Format(GetStoreByOrderNumberQuery, string.Join(",", poTypeIDs)),
                                new { PONumber = criteriaSearch });

                            // When the query returns no stores, no order's Store is touched;
                            // suppliers and currencies below follow the same rule.
                            if (stores.Count > 0)
                            {
                                foreach (var model in entities)
                                {
                                    model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
                                }
                            }
                            break;
                        case RelatedTransferOrder.Supplier:
                            var suppliers = QueryBy<SupplierModel>(
                                string.Format(GetSupplierByOrderNumberQuery, string.Join(",", poTypeIDs)),
                                new { PONumber = criteriaSearch });

                            if (suppliers.Count > 0)
                            {
                                foreach (var model in entities)
                                {
                                    model.Supplier = suppliers.FirstOrDefault(f => f.Id == model.SupplierId);
                                }
                            }
                            break;
                        case RelatedTransferOrder.Currency:
                            var currencys = QueryBy<CurrencyModel>(
                                string.Format(GetCurrencyByOrderNumberQuery, string.Join(",", poTypeIDs)),
                                new { PONumber = criteriaSearch });

                            if (currencys.Count > 0)
                            {
                                foreach (var model in entities)
                                {
                                    model.Currency = currencys.FirstOrDefault(f => f.Id == model.CurrencyId);
                                }
                            }
                            break;
                    }
                }
            }
            return entities;
        }

        /// <summary>
        /// Inserts an order with its related store, supplier, currency, companion PODOrder and
        /// entries, and returns the new order id, or 0 when a before-event handler cancels or
        /// validation fails.
        /// </summary>
        public int Create(TransferOrderModel model)
        {
            // Handlers receive the model and can set Cancel to stop the insert before anything is
            // validated or written.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            // Unique-constraint checks for the order and each related object that is present all
            // run before the unit of work is created, so they finish before any insert.
            if (model.NotNull())
            {
                CheckUniqueConstraint(model, insertCase: true);
            }
            if (model.PODOrder.NotNull())
            {
                CheckUniqueConstraint(model.PODOrder, insertCase: true);
            }
            if (model.Store.NotNull())
            {
                CheckUniqueConstraint(model.Store, insertCase: true);
            }
            if (model.Supplier.NotNull())
            {
                CheckUniqueConstraint(model.Supplier, insertCase: true);
            }
            if (model.Currency.NotNull())
            {
                CheckUniqueConstraint(model.Currency, insertCase: true);
            }

            // All the Add calls below sit between creating this unit of work and the SaveChanges
            // call at the end.
            var unitOfWork = _dataContext.CreateUnitOfWork();
            // Related records are inserted first so that their new ids can be copied into the
            // order's foreign-key fields before the order is inserted; a present Store, Supplier
            // or Currency is always inserted as a new row.
            if (model.Store.NotNull())
            {
                model.StoreId = Add(model.Store).ToInt();
            }
            if (model.Supplier.NotNull())
            {
                model.SupplierId = Add(model.Supplier).ToInt();
            }
            if (model.Currency.NotNull())
            {
                model.CurrencyId = Add(model.Currency).ToInt();
            }
            // The new order id is the value this method returns and the key the companion and
            // entry rows point to.
            var result = Add(model);
            // The companion PODOrder is linked back to the order through RmsID, and its own new id
            // is stored on the order as PODOrderID.
            if (model.PODOrder.NotNull())
            {
                model.PODOrder.RmsID = result.ToInt();
                model.PODOrderID = Add(model.PODOrder).ToInt();
            }
            // Entries are tied to the new order first, then inserted together; every entry must
            // carry a PODOrderEntry and the PODOrderEntries list must exist, because both are used
            // in the loop below.
            if (model.TransferOrderEntries != null && model.TransferOrderEntries.Count > 0)
            {
                model.TransferOrderEntries.Each(f => f.TransferOrderID = result.ToInt());
                // The returned ids are matched to entries by position; for example, if two entries
                // get ids 501 and 502, entry 0 and its PODOrder entry both take 501, and entry 1
                // and its PODOrder entry both take 502.
                var newIDs = AddRange(model.TransferOrderEntries);
                var transferOrderEntries = model.TransferOrderEntries.ToList();
                for (int i = 0; i < transferOrderEntries.Count; i++)
                {
                    transferOrderEntries[i].ID = newIDs[i].ToInt();
                    transferOrderEntries[i].PODOrderEntry.RmsID = newIDs[i].ToInt();
                    // Each PODOrder entry is linked to the companion PODOrder through OrderID and
                    // appended to PODOrderEntries, so the insert below covers these along with any
                    // items the list already held.
                    transferOrderEntries[i].PODOrderEntry.OrderID = model.PODOrderID;
                    model.PODOrderEntries.Add(transferOrderEntries[i].PODOrderEntry);
                }
            }
            if (model.PODOrderEntries != null && model.PODOrderEntries.Count > 0)
            {
                AddRange(model.PODOrderEntries);
            }
            // SaveChanges runs only after every row above has been added, and the created event
            // fires only after it returns.
            unitOfWork.SaveChanges();

            if (Event_Created != null)
                Event_Created(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Updates the order and whichever related objects are present, and returns the result of
        /// modifying the order itself, or 0 when a before-event handler cancels or validation
        /// fails.
        /// </summary>
        public int Update(TransferOrderModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
                    return 0;
            }
            if (!IsValid(model))
                return 0;

            // The same unique-constraint checks as Create run here with insertCase false, all
            // before the unit of work is created.
            if (model.NotNull())
            {
                CheckUniqueConstraint(model, insertCase: false);
            }
            if (model.PODOrder.NotNull())
            {
                CheckUniqueConstraint(model.PODOrder, insertCase: false);
            }
            if (model.Store.NotNull())
            {
                CheckUniqueConstraint(model.Store, insertCase: false);
            }
            if (model.Supplier.NotNull())
            {
                CheckUniqueConstraint(model.Supplier, insertCase: false);
            }
            if (model.Currency.NotNull())
            {
                CheckUniqueConstraint(model.Currency, insertCase: false);
            }

            // Unlike Create, no ids are reassigned here, so every related object and entry must
            // already hold its stored id for Modify to reach the right row.
            var unitOfWork = _dataContext.CreateUnitOfWork();
            if (model.PODOrder != null)
            {
                Modify(model.PODOrder);
            }
            if (model.Store != null)
            {
                Modify(model.Store);
            }
            if (model.Supplier != null)
            {
                Modify(model.Supplier);
            }
            if (model.Currency != null)
            {
                Modify(model.Currency);
            }
            if (model.TransferOrderEntries != null && model.TransferOrderEntries.Count > 0)
            {
                ModifyRange(model.TransferOrderEntries);
            }
            if (model.PODOrderEntries != null && model.PODOrderEntries.Count > 0)
            {
                ModifyRange(model.PODOrderEntries);
            }
            // The order itself is modified last, after its companion, related records and both
            // entry lists, and only its result is returned.
            var result = Modify(model);
            unitOfWork.SaveChanges();

            if (Event_Updated != null)
                Event_Updated(model, null);

            return result;
        }

        /// <summary>
        /// Deletes a transfer order and its companion PODOrder, and returns the result of removing
        /// the order, or 0 when the order is missing, is a purchase order, or a before-event
        /// handler cancels.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            // Loaded with no includes, so only the order and its joined PODOrder are known here;
            // entries and other related rows are not removed by this method.
            var model = Get(id);
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel)
                        return 0;
                }
                // Unless bForce is set, the delete is refused when PODOrder rows other than the
                // order's own companion, which is removed below, reference this order by RmsID.
                if (!bForce && Exist<PODOrderModel>(SqlBuilder.ExistCommand<PODOrderModel>("RmsID = @__p1 AND ID != @__p2"), new { __p1 = model.Id, __p2 = model.PODOrder?.ID ?? 0 }))
                {
                    // The exception names the PODOrder table and the order id so that callers can
                    // report what still references the order.
                    throw new ForeignKeyConstraintException(typeof(PODOrderModel).GetTableName(), model.Id);
                }
                var unitOfWork = _dataContext.CreateUnitOfWork();
                // The companion is removed before the order so that the row pointing to the order
                // through RmsID is deleted first, within the same unit of work.
                if (model.PODOrder != null)
                {
                    Remove(model.PODOrder);
                }
                var result = Remove(model);
                unitOfWork.SaveChanges();

                if (Event_Deleted != null)
                    Event_Deleted(model, null);

                // The deleted event fires only after SaveChanges has run, and handlers receive the
                // model that was loaded before the delete.
                return result;
            }
            return 0;
        }

        #endregion CRUD Methods
    }
}

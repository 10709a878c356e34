/*
 * Reads, lists, creates, updates and deletes purchase orders together with their PODOrder
 * companion row, entries and related records, using the query and write helpers inherited from
 * OrderBaseService. Each operation has a synchronous and an async form that follow the same steps.
 * Reads first load the order joined with its PODOrder, then load each related object named in
 * includedObjects with further queries. Writes run a cancellable before-event, validation and
 * unique checks, then open a unit of work, add parent rows before the rows that hold their keys,
 * call SaveChanges once and raise an after-event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Works on PurchaseOrderModel, whose PODOrder, entry lists and related models are filled or
    /// written by the methods below. The query text constants, event handlers, _dataContext and the
    /// helper methods it calls all come from the base class.
    /// </summary>
    public class PurchaseOrderService : OrderBaseService
    {
        #region Constructors

        /// <summary>
        /// Builds the service with the base class's parameterless setup.
        /// </summary>
        public PurchaseOrderService()
            : base()
        {
        }

        /// <summary>
        /// Passes connectionString unchanged to the base constructor.
        /// </summary>
        public PurchaseOrderService(string connectionString) : base(connectionString)
        {
        }

        #endregion

        #region Get - Synchronized

        /// <summary>
        /// Returns the order with this id, or null when no row matches or its POType is neither
        /// PurchaseOrder nor PurchaseOrderGeneratedFromCentral. includedObjects picks the related
        /// data to load. With none given, only the order and its PODOrder are filled. For example,
        /// Get(7, RelatedPurchaseOrder.Store, RelatedPurchaseOrder.PurchaseOrderEntries) runs the
        /// order query, then one store lookup and then one entries query.
        /// </summary>
        public PurchaseOrderModel Get(int id, params RelatedPurchaseOrder[] includedObjects)
        {
            // Each result row is split into the order and its PODOrderModel, and the lambda
            // attaches the second to the first. Only the first mapped order is kept.
            var model = Query<PurchaseOrderModel, PODOrderModel, PurchaseOrderModel>(
                    GetOrderQuery,
                    (order, podOrder) =>
                    {
                        order.PODOrder = podOrder;
                        return order;
                    }, new { ID = id }, "Split").FirstOrDefault();

            // The type check runs before any related loads, so an order of another type causes no
            // further queries.
            if (model != null && !IsPurchaseOrder(model.POType))
            {
                //not Purchase Order
                return null;
            }

            if (model != null)
            {
                // Values are handled in the order given. A value listed twice runs its query
                // twice, and the second result overwrites the first.
                foreach (var related in includedObjects)
                {
                    switch (related)
                    {
                        case RelatedPurchaseOrder.Store:
                            {
                                // Looks up by the StoreId stored on the order, so the store comes
                                // from its own table and not from the order query.
                                model.Store = GetById<StoreModel>(model.StoreId);
                            }
                            break;
                        case RelatedPurchaseOrder.Supplier:
                            {
                                // The same by-key lookup is used for the supplier, with
                                // SupplierId.
                                model.Supplier = GetById<SupplierModel>(model.SupplierId);
                            }
                            break;
                        case RelatedPurchaseOrder.Currency:
                            {
                                // The same by-key lookup is used for the currency, with
                                // CurrencyId.
                                model.Currency = GetById<CurrencyModel>(model.CurrencyId);
                            }
                            break;
                        // OtherStore reuses the StoreModel lookup, keyed by the order's second
                        // store field.
                        case RelatedPurchaseOrder.OtherStore:
                            {
                                model.OtherStore = GetById<StoreModel>(model.OtherStoreId);
                            }
                            break;
                        // The other, parent, root and origin order links are each one more GetById
                        // on PurchaseOrderModel, keyed by their own id fields.
                        case RelatedPurchaseOrder.OtherPO:
                            {
                                //Related Order
                                model.OtherPO = GetById<PurchaseOrderModel>(model.OtherPOId);
                            }
                            break;
                        case RelatedPurchaseOrder.ParentPO:
                            {
                                model.ParentPO = GetById<PurchaseOrderModel>(model.ParentPOId);
                            }
                            break;
                        case RelatedPurchaseOrder.RootPO:
                            {
                                model.RootPO = GetById<PurchaseOrderModel>(model.RootPOId);
                            }
                            break;
                        case RelatedPurchaseOrder.OriginPO:
                            {
                                model.OriginPO = GetById<PurchaseOrderModel>(model.OriginPOId);
                            }
                            break;

                        // The payment term and purchaser keys are read from the PODOrder, not from
                        // the order, so both properties become null when the order has no
                        // PODOrder.
                        case RelatedPurchaseOrder.PaymentTerm:
                            {
                                //PaymentTerm
                                model.PaymentTerm = model.PODOrder != null ? GetById<PaymentTermModel>(model.PODOrder.PayTermID) : null;
                            }
                            break;
                        case RelatedPurchaseOrder.Purchaser:
                            {
                                model.Purchaser = model.PODOrder != null ? GetById<PurchaserModel>(model.PODOrder.PurchaserID) : null;
                            }
                            break;
                        case RelatedPurchaseOrder.UoM:
                            {
                                // Unlike the single lookups above, units of measure are fetched by
                                // the order id itself and kept as a list.
                                model.UoMs = QueryBy<UoMModel>(GetUoMQuery, new { ID = id });
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderReceipt:
                            {
                                // The receipt query may return several rows. Only the first is
                                // kept, and the result is null when there are none.
                                model.PurchaseOrderReceipt = QueryBy<PurchaseOrderReceiptModel>(GetOrderReceiptQuery, new { ID = id }).FirstOrDefault();
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderInvoice:
                            {
                                // Same first-row rule as the receipt.
                                model.PurchaseOrderInvoice = QueryBy<PurchaseOrderInvoiceModel>(GetOrderInvoiceQuery, new { ID = id }).FirstOrDefault();
                            }
                            break;
                        // Entries use the same two-part row mapping as the order query, pairing
                        // each entry with its PODOrderEntryModel.
                        case RelatedPurchaseOrder.PurchaseOrderEntries:
                            {
                                //PurchaseOrderEntries
                                model.PurchaseOrderEntries = Query
                                    <PurchaseOrderEntryModel, PODOrderEntryModel, PurchaseOrderEntryModel>(
                                    GetOrderEntriesQuery, (entry, podOrderEntry) =>
                                    {
                                        entry.PODOrderEntry = podOrderEntry;
                                        return entry;
                                    }, new { PurchaseOrderID = id }, "Split").ToList();
                                // PODOrderEntries is rebuilt from the entries just loaded, in the
                                // same order, so the two lists line up by position. This replaces
                                // whatever PODOrderEntries held before.
                                model.PODOrderEntries = model.PurchaseOrderEntries.Select(x => { return x.PODOrderEntry; }).ToList();
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderEntryDetails:
                            {
                                // Details bind the id as PurchaseOrderID. The receipt entry,
                                // invoice entry and charge queries below bind the same id as
                                // RmsID.
                                model.PurchaseOrderEntryDetails = QueryBy<PurchaseOrderEntryDetailModel>(GetOrderEntryDetailsQuery, new { PurchaseOrderID = id });
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderReceiptEntries:
                            {
                                // Receipt entries are matched by the order id passed as RmsID.
                                model.PurchaseOrderReceiptEntries = QueryBy<PurchaseOrderReceiptEntryModel>(GetOrderReceiptEntriesQuery, new { RmsID = id });
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderInvoiceEntries:
                            {
                                model.PurchaseOrderInvoiceEntries = QueryBy<PurchaseOrderInvoiceEntryModel>(GetOrderInvoiceEntriesQuery, new { RmsID = id });
                            }
                            break;
                        case RelatedPurchaseOrder.Charges:
                            {
                                // Charges also take the order id as RmsID and are kept as a list.
                                model.Charges = QueryBy<ChargeModel>(GetChargesQuery, new { RmsID = id });
                            }
                            break;
                        case RelatedPurchaseOrder.SupplierDiscounts:
                        {
                            // The filter is plain text given to FindBy, with SupplierID bound as a
                            // parameter. It uses the order's SupplierId, so it works whether or
                            // not Supplier was also requested.
                            model.SupplierDiscounts = FindBy<SupplierDiscountModel>("SupplierID = @SupplierID", new {SupplierID = model.SupplierId});
                        }
                            break;

                        // Values without a case here are skipped silently.
                        default:
                            break;
                    }
                }
            }

            // model is null here when the order query returned no row.
            return model;
        }

        #endregion

        #region Get - Asynchronized

        /// <summary>
        /// Async counterpart of Get with the same include handling. There is no POType check, so
        /// any order the query finds is returned.
        /// </summary>
        public async Task<PurchaseOrderModel> GetAsync(int id, params RelatedPurchaseOrder[] includedObjects)
        {
            // The whole query is awaited before FirstOrDefault picks the first order.
            var models = await QueryAsync<PurchaseOrderModel, PODOrderModel, PurchaseOrderModel>(
                    GetOrderQuery,
                    (order, podOrder) =>
                    {
                        order.PODOrder = podOrder;
                        return order;
                    }, new { ID = id }, "Split");

            PurchaseOrderModel model = models.FirstOrDefault();

            if (model != null)
            {

                // Each include is awaited before the next starts, so the related queries run one
                // after another in the order given.
                foreach (var related in includedObjects)
                {
                    switch (related)
                    {
                        case RelatedPurchaseOrder.Store:
                            {
                                model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
                            }
                            break;
                        case RelatedPurchaseOrder.Supplier:
                            {
                                model.Supplier = await GetByIdAsync<SupplierModel>(model.SupplierId);
                            }
                            break;
                        case RelatedPurchaseOrder.Currency:
                            {
                                model.Currency = await GetByIdAsync<CurrencyModel>(model.CurrencyId);
                            }
                            break;
                        case RelatedPurchaseOrder.OtherStore:
                            {
                                model.OtherStore = await GetByIdAsync<StoreModel>(model.OtherStoreId);
                            }
                            break;
                        case RelatedPurchaseOrder.OtherPO:
                            {
                                //Related Order
                                model.OtherPO = await GetByIdAsync<PurchaseOrderModel>(model.OtherPOId);
                            }
                            break;
                        case RelatedPurchaseOrder.ParentPO:
                            {
                                model.ParentPO = await GetByIdAsync<PurchaseOrderModel>(model.ParentPOId);
                            }
                            break;
                        case RelatedPurchaseOrder.RootPO:
                            {
                                model.RootPO = await GetByIdAsync<PurchaseOrderModel>(model.RootPOId);
                            }
                            break;
                        case RelatedPurchaseOrder.OriginPO:
                            {
                                model.OriginPO = await GetByIdAsync<PurchaseOrderModel>(model.OriginPOId);
                            }
                            break;
                        case RelatedPurchaseOrder.PaymentTerm:
                            {
                                //PaymentTerm
                                model.PaymentTerm = model.PODOrder != null ? await GetByIdAsync<PaymentTermModel>(model.PODOrder.PayTermID) : null;
                            }
                            break;
                        case RelatedPurchaseOrder.Purchaser:
                            {
                                model.Purchaser = model.PODOrder != null ? await GetByIdAsync<PurchaserModel>(model.PODOrder.PurchaserID) : null;
                            }
                            break;
                        case RelatedPurchaseOrder.UoM:
                            {
                                model.UoMs = await QueryByAsync<UoMModel>(GetUoMQuery, new { ID = id });
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderReceipt:
                            {
                                // The awaited rows are reduced to the first one, or null when
                                // empty.
                                var queryResult = await QueryByAsync<PurchaseOrderReceiptModel>(GetOrderReceiptQuery, new { ID = id });
                                model.PurchaseOrderReceipt = queryResult.FirstOrDefault();
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderInvoice:
                            {
                                var queryResult = await QueryByAsync<PurchaseOrderInvoiceModel>(GetOrderInvoiceQuery, new { ID = id });
                                model.PurchaseOrderInvoice = queryResult.FirstOrDefault();
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderEntries:
                            {
                                //PurchaseOrderEntries
                                var queryResult = await QueryAsync<PurchaseOrderEntryModel, PODOrderEntryModel, PurchaseOrderEntryModel>(
                                    GetOrderEntriesQuery, (entry, podOrderEntry) =>
                                    {
                                        entry.PODOrderEntry = podOrderEntry;
                                        return entry;
                                    }, new { PurchaseOrderID = id }, "Split");

                                // The entries are materialized once. PODOrderEntries is then
                                // projected from that list so both lists line up by position.
                                model.PurchaseOrderEntries = queryResult.ToList();
                                model.PODOrderEntries = model.PurchaseOrderEntries.Select(x => { return x.PODOrderEntry; }).ToList();
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderEntryDetails:
                            {
                                model.PurchaseOrderEntryDetails = await QueryByAsync<PurchaseOrderEntryDetailModel>(GetOrderEntryDetailsQuery, new { PurchaseOrderID = id });
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderReceiptEntries:
                            {
                                model.PurchaseOrderReceiptEntries = await QueryByAsync<PurchaseOrderReceiptEntryModel>(GetOrderReceiptEntriesQuery, new { RmsID = id });
                            }
                            break;
                        case RelatedPurchaseOrder.PurchaseOrderInvoiceEntries:
                            {
                                model.PurchaseOrderInvoiceEntries = await QueryByAsync<PurchaseOrderInvoiceEntryModel>(GetOrderInvoiceEntriesQuery, new { RmsID = id });
                            }
                            break;
                        case RelatedPurchaseOrder.Charges:
                            {
                                model.Charges = await QueryByAsync<ChargeModel>(GetChargesQuery, new { RmsID = id });
                            }
                            break;
                        case RelatedPurchaseOrder.SupplierDiscounts:
                            {
                                // Same supplier filter as in Get, awaited.
                                model.SupplierDiscounts = await FindByAsync<SupplierDiscountModel>("SupplierID = @SupplierID", new { SupplierID = model.SupplierId });
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }

        #endregion

        #region Gets Multi By criteria - Synchronized

        /// <summary>
        /// Returns every order whose PONumber query matches criteriaSearch, limited to the two
        /// purchase order types. Only Store, Supplier and Currency can be included. For each one, a
        /// single query fetches the records for all found orders, and they are matched in memory by
        /// id rather than looked up one order at a time.
        /// </summary>
        public IList<PurchaseOrderModel> GetMulti(string criteriaSearch, params RelatedPurchaseOrder[] includedObjects)
        {
            // These two integers are joined into "0,1" and written into the query text with
            // string.Format. The search criteria itself is sent as the PONumber parameter.
            var poTypes = new[] { (int)POType.PurchaseOrder, (int)POType.PurchaseOrderGeneratedFromCentral };
            // Rows are mapped into orders with their PODOrder as in Get, then materialized into a
            // list.
            List<PurchaseOrderModel> orders = Query<PurchaseOrderModel, PODOrderModel, PurchaseOrderModel>(
                    string.Format(GetOrderByPONumberQuery, string.Join(",", poTypes)),
                    (order, podOrder) =>
                    {
                        order.PODOrder = podOrder;
                        return order;
                    }, new { PONumber = criteriaSearch }, "Split").ToList();

            // With no matching orders the include loop is skipped and an empty list is returned.
            if (orders != null && orders.Count > 0)
            {
                foreach (var related in includedObjects)
                {
                    switch (related)
                    {
                        case RelatedPurchaseOrder.Store:
                            {
                                // The store query is formatted with the same type list and bound
                                // to the same PONumber, so it covers the same set of orders.
                                var stores = QueryBy<StoreModel>(
                                    string.Format(GetStoreByOrderNumberQuery, string.Join(",", poTypes)),
                                    new { PONumber = criteriaSearch });

                                // When no stores come back, every order's Store is left as loaded.
                                // Otherwise every order gets the store whose Id equals its
                                // StoreId, or null if none does. Example: stores with Id 3 and 5
                                // and orders with StoreId 3, 5 and 9 give the first two orders
                                // their stores and the third null.
                                if (stores.Count > 0)
                                {
                                    foreach (var model in orders)
                                    {
                                        model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
                                    }
                                }
                            }
                            break;
                        case RelatedPurchaseOrder.Supplier:
                            {
                                var suppliers = QueryBy<SupplierModel>(
                                    string.Format(GetSupplierByOrderNumberQuery, string.Join(",", poTypes)),
                                    new { PONumber = criteriaSearch });

                                // Suppliers follow the same rule as stores, keyed by SupplierId.
                                if (suppliers.Count > 0)
                                {
                                    foreach (var model in orders)
                                    {
                                        model.Supplier = suppliers.FirstOrDefault(f => f.Id == model.SupplierId);
                                    }
                                }
                            }
                            break;
                        case RelatedPurchaseOrder.Currency:
                            {
                                var currencies = QueryBy<CurrencyModel>(
                                    string.Format(GetCurrencyByOrderNumberQuery, string.Join(",", poTypes)),
                                    new { PONumber = criteriaSearch });

                                // Currencies follow the same rule, keyed by CurrencyId.
                                if (currencies.Count > 0)
                                {
                                    foreach (var model in orders)
                                    {
                                        model.Currency = currencies.FirstOrDefault(f => f.Id == model.CurrencyId);
                                    }
                                }
                            }
                            break;
                        // Any other related value listed is ignored by this method.
                        default:
                            break;
                    }
                }
            }

            return orders;
        }

        #endregion

        #region Gets Multi By criteria - Asynchronized

        /// <summary>
        /// Async counterpart of GetMulti with the same type filter, supported includes and
        /// in-memory matching.
        /// </summary>
        public async Task<IList<PurchaseOrderModel>> GetMultiAsync(string criteriaSearch, params RelatedPurchaseOrder[] includedObjects)
        {
            // These are the same two type codes as in GetMulti, joined into the query text in the
            // same way.
            var poTypes = new[] { (int)POType.PurchaseOrder, (int)POType.PurchaseOrderGeneratedFromCentral };
            var queryResult = await QueryAsync<PurchaseOrderModel, PODOrderModel, PurchaseOrderModel>(
                    string.Format(GetOrderByPONumberQuery, string.Join(",", poTypes)),
                    (order, podOrder) =>
                    {
                        order.PODOrder = podOrder;
                        return order;
                    }, new { PONumber = criteriaSearch }, "Split");

            // Materialized once so the matching loops below can walk it repeatedly.
            var models = queryResult.ToList();

            if (models != null && models.Count > 0)
            {
                foreach (var related in includedObjects)
                {
                    switch (related)
                    {
                        case RelatedPurchaseOrder.Store:
                            {
                                // One awaited store query for the whole result set, matched by
                                // StoreId below.
                                var stores = await QueryByAsync<StoreModel>(
                                    string.Format(GetStoreByOrderNumberQuery, string.Join(",", poTypes)),
                                    new { PONumber = criteriaSearch });

                                if (stores.Count > 0)
                                {
                                    foreach (var model in models)
                                    {
                                        model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
                                    }
                                }
                            }
                            break;
                        case RelatedPurchaseOrder.Supplier:
                            {
                                var suppliers = await QueryByAsync<SupplierModel>(
                                    string.Format(GetSupplierByOrderNumberQuery, string.Join(",", poTypes)),
                                    new { PONumber = criteriaSearch });

                                if (suppliers.Count > 0)
                                {
                                    foreach (var model in models)
                                    {
                                        model.Supplier = suppliers.FirstOrDefault(f => f.Id == model.SupplierId);
                                    }
                                }
                            }
                            break;
                        case RelatedPurchaseOrder.Currency:
                            {
                                var currencies = await QueryByAsync<CurrencyModel>(
                                    string.Format(GetCurrencyByOrderNumberQuery, string.Join(",", poTypes)),
                                    new { PONumber = criteriaSearch });

                                if (currencies.Count > 0)
                                {
                                    foreach (var model in models)
                                    {
                                        model.Currency = currencies.FirstOrDefault(f => f.Id == model.CurrencyId);
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            return models;
        }

        #endregion

        #region Create - Synchronized

        /// <summary>
        /// Inserts the order along with any attached store, supplier, currency, ship-via, PODOrder
        /// and entries, and returns the new order id as an int. It returns 0 when a before-handler
        /// cancels or validation fails. Because it hides the base Create with new, a call made
        /// through an OrderBaseService reference runs the base version instead.
        /// </summary>
        public new int Create(PurchaseOrderModel model)
        {
            // A handler receives the model and a CancelEventArgs. Setting Cancel makes Create
            // return 0 before validation or any write.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            // A failed validation returns 0 with nothing written.
            if (!IsValid(model))
            {
                return 0;
            }

            // Unique checks run on the order, its PODOrder and each attached related model before
            // anything is added. What a failed check does is decided inside CheckUniqueConstraint.
            if (Check.NotNull(model))
            {
                CheckUniqueConstraint(model);
            }

            if (Check.NotNull(model.PODOrder))
            {
                CheckUniqueConstraint(model.PODOrder);
            }

            if (Check.NotNull(model.Store))
            {
                CheckUniqueConstraint(model.Store);
            }

            if (Check.NotNull(model.Supplier))
            {
                CheckUniqueConstraint(model.Supplier);
            }

            if (Check.NotNull(model.Currency))
            {
                CheckUniqueConstraint(model.Currency);
            }

            if (Check.NotNull(model.ShipViaModel))
            {
                CheckUniqueConstraint(model.ShipViaModel);
            }

            // The unit of work is opened only after all checks. Every Add below happens before its
            // single SaveChanges.
            var uow = _dataContext.CreateUnitOfWork();

            // An attached Store is inserted as a new row and its returned key replaces StoreId.
            // Supplier, Currency and ShipViaModel follow the same pattern. When a related model is
            // null, the key already on the order is kept.
            if (Check.NotNull(model.Store))
            {
                model.StoreId = Add(model.Store).ToInt();
            }

            if (Check.NotNull(model.Supplier))
            {
                model.SupplierId = Add(model.Supplier).ToInt();
            }

            if (Check.NotNull(model.Currency))
            {
                model.CurrencyId = Add(model.Currency).ToInt();
            }

            if (Check.NotNull(model.ShipViaModel))
            {
                model.ShipViaID = Add(model.ShipViaModel).ToInt();
            }

            // The order is added after store, supplier, currency and ship-via, so their new keys
            // are already in its foreign key fields. Its own key, purchaseOrderId, is needed by every step
            // that follows.
            var purchaseOrderId = Add(model);

            // The PODOrder can only be added after the order, because its RmsID holds the order's
            // new key. Its own new key then goes to PODOrderID, which the entry loop below copies
            // onto each PODOrderEntry.
            if (Check.NotNull(model.PODOrder))
            {
                //Update RMSID
                model.PODOrder.RmsID = purchaseOrderId.ToInt();
                //PODOrder
                model.PODOrderID = Add(model.PODOrder).ToInt();
            }

            //PurchaseOrderEntries & PODOrderEntries
            if (model.PurchaseOrderEntries != null && model.PurchaseOrderEntries.Count > 0)
            {

                // Every entry is pointed at the new order before the batch insert.
                model.PurchaseOrderEntries.Each(f => f.PurchaseOrderID = purchaseOrderId.ToInt());

                // AddRange returns one new key per entry. The loop below pairs keys with entries
                // by position, so it relies on the keys coming back in the entries' order.
                IList<object> newIDs = AddRange(model.PurchaseOrderEntries);

                var purchaseOrderEntries = model.PurchaseOrderEntries.ToList();
                // Example: keys 501 and 502 with PODOrderID 40 give entry 0 the ID 501 and its
                // PODOrderEntry RmsID 501 with OrderID 40. Entry 1 gets 502, RmsID 502 and OrderID
                // 40.
                for (int i = 0; i < purchaseOrderEntries.Count; i++)
                {
                    purchaseOrderEntries[i].ID = newIDs[i].ToInt();

                    purchaseOrderEntries[i].PODOrderEntry.RmsID = newIDs[i].ToInt();
                    // When no PODOrder was attached, PODOrderID keeps the value the model came in
                    // with.
                    purchaseOrderEntries[i].PODOrderEntry.OrderID = model.PODOrderID;

                    // Each PODOrderEntry is appended to model.PODOrderEntries, so entries already
                    // in that list stay and are inserted alongside them.
                    model.PODOrderEntries.Add(purchaseOrderEntries[i].PODOrderEntry);
                }
            }

            // PODOrderEntries are inserted last because their RmsID and OrderID come from the keys
            // created above.
            if (model.PODOrderEntries != null && model.PODOrderEntries.Count > 0)
            {
                AddRange(model.PODOrderEntries);
            }

            // The after-event fires only after SaveChanges returns, and gets null in place of
            // event data.
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);

            // The returned value is the key from adding the order, not the PODOrder key.
            return purchaseOrderId.ToInt();
        }

        #endregion

        #region Create - Asynchronized

        /// <summary>
        /// Async counterpart of Create with the same checks, write order and return values. The
        /// before-event handler is still called synchronously.
        /// </summary>
        public new async Task<int> CreateAsync(PurchaseOrderModel model)
        {
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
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
                await CheckUniqueConstraintAsync(model);
            }

            if (Check.NotNull(model.PODOrder))
            {
                await CheckUniqueConstraintAsync(model.PODOrder);
            }

            if (Check.NotNull(model.Store))
            {
                await CheckUniqueConstraintAsync(model.Store);
            }

            if (Check.NotNull(model.Supplier))
            {
                await CheckUniqueConstraintAsync(model.Supplier);
            }

            if (Check.NotNull(model.Currency))
            {
                await CheckUniqueConstraintAsync(model.Currency);
            }

            if (Check.NotNull(model.ShipViaModel))
            {
                await CheckUniqueConstraintAsync(model.ShipViaModel);
            }

            var uow = _dataContext.CreateUnitOfWork();

            if (Check.NotNull(model.Store))
            {
                // Each key is awaited before the next insert because the order needs them all in
                // its foreign key fields.
                model.StoreId = (await AddAsync(model.Store)).ToInt();
            }

            if (Check.NotNull(model.Supplier))
            {
                model.SupplierId = (await AddAsync(model.Supplier)).ToInt();
            }

            if (Check.NotNull(model.Currency))
            {
                model.CurrencyId = (await AddAsync(model.Currency)).ToInt();
            }

            if (Check.NotNull(model.ShipViaModel))
            {
                model.ShipViaID = (await AddAsync(model.ShipViaModel)).ToInt();
            }

            var purchaseOrderId = await AddAsync(model);

            if (Check.NotNull(model.PODOrder))
            {
                // The order key must exist before the PODOrder is added, as in Create.
                model.PODOrder.RmsID = purchaseOrderId.ToInt();
                model.PODOrderID = (await AddAsync(model.PODOrder)).ToInt();
            }

            if (model.PurchaseOrderEntries != null && model.PurchaseOrderEntries.Count > 0)
            {
                model.PurchaseOrderEntries.Each(f => f.PurchaseOrderID = purchaseOrderId.ToInt());

                // Same positional pairing of returned keys with entries as in Create.
                IList<object> newIDs = await AddRangeAsync(model.PurchaseOrderEntries);

                var purchaseOrderEntries = model.PurchaseOrderEntries.ToList();
                for (int i = 0; i < purchaseOrderEntries.Count; i++)
                {
                    purchaseOrderEntries[i].ID = newIDs[i].ToInt();
                    purchaseOrderEntries[i].PODOrderEntry.RmsID = newIDs[i].ToInt();
                    purchaseOrderEntries[i].PODOrderEntry.OrderID = model.PODOrderID;
                    model.PODOrderEntries.Add(purchaseOrderEntries[i].PODOrderEntry);
                }
            }

            if (model.PODOrderEntries != null && model.PODOrderEntries.Count > 0)
            {
                await AddRangeAsync(model.PODOrderEntries);
            }

            // SaveChanges is called synchronously, after all awaited adds have finished.
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);
            return purchaseOrderId.ToInt();
        }

        #endregion

        #region Update - Synchronized

        /// <summary>
        /// Writes the order and its attached related models and entry lists back, returning the
        /// result of modifying the order itself. It returns 0 if a before-handler cancels or
        /// validation fails. Unlike Create, related models are modified in place, so their keys on
        /// the order are left as they are.
        /// </summary>
        public new int Update(PurchaseOrderModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            // The unique checks pass false as a second argument here, where Create passes none.
            // They cover the order, PODOrder, Store, Supplier and Currency.
            if (Check.NotNull(model))
            {
                CheckUniqueConstraint(model, false);
            }

            if (Check.NotNull(model.PODOrder))
            {
                CheckUniqueConstraint(model.PODOrder, false);
            }

            if (Check.NotNull(model.Store))
            {
                CheckUniqueConstraint(model.Store, false);
            }

            if (Check.NotNull(model.Supplier))
            {
                CheckUniqueConstraint(model.Supplier, false);
            }

            if (Check.NotNull(model.Currency))
            {
                CheckUniqueConstraint(model.Currency, false);
            }

            // Modify calls start after all checks. Related rows are written before the order, and
            // only the order's result is returned.
            var uow = _dataContext.CreateUnitOfWork();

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

            // Only the entries present in these lists are passed to ModifyRange.
            if (model.PurchaseOrderEntries != null && model.PurchaseOrderEntries.Count > 0)
            {
                ModifyRange(model.PurchaseOrderEntries);
            }

            if (model.PODOrderEntries != null && model.PODOrderEntries.Count > 0)
            {
                ModifyRange(model.PODOrderEntries);
            }

            // result is what Modify returns for the order alone, not a total over the related
            // rows.
            var result = Modify(model);

            // One SaveChanges follows all Modify calls, then the after-event fires with the model.
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);
            return result;
        }

        #endregion

        #region Update - Asynchronized

        /// <summary>
        /// Async counterpart of Update with the same checks, write order and return value.
        /// </summary>
        public new async Task<int> UpdateAsync(PurchaseOrderModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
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

            if (Check.NotNull(model.PODOrder))
            {
                await CheckUniqueConstraintAsync(model.PODOrder, false);
            }

            if (Check.NotNull(model.Store))
            {
                await CheckUniqueConstraintAsync(model.Store, false);
            }

            if (Check.NotNull(model.Supplier))
            {
                await CheckUniqueConstraintAsync(model.Supplier, false);
            }

            if (Check.NotNull(model.Currency))
            {
                await CheckUniqueConstraintAsync(model.Currency, false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            if (model.PODOrder != null)
            {
                await ModifyAsync(model.PODOrder);
            }

            if (model.Store != null)
            {
                await ModifyAsync(model.Store);
            }

            if (model.Supplier != null)
            {
                await ModifyAsync(model.Supplier);
            }

            if (model.Currency != null)
            {
                await ModifyAsync(model.Currency);
            }

            if (model.PurchaseOrderEntries != null && model.PurchaseOrderEntries.Count > 0)
            {
                await ModifyRangeAsync(model.PurchaseOrderEntries);
            }

            if (model.PODOrderEntries != null && model.PODOrderEntries.Count > 0)
            {
                await ModifyRangeAsync(model.PODOrderEntries);
            }

            var result = await ModifyAsync(model);

            // As in CreateAsync, SaveChanges is called synchronously after the awaited writes.
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);
            return result;
        }

        #endregion

        #region Delete - Synchronized

        /// <summary>
        /// Deletes the order with this id together with its PODOrder, returning the result of
        /// removing the order, or 0 when nothing is loaded or a handler cancels. It loads through
        /// Get with no includes, so an id whose POType is not one of the two purchase order types
        /// gives 0.
        /// </summary>
        public new int Delete(int id, bool bForce = false)
        {
            var model = Get(id);
            
            if (model != null)
            {
                // The handler sees the loaded order. Cancelling returns 0 before the unit of work
                // is opened.
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    
                    Event_DeleteBefore(model, e);

                    if (e.Cancel)
                    {
                        return 0;
                    }
                }

                var uow = _dataContext.CreateUnitOfWork();

                // The PODOrder is removed before the order. Only these two models are passed to
                // Remove.
                if (model.PODOrder != null)
                {
                    //PODPurchaseOrder
                    Remove(model.PODOrder);
                }

                // result is the value Remove returns for the order row.
                var result = Remove(model);

                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);

                return result;
            }

            // Reached when Get returned null for this id.
            return 0;
        }

        #endregion

        #region Delete - Asynchronized

        /// <summary>
        /// Loads the order with GetAsync rather than Get, so the POType check in Get does not
        /// apply here.
        /// </summary>
        public new async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            // No includes are requested, so only the order and its PODOrder are available to
            // remove.
            PurchaseOrderModel model = await GetAsync(id);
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

                var uow = _dataContext.CreateUnitOfWork();

                if (model.PODOrder != null)
                {
                    await RemoveAsync(model.PODOrder);
                }

                // As in Delete, the PODOrder goes first and only the order's result is returned.
                var result = await RemoveAsync(model);
                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
                return result;
            }

            return 0;
        }

        #endregion

        #region Function Helpers

        /// <summary>
        /// A model passes only if IsNullOrEmpty is false and the model states of the order, Store,
        /// Supplier and Currency all report valid. The first failure returns false. PODOrder,
        /// ShipViaModel and the entry lists are not examined here.
        /// </summary>
        private bool IsValid(PurchaseOrderModel model)
        {
            if (model.IsNullOrEmpty())
            {
                return false;
            }

            // Each model state is read in turn, so later models are not checked once one fails.
            if (!ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Store).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Supplier).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Currency).IsValidIfNoThrowException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts exactly the two types that GetMulti puts into its query filter.
        /// </summary>
        private bool IsPurchaseOrder(POType poType)
        {
            return poType == POType.PurchaseOrder || poType == POType.PurchaseOrderGeneratedFromCentral;
        }

        #endregion
    }
}

/*
 * Loads, creates, updates and deletes store records, with a synchronous and an asynchronous form
 * of each operation built on data access helpers inherited from BaseService. The read methods
 * fetch stores first. Then, for each RelatedStore value the caller passes, they fill one related
 * object or collection. The multi-store reads send one query per relation for all loaded store ids
 * and split the rows back per store in memory. Writes raise a cancellable before-event, check the
 * store graph through IsValid, and run uniqueness or foreign key checks. They then stage changes
 * in a unit of work created from _dataContext, commit with one SaveChanges call and raise the
 * after-event.
 */
using System;
using System.Linq;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.Collections.Generic;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System.Threading.Tasks;
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Each public operation has a sync and an async twin that follow the same steps in the same
    /// order. A change to one form needs the same change in the other, or the two will drift apart
    /// in what they load, check or save.
    /// </summary>
    public class StoreService : BaseService
    {
        /// <summary>
        /// Leaves all connection setup to the parameterless BaseService constructor; this class
        /// adds no state of its own.
        /// </summary>
        public StoreService() : base()
        {
            // default ctor
        }

        /// <summary>
        /// Passes the connection string straight to the BaseService constructor, which owns the
        /// connection and the _dataContext used by every write below.
        /// </summary>
        public StoreService(string connectionString) : base(connectionString)
        {
        }

        #region Get

        /// <summary>
        /// Loads one store by id and fills only the relations named in includedObjects.
        /// </summary>
        public StoreModel Get(int id, params RelatedStore[] includedObjects)
        {
            // If GetById yields null, the relation loop is skipped and null is returned, so
            // callers must null-check the result before reading any relation.
            StoreModel model = GetById<StoreModel>(id);
            if (model != null)
            {
                // Each requested value triggers its own query, in the order the values were
                // passed. An empty includedObjects array loads only the store row. A value listed
                // twice is queried twice, and the second result overwrites the first.
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedStore.ParentStore:
                            // The parent is loaded as a bare store. None of its own relations are
                            // filled, because no RelatedStore values are passed down to it.
                            model.ParentStore = GetById<StoreModel>(model.ParentStoreId);
                            break;

                        case RelatedStore.Serials:
                            // Each collection relation is fetched by passing a one-element id
                            // array plus the name of the foreign key property on the child model.
                            // nameof keeps that name in step if the property is renamed.
                            model.Serials = GetBy<SerialModel, int>(new[] { model.Id }, nameof(SerialModel.StoreId));
                            break;

                        case RelatedStore.Configurations:
                            // Configuration is a single object, so only the first matching row is
                            // kept and any others for the same store are dropped. FirstOrDefault
                            // leaves the property null when no row matches.
                            model.Configuration = GetBy<ConfigurationModel, int>(new[] { model.Id }, nameof(ConfigurationModel.StoreId)).FirstOrDefault();
                            break;

                        case RelatedStore.Cashiers:
                            model.Cashiers = GetBy<CashierModel, int>(new[] { model.Id }, nameof(CashierModel.StoreId));
                            break;

                        case RelatedStore.Coupons:
                            // Coupons point to their store through IssuedAtStoreId rather than
                            // StoreId, so this case passes a different column name from every
                            // other collection.
                            model.Coupons = GetBy<CouponModel, int>(new[] { model.Id }, nameof(CouponModel.IssuedAtStoreId));
                            break;

                        case RelatedStore.Customers:
                            model.Customers = GetBy<CustomerModel, int>(new[] { model.Id }, nameof(CustomerModel.StoreId));
                            break;

                        case RelatedStore.Messages:
                            model.Messages = GetBy<MessageModel, int>(new[] { model.Id }, nameof(MessageModel.StoreId));
                            break;

                        case RelatedStore.Receipts:
                            model.Receipts = GetBy<ReceiptModel, int>(new[] { model.Id }, nameof(ReceiptModel.StoreId));
                            break;

                        case RelatedStore.Registers:
                            model.Registers = GetBy<RegisterModel, int>(new[] { model.Id }, nameof(RegisterModel.StoreId));
                            break;

                        case RelatedStore.SalesReps:
                            model.SalesReps = GetBy<SalesRepModel, int>(new[] { model.Id }, nameof(SalesRepModel.StoreId));
                            break;

                        case RelatedStore.Shippings:
                            model.Shippings = GetBy<ShippingModel, int>(new[] { model.Id }, nameof(ShippingModel.StoreId));
                            break;

                        case RelatedStore.ShipTos:
                            model.ShipTos = GetBy<ShipToModel, int>(new[] { model.Id }, nameof(ShipToModel.StoreId));
                            break;

                        case RelatedStore.TaxEntries:
                            model.TaxEntries = GetBy<TaxEntryModel, int>(new[] { model.Id }, nameof(TaxEntryModel.StoreId));
                            break;

                        case RelatedStore.TimeCards:
                            model.TimeCards = GetBy<TimeCardModel, int>(new[] { model.Id }, nameof(TimeCardModel.StoreId));
                            break;

                        case RelatedStore.Vouchers:
                            model.Vouchers = GetBy<VoucherModel, int>(new[] { model.Id }, nameof(VoucherModel.StoreId));
                            break;
                        // Values not handled by a case are ignored without error, so an unknown
                        // RelatedStore value simply loads nothing.
                        default: break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Asynchronous form of Get with the same cases. Each relation query is awaited before the
        /// next one starts, so the queries run one after another rather than in parallel, in the
        /// order of includedObjects.
        /// </summary>
        public async Task<StoreModel> GetAsync(int id, params RelatedStore[] includedObjects)
        {
            // A null result skips all relation loading and returns null, as in Get.
            StoreModel model = await GetByIdAsync<StoreModel>(id);
            if (model != null)
            {
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedStore.ParentStore:
                            model.ParentStore = await GetByIdAsync<StoreModel>(model.ParentStoreId);
                            break;

                        case RelatedStore.Serials:
                            model.Serials = await GetByAsync<SerialModel, int>(new[] { model.Id }, nameof(SerialModel.StoreId));
                            break;

                        case RelatedStore.Configurations:
                            // The inner await is wrapped in parentheses so that FirstOrDefault
                            // runs on the returned list, not on the Task that produces it.
                            model.Configuration = (await GetByAsync<ConfigurationModel, int>(new[] { model.Id }, nameof(ConfigurationModel.StoreId))).FirstOrDefault();
                            break;

                        case RelatedStore.Cashiers:
                            model.Cashiers = await GetByAsync<CashierModel, int>(new[] { model.Id }, nameof(CashierModel.StoreId));
                            break;

                        case RelatedStore.Coupons:
                            // Coupons use IssuedAtStoreId as their link column here too.
                            model.Coupons = await GetByAsync<CouponModel, int>(new[] { model.Id }, nameof(CouponModel.IssuedAtStoreId));
                            break;

                        case RelatedStore.Customers:
                            model.Customers = await GetByAsync<CustomerModel, int>(new[] { model.Id }, nameof(CustomerModel.StoreId));
                            break;

                        case RelatedStore.Messages:
                            model.Messages = await GetByAsync<MessageModel, int>(new[] { model.Id }, nameof(MessageModel.StoreId));
                            break;

                        case RelatedStore.Receipts:
                            model.Receipts = await GetByAsync<ReceiptModel, int>(new[] { model.Id }, nameof(ReceiptModel.StoreId));
                            break;

                        case RelatedStore.Registers:
                            model.Registers = await GetByAsync<RegisterModel, int>(new[] { model.Id }, nameof(RegisterModel.StoreId));
                            break;

                        case RelatedStore.SalesReps:
                            model.SalesReps = await GetByAsync<SalesRepModel, int>(new[] { model.Id }, nameof(SalesRepModel.StoreId));
                            break;

                        case RelatedStore.Shippings:
                            model.Shippings = await GetByAsync<ShippingModel, int>(new[] { model.Id }, nameof(ShippingModel.StoreId));
                            break;

                        case RelatedStore.ShipTos:
                            model.ShipTos = await GetByAsync<ShipToModel, int>(new[] { model.Id }, nameof(ShipToModel.StoreId));
                            break;

                        case RelatedStore.TaxEntries:
                            model.TaxEntries = await GetByAsync<TaxEntryModel, int>(new[] { model.Id }, nameof(TaxEntryModel.StoreId));
                            break;

                        case RelatedStore.TimeCards:
                            model.TimeCards = await GetByAsync<TimeCardModel, int>(new[] { model.Id }, nameof(TimeCardModel.StoreId));
                            break;

                        case RelatedStore.Vouchers:
                            model.Vouchers = await GetByAsync<VoucherModel, int>(new[] { model.Id }, nameof(VoucherModel.StoreId));
                            break;
                        default: break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Finds stores whose StoreCode or Name matches criteriaSearch with SQL LIKE, then fills
        /// the requested relations for all matches at once. The same text is bound to both
        /// parameters exactly as given, so wildcards must come from the caller. For example, "AB%"
        /// matches values that start with AB, while "AB" with no wildcard matches only values equal
        /// to AB.
        /// </summary>
        public IList<StoreModel> GetMulti(string criteriaSearch, params RelatedStore[] includedObjects)
        {
            // SqlBuilder builds the StoreModel select around this WHERE fragment. The search text
            // travels as the @StoreCode and @Name parameters, not as part of the SQL text.
            string query = SqlBuilder.SelectCommand<StoreModel>("StoreCode LIKE @StoreCode OR Name LIKE @Name");
            var modelItems = GetBy<StoreModel>(query, new { StoreCode = criteriaSearch, Name = criteriaSearch },
                System.Data.CommandType.Text);
            // A null or empty result skips relation loading and is returned as is, so callers can
            // receive null as well as an empty list.
            if (modelItems != null && modelItems.Count > 0)
            {
                // Each requested relation costs one query for all stores together rather than one
                // per store, and its rows are matched to stores in memory. For example, 50 stores
                // with 3 requested relations take 1 + 3 queries instead of 1 + 150.
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedStore.ParentStore:
                            // GroupBy followed by Select(Key) makes the parent ids distinct before
                            // the lookup. For example, stores with ParentStoreId 3, 3 and 7
                            // produce the id list [3, 7], so each parent is fetched once and the
                            // same instance is shared by every store that points to it.
                            var parentStoreItems = GetById<StoreModel>(modelItems.Select(f => f.ParentStoreId).GroupBy(f => f).Select(f => f.Key).ToArray());
                            foreach (var model in modelItems)
                            {
                                // A store whose parent id matches no fetched row gets null here.
                                model.ParentStore = parentStoreItems.FirstOrDefault(f => f.Id == model.ParentStoreId);
                            }
                            break;

                        case RelatedStore.Serials:
                            // All store ids are sent in one call, and the rows that come back are
                            // split per store below. For example, ids [1, 2] with serials whose
                            // StoreId is 1, 1 and 2 give store 1 two serials and store 2 one.
                            var serialItems = GetBy<SerialModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(SerialModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                // The Where scans the whole result once for each store. ToList
                                // gives every store its own list, which is empty rather than null
                                // when nothing matches.
                                model.Serials = serialItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Configurations:
                            var configurationItems = GetBy<ConfigurationModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(ConfigurationModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                // Keeps the first configuration found for each store. A store with
                                // none gets null, unlike the collection relations, which get an
                                // empty list.
                                model.Configuration = configurationItems.FirstOrDefault(f => f.StoreId == model.Id);
                            }
                            break;

                        case RelatedStore.Cashiers:
                            var cashierItems = GetBy<CashierModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(CashierModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.Cashiers = cashierItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Coupons:
                            var couponItems = GetBy<CouponModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(CouponModel.IssuedAtStoreId));
                            foreach (var model in modelItems)
                            {
                                // Coupons are split by IssuedAtStoreId so that the matching uses
                                // the same column as the query above.
                                model.Coupons = couponItems.Where(f => f.IssuedAtStoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Customers:
                            var customerItems = GetBy<CustomerModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(CustomerModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.Customers = customerItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Messages:
                            var messageItems = GetBy<MessageModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(MessageModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.Messages = messageItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Receipts:
                            var receiptItems = GetBy<ReceiptModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(ReceiptModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.Receipts = receiptItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Registers:
                            var registerItems = GetBy<RegisterModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(RegisterModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.Registers = registerItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.SalesReps:
                            var salesRepItems = GetBy<SalesRepModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(SalesRepModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.SalesReps = salesRepItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Shippings:
                            var shippingItems = GetBy<ShippingModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(ShippingModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.Shippings = shippingItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.ShipTos:
                            var shipToItems = GetBy<ShipToModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(ShipToModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.ShipTos = shipToItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.TaxEntries:
                            var taxEntryItems = GetBy<TaxEntryModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(TaxEntryModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.TaxEntries = taxEntryItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.TimeCards:
                            var timeCardItems = GetBy<TimeCardModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(TimeCardModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.TimeCards = timeCardItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Vouchers:
                            var voucherItems = GetBy<VoucherModel, int>(modelItems.Select(f => f.Id).ToArray(), nameof(VoucherModel.StoreId));
                            foreach (var model in modelItems)
                            {
                                model.Vouchers = voucherItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;
                        // As in Get, values without a case load nothing.
                        default: break;
                    }
                }
            }

            return modelItems;
        }

        /// <summary>
        /// Asynchronous form of GetMulti. The search and each batched relation query are awaited in
        /// turn, and the in-memory splitting per store is the same as in the synchronous form.
        /// </summary>
        public async Task<IList<StoreModel>> GetMultiAsync(string criteriaSearch, params RelatedStore[] includedObjects)
        {
            string query = SqlBuilder.SelectCommand<StoreModel>("StoreCode LIKE @StoreCode OR Name LIKE @Name");
            var models = await GetByAsync<StoreModel>(query, new { StoreCode = criteriaSearch, Name = criteriaSearch },
                System.Data.CommandType.Text);
            // A null or empty search result is returned without loading any relation.
            if (models != null && models.Count > 0)
            {
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedStore.ParentStore:
                            // Parent ids are made distinct before the lookup, as in GetMulti, so a
                            // parent shared by several stores is fetched once.
                            var parentStoreItems = await GetByIdAsync<StoreModel>(models.Select(f => f.ParentStoreId).GroupBy(f => f).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.ParentStore = parentStoreItems.FirstOrDefault(f => f.Id == model.ParentStoreId);
                            }
                            break;

                        case RelatedStore.Serials:
                            var serialItems = await GetByAsync<SerialModel, int>(models.Select(f => f.Id).ToArray(), nameof(SerialModel.StoreId));
                            foreach (var model in models)
                            {
                                model.Serials = serialItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Configurations:
                            var configurationItems = await GetByAsync<ConfigurationModel, int>(models.Select(f => f.Id).ToArray(), nameof(ConfigurationModel.StoreId));
                            foreach (var model in models)
                            {
                                // Stores without a configuration row get null; only the first row
                                // per store is kept.
                                model.Configuration = configurationItems.FirstOrDefault(f => f.StoreId == model.Id);
                            }
                            break;

                        case RelatedStore.Cashiers:
                            var cashierItems = await GetByAsync<CashierModel, int>(models.Select(f => f.Id).ToArray(), nameof(CashierModel.StoreId));
                            foreach (var model in models)
                            {
                                model.Cashiers = cashierItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Coupons:
                            var couponItems = await GetByAsync<CouponModel, int>(models.Select(f => f.Id).ToArray(), nameof(CouponModel.IssuedAtStoreId));
                            foreach (var model in models)
                            {
                                // Coupons are matched on IssuedAtStoreId, in line with the query
                                // that fetched them.
                                model.Coupons = couponItems.Where(f => f.IssuedAtStoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Customers:
                            var customerItems = await GetByAsync<CustomerModel, int>(models.Select(f => f.Id).ToArray(), nameof(CustomerModel.StoreId));
                            foreach (var model in models)
                            {
                                model.Customers = customerItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Messages:
                            var messageItems = await GetByAsync<MessageModel, int>(models.Select(f => f.Id).ToArray(), nameof(MessageModel.StoreId));
                            foreach (var model in models)
                            {
                                model.Messages = messageItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Receipts:
                            var receiptItems = await GetByAsync<ReceiptModel, int>(models.Select(f => f.Id).ToArray(), nameof(ReceiptModel.StoreId));
                            foreach (var model in models)
                            {
                                model.Receipts = receiptItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Registers:
                            var registerItems = await GetByAsync<RegisterModel, int>(models.Select(f => f.Id).ToArray(), nameof(RegisterModel.StoreId));
                            foreach (var model in models)
                            {
                                model.Registers = registerItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.SalesReps:
                            var salesRepItems = await GetByAsync<SalesRepModel, int>(models.Select(f => f.Id).ToArray(), nameof(SalesRepModel.StoreId));
                            foreach (var model in models)
                            {
                                model.SalesReps = salesRepItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Shippings:
                            var shippingItems = await GetByAsync<ShippingModel, int>(models.Select(f => f.Id).ToArray(), nameof(ShippingModel.StoreId));
                            foreach (var model in models)
                            {
                                model.Shippings = shippingItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.ShipTos:
                            var shipToItems = await GetByAsync<ShipToModel, int>(models.Select(f => f.Id).ToArray(), nameof(ShipToModel.StoreId));
                            foreach (var model in models)
                            {
                                model.ShipTos = shipToItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.TaxEntries:
                            var taxEntryItems = await GetByAsync<TaxEntryModel, int>(models.Select(f => f.Id).ToArray(), nameof(TaxEntryModel.StoreId));
                            foreach (var model in models)
                            {
                                model.TaxEntries = taxEntryItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.TimeCards:
                            var timeCardItems = await GetByAsync<TimeCardModel, int>(models.Select(f => f.Id).ToArray(), nameof(TimeCardModel.StoreId));
                            foreach (var model in models)
                            {
                                model.TimeCards = timeCardItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;

                        case RelatedStore.Vouchers:
                            var voucherItems = await GetByAsync<VoucherModel, int>(models.Select(f => f.Id).ToArray(), nameof(VoucherModel.StoreId));
                            foreach (var model in models)
                            {
                                model.Vouchers = voucherItems.Where(f => f.StoreId == model.Id).ToList();
                            }
                            break;
                        default: break;
                    }
                }
            }

            return models;
        }

        #endregion

        #region Create

        /// <summary>
        /// Inserts a store together with an attached parent and child collections in one unit of
        /// work. Returns the new store id as produced by ToInt, or 0 when a before-create handler
        /// cancels or IsValid rejects the model.
        /// </summary>
        public int Create(StoreModel model)
        {
            // Handlers receive the model and a CancelEventArgs. Setting Cancel to true stops the
            // operation before validation or any database work, and the method returns 0.
            if (Event_CreateBefore != null)
            {
                CancelEventArgs ev = new CancelEventArgs();
                Event_CreateBefore(model, ev);
                if (ev.Cancel)
                {
                    return 0;
                }
            }

            // Returns 0 without throwing when the store or any attached relation fails IsValid. A
            // result of 0 can therefore mean either a cancel or a validation failure.
            if (!IsValid(model))
            {
                return 0;
            }

            #region constraint

            // Every uniqueness check runs before the unit of work is created, so nothing has been
            // staged when one of them is reached. Create passes true as the second argument
            // wherever Update passes false for the same checks.
            if (Check.NotNull(model))
            {
                CheckUniqueConstraint(model, true);
            }

            if (Check.NotNull(model.Cashiers))
            {
                CheckUniqueConstraint(model.Cashiers, true);
            }

            if (Check.NotNull(model.Customers))
            {
                CheckUniqueConstraint(model.Customers, true);
            }

            if (Check.NotNull(model.Receipts))
            {
                CheckUniqueConstraint(model.Receipts, true);
            }

            if (Check.NotNull(model.Registers))
            {
                CheckUniqueConstraint(model.Registers, true);
            }

            if (Check.NotNull(model.SalesReps))
            {
                CheckUniqueConstraint(model.SalesReps, true);
            }

            if (Check.NotNull(model.Shippings))
            {
                CheckUniqueConstraint(model.Shippings, true);
            }

            if (Check.NotNull(model.Vouchers))
            {
                CheckUniqueConstraint(model.Vouchers, true);
            }

            #endregion

            // Created before any Add call, so the inserts below are staged under it. Its
            // SaveChanges near the end of the method is the single commit point.
            var uow = _dataContext.CreateUnitOfWork();

            // The parent is inserted first because its new id has to be written into ParentStoreId
            // before the store itself is added. Moving this after Add(model) would add the store
            // with the parent id it had before this call.
            if (model.ParentStore != null)
            {
                model.ParentStoreId = Add(model.ParentStore).ToInt();
            }

            // Add's result, converted by ToInt, is the new store id. Every child collection below
            // is stamped with it before being added, which is why the children must come after
            // this line.
            var result = Add(model);

            // The children inserted by Create are Serials, Cashiers, Customers, Receipts,
            // Registers, SalesReps, Shippings, ShipTos, TimeCards and Vouchers. Configuration,
            // Coupons, Messages and TaxEntries on the model are not added by this method.
            if (Check.NotNull(model.Serials))
            {
                // Each overwrites StoreId on every item, replacing any value the caller set. For
                // example, if Add yields 42, every serial is saved with StoreId 42.
                model.Serials.Each(f => f.StoreId = result.ToInt());
                AddRange(model.Serials);
            }

            if (Check.NotNull(model.Cashiers))
            {
                model.Cashiers.Each(f => f.StoreId = result.ToInt());
                AddRange(model.Cashiers);
            }

            if (Check.NotNull(model.Customers))
            {
                model.Customers.Each(f => f.StoreId = result.ToInt());
                AddRange(model.Customers);
            }

            if (Check.NotNull(model.Receipts))
            {
                model.Receipts.Each(f => f.StoreId = result.ToInt());
                AddRange(model.Receipts);
            }

            if (Check.NotNull(model.Registers))
            {
                model.Registers.Each(f => f.StoreId = result.ToInt());
                AddRange(model.Registers);
            }

            if (Check.NotNull(model.SalesReps))
            {
                model.SalesReps.Each(f => f.StoreId = result.ToInt());
                AddRange(model.SalesReps);
            }

            if (Check.NotNull(model.Shippings))
            {
                model.Shippings.Each(f => f.StoreId = result.ToInt());
                AddRange(model.Shippings);
            }

            if (Check.NotNull(model.ShipTos))
            {
                model.ShipTos.Each(f => f.StoreId = result.ToInt());
                AddRange(model.ShipTos);
            }

            if (Check.NotNull(model.TimeCards))
            {
                model.TimeCards.Each(f => f.StoreId = result.ToInt());
                AddRange(model.TimeCards);
            }

            if (Check.NotNull(model.Vouchers))
            {
                model.Vouchers.Each(f => f.StoreId = result.ToInt());
                AddRange(model.Vouchers);
            }

            // Commits the parent, the store and all children staged above together. If the commit
            // throws, Event_Created is not raised and no id is returned.
            uow.SaveChanges();

            // Raised only after the commit, with the model as sender and null event args, so
            // handlers must not read properties of the args. By this point, the model's children
            // hold the new StoreId.
            Event_Created?.Invoke(model, null);

            // ToInt is applied again to the same Add result, so the returned id equals the StoreId
            // given to every child.
            return result.ToInt();
        }

        /// <summary>
        /// Asynchronous form of Create with the same order of steps. Each uniqueness check and
        /// insert is awaited in turn, while the before-event is still raised synchronously.
        /// </summary>
        public async Task<int> CreateAsync(StoreModel model)
        {
            if (Event_CreateBefore != null)
            {
                CancelEventArgs ev = new CancelEventArgs();
                Event_CreateBefore(model, ev);
                if (ev.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            #region constraint

            if (Check.NotNull(model))
            {
                // Uniqueness checks are awaited one at a time and all finish before the unit of
                // work is created.
                await CheckUniqueConstraintAsync(model, true);
            }

            if (Check.NotNull(model.Cashiers))
            {
                await CheckUniqueConstraintAsync(model.Cashiers, true);
            }

            if (Check.NotNull(model.Customers))
            {
                await CheckUniqueConstraintAsync(model.Customers, true);
            }

            if (Check.NotNull(model.Receipts))
            {
                await CheckUniqueConstraintAsync(model.Receipts, true);
            }

            if (Check.NotNull(model.Registers))
            {
                await CheckUniqueConstraintAsync(model.Registers, true);
            }

            if (Check.NotNull(model.SalesReps))
            {
                await CheckUniqueConstraintAsync(model.SalesReps, true);
            }

            if (Check.NotNull(model.Shippings))
            {
                await CheckUniqueConstraintAsync(model.Shippings, true);
            }

            if (Check.NotNull(model.Vouchers))
            {
                await CheckUniqueConstraintAsync(model.Vouchers, true);
            }

            #endregion

            var uow = _dataContext.CreateUnitOfWork();

            if (model.ParentStore != null)
            {
                // The await is parenthesised so that ToInt applies to AddAsync's result, not to
                // the Task. The parent id is set before the store is added, for the same reason as
                // in Create.
                model.ParentStoreId = (await AddAsync(model.ParentStore)).ToInt();
            }

            // The awaited result supplies the StoreId stamped on each child collection below.
            var result = await AddAsync(model);

            if (Check.NotNull(model.Serials))
            {
                model.Serials.Each(f => f.StoreId = result.ToInt());
                await AddRangeAsync(model.Serials);
            }

            if (Check.NotNull(model.Cashiers))
            {
                model.Cashiers.Each(f => f.StoreId = result.ToInt());
                await AddRangeAsync(model.Cashiers);
            }

            if (Check.NotNull(model.Customers))
            {
                model.Customers.Each(f => f.StoreId = result.ToInt());
                await AddRangeAsync(model.Customers);
            }

            if (Check.NotNull(model.Receipts))
            {
                model.Receipts.Each(f => f.StoreId = result.ToInt());
                await AddRangeAsync(model.Receipts);
            }

            if (Check.NotNull(model.Registers))
            {
                model.Registers.Each(f => f.StoreId = result.ToInt());
                await AddRangeAsync(model.Registers);
            }

            if (Check.NotNull(model.SalesReps))
            {
                model.SalesReps.Each(f => f.StoreId = result.ToInt());
                await AddRangeAsync(model.SalesReps);
            }

            if (Check.NotNull(model.Shippings))
            {
                model.Shippings.Each(f => f.StoreId = result.ToInt());
                await AddRangeAsync(model.Shippings);
            }

            if (Check.NotNull(model.ShipTos))
            {
                model.ShipTos.Each(f => f.StoreId = result.ToInt());
                await AddRangeAsync(model.ShipTos);
            }

            if (Check.NotNull(model.TimeCards))
            {
                model.TimeCards.Each(f => f.StoreId = result.ToInt());
                await AddRangeAsync(model.TimeCards);
            }

            if (Check.NotNull(model.Vouchers))
            {
                model.Vouchers.Each(f => f.StoreId = result.ToInt());
                await AddRangeAsync(model.Vouchers);
            }

            // Single commit for everything staged above. Event_Created follows only if it returns
            // normally.
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }

        #endregion

        #region Update

        /// <summary>
        /// Saves changes to an existing store and to whichever related objects are attached, and
        /// returns Modify's result for the store itself. Returns 0 when a handler cancels or
        /// IsValid rejects the model. Nothing is inserted here: attached children go to
        /// ModifyRange, and their foreign keys are not reassigned the way Create does.
        /// </summary>
        public int Update(StoreModel model)
        {
            // Same cancellation rule as Create: a handler setting Cancel stops everything and the
            // method returns 0.
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs ev = new CancelEventArgs();
                Event_UpdateBefore(model, ev);
                if (ev.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            #region constraint

            // Same uniqueness checks as Create, with false as the second argument. They run before
            // the unit of work exists.
            if (Check.NotNull(model))
            {
                CheckUniqueConstraint(model, false);
            }

            if (Check.NotNull(model.Cashiers))
            {
                CheckUniqueConstraint(model.Cashiers, false);
            }

            if (Check.NotNull(model.Customers))
            {
                CheckUniqueConstraint(model.Customers, false);
            }

            if (Check.NotNull(model.Receipts))
            {
                CheckUniqueConstraint(model.Receipts, false);
            }

            if (Check.NotNull(model.Registers))
            {
                CheckUniqueConstraint(model.Registers, false);
            }

            if (Check.NotNull(model.SalesReps))
            {
                CheckUniqueConstraint(model.SalesReps, false);
            }

            if (Check.NotNull(model.Shippings))
            {
                CheckUniqueConstraint(model.Shippings, false);
            }

            if (Check.NotNull(model.Vouchers))
            {
                CheckUniqueConstraint(model.Vouchers, false);
            }

            #endregion

            var uow = _dataContext.CreateUnitOfWork();

            // Related objects are passed to Modify before the store is. The store's own Modify
            // runs last and supplies the return value, so counts from related updates are not part
            // of the result.
            if (model.ParentStore != null)
            {
                Modify(model.ParentStore);
            }

            // Update passes Configuration on as a single Modify call; Create does not add it.
            if (model.Configuration != null)
            {
                Modify(model.Configuration);
            }

            if (Check.NotNull(model.Serials))
            {
                ModifyRange(model.Serials);
            }

            if (Check.NotNull(model.Cashiers))
            {
                ModifyRange(model.Cashiers);
            }

            if (Check.NotNull(model.Customers))
            {
                ModifyRange(model.Customers);
            }

            if (Check.NotNull(model.Receipts))
            {
                ModifyRange(model.Receipts);
            }

            if (Check.NotNull(model.Registers))
            {
                ModifyRange(model.Registers);
            }

            if (Check.NotNull(model.SalesReps))
            {
                ModifyRange(model.SalesReps);
            }

            if (Check.NotNull(model.Shippings))
            {
                ModifyRange(model.Shippings);
            }

            if (Check.NotNull(model.ShipTos))
            {
                ModifyRange(model.ShipTos);
            }

            if (Check.NotNull(model.TimeCards))
            {
                ModifyRange(model.TimeCards);
            }

            if (Check.NotNull(model.Vouchers))
            {
                ModifyRange(model.Vouchers);
            }

            // The store's Modify result is returned as is after the commit, not converted by
            // ToInt.
            int result = Modify(model);

            // One commit covers the related modifications and the store. Event_Updated follows
            // only if it returns normally.
            uow.SaveChanges();

            // Raised after the commit with null event args, as for creation.
            Event_Updated?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Asynchronous form of Update. Checks and modifications are awaited one by one in the same
        /// order, ending with the store itself.
        /// </summary>
        public async Task<int> UpdateAsync(StoreModel model)
        {
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs ev = new CancelEventArgs();
                Event_UpdateBefore(model, ev);
                if (ev.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            #region constraint

            if (Check.NotNull(model))
            {
                await CheckUniqueConstraintAsync(model, false);
            }

            if (Check.NotNull(model.Cashiers))
            {
                await CheckUniqueConstraintAsync(model.Cashiers, false);
            }

            if (Check.NotNull(model.Customers))
            {
                await CheckUniqueConstraintAsync(model.Customers, false);
            }

            if (Check.NotNull(model.Receipts))
            {
                await CheckUniqueConstraintAsync(model.Receipts, false);
            }

            if (Check.NotNull(model.Registers))
            {
                await CheckUniqueConstraintAsync(model.Registers, false);
            }

            if (Check.NotNull(model.SalesReps))
            {
                await CheckUniqueConstraintAsync(model.SalesReps, false);
            }

            if (Check.NotNull(model.Shippings))
            {
                await CheckUniqueConstraintAsync(model.Shippings, false);
            }

            if (Check.NotNull(model.Vouchers))
            {
                await CheckUniqueConstraintAsync(model.Vouchers, false);
            }

            #endregion

            var uow = _dataContext.CreateUnitOfWork();

            if (model.ParentStore != null)
            {
                await ModifyAsync(model.ParentStore);
            }

            if (model.Configuration != null)
            {
                await ModifyAsync(model.Configuration);
            }

            if (Check.NotNull(model.Serials))
            {
                await ModifyRangeAsync(model.Serials);
            }

            if (Check.NotNull(model.Cashiers))
            {
                await ModifyRangeAsync(model.Cashiers);
            }

            if (Check.NotNull(model.Customers))
            {
                await ModifyRangeAsync(model.Customers);
            }

            if (Check.NotNull(model.Receipts))
            {
                await ModifyRangeAsync(model.Receipts);
            }

            if (Check.NotNull(model.Registers))
            {
                await ModifyRangeAsync(model.Registers);
            }

            if (Check.NotNull(model.SalesReps))
            {
                await ModifyRangeAsync(model.SalesReps);
            }

            if (Check.NotNull(model.Shippings))
            {
                await ModifyRangeAsync(model.Shippings);
            }

            if (Check.NotNull(model.ShipTos))
            {
                await ModifyRangeAsync(model.ShipTos);
            }

            if (Check.NotNull(model.TimeCards))
            {
                await ModifyRangeAsync(model.TimeCards);
            }

            if (Check.NotNull(model.Vouchers))
            {
                await ModifyRangeAsync(model.Vouchers);
            }

            // The store's ModifyAsync result becomes the return value, as in Update.
            int result = await ModifyAsync(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes one store by id and returns Remove's result, or 0 when GetById yields null or a
        /// handler cancels. Passing true for bForce skips the checks for dependent rows. Either
        /// way, only the store row itself is passed to Remove.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            // The store is loaded first so that handlers and Remove receive the full entity. A
            // missing id returns 0 without raising either event.
            var model = GetById<StoreModel>(id);
            int result = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs ev = new CancelEventArgs();
                    Event_DeleteBefore(model, ev);
                    if (ev.Cancel)
                    {
                        return 0;
                    }
                }

                // Without bForce, each of the 14 child tables is checked for rows that refer to
                // this store id before anything is staged. Coupons are checked through
                // IssuedAtStoreId, every other table through StoreId.
                if (!bForce)
                {
                    CheckForeignKeyConstraint<CashierModel>(nameof(CashierModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<ConfigurationModel>(nameof(ConfigurationModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<CouponModel>(nameof(CouponModel.IssuedAtStoreId), model.Id);
                    CheckForeignKeyConstraint<CustomerModel>(nameof(CustomerModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<MessageModel>(nameof(MessageModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<ReceiptModel>(nameof(ReceiptModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<RegisterModel>(nameof(RegisterModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<SalesRepModel>(nameof(SalesRepModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<SerialModel>(nameof(SerialModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<ShippingModel>(nameof(ShippingModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<ShipToModel>(nameof(ShipToModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<TaxEntryModel>(nameof(TaxEntryModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<TimeCardModel>(nameof(TimeCardModel.StoreId), model.Id);
                    CheckForeignKeyConstraint<VoucherModel>(nameof(VoucherModel.StoreId), model.Id);
                }

                // The unit of work is created only after all checks pass, so a check that throws
                // leaves nothing staged.
                var uow = _dataContext.CreateUnitOfWork();

                // Remove stages the deletion and SaveChanges commits it. Event_Deleted is raised
                // only after the commit.
                result = Remove(model);
                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return result;
        }

        /// <summary>
        /// Asynchronous form of Delete by id. The load, the 14 checks and the removal are awaited
        /// one after another.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var model = await GetByIdAsync<StoreModel>(id);
            int result = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs ev = new CancelEventArgs();
                    Event_DeleteBefore(model, ev);
                    if (ev.Cancel)
                    {
                        return 0;
                    }
                }

                // With bForce true, these awaited checks are skipped entirely.
                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<CashierModel>(nameof(CashierModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<ConfigurationModel>(nameof(ConfigurationModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<CouponModel>(nameof(CouponModel.IssuedAtStoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<CustomerModel>(nameof(CustomerModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<MessageModel>(nameof(MessageModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<ReceiptModel>(nameof(ReceiptModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<RegisterModel>(nameof(RegisterModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<SalesRepModel>(nameof(SalesRepModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<SerialModel>(nameof(SerialModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<ShippingModel>(nameof(ShippingModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<ShipToModel>(nameof(ShipToModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<TaxEntryModel>(nameof(TaxEntryModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<TimeCardModel>(nameof(TimeCardModel.StoreId), model.Id);
                    await CheckForeignKeyConstraintAsync<VoucherModel>(nameof(VoucherModel.StoreId), model.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();

                result = await RemoveAsync(model);
                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return result;
        }

        /// <summary>
        /// Deletes every store whose StoreCode equals code, using = rather than LIKE, so no
        /// wildcard matching applies. The before and after events receive the whole list of matched
        /// models, not a single StoreModel, so handlers shared with Delete(int) must accept both
        /// kinds of sender.
        /// </summary>
        public int Delete(string code, bool bForce = false)
        {
            string query = SqlBuilder.SelectCommand<StoreModel>("StoreCode = @__p1");
            // code is bound as the __p1 parameter rather than written into the SQL text.
            var models = GetBy<StoreModel>(query, new { __p1 = code }, System.Data.CommandType.Text);
            // Only a null result returns 0 here. An empty list goes on through the event, the
            // checks and RemoveRange with no stores.
            if (models == null)
            {
                return 0;
            }

            int result = 0;
            if (Event_DeleteBefore != null)
            {
                CancelEventArgs ev = new CancelEventArgs();
                // A handler can cancel the whole batch; there is no way to cancel single stores in
                // it.
                Event_DeleteBefore(models, ev);
                if (ev.Cancel)
                {
                    return 0;
                }
            }

            // The id list is rebuilt for each check, and all matched stores are checked together
            // per table. For example, a code matching stores 4 and 9 sends [4, 9] to each of the
            // 14 checks.
            if (!bForce)
            {
                CheckForeignKeyConstraint<CashierModel, int>(nameof(CashierModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<ConfigurationModel, int>(nameof(ConfigurationModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<CouponModel, int>(nameof(CouponModel.IssuedAtStoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<CustomerModel, int>(nameof(CustomerModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<MessageModel, int>(nameof(MessageModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<ReceiptModel, int>(nameof(ReceiptModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<RegisterModel, int>(nameof(RegisterModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<SalesRepModel, int>(nameof(SalesRepModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<SerialModel, int>(nameof(SerialModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<ShippingModel, int>(nameof(ShippingModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<ShipToModel, int>(nameof(ShipToModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<TaxEntryModel, int>(nameof(TaxEntryModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<TimeCardModel, int>(nameof(TimeCardModel.StoreId), models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<VoucherModel, int>(nameof(VoucherModel.StoreId), models.Select(f => f.Id).ToList());
            }

            // Created only after the checks, so nothing is staged if one of them throws.
            var uow = _dataContext.CreateUnitOfWork();

            // RemoveRange stages every matched store, and SaveChanges commits them together. The
            // return value is RemoveRange's result.
            result = RemoveRange(models);
            uow.SaveChanges();

            // Raised after the commit with the list as sender and null event args.
            Event_Deleted?.Invoke(models, null);

            return result;
        }

        /// <summary>
        /// Asynchronous form of Delete by code. The query, the 14 checks and RemoveRangeAsync are
        /// awaited in sequence, and a null query result returns 0 before any event is raised.
        /// </summary>
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
            string query = SqlBuilder.SelectCommand<StoreModel>("StoreCode = @__p1");
            var models = await GetByAsync<StoreModel>(query, new { __p1 = code }, System.Data.CommandType.Text);
            if (models == null)
            {
                return 0;
            }

            if (Event_DeleteBefore != null)
            {
                CancelEventArgs ev = new CancelEventArgs();
                Event_DeleteBefore(models, ev);
                if (ev.Cancel)
                {
                    return 0;
                }
            }

            if (!bForce)
            {
                await CheckForeignKeyConstraintAsync<CashierModel, int>(nameof(CashierModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<ConfigurationModel, int>(nameof(ConfigurationModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<CouponModel, int>(nameof(CouponModel.IssuedAtStoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<CustomerModel, int>(nameof(CustomerModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<MessageModel, int>(nameof(MessageModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<ReceiptModel, int>(nameof(ReceiptModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<RegisterModel, int>(nameof(RegisterModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<SalesRepModel, int>(nameof(SalesRepModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<SerialModel, int>(nameof(SerialModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<ShippingModel, int>(nameof(ShippingModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<ShipToModel, int>(nameof(ShipToModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<TaxEntryModel, int>(nameof(TaxEntryModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<TimeCardModel, int>(nameof(TimeCardModel.StoreId), models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<VoucherModel, int>(nameof(VoucherModel.StoreId), models.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();

            // Returns the awaited RemoveRangeAsync result after SaveChanges commits the staged
            // removals.
            int result = await RemoveRangeAsync(models);
            uow.SaveChanges();

            Event_Deleted?.Invoke(models, null);

            return result;
        }

        #endregion
        #region Private

        /// <summary>
        /// Returns false at the first failing check, without throwing. The store is checked first
        /// through IsNullOrEmpty and ModelState. Then, in order, it checks ParentStore, Serials,
        /// Configuration, Cashiers, Customers, Messages, Receipts, Registers, SalesReps, Shippings,
        /// ShipTos, TimeCards and Vouchers. Coupons and TaxEntries are not checked here.
        /// </summary>
        private bool IsValid(StoreModel model)
        {
            // Runs before any ModelState call, so a model this extension rejects never reaches the
            // property checks below.
            if (model.IsNullOrEmpty())
            {
                return false;
            }

            if (!ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }

            // Each relation is passed to ModelState whatever it holds, including null when the
            // caller did not attach or load it. IsValidIfNoThrowException is read from each result
            // in turn.
            if (!ModelState(model.ParentStore).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Serials).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Configuration).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Cashiers).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Customers).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Messages).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Receipts).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Registers).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.SalesReps).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Shippings).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.ShipTos).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.TimeCards).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!ModelState(model.Vouchers).IsValidIfNoThrowException)
            {
                return false;
            }

            // Reached only when every check above has passed, and Create and Update go on to the
            // uniqueness checks only from here.
            return true;
        }
        #endregion
    }
}

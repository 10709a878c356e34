/*
 * Loads, creates, updates and deletes customer records on top of the generic data helpers of
 * BaseService, with each operation in a synchronous and an awaited form. Reads fetch a customer by
 * id, or by an AccountNumber LIKE pattern. They then fill only the related objects named by the
 * RelatedCustomer flags the caller passes. Writes follow one order: a cancellable before-event,
 * validation, unique-constraint checks, then adds, modifies or removes after a unit of work is
 * opened from _dataContext, then SaveChanges, and finally the after-event. Deletes run
 * dependent-row checks first unless bForce is set.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// CustomerModel is the base service's type argument, but the helpers are called with explicit
    /// type arguments, so this one service also reads and writes cashiers, sales reps, stores,
    /// aliases, ship-tos and extension rows.
    /// </summary>
    public class CustomerService : BaseService<CustomerModel>
    {
        #region Constructors

        /// <summary>
        /// Passes nothing to the base, so the base alone decides how its data context is set up.
        /// </summary>
        public CustomerService()
            : base()
        {
        }

        /// <summary>
        /// Hands the connection string straight to the base, which owns the _dataContext that every
        /// write method here uses.
        /// </summary>
        public CustomerService(string connectionString)
            : base(connectionString)
        {
        }

        #endregion

        #region Gets

        /// <summary>
        /// Returns null when no customer has the id, and the flags are then never looked at. Each
        /// flag runs its own lookup, so a repeated flag repeats the query and overwrites the
        /// property. An empty flag list returns the bare row.
        /// </summary>
        public CustomerModel Get(int id, params RelatedCustomer[] includedObjects)
        {
            var model = GetById<CustomerModel>(id);

            if (model != null)
            {
                foreach (var included in includedObjects)
                {
                    switch (included)
                    {
                        case RelatedCustomer.Cashier:
                            model.Cashier = GetById<CashierModel>(model.CashierId);
                            break;
                        case RelatedCustomer.CustomerAlias:
                            // Aliases are keyed by account number rather than customer id, so the
                            // lookup passes a one-element string array and the AccountNumber
                            // column.
                            model.CustomerAliases = GetBy<CustomerModel.CustomerAliasModel, string>(new[] { model.AccountNumber }, "AccountNumber");
                            break;
                        case RelatedCustomer.CustomerExts:
                            // The list is loaded first. GetExtModel then queries the same rows
                            // again to fill ExtModel and the parsed extended properties from the
                            // first of them.
                            model.CustomerExts = GetBy<CustomerExtModel, int>(new[] { model.Id }, "CustomerId");
                            GetExtModel(model);
                            break;
                        case RelatedCustomer.SalesRep:
                            model.SalesRep = GetById<SalesRepModel>(model.SalesRepId);
                            break;
                        case RelatedCustomer.Store:
                            model.Store = GetById<StoreModel>(model.StoreId);
                            break;
                        case RelatedCustomer.CustomerPolicy:
                            // Policy loading does not use any of the customer's own keys; see
                            // GetPolicyModel.
                            GetPolicyModel(model);
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Awaited form of Get. Only the Cashier, CustomerAlias, CustomerExts, SalesRep and Store
        /// flags have a case here, so a CustomerPolicy flag falls through the switch and
        /// PolicyModel stays unset. CustomerExts fills the list but not ExtModel.
        /// </summary>
        public async Task<CustomerModel> GetAsync(int id, params RelatedCustomer[] includedObjects)
        {
            var model = await GetByIdAsync<CustomerModel>(id);

            if (model != null)
            {
                foreach (var included in includedObjects)
                {
                    switch (included)
                    {
                        case RelatedCustomer.Cashier:
                            model.Cashier = await GetByIdAsync<CashierModel>(model.CashierId);
                            break;
                        case RelatedCustomer.CustomerAlias:
                            model.CustomerAliases = await GetByAsync<CustomerModel.CustomerAliasModel, string>(new[] { model.AccountNumber }, "AccountNumber");
                            break;
                        case RelatedCustomer.CustomerExts:
                            model.CustomerExts = await GetByAsync<CustomerExtModel, int>(new[] { model.Id }, "CustomerId");
                            break;
                        case RelatedCustomer.SalesRep:
                            model.SalesRep = await GetByIdAsync<SalesRepModel>(model.SalesRepId);
                            break;
                        case RelatedCustomer.Store:
                            model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
                            break;
                    }
                }
            }

            return model;
        }
        
        /// <summary>
        /// Matches customers whose AccountNumber is LIKE criteriaSearch, so the caller supplies any
        /// wildcards; for example "C10%" matches C100 and C1099. Each related flag costs one query
        /// for all matched customers rather than one per customer.
        /// </summary>
        public IList<CustomerModel> GetMulti(string criteriaSearch, params RelatedCustomer[] includedObjects)
        {
            var builder = SqlBuilder.SelectCommand<CustomerModel>(@"AccountNumber LIKE @AccountNumber");

            // The pattern is passed as a parameter through the anonymous object, not written into
            // the SQL text.
            var models = GetBy<CustomerModel>(builder, new { AccountNumber = criteriaSearch }, CommandType.Text);

            // A null or empty result is returned unchanged, so callers must handle null as well as
            // an empty list.
            if (models == null || models.Count == 0)
            {
                return models;
            }

            if (models != null && models.Count > 0)
            {
                foreach (var included in includedObjects)
                {
                    switch (included)
                    {
                        case RelatedCustomer.Cashier:
                            // GroupBy then Key yields distinct ids: customers with CashierId 4, 4
                            // and 7 produce one lookup for [4, 7]. Each customer then takes the
                            // first cashier whose Id matches, or null if none came back.
                            var cashiers = GetById<CashierModel>(models.GroupBy(f => f.CashierId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.Cashier = cashiers.Where(f => f.Id == model.CashierId).FirstOrDefault();
                            }
                            break;
                        case RelatedCustomer.CustomerAlias:
                            // Distinct account numbers are collected the same way. Every customer
                            // then gets the list of all aliases carrying its own account number,
                            // which is empty when there are none.
                            var customerAliases = GetBy<CustomerModel.CustomerAliasModel, string>(models.GroupBy(f => f.AccountNumber).Select(f => f.Key).ToArray(), "AccountNumber");
                            foreach (var model in models)
                            {
                                // This == on the string account numbers is an ordinal,
                                // case-sensitive match done in memory.
                                model.CustomerAliases = customerAliases.Where(f => f.AccountNumber == model.AccountNumber).ToList();
                            }
                            break;
                        case RelatedCustomer.CustomerExts:
                            // Customer ids are passed without grouping. Each ext row then goes to
                            // every customer whose Id equals its CustomerID, so a customer can end
                            // up with several rows or none.
                            var customerExts = GetBy<CustomerExtModel, int>(models.Select(f => f.Id).ToArray(), "CustomerId");
                            foreach (var model in models)
                            {
                                model.CustomerExts = customerExts.Where(f => f.CustomerID == model.Id).ToList();
                            }
                            break;
                        case RelatedCustomer.SalesRep:
                            // Same distinct-key batching as for cashiers; a sales rep id with no
                            // returned row leaves SalesRep null.
                            var salesRep = GetById<SalesRepModel>(models.GroupBy(f => f.SalesRepId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.SalesRep = salesRep.Where(f => f.Id == model.SalesRepId).FirstOrDefault();
                            }
                            break;
                        case RelatedCustomer.Store:
                            var stores = GetById<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.Store = stores.Where(f => f.Id == model.StoreId).FirstOrDefault();
                            }
                            break;
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Awaited form of GetMulti, with the same filter, batching and null-or-empty handling. It
        /// has no CustomerPolicy case either, so that flag is ignored.
        /// </summary>
        public async Task<IList<CustomerModel>> GetMultiAsync(string criteriaSearch, params RelatedCustomer[] includedObjects)
        {
            var builder = SqlBuilder.SelectCommand<CustomerModel>(@"AccountNumber LIKE @AccountNumber");

            var models = await GetByAsync<CustomerModel>(builder, new { AccountNumber = criteriaSearch }, CommandType.Text);

            if (models == null || models.Count == 0)
            {
                return models;
            }

            if (models != null && models.Count > 0)
            {
                foreach (var included in includedObjects)
                {
                    switch (included)
                    {
                        case RelatedCustomer.Cashier:
                            var cashiers = await GetByIdAsync<CashierModel>(models.GroupBy(f => f.CashierId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.Cashier = cashiers.Where(f => f.Id == model.CashierId).FirstOrDefault();
                            }
                            break;
                        case RelatedCustomer.CustomerAlias:
                            var customerAliases = await GetByAsync<CustomerModel.CustomerAliasModel, string>(models.GroupBy(f => f.AccountNumber).Select(f => f.Key).ToArray(), "AccountNumber");
                            foreach (var model in models)
                            {
                                model.CustomerAliases = customerAliases.Where(f => f.AccountNumber == model.AccountNumber).ToList();
                            }
                            break;
                        case RelatedCustomer.CustomerExts:
                            var customerExts = await GetByAsync<CustomerExtModel, int>(models.Select(f => f.Id).ToArray(), "CustomerId");
                            foreach (var model in models)
                            {
                                model.CustomerExts = customerExts.Where(f => f.CustomerID == model.Id).ToList();
                            }
                            break;
                        case RelatedCustomer.SalesRep:
                            var salesRep = await GetByIdAsync<SalesRepModel>(models.GroupBy(f => f.SalesRepId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.SalesRep = salesRep.Where(f => f.Id == model.SalesRepId).FirstOrDefault();
                            }
                            break;
                        case RelatedCustomer.Store:
                            var stores = await GetByIdAsync<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.Store = stores.Where(f => f.Id == model.StoreId).FirstOrDefault();
                            }
                            break;
                    }
                }
            }

            return models;
        }

        #endregion

        #region Inserts

        /// <summary>
        /// Returns the new customer's key, or 0 when a before-handler cancels or validation fails;
        /// nothing is added in either case. Related parents are added before the customer and
        /// children after it, because each side needs the other's generated key.
        /// </summary>
        public int Create(CustomerModel model)
        {
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                // A handler cancels by setting Cancel on the CancelEventArgs it receives; the
                // model itself is passed as the sender.
                if (e.Cancel) return 0;
            }

            if (!IsValid(model)) return 0;

            // true is passed for inserts, while Update passes false to the same checks.
            if (Check.NotNull(model)) CheckUniqueConstraint<CustomerModel>(model, true);

            // Nested objects are checked only when present; a customer that just refers to
            // existing records by id skips these checks.
            if (Check.NotNull(model.Cashier)) CheckUniqueConstraint<CashierModel>(model.Cashier, true);

            if (Check.NotNull(model.SalesRep)) CheckUniqueConstraint<SalesRepModel>(model.SalesRep, true);

            if (Check.NotNull(model.Store)) CheckUniqueConstraint<StoreModel>(model.Store, true);

            // Opened before any Add. The single SaveChanges below comes only after every parent,
            // the customer and all children have been added.
            var uow = _dataContext.CreateUnitOfWork();

            // Each added parent's returned key overwrites the matching foreign-key field, so the
            // customer row added next points at the new record rather than at any id the caller
            // set.
            if (model.Cashier != null) model.CashierId = Add(model.Cashier).ToInt();

            if (model.SalesRep != null) model.SalesRepId = Add(model.SalesRep).ToInt();

            if (model.Store != null) model.StoreId = Add(model.Store).ToInt();


            var result = Add(model);

            if (model.CustomerAliases != null && model.CustomerAliases.Count > 0)
            {
                foreach (var child in model.CustomerAliases)
                {
                    // Every alias and ship-to is given the new customer's key before it is added,
                    // replacing any CustomerId the caller set. CustomerExts entries are not added
                    // here.
                    child.CustomerId = result.ToInt();
                    Add(child);
                }
            }

            if (model.ShipTos != null && model.ShipTos.Count > 0)
            {
                foreach (var child in model.ShipTos)
                {
                    child.CustomerId = result.ToInt();
                    Add(child);
                }
            }


            uow.SaveChanges();

            // Raised only after SaveChanges has returned, with null event args.
            if (Event_Created != null) Event_Created(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Awaited form of Create, with the same order of checks and inserts. The before- and
        /// after-events are still raised synchronously.
        /// </summary>
        public async Task<int> CreateAsync(CustomerModel model)
        {
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel) return 0;
            }

            if (!IsValid(model)) return 0;

            if (Check.NotNull(model)) await CheckUniqueConstraintAsync<CustomerModel>(model, true);

            if (Check.NotNull(model.Cashier)) await CheckUniqueConstraintAsync<CashierModel>(model.Cashier, true);

            if (Check.NotNull(model.SalesRep)) await CheckUniqueConstraintAsync<SalesRepModel>(model.SalesRep, true);

            if (Check.NotNull(model.Store)) await CheckUniqueConstraintAsync<StoreModel>(model.Store, true);

            var uow = _dataContext.CreateUnitOfWork();

            // The await is parenthesised so that ToInt applies to the awaited key and not to the
            // task.
            if (model.Cashier != null) model.CashierId = (await AddAsync(model.Cashier)).ToInt();
    
            if (model.SalesRep != null) model.SalesRepId = (await AddAsync(model.SalesRep)).ToInt();
    
            if (model.Store != null) model.StoreId = (await AddAsync(model.Store)).ToInt();
    

            var result = await AddAsync(model);

            if (model.CustomerAliases != null && model.CustomerAliases.Count > 0)
            {
                foreach (var child in model.CustomerAliases)
                {
                    child.CustomerId = result.ToInt();
                    await AddAsync(child);
                }
            }

            if (model.ShipTos != null && model.ShipTos.Count > 0)
            {
                foreach (var child in model.ShipTos)
                {
                    child.CustomerId = result.ToInt();
                    await AddAsync(child);
                }
            }


            uow.SaveChanges();

            if (Event_Created != null) Event_Created(model, null);

            return result.ToInt();
        }
        
        #endregion

        #region Updates

        /// <summary>
        /// Returns what Modify reports for the customer row, or 0 when cancelled or invalid. Unlike
        /// Create, the keys already on the models are kept as they are, and CustomerExts are
        /// modified along with aliases and ship-tos.
        /// </summary>
        public int Update(CustomerModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel) return 0;
            }

            if (!IsValid(model)) return 0;

            if (Check.NotNull(model)) CheckUniqueConstraint<CustomerModel>(model, false);

            if (Check.NotNull(model.Cashier)) CheckUniqueConstraint<CashierModel>(model.Cashier, false);

            if (Check.NotNull(model.SalesRep)) CheckUniqueConstraint<SalesRepModel>(model.SalesRep, false);

            if (Check.NotNull(model.Store)) CheckUniqueConstraint<StoreModel>(model.Store, false);

            var uow = _dataContext.CreateUnitOfWork();

            if (model.Cashier != null) Modify(model.Cashier);

            if (model.SalesRep != null) Modify(model.SalesRep);

            if (model.Store != null) Modify(model.Store);


            // Collections are modified only when non-empty. A null or empty list leaves the stored
            // child rows as they are, and this method never removes child rows.
            if (model.CustomerAliases != null && model.CustomerAliases.Count > 0) ModifyRange(model.CustomerAliases);

            if (model.ShipTos != null && model.ShipTos.Count > 0) ModifyRange(model.ShipTos);

            if (model.CustomerExts != null && model.CustomerExts.Count > 0) ModifyRange(model.CustomerExts);


            // The customer itself is modified last, after its related rows, and its result becomes
            // the return value.
            var result = Modify(model);
            

            uow.SaveChanges();

            if (Event_Updated != null) Event_Updated(model, null);

            return result;
        }


        /// <summary>
        /// Awaited form of Update, with the same order, return value and events.
        /// </summary>
        public async Task<int> UpdateAsync(CustomerModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel) return 0;
            }

            if (!IsValid(model)) return 0;

            if (Check.NotNull(model)) await CheckUniqueConstraintAsync<CustomerModel>(model, false);

            if (Check.NotNull(model.Cashier)) await CheckUniqueConstraintAsync<CashierModel>(model.Cashier, false);

            if (Check.NotNull(model.SalesRep)) await CheckUniqueConstraintAsync<SalesRepModel>(model.SalesRep, false);

            if (Check.NotNull(model.Store)) await CheckUniqueConstraintAsync<StoreModel>(model.Store, false);

            var uow = _dataContext.CreateUnitOfWork();

            if (model.Cashier != null) await ModifyAsync(model.Cashier);

            if (model.SalesRep != null) await ModifyAsync(model.SalesRep);

            if (model.Store != null) await ModifyAsync(model.Store);

            
            if (model.CustomerAliases != null && model.CustomerAliases.Count > 0) await ModifyRangeAsync(model.CustomerAliases);

            if (model.ShipTos != null && model.ShipTos.Count > 0) await ModifyRangeAsync(model.ShipTos);

            if (model.CustomerExts != null && model.CustomerExts.Count > 0) await ModifyRangeAsync(model.CustomerExts);


            var result = await ModifyAsync(model);
            

            uow.SaveChanges();

            if (Event_Updated != null) Event_Updated(model, null);

            return result;
        }

        #endregion

        #region Deletes

        /// <summary>
        /// Looks the customer up first, so an unknown id returns 0 without raising any event.
        /// bForce skips the dependent-row checks but not the before-event, which can still cancel.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var model = GetById<CustomerModel>(id);
            var result = 0;

            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel) return 0;
                }

                if (!bForce)
                {
                    // The checks cover tables linked by customer id (extensions, ship-tos) and
                    // tables linked by account number (coupons, aliases, suppliers). All of them
                    // run before the unit of work is opened and before Remove.
                    CheckForeignKeyConstraint<CustomerExtModel>("CustomerId", model.Id);
                    CheckForeignKeyConstraint<ShipToModel>("CustomerId", model.Id);
                    CheckForeignKeyConstraint<CouponModel>("AccountNumber", model.AccountNumber);
                    CheckForeignKeyConstraint<CustomerModel.CustomerAliasModel>("AccountNumber", model.AccountNumber);
                    CheckForeignKeyConstraint<SupplierModel>("AccountNumber", model.AccountNumber);
                }

                var uow = _dataContext.CreateUnitOfWork();

                // result holds what Remove returns; it stays 0 when the id was not found.
                result = Remove(model);

                uow.SaveChanges();

                if (Event_Deleted != null) Event_Deleted(model, null);
            }

            return result;
        }

        /// <summary>
        /// Awaited form of Delete by id, with the same lookup, checks and events.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var model = await GetByIdAsync<CustomerModel>(id);
            var result = 0;

            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel) return 0;
                }

                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<CustomerExtModel>("CustomerId", model.Id);
                    await CheckForeignKeyConstraintAsync<ShipToModel>("CustomerId", model.Id);
                    await CheckForeignKeyConstraintAsync<CouponModel>("AccountNumber", model.AccountNumber);
                    await CheckForeignKeyConstraintAsync<CustomerModel.CustomerAliasModel>("AccountNumber", model.AccountNumber);
                    await CheckForeignKeyConstraintAsync<SupplierModel>("AccountNumber", model.AccountNumber);
                }

                var uow = _dataContext.CreateUnitOfWork();

                result = await RemoveAsync(model);

                uow.SaveChanges();

                if (Event_Deleted != null) Event_Deleted(model, null);
            }

            return result;
        }
 
        /// <summary>
        /// Deletes every customer whose AccountNumber is LIKE the argument, so a wildcard such as
        /// "A%" removes all matching customers at once. The before- and after-events receive the
        /// whole list as sender rather than a single CustomerModel, so handlers shared with Delete
        /// by id see both shapes.
        /// </summary>
        public int Delete(string accountNumber, bool bForce = false)
        {
            var builder = SqlBuilder.SelectCommand<CustomerModel>(@"AccountNumber LIKE @AccountNumber");

            var models = GetBy<CustomerModel>(builder, new { AccountNumber = accountNumber }, CommandType.Text);

            // Only null stops here; an empty list still raises both events and reaches
            // RemoveRange.
            if (models == null)
            {
                return 0;
            }

            var result = 0;

            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(models, e);
                if (e.Cancel) return 0;
            }

            if (!bForce)
            {
                // Each check gets the keys of all matched customers: ids for the id-linked tables
                // and account numbers for the rest.
                CheckForeignKeyConstraint<CustomerExtModel, int>("CustomerId", models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<ShipToModel, int>("CustomerId", models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<CouponModel, string>("AccountNumber", models.Select(f => f.AccountNumber).ToList());
                CheckForeignKeyConstraint<CustomerModel.CustomerAliasModel, string>("AccountNumber", models.Select(f => f.AccountNumber).ToList());
                CheckForeignKeyConstraint<SupplierModel, string>("AccountNumber", models.Select(f => f.AccountNumber).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();

            // Returns RemoveRange's result for the whole batch.
            result = RemoveRange(models);

            uow.SaveChanges();

            if (Event_Deleted != null) Event_Deleted(models, null);

            return result;
        }


        /// <summary>
        /// Awaited form of Delete by account number, with the same null check, list-valued events
        /// and batch checks.
        /// </summary>
        public async Task<int> DeleteAsync(string accountNumber, bool bForce = false)
        {
            var builder = SqlBuilder.SelectCommand<CustomerModel>(@"AccountNumber LIKE @AccountNumber");

            var models = await GetByAsync<CustomerModel>(builder, new { AccountNumber = accountNumber }, CommandType.Text);

            if (models == null)
            {
                return 0;
            }

            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(models, e);
                if (e.Cancel) return 0;
            }

            if (!bForce)
            {
                await CheckForeignKeyConstraintAsync<CustomerExtModel, int>("CustomerId", models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<ShipToModel, int>("CustomerId", models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<CouponModel, string>("AccountNumber", models.Select(f => f.AccountNumber).ToList());
                await CheckForeignKeyConstraintAsync<CustomerModel.CustomerAliasModel, string>("AccountNumber", models.Select(f => f.AccountNumber).ToList());
                await CheckForeignKeyConstraintAsync<SupplierModel, string>("AccountNumber", models.Select(f => f.AccountNumber).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();

            var result = await RemoveRangeAsync(models);

            uow.SaveChanges();

            if (Event_Deleted != null) Event_Deleted(models, null);

            return result;
        }
        #endregion

        /// <summary>
        /// Fills ExtModel from the first extension row whose CustomerID equals this customer's id.
        /// When there is no such row, ExtModel and ExtendedPropertyCollection keep whatever values
        /// they had.
        /// </summary>
        protected override void GetExtModel(CustomerModel model)
        {
            var extendedModel = GetBy<CustomerExtModel, int>(new[] { model.Id }, "CustomerID").FirstOrDefault();

            if (extendedModel != null)
            {
                model.ExtModel = extendedModel;

                // The collection is rebuilt from the row's XmlData and reassigned on every call.
                model.ExtendedPropertyCollection = LoadExtendedProperties(extendedModel.XmlData);
            }
        }

        /// <summary>
        /// Reads every CustomerPolicyModel row and keeps the first, so every customer gets the same
        /// policy whatever its ids. An empty table leaves PolicyModel and
        /// PolicyExtendedPropertyCollection unchanged. Being virtual, a subclass can replace this
        /// choice.
        /// </summary>
        protected virtual void GetPolicyModel(CustomerModel model)
        {
            var extendedModel = GetAll<CustomerPolicyModel>().FirstOrDefault();

            if (extendedModel != null)
            {
                model.PolicyModel = extendedModel;

                model.PolicyExtendedPropertyCollection = LoadExtendedProperties(extendedModel.XmlData);
            }
        }

        /// <summary>
        /// Checks the customer, then its aliases, cashier, sales rep, store and extensions in that
        /// order, and returns false at the first part that fails, so later parts are not examined.
        /// ShipTos are not part of the check. Create and Update turn false into a return value of 0
        /// before any write.
        /// </summary>
        private bool IsValid(CustomerModel model)
        {

            if (!ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.CustomerAliases).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Cashier).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.SalesRep).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Store).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.CustomerExts).IsValidIfNoThrowException)
            {
                return false;
            }
            

            return true;
        }
    }
}

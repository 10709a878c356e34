/*
 * Reads, creates, updates and deletes cashier records through the base service's generic data
 * helpers, and can attach the related store and extension rows. Each operation comes in a
 * synchronous and an asynchronous form that follow the same steps. Writes share one pattern: a
 * cancelable before-event, validation of the cashier and any attached store, unique-constraint
 * checks, the data calls inside a unit of work that is then saved, and finally an after-event.
 * Deletes also check dependent extension, customer and time card rows unless forced. A return of 0
 * covers a cancelled or invalid write and, for deletes, a record that was not found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;


namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// The class helper for Cashier table 
    /// </summary>
    public class CashierService : BaseService<CashierModel>
    {
        public CashierService()
            : base()
        {
        }

        /// <summary>
        /// Passes the connection string through to the base service; the parameterless constructor
        /// above leaves connection setup entirely to the base class.
        /// </summary>
        public CashierService(string connectionString)
            : base(connectionString)
        {         
        }

        #region Public Methods

        /// <summary>
        /// Loads one cashier by id, then fills each relation named in includedObjects with its own
        /// query. An empty list returns the bare record, and when no record comes back no related
        /// data is looked up. Naming the same relation twice repeats its query.
        /// </summary>
        public CashierModel Get(int id, params RelatedCashier[] includedObjects)
        {
            var model = GetById<CashierModel>(id);
            if (model != null)
            {
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {                        
                        // Store is resolved from the cashier's own StoreId, so the result is
                        // whatever store row that key points to.
                        case RelatedCashier.Store:
                            model.Store = GetById<StoreModel>(model.StoreId);
                            break;                        
                        // Loads every extension row for this cashier into CashierExts. GetExtModel
                        // then runs its own query to pick the first row and parse its XML, so this
                        // case costs two round trips.
                        case RelatedCashier.CashierExts:                          
                            model.CashierExts = GetBy<CashierExtModel,int>(new int[] { model.Id }, "CashierId");
                            GetExtModel(model);
                            break;
                        default:
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Asynchronous twin of Get with the same branch order and results. Each awaited lookup
        /// completes before the next relation is processed.
        /// </summary>
        public async Task<CashierModel> GetAsync(int id, params RelatedCashier[] includedObjects)
        {
            var model = await GetByIdAsync<CashierModel>(id);
            if (model != null)
            {
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {                        
                        case RelatedCashier.Store:
                            model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
                            break;                        
                        case RelatedCashier.CashierExts:                          
                            model.CashierExts = await GetByAsync<CashierExtModel, int>(new int[] { model.Id }, "CashierId");
                            GetExtModel(model);
                            break;
                        default:
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Matches criteriaSearch against both Number and Name with LIKE, binding the same value to
        /// both parameters. The text is passed unchanged, so the caller supplies any wildcards:
        /// "12%" finds numbers or names starting with 12, while "12" alone matches only that exact
        /// text. Related objects are then loaded in one batch per relation rather than one query
        /// per cashier.
        /// </summary>
        public IList<CashierModel> GetMulti(string criteriaSearch, params RelatedCashier[] includedObjects)
        {
            var sql = SqlBuilder.SelectCommand<CashierModel>("Number LIKE @Number OR Name LIKE @Name");
            var models = GetBy<CashierModel>(sql, new { Number = criteriaSearch, Name = criteriaSearch }, CommandType.Text);
            // With a null or empty result there is nothing to attach, so the includes are skipped
            // and the null or empty list is returned as it is.
            if (models != null && models.Count > 0 )
            {              
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {                       
                        case RelatedCashier.Store:                            
                            // GroupBy on StoreId yields each distinct store key once. For example,
                            // three cashiers in stores 1, 1 and 2 produce a single lookup for ids
                            // 1 and 2.
                            var objStores = GetById<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                // Stores are matched to cashiers in memory. A cashier whose
                                // StoreId has no returned row gets a null Store.
                                model.Store = objStores.FirstOrDefault(f => f.Id == model.StoreId);
                            }
                            break;                        
                        case RelatedCashier.CashierExts:
                            // One query fetches the extension rows for all cashier ids. Each
                            // cashier then receives its own filtered list, which is empty rather
                            // than null when it has no rows.
                            var objCashierExts = GetBy<CashierExtModel, int>(models.Select(f => f.Id).ToArray(), "CashierId");
                            foreach (var model in models)
                            {
                                model.CashierExts = objCashierExts.Where(f => f.CashierId == model.Id).ToList();                                
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return models;
        }

        /// <summary>
        /// Asynchronous twin of GetMulti with the same search pattern and batched includes.
        /// </summary>
        public async Task<IList<CashierModel>> GetMultiAsync(string criteriaSearch, params RelatedCashier[] includedObjects)
        {            
            var sql = SqlBuilder.SelectCommand<CashierModel>("Number LIKE @Number OR Name LIKE @Name");
            var models = await GetByAsync<CashierModel>(sql, new { Number = criteriaSearch, Name = criteriaSearch }, CommandType.Text);
            if (models != null && models.Count > 0 )
            {              
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {                       
                        case RelatedCashier.Store:                            
                            var objStores = await GetByIdAsync<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.Store = objStores.FirstOrDefault(f => f.Id == model.StoreId);
                            }
                            break;                        
                        case RelatedCashier.CashierExts:
                            var objCashierExts = await GetByAsync<CashierExtModel, int>(models.Select(f => f.Id).ToArray(), "CashierId");
                            foreach (var model in models)
                            {
                                model.CashierExts = objCashierExts.Where(f => f.CashierId == model.Id).ToList();                                
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return models;
        }

        /// <summary>
        /// Inserts a cashier, and first a new store when one is attached, then returns the value
        /// from adding the cashier converted with ToInt. A return of 0 means the before-event
        /// cancelled or validation failed; in those cases nothing is written and Event_Created does
        /// not fire.
        /// </summary>
        public int Create(CashierModel model)
        {
            // Subscribers receive the model and a CancelEventArgs. Setting Cancel stops the create
            // before validation or any database work.
            if (Event_CreateBefore != null)
            {
                var cancelEventArg = new CancelEventArgs();
                Event_CreateBefore(model, cancelEventArg);
                if (cancelEventArg.Cancel)
                {
                    return 0;
                }
            }

            // Validation runs before the unique checks, so an invalid cashier or store is rejected
            // without querying for duplicates.
            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model))
            {
                CheckUniqueConstraint<CashierModel>(model);
            }

            // An attached store is checked for uniqueness too, because it is inserted as a new row
            // below.
            if (Check.NotNull(model.Store))
            {
                CheckUniqueConstraint<StoreModel>(model.Store);
            }

            // The store and cashier adds happen between creating the unit of work and SaveChanges,
            // so they are committed together.
            var uow = _dataContext.CreateUnitOfWork();
            
            if (model.Store != null)
            {
                // The store must be added first: its new key is written into StoreId so that the
                // cashier row inserted next refers to it. With no attached store, the StoreId
                // already on the model is kept.
                model.StoreId = Add<StoreModel>(model.Store).ToInt();
            }

            var result = Add<CashierModel>(model);

            uow.SaveChanges();
            // The created event fires only after SaveChanges, with null event args.
            if (Event_Created != null)
            {
                Event_Created(model, null);
            }
            return result.ToInt();
        }

        /// <summary>
        /// Asynchronous twin of Create. Cancellation and validation failures still return 0.
        /// </summary>
        public async Task<int> CreateAsync(CashierModel model)
        {
            if (Event_CreateBefore != null)
            {
                var cancelEventArg = new CancelEventArgs();
                Event_CreateBefore(model, cancelEventArg);
                if (cancelEventArg.Cancel)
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
                await CheckUniqueConstraintAsync<CashierModel>(model);
            }

            if (Check.NotNull(model.Store))
            {
                await CheckUniqueConstraintAsync<StoreModel>(model.Store);
            }

            var uow = _dataContext.CreateUnitOfWork();

            
            if (model.Store != null)
            {
                model.StoreId = Add<StoreModel>(model.Store).ToInt();
            }

            var result = await AddAsync<CashierModel>(model);

            uow.SaveChanges();
            if (Event_Created != null)
            {
                Event_Created(model, null);
            }
            return result.ToInt();
        }

        /// <summary>
        /// Saves changes to an existing cashier and to its attached store, if any, and returns the
        /// value reported by Modify for the cashier. Cancelling through Event_UpdateBefore or
        /// failing validation returns 0 with no write.
        /// </summary>
        public int Update(CashierModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var cancelEventArg = new CancelEventArgs();
                Event_UpdateBefore(model, cancelEventArg);
                if (cancelEventArg.Cancel)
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
                // Unlike Create, the uniqueness checks here pass false as a second argument.
                CheckUniqueConstraint<CashierModel>(model, false);
            }

            if (Check.NotNull(model.Store))
            {
                CheckUniqueConstraint<StoreModel>(model.Store, false);
            }

            var uow = _dataContext.CreateUnitOfWork();
            
            // The attached store is updated in place and StoreId is not reassigned, so the link
            // between cashier and store is whatever the model already holds.
            if (model.Store != null)
            {
                Modify<StoreModel>(model.Store);
            }

            var result = Modify<CashierModel>(model);    
            
            uow.SaveChanges();

            if (Event_Updated != null) { Event_Updated(model, null); }
            return result;
        }

        /// <summary>
        /// Asynchronous twin of Update with the same checks in the same order.
        /// </summary>
        public async Task<int> UpdateAsync(CashierModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var cancelEventArg = new CancelEventArgs();
                Event_UpdateBefore(model, cancelEventArg);
                if (cancelEventArg.Cancel)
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
                await CheckUniqueConstraintAsync<CashierModel>(model, false);
            }

            if (Check.NotNull(model.Store))
            {
                await CheckUniqueConstraintAsync<StoreModel>(model.Store, false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            
            if (model.Store != null)
            {
                await ModifyAsync<StoreModel>(model.Store);
            }

            var result = await ModifyAsync<CashierModel>(model);    
            
            uow.SaveChanges();

            if (Event_Updated != null) { Event_Updated(model, null); }
            return result;
        }

        /// <summary>
        /// Deletes a cashier by primary key and returns what Remove reports. An id with no record
        /// returns 0 without raising either delete event.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var model = GetById<CashierModel>(id);
            var result = 0;            
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var cancelEventArg = new CancelEventArgs();
                    Event_DeleteBefore(model, cancelEventArg);
                    if (cancelEventArg.Cancel)
                    {
                        return 0;
                    }
                }

                // Unless bForce is set, rows in the extension, customer and time card tables that
                // reference this cashier through CashierId are checked before removal. Passing
                // true skips all three checks.
                if (!bForce)
                {
                    CheckForeignKeyConstraint<CashierExtModel>("CashierId", model.Id);                                                            
                    CheckForeignKeyConstraint<CustomerModel>("CashierId", model.Id);                                                            
                    CheckForeignKeyConstraint<TimeCardModel>("CashierId", model.Id);                                                            
                }
                
                // Only the cashier row is removed inside the unit of work; dependent rows are not
                // deleted here.
                var uow = _dataContext.CreateUnitOfWork();        
                    
                result = Remove<CashierModel>(model);    
                
                uow.SaveChanges();
                if (Event_Deleted != null) { Event_Deleted(model, null); }
            }
            return result;
        }

        /// <summary>
        /// Asynchronous twin of Delete by id, with the same not-found, cancel and bForce behaviour.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {            
            var model = await GetByIdAsync<CashierModel>(id);
            var result = 0;            
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var cancelEventArg = new CancelEventArgs();
                    Event_DeleteBefore(model, cancelEventArg);
                    if (cancelEventArg.Cancel)
                    {
                        return 0;
                    }
                }

                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<CashierExtModel>("CashierId", model.Id);                                                            
                    await CheckForeignKeyConstraintAsync<CustomerModel>("CashierId", model.Id);                                                            
                    await CheckForeignKeyConstraintAsync<TimeCardModel>("CashierId", model.Id);                                                            
                }

                var uow = _dataContext.CreateUnitOfWork();        
                
                result = await RemoveAsync<CashierModel>(model);    
                
                uow.SaveChanges();
                if (Event_Deleted != null) { Event_Deleted(model, null); }
            }
            return result;
        }
        /// <summary>
        /// Deletes by exact cashier number rather than by id. If several rows share the number,
        /// only the first one returned is removed. A number with no match returns 0 before any
        /// event fires.
        /// </summary>
        public int Delete(string number, bool bForce = false)
        {
            var sql = SqlBuilder.SelectCommand<CashierModel>("Number = @Number");
            var model = GetBy<CashierModel>(sql, new { Number = number }, CommandType.Text).FirstOrDefault();            
            if (model == null)
            {
                return 0;
            }

            var result = 0;
            if (Event_DeleteBefore != null)
            {
                var cancelEventArg = new CancelEventArgs();
                Event_DeleteBefore(model, cancelEventArg);
                if (cancelEventArg.Cancel)
                {
                    return 0;
                }
            }

            if (!bForce)
            {
                CheckForeignKeyConstraint<CashierExtModel>("CashierId", model.Id);                                                            
                CheckForeignKeyConstraint<CustomerModel>("CashierId", model.Id);                                                            
                CheckForeignKeyConstraint<TimeCardModel>("CashierId", model.Id);                                                            
            }
            

            var uow = _dataContext.CreateUnitOfWork();        
                
            result = Remove<CashierModel>(model);
            
            uow.SaveChanges();
            if (Event_Deleted != null) { Event_Deleted(model, null); }
            return result;
        }

        /// <summary>
        /// Asynchronous twin of Delete by number, with the same first-match rule.
        /// </summary>
        public async Task<int> DeleteAsync(string number, bool bForce = false)
        {
            var sql = SqlBuilder.SelectCommand<CashierModel>("Number = @Number");
            var models = await GetByAsync<CashierModel>(sql, new { Number = number }, CommandType.Text);
            var model = models.FirstOrDefault();
            if (model == null)
            {
                return 0;
            }

            if (Event_DeleteBefore != null)
            {
                var cancelEventArg = new CancelEventArgs();
                Event_DeleteBefore(model, cancelEventArg);
                if (cancelEventArg.Cancel)
                {
                    return 0;
                }
            }

            if (!bForce)
            {
                await CheckForeignKeyConstraintAsync<CashierExtModel>("CashierId", model.Id);                                                            
                await CheckForeignKeyConstraintAsync<CustomerModel>("CashierId", model.Id);                                                            
                await CheckForeignKeyConstraintAsync<TimeCardModel>("CashierId", model.Id);                                                            
            }

            var uow = _dataContext.CreateUnitOfWork();        
                
            var result = await RemoveAsync<CashierModel>(model);    
            
            uow.SaveChanges();
            if (Event_Deleted != null) { Event_Deleted(model, null); }
            return result;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Attaches the first extension row for the cashier, if any, as ExtModel and parses its
        /// XmlData into ExtendedPropertyCollection through LoadExtendedProperties. When no
        /// extension row exists, both properties are left unchanged.
        /// </summary>
        protected override void GetExtModel(CashierModel model)
        {
            var extModel = GetBy<CashierExtModel,int>(new int[] { model.Id }, "CashierID").FirstOrDefault();
            if (extModel != null)
            {
                model.ExtModel = extModel;
                model.ExtendedPropertyCollection = LoadExtendedProperties(extModel.XmlData);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns false as soon as the cashier fails validation, so an attached store is validated
        /// only when the cashier passes. A missing store counts as valid.
        /// </summary>
        private bool IsValid(CashierModel model)
        {
            if (!ModelState<CashierModel>(model).IsValidIfNoThrowException)
            {
                return false;
            }

            if (model.Store != null)
            {
                if (!ModelState<StoreModel>(model.Store).IsValidIfNoThrowException)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}

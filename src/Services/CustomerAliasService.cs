/*
 * Reads, creates, updates and deletes customer alias records through the BaseService helpers
 * (GetById, GetBy, Add, Modify, Remove) and a unit of work from the data context. Reads can attach
 * the related CustomerModel by matching its AccountNumber with the alias's AccountNumber. Each
 * write runs in a fixed order: the before-event, which can cancel and make the method return 0;
 * validation; unique-constraint checks on the alias and any attached customer; the unit of work;
 * the persistence calls; SaveChanges; and then the after-event. Each async method repeats its sync
 * twin step for step, but it still calls SaveChanges and the event handlers synchronously.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using static MELDADEX.Store.Core.EntityFramework.Models.CustomerModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Service for CustomerAliasModel rows. The Event_* handlers it raises and the _dataContext it
    /// writes through are inherited from BaseService.
    /// </summary>
    public class CustomerAliasService : BaseService
    {
        #region Constructor

        public CustomerAliasService()
            : base()
        {
        }

        public CustomerAliasService(string connectionString)
            : base(connectionString)
        {
        }

        #endregion Constructor

        /// <summary>
        /// Returns every alias row without attaching any customer.
        /// </summary>
        public IList<CustomerAliasModel> GetAll()
        {
            return GetAll<CustomerAliasModel>();
        }

        public async Task<IList<CustomerAliasModel>> GetAllAsync()
        {
            return await GetAllAsync<CustomerAliasModel>();
        }

        /// <summary>
        /// Returns null when no alias has this id, and then no customer lookup is made. A null
        /// includedObjects array is allowed here and just skips the customer load.
        /// </summary>
        public CustomerAliasModel Get(int id, params RelatedCustomerAlias[] includedObjects)
        {
            var model = GetById<CustomerAliasModel>(id);
            if (model != null)
            {
                // create the included objects
                if (includedObjects != null && includedObjects.Contains(RelatedCustomerAlias.Customers))
                {
                    // Loaded by the alias's AccountNumber, as in GetMulti; otherwise Customer
                    // keeps whatever the loaded model holds.
                    model.Customer = GetBy<CustomerModel, string>(new[] { model.AccountNumber }, "AccountNumber").FirstOrDefault();
                }
            }
            return model;
        }

        public async Task<CustomerAliasModel> GetAsync(int id, params RelatedCustomerAlias[] includedObjects)
        {
            var model = await GetByIdAsync<CustomerAliasModel>(id);
            if (model != null)
            {
                // create the included objects
                if (includedObjects != null && includedObjects.Contains(RelatedCustomerAlias.Customers))
                {
                    // The parentheses make FirstOrDefault run on the awaited list rather than on
                    // the Task.
                    model.Customer = (await GetByAsync<CustomerModel, string>(new[] { model.AccountNumber }, "AccountNumber")).FirstOrDefault();
                }
            }
            return model;
        }

        /// <summary>
        /// criteriaSearch is bound unchanged to a LIKE parameter, so the caller supplies any
        /// wildcards. For example, "AB%" matches AB1 and AB22, and "AB1" matches only AB1. When no
        /// includedObjects are passed, params gives an empty array and no customers are loaded.
        /// </summary>
        public IList<CustomerAliasModel> GetMulti(string criteriaSearch, params RelatedCustomerAlias[] includedObjects)
        {
            var sql = SqlBuilder.SelectCommand<CustomerAliasModel>("AccountNumber LIKE @AccountNumber");
            var models = GetBy<CustomerAliasModel>(sql, new { AccountNumber = criteriaSearch });

            if (models != null && models.Count > 0 && includedObjects.Contains(RelatedCustomerAlias.Customers))
            {
                // Distinct account numbers are gathered so that all customers come back in one
                // lookup instead of one per alias. For example, aliases with account numbers A, A
                // and B produce the key array [A, B].
                var customers = GetBy<CustomerModel, string>(models.GroupBy(f => f.AccountNumber).Select(f => f.Key).ToArray(), "AccountNumber");

                foreach (var model in models)
                {
                    // Customers are matched in memory by exact AccountNumber. An alias whose
                    // account number has no customer gets a null Customer, and if several
                    // customers share a number, only the first is attached.
                    model.Customer = customers.Where(f => f.AccountNumber == model.AccountNumber).FirstOrDefault();
                }
            }

            return models;
        }

        public async Task<IList<CustomerAliasModel>> GetMultiAsync(string criteriaSearch, params RelatedCustomerAlias[] includedObjects)
        {
            var sql = SqlBuilder.SelectCommand<CustomerAliasModel>("AccountNumber LIKE @AccountNumber");
            var models = await GetByAsync<CustomerAliasModel>(sql, new { AccountNumber = criteriaSearch });

            if (models != null && models.Count > 0 && includedObjects.Contains(RelatedCustomerAlias.Customers))
            {
                var customers = await GetByAsync<CustomerModel, string>(models.GroupBy(f => f.AccountNumber).Select(f => f.Key).ToArray(), "AccountNumber");

                foreach (var model in models)
                {
                    model.Customer = customers.Where(f => f.AccountNumber == model.AccountNumber).FirstOrDefault();
                }
            }

            return models;
        }

        /// <summary>
        /// Returns 0 when a before-handler cancels or validation fails, so callers cannot tell
        /// these two cases apart. Otherwise it returns Add's result converted with ToInt. Nothing
        /// is written until SaveChanges runs on the unit of work.
        /// </summary>
        public int Create(CustomerAliasModel model)
        {
            //check event before create
            if (this.Event_CreateBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
                {
                    // Returns before validation or any database work, so a cancelled create
                    // touches nothing.
                    return 0;
                }
            }

            //valid data model
            if (!IsValid(model))
            {
                return 0;
            }

            //check unique code of model
            if (Check.NotNull(model))
            {
                CheckUniqueConstraint(model);
            }

            //check unique code of property
            if (Check.NotNull(model.Customer))
            {
                // The attached customer is checked too, because Create adds it along with the
                // alias.
                CheckUniqueConstraint(model.Customer);
            }

            //create unit of work
            var uow = _dataContext.CreateUnitOfWork();

            // The alias is added first. The attached customer is added afterwards, and that Add
            // result, converted to int, is stored in CustomerId.
            var result = Add(model);

            //create included objects
            if (model.Customer != null)
            {
                model.CustomerId = Add(model.Customer).ToInt();
            }

            //call save in unitofwork
            uow.SaveChanges();

            if (Event_Created != null)
            {
                // Handlers receive the model with its CustomerId already set, and null as the
                // event arguments.
                Event_Created(model, null);
            }

            return result.ToInt();
        }

        /// <summary>
        /// Same sequence as Create, with awaited constraint checks and adds. SaveChanges and both
        /// events still run synchronously.
        /// </summary>
        public async Task<int> CreateAsync(CustomerAliasModel model)
        {
            //check event before create
            if (this.Event_CreateBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            //valid data model
            if (!IsValid(model))
            {
                return 0;
            }

            //check unique code of model
            if (Check.NotNull(model))
            {
                await CheckUniqueConstraintAsync(model);
            }

            //check unique code of property
            if (Check.NotNull(model.Customer))
            {
                await CheckUniqueConstraintAsync(model.Customer);
            }

            //create unit of work
            var uow = _dataContext.CreateUnitOfWork();

            var result = await AddAsync(model);

            //create included objects
            if (model.Customer != null)
            {
                model.CustomerId = (await AddAsync(model.Customer)).ToInt();
            }

            //call save in unitofwork
            uow.SaveChanges();

            if (Event_Created != null)
            {
                Event_Created(model, null);
            }

            return result.ToInt();
        }

        /// <summary>
        /// Returns 0 when cancelled or invalid. Otherwise it returns the result of Modify on the
        /// alias; the result of modifying the customer is discarded.
        /// </summary>
        public int Update(CustomerAliasModel model)
        {
            //check event before update
            if (this.Event_UpdateBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            //valid data model
            if (!IsValid(model))
            {
                return 0;
            }

            //check unique code of model
            if (Check.NotNull(model))
            {
                // Update paths pass false here, while Create uses the default, so each mode of the
                // constraint check matches its operation.
                CheckUniqueConstraint(model, false);
            }

            //check unique code of property
            if (Check.NotNull(model.Customer))
            {
                CheckUniqueConstraint(model.Customer, false);
            }
            //create unit of work
            var uow = _dataContext.CreateUnitOfWork();

            //modify included objects
            if (model.Customer != null)
            {
                // The attached customer is modified before the alias, and both changes are
                // committed together by the SaveChanges below.
                Modify(model.Customer);
            }
            //Dependents
            var result = Modify(model);
            //call save in unitofwork
            uow.SaveChanges();

            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }
            return result;
        }

        /// <summary>
        /// Same order as Update: the customer is modified first, then the alias, with synchronous
        /// SaveChanges and events.
        /// </summary>
        public async Task<int> UpdateAsync(CustomerAliasModel model)
        {
            //check event before update
            if (this.Event_UpdateBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            //valid data model
            if (!IsValid(model))
            {
                return 0;
            }

            //check unique code of model
            if (Check.NotNull(model))
            {
                await CheckUniqueConstraintAsync(model, false);
            }

            //check unique code of property
            if (Check.NotNull(model.Customer))
            {
                await CheckUniqueConstraintAsync(model.Customer, false);
            }
            //create unit of work
            var uow = _dataContext.CreateUnitOfWork();

            //modify included objects
            if (model.Customer != null)
            {
                await ModifyAsync(model.Customer);
            }
            //Dependents
            var result = await ModifyAsync(model);
            //call save in unitofwork
            uow.SaveChanges();

            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }
            return result;
        }

        /// <summary>
        /// Looks up the alias first, so an unknown id returns 0 without raising any event. Only the
        /// alias row is removed; an attached customer is left alone.
        /// </summary>
        public int Delete(int id)
        {
            var entity = GetById<CustomerAliasModel>(id);

            var result = 0;
            if (entity != null)
            {
                //check event before delete
                if (this.Event_DeleteBefore != null)
                {
                    var e = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(entity, e);
                    if (e.Cancel)
                    {
                        // A cancelled delete returns 0 before the unit of work is created, so
                        // nothing is removed.
                        return 0;
                    }
                }

                //create unit of work
                var uow = _dataContext.CreateUnitOfWork();

                //call save in unitofwork
                result = Remove(entity);
                // Event_Deleted is raised only after the save, and it receives the entity as it
                // was loaded.
                uow.SaveChanges();
                if (Event_Deleted != null)
                {
                    Event_Deleted(entity, null);
                }
            }
            return result;
        }

        /// <summary>
        /// Async twin of Delete(int): the lookup and Remove are awaited, and SaveChanges and the
        /// events stay synchronous.
        /// </summary>
        public async Task<int> DeleteAsync(int id)
        {
            var entity = await GetByIdAsync<CustomerAliasModel>(id);

            var result = 0;
            if (entity != null)
            {
                //check event before delete
                if (this.Event_DeleteBefore != null)
                {
                    var e = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(entity, e);
                    if (e.Cancel)
                    {
                        return 0;
                    }
                }

                //create unit of work
                var uow = _dataContext.CreateUnitOfWork();

                //call save in unitofwork
                result = await RemoveAsync(entity);
                uow.SaveChanges();
                if (Event_Deleted != null)
                {
                    Event_Deleted(entity, null);
                }
            }
            return result;
        }

        /// <summary>
        /// Matches the account number exactly with "=", unlike the LIKE in GetMulti. If several
        /// aliases share the number, only the first row returned is removed.
        /// </summary>
        public int Delete(string accountNumber)
        {
            var query = SqlBuilder.SelectCommand<CustomerAliasModel>("AccountNumber=@AccountNumber");

            var entity = GetBy<CustomerAliasModel>(query, new { AccountNumber = accountNumber }).FirstOrDefault();
            //if not found, return 0
            if (entity == null)
            {
                // A missing account number returns 0 without raising Event_DeleteBefore.
                return 0;
            }
            var result = 0;

            //check event before delete
            if (this.Event_DeleteBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                Event_DeleteBefore(entity, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            //create unit of work
            var uow = _dataContext.CreateUnitOfWork();

            //call save in unitofwork
            result = Remove(entity);
            uow.SaveChanges();
            if (Event_Deleted != null)
            {
                Event_Deleted(entity, null);
            }

            return result;
        }

        /// <summary>
        /// Same flow as Delete(string), with the lookup and Remove awaited.
        /// </summary>
        public async Task<int> DeleteAsync(string accountNumber)
        {
            var query = SqlBuilder.SelectCommand<CustomerAliasModel>("AccountNumber=@AccountNumber");

            var models = await GetByAsync<CustomerAliasModel>(query, new { AccountNumber = accountNumber });
            // Only the first match is used, the same as in the sync overload.
            var entity = models.FirstOrDefault();
            //if not found, return 0
            if (entity == null)
            {
                return 0;
            }

            //check event before delete
            if (this.Event_DeleteBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                Event_DeleteBefore(entity, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            //create unit of work
            var uow = _dataContext.CreateUnitOfWork();

            //call save in unitofwork
            var result = await RemoveAsync(entity);
            uow.SaveChanges();
            if (Event_Deleted != null)
            {
                Event_Deleted(entity, null);
            }

            return result;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: the model's own emptiness, the
        /// model's property validation, and then the customer's validation.
        /// </summary>
        private bool IsValid(CustomerAliasModel model)
        {
            //check Model is null or empty
            if (model.IsNullOrEmpty())
            {
                return false;
            }

            //valid property of model
            if (!ModelState(model).IsValidIfNoThrowException)
            {
                // ModelState's IsValidIfNoThrowException result decides here, so a model that
                // fails property validation makes Create or Update return 0.
                return false;
            }

            //check Model is null or empty
            if (!model.Customer.IsNullOrEmpty())
            {
                //valid property of model Customer
                if (!ModelState(model.Customer).IsValidIfNoThrowException)
                {
                    // The customer is validated only when IsNullOrEmpty reports it present, so an
                    // alias without a customer can still pass.
                    return false;
                }
            }

            return true;
        }
    }
}

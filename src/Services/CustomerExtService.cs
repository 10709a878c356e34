/*
 * Reads and writes customer extension records through the shared base service, optionally
 * attaching the linked customer record to each result. Reads load the extension rows first, then
 * fill Customer with a second lookup: one per record in Get, one batched lookup by distinct ids in
 * GetAll. Create and Update follow a fixed order: raise a cancellable before-event, validate,
 * check the customer's uniqueness, open a unit of work, write the customer before the extension,
 * save once, then raise the after-event. A cancelled or invalid write returns 0. Delete passes
 * only the extension entity to Remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class CustomerExtService : BaseService
    {
        public CustomerExtService() : base()
        {
        }

        public CustomerExtService(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Returns null when no extension has this id, and then no customer lookup runs. Only
        /// RelatedCustomerExt.Customer is acted on; other values are ignored, and repeating
        /// Customer in the array repeats the lookup.
        /// </summary>
        public Models.ExtModels.CustomerExtModel Get(int id, params RelatedCustomerExt[] includedObjects)
        {
            Models.ExtModels.CustomerExtModel result = base.GetById<Models.ExtModels.CustomerExtModel>(id);

            if (result != null)
            {
                foreach (var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCustomerExt.Customer)
                    {
                        result.Customer = base.GetById<Models.CustomerModel>(result.CustomerID);
                    }
                }
            }
            return result;
        }

        public async Task<Models.ExtModels.CustomerExtModel> GetAsync(int id, params RelatedCustomerExt[] includedObjects)
        {
            Models.ExtModels.CustomerExtModel model = await base.GetByIdAsync<Models.ExtModels.CustomerExtModel>(id);

            if (model != null)
            {
                foreach (var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCustomerExt.Customer)
                    {
                        // Stays sequential: each lookup needs model.CustomerID from the record
                        // loaded above.
                        model.Customer = await this.GetByIdAsync<Models.CustomerModel>(model.CustomerID);
                    }
                }
            }
            return model;
        }

        public IList<Models.ExtModels.CustomerExtModel> GetAll(params RelatedCustomerExt[] includedObjects)
        {
            IList<Models.ExtModels.CustomerExtModel> models = base.GetAll<Models.ExtModels.CustomerExtModel>();

            // An empty list skips the related lookups entirely, so no call is made with an empty
            // id array.
            if (models.Any())
            {
                foreach (var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCustomerExt.Customer)
                    {
                        // GroupBy on CustomerID yields the distinct ids, so a single batched
                        // lookup serves every record, e.g. CustomerIDs 5, 5 and 7 become the array
                        // [5, 7].
                        var customerSubModels = base.GetById<Models.CustomerModel>(models.GroupBy(f => f.CustomerID).Select(f => f.Key).ToArray());
                        foreach (var model in models)
                        {
                            // Matches each record to its customer in memory; a record whose
                            // customer was not returned keeps Customer as null.
                            model.Customer = customerSubModels.FirstOrDefault(f => f.Id == model.CustomerID);
                        }
                    }
                }
            }
            return models;
        }

        public async Task<IList<Models.ExtModels.CustomerExtModel>> GetAllAsync(params RelatedCustomerExt[] includedObjects)
        {
            IList<Models.ExtModels.CustomerExtModel> models = await base.GetAllAsync<Models.ExtModels.CustomerExtModel>();

            // This checks only for null, so an empty list still reaches the batched lookup with an
            // empty id array.
            if (models != null)
            {
                foreach (var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCustomerExt.Customer)
                    {
                        var customerSubModels = await this.GetByIdAsync<Models.CustomerModel>(models.GroupBy(f => f.CustomerID).Select(f => f.Key).ToArray());
                        foreach (var model in models)
                        {
                            model.Customer = customerSubModels.FirstOrDefault(f => f.Id == model.CustomerID);
                        }
                    }
                }
            }
            return models;
        }

        public int Create(Models.ExtModels.CustomerExtModel model)
        {
            // A handler can set Cancel to stop the create; the method then returns 0, the same
            // value an invalid model gives, so callers cannot tell the two apart.
            if (Event_CreateBefore != null)
            {
                var eventArgs = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, eventArgs);
                if (eventArgs.Cancel)
                {
                    return default;
                }
            }
            if (!this.IsValid(model))
            {
                return default;
            }

            // The true argument marks this as a create for the uniqueness check; it runs before
            // any write, so a conflict is detected before the unit of work is opened.
            if (model.Customer.NotNull())
            {
                base.CheckUniqueConstraint(model.Customer, true);
            }

            IUnitOfWork uow = base._dataContext.CreateUnitOfWork();
            if (model.Customer != null)
            {
                // The customer is added first so that the id returned by Add, converted with
                // ToInt, can be stored on the extension before the extension itself is added.
                model.CustomerID = base.Add(model.Customer).ToInt();
            }

            object result = base.Add(model);
            // Called once, after both adds, so the customer and extension writes go through the
            // same unit of work.
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);
            // The value returned by Add for the extension is converted to int; Event_Created has
            // already run by this point.
            return result.ToInt();
        }

        public async Task<int> CreateAsync(Models.ExtModels.CustomerExtModel model)
        {
            if (Event_CreateBefore != null)
            {
                var eventArgs = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, eventArgs);
                if (eventArgs.Cancel)
                {
                    return default;
                }
            }

            if (!this.IsValid(model))
            {
                return default;
            }

            if (model.Customer.NotNull())
            {
                await base.CheckUniqueConstraintAsync(model.Customer, true);
            }

            IUnitOfWork uow = base._dataContext.CreateUnitOfWork();
            if (model.Customer != null)
            {
                // Awaited before AddAsync of the extension so that CustomerID is set when the
                // extension is added.
                model.CustomerID = (await base.AddAsync(model.Customer)).ToInt();
            }

            object result = await base.AddAsync(model);
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);
            return result.ToInt();
        }

        /// <summary>
        /// Returns the value from Modify on the extension only; the result of modifying an attached
        /// customer is not included.
        /// </summary>
        public int Update(Models.ExtModels.CustomerExtModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var eventArgs = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, eventArgs);
                if (eventArgs.Cancel)
                {
                    return default;
                }
            }
            if (!this.IsValid(model))
            {
                return default;
            }

            if (model.Customer.NotNull())
            {
                // False marks this as an update for the uniqueness check, unlike true in Create.
                base.CheckUniqueConstraint(model.Customer, false);
            }
            IUnitOfWork uow = base._dataContext.CreateUnitOfWork();
            if (model.Customer != null)
            {
                // The customer is modified before the extension, the same order Create uses, and
                // both are saved by the single SaveChanges below.
                base.Modify(model.Customer);
            }
            int result = base.Modify(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);
            return result;
        }

        public async Task<int> UpdateAsync(Models.ExtModels.CustomerExtModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var eventArgs = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, eventArgs);
                if (eventArgs.Cancel)
                {
                    return default;
                }
            }

            if (!this.IsValid(model))
            {
                return default;
            }

            if (model.Customer.NotNull())
            {
                await base.CheckUniqueConstraintAsync(model.Customer, false);
            }
            IUnitOfWork uow = base._dataContext.CreateUnitOfWork();
            if (model.Customer != null)
            {
                // The result of modifying the customer is discarded; only the extension's result
                // is returned.
                await base.ModifyAsync(model.Customer);
            }
            int result = await base.ModifyAsync(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);
            return result;
        }

        public int Delete(int id)
        {
            // The record is loaded first so a missing id returns 0 without raising any event, and
            // so handlers receive the full entity instead of just the id.
            Models.ExtModels.CustomerExtModel entity = this.GetById<Models.ExtModels.CustomerExtModel>(id);
            int result = default;
            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var eventArgs = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(entity, eventArgs);
                    if (eventArgs.Cancel)
                    {
                        return default;
                    }
                }
                // The unit of work is opened only after the before-event allows the delete; a
                // cancelled delete returns 0 without opening one.
                IUnitOfWork uow = base._dataContext.CreateUnitOfWork();
                result = base.Remove(entity);
                uow.SaveChanges();

                // Raised only after SaveChanges returns, so handlers run after the removal has
                // been saved.
                Event_Deleted?.Invoke(entity, null);
            }
            return result;
        }

        public async Task<int> DeleteAsync(int id)
        {
            Models.ExtModels.CustomerExtModel entity = await this.GetByIdAsync<Models.ExtModels.CustomerExtModel>(id);
            int result = default;
            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var eventArgs = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(entity, eventArgs);
                    if (eventArgs.Cancel)
                    {
                        return default;
                    }
                }
                IUnitOfWork uow = base._dataContext.CreateUnitOfWork();
                // Only the extension entity is passed to RemoveAsync; the loaded entity's Customer
                // is never populated here.
                result = await base.RemoveAsync(entity);
                uow.SaveChanges();

                Event_Deleted?.Invoke(entity, null);
            }
            return result;
        }

        /// <summary>
        /// Checks run in order: the model itself must not be null or empty, then the extension's
        /// model state must pass, then the customer's model state must pass only when a customer is
        /// attached. A missing customer therefore never fails validation.
        /// </summary>
        private bool IsValid(Models.ExtModels.CustomerExtModel model)
        {
            if (model.IsNullOrEmpty())
            {
                return false;
            }

            if (!base.ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }
            // A customer that is null or empty is skipped here; only a populated one must pass its
            // own model-state check.
            if (!model.Customer.IsNullOrEmpty() && !base.ModelState(model.Customer).IsValidIfNoThrowException)
            {
                return false;
            }
            return true;
        }
    }
}

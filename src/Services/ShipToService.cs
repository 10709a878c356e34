using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.Security;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Provides a service layer to applications that need access to business and data layer objects.
    /// </summary>
    public class ShipToService : BaseService
    {
        /// <summary>
        /// Initializes a new instance of the ShipToService class.
        /// </summary>
        public ShipToService() {}
        /// <summary>
        /// Initializes a new instance of the ShipToService class.
        /// </summary>
        /// <param name="connectionString"> connectionString</param>
        public ShipToService(string connectionString) : base(connectionString) { }
        #region Shared for Synchronize and Asynchronize
        /// <summary>
        /// Gets a specified ShipToModel item by the Standard.
        /// </summary>
        /// <param name="id">The id key</param>
        /// <param name="includedObjects">The list of RelatedShipTo </param>
        /// <returns>If the item exist then return it otherwise return null</returns>
        public ShipToModel Get(int id, params RelatedShipTo[] includedObjects)
        {
            // Returns null when no ship-to has this id, and related objects are then never loaded.
            // Each requested relation costs one extra lookup. Repeating a value in includedObjects
            // repeats the lookup and overwrites the property. Values the switch does not list are
            // ignored.
            ShipToModel model = GetById<ShipToModel>(id);
            if (model != null)
            {
                foreach (RelatedShipTo relatedObject in includedObjects)
                {
                    switch (relatedObject)
                    {
                        case RelatedShipTo.Customer:
                            model.Customer = GetById<CustomerModel>(model.CustomerId);
                            break;
                        case RelatedShipTo.Store:
                            model.Store = GetById<StoreModel>(model.StoreId);
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Gets a specified ShipToModel item by the Standard asynchronously.
        /// </summary>
        /// <param name="id">The id key</param>
        /// <param name="includedObjects">The list of RelatedShipTo </param>
        /// <returns>If the task completed then return the ShipToModel item otherwise return null.</returns>
        public async Task<ShipToModel> GetAsync(int id, params RelatedShipTo[] includedObjects)
        {
            // Same rules as Get. Each related lookup is awaited in turn, not run in parallel.
            ShipToModel model = await GetByIdAsync<ShipToModel>(id);
            if (model != null)
            {
                foreach (RelatedShipTo relatedObject in includedObjects)
                {
                    switch (relatedObject)
                    {
                        case RelatedShipTo.Customer:
                            model.Customer = await GetByIdAsync<CustomerModel>(model.CustomerId);
                            break;
                        case RelatedShipTo.Store:
                            model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Gets a specified ShipToModel items by the criteria search.
        /// </summary>
        /// <param name="criteriaSearch"> The criteria search.</param>
        /// <param name="includedObjects">The list of RelatedShipTo </param>
        /// <returns> If the operation is succeed then return the IList&lt;ShipToModel&gt;.</returns>
        public IList<ShipToModel> GetMulti(string criteriaSearch, params RelatedShipTo[] includedObjects)
        {
            // The search text is bound to @Name, and no wildcards are added here. The caller must
            // include % or _ for a partial match. Without them LIKE only matches the whole name.
            string strSelectCommand = SqlBuilder.SelectCommand<ShipToModel>("Name LIKE @Name");
            IList<ShipToModel> models = GetBy<ShipToModel>(strSelectCommand, new { Name = criteriaSearch }, System.Data.CommandType.Text);
            // Relations are loaded only when rows came back. A null or empty list is returned as
            // it is.
            if (models != null && models.Count > 0)
            {
                foreach (RelatedShipTo relatedObject in includedObjects)
                {
                    switch (relatedObject)
                    {
                        case RelatedShipTo.Customer:
                            // Customers are fetched in one call using the distinct ids, then
                            // matched back to each ship-to. For example, ship-tos with customer
                            // ids 5, 5 and 9 fetch ids [5, 9] once. A ship-to whose customer is
                            // not returned gets null.
                            IList<CustomerModel> customers = GetById<CustomerModel>(models.GroupBy(f => f.CustomerId).Select(f => f.Key).ToArray());
                            foreach (ShipToModel model in models)
                                model.Customer = customers.FirstOrDefault(f => f.Id == model.CustomerId);
                            break;
                        case RelatedShipTo.Store:
                            // Same batching as for customers, keyed on StoreId.
                            IList<StoreModel> stores = GetById<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
                            foreach (ShipToModel model in models)
                                model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
                            break;
                    }
                }
            }
            return models;
        }

        /// <summary>
        /// Gets a specified ShipToModel items by the criteria search asynchronously.
        /// </summary>
        /// <param name="criteriaSearch">The criteria search.</param>
        /// <param name="includedObjects">The list of RelatedShipTo </param>
        /// <returns> If the task is completed then return the IList&lt;ShipToModel&gt;.</returns>
        public async Task<IList<ShipToModel>> GetMultiAsync(string criteriaSearch, params RelatedShipTo[] includedObjects)
        {
            // Same search and batching rules as GetMulti.
            string strSelectCommand = SqlBuilder.SelectCommand<ShipToModel>("Name LIKE @Name");
            IList<ShipToModel> models = await GetByAsync<ShipToModel>(strSelectCommand, new { Name = criteriaSearch }, System.Data.CommandType.Text);
            if (models != null && models.Count > 0)
            {
                foreach (RelatedShipTo relatedObject in includedObjects)
                {
                    switch (relatedObject)
                    {
                        case RelatedShipTo.Customer:
                            IList<CustomerModel> customers = await GetByIdAsync<CustomerModel>(models.GroupBy(f => f.CustomerId).Select(f => f.Key).ToArray());
                            foreach (ShipToModel model in models)
                                model.Customer = customers.FirstOrDefault(f => f.Id == model.CustomerId);
                            break;
                        case RelatedShipTo.Store:
                            IList<StoreModel> stores = await GetByIdAsync<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
                            foreach (ShipToModel model in models)
                                model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
                            break;
                    }
                }
            }
            return models;
        }
        #endregion

        #region Public methods for Synchronize

        /// <summary>
        /// Creates the specified ShipToModel item.
        /// </summary>
        /// <param name="model">The ShipToModel item.</param>
        /// <returns>The key column that specified ShipTo Name</returns>
        public int Create(ShipToModel model)
        {
            // A handler that sets Cancel stops the create before validation or any write. Both
            // that case and a failed validation return 0, so 0 means nothing was created.
            if (Event_CreateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
                    return 0;
            }

            if (IsValid(model) == false)
                return 0;
            // Check for Unique attributes
            if (model.Customer.NotNull())
                CheckUniqueConstraint(model.Customer, insertCase: true);
            if (model.Store.NotNull())
                CheckUniqueConstraint(model.Store, insertCase: true);

            // Uniqueness is checked before the unit of work exists, so no write is queued until
            // those checks have run. Customer and Store are added before the ship-to because their
            // new keys are copied into CustomerId and StoreId. With the ship-to added first, it
            // would keep the old ids.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            // Begin inserting new CustomerModel if required.
            if (model.Customer != null)
                model.CustomerId = Add(model.Customer).ToInt();

            // Begin inserting new StoreModel if required.
            if (model.Store != null)
                model.StoreId = Add(model.Store).ToInt();

            // The value returned by Add for the ship-to becomes the method result through ToInt.
            // The ids of the related rows are not returned.
            object result = Add(model);
            // A single SaveChanges commits the related rows and the ship-to together.
            uow.SaveChanges();
            
            // Raised only after the save, with null event arguments. The model then carries the
            // assigned CustomerId and StoreId.
            if (Event_Created != null)
                Event_Created(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Update the specified ShipToModel item.
        /// </summary>
        /// <param name="model">The ShipToModel item.</param>
        /// <returns>The row affected after running query</returns>
        public int Update(ShipToModel model)
        {
            // As in Create, a cancelled before-event or an invalid model returns 0 with nothing
            // written.
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
                    return 0;
            }

            if (IsValid(model) == false)
                return 0;
            // Checking Unique atrribute
            if (model.Customer.NotNull())
                CheckUniqueConstraint(model.Customer, insertCase: false);
            if (model.Store.NotNull())
                CheckUniqueConstraint(model.Store, insertCase: false);

            // Related Customer and Store are modified in the same unit of work as the ship-to, so
            // one SaveChanges covers all three.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();      
            // Begin updating CustomerModel if required.
            if (model.Customer != null)
                Modify(model.Customer);      
            // Begin updating StoreModel if required.
            if (model.Store != null)
                Modify(model.Store);      
            // Only the rows affected for the ship-to are returned. Changes to Customer or Store
            // are not counted.
            int result = Modify(model);
            uow.SaveChanges(); 
            if (Event_Updated != null)
                Event_Updated(model, null);
            return result;
        }

        /// <summary>
        /// Deletes the specified ShipToModel item by the key.
        /// </summary>
        /// <param name="id">the id key.</param>
        /// <param name="bForce">Allow to force deleting item although FK constraint not allow.</param>
        /// <returns>The row affected after running query.</returns>
        public int Delete(int id, bool bForce = false)
        {
            // The record is loaded first so that DeleteBefore handlers receive the stored ship-to.
            // An unknown id returns 0 and raises no events.
            ShipToModel model = GetById<ShipToModel>(id);
            int result = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel)
                        return 0;
                }
                // Checking FK constraint in other table
                if (bForce == false)
                    CheckForeignKeyConstraint<CustomerModel>("PrimaryShipToID", model.Id);
                // The unit of work opens only after the before-event and, unless bForce is set,
                // the PrimaryShipToID reference check on customers have run.
                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                result = Remove(model);
                uow.SaveChanges();
                // Raised only when a record was found and the save ran. The model passed is the
                // one loaded before removal.
                if (Event_Deleted != null)
                    Event_Deleted(model, null);
            }
            return result;
        }

        #endregion

        #region Public methods for Asynchronize

        /// <summary>
        /// Creates the specified ShipToModel item asynchronously.
        /// </summary>
        /// <param name="model">The ShipToModel item.</param>
        /// <returns>If the task is succeed then return the key column that specified ShipTo Name, otherwise return 0.</returns>
        public async Task<int> CreateAsync(ShipToModel model)
        {
            // Same order and return rules as Create. The before and after events are still raised
            // synchronously.
            if (Event_CreateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
                    return 0;
            }

            if (IsValid(model) == false)
                return 0;
            // Checking Unique attributes
            if (model.Customer.NotNull())
                await CheckUniqueConstraintAsync(model.Customer, insertCase: true);
            if (model.Store.NotNull())
                await CheckUniqueConstraintAsync(model.Store, insertCase: true);

            // Related rows are added first, so their awaited keys are in place before the ship-to
            // is added.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            // Begin inserting new CustomerModel if required.
            if (model.Customer != null)
                model.CustomerId = (await AddAsync(model.Customer)).ToInt();  
            // Begin inserting new StoreModel if required.
            if (model.Store != null)
                model.StoreId = (await AddAsync(model.Store)).ToInt();  
            object result = await AddAsync(model);
            uow.SaveChanges(); // One transaction for all database operations.
            if (Event_Created != null)
                Event_Created(model, null);
            return result.ToInt();
        }

        /// <summary>
        /// Updates the specified ShipToModel item asynchronously.
        /// </summary>
        /// <param name="model">The ShipToModel item.</param>
        /// <returns>If the task is succeed then return the row affected after running query, otherwise return 0.</returns>
        public async Task<int> UpdateAsync(ShipToModel model)
        {
            // Same order and return rules as Update.
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
                    return 0;
            }

            if (IsValid(model) == false)
                return 0;
            // Checking Unique attributes
            if (model.Customer.NotNull())
                await CheckUniqueConstraintAsync(model.Customer, insertCase: false);
            if (model.Store.NotNull())
                await CheckUniqueConstraintAsync(model.Store, insertCase: false);

            // Customer and Store are modified before the ship-to, all in this unit of work.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            // Begin updating CustomerModel if required
            if (model.Customer != null)
                await ModifyAsync(model.Customer);
            // Begin updating StoreModel if required
            if (model.Store != null)
                await ModifyAsync(model.Store);
            // The result counts only the ship-to rows.
            int result = await ModifyAsync(model);
            uow.SaveChanges(); // One transaction for all database operations.
            if (Event_Updated != null)
                Event_Updated(model, null);
            return result;
        }

        /// <summary>
        /// Deletes the specified ShipToModel item by the key asynchronously.
        /// </summary>
        /// <param name="id">the id key</param>
        /// <param name="bForce">Allow to force deleting item although Foreign Key constraint not allow.</param>
        /// <returns>If task is succeed then return the row affected after running query, otherwise return 0.</returns>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            // Same rules as Delete. A missing id returns 0 with no events. The reference check is
            // skipped only when bForce is true.
            ShipToModel model = await GetByIdAsync<ShipToModel>(id);
            int result = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel)
                        return 0;
                }

                // Checking Foreign constraint in other table
                if (bForce == false)
                    await CheckForeignKeyConstraintAsync<CustomerModel>("PrimaryShipToID", model.Id);

                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                result = await RemoveAsync(model);
                uow.SaveChanges(); // One transaction for all database operations.
                if (Event_Deleted != null)
                    Event_Deleted(model, null);
            }
            return result;
        }
        #endregion

        #region Validation methods

        /// <summary>
        /// A null or empty model is invalid. The model, then Customer, then Store are checked
        /// through ModelState, and the first failure returns false without checking the rest.
        /// </summary>
        private bool IsValid(ShipToModel model)
        {
            if (model.IsNullOrEmpty())
                return false;
            if (ModelState(model).IsValidIfNoThrowException == false)
                return false;
            // Validation CustomerModel
            if (ModelState(model.Customer).IsValidIfNoThrowException == false)
                return false;
            if (ModelState(model.Store).IsValidIfNoThrowException == false)
                return false;
            return true;
        }
        #endregion
    }
}

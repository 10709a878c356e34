/*
 * Reads, creates, updates and deletes sales-rep records through inherited data-access helpers, and
 * can also load each rep's related store. Every write follows the same order: a cancellable
 * before-event, validation, constraint checks, opening a unit of work from _dataContext, writing
 * the related store before the rep, SaveChanges, then the after-event. Each synchronous method has
 * an async twin that takes the same steps with awaited helpers. Create and Update return 0 when
 * cancelled or invalid, and Delete returns 0 when the rep is missing or the delete is cancelled.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Uses the lookups, Add/Modify/Remove, the constraint checks, ModelState, the event fields and
    /// _dataContext that it inherits from BaseService.
    /// </summary>
    public class SalesRepService : BaseService
    {

        #region Constructors

        public SalesRepService() { }
        /// <summary>
        /// Passes the connection string to the base class, which sets up data access for every call
        /// below.
        /// </summary>
        public SalesRepService(string connectionString) : base(connectionString) { }

        #endregion

        #region Operations

        #region Read

        /// <summary>
        /// Returns null when no rep has this id. A second lookup by StoreId fills Store only when
        /// RelatedSalesRep.Store is among includedObjects, so calling Get(5) with no extras leaves
        /// Store unset.
        /// </summary>
        public SalesRepModel Get(int id, params RelatedSalesRep[] includedObjects)
        {
            var model = GetById<SalesRepModel>(id);

            if (model != null)
            {
                if (includedObjects.Contains(RelatedSalesRep.Store))
                {
                    model.Store = GetById<StoreModel>(model.StoreId);
                }
            }

            return model;
        }

        /// <summary>
        /// Takes the same steps as Get, but awaits both the rep lookup and the optional store
        /// lookup.
        /// </summary>
        public async System.Threading.Tasks.Task<SalesRepModel> GetAsync(int id, params RelatedSalesRep[] includedObjects)
        {
            SalesRepModel model = await GetByIdAsync<SalesRepModel>(id);

            if (model != null)
            {
                if (includedObjects.Contains(RelatedSalesRep.Store))
                {
                    model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
                }
            }

            return model;
        }

        public System.Collections.Generic.IList<SalesRepModel> GetMulti(string criteriaSearch, params RelatedSalesRep[] includedObjects)
        {
            // criteriaSearch is bound to @Name inside a LIKE, so the caller supplies any
            // wildcards: "Jo%" matches names that start with Jo, while "Jo" matches only the exact
            // name.
            var sql = SqlBuilder.SelectCommand<SalesRepModel>("Name LIKE @Name");
            var models = GetBy<SalesRepModel>(sql, new { Name = criteriaSearch });

            // A null or empty result skips store loading and is returned as is.
            if (models != null && models.Count > 0)
            {
                if (includedObjects.Contains(RelatedSalesRep.Store))
                {
                    // Gathers the distinct store ids in a single query. Reps with StoreIds 3, 3
                    // and 7 produce one lookup for [3, 7] instead of three separate lookups.
                    System.Collections.Generic.IList<StoreModel> results = GetById<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());

                    models.ToList().ForEach(delegate (SalesRepModel model)
                    {
                        // Each rep is matched to its store in memory. A rep whose store did not
                        // come back from the query gets a null Store.
                        model.Store = results.FirstOrDefault(f => f.Id == model.StoreId);
                    });
                }
            }

            return models;
        }

        /// <summary>
        /// Mirrors GetMulti, with the rep query and the batched store query both awaited.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.IList<SalesRepModel>> GetMultiAsync(string criteriaSearch, params RelatedSalesRep[] includedObjects)
        {
            var sql = SqlBuilder.SelectCommand<SalesRepModel>("Name LIKE @Name");
            System.Collections.Generic.IList<SalesRepModel> models = await GetByAsync<SalesRepModel>(sql, new { Name = criteriaSearch });

            if (models != null && models.Count > 0)
            {
                if (includedObjects.Contains(RelatedSalesRep.Store))
                {
                    System.Collections.Generic.IList<StoreModel> results = await GetByIdAsync<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());

                    models.ToList().ForEach(delegate (SalesRepModel model)
                    {
                        model.Store = results.FirstOrDefault(f => f.Id == model.StoreId);
                    });
                }
            }

            return models;
        }

        #endregion

        #region Write

        /// <summary>
        /// Returns the new rep's id converted to int, or 0 when a before-event handler cancels or
        /// validation fails.
        /// </summary>
        public int Create(SalesRepModel model)
        {
            if (Event_CreateBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                // The handler receives the model and can set Cancel. Cancelling stops the method
                // before validation and before any database work.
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

            //
            // Check unique constraint
            if (Check.NotNull(model))
            {
                // The constraint checks run before the unit of work is created and before any Add
                // call.
                CheckUniqueConstraint(model);
            }

            if (Check.NotNull(model.Store))
            {
                CheckUniqueConstraint(model.Store);
            }

            // The unit of work is opened before the store and rep are added, so the single
            // SaveChanges below covers both writes.
            var uow = _dataContext.CreateUnitOfWork();

            //
            // First - Create Reference key
            if (!model.Store.IsNullOrEmpty())
            {
                // The store is added first so that its new key can be copied into StoreId before
                // the rep is added. If the order were reversed, the rep would be saved with its
                // old StoreId.
                model.StoreId = Add(model.Store).ToInt();
            }

            //
            // Second - Create Model
            var Id = Add(model);

            //
            // Save and take affect in database
            uow.SaveChanges();

            // Subscribers receive the saved model and a null EventArgs.
            Event_Created?.Invoke(model, null);

            return Id.ToInt();
        }

        /// <summary>
        /// Follows the same order as Create, awaiting the constraint checks and both AddAsync
        /// calls.
        /// </summary>
        public async System.Threading.Tasks.Task<int> CreateAsync(SalesRepModel model)
        {
            if (Event_CreateBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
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

            //
            // Check unique constraint
            if (Check.NotNull(model))
            {
                await CheckUniqueConstraintAsync(model);
            }

            if (Check.NotNull(model.Store))
            {
                await CheckUniqueConstraintAsync(model.Store);
            }

            var uow = _dataContext.CreateUnitOfWork();

            //
            // First - Create Reference key
            if (!model.Store.IsNullOrEmpty())
            {
                // The await is wrapped in parentheses so that ToInt applies to the awaited id, not
                // to the task.
                model.StoreId = (await AddAsync(model.Store)).ToInt();
            }

            //
            // Second - Create Model
            var Id = await AddAsync(model);

            //
            // Save and take affect in database
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return Id.ToInt();
        }

        /// <summary>
        /// Returns the value from Modify for the rep. The result of modifying the store is
        /// discarded.
        /// </summary>
        public int Update(SalesRepModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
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

            //
            // Check unique constraint
            if (Check.NotNull(model))
            {
                // insertCase: false marks this check as being for an existing row rather than a
                // new insert.
                CheckUniqueConstraint(model, insertCase: false);
            }

            if (Check.NotNull(model.Store))
            {
                CheckUniqueConstraint(model.Store, insertCase: false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            //
            // First - Update Reference key
            if (!model.Store.IsNullOrEmpty())
            {
                // An attached store is modified before the rep, in the same unit of work.
                Modify(model.Store);
            }

            //
            // Second - Update Model
            int ret = Modify(model);

            //
            // Save and take affect in database
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return ret;
        }

        /// <summary>
        /// Follows the same steps as Update, with the constraint checks and both ModifyAsync calls
        /// awaited.
        /// </summary>
        public async System.Threading.Tasks.Task<int> UpdateAsync(SalesRepModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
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

            //
            // Check unique constraint
            if (Check.NotNull(model))
            {
                await CheckUniqueConstraintAsync(model, insertCase: false);
            }

            if (Check.NotNull(model.Store))
            {
                await CheckUniqueConstraintAsync(model.Store, insertCase: false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            //
            // First - Update Reference key
            if (!model.Store.IsNullOrEmpty())
            {
                await ModifyAsync(model.Store);
            }

            //
            // Second - Update Model
            int ret = await ModifyAsync(model);

            //
            // Save and take affect in database
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return ret;
        }

        public int Delete(int id, bool bForce = false)
        {
            // The rep is loaded first so that missing ids return 0 and the before-event handlers
            // receive the full model.
            SalesRepModel model = GetById<SalesRepModel>(id);

            if (model == null)
            {
                return 0;
            }

            if (Event_DeleteBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                Event_DeleteBefore(model, e);

                if (e.Cancel)
                {
                    return 0;
                }
            }

            // Unless bForce is true, the method checks for CustomerModel rows whose SalesRepId
            // points at this rep. Passing true skips that check and removes the rep anyway.
            if (!bForce)
            {
                CheckForeignKeyConstraint<CustomerModel>("SalesRepId", model.Id);
            }

            var uow = _dataContext.CreateUnitOfWork();

            // Returns the value from Remove. No related store is touched.
            int ret = Remove(model);

            //
            // Save and take affect in database
            uow.SaveChanges();

            Event_Deleted?.Invoke(model, null);

            return ret;
        }

        /// <summary>
        /// Follows the same steps as Delete, with the lookup, the foreign-key check and the removal
        /// all awaited.
        /// </summary>
        public async System.Threading.Tasks.Task<int> DeleteAsync(int id, bool bForce = false)
        {
            SalesRepModel model = await GetByIdAsync<SalesRepModel>(id);

            if (model == null)
            {
                return 0;
            }

            if (Event_DeleteBefore != null)
            {
                var e = new System.ComponentModel.CancelEventArgs();
                Event_DeleteBefore(model, e);

                if (e.Cancel)
                {
                    return 0;
                }
            }

            if (!bForce)
            {
                await CheckForeignKeyConstraintAsync<CustomerModel>("SalesRepId", model.Id);
            }

            var uow = _dataContext.CreateUnitOfWork();

            int ret = await RemoveAsync(model);

            //
            // Save and take affect in database
            uow.SaveChanges();

            Event_Deleted?.Invoke(model, null);

            return ret;
        }

        #endregion

        #region Utility

        /// <summary>
        /// Validates the specified model to check property values.
        /// </summary>
        /// <param name="model">The model to validate.</param>
        /// <returns>False if the model is empty or invalid; otherwise true.</returns>
        private bool IsValid(SalesRepModel model)
        {
            // A null or empty model fails here, before the annotation checks read its properties.
            if (model.IsNullOrEmpty())
            {
                return false;
            }

            //
            // Validate data annotation of entity
            if (!ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }

            //
            // Validate data annotation of related store
            if (!ModelState(model.Store).IsValidIfNoThrowException)
            {
                // A rep whose own fields are valid is still rejected when the Store it carries
                // fails its data annotations.
                return false;
            }

            return true;
        }

        #endregion

        #endregion
    }
}

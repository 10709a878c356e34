using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using static MELDADEX.Store.Core.EntityFramework.Models.ItemModel;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// This class manages Substitute data.
    /// </summary>
    public class SubstituteService : BaseService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubstituteService"/> class.
        /// </summary>
        public SubstituteService()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubstituteService"/> class.
        /// </summary>
        /// <param name="connectionString">The database connection string.</param>
        public SubstituteService(string connectionString)
            : base(connectionString)
        {
        }

        #region Retrieve

        /// <summary>
        /// Get the specified model.
        /// </summary>
        /// <param name="id">The model's id.</param>
        /// <param name="includedObjects">The included objects.</param>
        /// <returns>
        /// The model found.
        /// </returns>
        public SubstituteModel Get(int id, params RelatedSubstitute[] includedObjects)
        {
            SubstituteModel model = GetById<SubstituteModel>(id);

            if (model.NotNull())
            {
                // Only RelatedSubstitute.Item loads anything; other values leave the model
                // unchanged. When the lookup finds nothing, the null model is returned as is.
                foreach (RelatedSubstitute relatedObject in includedObjects)
                {
                    switch (relatedObject)
                    {
                        case RelatedSubstitute.Item:
                            model.Item = GetById<ItemModel>(model.ItemId);

                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Gets the specified model.
        /// </summary>
        /// <param name="id">The model's id.</param>
        /// <param name="includedObjects">The included objects.</param>
        /// <returns>
        /// The model found.
        /// </returns>
        public async Task<SubstituteModel> GetAsync(int id, params RelatedSubstitute[] includedObjects)
        {
            SubstituteModel model = await GetByIdAsync<SubstituteModel>(id);

            if (model.NotNull())
            {
                foreach (RelatedSubstitute relatedObject in includedObjects)
                {
                    switch (relatedObject)
                    {
                        case RelatedSubstitute.Item:
    						model.Item = await GetByIdAsync<ItemModel>(model.ItemId);

                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Get all related Substitute databse table datas.
        /// </summary>
        /// <param name="includedObjects">The included objects.</param>
        /// <returns>
        /// All the models found.
        /// </returns>
        public IList<SubstituteModel> GetAll(params RelatedSubstitute[] includedObjects)
        {
            IList<SubstituteModel> models = GetAll<SubstituteModel>();

            // A null or empty result is returned without any related lookups.
            if (models.NotNull() && models.Count > 0)
            {
                foreach (RelatedSubstitute relatedObject in includedObjects)
                {
                    switch (relatedObject)
                    {
                        case RelatedSubstitute.Item:
                            // Grouping on ItemId yields each distinct id once, so all items load
                            // in one lookup. For example, ItemIds 4, 4 and 9 request only ids 4
                            // and 9.
                            IList<ItemModel> itemModels = GetById<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());

                            foreach (SubstituteModel model in models)
                            {
                                // A substitute whose item is not among the results is left with a
                                // null Item.
                                model.Item = itemModels.FirstOrDefault(f => f.Id == model.ItemId);
                            }

                            break;
                    }   
                }
            }

            return models;
        }

        /// <summary>
        /// Gets all Substitute database table datas.
        /// </summary>
        /// <param name="includedObjects">The included objects.</param>
        /// <returns>
        /// All the models found.
        /// </returns>
        public async Task<IList<SubstituteModel>> GetAllAsync(params RelatedSubstitute[] includedObjects)
        {
            IList<SubstituteModel> models = await GetAllAsync<SubstituteModel>();

            if (models.NotNull() && models.Count > 0)
            {
                foreach (RelatedSubstitute relatedObject in includedObjects)
                {
                    switch (relatedObject)
                    {
                        case RelatedSubstitute.Item:
                            // Each distinct ItemId is requested once, as in GetAll.
                            IList<ItemModel> itemModels = await GetByIdAsync<ItemModel>(models.GroupBy(f => f.ItemId).Select(f => f.Key).ToArray());

                            foreach (SubstituteModel model in models)
                            {
                                model.Item = itemModels.FirstOrDefault(f => f.Id == model.ItemId);
                            }

                            break;
                    }   
                }
            }

            return models;
        }

        #endregion

        #region Create/Update/Remove

        /// <summary>
        /// Create a new model.
        /// </summary>
        /// <param name="model">The new model data.</param>
        /// <returns>The new model's Id.</returns>
        /// <exception cref="InvalidOperationException">Thrown if model has a unique constraint conflict or has other constraint conflicts.</exception>
        public int Create(SubstituteModel model)
        {
			// The before-event runs ahead of validation, so handlers may receive a null or invalid
			// model.
			if (Event_CreateBefore.NotNull())
            {
                CancelEventArgs cancelEvent = new CancelEventArgs();

                Event_CreateBefore(model, cancelEvent);

                if (cancelEvent.Cancel)
                {
                    // A return of 0 means either that a handler cancelled the create or that
                    // validation failed. Callers cannot tell the two apart from the result.
                    return 0;
                }
            }

            if (!IsValid(model))
            {
				return 0;
			}

			#region Unique Constraint

            if (model.Item.NotNull())
			{
				// Only the linked Item is checked for uniqueness. The check runs before the unit
				// of work opens, so a conflict throws before anything is added.
				CheckUniqueConstraint(model.Item, true);
			}
			#endregion

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

			if (model.Item.NotNull())
			{
				// The Item is added first so that its new id can be written to ItemId before the
				// substitute row that points to it is added.
				model.ItemId = Add(model.Item).ToInt();
			}

            // Both adds happen after the unit of work is opened and are persisted only by the
            // SaveChanges that follows, so the item and the substitute are written together.
            object returnValue =  Add(model);

            uow.SaveChanges();

            if (Event_Created.NotNull())
            {
                // The after-event fires only once the changes are saved, and it carries no event
                // arguments.
                Event_Created(model, null);
            }

            return returnValue.ToInt();
        }

        /// <summary>
        /// Creates the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The created model id.</returns>
        /// <exception cref="Exception">Thrown if model has a unique constraint conflict or has other constraint conflicts.</exception>
        public async Task<int> CreateAsync(SubstituteModel model)
        {
			if (Event_CreateBefore.NotNull())
            {
                CancelEventArgs cancelEvent = new CancelEventArgs();

                Event_CreateBefore(model, cancelEvent);

                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            // The before-event has already run at this point, so handlers may have seen a model
            // that then fails validation.
            if (!IsValid(model))
            {
				return 0;
			}

			#region Unique Constraint

            if (model.Item.NotNull())
			{
				await CheckUniqueConstraintAsync(model.Item, true);
			}
			#endregion

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

			if (model.Item.NotNull())
			{
				// The order is the same as in Create: the item's id must be known before the
				// substitute is added.
				model.ItemId = (await AddAsync(model.Item)).ToInt();
			}

            object returnValue =  await AddAsync(model);

            uow.SaveChanges();

            if (Event_Created.NotNull())
            {
                Event_Created(model, null);
            }

            return returnValue.ToInt();
        }

        /// <summary>
        /// Update a existing model.
        /// </summary>
        /// <param name="model">The new model data.</param>
        /// <returns>Number of rows modified.</returns>
        /// <exception cref="InvalidOperationException">Thrown if model has a unique constraint conflict or has other constraint conflicts.</exception>
        public int Update(SubstituteModel model)
        {
			if (Event_UpdateBefore.NotNull())
            {
                CancelEventArgs cancelEvent = new CancelEventArgs();

                Event_UpdateBefore(model, cancelEvent);

                if (cancelEvent.Cancel)
                {
                    // As on create, 0 covers both a cancelled update and a failed validation.
                    return 0;
                }
            }

            if (!IsValid(model))
            {
				return 0;
			}

			#region Unique Constraint

            if (model.Item.NotNull())
			{
				CheckUniqueConstraint(model.Item, false);
			}
			#endregion

			IUnitOfWork uow = _dataContext.CreateUnitOfWork();

			if (model.Item.NotNull())
			{
				Modify(model.Item);
			}

            // The returned count comes from the substitute alone. Rows changed on the linked Item
            // are not included.
            int returnValue = Modify(model);
			
			uow.SaveChanges();
			
			if (Event_Updated.NotNull())
			{
				Event_Updated(model, null);
			}

			return returnValue;
        }

        /// <summary>
        /// Updates the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The affected row count.</returns>
        /// <exception cref="Exception">Thrown if model has a unique constraint conflict or has other constraint conflicts.</exception>
        public async Task<int> UpdateAsync(SubstituteModel model)
        {
			if (Event_UpdateBefore.NotNull())
            {
                CancelEventArgs cancelEvent = new CancelEventArgs();

                Event_UpdateBefore(model, cancelEvent);

                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
				return 0;
			}

			#region Unique Constraint

            if (model.Item.NotNull())
			{
				await CheckUniqueConstraintAsync(model.Item, false);
			}
			#endregion

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

			if (model.Item.NotNull())
			{
				// The item is modified before the substitute, and only the substitute's row count
				// is returned.
				await ModifyAsync(model.Item);
			}

            int returnValue = await ModifyAsync(model);
			
			uow.SaveChanges();
			
			if (Event_Updated.NotNull())
			{
				Event_Updated(model, null);
			}

			return returnValue;
        }

        /// <summary>
        /// Deletes the specified Substitute.
        /// </summary>
        /// <param name="id">The model's id.</param>
        /// <returns>The affected row count.</returns>
        public int Delete(int id)
        {
            // An unknown id returns 0 without raising either delete event.
            SubstituteModel model = GetById<SubstituteModel>(id);

            int rowCount = 0;
            
            if (model.NotNull())
            {
                if (Event_DeleteBefore.NotNull())
                {
                    CancelEventArgs cancelEvent = new CancelEventArgs();
                    
                    Event_DeleteBefore(model, cancelEvent);
        
                    if (cancelEvent.Cancel)
                    {
                        return 0;
                    }
                }
                
                IUnitOfWork uow = _dataContext.CreateUnitOfWork();

                // Only the substitute is removed. Its linked Item stays in the database.
                rowCount = Remove(model);

                uow.SaveChanges();
    
                if (Event_Deleted.NotNull())
                {
                    Event_Deleted(model, null);
                }
            }

            return rowCount;
        }

        /// <summary>
        /// Deletes the specified model.
        /// </summary>
        /// <param name="id">The model's id.</param>
        /// <returns>The affected row count.</returns>
        public async Task<int> DeleteAsync(int id)
        {
            // An unknown id returns 0 and raises no delete events.
            SubstituteModel model = await GetByIdAsync<SubstituteModel>(id);

            int rowCount = 0;
            
            if (model.NotNull())
            {
                if (Event_DeleteBefore.NotNull())
                {
                    CancelEventArgs cancelEvent = new CancelEventArgs();
                    
                    Event_DeleteBefore(model, cancelEvent);
        
                    if (cancelEvent.Cancel)
                    {
                        return 0;
                    }
                }
                
                IUnitOfWork uow = _dataContext.CreateUnitOfWork();

                // The linked Item is not removed.
                rowCount = await RemoveAsync(model);

                uow.SaveChanges();
    
                if (Event_Deleted.NotNull())
                {
                    Event_Deleted(model, null);
                }
            }

            return rowCount;
        }
        #endregion

        #region Validate

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <param name="model">The model to validate.</param>
        /// <returns>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        private bool IsValid(SubstituteModel model)
        {
            // A null or empty model fails here, before either model state check runs.
            if (model.IsNullOrEmpty())
            {
                return false;
            }

			if (!ModelState(model).IsValidIfNoThrowException)
			{
				return false;
			}

			// The linked Item must pass its own model state check as well, so an invalid item
			// makes the whole save return 0.
			if (!ModelState(model.Item).IsValidIfNoThrowException)
			{
				return false;
			}

            return true;
        }
        #endregion
    }
}

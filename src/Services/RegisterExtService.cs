/*
 * Reads, creates, updates and deletes RegisterExtModel records through the base service's generic
 * data methods, and can attach the related Register and POSProfile models. Read methods load the
 * main record or records first, then fill each requested relation; the list versions fetch all
 * related rows in one batch by distinct id and match them back in memory. Write methods run in a
 * fixed order: a cancellable "before" event, validation of the model and both related models,
 * unique-constraint checks on the related models, then the adds or modifications after a unit of
 * work is created, one SaveChanges, and finally the "after" event. Every synchronous method has an
 * async twin that follows the same steps.
 */
namespace MELDADEX.Store.Core.EntityFramework.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using MELDADEX.Store.Core.EntityFramework.DataContext;
    using MELDADEX.Store.Core.EntityFramework.Enums;
    using MELDADEX.Store.Core.EntityFramework.Extensions;
    using MELDADEX.Store.Core.EntityFramework.Models;
    using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;

    /// <summary>
    /// Implements Objects service class.
    /// </summary>
    public class RegisterExtService : BaseService
    {
        #region Ctor

        /// <summary>
        /// Default constructor.
        /// </summary>        
        public RegisterExtService() : base()
        {
        }

        /// <summary>
        /// Constructor that takes connection string.
        /// </summary>
        /// <param name="connectionString">Connection string</param>
        public RegisterExtService(string connectionString)
            : base(connectionString)
        {
        }

        #endregion

        #region Selects


        /// <summary>
        /// Gets by identifier.
        /// </summary>
        /// <param name="id">Object identifier.</param>
        /// <param name="includedObjects">Define what sub-objects should be included.</param>
        /// <returns>
        /// Object entity.
        /// </returns>
        public RegisterExtModel Get(int id, params RelatedRegisterExt[] includedObjects)
        {
            // When no record has this id, the include list is never looked at and the null result
            // is returned as is.
            RegisterExtModel model = base.GetById<RegisterExtModel>(id);
            
            if (model != null)
            {
                // Each entry causes its own lookup, so a relation listed twice is loaded twice,
                // and enum values the switch does not handle are skipped.
                foreach (RelatedRegisterExt item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedRegisterExt.Register:
                            // The lookup uses the foreign key already stored on the model and
                            // overwrites any Register object the caller had set.
                            model.Register = base.GetById<RegisterModel>(model.RegisterId);
                            break;                        
                        case RelatedRegisterExt.POSProfile:
                            model.POSProfile = base.GetById<POSProfileModel>(model.POSProfileId);
                            break;                        
                    }
                }
            }

            return model;
        }


        /// <summary>
        /// Gets by identifier asynchronously.
        /// </summary>
        /// <param name="id">Object identifier.</param>
        /// <param name="includedObjects">Define what sub-objects should be included.</param>
        /// <returns>
        /// Object entity.
        /// </returns>
        public async Task<RegisterExtModel> GetAsync(int id, params RelatedRegisterExt[] includedObjects)
        {
            // Same flow as Get, but each relation is awaited before the next one starts, so the
            // lookups run one after another.
            RegisterExtModel model = await base.GetByIdAsync<RegisterExtModel>(id);
            
            if (model != null)
            {
                foreach (RelatedRegisterExt item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedRegisterExt.Register:
                            model.Register = await base.GetByIdAsync<RegisterModel>(model.RegisterId);
                            break;                        
                        case RelatedRegisterExt.POSProfile:
                            model.POSProfile = await base.GetByIdAsync<POSProfileModel>(model.POSProfileId);
                            break;                        
                    }
                }
            }

            return model;
        }


        /// <summary>
        /// Gets all items.
        /// </summary>
        /// <param name="includedObjects">Define what sub-objects should be included.</param>
        /// <returns>
        /// List of <see cref="RegisterExtModel"/>.
        /// </returns>
        public IList<RegisterExtModel> GetAll(params RelatedRegisterExt[] includedObjects)
        {
            IList<RegisterExtModel> models = base.GetAll<RegisterExtModel>();

            // A null list skips all relation loading and is returned unchanged; an empty list
            // still runs the batch lookups below with an empty id array.
            if (models != null)
            {
                foreach (RelatedRegisterExt item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedRegisterExt.Register:
                            // GroupBy plus Key gives the distinct RegisterIds, so one batch lookup
                            // serves every model; for example, RegisterIds 3, 3 and 7 request ids
                            // {3, 7}, and both models with id 3 get the same RegisterModel object
                            // from the list.
                            IList<RegisterModel> registerModels = base.GetById<RegisterModel>(models.GroupBy(f => f.RegisterId).Select(f => f.Key).ToArray());
                            foreach (RegisterExtModel model in models)
                            {
                                // A linear search per model; a model whose RegisterId is not in
                                // the returned list gets null.
                                model.Register = registerModels.FirstOrDefault(f => f.Id == model.RegisterId);
                            }
                            break;                        
                        case RelatedRegisterExt.POSProfile:
                            // Same batching as for Register, keyed by POSProfileId, so each
                            // distinct profile id is requested once.
                            IList<POSProfileModel> pOSProfileModels = base.GetById<POSProfileModel>(models.GroupBy(f => f.POSProfileId).Select(f => f.Key).ToArray());
                            foreach (RegisterExtModel model in models)
                            {
                                // Models whose POSProfileId has no match in the batch get null.
                                model.POSProfile = pOSProfileModels.FirstOrDefault(f => f.Id == model.POSProfileId);
                            }
                            break;                        
                    }
                }        
            }

            return models;
        }


        /// <summary>
        /// Gets all items asynchronously.
        /// </summary>
        /// <param name="includedObjects">Define what sub-objects should be included.</param>
        /// <returns>
        /// List of <see cref="RegisterExtModel"/>.
        /// </returns>
        public async Task<IList<RegisterExtModel>> GetAllAsync(params RelatedRegisterExt[] includedObjects)
        {
            IList<RegisterExtModel> models = await base.GetAllAsync<RegisterExtModel>();

            if (models != null)
            {
                foreach (RelatedRegisterExt item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedRegisterExt.Register:
                            // Async version of the batch lookup in GetAll; the rest of the flow is
                            // the same.
                            IList<RegisterModel> registerModels = await base.GetByIdAsync<RegisterModel>(models.GroupBy(f => f.RegisterId).Select(f => f.Key).ToArray());
                            foreach (RegisterExtModel model in models)
                            {
                                model.Register = registerModels.FirstOrDefault(f => f.Id == model.RegisterId);
                            }
                            break;                        
                        case RelatedRegisterExt.POSProfile:
                            // Batch lookup of distinct POSProfileIds, awaited before the in-memory
                            // matching below.
                            IList<POSProfileModel> pOSProfileModels = await base.GetByIdAsync<POSProfileModel>(models.GroupBy(f => f.POSProfileId).Select(f => f.Key).ToArray());
                            foreach (RegisterExtModel model in models)
                            {
                                model.POSProfile = pOSProfileModels.FirstOrDefault(f => f.Id == model.POSProfileId);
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
        /// Create new entity.
        /// </summary>
        /// <param name="model">Object entity.</param>
        /// <returns>
        /// added entity identifier.
        /// </returns>
        public int Create(RegisterExtModel model)
        {
            // Handlers receive the model and a CancelEventArgs; setting Cancel stops everything
            // before validation or any write, and the method returns 0.
            if (Event_CreateBefore != null)
            {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            // An invalid model also returns 0, so callers cannot tell a cancelled create from an
            // invalid one by the result.
            if (!this.IsValid(model))
            {
                return 0;
            }

            // Related models are checked for unique-constraint conflicts before any data is added,
            // so a conflict is found before the main record is written.
            if (model.Register.NotNull())
            {
                base.CheckUniqueConstraint(model.Register);
            }
            
            if (model.POSProfile.NotNull())
            {
                base.CheckUniqueConstraint(model.POSProfile);
            }
            
            // The unit of work is created before the adds, and SaveChanges is called only once,
            // after all three adds.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            if (model.Register != null)
            {
                // Related records are added first so their new ids can be written into the foreign
                // keys before the main record is added; in the other order the main record would
                // keep its old RegisterId and POSProfileId.
                model.RegisterId = base.Add(model.Register).ToInt();
            }
            
            if (model.POSProfile != null)
            {
                model.POSProfileId = base.Add(model.POSProfile).ToInt();
            }
            
            // Add returns the new key as an object; it is converted with ToInt only when the
            // method returns.
            object id = base.Add(model);
            
            uow.SaveChanges();

            // The created event is raised only after saving, with null event args.
            if (Event_Created != null)
            {
                Event_Created(model, null);
            }
             
            return id.ToInt();
        }

        /// <summary>
        /// Create new entity asynchronously.
        /// </summary>
        /// <param name="model">Object entity.</param>
        /// <returns>
        /// added entity identifier.
        /// </returns>
        public async Task<int> CreateAsync(RegisterExtModel model)
        {
            // Same sequence as Create: cancellable event, validation, constraint checks, related
            // adds, main add, one save.
            if (Event_CreateBefore != null)
            {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            if (!this.IsValid(model))
            {
                return 0;
            }

            if (model.Register.NotNull())
            {
                await base.CheckUniqueConstraintAsync(model.Register);
            }
            
            if (model.POSProfile.NotNull())
            {
                await base.CheckUniqueConstraintAsync(model.POSProfile);
            }
            
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            if (model.Register != null)
            {
                // The awaited add result is converted to int and stored as the foreign key before
                // the main record is added.
                model.RegisterId = (await base.AddAsync(model.Register)).ToInt();
            }
            
            if (model.POSProfile != null)
            {
                model.POSProfileId = (await base.AddAsync(model.POSProfile)).ToInt();
            }
            
            object id = await base.AddAsync(model);
            
            // The unit of work is saved with the synchronous call, as in Create.
            uow.SaveChanges();

            if (Event_Created != null)
            {
                Event_Created(model, null);
            }
             
            return id.ToInt();
        }

        #endregion

        #region Updates

        /// <summary>
        /// Update entity.
        /// </summary>
        /// <param name="model">Object entity.</param>
        /// <returns>
        /// updated rows count.
        /// </returns>
        public int Update(RegisterExtModel model)
        {
            // Cancelling the update returns 0 before validation, the same value as an invalid
            // model or an update that changed no rows.
            if (Event_UpdateBefore != null)
            {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            if (!this.IsValid(model))
            {
                return 0;
            }

            if (model.Register.NotNull())
            {
                // Update passes false as the second argument here, which Create leaves at its
                // default.
                base.CheckUniqueConstraint(model.Register, false);
            }
            
            if (model.POSProfile.NotNull())
            {
                base.CheckUniqueConstraint(model.POSProfile, false);
            }
            
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            if (model.Register != null)
            {
                // Related records are modified before the main record; unlike Create, the foreign
                // keys on the model are not reassigned, so RegisterId and POSProfileId stay as the
                // caller set them.
                base.Modify(model.Register);
            }
            
            if (model.POSProfile != null)
            {
                base.Modify(model.POSProfile);
            }
            
            // Only the count from modifying the main record is returned; the results of modifying
            // the related records are not added to it.
            int result = base.Modify(model);
            
            // One SaveChanges after all three modifications, made after the unit of work was
            // created.
            uow.SaveChanges();

            // The updated event fires only after saving, with null event args.
            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }

            return result;
        }

        /// <summary>
        /// Update entity asynchronously.
        /// </summary>
        /// <param name="model">Object entity.</param>
        /// <returns>
        /// updated rows count.
        /// </returns>
        public async Task<int> UpdateAsync(RegisterExtModel model)
        {
            if (Event_UpdateBefore != null)
            {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }

            if (!this.IsValid(model))
            {
                return 0;
            }

            if (model.Register.NotNull())
            {
                // Same second argument false as in Update.
                await base.CheckUniqueConstraintAsync(model.Register, false);
            }
            
            if (model.POSProfile.NotNull())
            {
                await base.CheckUniqueConstraintAsync(model.POSProfile, false);
            }
            
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            if (model.Register != null)
            {
                // Related records are modified in the same order as Update: Register, then
                // POSProfile, then the main record.
                await base.ModifyAsync(model.Register);
            }
            
            if (model.POSProfile != null)
            {
                await base.ModifyAsync(model.POSProfile);
            }
            
            // As in Update, only this count is returned.
            int result = await base.ModifyAsync(model);
            
            uow.SaveChanges();

            if (Event_Updated != null)
            {
                Event_Updated(model, null);
            }

            return result;
        }

        #endregion

        #region Deletes

        /// <summary>
        /// Delete item.
        /// </summary>
        /// <param name="id"> Object identifier.</param>
        /// <returns>
        /// number of deleted items.
        /// </returns>
        public int Delete(int id)
        {
            // The entity is loaded first, so an unknown id returns 0 without raising either delete
            // event.
            RegisterExtModel entity = base.GetById<RegisterExtModel>(id);
            int count = 0;

            if (entity != null)
            {
                // The before-delete handlers receive the loaded entity, not just its id, so they
                // can inspect it before deciding to cancel.
                if (Event_DeleteBefore != null)
                {
                    System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(entity, e);
                    if (e.Cancel)
                    {
                        return 0;
                    }
                }
                
                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                // Only the main record is removed; this method does not touch its related Register
                // and POSProfile rows.
                count = base.Remove(entity);
                uow.SaveChanges();

                if (Event_Deleted != null)
                {
                    // Raised after saving, with the entity that was loaded before removal.
                    Event_Deleted(entity, null);
                }
            }

            return count;
        }

        /// <summary>
        /// Delete item asynchronously.
        /// </summary>
        /// <param name="id"> Object identifier.</param>
        /// <returns>
        /// number of deleted items.
        /// </returns>
        public async Task<int> DeleteAsync(int id)
        {
            // Same flow as Delete: load, cancellable event, remove, save, then the deleted event.
            RegisterExtModel entity = await base.GetByIdAsync<RegisterExtModel>(id);
            int count = 0;

            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(entity, e);
                    if (e.Cancel)
                    {
                        return 0;
                    }
                }
                
                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                // The count from the async removal is kept as the method's result.
                count = await base.RemoveAsync<RegisterExtModel>(entity);
                uow.SaveChanges();

                if (Event_Deleted != null)
                {
                    Event_Deleted(entity, null);
                }
            }

            return count;
        }

        #endregion

        #region Validation

        /// <summary>
        /// Checks the main model, then Register, then POSProfile, and stops at the first model
        /// state that fails.
        /// </summary>
        private bool IsValid(RegisterExtModel model)
        {
            // A model that the IsNullOrEmpty extension rejects is invalid without any model-state
            // check.
            if (model.IsNullOrEmpty())
            {
                return false;
            }
            // The main model's state is checked before the related models.
            var modelStateOfRegisterExt = ModelState(model);
            if (!modelStateOfRegisterExt.IsValidIfNoThrowException)
            {
                return false;
            }
			
            // Register is passed to ModelState even when it is null, unlike Create and Update,
            // which guard the related models with NotNull before their unique-constraint checks.
            var modelStateOfRegister = ModelState(model.Register);
            if (!modelStateOfRegister.IsValidIfNoThrowException)
            {
                return false;
            }
			
            // POSProfile is likewise checked whether or not it is set.
            var modelStateOfPOSProfile = ModelState(model.POSProfile);
            if (!modelStateOfPOSProfile.IsValidIfNoThrowException)
            {
                return false;
            }

            // True only when the main model and both related model states have passed.
            return true;
        }
        #endregion
    }
}

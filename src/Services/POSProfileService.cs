/*
 * Reads, creates, updates and deletes POS profile records through the inherited data-access
 * helpers of BaseService, and optionally attaches each profile's RegisterExt rows. Reads fetch the
 * profiles first, then load the related rows only when RegisterExts is among the requested
 * includes. Every write method runs the same sequence: raise the matching "before" event, which
 * may cancel the write; check the data; open a unit of work; apply the change; call SaveChanges;
 * raise the matching "after" event. Each synchronous method has an async twin that follows the
 * same steps in the same order.
 */
#region Reference
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
#endregion
namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Has no state of its own; connection handling, events and the data context all come from
    /// BaseService.
    /// </summary>
    public class POSProfileService : BaseService
    {
        #region Constructor
        public POSProfileService()
            : base()
        {
        }
        
        public POSProfileService(string connectionString)
            : base(connectionString)
        {
        }
        #endregion
        #region Public Method
        /// <summary>
        /// Returns null when no profile has this id, and in that case no related rows are loaded.
        /// </summary>
        public POSProfileModel Get(int id, params RelatedPOSProfile[] includedObjects)
        {
            POSProfileModel POSProfileModel = GetById<POSProfileModel>(id);
            if (POSProfileModel != null)
            {
                // Each RegisterExts entry in the includes triggers its own load, so listing it
                // twice queries twice and the second result replaces the first.
                foreach (RelatedPOSProfile obj in includedObjects)
                {
                    if (obj == RelatedPOSProfile.RegisterExts)
                    {
                        // Looks up RegisterExt rows by their POSProfileId column, using an array
                        // that holds only this profile's id.
                        POSProfileModel.RegisterExts = GetBy<RegisterExtModel, int>(new[] { POSProfileModel.Id }, "POSProfileId");
                    }
                }
            }
            return POSProfileModel;
        }
        public async Task<POSProfileModel> GetAsync(int id, params RelatedPOSProfile[] includedObjects)
        {
            POSProfileModel POSProfileModel = await GetByIdAsync<POSProfileModel>(id);
            if (POSProfileModel != null)
            {
                foreach (RelatedPOSProfile obj in includedObjects)
                {
                    if (obj == RelatedPOSProfile.RegisterExts)
                    {
                        POSProfileModel.RegisterExts = await GetByAsync<RegisterExtModel, int>(new[] { POSProfileModel.Id }, "POSProfileId");
                    }
                }
            }
            return POSProfileModel;
        }
        /// <summary>
        /// The search term is bound to both parameters exactly as given and no % is added, so a
        /// caller who wants partial matches must put the wildcards in criteriaSearch.
        /// </summary>
        public IList<POSProfileModel> GetMulti(string criteriaSearch, params RelatedPOSProfile[] includedObjects)
        {
            string expression = "Code LIKE @Code OR Description LIKE @Description";
            string query = SqlBuilder.SelectCommand<POSProfileModel>(expression);

            IList<POSProfileModel> models = GetBy<POSProfileModel>(query, new { Code = criteriaSearch, Description = criteriaSearch }, CommandType.Text);

            // When the search finds nothing, the method skips the related lookup and returns the
            // empty or null result as it is.
            if (models != null && models.Count > 0)
            {
                foreach (RelatedPOSProfile obj in includedObjects)
                {
                    if (obj == RelatedPOSProfile.RegisterExts)
                    {
                        // Loads the RegisterExt rows for all found profiles in one query instead
                        // of one query per profile. For example, profiles 3 and 7 produce a single
                        // lookup over the ids [3, 7].
                        IList<RegisterExtModel> fks = GetBy<RegisterExtModel, int>(models.Select(f => f.Id).ToArray(), "POSProfileId");
                        foreach (POSProfileModel model in models)
                        {
                            // Splits the batch in memory by POSProfileId, so profile 3 gets only
                            // its own rows. A profile with no rows gets an empty list, not null.
                            model.RegisterExts = fks.Where(f => f.POSProfileId == model.Id).ToList();
                        }
                    }
                }
            }

            return models;
        }
        public async Task<IList<POSProfileModel>> GetMultiAsync(string criteriaSearch, params RelatedPOSProfile[] includedObjects)
        {
            string expression = "Code LIKE @Code OR Description LIKE @Description";
            string query = SqlBuilder.SelectCommand<POSProfileModel>(expression);

            IList<POSProfileModel> models = await GetByAsync<POSProfileModel>(query, new { Code = criteriaSearch, Description = criteriaSearch }, CommandType.Text);

            if (models != null && models.Count > 0)
            {
                foreach (RelatedPOSProfile obj in includedObjects)
                {
                    if (obj == RelatedPOSProfile.RegisterExts)
                    {
                        IList<RegisterExtModel> fks = await GetByAsync<RegisterExtModel, int>(models.Select(f => f.Id).ToArray(), "POSProfileId");
                        foreach (POSProfileModel model in models)
                        {
                            model.RegisterExts = fks.Where(f => f.POSProfileId == model.Id).ToList();
                        }
                    }
                }
            }

            return models;
        }
        /// <summary>
        /// Returns 0 when a handler cancels the create or when validation fails, and otherwise
        /// returns the id from Add converted to int.
        /// </summary>
        public int Create(POSProfileModel model)
        {
            // The cancel check runs before validation, so a handler sees the model even if that
            // model would fail validation.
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
                // The true argument marks this as the create case of the unique-constraint check.
                // Update passes false for the same check.
                CheckUniqueConstraint(model, true);
            }
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            var id = Add(model);

            // The change is committed only after Add, and Event_Created is raised only after that
            // commit.
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);
            return id.ToInt();
        }
        public async Task<int> CreateAsync(POSProfileModel model)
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
                await CheckUniqueConstraintAsync(model, true);
            }
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            var id = await AddAsync(model);

            uow.SaveChanges();
            Event_Created?.Invoke(model, null);
            return id.ToInt();
        }
        /// <summary>
        /// Returns 0 when cancelled or invalid, and otherwise returns the count that Modify
        /// reports.
        /// </summary>
        public int Update(POSProfileModel model)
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
                CheckUniqueConstraint(model, false);
            }
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            var recordAffected = Modify(model);

            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return recordAffected;
        }
        public async Task<int> UpdateAsync(POSProfileModel model)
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
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            var recordAffected = await ModifyAsync(model);

            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return recordAffected;
        }
        /// <summary>
        /// Returns 0 when no profile has this id, and in that case no delete events are raised.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var model = GetById<POSProfileModel>(id);
            int rResult = 0;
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
                // When bForce is false, the profile is first checked for RegisterExt rows that
                // still point to it through POSProfileId. Passing bForce as true skips that check.
                if (!bForce)
                {
                    CheckForeignKeyConstraint<RegisterExtModel>("POSProfileId", model.Id);
                }
                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                rResult = Remove(model);
                uow.SaveChanges();
                // Handlers of this overload receive the single deleted model as the sender.
                Event_Deleted?.Invoke(model, null);
            }
            return rResult;
        }
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var model = await GetByIdAsync<POSProfileModel>(id);
            int rResult = 0;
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
                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<RegisterExtModel>("POSProfileId", model.Id);
                }
                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                rResult = await RemoveAsync(model);
                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
            }
            return rResult;
        }
        /// <summary>
        /// Deletes every profile whose Code equals the given value exactly, so the outcome is not
        /// limited to one row.
        /// </summary>
        public int Delete(string code, bool bForce = false)
        {
            string expression = "Code = @__p1";
            string query = SqlBuilder.SelectCommand<POSProfileModel>(expression);
            IList<POSProfileModel> models = GetBy<POSProfileModel>(query, new { __p1 = code }, CommandType.Text);
            // Only null stops this method here; an empty list still goes on to the events and to
            // RemoveRange.
            if (models == null)
            {
                return 0;
            }
            int rResult = 0;
            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                // Unlike the delete by id, this overload passes the whole list of matched models
                // to the delete handlers, so a handler must accept either shape as the sender.
                Event_DeleteBefore(models, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }
            if (!bForce)
            {
                // Checks the references for all matched ids in one call.
                CheckForeignKeyConstraint<RegisterExtModel, int>("POSProfileId", models.Select(f => f.Id).ToList());
            }
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            // The result is whatever RemoveRange reports for the whole set.
            rResult = RemoveRange(models);
            uow.SaveChanges();
            Event_Deleted?.Invoke(models, null);
            return rResult;
        }
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
            string expression = "Code = @__p1";
            string query = SqlBuilder.SelectCommand<POSProfileModel>(expression);
            IList<POSProfileModel> models = await GetByAsync<POSProfileModel>(query, new { __p1 = code }, CommandType.Text);
            if (models == null)
            {
                return 0;
            }
            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(models, e);
                if (e.Cancel)
                {
                    return 0;
                }
            }
            if (!bForce)
            {
                await CheckForeignKeyConstraintAsync<RegisterExtModel, int>("POSProfileId", models.Select(f => f.Id).ToList());
            }
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            int rResult = await RemoveRangeAsync(models);
            uow.SaveChanges();
            Event_Deleted?.Invoke(models, null);
            return rResult;
        }
        #endregion
        #region Private Method
        /// <summary>
        /// The model passes only if it is non-empty, the model itself validates, and its
        /// RegisterExts collection also validates. An invalid child row therefore blocks the
        /// parent's create or update, and the caller gets 0.
        /// </summary>
        private bool IsValid(POSProfileModel model)
        {
            if (model.IsNullOrEmpty())
            {
                return false;
            }
            if (!ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.RegisterExts).IsValidIfNoThrowException)
            {
                return false;
            }
            
            return true;
        }
        #endregion
    }
}

/*
 * Reads and writes tender denomination records, optionally attaching the tender each one
 * references through TenderId. Reads fetch by id or by a Description LIKE pattern. When
 * RelatedTenderDenominations.Tender is requested, the tender is loaded by id, with one batched
 * lookup for lists. Each write raises a cancellable before-event; creates and updates then
 * validate. It then opens a unit of work from _dataContext, performs the change, calls SaveChanges
 * and raises the after-event. Only the denomination record is passed to the write helpers, even
 * when a Tender is attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class TenderDenominationsService : BaseService
    {
        #region Constructors

        /// <inheritdoc />
        public TenderDenominationsService()
        {
        }

        /// <inheritdoc />
        public TenderDenominationsService(string connectionString) :
            base(connectionString)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get By Id.
        /// </summary>
        /// <returns>Returns The Object Model</returns>
        public TenderDenominationsModel Get(int id, params RelatedTenderDenominations[] includedObjects)
        {
            // Returns null when no row matches, and the tender is then not loaded.
            var model = GetById<TenderDenominationsModel>(id);

            // Contains is used instead of looping, so repeating Tender in includedObjects still
            // loads it only once.
            if (model != null && includedObjects.Contains(RelatedTenderDenominations.Tender))
                model.Tender = GetById<TenderModel>(model.TenderId);

            return model;
        }

        /// <summary>
        /// Get By Id Async
        /// </summary>
        /// <returns>Returns The Object Model</returns>
        public async Task<TenderDenominationsModel> GetAsync(int id, params RelatedTenderDenominations[] includedObjects)
        {
            // Same flow as Get, with both reads awaited.
            var model = await GetByIdAsync<TenderDenominationsModel>(id);

            if (model != null && includedObjects.Contains(RelatedTenderDenominations.Tender))
                model.Tender = await GetByIdAsync<TenderModel>(model.TenderId);

            return model;
        }

        /// <summary>
        /// Get Multi By set argument.
        /// </summary>
        /// <returns>Returns IList<TenderDenominationsModel></returns>
        public IList<TenderDenominationsModel> GetMulti(string criteriaSearch, params RelatedTenderDenominations[] includedObjects)
        {
            // The search text goes into LIKE with no wildcards added, so callers supply any % or _
            // themselves.
            var strCommand = SqlBuilder.SelectCommand<TenderDenominationsModel>("Description LIKE @Description");
            // criteriaSearch is bound as the @Description parameter instead of being joined into
            // the SQL text.
            var models = GetBy<TenderDenominationsModel>(strCommand, new { Description = criteriaSearch });

            // A null or empty result skips tender loading and is returned as received.
            if (models?.Count > 0 && includedObjects.Contains(RelatedTenderDenominations.Tender))
            {
                // Grouping on TenderId and taking each key yields distinct ids. Denominations with
                // TenderId 2, 2 and 5 produce one lookup for [2, 5], not three reads.
                var modelsTender = GetById<TenderModel>(models.GroupBy(f => f.TenderId).Select(f => f.Key).ToArray());

                // Each denomination is matched in memory, and one whose tender was not returned
                // gets Tender set to null.
                foreach (var model in models)
                    model.Tender = modelsTender.FirstOrDefault(f => f.Id == model.TenderId);

            }

            return models;
        }

        /// <summary>
        /// Get Multi By set argument Async
        /// </summary>
        /// <returns>Returns IList<TenderDenominationsModel></returns>
        public async Task<IList<TenderDenominationsModel>> GetMultiAsync(string criteriaSearch, params RelatedTenderDenominations[] includedObjects)
        {
            var strCommand = SqlBuilder.SelectCommand<TenderDenominationsModel>("Description LIKE @Description");
            // Mirrors GetMulti, awaiting the denomination query and the batched tender lookup.
            var models = await GetByAsync<TenderDenominationsModel>(strCommand, new { Description = criteriaSearch });

            if (models?.Count > 0 && includedObjects.Contains(RelatedTenderDenominations.Tender))
            {
                var modelsTender = await GetByIdAsync<TenderModel>(models.GroupBy(f => f.TenderId).Select(f => f.Key).ToArray());

                foreach (var model in models)
                    model.Tender = modelsTender.FirstOrDefault(f => f.Id == model.TenderId);
            }

            return models;
        }

        /// <summary>
        /// Add a new object and commits the transaction.
        /// </summary>
        /// <returns>Returns the new ID</returns>
        public int Create(TenderDenominationsModel model)
        {
            // A handler that sets Cancel makes the method return 0 before validation or any
            // database work.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);

                if (e.Cancel)
                    return 0;
            }

            // IsValid also checks the attached Tender, so an invalid related tender blocks the
            // save even though only the denomination is added.
            if (!IsValid(model))
                return 0;

            var uow = _dataContext.CreateUnitOfWork();

            // Only the denomination is passed to Add, and an attached Tender is not written by
            // this method.
            var result = Add(model);

            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            // The key from Add is converted with ToInt. A result of 0 also comes from a cancelled
            // or invalid create.
            return result.ToInt();
        }

        /// <summary>
        /// Add a new object and commits the transaction Async.
        /// </summary>
        /// <returns>Returns the new ID</returns>
        public async Task<int> CreateAsync(TenderDenominationsModel model)
        {
            // Mirrors Create with an awaited add and a synchronous SaveChanges.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);

                if (e.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            var uow = _dataContext.CreateUnitOfWork();

            var result = await AddAsync(model);

            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }
        /// <summary>
        /// Modify a object(s) and commits the transaction.
        /// </summary>
        /// <returns>Return number of lines affected</returns>
        public int Update(TenderDenominationsModel model)
        {
            // Same cancellation rule as Create: a handler setting Cancel yields 0.
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);

                if (e.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            var uow = _dataContext.CreateUnitOfWork();

            // The value returned is what Modify reports for the denomination alone.
            var result = Modify(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Modify a object(s) and commits the transaction Async
        /// </summary>
        /// <returns>Return number of lines affected</returns>
        public async Task<int> UpdateAsync(TenderDenominationsModel model)
        {
            // Mirrors Update with an awaited modify.
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);

                if (e.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            var uow = _dataContext.CreateUnitOfWork();

            var result = await ModifyAsync(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }
        /// <summary>
        /// Remove a object (soft-delete) and commits the transaction.
        /// </summary>
        /// <returns>Return number of lines affected</returns>
        public int Delete(int id)
        {
            // Loaded before the event so handlers receive the stored entity, which is null for an
            // unknown id.
            var model = GetById<TenderDenominationsModel>(id);

            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(model, e);

                if (e.Cancel)
                    return 0;
            }

            // Unlike Create and Update, no validation runs before removal, and no related-row
            // check is made.
            var uow = _dataContext.CreateUnitOfWork();

            var result = Remove(model);

            uow.SaveChanges();

            // Raised after SaveChanges with null event arguments.
            Event_Deleted?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Remove a object (soft-delete) and commits the transaction Async.
        /// </summary>
        /// <returns>Return number of lines affected</returns>
        public async Task<int> DeleteAsync(int id)
        {
            // Mirrors Delete, awaiting the load and the removal.
            var model = await GetByIdAsync<TenderDenominationsModel>(id);

            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(model, e);

                if (e.Cancel)
                    return 0;
            }

            var uow = _dataContext.CreateUnitOfWork();

            var result = await RemoveAsync(model);

            uow.SaveChanges();

            Event_Deleted?.Invoke(model, null);

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Check all object for IsValid, to call ModelState.IsValidIfNoThrowException
        /// </summary>
        /// <param name="model"></param>
        /// <returns>Return True if success</returns>
        private bool IsValid(TenderDenominationsModel model)
        {
            // A null or empty denomination is rejected before any ModelState call.
            if (model.IsNullOrEmpty())
                return false;

            if (!ModelState(model).IsValidIfNoThrowException)
                return false;

            // model.Tender goes through its own ModelState check, so a denomination carrying a
            // Tender that fails validation is rejected as a whole.
            if (!ModelState(model.Tender).IsValidIfNoThrowException)
                return false;

            return true;
        }

        #endregion
    }
}

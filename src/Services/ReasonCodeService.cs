/*
 * Provides lookup, search, create, update and delete operations for reason code records on top of
 * the shared BaseService data helpers. Reads call GetById or GetBy, and searches use SQL text from
 * SqlBuilder with values passed as parameters. Each write runs in a fixed order: raise a
 * cancelable "before" event, validate and check unique constraints (create and update only), open
 * a unit of work, apply the change, save, then raise an "after" event. Every synchronous method
 * has an async twin with the same flow, and cancellation or invalid input is reported by returning
 * 0.
 */
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Enums;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Data;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using System;
using System.ComponentModel;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class ReasonCodeService : BaseService
    {
        #region Constructors

        public ReasonCodeService() { }

        /// <summary>
        /// Hands the connection string to BaseService, whose inherited members perform every data
        /// call in this class.
        /// </summary>
        public ReasonCodeService(string connectionString)
            : base(connectionString)
        {
        }

        #endregion

        #region Get Methods

        /// <summary>
        /// Returns the record with the given id, or null when GetById finds no row for it.
        /// </summary>
        public ReasonCodeModel Get(int id, params RelatedReasonCode[] includedObjects)
        {
            var model = GetById<ReasonCodeModel>(id);

            if (model != null)
            {
                foreach (var item in includedObjects)
                {
                }
            }

            return model;
        }

        /// <summary>
        /// Same lookup as Get, but awaits GetByIdAsync, so a missing id also yields null.
        /// </summary>
        public async Task<ReasonCodeModel> GetAsync(int id, params RelatedReasonCode[] includedObjects)
        {
            var model = await GetByIdAsync<ReasonCodeModel>(id);

            if (model != null)
            {
                foreach (var item in includedObjects)
                {
                }
            }

            return model;
        }

        /// <summary>
        /// Get all the records that match with the criteria search.
        /// </summary>
        /// <param name="criteriaSearch">The criteria search.</param>
        /// <returns></returns>
        public IList<ReasonCodeModel> GetMulti(string criteriaSearch, params RelatedReasonCode[] includedObjects)
        {
            // The same search text is bound to both @Code and @Description, so a row matches when
            // either column matches. No wildcards are added here, so a caller wanting partial
            // matches must supply them, for example "AB%"; a plain "AB" matches only values equal
            // to "AB".
            var sqlCommand = SqlBuilder.SelectCommand<ReasonCodeModel>("Code LIKE @Code OR Description LIKE @Description");

            var models = GetBy<ReasonCodeModel>(sqlCommand, new { Code = criteriaSearch, Description = criteriaSearch }, commandType: CommandType.Text);

            // The null check comes first so Count is never read on a null result.
            if (models != null && models.Count > 0)
            {
                foreach (var item in includedObjects)
                {
                }
            }

            // Callers may receive null or an empty list when nothing matches.
            return models;
        }

        /// <summary>
        /// Get all the records that match with the criteria search.
        /// </summary>
        /// <param name="criteriaSearch">The criteria search.</param>
        /// <returns></returns>
        public async Task<IList<ReasonCodeModel>> GetMultiAsync(string criteriaSearch, params RelatedReasonCode[] includedObjects)
        {
            // Builds the same OR filter as GetMulti, with one search value bound to both
            // parameters.
            var sqlCommand = SqlBuilder.SelectCommand<ReasonCodeModel>("Code LIKE @Code OR Description LIKE @Description");

            var models = await GetByAsync<ReasonCodeModel>(sqlCommand, new { Code = criteriaSearch, Description = criteriaSearch }, commandType: CommandType.Text);

            if (models != null && models.Count > 0)
            {
                foreach (var item in includedObjects)
                {
                }
            }

            return models;
        }
        #endregion

        #region Create Methods

        /// <summary>
        /// Returns the new record's id, or 0 when a before-create handler cancels or the model
        /// fails validation.
        /// </summary>
        public int Create(ReasonCodeModel model)
        {
            // CancelEventArgs is created only when a handler is subscribed. A handler that sets
            // Cancel stops the insert before validation runs, and no Event_Created is raised.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();

                Event_CreateBefore(model, e);

                if (e.Cancel)
                {
                    return 0;
                }
            }

            // Validation runs after the before event, so changes a handler makes to the model are
            // what gets checked.
            if (!IsValid(model))
            {
                return 0;
            }

            // Verify any unique key constraint if the model need
            if (model.NotNull())
            {
                // Create passes true and Update passes false as the second argument.
                CheckUniqueConstraint(model, true);
            }

            // The unit of work is opened before Add and saved after it, and Event_Created fires
            // only once SaveChanges has returned.
            var uow = _dataContext.CreateUnitOfWork();

            var insertedId = Add(model);

            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            // Add's return value is converted with ToInt before being handed back as the new id.
            return insertedId.ToInt();
        }

        public async Task<int> CreateAsync(ReasonCodeModel model)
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

            // Verify any unique key constraint if the model need
            if (model.NotNull())
            {
                await CheckUniqueConstraintAsync(model, true);
            }

            var uow = _dataContext.CreateUnitOfWork();

            var insertedId = await AddAsync(model);

            // SaveChanges is called synchronously here, even though the add itself was awaited.
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return insertedId.ToInt();
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Returns Modify's result, or 0 on cancellation or failed validation. A caller cannot tell
        /// those cases apart from Modify itself returning 0.
        /// </summary>
        public int Update(ReasonCodeModel model)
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

            // Verify any unique key constraint if the model need
            if (model.NotNull())
            {
                CheckUniqueConstraint(model, false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            var result = Modify(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }

        public async Task<int> UpdateAsync(ReasonCodeModel model)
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

            // Verify any unique key constraint if the model need
            if (model.NotNull())
            {
                await CheckUniqueConstraintAsync(model, false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            var result = await ModifyAsync(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }

        #endregion

        #region Delete Methods

        /// <summary>
        /// Loads the record first, so the before-delete handler receives the full model rather than
        /// just the id. An unknown id returns 0 without raising any event. Delete does no
        /// validation or unique-key check.
        /// </summary>
        public int Delete(int id)
        {
            var model = GetById<ReasonCodeModel>(id);
            // Stays 0 unless a record is found and removed.
            var result = default(int);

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

                var uow = _dataContext.CreateUnitOfWork();

                result = Remove(model);

                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return result;
        }

        /// <summary>
        /// Mirrors Delete(int), awaiting both the lookup and RemoveAsync.
        /// </summary>
        public async Task<int> DeleteAsync(int id)
        {
            var entity = await GetByIdAsync<ReasonCodeModel>(id);
            var result = default(int);

            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();

                    Event_DeleteBefore(entity, e);

                    if (e.Cancel)
                    {
                        return 0;
                    }
                }

                var uow = _dataContext.CreateUnitOfWork();

                result = await RemoveAsync(entity);

                uow.SaveChanges();

                Event_Deleted?.Invoke(entity, null);
            }

            return result;
        }

        /// <summary>
        /// Finds the record by exact Code equality. If several rows share the code, only the first
        /// one returned is removed.
        /// </summary>
        public int Delete(string code)
        {
            var slqCommand = SqlBuilder.SelectCommand<ReasonCodeModel>("Code = @Code");

            var model = GetBy<ReasonCodeModel>(slqCommand, new { Code = code }, commandType: CommandType.Text).FirstOrDefault();

            // A missing code returns 0 before any event is raised.
            if (model == null)
                return 0;

            var result = default(int);

            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();

                Event_DeleteBefore(model, e);

                if (e.Cancel)
                {
                    return 0;
                }
            }

            var uow = _dataContext.CreateUnitOfWork();

            // Remove's result becomes the return value, after the before-delete handler has had
            // its chance to cancel.
            result = Remove(model);

            uow.SaveChanges();

            Event_Deleted?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Async twin of Delete(string): the lookup is awaited and the first matching row is used.
        /// </summary>
        public async Task<int> DeleteAsync(string code)
        {
            var slqCommand = SqlBuilder.SelectCommand<ReasonCodeModel>("Code = @Code");

            var models = await GetByAsync<ReasonCodeModel>(slqCommand, new { Code = code }, commandType: CommandType.Text);
            var entity = models.FirstOrDefault();

            if (entity == null)
                return 0;

            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();

                Event_DeleteBefore(entity, e);

                if (e.Cancel)
                {
                    return 0;
                }
            }

            var uow = _dataContext.CreateUnitOfWork();

            var result = await RemoveAsync(entity);

            uow.SaveChanges();

            Event_Deleted?.Invoke(entity, null);

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Verifies if the model is valid.
        /// </summary>
        private bool IsValid(ReasonCodeModel model)
        {
            // Checks in order: a null or empty model fails at once, so ModelState is never called
            // with one. Otherwise the outcome depends on ModelState's IsValidIfNoThrowException
            // being true.
            if (model.IsNullOrEmpty())
            {
                return false;
            }

            if (!ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}

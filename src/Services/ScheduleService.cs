/*
 * Reads and writes schedules together with their child schedule segments, using the data-access
 * helpers inherited from BaseService. Reads load a schedule by id or by a Description LIKE
 * pattern. When RelatedSchedule.ScheduleSegments is requested, they attach the segments whose
 * ScheduleId matches. Each write first raises a cancellable before-event; creates and updates then
 * validate. It then opens a unit of work from _dataContext, performs the change, calls SaveChanges
 * once and raises the matching after-event. Sync and async variants follow the same order of
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.Linq;
using System.ComponentModel;
namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class ScheduleService : BaseService
    {
        #region Constructors

        /// <inheritdoc />
        public ScheduleService()
        {
        }

        /// <inheritdoc />
        public ScheduleService(string connectionString) :
            base(connectionString)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get By Id.
        /// </summary>
        /// <returns>Returns The Object Model</returns>
        public ScheduleModel Get(int id, params RelatedSchedule[] includedObjects)
        {
            // Returns null when no row has this id, and in that case no related objects are
            // loaded.
            var model = GetById<ScheduleModel>(id);

            // Each entry in includedObjects is checked in turn, and values other than
            // ScheduleSegments are ignored. A repeated ScheduleSegments entry fetches the segments
            // again. Segments are read by passing a one-element id array and the column name
            // ScheduleId.
            if (model != null)
                foreach (var includedObject in includedObjects)
                    if (includedObject == RelatedSchedule.ScheduleSegments)
                        model.ScheduleSegments = GetBy<ScheduleSegmentModel, int>(new[] { model.Id }, "ScheduleId");
            return model;
        }

        /// <summary>
        /// Get By Id Async
        /// </summary>
        /// <returns>Returns The Object Model</returns>
        public async Task<ScheduleModel> GetAsync(int id, params RelatedSchedule[] includedObjects)
        {
            // Same flow as Get, with each database read awaited.
            var model = await GetByIdAsync<ScheduleModel>(id);

            if (model != null)
                foreach (var includedObject in includedObjects)
                    if (includedObject == RelatedSchedule.ScheduleSegments)
                        model.ScheduleSegments = await GetByAsync<ScheduleSegmentModel, int>(new[] { model.Id }, "ScheduleId");

            return model;
        }

        /// <summary>
        /// Get Multi By set argument.
        /// </summary>
        /// <returns>Returns IList<ScheduleModel></returns>
        public IList<ScheduleModel> GetMulti(string criteriaSearch, params RelatedSchedule[] includedObjects)
        {
            // The search text goes into LIKE with no wildcards added, so callers supply any % or _
            // themselves. A plain value such as "Weekday" matches only that exact description.
            var strCommand = SqlBuilder.SelectCommand<ScheduleModel>("Description LIKE @Description");
            // criteriaSearch is bound as the @Description parameter instead of being joined into
            // the SQL text.
            var models = GetBy<ScheduleModel>(strCommand, new { Description = criteriaSearch });

            // The null-conditional count makes a null result and an empty list both skip related
            // loading, and the list is returned as received.
            if (models?.Count > 0)
                foreach (var includedObject in includedObjects)
                    if (includedObject == RelatedSchedule.ScheduleSegments)
                    {
                        // Segments for every matched schedule are read in a single query over all
                        // their ids, not one query per schedule.
                        var modelsScheduleSegments = GetBy<ScheduleSegmentModel, int>(models.Select(f => f.Id), "ScheduleId");

                        // Segments are split in memory. With schedules 3 and 7, schedule 3
                        // receives only the segments whose ScheduleId is 3, and a schedule with no
                        // segments gets an empty list rather than null.
                        foreach (var model in models)
                            model.ScheduleSegments = modelsScheduleSegments.Where(f => f.ScheduleId == model.Id).ToList();
                    }
            return models;
        }

        /// <summary>
        /// Get Multi By set argument Async
        /// </summary>
        /// <returns>Returns IList<ScheduleModel></returns>
        public async Task<IList<ScheduleModel>> GetMultiAsync(string criteriaSearch, params RelatedSchedule[] includedObjects)
        {
            var strCommand = SqlBuilder.SelectCommand<ScheduleModel>("Description LIKE @Description");
            // Mirrors GetMulti, awaiting the schedule query and then the single segment query.
            var models = await GetByAsync<ScheduleModel>(strCommand, new { Description = criteriaSearch });

            if (models?.Count > 0)
                foreach (var includedObject in includedObjects)
                    if (includedObject == RelatedSchedule.ScheduleSegments)
                    {
                        var modelsScheduleSegments = await GetByAsync<ScheduleSegmentModel, int>(models.Select(f => f.Id), "ScheduleId");

                        foreach (var model in models)
                            model.ScheduleSegments = modelsScheduleSegments.Where(f => f.ScheduleId == model.Id).ToList();
                    }

            return models;
        }

        /// <summary>
        /// Add a new object and commits the transaction.
        /// </summary>
        /// <returns>Returns the new ID</returns>
        public int Create(ScheduleModel model)
        {
            // A handler can set Cancel on the event arguments to stop the create, and the method
            // then returns 0 before any database work. The event fires before validation, so
            // handlers see an unvalidated model.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);

                if (e.Cancel)
                    return 0;
            }

            // 0 is also the result for a cancelled create, so callers cannot tell the two apart
            // from the return value.
            if (!IsValid(model))
                return 0;

            // The unit of work is opened before any add, so the schedule and its segments reach
            // the single SaveChanges call below together.
            var uow = _dataContext.CreateUnitOfWork();

            // The schedule must be added first because its returned key is what the segments are
            // linked to.
            var result = Add(model);

            if (model.ScheduleSegments.NotNull())
            {
                model.ScheduleSegments.Each(f =>
                {
                    // Every segment's ScheduleId is overwritten with the new key. For example, a
                    // schedule added with key 12 gives each segment ScheduleId 12, whatever value
                    // it held before.
                    f.ScheduleId = result.ToInt();
                });
                AddRange(model.ScheduleSegments);
            }

            uow.SaveChanges();

            // Raised only after SaveChanges returns, and handlers receive null event arguments.
            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Add a new object and commits the transaction Async.
        /// </summary>
        /// <returns>Returns the new ID</returns>
        public async Task<int> CreateAsync(ScheduleModel model)
        {
            // Mirrors Create step for step. The before-event and after-event are still invoked
            // synchronously, and SaveChanges is called without awaiting.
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

            if (model.ScheduleSegments.NotNull())
            {
                model.ScheduleSegments.Each(f =>
                {
                    f.ScheduleId = result.ToInt();
                });
                await AddRangeAsync(model.ScheduleSegments);
            }

            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }
        /// <summary>
        /// Modify a object(s) and commits the transaction.
        /// </summary>
        /// <returns>Return number of lines affected</returns>
        public int Update(ScheduleModel model)
        {
            // As in Create, a handler that sets Cancel makes the method return 0 before
            // validation.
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

            // A null segment list skips segment changes entirely. Otherwise the segments are
            // modified before the schedule, inside the same unit of work.
            if (model.ScheduleSegments.NotNull())
                ModifyRange(model.ScheduleSegments);

            // The returned value is what Modify reports for the schedule itself, not the segment
            // updates.
            var result = Modify(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Modify a object(s) and commits the transaction Async
        /// </summary>
        /// <returns>Return number of lines affected</returns>
        public async Task<int> UpdateAsync(ScheduleModel model)
        {
            // Mirrors Update with awaited modify calls and a synchronous SaveChanges.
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
            
            if (model.ScheduleSegments.NotNull())
                await ModifyRangeAsync(model.ScheduleSegments);

            var result = await ModifyAsync(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }
        /// <summary>
        /// Remove a object (soft-delete) and commits the transaction.
        /// </summary>
        /// <returns>Return number of lines affected</returns>
        public int Delete(int id, bool bForce = false)
        {
            // The model is loaded first so the events receive the stored entity. For an unknown id
            // it is null, and before-event handlers still receive that null ahead of the check
            // below.
            var model = GetById<ScheduleModel>(id);

            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(model, e);

                if (e.Cancel)
                    return 0;
            }

            if (model == null)
                return 0;

            // When bForce is false, CheckForeignKeyConstraint is called for ScheduleSegmentModel
            // rows whose ScheduleId equals this schedule's id before anything is removed. Passing
            // true skips that call.
            if (!bForce)
                 CheckForeignKeyConstraint<ScheduleSegmentModel>("ScheduleId", model.Id);

            var uow = _dataContext.CreateUnitOfWork();

            // Only the schedule is passed to Remove, and its segments are not removed by this
            // method.
            var result = Remove(model);

            uow.SaveChanges();

            Event_Deleted?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Remove a object (soft-delete) and commits the transaction Async.
        /// </summary>
        /// <returns>Return number of lines affected</returns>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            // Mirrors Delete, awaiting the load, the foreign key check and the removal.
            var model = await GetByIdAsync<ScheduleModel>(id);

            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(model, e);

                if (e.Cancel)
                    return 0;
            }

            if (model == null)
                return 0;

            if (!bForce)
                await CheckForeignKeyConstraintAsync<ScheduleSegmentModel>("ScheduleId", model.Id);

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
        private bool IsValid(ScheduleModel model)
        {
            // A null or empty schedule is rejected before any ModelState call.
            if (model.IsNullOrEmpty())
                return false;

            // A failed check on the schedule itself makes Create and Update return 0.
            if (!ModelState(model).IsValidIfNoThrowException)
                return false;

            // The whole segment collection goes through one ModelState call, so its single result
            // decides for all segments together.
            if (!ModelState<ScheduleSegmentModel>(model.ScheduleSegments).IsValidIfNoThrowException)
                return false;

            return true;
        }

        #endregion
    }
}

/*
 * Provides read, create, update and delete operations for schedule segment records on top of the
 * shared base service, each in a synchronous and an asynchronous form. Reads load a segment by id,
 * or all segments, and attach the parent schedule when the caller passes the Schedule
 * related-object flag. Writes follow one order. First the before-event is raised, and a handler
 * can cancel. Then the segment and its schedule are validated, a unit of work is opened from the
 * shared data context, any attached schedule is written before the segment, changes are saved, and
 * the after-event is raised. A cancelled, invalid or not-found write returns 0 rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// The schedule segment service.
    /// </summary>
    public class ScheduleSegmentService
        : BaseService
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleSegmentService"/> class.
        /// </summary>
        public ScheduleSegmentService()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleSegmentService"/> class.
        /// </summary>
        /// <param name="connectionString">
        /// The connection string.
        /// </param>
        public ScheduleSegmentService(string connectionString)
            : base(connectionString)
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// The get.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="includedObjects">
        /// The included objects.
        /// </param>
        /// <returns>
        /// The <see cref="ScheduleSegmentModel"/>.
        /// </returns>
        public ScheduleSegmentModel Get(int id, params RelatedScheduleSegment[] includedObjects)
        {
            // The segment is loaded first, and related objects are attached only if it exists, so
            // an unknown id returns null whatever flags are passed.
            ScheduleSegmentModel model = GetById<ScheduleSegmentModel>(id);
            if (model != null)
            {
                // Each flag is checked on its own: passing Schedule twice runs the lookup twice,
                // and any other flag value has no effect here.
                foreach (RelatedScheduleSegment includedObject in includedObjects)
                {
                    if (includedObject == RelatedScheduleSegment.Schedule)
                    {
                        // This replaces any Schedule already on the model with a separate lookup
                        // by the segment's ScheduleId.
                        model.Schedule = this.GetById<ScheduleModel>(model.ScheduleId);
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// The get async.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="includedObjects">
        /// The included objects.
        /// </param>
        /// <returns>
        /// The <see cref="ScheduleSegmentModel"/>.
        /// </returns>
        public async Task<ScheduleSegmentModel> GetAsync(int id, params RelatedScheduleSegment[] includedObjects)
        {
            ScheduleSegmentModel model = await this.GetByIdAsync<ScheduleSegmentModel>(id);
            if (model != null)
            {
                foreach (RelatedScheduleSegment includedObject in includedObjects)
                {
                    if (includedObject == RelatedScheduleSegment.Schedule)
                    {
                        // This attaches the schedule the same way as in Get; it is awaited, so the
                        // lookup finishes before the loop checks the next flag.
                        model.Schedule = await this.GetByIdAsync<ScheduleModel>(model.ScheduleId);
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// The get all.
        /// </summary>
        /// <param name="includedObjects">
        /// The included objects.
        /// </param>
        /// <returns>
        /// The <see cref="IList{T}"/>.
        /// </returns>
        public IList<ScheduleSegmentModel> GetAll(params RelatedScheduleSegment[] includedObjects)
        {
            // An empty list passes the null check, and with the Schedule flag the batch lookup
            // below then runs with an empty id array.
            IList<ScheduleSegmentModel> models = GetAll<ScheduleSegmentModel>();
            if (models != null)
            {
                foreach (RelatedScheduleSegment includedObject in includedObjects)
                {
                    if (includedObject == RelatedScheduleSegment.Schedule)
                    {
                        // Distinct schedule ids are collected and loaded in one batch instead of
                        // one lookup per segment. For example, segments with ScheduleId 4, 4 and 7
                        // give the id array {4, 7}, so two schedules are requested.
                        IList<ScheduleModel> entities =
                            this.GetById<ScheduleModel>(
                                models.GroupBy(f => f.ScheduleId).Select(f => f.Key).ToArray());

                        foreach (ScheduleSegmentModel model in models)
                        {
                            // Each segment is matched to its schedule in memory by Id, and a
                            // segment whose schedule was not returned gets null. The scan is
                            // linear for each segment, so the cost grows with the number of
                            // segments times the number of schedules.
                            model.Schedule = entities.FirstOrDefault(f => f.Id == model.ScheduleId);
                        }
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// The get all async.
        /// </summary>
        /// <param name="includedObjects">
        /// The included objects.
        /// </param>
        /// <returns>
        /// The <see cref="IList{T}"/>.
        /// </returns>
        public async Task<IList<ScheduleSegmentModel>> GetAllAsync(params RelatedScheduleSegment[] includedObjects)
        {
            IList<ScheduleSegmentModel> models = await this.GetAllAsync<ScheduleSegmentModel>();
            if (models != null)
            {
                foreach (RelatedScheduleSegment includedObject in includedObjects)
                {
                    if (includedObject == RelatedScheduleSegment.Schedule)
                    {
                        // This is the same batched load as in GetAll, with the lookup awaited
                        // before the matching loop.
                        IList<ScheduleModel> entities =
                            await this.GetByIdAsync<ScheduleModel>(
                                models.GroupBy(f => f.ScheduleId).Select(f => f.Key).ToArray());

                        foreach (ScheduleSegmentModel model in models)
                        {
                            model.Schedule = entities.FirstOrDefault(f => f.Id == model.ScheduleId);
                        }
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// The create.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int Create(ScheduleSegmentModel model)
        {
            // Before-event handlers receive the model and can set Cancel; a cancelled create
            // returns 0 before validation or any write happens.
            if (this.Event_CreateBefore != null)
            {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                this.Event_CreateBefore(model, e);

                if (e.Cancel)
                {
                    return 0;
                }
            }

            // Validation runs after the before-event, so a handler may change the model before it
            // is checked.
            if (!this.IsValid(model))
            {
                return 0;
            }

            // The unit of work comes from the shared data context, and its SaveChanges runs only
            // after both Add calls.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            #region Child Entities

            if (model.Schedule != null)
            {
                // An attached schedule is added first so that its returned key, converted with
                // ToInt, can be written into ScheduleId before the segment itself is added.
                model.ScheduleId = Add<ScheduleModel>(model.Schedule).ToInt();
            }
            #endregion
            // The key returned by Add is kept as an object and converted to int only at the end;
            // that int is what the caller receives.
            object resId = Add<ScheduleSegmentModel>(model);
            uow.SaveChanges();

            // The after-event is raised only after SaveChanges and passes null event arguments, so
            // handlers cannot read anything from them.
            if (this.Event_Created != null)
            {
                this.Event_Created(model, null);
            }

            return resId.ToInt();
        }

        /// <summary>
        /// The create async.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public async Task<int> CreateAsync(ScheduleSegmentModel model)
        {
            if (this.Event_CreateBefore != null)
            {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                this.Event_CreateBefore(model, e);

                if (e.Cancel)
                {
                    return 0;
                }
            }

            if (!this.IsValid(model))
            {
                return 0;
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            #region Child Entities

            if (model.Schedule != null)
            {
                model.ScheduleId = Add<ScheduleModel>(model.Schedule).ToInt();
            }
            #endregion
            // The segment add is awaited, so its key is available before SaveChanges runs.
            object resId = await AddAsync<ScheduleSegmentModel>(model);
            uow.SaveChanges();

            if (this.Event_Created != null)
            {
                this.Event_Created(model, null);
            }

            return resId.ToInt();
        }

        /// <summary>
        /// The update.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int Update(ScheduleSegmentModel model)
        {
            // This applies the same cancel-then-validate gate as Create; a cancelled or invalid
            // update returns 0 without writing.
            if (this.Event_UpdateBefore != null)
            {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                this.Event_UpdateBefore(model, e);

                if (e.Cancel)
                {
                    return 0;
                }
            }

            if (!this.IsValid(model))
            {
                return 0;
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            #region Child Entities

            if (model.Schedule != null)
            {
                // An attached schedule is modified before the segment. ScheduleId is not
                // reassigned, so the segment keeps naming the schedule it already had.
                this.Modify<ScheduleModel>(model.Schedule);
            }
            #endregion
            // Only the int returned by Modify for the segment is returned, and the result of the
            // schedule modification is discarded.
            int result = this.Modify<ScheduleSegmentModel>(model);
            uow.SaveChanges();

            if (this.Event_Updated != null)
            {
                this.Event_Updated(model, null);
            }

            return result;
        }

        /// <summary>
        /// The update async.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public async Task<int> UpdateAsync(ScheduleSegmentModel model)
        {
            if (this.Event_UpdateBefore != null)
            {
                System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                this.Event_UpdateBefore(model, e);

                if (e.Cancel)
                {
                    return 0;
                }
            }

            if (!this.IsValid(model))
            {
                return 0;
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            #region Child Entities

            if (model.Schedule != null)
            {
                // This is awaited, so the schedule is modified before the segment, as in Update.
                await this.ModifyAsync<ScheduleModel>(model.Schedule);
            }
            #endregion
            int result = await this.ModifyAsync<ScheduleSegmentModel>(model);
            uow.SaveChanges();

            if (this.Event_Updated != null)
            {
                this.Event_Updated(model, null);
            }

            return result;
        }

        /// <summary>
        /// The delete.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int Delete(int id)
        {
            // The segment is loaded first so that the before- and after-events receive the full
            // model rather than only the id. An unknown id skips both events and returns 0.
            ScheduleSegmentModel model = GetById<ScheduleSegmentModel>(id);
            int res = 0;
            if (model != null)
            {
                if (this.Event_DeleteBefore != null)
                {
                    System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                    this.Event_DeleteBefore(model, e);

                    if (e.Cancel)
                    {
                        return 0;
                    }
                }

                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                // Only the segment is removed, and its schedule is left in place, unlike Create
                // and Update, which also write an attached schedule.
                res = this.Remove<ScheduleSegmentModel>(model);
                uow.SaveChanges();

                if (this.Event_Deleted != null)
                {
                    this.Event_Deleted(model, null);
                }
            }

            return res;
        }

        /// <summary>
        /// The delete async.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public async Task<int> DeleteAsync(int id)
        {
            ScheduleSegmentModel entity = await this.GetByIdAsync<ScheduleSegmentModel>(id);
            int res = 0;
            if (entity != null)
            {
                if (this.Event_DeleteBefore != null)
                {
                    System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
                    this.Event_DeleteBefore(entity, e);

                    if (e.Cancel)
                    {
                        return 0;
                    }
                }

                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                res = await this.RemoveAsync<ScheduleSegmentModel>(entity);
                uow.SaveChanges();

                if (this.Event_Deleted != null)
                {
                    this.Event_Deleted(entity, null);
                }
            }

            return res;
        }

        /// <summary>
        /// The checks run in order and stop at the first failure: an empty model, then the
        /// segment's own model state, then the model state of its Schedule. The Schedule check runs
        /// whether or not a schedule is attached.
        /// </summary>
        private bool IsValid(ScheduleSegmentModel model)
        {
            if (model.IsNullOrEmpty())
            {
                return false;
            }

            if (!this.ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!this.ModelState(model.Schedule).IsValidIfNoThrowException)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}

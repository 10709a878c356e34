using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Data access for ShippingModel. Each change raises a cancellable Before event, then an after
    /// event once SaveChanges has returned. A return of 0 covers cancelled, invalid and not-found
    /// cases alike, so callers cannot tell them apart by value.
    /// </summary>
    public class ShippingService : BaseService
    {
        #region Constructor

        /// <summary>
        ///     Instantiates <see cref="ShippingService" /> object.
        /// </summary>
        public ShippingService()
        {
        }

        /// <summary>
        ///     Instantiates <see cref="ShippingService" /> object with specified connection string.
        /// </summary>
        /// <param name="connectionString">
        ///     Db connection string key in /configuration/connectionStrings or can directly contains
        ///     full database connection.
        /// </param>
        public ShippingService(string connectionString) : base(connectionString)
        {
        }

        #endregion Constructor

        #region Get

        /// <summary>
        ///     Retrieves <see cref="ShippingModel" /> based on given <see cref="ShippingModel.Id" />.
        /// </summary>
        /// <param name="id"><see cref="ShippingModel.Id" /> to retrieve.</param>
        /// <returns>Matching entity or null if none is found.</returns>
        public ShippingModel Get(int id)
        {
            var ret = GetById<ShippingModel>(id);
            return ret;
        }

        /// <summary>
        ///     Asynchronously retrieves <see cref="ShippingModel" /> based on given <see cref="ShippingModel.Id" />.
        /// </summary>
        /// <param name="id"><see cref="ShippingModel.Id" /> to retrieve.</param>
        /// <returns>A task for the result.</returns>
        public async Task<ShippingModel> GetAsync(int id)
        {
            var ret = await GetByIdAsync<ShippingModel>(id);
            return ret;
        }

        /// <summary>
        ///     Retrieves the list of <see cref="ShippingModel" /> using a search criteria against fields:<br />
        ///     <i>
        ///         <br />
        ///         <term>TrackingNumber</term>
        ///     </i>
        /// </summary>
        /// <param name="criteriaSearch">Criteria search to filter <see cref="ShippingService" /> using the following fields.</param>
        /// <returns>List of matching objects <see cref="ShippingModel" /> or null if none is found.</returns>
        public IList<ShippingModel> GetMulti(string criteriaSearch)
        {
            // The search value is bound as a parameter and used in LIKE as given, so the caller
            // supplies any wildcards: "%AB%" finds AB anywhere, while "AB" matches only an equal
            // value.
            var ret =
                GetBy<ShippingModel>(SqlBuilder
                        .SelectCommand<ShippingModel>(
                            "TrackingNumber LIKE @TrackingNumber"),
                    new {TrackingNumber = criteriaSearch}, CommandType.Text);
            return ret;
        }

        /// <summary>
        ///     Asynchronously retrieves the list of <see cref="ShippingModel" /> using a search criteria against fields:<br />
        ///     <i>
        ///         <br />
        ///         <term>TrackingNumber</term>
        ///     </i>
        /// </summary>
        /// <param name="criteriaSearch">Criteria search to filter <see cref="ShippingService" /> using the following fields.</param>
        /// <returns>A task for the result.</returns>
        public async Task<IList<ShippingModel>> GetMultiAsync(string criteriaSearch)
        {
            var ret =
                await GetByAsync<ShippingModel>(SqlBuilder
                        .SelectCommand<ShippingModel>(
                            "TrackingNumber LIKE @TrackingNumber"),
                    new {TrackingNumber = criteriaSearch}, CommandType.Text);
            return ret;
        }

        #endregion Get

        #region Create

        /// <summary>
        ///     Inserts a <see cref="ShippingModel" /> into database.<br />
        /// </summary>
        /// <param name="model">New entity to insert.</param>
        /// <returns>Inserted <see cref="ShippingModel.Id" />.</returns>
        public int Create(ShippingModel model)
        {
            // The Before event runs ahead of validation, so handlers can see a model that is then
            // rejected; a cancel returns 0 just as an invalid model does.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel) return 0;
            }

            if (!IsValid(model))
            {
                return 0;
            }

            // Uniqueness is checked before the unit of work is opened; Create passes true here and
            // Update passes false. Its result is not read, so only an exception from it can stop
            // the insert.
            if (Check.NotNull(model)) CheckUniqueConstraint(model, true);

            var uow = _dataContext.CreateUnitOfWork();
            var retVal = Add(model);
            uow.SaveChanges();

            // Raised only after SaveChanges returns, so an exception while saving means no Created
            // event is raised.
            Event_Created?.Invoke(model, null);

            return retVal.ToInt();
        }

        /// <summary>
        ///     Asynchronously inserts a <see cref="ShippingModel" /> into database.<br />
        /// </summary>
        /// <param name="model">New entity to insert.</param>
        /// <returns>A task for result where an <see cref="int" /> value is the inserted <see cref="ShippingModel.Id" />.</returns>
        public async Task<int> CreateAsync(ShippingModel model)
        {
            // Handlers are invoked synchronously even in the async path, and Cancel is read as
            // soon as the call returns, so a handler cannot await work before deciding to cancel.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel) return 0;
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model)) await CheckUniqueConstraintAsync(model, true);

            var uow = _dataContext.CreateUnitOfWork();
            var retVal = await AddAsync(model);
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return retVal.ToInt();
        }

        #endregion Create

        #region Update

        /// <summary>
        ///     Updates a <see cref="ShippingModel" /> into database based on given <see cref="ShippingModel.Id" />.<br />
        /// </summary>
        /// <param name="model">New values to update.</param>
        /// <returns>Operation success (1) or failed (0)</returns>
        public int Update(ShippingModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel) return 0;
            }

            if (!IsValid(model))
            {
                return 0;
            }

            // Update checks uniqueness with false, unlike Create; its result is likewise ignored,
            // so only an exception stops the update.
            if (Check.NotNull(model)) CheckUniqueConstraint(model, false);

            var uow = _dataContext.CreateUnitOfWork();
            var retVal = Modify(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return retVal;
        }

        /// <summary>
        ///     Asynchronously updates a <see cref="ShippingModel" /> into database based on given
        ///     <see cref="ShippingModel.Id" />.<br />
        /// </summary>
        /// <param name="model">New values to update.</param>
        /// <returns>A task for the result.</returns>
        public async Task<int> UpdateAsync(ShippingModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel) return 0;
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model)) await CheckUniqueConstraintAsync(model, false);

            var uow = _dataContext.CreateUnitOfWork();
            var retVal = await ModifyAsync(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return retVal;
        }

        #endregion Update

        #region Delete

        /// <summary>
        ///     Deletes a <see cref="ShippingModel" /> from database based on given <see cref="ShippingModel.Id" />.<br />
        /// </summary>
        /// <param name="id"><see cref="ShippingModel.Id" /> to delete.</param>
        /// <returns>Operation success (1) or failed (0).</returns>
        public int Delete(int id)
        {
            // The record is loaded first so the delete events receive the full model; an unknown
            // id returns 0 and raises no events.
            var model = GetById<ShippingModel>(id);
            var retVal = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel) return 0;
                }

                var uow = _dataContext.CreateUnitOfWork();
                retVal = Remove(model);
                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return retVal;
        }

        /// <summary>
        ///     Asynchronously deletes a <see cref="ShippingModel" /> from database based on given <see cref="ShippingModel.Id" />.<br
        ///     />
        /// </summary>
        /// <param name="id"><see cref="ShippingModel.Id" /> to delete.</param>
        /// <returns>A task for the result.</returns>
        public async Task<int> DeleteAsync(int id)
        {
            var model = await GetByIdAsync<ShippingModel>(id);
            var retVal = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel) return 0;
                }

                var uow = _dataContext.CreateUnitOfWork();
                retVal = await RemoveAsync(model);
                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return retVal;
        }

        /// <summary>
        ///     Deletes range of <see cref="ShippingModel" /> from database based on given <see cref="ShippingModel.TrackingNumber" />.<br
        ///     />
        /// </summary>
        /// <param name="trackingNumber"><see cref="ShippingModel.TrackingNumber" /> to delete a range of <see cref="ShippingModel" />.</param>
        /// <returns>Operation success (1) or failed (0).</returns>
        public int Delete(string trackingNumber)
        {
            // Matches with =, not LIKE, so only records whose TrackingNumber equals the argument
            // are removed, and % or _ in it are taken literally.
            var models =
                GetBy<ShippingModel>(
                    SqlBuilder
                        .SelectCommand<ShippingModel>(
                            "TrackingNumber = @TrackingNumber"),
                    new
                    {
                        TrackingNumber = trackingNumber
                    },
                    CommandType.Text);
            // Only null stops here; a non-null empty list still raises both delete events and
            // still reaches RemoveRange.
            if (models == null) return 0;
            var retVal = 0;
            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                // The sender here is the whole list, whereas the single-id Delete passes one
                // ShippingModel, so DeleteBefore and Deleted handlers must accept both shapes.
                Event_DeleteBefore(models, e);
                if (e.Cancel) return 0;
            }

            var uow = _dataContext.CreateUnitOfWork();
            retVal = RemoveRange(models);
            uow.SaveChanges();

            Event_Deleted?.Invoke(models, null);

            return retVal;
        }

        /// <summary>
        ///     Asynchronously deletes range of <see cref="ShippingModel" /> from database based on given
        ///     <see cref="ShippingModel.TrackingNumber" />.<br />
        /// </summary>
        /// <param name="trackingNumber"><see cref="ShippingModel.TrackingNumber" /> to delete a range of <see cref="ShippingModel" />.</param>
        /// <returns>A task for the result.</returns>
        public async Task<int> DeleteAsync(string trackingNumber)
        {
            var models =
                await GetByAsync<ShippingModel>(
                    SqlBuilder
                        .SelectCommand<ShippingModel>(
                            "TrackingNumber = @TrackingNumber"),
                    new
                    {
                        TrackingNumber = trackingNumber
                    },
                    CommandType.Text);
            if (models == null) return 0;
            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(models, e);
                if (e.Cancel) return 0;
            }

            var uow = _dataContext.CreateUnitOfWork();
            var retVal = await RemoveRangeAsync(models);
            uow.SaveChanges();

            Event_Deleted?.Invoke(models, null);

            return retVal;
        }

        #endregion Delete

        #region Validations

        /// <summary>
        /// Shared by Create and Update. A null or empty model, or one that fails ModelState, yields
        /// false, and the caller returns 0 without raising any after-event.
        /// </summary>
        private bool IsValid(ShippingModel model)
        {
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

        #endregion Validations
    }
}

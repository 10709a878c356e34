using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Data access for QuantityDiscountModel and its linked ItemModel records. Changes raise
    /// cancellable Before events and after events as ShippingService does, but no uniqueness check
    /// runs; deletes instead check for linked items unless bForce is set.
    /// </summary>
    public class QuantityDiscountService : BaseService
    {
        #region Constructor

        /// <summary>
        ///     Instantiates <see cref="QuantityDiscountService" /> object.
        /// </summary>
        public QuantityDiscountService()
        {
        }

        /// <summary>
        ///     Instantiates <see cref="QuantityDiscountService" /> object with specified connection string.
        /// </summary>
        /// <param name="connectionString">
        ///     Db connection string key in /configuration/connectionStrings or can directly contains
        ///     full database connection.
        /// </param>
        public QuantityDiscountService(string connectionString) : base(connectionString)
        {
        }

        #endregion Constructor

        #region Get

        /// <summary>
        ///     Retrieves <see cref="QuantityDiscountModel" /> based on given <see cref="QuantityDiscountModel.Id" />.
        /// </summary>
        /// <param name="id"><see cref="QuantityDiscountModel.Id" /> to retrieve.</param>
        /// <param name="includedObjects">
        ///     object value of <see cref="RelatedQuantityDiscount" />
        /// </param>
        /// <returns>Matching entity or null if none is found.</returns>
        public QuantityDiscountModel Get(int id, params RelatedQuantityDiscount[] includedObjects)
        {
            var ret = GetById<QuantityDiscountModel>(id);
            // includedObjects is a params array, so a call that omits it passes an empty array;
            // Items is then left as loaded and no item query runs.
            if (ret != null && includedObjects.Contains(RelatedQuantityDiscount.Items))
            {
                // Items are fetched by matching the discount's Id against the QuantityDiscountID
                // column.
                ret.Items = this.GetBy<ItemModel, int>(new[] {ret.Id},"QuantityDiscountID");
            }
            return ret;
        }

        /// <summary>
        ///     Asynchronously retrieves <see cref="QuantityDiscountModel" /> based on given <see cref="QuantityDiscountModel.Id" />.
        /// </summary>
        /// <param name="id"><see cref="QuantityDiscountModel.Id" /> to retrieve.</param>
        /// <param name="includedObjects">
        ///     object value of <see cref="RelatedQuantityDiscount" />
        /// </param>
        /// <returns>A task for the result.</returns>
        public async Task<QuantityDiscountModel> GetAsync(int id, params RelatedQuantityDiscount[] includedObjects)
        {
            var ret = await GetByIdAsync<QuantityDiscountModel>(id);
            if (ret != null && includedObjects.Contains(RelatedQuantityDiscount.Items))
            {
                ret.Items = await this.GetByAsync<ItemModel, int>(new[] {ret.Id},"QuantityDiscountID");
            }
            return ret;
        }

        /// <summary>
        ///     Retrieves the list of <see cref="QuantityDiscountModel" /> using a search criteria against fields:<br />
        ///     <i>
        ///         <br />
        ///         <term>Description</term>
        ///     </i>
        /// </summary>
        /// <param name="criteriaSearch">Criteria search to filter <see cref="QuantityDiscountService" /> using the following fields.</param>
        /// <param name="includedObjects">
        ///     object value of <see cref="RelatedQuantityDiscount" />
        /// </param>
        /// <returns>List of matching objects <see cref="QuantityDiscountModel" /> or null if none is found.</returns>
        public IList<QuantityDiscountModel> GetMulti(string criteriaSearch, params RelatedQuantityDiscount[] includedObjects)
        {
            // Description is matched with LIKE as given, so the caller adds any wildcards.
            var ret =
                GetBy<QuantityDiscountModel>(
                    SqlBuilder
                        .SelectCommand<QuantityDiscountModel>(
                            "Description LIKE @Description"),
                    new {Description = criteriaSearch}, CommandType.Text);
            // The count guard skips the item query when no discount matched. Otherwise all items
            // come from one query and are split in memory: for discounts 3 and 7, one query loads
            // both sets, and discount 3 keeps only items whose QuantityDiscountId is 3.
            if (ret != null && ret.Count() > 0 && includedObjects.Contains(RelatedQuantityDiscount.Items))
            {
                IList<ItemModel> relatedItems = null;
                relatedItems = this.GetBy<ItemModel, int>(ret.Select(f=> f.Id),"QuantityDiscountID");

                foreach (var model in ret)
                {
                    // Each model gets a new list, empty when none of the loaded items points to
                    // it, replacing whatever Items held before.
                    model.Items = relatedItems.Where(f => f.QuantityDiscountId == model.Id).ToList();
                }
            }
            return ret;
        }

        /// <summary>
        ///     Asynchronously retrieves the list of <see cref="QuantityDiscountModel" /> using a search criteria against fields:<br />
        ///     <i>
        ///         <br />
        ///         <term>Description</term>
        ///     </i>
        /// </summary>
        /// <param name="criteriaSearch">Criteria search to filter <see cref="QuantityDiscountService" /> using the following fields.</param>
        /// <param name="includedObjects">
        ///     object value of <see cref="RelatedQuantityDiscount" />
        /// </param>
        /// <returns>A task for the result.</returns>
        public async Task<IList<QuantityDiscountModel>> GetMultiAsync(string criteriaSearch, params RelatedQuantityDiscount[] includedObjects)
        {
            var ret =
                await GetByAsync<QuantityDiscountModel>(
                    SqlBuilder
                        .SelectCommand<QuantityDiscountModel>(
                            "Description LIKE @Description"),
                    new {Description = criteriaSearch}, CommandType.Text);
            if (ret != null && ret.Count() > 0 && includedObjects.Contains(RelatedQuantityDiscount.Items))
            {
                var relatedItems = await this.GetByAsync<ItemModel, int>(ret.Select(f=> f.Id),"QuantityDiscountID");

                foreach (var model in ret)
                {
                    model.Items = relatedItems.Where(f => f.QuantityDiscountId == model.Id).ToList();
                }
            }

            return ret;
        }

        #endregion Get

        #region Create

        /// <summary>
        ///     Inserts a <see cref="QuantityDiscountModel" /> into database.<br />
        ///     <i>
        ///         Required field(s):
        ///         <br />
        ///         <term>Quantity</term>
        ///         <br />
        ///         <term>Percentage</term>
        ///         <br />
        ///     </i>
        /// </summary>
        /// <param name="model">New entity to insert.</param>
        /// <returns>Inserted <see cref="QuantityDiscountModel.Id" />.</returns>
        public int Create(QuantityDiscountModel model)
        {
            // Handlers run synchronously and before validation; a cancel returns 0, the same value
            // as an invalid model.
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

            // There is no uniqueness check for discounts, so IsValid is the only guard before the
            // insert.
            var uow = _dataContext.CreateUnitOfWork();
            var retVal = Add(model);
            uow.SaveChanges();

            // Raised only after SaveChanges returns, so an exception while saving means no Created
            // event is raised.
            Event_Created?.Invoke(model, null);

            return retVal.ToInt();
        }

        /// <summary>
        ///     Asynchronously inserts a <see cref="QuantityDiscountModel" /> into database.<br />
        ///     <i>
        ///         Required field(s):
        ///         <br />
        ///         <term>Quantity</term>
        ///         <br />
        ///         <term>Percentage</term>
        ///         <br />
        ///     </i>
        /// </summary>
        /// <param name="model">New entity to insert.</param>
        /// <returns>A task for result where an <see cref="int" /> value is the inserted <see cref="QuantityDiscountModel.Id" />.</returns>
        public async Task<int> CreateAsync(QuantityDiscountModel model)
        {
            // The handler is called synchronously here too, and Cancel is read as soon as it
            // returns, so a handler cannot await before deciding.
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

            var uow = _dataContext.CreateUnitOfWork();
            var retVal = await AddAsync(model);
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return retVal.ToInt();
        }

        #endregion Create

        #region Update

        /// <summary>
        ///     Updates a <see cref="QuantityDiscountModel" /> into database based on given <see cref="QuantityDiscountModel.Id" />.
        ///     <br />
        ///     <i>
        ///         Required field(s):
        ///         <br />
        ///         <term>Quantity</term>
        ///         <br />
        ///         <term>Percentage</term>
        ///         <br />
        ///     </i>
        /// </summary>
        /// <param name="model">New values to update.</param>
        /// <returns>Operation success (1) or failed (0)</returns>
        public int Update(QuantityDiscountModel model)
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

            var uow = _dataContext.CreateUnitOfWork();
            var retVal = Modify(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return retVal;
        }

        /// <summary>
        ///     Asynchronously updates a <see cref="QuantityDiscountModel" /> into database based on given
        ///     <see cref="QuantityDiscountModel.Id" />.<br />
        ///     <i>
        ///         Required field(s):
        ///         <br />
        ///         <term>Quantity</term>
        ///         <br />
        ///         <term>Percentage</term>
        ///         <br />
        ///     </i>
        /// </summary>
        /// <param name="model">New values to update.</param>
        /// <returns>A task for the result.</returns>
        public async Task<int> UpdateAsync(QuantityDiscountModel model)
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

            var uow = _dataContext.CreateUnitOfWork();
            var retVal = await ModifyAsync(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return retVal;
        }

        #endregion Update

        #region Delete

        /// <summary>
        ///     Deletes a <see cref="QuantityDiscountModel" /> from database based on given <see cref="QuantityDiscountModel.Id" />.
        ///     <br />
        /// </summary>
        /// <param name="id"><see cref="QuantityDiscountModel.Id" /> to delete.</param>
        /// <param name="bForce">To force deletion even primary key has foreign key associations</param>
        /// <returns>Operation success (1) or failed (0).</returns>
        public int Delete(int id, bool bForce = false)
        {
            // The discount is loaded first so the delete events receive the full model; an unknown
            // id returns 0 and raises no events.
            var model = GetById<QuantityDiscountModel>(id);
            var retVal = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel) return 0;
                }

                // This check runs after DeleteBefore, so handlers are told of a delete it may
                // still stop. Its result is not read, so only an exception from it can stop the
                // delete; with bForce true it is skipped entirely.
                if (!bForce)
                {
                    this.CheckForeignKeyConstraint<ItemModel>("QuantityDiscountId", model.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();
                retVal = Remove(model);
                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return retVal;
        }

        /// <summary>
        ///     Asynchronously deletes a <see cref="QuantityDiscountModel" /> from database based on given <see cref="QuantityDiscountModel.Id" />.<br
        ///     />
        /// </summary>
        /// <param name="id"><see cref="QuantityDiscountModel.Id" /> to delete.</param>
        /// <param name="bForce">To force deletion even primary key has foreign key associations</param>
        /// <returns>A task for the result.</returns>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var model = await GetByIdAsync<QuantityDiscountModel>(id);
            var retVal = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel) return 0;
                }

                if (!bForce)
                {
                    await this.CheckForeignKeyConstraintAsync<ItemModel>("QuantityDiscountId", model.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();
                retVal = await RemoveAsync(model);
                uow.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return retVal;
        }

        /// <summary>
        ///     Deletes range of <see cref="QuantityDiscountModel" /> from database based on given <see cref="QuantityDiscountModel.Description" />.<br
        ///     />
        /// </summary>
        /// <param name="description"><see cref="QuantityDiscountModel.Description" /> to delete a range of <see cref="QuantityDiscountModel" />.</param>
        /// <param name="bForce">To force deletion even primary key has foreign key associations</param>
        /// <returns>Operation success (1) or failed (0).</returns>
        public int Delete(string description, bool bForce = false)
        {
            // Matches Description with =, not LIKE, so only discounts with exactly that value are
            // removed.
            var models =
                GetBy<QuantityDiscountModel>(
                    SqlBuilder
                        .SelectCommand<QuantityDiscountModel>(
                            "Description = @Description"),
                    new
                    {
                        Description = description
                    },
                    CommandType.Text);
            // Only null stops here; a non-null empty list still raises both delete events and
            // reaches RemoveRange.
            if (models == null) return 0;
            var retVal = 0;
            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                // The sender is the list here but a single model in the id overload, so
                // DeleteBefore and Deleted handlers must accept both shapes.
                Event_DeleteBefore(models, e);
                if (e.Cancel) return 0;
            }

            if (!bForce)
            {
                // All matched ids are checked in one call: for discounts 4 and 9 the list {4, 9}
                // is passed. As in the id overload, only an exception from the check stops the
                // removal.
                this.CheckForeignKeyConstraint<ItemModel, int>("QuantityDiscountId", models.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();
            retVal = RemoveRange(models);
            uow.SaveChanges();

            Event_Deleted?.Invoke(models, null);

            return retVal;
        }

        /// <summary>
        ///     Asynchronously deletes range of <see cref="QuantityDiscountModel" /> from database based on given
        ///     <see cref="QuantityDiscountModel.Description" />.<br />
        /// </summary>
        /// <param name="description"><see cref="QuantityDiscountModel.Description" /> to delete a range of <see cref="QuantityDiscountModel" />.</param>
        /// <param name="bForce">To force deletion even primary key has foreign key associations</param>
        /// <returns>A task for the result.</returns>
        public async Task<int> DeleteAsync(string description, bool bForce = false)
        {
            var models =
                await GetByAsync<QuantityDiscountModel>(
                    SqlBuilder
                        .SelectCommand<QuantityDiscountModel>(
                            "Description = @Description"),
                    new
                    {
                        Description = description
                    },
                    CommandType.Text);
            if (models == null) return 0;
            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(models, e);
                if (e.Cancel) return 0;
            }

            if (!bForce)
            {
                await this.CheckForeignKeyConstraintAsync<ItemModel, int>("QuantityDiscountId", models.Select(f => f.Id).ToList());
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
        /// Items is validated as well, so one invalid linked item makes Create and Update return 0
        /// for the whole discount. Items is taken from the caller's model; Create and Update never
        /// load it.
        /// </summary>
        private bool IsValid(QuantityDiscountModel model)
        {
            if (model.IsNullOrEmpty())
            {
                return false;
            }
            if (!ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Items).IsValidIfNoThrowException)
            {
                return false;
            }
            return true;
        }

        #endregion Validations
    }
}

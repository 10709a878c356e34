/*
 * Reads and writes time card records through the base service's generic helpers, and can also load
 * or save the cashier, register and store attached to each card. The Get methods fetch one card or
 * all cards and then fill in each requested relation; GetAll gathers the distinct foreign keys so
 * that each relation needs one batched lookup. Create and Update run the same steps in order: an
 * optional cancellable before-event, IsValid, CheckUniqueConstraint on each attached related
 * object, a unit of work, writes of the related objects and then the card, one SaveChanges, and
 * finally the after-event. Delete loads the card first so that both delete events receive the
 * entity. Each async method mirrors its synchronous twin step for step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Relies on BaseService for GetById, GetAll, Add, Modify, Remove, CheckUniqueConstraint,
    /// ModelState, the _dataContext field and the before and after event delegates used below.
    /// </summary>
    public class TimeCardService : BaseService
    {
        #region Constructors

        /// <summary>
        /// Leaves all setup to the base class's parameterless constructor.
        /// </summary>
        public TimeCardService()
        {
        }


        /// <summary>
        /// Hands the connection string to the base class, which owns the data context built from
        /// it.
        /// </summary>
        public TimeCardService(string connectionString)
            : base(connectionString)
        {
        }

        #endregion

        #region Members

        #region Get

        /// <summary>
        /// Get by Identity
        /// </summary>
        /// <param name="id">Object identifier</param>
        /// <param name="includedObjects">List of childrens objects included from result</param>
        /// <returns>Object associated with the identifier or null</returns>
        public TimeCardModel Get(int id, params RelatedTimeCard[] includedObjects)
        {
            // If no card has this id, the method returns null and loads no relations.
            var model = GetById<TimeCardModel>(id);

            if (model != null)
            {
                // Each entry in includedObjects causes its own lookup, so a repeated entry fetches
                // the same entity again. A value that matches no case is skipped, and an empty
                // array returns the card without relations.
                foreach (var f in includedObjects)
                    switch (f)
                    {
                        case RelatedTimeCard.Cashier:
                            // Uses the foreign key already stored on the card, so the related
                            // entity is read without a join.
                            model.Cashier = GetById<CashierModel>(model.CashierId);
                            break;
                        case RelatedTimeCard.Register:
                            model.Register = GetById<RegisterModel>(model.RegisterId);
                            break;
                        case RelatedTimeCard.Store:
                            model.Store = GetById<StoreModel>(model.StoreId);
                            break;
                    }
            }

            return model;
        }

        /// <summary>
        /// Get by Identity
        /// </summary>
        /// <param name="id">Object identifier</param>
        /// <param name="includedObjects">List of childrens objects included from result</param>
        /// <returns>Object associated with the identifier or null</returns>
        public async Task<TimeCardModel> GetAsync(int id, params RelatedTimeCard[] includedObjects)
        {
            // Awaits each relation lookup in turn, so the lookups run one after another and never
            // in parallel.
            TimeCardModel model = await GetByIdAsync<TimeCardModel>(id);

            if (model != null)
            {
                foreach (var f in includedObjects)
                    switch (f)
                    {
                        case RelatedTimeCard.Cashier:
                            model.Cashier = await GetByIdAsync<CashierModel>(model.CashierId);
                            break;
                        case RelatedTimeCard.Register:
                            model.Register = await GetByIdAsync<RegisterModel>(model.RegisterId);
                            break;
                        case RelatedTimeCard.Store:
                            model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
                            break;
                    }
            }

            return model;
        }


        /// <summary>
        /// Get all
        /// </summary>
        /// <param name="includedObjects">List of childrens objects included from result</param>
        /// <returns>All data</returns>
        public IList<TimeCardModel> GetAll(params RelatedTimeCard[] includedObjects)
        {
            // Loads every time card before any relation is attached.
            IList<TimeCardModel> models = GetAll<TimeCardModel>();

            // A null or empty result skips relation loading and is returned unchanged.
            if (models != null && models.Count > 0)
            {
                foreach (var related in includedObjects)
                    switch (related)
                    {
                        case RelatedTimeCard.Cashier:
                            // GroupBy on the key removes duplicate ids, so cards with cashier ids
                            // 3, 3 and 5 give [3, 5] and one batched GetById call. Each card is
                            // then matched to its cashier by Id.
                            var cashiers = GetById<CashierModel>(models.Select(f => f.CashierId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            // Scans the fetched cashiers once per card, so the cost grows with
                            // cards times cashiers. FirstOrDefault leaves Cashier null when no
                            // entity with that id came back.
                            foreach (var model in models)
                                model.Cashier = cashiers.FirstOrDefault(f => f.Id == model.CashierId);

                            break;
                        case RelatedTimeCard.Register:
                            // Uses the same distinct-id batch and match as the cashier case, keyed
                            // on RegisterId.
                            var registers = GetById<RegisterModel>(models.Select(f => f.RegisterId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                                model.Register = registers.FirstOrDefault(f => f.Id == model.RegisterId);

                            break;
                        case RelatedTimeCard.Store:
                            // Uses the same distinct-id batch and match, keyed on StoreId.
                            var stores = GetById<StoreModel>(models.Select(f => f.StoreId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                                model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);

                            break;
                    }
            }

            return models;
        }

        /// <summary>
        /// Get all
        /// </summary>
        /// <param name="includedObjects">List of childrens objects included from result</param>
        /// <returns>All data</returns>
        public async Task<IList<TimeCardModel>> GetAllAsync(params RelatedTimeCard[] includedObjects)
        {
            // Only this initial load is awaited. The relation batches below call the synchronous
            // GetById.
            IList<TimeCardModel> models = await GetAllAsync<TimeCardModel>();

            if (models != null && models.Count > 0)
            {
                foreach (var related in includedObjects)
                    switch (related)
                    {
                        case RelatedTimeCard.Cashier:
                            var cashiers = GetById<CashierModel>(models.Select(f => f.CashierId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                                model.Cashier = cashiers.FirstOrDefault(f => f.Id == model.CashierId);

                            break;
                        case RelatedTimeCard.Register:
                            var registers = GetById<RegisterModel>(models.Select(f => f.RegisterId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                                model.Register = registers.FirstOrDefault(f => f.Id == model.RegisterId);

                            break;
                        case RelatedTimeCard.Store:
                            var stores = GetById<StoreModel>(models.Select(f => f.StoreId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                                model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);

                            break;
                    }
            }

            return models;
        }

        #endregion

        #region Create

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="model">Object</param>
        /// <returns>Returns the new model ID information</returns>
        public int Create(TimeCardModel model)
        {
            // The before-event runs ahead of validation. A handler can set Cancel to stop the
            // create, and the method then returns 0 with nothing written.
            if (Event_CreateBefore != null)
            {
                var cancel = new CancelEventArgs();
                Event_CreateBefore(model, cancel);
                if (cancel.Cancel)
                    return 0;
            }

            // An invalid model also returns 0, so callers cannot tell a cancelled create from a
            // rejected one by the return value.
            if (!IsValid(model))
                return 0;

            // Only attached related objects are checked. Create passes true here, while Update
            // passes false for the same checks.
            if (model.Cashier.NotNull())
                CheckUniqueConstraint(model.Cashier, true);

            if (model.Register.NotNull())
                CheckUniqueConstraint(model.Register, true);

            if (model.Store.NotNull())
                CheckUniqueConstraint(model.Store, true);

            // The unit of work is opened before any Add, so the related records and the card are
            // committed together by the single SaveChanges below.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            // Related objects are added before the card so that their new ids can be written into
            // its foreign keys first. An attached cashier is always added as a new record, and the
            // cashier id the card held is replaced.
            if (model.Cashier != null)
                model.CashierId = Add(model.Cashier).ToInt();

            if (model.Register != null)
                model.RegisterId = Add(model.Register).ToInt();

            if (model.Store != null)
                model.StoreId = Add(model.Store).ToInt();

            // Add returns the new id as an object, and ToInt converts it when the method returns.
            object oId = Add(model);
            uow.SaveChanges();

            // The created event fires only after SaveChanges succeeds, and it passes null as its
            // event arguments.
            Event_Created?.Invoke(model, null);

            return oId.ToInt();
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="model">Object</param>
        /// <returns>Returns the new model ID information</returns>
        public async Task<int> CreateAsync(TimeCardModel model)
        {
            // The same cancel-or-proceed gate as in Create, raised synchronously before any
            // awaited work begins.
            if (Event_CreateBefore != null)
            {
                var cancel = new CancelEventArgs();
                Event_CreateBefore(model, cancel);
                if (cancel.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            if (model.Cashier.NotNull())
                await CheckUniqueConstraintAsync(model.Cashier, true);

            if (model.Register.NotNull())
                await CheckUniqueConstraintAsync(model.Register, true);

            if (model.Store.NotNull())
                await CheckUniqueConstraintAsync(model.Store, true);

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            // A single oId variable holds each related id in turn and, in the end, the card's own
            // id, which is the value returned.
            object oId;

            if (model.Cashier != null)
            { 
                oId = await AddAsync(model.Cashier);
                model.CashierId = oId.ToInt();
            }

            if (model.Register != null)
            {
                oId = await AddAsync(model.Register);
                model.RegisterId = oId.ToInt();
            }

            if (model.Store != null)
            {
                oId = await AddAsync(model.Store);
                model.StoreId = oId.ToInt();
            }

            // The card is added last so that the foreign keys set above go into its insert.
            oId = await AddAsync(model);
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return oId.ToInt();
        }

        #endregion

        #region Update

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="model">Object</param>
        /// <returns>Returns the total of records updated</returns>
        public int Update(TimeCardModel model)
        {
            // A handler can veto the update by setting Cancel, and the method then returns 0 with
            // nothing modified.
            if (Event_UpdateBefore != null)
            {
                var cancel = new CancelEventArgs();
                Event_UpdateBefore(model, cancel);
                if (cancel.Cancel)
                    return 0;
            }

            // Validation comes after the before-event, so handlers see and can change the model
            // before it is checked.
            if (!IsValid(model))
                return 0;

            // Passes false where Create passes true, keeping the same checks on each attached
            // related object.
            if (model.Cashier.NotNull())
                CheckUniqueConstraint(model.Cashier, false);

            if (model.Register.NotNull())
                CheckUniqueConstraint(model.Register, false);

            if (model.Store.NotNull())
                CheckUniqueConstraint(model.Store, false);

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            // Attached related objects are modified in place and are not re-added, so their ids on
            // the card stay as they were.
            if (model.Cashier != null)
                Modify(model.Cashier);

            if (model.Register != null)
                Modify(model.Register);

            if (model.Store != null)
                Modify(model.Store);

            // The returned count comes from modifying the card alone, so rows changed in related
            // objects are not counted.
            int rows = Modify(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return rows;
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="model">Object</param>
        /// <returns>Returns the total of records updated</returns>
        public async Task<int> UpdateAsync(TimeCardModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var cancel = new CancelEventArgs();
                Event_UpdateBefore(model, cancel);
                if (cancel.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            if (model.Cashier.NotNull())
                await CheckUniqueConstraintAsync(model.Cashier, false);

            if (model.Register.NotNull())
                await CheckUniqueConstraintAsync(model.Register, false);

            if (model.Store.NotNull())
                await CheckUniqueConstraintAsync(model.Store, false);

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();

            if (model.Cashier != null)
                await ModifyAsync(model.Cashier);

            if (model.Register != null)
                await ModifyAsync(model.Register);

            if (model.Store != null)
                await ModifyAsync(model.Store);


            // Awaited after the related modifications so that all of them share the one
            // SaveChanges that follows.
            var rows = await ModifyAsync(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return rows;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="id">Object identifier</param>
        /// <returns>Returns the total of records deleted</returns>
        public int Delete(int id)
        {
            // The card is loaded first so that the delete events can receive the full entity
            // rather than just its id.
            var entity = GetById<TimeCardModel>(id);
            var rows = 0;

            // An unknown id returns 0 and raises no events.
            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var cancel = new CancelEventArgs();
                    Event_DeleteBefore(entity, cancel);
                    if (cancel.Cancel)
                        return 0;
                }

                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                // Only the card is removed; its cashier, register and store records are left
                // untouched.
                rows = Remove(entity);
                uow.SaveChanges();

                // The deleted event receives the entity loaded before removal, with null event
                // arguments.
                Event_Deleted?.Invoke(entity, null);
            }

            return rows;
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="id">Object identifier</param>
        /// <returns>Returns the total of records deleted</returns>
        public async Task<int> DeleteAsync(int id)
        {
            // Mirrors Delete: it awaits the lookup, and an unknown id returns 0 without raising
            // events.
            var entity = await GetByIdAsync<TimeCardModel>(id);
            var rows = 0;

            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var cancel = new CancelEventArgs();
                    Event_DeleteBefore(entity, cancel);
                    if (cancel.Cancel)
                        return 0;
                }

                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                // Removal and SaveChanges happen inside the same unit of work, as in the
                // synchronous version.
                rows = await RemoveAsync(entity);
                uow.SaveChanges();

                Event_Deleted?.Invoke(entity, null);
            }

            return rows;
        }

        #endregion

        #region Tools

        /// <summary>
        /// Validate
        /// </summary>
        /// <param name="model">Object</param>
        /// <returns>Returns true if model is valid</returns>
        private bool IsValid(TimeCardModel model)
        {
            //Validate structure
            if (model.IsNullOrEmpty())
                return false;

            // Checks the card's own model state first; any failure here stops validation before
            // the related objects are examined.
            if (!ModelState<TimeCardModel>(model).IsValidIfNoThrowException)
                return false;

            //Validate slave
            if (!ModelState<StoreModel>(model.Store).IsValidIfNoThrowException)
                return false;

            // Related objects are checked in the order store, cashier, register, and the first
            // failure returns false.
            if (!ModelState<CashierModel>(model.Cashier).IsValidIfNoThrowException)
                return false;

            if (!ModelState<RegisterModel>(model.Register).IsValidIfNoThrowException)
                return false;

            // Reached only when the card and all three related model states pass.
            return true;
        }

        #endregion

        #endregion
    }
}

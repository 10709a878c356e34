/*
 * Reads and writes coupon records through the inherited BaseService helpers, and can attach the
 * customer whose AccountNumber matches each coupon. The read methods load coupons first, then run
 * one customer lookup for each RelatedCoupon.Customer entry in includedObjects. Create and Update
 * raise a before-event whose CancelEventArgs can abort them with 0, validate the coupon and its
 * customer, check the customer for uniqueness, open a unit of work, stage the customer and then
 * the coupon, save once and raise the after-event. Delete follows the same path without
 * validation, and every async method mirrors its sync counterpart step for step.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class CouponService: BaseService
    {
        public CouponService(): base()
        {
        }
		
        public CouponService(string connectionString): base(connectionString)
        {
        }

        #region Custom
        
        /// <summary>
        /// Returns null when no coupon has this id, and the related lookups are skipped in that
        /// case. The customer is matched on AccountNumber and takes the first match, so Customer
        /// stays null when none exists; listing Customer twice in includedObjects runs the lookup
        /// twice.
        /// </summary>
        public CouponModel Get(int id, params RelatedCoupon[] includedObjects)
        {
            var model = GetById<CouponModel>(id);

            if (model != null)
            {
                foreach(var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCoupon.Customer)
                    {
                        model.Customer = GetBy<CustomerModel, string>(new string[] { model.AccountNumber }, "AccountNumber").FirstOrDefault();
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Awaits the same steps as Get, including one customer query per Customer entry in
        /// includedObjects.
        /// </summary>
        public async Task<CouponModel> GetAsync(int id, params RelatedCoupon[] includedObjects)
        {
            var model = await GetByIdAsync<CouponModel>(id);

            if (model != null)
            {
                foreach(var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCoupon.Customer)
                    {
                        model.Customer = (await GetByAsync<CustomerModel, string>(new string[] { model.AccountNumber }, "AccountNumber")).FirstOrDefault();
                    }
                }
            }

            return model;
        }

        public IList<CouponModel> GetMulti(string criteriaSearch, params RelatedCoupon[] includedObjects)
        {
            // The search text is bound as the LIKE parameter unchanged, so the caller supplies any
            // wildcards: "AB%" matches every coupon number starting with AB, while "AB" alone
            // matches only the exact number.
            var selectCommand = SqlBuilder.SelectCommand<CouponModel>($"CouponNumber LIKE @CouponNumber");
            var models = GetBy<CouponModel>(selectCommand, new
            {
                CouponNumber = criteriaSearch
            }, CommandType.Text);

            if (models != null)
            {
                foreach(var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCoupon.Customer)
                    {
                        // Loads customers in a single query over the distinct account numbers,
                        // then pairs them with coupons in memory. For coupons on accounts A, A and
                        // B, the query asks for [A, B], both A coupons receive the same customer,
                        // and a coupon whose account has no customer gets null.
                        var dependencyObjects = GetBy<CustomerModel, string>(models.GroupBy(f => f.AccountNumber).Select(f => f.Key).ToArray(), "AccountNumber");
                        foreach(var model in models)
                        {
                            model.Customer = dependencyObjects.FirstOrDefault(f => f.AccountNumber == model.AccountNumber);
                        }
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Awaits the same steps as GetMulti, with one batched customer query per Customer entry in
        /// includedObjects.
        /// </summary>
        public async Task<IList<CouponModel>> GetMultiAsync(string criteriaSearch, params RelatedCoupon[] includedObjects)
        {
            var selectCommand = SqlBuilder.SelectCommand<CouponModel>($"CouponNumber LIKE @CouponNumber");
            var models = await GetByAsync<CouponModel>(selectCommand, new
            {
                CouponNumber = criteriaSearch
            }, CommandType.Text);

            if (models != null)
            {
                foreach(var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCoupon.Customer)
                    {
                        var dependencyObjects = await GetByAsync<CustomerModel, string>(models.GroupBy(f => f.AccountNumber).Select(f => f.Key).ToArray(), "AccountNumber");
                        foreach(var model in models)
                        {
                            model.Customer = dependencyObjects.FirstOrDefault(f => f.AccountNumber == model.AccountNumber);
                        }
                    }
                }
            }

            return models;
        }
		
		#region Create

        /// <summary>
        /// Returns 0 when a before-handler cancels or validation fails; otherwise it returns the id
        /// from Add converted by ToInt.
        /// </summary>
        public int Create(CouponModel model)
        {
            if (Event_CreateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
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

            #region Validate Unqine

            // The uniqueness check for the customer runs with true here and with false in Update,
            // and it happens before the unit of work exists or anything is staged.
            if(Check.NotNull(model.Customer))
            {
                CheckUniqueConstraint(model.Customer, true);
            }

            #endregion
            // The unit of work is opened before either Add, so the customer and the coupon are
            // both written by the single SaveChanges below.
            var uow = _dataContext.CreateUnitOfWork();

            #region Add Customer

            if(Check.NotNull(model.Customer))
            {
                // The customer is staged ahead of the coupon that refers to it by AccountNumber.
                Add(model.Customer);
            }

            #endregion

            var modelId = Add(model);

            uow.SaveChanges();

            // Handlers are called only after the save succeeds, and they receive null event args.
            Event_Created?.Invoke(model, null);
            return modelId.ToInt();
        }

        /// <summary>
        /// Before-handlers are invoked synchronously even here; only the uniqueness check, the adds
        /// and the id retrieval are awaited.
        /// </summary>
        public async Task<int> CreateAsync(CouponModel model)
        {
            if (Event_CreateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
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

            #region Validate Unqine

            if(Check.NotNull(model.Customer))
            {
                await CheckUniqueConstraintAsync(model.Customer, true);
            }

            #endregion
            var uow = _dataContext.CreateUnitOfWork();

            #region Add Customer

            if(Check.NotNull(model.Customer))
            {
                await AddAsync(model.Customer);
            }

            #endregion

            var modelId = await AddAsync(model);

            uow.SaveChanges();

            Event_Created?.Invoke(model, null);
            return modelId.ToInt();
        }

        #endregion
		
		#region Update
		
        /// <summary>
        /// Returns the value from Modify(model), or 0 when cancelled or invalid, so callers cannot
        /// tell a cancellation from a Modify result of 0. The customer's changes are staged in the
        /// same unit of work as the coupon's.
        /// </summary>
        public int Update(CouponModel model)
        {
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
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

            #region Validate Unqine

            if(Check.NotNull(model.Customer))
            {
                CheckUniqueConstraint(model.Customer, false);
            }

            #endregion
            var uow = _dataContext.CreateUnitOfWork();

            #region Update Customer

            if(Check.NotNull(model.Customer))
            {
                Modify(model.Customer);
            }

            #endregion

            var result = Modify(model);           

            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }
		
		/// <summary>
		/// Awaits the same steps as Update, with before-handlers still called synchronously.
		/// </summary>
		public async Task<int> UpdateAsync(CouponModel model)
        {
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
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
            #region Validate Unqine

            if(Check.NotNull(model.Customer))
            {
                await CheckUniqueConstraintAsync(model.Customer, false);
            }

            #endregion
            var uow = _dataContext.CreateUnitOfWork();

            #region Update Customer

            if(Check.NotNull(model.Customer))
            {
                await ModifyAsync(model.Customer);
            }

            #endregion

            var result = await ModifyAsync(model);           

            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }
		
		#endregion

		#region Delete
		
        /// <summary>
        /// Loads the coupon first, so an unknown id returns 0 without raising any event, and
        /// before-handlers receive the loaded entity rather than the id. No validation runs before
        /// removal.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var entity = GetById<CouponModel>(id);
            var result = 0;
            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    Event_DeleteBefore(entity, e);
                    if (e.Cancel)
                    {
                        return 0;
                    }
                }
                // The removal is staged inside a unit of work and written by SaveChanges before
                // Event_Deleted fires.
                var uow = _dataContext.CreateUnitOfWork();
                result = Remove(entity);       
                uow.SaveChanges();
                Event_Deleted?.Invoke(entity, null);
            }
            return result;
        }
		
        /// <summary>
        /// Awaits the same steps as Delete: a missing id returns 0, and the deleted event fires
        /// only after the save.
        /// </summary>
        public async Task<int> DeleteAsync(int id)
        {
            var entity = await GetByIdAsync<CouponModel>(id);
            var result = 0;
            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs e = new CancelEventArgs();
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
		
		#endregion 

        /// <summary>
        /// Both the coupon and its Customer must pass ModelState; either failure makes Create or
        /// Update return 0 before any unit of work is opened.
        /// </summary>
        private bool IsValid(CouponModel model)
        {
            var modelState = ModelState(model);

            if (!modelState.IsValidIfNoThrowException)
                return false;

            if (!ModelState(model.Customer).IsValidIfNoThrowException)
                return false;

            return true;
        }
        #endregion
    }
}

/*
 * Provides create, read, update and delete operations for CashierExt records, each of which can
 * carry a related Cashier record, with sync and async versions that follow the same steps. Reads
 * load CashierExt rows by id or all at once, then fill the Cashier property with a second lookup
 * when the caller passes RelatedCashierExt.Cashier. Create and Update run in this order: the
 * optional "before" event, which can cancel; validation; the unique-constraint check on an
 * attached Cashier; writing the Cashier before the CashierExt; one SaveChanges; and the "after"
 * event. Deletes load the record first and only remove it and raise events when it exists.
 */
namespace MELDADEX.Store.Core.EntityFramework.Services
{   
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;   
    using Models;
    using Models.ExtModels;
    using DataContext;
    using Extensions;
    using Enums;
    /// <summary>
    /// CashierExt service
    /// </summary>
    public class CashierExtService : BaseService
    {  
        /// <summary>
        /// Leaves all connection setup to the base class's parameterless constructor.
        /// </summary>
        public CashierExtService()
        {
        }

        /// <summary>
        /// Hands the connection string to the base class; this class never reads it directly.
        /// </summary>
        public CashierExtService(string connectionString) : base(connectionString)
        {
        }

       /// <summary>
       /// Get CashierExt by id.
       /// <param name="id">CashierExt Id.</param>
       /// <returns>CashierExt.</returns>
       /// </summary>
        public CashierExtModel Get(int id, params RelatedCashierExt[] includedObjects)
        {
            // A missing id yields null, and the include loop below is then skipped, so callers
            // must null-check the result.
            var model = GetById<CashierExtModel>(id);
            if (model!= null)
            {
                // Only RelatedCashierExt.Cashier is acted on and other values are ignored; passing
                // Cashier twice repeats the same lookup.
                foreach (var included in includedObjects)
                {
                   if (included == RelatedCashierExt.Cashier)
                    {
                      // The related record is found through the foreign key CashierId stored on
                      // the CashierExt.
                      model.Cashier = GetById<CashierModel>(model.CashierId);
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Get CashierExt by id by Async.
        /// <param name="id">CashierExt Id.</param>
        /// <returns>CashierExt.</returns>
        /// </summary>
        public async Task<CashierExtModel> GetAsync(int id, params RelatedCashierExt[] includedObjects)
        {
            // Same flow as Get, but each lookup is awaited in turn.
            var model = await GetByIdAsync<CashierExtModel>(id);
            if (model != null)
            {
                foreach (var included in includedObjects)
                {
                   if (included == RelatedCashierExt.Cashier)
                    {
                      model.Cashier = await GetByIdAsync<CashierModel>(model.CashierId);
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Get All CashierExts.
        /// <returns>IList CashierExt</returns>
        /// </summary>
        public IList<CashierExtModel> GetAll(params RelatedCashierExt[] includedObjects)
        {
            // All CashierExt rows are loaded first; cashiers are attached afterwards in one batch
            // rather than one lookup per row.
            var models = GetAll<CashierExtModel>();
            if (models != null)
            {
             foreach (var included in includedObjects)
                {
                   if (included == RelatedCashierExt.Cashier)
                    {
                    
                    // GroupBy on CashierId yields each id once, so every cashier is requested once
                    // in a single call; rows with CashierIds 3, 3, 7 request ids {3, 7}.
                    var extendedCashiers = GetById<CashierModel>(models.GroupBy(f => f.CashierId).Select(f => f.Key).ToArray());
                    foreach (var model in models)
                    {
                      // Each row is matched to its cashier by id in memory, and FirstOrDefault
                      // leaves Cashier null when no fetched cashier has that id; the scan runs
                      // once per row, so cost grows with rows times cashiers.
                      model.Cashier = extendedCashiers.FirstOrDefault(f => f.Id == model.CashierId);
                    }
                    
                  }
               }
           }
            return models;
        }

        /// <summary>
        /// Get All CashierExts by Async.
        /// <returns>IList CashierExt</returns>
        /// </summary>
        public async Task<IList<CashierExtModel>> GetAllAsync(params RelatedCashierExt[] includedObjects)
        {
            // Async twin of GetAll, with the same distinct-id batch and in-memory matching.
            var models = await GetAllAsync<CashierExtModel>();
            if (models != null)
            {
                foreach (var included in includedObjects)
                {
                   if (included == RelatedCashierExt.Cashier)
                    {
                    
                    // Distinct CashierIds are fetched in one awaited call, so duplicate ids cost
                    // nothing extra.
                    var extendedCashiers = await GetByIdAsync<CashierModel>(models.GroupBy(f => f.CashierId).Select(f => f.Key).ToArray());
                    foreach (var model in models)
                    {
                      model.Cashier = extendedCashiers.FirstOrDefault(f => f.Id == model.CashierId);
                    }
                    
                  }
               }
           }
            return models;
        }

        /// <summary>
        /// create CashierExt.
        /// </summary>
        /// <param name="model">CashierExt Model</param>
        /// <returns>Primary key value</returns>
        public int Create(CashierExtModel model)
        {

            // The before-create handler runs only when one is subscribed, and it receives the
            // model itself as sender.
            if (Event_CreateBefore != null)
            {
             CancelEventArgs cancelInfo = new CancelEventArgs();
             // A handler that sets Cancel stops the create; returning 0 then tells the caller that
             // nothing was inserted.
             Event_CreateBefore(model, cancelInfo);

             //如果设置了取消，则返回0，不做新增操作.
             if (cancelInfo.Cancel)
             {
                  return 0;
             }
            }

            // Validation runs after the handler, so any changes the handler made to the model are
            // what gets checked.
            if (!IsValid(model))
            {
                return 0;
            }

            // Passes true here and false in Update, and runs before the unit of work is opened, so
            // nothing has been added to it yet.
            if (Check.NotNull(model.Cashier))
            {
                CheckUniqueConstraint(model.Cashier, true);
            }

            // Both adds below come before the single SaveChanges on this unit of work.
            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            
            if (model.Cashier != null)
            {
                 // The cashier is added first, and its returned key is written into CashierId,
                 // which links the CashierExt added next to the new cashier.
                 model.CashierId  = Add(model.Cashier).ToInt();
            }

            // Add returns the key as an object; it is converted with ToInt only at the return.
            object newItemId = Add(model);
            uow.SaveChanges();

            if (Event_Created != null)
            {
                  // The after-create event fires only after SaveChanges has run, with null event
                  // args.
                  Event_Created(model, null);
            }
            
            return newItemId.ToInt();
        }

        /// <summary>
        ///  create CashierExt by Async.
        /// </summary>
        /// <param name="model">CashierExt Model</param>
        /// <returns>Primary key value</returns>
        public async Task<int> CreateAsync(CashierExtModel model)
        {

            // Async twin of Create: same cancel, validation, ordering and return values.
            if (Event_CreateBefore != null)
            {
             CancelEventArgs cancelInfo = new CancelEventArgs();
             Event_CreateBefore(model, cancelInfo);

             //如果设置了取消，则返回0，不做新增操作.
             if (cancelInfo.Cancel)
             {
                  return 0;
             }
            }

            if (!IsValid(model))
            {
                return 0;
            }

             if (Check.NotNull(model.Cashier))
            {
              // Awaited before the unit of work is created, like the sync path.
              await CheckUniqueConstraintAsync(model.Cashier, true);
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            
            if (model.Cashier != null)
            {
                 // The awaited cashier key must be stored in CashierId before the CashierExt is
                 // added.
                 model.CashierId  = (await AddAsync(model.Cashier)).ToInt();
            }
            
            object newItemId = await AddAsync(model);
            // SaveChanges is called synchronously even on this async path.
            uow.SaveChanges();

            if (Event_Created != null)
            {
                   Event_Created(model, null);
            }
            
            return newItemId.ToInt();
        }

        /// <summary>
        /// modify CashierExt.
        /// </summary>
        /// <param name="model">CashierExt Model</param>
        /// <returns>影响条数</returns>
        public int Update(CashierExtModel model)
        {
            // Update returns 0 when it is cancelled or invalid, the same signal Create uses.
            if (Event_UpdateBefore != null)
            {
             CancelEventArgs cancelInfo = new CancelEventArgs();
             //用于在后续事件中获取当前操作的实体对象
             Event_UpdateBefore(model, cancelInfo);


             //如果设置了取消，则返回0，不做更新操作.
             if (cancelInfo.Cancel)
             {
                  return 0;
             }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model.Cashier))
            {
            // The false flag distinguishes this check from the one in Create.
            CheckUniqueConstraint(model.Cashier,false);
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
           
            if (model.Cashier != null)
            {
                 // The attached cashier is modified before the CashierExt; unlike Create,
                 // CashierId is not reassigned, so the link keeps its current value.
                 Modify(model.Cashier);
            }
            
            // The returned count comes from modifying the CashierExt only; changes to the cashier
            // are not counted.
            int result = Modify(model);
            uow.SaveChanges();

            if (Event_Updated != null)
            {
                  Event_Updated(model, null);
            }

            return result;
        }

        /// <summary>
        /// modify CashierExt by Async.
        /// </summary>
        /// <param name="model">CashierExt Model</param>
        /// <returns>影响条数</returns>
        public async Task<int> UpdateAsync(CashierExtModel model)
        {
            // Async twin of Update with identical ordering and return values.
            if (Event_UpdateBefore != null)
            {
             CancelEventArgs cancelInfo = new CancelEventArgs();
             //用于在后续事件中获取当前操作的实体对象
             Event_UpdateBefore(model, cancelInfo);


             //如果设置了取消，则返回0，不做更新操作.
             if (cancelInfo.Cancel)
             {
                  return 0;
             }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model.Cashier))
            {
            // Uses false, as Update does.
            await CheckUniqueConstraintAsync(model.Cashier,false);
            }

            IUnitOfWork uow = _dataContext.CreateUnitOfWork();
            
            if (model.Cashier != null)
            {
                 await ModifyAsync(model.Cashier);
            }
            
            // Only this result is returned; the awaited cashier modify result is discarded.
            int result = await ModifyAsync(model);
            uow.SaveChanges();

            if (Event_Updated != null)
            {
                  Event_Updated(model, null);
            }

            return result;
        }

      /// <summary>
      /// delete CashierExt.
      /// </summary>
      /// <param name="id">CashierExt ID</param>
      /// <returns>影响条数</returns>
        public int Delete(int id)
        {
            // The record is loaded before anything else, so an unknown id returns 0 without
            // raising any event.
            var model = GetById<CashierExtModel>(id);
            int deletNumber = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                 CancelEventArgs cancelInfo = new CancelEventArgs();
                 //用于在后续事件中获取当前操作的实体对象
                 Event_DeleteBefore(model, cancelInfo);


                 //如果设置了取消，则返回0，不做删除操作.
                 if (cancelInfo.Cancel)
                 {
                    // A cancelled delete returns 0, the same value as a missing id, so callers
                    // cannot tell the two apart.
                    return 0;
                 }
                }

                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                // Only the CashierExt is removed; a related cashier is left in place.
                deletNumber = Remove(model);
                uow.SaveChanges();

                if (Event_Deleted != null)
                {
                     // The after-delete handler receives the removed model, which is still in
                     // memory after the save.
                     Event_Deleted(model,null); //用于引发与此事件关联的回调方法
                }
            }
            return deletNumber;
        }

       /// <summary>
       /// delete CashierExt by Async.
       /// </summary>
       /// <param name="id">CashierExt ID</param>
       /// <returns>影响条数</returns>
        public async Task<int> DeleteAsync(int id)
        {
            // Async twin of Delete: a missing id or a cancel both return 0.
            var entity = await GetByIdAsync<CashierExtModel>(id);
            int deletNumber = 0;
            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                 CancelEventArgs cancelInfo = new CancelEventArgs();
                 //用于在后续事件中获取当前操作的实体对象
                 Event_DeleteBefore(entity, cancelInfo);

                 //如果设置了取消，则返回0，不做删除操作.
                 if (cancelInfo.Cancel)
                 {
                     return 0;
                 }
                }

                IUnitOfWork uow = _dataContext.CreateUnitOfWork();
                // The count from the awaited remove becomes the return value once SaveChanges has
                // run.
                deletNumber =await RemoveAsync(entity);
                uow.SaveChanges();

                if (Event_Deleted != null)
                {
                    Event_Deleted(entity, null); //用于引发与此事件关联的回调方法
                }
            }
            return deletNumber;
        }

        #region validate methods
        /// <summary>
        /// Is valid for create or modify CashierExt.
        /// </summary>
        /// <param name="model">CashierExt model.</param>
        /// <returns>Result</returns>

        private bool IsValid(CashierExtModel model)
        {

            // The CashierExt is validated first; if it fails, the cashier is never checked and the
            // caller returns 0.
            if (!ModelState(model).IsValidIfNoThrowException) return false;

            if (model.Cashier != null)
            {
              // The cashier is validated only when one is attached, so a CashierExt without a
              // Cashier passes on its own state.
              if (!ModelState(model.Cashier).IsValidIfNoThrowException) return false;
            }
            return true;
        }

        #endregion

    }
}

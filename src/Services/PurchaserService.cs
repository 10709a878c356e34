/*
 * Creates and deletes purchaser records on top of BaseService, and lets subscribers veto either
 * operation. Create raises Event_CreateBefore, validates the model with IsValid, checks
 * uniqueness, then adds and saves it inside a unit of work before raising Event_Created. Delete
 * loads the record by id, raises Event_DeleteBefore, then removes and saves it before raising
 * Event_Deleted.
 */
using System.ComponentModel;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class PurchaserService : BaseService
    {
        #region "构造函数 - Public Constructor"

        public PurchaserService()
        { }

        public PurchaserService(string connectionString) : base(connectionString)
        { }

        #endregion
        
        #region "数据操作函数 - Public Methods"

        /// <summary>
        /// Returns the value from Add after ToInt. It returns 0 when a before-create handler
        /// cancels or IsValid rejects the model, so a zero result doesn't say which of these
        /// stopped it.
        /// </summary>
        public int Create(PurchaserModel model)
        {
            // Caller可以Cancel该注入操作，具体看Caller的注入实现。如果没有Cancel，可能会执行后续操作。
            if (Event_CreateBefore != null)
            {
                CancelEventArgs cancelArg = new CancelEventArgs();
                // The model is the sender, and one CancelEventArgs is shared by every subscriber,
                // so only the value of Cancel after all handlers have run decides.
                Event_CreateBefore(model, cancelArg);
                if (cancelArg.Cancel)
                {
                    return 0;
                }
            }

            #region 数据完整性检查和验证 - IsValid()
            
            // 数据编码规范中的格式检查。
            if (!IsValid(model)) return 0;
            
            #endregion

            if (model.NotNull())
            {
                // 检查唯一性约束
                CheckUniqueConstraint(model, true);
            }

            IUnitOfWork unitOfWork = _dataContext.CreateUnitOfWork();
            object Result = Add(model);
            unitOfWork.SaveChanges();

            // Handlers run only after SaveChanges has returned, and they get null event args.
            Event_Created?.Invoke(model, null);
            return Result.ToInt();
        }

        /// <summary>删除一个采购人。</summary>
        /// <param name="id">删除的主键Id值。</param>
        /// <param name="bForce">未使用。</param>
        /// <returns>记录不存在或Caller取消了删除时，返回值为零。</returns>
        public int Delete(int id, bool bForce = false)
        {
            PurchaserModel model = GetById<PurchaserModel>(id);

            // When no record has this id, the method returns 0 without raising either delete
            // event.
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs cancelArg = new CancelEventArgs();
                    Event_DeleteBefore(model, cancelArg);
                    if (cancelArg.Cancel)
                    {
                        return 0;
                    }
                }
                    
                IUnitOfWork unitOfWork = _dataContext.CreateUnitOfWork();
                int Result = Remove(model);
                unitOfWork.SaveChanges();

                // The removed model is still handed to handlers, after SaveChanges has returned.
                Event_Deleted?.Invoke(model, null);
                
                return Result;
            }

            return 0;
        }
        
        #endregion

        #region "验证函数 - Private Methods"
        
        /// <summary>
        /// Rejects a null or empty model first, then any model whose ModelState reports
        /// IsValidIfNoThrowException as false. Either case makes Create return 0.
        /// </summary>
        private bool IsValid(PurchaserModel model)
        {
            // 检查model是否空？
            if (model.IsNullOrEmpty()) return false;

            // 是否报告数据项冲突。
            if (ModelState(model).IsValidIfNoThrowException == false) return false;

            return true;
        }

        #endregion
    }
	
}

/*
 * Creates and deletes shipping-method records through BaseService, with cancellable before-events
 * and after-events around each write. Create runs Event_CreateBefore, then IsValid and the
 * uniqueness check, and then Add and SaveChanges in a unit of work, followed by Event_Created.
 * Delete fetches the record by id, runs Event_DeleteBefore, then Remove and SaveChanges, followed
 * by Event_Deleted.
 */
using System.ComponentModel;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class ShipViaService : BaseService
    {
        #region "构造函数 - Public Constructor"

        public ShipViaService()
        { }

        public ShipViaService(string connectionString) : base(connectionString)
        { }

        #endregion
        
        #region "数据操作函数 - Public Methods"

        /// <summary>
        /// The result is Add's return value converted with ToInt. A cancelled before-create event
        /// or a failed IsValid both give 0.
        /// </summary>
        public int Create(ShipViaModel model)
        {
            // Caller可以Cancel该注入操作，具体看Caller的注入实现。如果没有Cancel，可能会执行后续操作。
            if (Event_CreateBefore != null)
            {
                CancelEventArgs cancelArg = new CancelEventArgs();
                // Subscribers share a single CancelEventArgs, so a later handler can overwrite an
                // earlier handler's Cancel setting, and only the final value counts.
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
            // The unit of work is opened before Add, and SaveChanges follows, so Event_Created
            // fires only after the save call has returned.
            object Result = Add(model);
            unitOfWork.SaveChanges();

            Event_Created?.Invoke(model, null);
            return Result.ToInt();
        }

        /// <summary>删除一个发货方式。</summary>
        /// <param name="id">删除的主键Id值。</param>
        /// <param name="bForce">未使用。</param>
        /// <returns>记录不存在或Caller取消了删除时，返回值为零。</returns>
        public int Delete(int id, bool bForce = false)
        {
            ShipViaModel model = GetById<ShipViaModel>(id);

            // A lookup that finds nothing returns 0 and raises no events.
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
                // Result is passed back unchanged to the caller once SaveChanges and Event_Deleted
                // have completed.
                int Result = Remove(model);
                unitOfWork.SaveChanges();

                Event_Deleted?.Invoke(model, null);
                
                return Result;
            }

            return 0;
        }
        
        #endregion

        #region "验证函数 - Private Methods"
        
        /// <summary>
        /// Fails an empty model before asking ModelState. The model-state check fails when
        /// IsValidIfNoThrowException is false.
        /// </summary>
        private bool IsValid(ShipViaModel model)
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

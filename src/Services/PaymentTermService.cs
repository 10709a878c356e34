/*
 * Creates and deletes payment term records through the shared BaseService helpers. Before-event
 * handlers can cancel either operation, and after-events are raised on success.
 */
using System.ComponentModel;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Extensions;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class PaymentTermService : BaseService
    {
        public PaymentTermService() { }
        public PaymentTermService(string connectionString) : base(connectionString) { }

        /// <summary>
        /// Returns 0 when a CreateBefore handler cancels or validation fails. Otherwise the record
        /// is added and saved, Event_Created is raised when subscribed, and the new ID is returned
        /// as an int.
        /// </summary>
        public int Create(PaymentTermModel model)
        {
            if (Event_CreateBefore != null)
            {
                var eventArg = new CancelEventArgs();
                Event_CreateBefore(model, eventArg);
                if (eventArg.Cancel)
                    return 0;
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (Check.NotNull(model))
            {
                CheckUniqueConstraint<PaymentTermModel>(model, true);
            }
            var unitOfWork = _dataContext.CreateUnitOfWork();
            object id = Add<PaymentTermModel>(model);
            unitOfWork.SaveChanges();

            if (Event_Created != null)
                Event_Created(model, null);
            return id.ToInt();
        }

        /// <summary>
        /// Returns 0 when no record has the ID or a DeleteBefore handler cancels. Otherwise it
        /// returns Remove's result after saving and raising Event_Deleted.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            PaymentTermModel model = GetById<PaymentTermModel>(id);
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var eventArg = new CancelEventArgs();
                    Event_DeleteBefore(model, eventArg);
                    if (eventArg.Cancel)
                        return 0;
                }
                var unitOfWork = _dataContext.CreateUnitOfWork();
                var result = Remove<PaymentTermModel>(model);
                unitOfWork.SaveChanges();

                if (Event_Deleted != null)
                    Event_Deleted(model, null);
                return result;
            }
            return 0;
        }

        /// <summary>
        /// A model fails when IsNullOrEmpty reports it or its model-state check is not valid.
        /// </summary>
        private bool IsValid(PaymentTermModel model)
        {
            if (model.IsNullOrEmpty())
                return false;
            if (!ModelState(model).IsValidIfNoThrowException)
                return false;
            return true;
        }
    }
}

/*
 * Creates an inventory transfer log record together with the item, store, reason code and cashier
 * records attached to it. Create and CreateAsync follow the same path. A before-create event can
 * cancel the call. IsValid then checks the model and each attached record, and unique constraints
 * are checked next. After that the attached records are added, the log itself is added, the unit
 * of work is saved and a created event is raised. Both methods return 0 when creation is cancelled
 * or validation fails.
 */
namespace MELDADEX.Store.Core.EntityFramework.Services
{
    using Extensions;
    using Models;
    using System.ComponentModel;
    using System.Threading.Tasks;

    public class InventoryTransferLogService : BaseService
    {
        public InventoryTransferLogService()
        {
        }

        /// <summary>
        /// The connection string is passed unchanged to BaseService.
        /// </summary>
        public InventoryTransferLogService(string connectionString) : base(connectionString)
        {
        }

        #region Add
        /// <summary>
        /// Returns the new log id converted to int, or 0 when a handler cancels creation or
        /// validation fails.
        /// </summary>
        public int Create(InventoryTransferLogModel model)
        {
            if (Event_CreateBefore != null)
            {
                // A fresh CancelEventArgs is used on each call. Any handler that sets Cancel stops
                // creation before validation or any write.
                var args = new CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel)
                {
                    return 0;
                }
            }

            // Validation runs before the unique checks and every Add, so an invalid model or
            // attached record returns 0 without writing anything.
            if (!IsValid(model))
            {
                return 0;
            }

            //Unique validation
            if (model.NotNull())
                this.CheckUniqueConstraint(model, true);
            if (model.Item.NotNull())
                this.CheckUniqueConstraint(model.Item, true);
            if (model.Store.NotNull())
                this.CheckUniqueConstraint(model.Store, true);
            if (model.ReasonCode.NotNull())
                this.CheckUniqueConstraint(model.ReasonCode, true);
            if (model.Cashier.NotNull())
                this.CheckUniqueConstraint(model.Cashier, true);



            var uow = _dataContext.CreateUnitOfWork();



            // Attached records are added before the log so their returned ids can be written into
            // ItemId, StoreId, ReasonCodeId and CashierId. When a navigation property is null, the
            // caller's existing id is kept.
            if (model.Item != null)
            {
                model.ItemId = this.Add(model.Item).ToInt();
            }
            if (model.Store != null)
            {
                model.StoreId = this.Add(model.Store).ToInt();
            }
            if (model.ReasonCode != null)
            {
                model.ReasonCodeId = this.Add(model.ReasonCode).ToInt();
            }
            if (model.Cashier != null)
            {
                model.CashierId = this.Add(model.Cashier).ToInt();
            }
            var id = this.Add(model);
            // SaveChanges is called once, after all the adds. The created event fires only after
            // the save and receives null event args.
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);
            return id.ToInt();
        }
        /// <summary>
        /// Mirrors Create step for step, awaiting the unique checks and adds, but still calls
        /// SaveChanges synchronously.
        /// </summary>
        public async Task<int> CreateAsync(InventoryTransferLogModel model)
        {
            if (Event_CreateBefore != null)
            {
                var args = new CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            //Unique validation
            if (model.NotNull())
                await this.CheckUniqueConstraintAsync(model, true);
            if (model.Item.NotNull())
                await this.CheckUniqueConstraintAsync(model.Item, true);
            if (model.Store.NotNull())
                await this.CheckUniqueConstraintAsync(model.Store, true);
            if (model.ReasonCode.NotNull())
                await this.CheckUniqueConstraintAsync(model.ReasonCode, true);
            if (model.Cashier.NotNull())
                await this.CheckUniqueConstraintAsync(model.Cashier, true);



            var uow = _dataContext.CreateUnitOfWork();



            if (model.Item != null)
            {
                model.ItemId = (await this.AddAsync(model.Item)).ToInt();
            }
            if (model.Store != null)
            {
                model.StoreId = (await this.AddAsync(model.Store)).ToInt();
            }
            if (model.ReasonCode != null)
            {
                model.ReasonCodeId = (await this.AddAsync(model.ReasonCode)).ToInt();
            }
            if (model.Cashier != null)
            {
                model.CashierId = (await this.AddAsync(model.Cashier)).ToInt();
            }
            var id = await this.AddAsync(model);
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);
            return id.ToInt();
        }
        #endregion

        /// <summary>
        /// Checks the log model first, then Item, Store, ReasonCode and Cashier in that order. Null
        /// attached records are skipped, and the first failing state returns false.
        /// </summary>
        bool IsValid(InventoryTransferLogModel model)
        {
            if (!ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }
            if (model.Item != null)
            {
                if (!ModelState(model.Item).IsValidIfNoThrowException)
                {
                    return false;
                }
            }
            if (model.Store != null)
            {
                if (!ModelState(model.Store).IsValidIfNoThrowException)
                {
                    return false;
                }
            }
            if (model.ReasonCode != null)
            {
                if (!ModelState(model.ReasonCode).IsValidIfNoThrowException)
                {
                    return false;
                }
            }
            if (model.Cashier != null)
            {
                if (!ModelState(model.Cashier).IsValidIfNoThrowException)
                {
                    return false;
                }
            }
            return true;
        }

    }
}

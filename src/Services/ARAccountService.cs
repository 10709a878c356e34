/*
 * Loads, creates, updates and deletes accounts-receivable account records through the inherited
 * data helpers, optionally loading or writing the related group, billing account, payment term,
 * finance charge, currency, store and manager objects attached to the model. Create and Update
 * follow the same order: a cancellable before-event, validation of the account and each attached
 * object, unique-key checks, the writes inside a unit of work, one SaveChanges call, then an
 * after-event. Delete looks the record up first and, unless forced, checks three dependent tables
 * before removing it. Each write method returns 0 when it stops early through cancellation, failed
 * validation or a missing record.
 */
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class ARAccountService : BaseService
    {
        public ARAccountService() { }
        /// <summary>
        /// 初始化实例
        /// </summary>
        /// <param name="connectionString"></param>
        public ARAccountService(string connectionString) : base(connectionString) { }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="id"></param>
        /// <param name="includedObjects"></param>
        /// <returns></returns>
        public ARAccountModel Get(int id, params RelatedARAccount[] includedObjects)
        {
            // If the lookup yields null, that null is returned as is and no relations are loaded.
            var model = GetById<ARAccountModel>(id);
            if (model != null)
            {
                // Relations are loaded one lookup per entry, in the order given. An empty array
                // returns the bare account, and a repeated entry fetches and assigns the same
                // object again.
                foreach (RelatedARAccount ra in includedObjects)
                {
                    switch (ra)
                    {
                        case RelatedARAccount.AccountGroup:
                            model.ARAccountGroup = GetById<ARAccountGroupModel>(model.GroupID);
                            break;
                        case RelatedARAccount.BillingAccount:
                            // The billing account is itself an account, so it is looked up by the
                            // BillingAccount field as an ARAccountModel.
                            model.ARBillingAccount = GetById<ARAccountModel>(model.BillingAccount);
                            break;
                        case RelatedARAccount.PaymentTerm:
                            model.ARPaymentTerm = GetById<ARPaymentTermModel>(model.PayTermsID);
                            break;
                        case RelatedARAccount.FinanceCharge:
                            model.ARFinanceCharge = GetById<ARFinanceChargeModel>(model.FinChargeID);
                            break;
                        case RelatedARAccount.Currency:
                            model.Currency = GetById<CurrencyModel>(model.CurrencyID);
                            break;
                        case RelatedARAccount.Store:
                            model.Store = GetById<StoreModel>(model.StoreID);
                            break;
                        case RelatedARAccount.AccountManager:
                            model.ARAccountManager = GetById<ARAccountManagerModel>(model.ManagerID);
                            break;
                    }
                }
            }
            return model;
        }

        public int Create(ARAccountModel model)
        {
            // A before-create handler can veto the insert by setting Cancel, which returns 0
            // before any validation or database work.
            if (Event_CreateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel) return 0;
            }
            // Validation covers the account and all seven attached objects, so one invalid related
            // object rejects the whole create.
            if (!IsValid(model)) { return 0; }
            if (model.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model, true);
            }
            // All unique-key checks run before the unit of work is created, so none of them follow
            // any Add call.
            if (model.ARAccountGroup.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.ARAccountGroup, true);
            }
            if (model.ARBillingAccount.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.ARBillingAccount, true);
            }
            if (model.ARPaymentTerm.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.ARPaymentTerm, true);
            }
            if (model.ARFinanceCharge.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.ARFinanceCharge, true);
            }
            if (model.Currency.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.Currency, true);
            }
            if (model.Store.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.Store, true);
            }
            if (model.ARAccountManager.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.ARAccountManager, true);
            }
            var unitOfWork = _dataContext.CreateUnitOfWork();
            // Related objects are added before the account so that each returned key can be copied
            // into the account's foreign key field. For example, if adding the group returns 42,
            // GroupID becomes 42 and the account row is then added pointing at it.
            if (model.ARAccountGroup.NotNull())
            {
                model.GroupID = Add(model.ARAccountGroup).ToInt();
            }
            if (model.ARBillingAccount.NotNull())
            {
                model.BillingAccount = Add(model.ARBillingAccount).ToInt();
            }
            if (model.ARPaymentTerm.NotNull())
            {
                model.PayTermsID = Add(model.ARPaymentTerm).ToInt();
            }
            if (model.ARFinanceCharge.NotNull())
            {
                model.FinChargeID = Add(model.ARFinanceCharge).ToInt();
            }
            if (model.Currency.NotNull())
            {
                model.CurrencyID = Add(model.Currency).ToInt();
            }
            if (model.Store.NotNull())
            {
                model.StoreID = Add(model.Store).ToInt();
            }
            if (model.ARAccountManager.NotNull())
            {
                model.ManagerID = Add(model.ARAccountManager).ToInt();
            }
            // The account is added last, after every foreign key it carries has been filled in
            // from the related adds above.
            var result = Add(model);
            // SaveChanges is called once for the whole set of adds rather than after each one.
            unitOfWork.SaveChanges();
            // Handlers receive the model, which by now holds the foreign keys set above, and null
            // event arguments.
            if (Event_Created != null) Event_Created(model, null);
            return result.ToInt();

        }

        /// <summary>
        /// Same veto rule as Create: a handler that sets Cancel makes Update return 0 with nothing
        /// written.
        /// </summary>
        public int Update(ARAccountModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel) return 0;
            }
            if (!IsValid(model)) { return 0; }
            if (model.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model, false);
            }
            if (model.ARAccountGroup.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.ARAccountGroup, false);
            }
            if (model.ARBillingAccount.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.ARBillingAccount, false);
            }
            if (model.ARPaymentTerm.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.ARPaymentTerm, false);
            }
            if (model.ARFinanceCharge.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.ARFinanceCharge, false);
            }
            if (model.Currency.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.Currency, false);
            }
            if (model.Store.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.Store, false);
            }
            if (model.ARAccountManager.NotNull())
            {
                // UniqueKey验证
                CheckUniqueConstraint(model.ARAccountManager, false);
            }
            var unitOfWork = _dataContext.CreateUnitOfWork();
            if (model.ARAccountGroup.NotNull())
            {
                // Unlike Create, attached objects are modified in place and no foreign key on the
                // account is reassigned from them, so the account keeps the GroupID and other IDs
                // it already holds.
                Modify(model.ARAccountGroup);
            }
            if (model.ARBillingAccount.NotNull())
            {
                Modify(model.ARBillingAccount);
            }
            if (model.ARPaymentTerm.NotNull())
            {
                Modify(model.ARPaymentTerm);
            }
            if (model.ARFinanceCharge.NotNull())
            {
                Modify(model.ARFinanceCharge);
            }
            if (model.Currency.NotNull())
            {
                Modify(model.Currency);
            }
            if (model.Store.NotNull())
            {
                Modify(model.Store);
            }
            if (model.ARAccountManager.NotNull())
            {
                Modify(model.ARAccountManager);
            }
            // Only Modify's int result for the account itself is returned; the results for the
            // related objects are not kept.
            var result = Modify(model);
            unitOfWork.SaveChanges();
            if (Event_Updated != null) Event_Updated(model, null);
            return result;

        }

        public int Delete(int id, bool bForce = false)
        {
            var model = GetById<ARAccountModel>(id);
            // A missing id returns 0 before the before-delete event is raised.
            if (model == null) return 0;
            if (Event_DeleteBefore != null)
            {
                var e = new CancelEventArgs();
                Event_DeleteBefore(model, e);
                if (e.Cancel) return 0;
            }
            // Without bForce, each table that refers to the account through an AccountID column
            // (ledger entries, ledger entry details and account links) is checked before removal.
            // Passing true skips those checks.
            if (!bForce)
            {

                CheckForeignKeyConstraint<ARLedgerEntryModel>("AccountID", model.ID);
                CheckForeignKeyConstraint<ARLedgerEntryDetailModel>("AccountID", model.ID);
                CheckForeignKeyConstraint<ARAccountLinkModel>("AccountID", model.ID);
            }
            var unitOfWork = _dataContext.CreateUnitOfWork();
            var result = Remove(model);
            unitOfWork.SaveChanges();
            if (Event_Deleted != null) Event_Deleted(model, null);
            return result;
        }

        private bool IsValid(ARAccountModel model)
        {
            // A null or empty model fails at once, before any state check.
            if (model.IsNullOrEmpty()) { return false; }

            if (!ModelState(model).IsValidIfNoThrowException) { return false; }
            // Each attached object is validated in turn and the first failure returns false; these
            // checks run whether or not the relation is set on the model.
            if (!ModelState(model.ARAccountGroup).IsValidIfNoThrowException) { return false; }

            if (!ModelState(model.ARBillingAccount).IsValidIfNoThrowException) { return false; }

            if (!ModelState(model.ARPaymentTerm).IsValidIfNoThrowException) { return false; }

            if (!ModelState(model.ARFinanceCharge).IsValidIfNoThrowException) { return false; }

            if (!ModelState(model.Currency).IsValidIfNoThrowException) { return false; }

            if (!ModelState(model.Store).IsValidIfNoThrowException) { return false; }

            if (!ModelState(model.ARAccountManager).IsValidIfNoThrowException) { return false; }

            return true;
        }
    }
}

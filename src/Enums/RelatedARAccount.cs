/*
 * Byte enum of eight related names, implicitly numbered from AccountGroup 0 to AccountManager 7.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedARAccount : byte
    {
        AccountGroup = 0,
        BillingAccount,
        Account,
        PaymentTerm,
        FinanceCharge,
        Currency,
        Store,
        AccountManager
    }
}

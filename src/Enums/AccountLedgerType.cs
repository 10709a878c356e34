/*
 * Account ledger entry kinds, numbered 0 for Adjustment through 5 for FinanceCharge.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum AccountLedgerType
    {
        Adjustment,
        Payment,
        Refund,
        Invoice,
        CreditMemo,
        FinanceCharge
    }
}

/*
 * Byte enum of related names: Store is 1 and CashierExts is implicitly 2.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedCashier : byte
    {
        Store=1,
        CashierExts
    }
}

/*
 * Two-state flag: no purchase limit (0) or purchase limit (1).
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum LimitPurchase
    {
        NoPurchaseLimit,
        PurchaseLimit
    }
}

/*
 * Whether a coupon discount is a cash amount (0) or a percentage (1).
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum CouponDiscountType
    {
        CashDiscount,
        PercentDiscount
    }
}

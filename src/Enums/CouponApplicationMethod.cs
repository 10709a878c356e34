/*
 * Whether a coupon applies as a Discount (0) or an Offset (1).
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum CouponApplicationMethod
    {
        Discount,
        Offset
    }
}

/*
 * What a coupon covers: the entire transaction, or one item, department, category or manufacturer.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum CouponApplicationScope
    {
        EntireTransaction,
        SingleItem,
        Department,
        Category,
        Manufacturer
    }
}

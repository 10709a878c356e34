/*
 * Byte enum of fifteen related store names, implicitly numbered from ParentStore 1 to Vouchers 15;
 * the trailing comma adds no member.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedStore : byte
    {
        ParentStore=1,
        Serials,
        Configurations,
        Cashiers,
        Coupons,
        Customers,
        Messages,
        Receipts,
        Registers,
        SalesReps,
        Shippings,
        ShipTos,
        TaxEntries,
        TimeCards,
        Vouchers,
    }
}

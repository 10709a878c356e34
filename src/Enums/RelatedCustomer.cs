/*
 * Byte enum of seven related names, implicitly numbered from CustomerAlias 1 to CustomerPolicy 7.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedCustomer : byte
    {
        CustomerAlias=1,
        CustomerExts,
        Cashier,
        SalesRep,
        Store,
        ShipTos,
        CustomerPolicy
    }
}

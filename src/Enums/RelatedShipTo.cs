/*
 * Byte enum of related names: Customer is 1 and Store is 2.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedShipTo : byte
    {
        Customer = 1,
        Store
    }
}

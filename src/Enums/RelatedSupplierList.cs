/*
 * Byte enum of related names: Item is 1 and Supplier is 2.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedSupplierList : byte
    {
        Item=1,
        Supplier
    }
}

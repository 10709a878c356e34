/*
 * Byte enum of related names: Store is 1 and Item is 2.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedVoucher : byte
    {
        Store=1,
        Item
    }
}

/*
 * Byte enum with a single related name, Items, set to 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedQuantityDiscount : byte
    {
        Items=1
    }
}

/*
 * Byte enum with a single related name, Item, set to 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedItemExt : byte
    {
        Item = 1
    }
}

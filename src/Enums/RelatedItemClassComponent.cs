/*
 * Byte enum numbered from 1: ItemClass 1, Item 2, Kits 3.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedItemClassComponent : byte
    {
        ItemClass=1,
        Item,
        Kits
    }
}

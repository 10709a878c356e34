/*
 * Byte enum numbered 1 to 4: Store, PhysicalInventory, ReasonCode, Item.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedPhysicalInventoryEntry : byte
    {
        Store = 1,
        PhysicalInventory,
        ReasonCode,
        Item
    }
}

/*
 * Byte enum of related names: Store is 1, PhysicalInventoryEntries implicitly 2.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedPhysicalInventory : byte
    {
        Store = 1,
        PhysicalInventoryEntries
    }
}

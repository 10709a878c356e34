/*
 * Byte enum of fourteen related item names, implicitly numbered from Tax 1 through
 * ItemValueLogList 14, each one more than the last.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedItem : byte
    {
        Tax=1,
        Category,
        Supplier,
        QuantityDiscount,
        Tender,
        Message,
        Department,
        ItemClassComponents,
        Aliases,
        Kits,
        Substitutes,
        SupplierLists,
        ItemExt,
        ItemValueLogList
    }
}

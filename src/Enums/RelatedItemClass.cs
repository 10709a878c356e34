/*
 * Byte enum of six related names, implicitly numbered from Tax 1 to Dimension 6.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedItemClass : byte
    {
        Tax=1,
        Supplier,
        Category,
        Department,
        ItemClassComponents,
        Dimension
    }
}

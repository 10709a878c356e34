/*
 * Byte enum numbered 1 to 4: Items, ItemClasses, SupplierLists, Currency.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedSupplier : byte
    {
        Items=1,
        ItemClasses,
        SupplierLists,
        Currency
    }
}

/*
 * Byte enum numbered from 1: ItemClasses 1, DimensionAttributes implicitly 2.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedDimension : byte
    {
        ItemClasses = 1,
        DimensionAttributes
    }
}

/*
 * Byte enum with a single related name, Dimension, set to 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedDimensionAttribute : byte
    {
        Dimension = 1
    }
}

/*
 * Byte enum numbered from 1: Items 1, ItemClasses implicitly 2.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedSaleTax : byte
    {
        Items =1,
        ItemClasses
    }
}

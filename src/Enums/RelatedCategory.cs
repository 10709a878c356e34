/*
 * Byte enum numbered from 1: Department 1, Items 2, ItemClasses 3.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedCategory : byte
    {
        Department=1,
        Items,
        ItemClasses
    }
}

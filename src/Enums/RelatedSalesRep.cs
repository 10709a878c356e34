/*
 * Byte enum with a single related name, Store, set to 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedSalesRep : byte
    {
        Store = 1
    }
}

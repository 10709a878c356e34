/*
 * Byte enum with a single related name, Store, set to 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedReceipt : byte
    {
        Store = 1
    }
}

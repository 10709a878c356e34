/*
 * Byte enum with a single related name, Cashier, set to 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedAuditLog : byte
    {
        Cashier = 1
    }
}

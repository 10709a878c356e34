/*
 * Byte enum with a single related name, Customers, set to 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedCustomerAlias : byte
    {
        Customers = 1
    }
}

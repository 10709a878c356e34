/*
 * Byte enum with a single related name, Customer, set to 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedCustomerExt : byte
    {
        Customer = 1
    }
}

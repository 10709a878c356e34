/*
 * Byte enum of two related names: Customer is 0 and ARAccount is 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedARAccountLink : byte
    {
        Customer = 0,
        ARAccount
    }
}

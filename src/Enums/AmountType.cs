/*
 * Two-value amount kind: C is 0 and P is 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum AmountType
    {
        C,
        P
    }
}

/*
 * Byte enum numbered 1 to 3: Store, Cashier, Register.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedTimeCard : byte
    {
        Store = 1,
        Cashier,
        Register
    }
}

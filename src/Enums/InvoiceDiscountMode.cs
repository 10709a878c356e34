/*
 * Invoice discount mode; Nil = 0 is what an unset field holds, then Amount 1 and Percent 2.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum InvoiceDiscountMode
    {
        Nil = 0,
        Amount,
        Percent
    }
}

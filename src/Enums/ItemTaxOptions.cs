/*
 * Whether item tax is computed on price or on price minus cost.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum ItemTaxOptions
    {
        OnPrice,
        OnPriceMinusCost
    }
}

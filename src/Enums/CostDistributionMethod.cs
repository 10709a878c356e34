/*
 * Ways to spread costs, manually, by quantity or by value; ITransferOrderModel stores one.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum CostDistributionMethod
    {
        Manual,
        Quantity,
        Value
    }
}

/*
 * Three inventory count states, numbered 0 to 2 in declaration order.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum PhysicalInventoryStatus
    {
        Open = 0,
        Calculated = 1,
        Closed = 2
    }
}

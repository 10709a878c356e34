/*
 * Purchase limit kinds; LimitTotalUnits (3) displays as "Limit Total Items".
 */
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum LimitType
    {
        NoPurchaseLimit,
        LimitTotalAmountOfPurchase,
        LimitTotalNumberOfUnits,
        [Description("Limit Total Items")]
        LimitTotalUnits
    }
}

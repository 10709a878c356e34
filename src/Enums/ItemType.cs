/*
 * Item kinds numbered 0 to 10, from Standard to Charge; only NonInventory carries a Description,
 * which gives it a hyphenated display name.
 */
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum ItemType
    {
        Standard,
        Serialized,
        Matrix,
        Kit,
        LotMatrix,
        Gasoline,
        Weighed,
        [Description("Non-Inventory")]
        NonInventory,
        Assembly,
        Voucher,
        Charge
    }
}

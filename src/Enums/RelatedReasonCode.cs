using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// None is the only member and takes 0 implicitly. It therefore equals
    /// default(RelatedReasonCode), and any other value is undefined.
    /// </summary>
    public enum RelatedReasonCode : byte
    {
        None
    }

    /// <summary>
    /// The values are explicit and run from 0 to 9 without gaps, so ReturnToMainInventory is the
    /// default.
    /// </summary>
    public enum ReasonCodeType
    {
        /// <summary>
        /// The return to main inventory
        /// </summary>
        ReturnToMainInventory = 0,

        /// <summary>
        /// The return to offline inventory
        /// </summary>
        ReturnToOfflineInventory = 1,

        /// <summary>
        /// The inventory manual adjustment
        /// </summary>
        InventoryManualAdjustment = 2,

        /// <summary>
        /// The inventory transfer from main to offline
        /// </summary>
        InventoryTransferFromMainToOffline = 3,

        /// <summary>
        /// The customer discount
        /// </summary>
        CustomerDiscount = 4,

        /// <summary>
        /// The no sale
        /// </summary>
        NoSale = 5,

        /// <summary>
        /// The tax change
        /// </summary>
        TaxChange = 6,

        /// <summary>
        /// The account adjustment
        /// </summary>
        AccountAdjustment = 7,

        /// <summary>
        /// The drop
        /// </summary>
        Drop = 8,

        /// <summary>
        /// The payout
        /// </summary>
        Payout = 9
    };
}

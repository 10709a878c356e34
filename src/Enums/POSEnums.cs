using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// POSProfile is 2, numbered on from Register.
    /// </summary>
    public enum RelatedRegisterExt : byte
    {
        Register = 1,
        POSProfile
    }

    /// <summary>
    /// RegisterExts is 1, which leaves zero free.
    /// </summary>
    public enum RelatedPOSProfile : byte
    {
        RegisterExts = 1
    }

    /// <summary>
    /// LevelA to LevelC are Standard plus 1 to 3. Standard must stay 0 for them to be 1, 2 and 3.
    /// </summary>
    public enum PriceLevel
    {
        /// <summary>
        /// The standard
        /// </summary>
        Standard = 0,

        /// <summary>
        /// The level a
        /// </summary>
        LevelA = Standard + 1,

        /// <summary>
        /// The level b
        /// </summary>
        LevelB = Standard + 2,

        /// <summary>
        /// The level c
        /// </summary>
        LevelC = Standard + 3
    };

    /// <summary>
    /// PriceLevelA to PriceLevelC are 12 to 14, each its PriceLevel member plus 11, so LevelA 1
    /// gives 12. The cashier-entered sources are 6 to 10. All values are explicit, so reordering
    /// the members keeps them, and None 0 is the default.
    /// </summary>
    public enum PriceSource
    {
        /// <summary>
        /// No Price Source
        /// </summary>
        None = 0,

        /// <summary>
        /// The retail price
        /// </summary>
        RetailPrice = 1,

        /// <summary>
        /// The quantity discount
        /// </summary>
        QuantityDiscount=2,

        /// <summary>
        /// The buydown price
        /// </summary>
        BuydownPrice=3,

        /// <summary>
        /// The level price
        /// </summary>
        LevelPrice = 4,

        /// <summary>
        /// The sale price
        /// </summary>
        SalePrice = 5,

        /// <summary>
        /// The cashier discount from retail
        /// </summary>
        CashierDiscountFromRetail = 6,

        /// <summary>
        /// The cashier discount from current price
        /// </summary>
        CashierDiscountFromCurrentPrice = 7,

        /// <summary>
        /// The cashier discount markup from cost
        /// </summary>
        CashierDiscountMarkupFromCost = 8,

        /// <summary>
        /// The cashier discount set profit margin
        /// </summary>
        CashierDiscountSetProfitMargin = 9,

        /// <summary>
        /// The cashier set price
        /// </summary>
        CashierSetPrice = 10,

        /// <summary>
        /// The component price
        /// </summary>
        ComponentPrice = 11,

        /// <summary>
        /// The price level a
        /// </summary>
        PriceLevelA = 12,

        /// <summary>
        /// The price level b
        /// </summary>
        PriceLevelB = 13,

        /// <summary>
        /// The price level c
        /// </summary>
        PriceLevelC = 14,

        /// <summary>
        /// The discount from retail
        /// </summary>
        DiscountFromRetail = 15,

        /// <summary>
        /// The discount from current price
        /// </summary>
        DiscountFromCurrentPrice = 16,

        /// <summary>
        /// The markup from cost
        /// </summary>
        MarkupFromCost = 17,

        /// <summary>
        /// The set profit margin
        /// </summary>
        SetProfitMargin = 18
    }
}

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// UseMinimumPrice is 0, so an unset rule reads as use minimum price. The values run from 0 to
    /// 3.
    /// </summary>
    public enum PriceCalculationRule
    {
        /// <summary>
        /// The use minimum price
        /// </summary>
        UseMinimumPrice = 0,

        /// <summary>
        /// The use level
        /// </summary>
        UseLevel = 1,

        /// <summary>
        /// The prioritize in order
        /// </summary>
        PrioritizeInOrder = 2,

        /// <summary>
        /// The use quantity discount price
        /// </summary>
        UseQuantityDiscountPrice = 3
    };
}

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// NotShipped is 0, so a default value reads as not shipped.
    /// </summary>
    public enum ShippingStatus
    {
        /// <summary>
        /// The not shipped
        /// </summary>
        NotShipped = 0,

        /// <summary>
        /// The shipped
        /// </summary>
        Shipped = 1
    };
}

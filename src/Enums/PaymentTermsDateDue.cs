namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// Closing 0 is the default, and InterStore is 2.
    /// </summary>
    public enum PaymentTermsDateDue
    {
        /// <summary>
        /// The closing
        /// </summary>
        Closing = 0,

        /// <summary>
        /// The invoice
        /// </summary>
        Invoice = 1,

        /// <summary>
        /// The inter store
        /// </summary>
        InterStore = 2
    };
}

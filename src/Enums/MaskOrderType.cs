namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// TransferIn is 1 here but 2 in OrderType and POType, so casting between these enums shifts
    /// the meaning.
    /// </summary>
    public enum MaskOrderType
    {
        /// <summary>
        /// The purchase
        /// </summary>
        Purchase = 0,

        /// <summary>
        /// The transfer in
        /// </summary>
        TransferIn = 1,

        /// <summary>
        /// The transfer out
        /// </summary>
        TransferOut = 2,

        /// <summary>
        /// The invoice
        /// </summary>
        Invoice = 3,
        
        /// <summary>
        /// The credit note
        /// </summary>
        CreditNote = 4
    };

}

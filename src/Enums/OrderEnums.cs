namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// Item is 2 here but 0 in OrderLineType, and Charge is 3 here but 1 there.
    /// </summary>
    public enum OrderEntryType
    {
        /// <summary>
        /// The comment
        /// </summary>
        Comment = 0,

        /// <summary>
        /// The matrix
        /// </summary>
        Matrix = 1,

        Item = 2,

        /// <summary>
        /// The charge
        /// </summary>
        Charge = 3
    };

    public enum OrderLocationType
    {
        /// <summary>
        /// The store
        /// </summary>
        Store = 0,

        /// <summary>
        /// The customer
        /// </summary>
        Customer = 1
    }

    public enum OrderLineType
    {
        /// <summary>
        /// The item
        /// </summary>
        Item = 0,

        /// <summary>
        /// The charge
        /// </summary>
        Charge = 1
    };

    /// <summary>
    /// All is 6, a value of its own rather than a combination of the other fields.
    /// </summary>
    public enum PopulatedOrderField
    {
        AddrTo = 0,
        To = 1,
        ShipTo = 2,
        ShipViaName = 3,
        ConfirmingTo = 4,
        Terms = 5,
        All = 6
    }

}

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// None is 0, and the two sale kinds follow implicitly as 1 and 2.
    /// </summary>
    public enum SaleType
    {
        /// <summary>
        /// The none
        /// </summary>
        None = 0,

        /// <summary>
        /// On sale for a specific period
        /// </summary>
        OnSaleForASpecificPeriod,

        /// <summary>
        /// On sale as per schedule
        /// </summary>
        OnSaleAsPerSchedule
    };
}

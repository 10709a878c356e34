namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// UnAvailable is -1, so this type cannot be narrowed to byte. Available 0 is the default.
    /// </summary>
    public enum SerialNumberStatus
    {
        /// <summary>
        /// The un available
        /// </summary>
        UnAvailable = -1,

        /// <summary>
        /// The available
        /// </summary>
        Available = 0,

        /// <summary>
        /// The sold
        /// </summary>
        Sold = 1,

        /// <summary>
        /// The offline
        /// </summary>
        Offline = 2
    };
}

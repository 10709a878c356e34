namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// Values 0 to 10 are contiguous, then SalesReturn jumps to 99, so casting 11 to 98 gives
    /// undefined values. Unknown 0 is the default, so an unset transfer reads as Unknown.
    /// </summary>
    public enum TransferType
    {
        /// <summary>
        /// The unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The po inventory transfer
        /// </summary>
        POInventoryTransfer = 1,

        /// <summary>
        /// The return to offline
        /// </summary>
        ReturnToOffline = 2,

        /// <summary>
        /// The transfer out
        /// </summary>
        TransferOut = 3,

        /// <summary>
        /// The main offline
        /// </summary>
        MainOffline = 4,

        /// <summary>
        /// The manual adjustment
        /// </summary>
        ManualAdjustment = 5,

        /// <summary>
        /// The quick assist
        /// </summary>
        QuickAssist = 6,

        /// <summary>
        /// The physical inventory adjustment
        /// </summary>
        PhysicalInventoryAdjustment = 7,

        /// <summary>
        /// The hq adjustment
        /// </summary>
        HQAdjustment = 8,

        /// <summary>
        /// The parent child adjustment
        /// </summary>
        ParentChildAdjustment = 9,

        /// <summary>
        /// The kit component transfer
        /// </summary>
        KitComponentTransfer = 10,

        /// <summary>
        /// The sales return
        /// </summary>
        SalesReturn = 99
    }
}

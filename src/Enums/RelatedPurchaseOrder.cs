/*
 * Byte enum of nineteen purchase order related names, implicitly numbered from Store 1 to
 * SupplierDiscounts 19, followed by int enums for order kinds and statuses whose explicit values
 * sometimes skip numbers.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedPurchaseOrder : byte
    {
        Store = 1,
        Supplier,
        Currency,
        PurchaseOrderEntries,
        OtherStore,
        OtherPO,
        ParentPO,
        RootPO,
        OriginPO,
        PaymentTerm,
        Purchaser,
        UoM,
        PurchaseOrderReceipt,
        PurchaseOrderInvoice,
        PurchaseOrderEntryDetails,
        PurchaseOrderReceiptEntries,
        PurchaseOrderInvoiceEntries,
        Charges,
        SupplierDiscounts
    }

    /// <summary>
    /// Six order kinds with consecutive values 0 to 5.
    /// </summary>
    public enum POType
    {
        PurchaseOrder = 0,
        PurchaseOrderGeneratedFromCentral = 1,
        TransferIn = 2,
        TransferOut = 3,
        TransferInCreatedFromCentral = 4,
        TransferOutCreatedFromCentral = 5
    }

    public enum OrderType
    {
        Purchase = 0,
        Return = 1,
        TransferIn = 2,
        TransferOut = 3
    }

    public enum PurchaseOrderStatus
    {
        Open = 0,
        Partial = 1,
        Closed = 2
    }

    public enum OrderInvoiceStatus
    {
        Open = 0,
        Partial = 1,
        /// <summary>
        /// Posted is 5, not 2, so values 2 to 4 are unused here.
        /// </summary>
        Posted = 5
    }

    public enum OrderDeliveryStatus
    {
        Open = 0,
        Partial = 1,
        Closed = 2,
        /// <summary>
        /// Completed is 5 after Closed 2, leaving 3 and 4 unused.
        /// </summary>
        Completed = 5
    }

    public enum OrderDiscrepancyStatus
    {
        None = 0,
        NoneResolved = 1,
        ActionRequired = 2,
        /// <summary>
        /// InProgress is 4, so value 3 is skipped.
        /// </summary>
        InProgress = 4
    }

    public enum OrderSourceType
    {
        Store = 0,
        StockTake = 1,
        Offline = 2,
        /// <summary>
        /// Rms is 9, leaving values 3 to 8 unused.
        /// </summary>
        Rms = 9
    }
}

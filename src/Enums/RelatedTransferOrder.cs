/*
 * Same nineteen names in the same order as RelatedPurchaseOrder, numbered 1 to 19, with
 * TransferOrder in place of PurchaseOrder.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    /// <summary>
    /// No underlying type is given, so the values are int rather than byte.
    /// </summary>
    public enum RelatedTransferOrder
    {
        Store = 1,
        Supplier,
        Currency,
        TransferOrderEntries,
        OtherStore,
        OtherPO,
        ParentPO,
        RootPO,
        OriginPO,
        PaymentTerm,
        Purchaser,
        UoM,
        TransferOrderReceipt,
        TransferOrderInvoice,
        TransferOrderEntryDetails,
        TransferOrderReceiptEntries,
        TransferOrderInvoiceEntries,
        Charges,
        SupplierDiscounts
    }
}

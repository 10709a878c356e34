using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// 1 --> M: Purchase Order --> Purchase Order Entries
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets Purchase Order Entries
        /// </summary>
        public ICollection<PurchaseOrderEntryModel> PurchaseOrderEntries { get; set; }
            = new HashSet<PurchaseOrderEntryModel>();
    }


    /// <summary>
    /// 1 --> M: Purchase Order --> Purchase Order Entry Details
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets Purchase Order Entry Details
        /// </summary>
        public ICollection<PurchaseOrderEntryDetailModel> PurchaseOrderEntryDetails { get; set; }
            = new HashSet<PurchaseOrderEntryDetailModel>();
    }


    /// <summary>
    /// 1 --> 1: POModel --> PurchaseOrderReceipt
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets PurchaseOrderReceipt
        /// </summary>
        public PurchaseOrderReceiptModel PurchaseOrderReceipt { get; set; }
    }


    /// <summary>
    /// 1 --> M: POModel --> PurchaseOrderReceiptEntries
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets PurchaseOrderReceiptEntries
        /// </summary>
        public ICollection<PurchaseOrderReceiptEntryModel> PurchaseOrderReceiptEntries { get; set; }
            = new HashSet<PurchaseOrderReceiptEntryModel>();
    }



    /// <summary>
    /// 1 --> M: Purchase Order --> Purchase Order Invoice Entries
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets Purchase Order Invoice Entries
        /// </summary>
        public ICollection<PurchaseOrderInvoiceEntryModel> PurchaseOrderInvoiceEntries { get; set; }
            = new HashSet<PurchaseOrderInvoiceEntryModel>();
    }

    /// <summary>
    /// 1 --> 1: PurchaseOrderModel --> PurchaseOrderInvoice
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets PurchaseOrderInvoice
        /// </summary>
        public PurchaseOrderInvoiceModel PurchaseOrderInvoice { get; set; }
    }


    /// <summary>
    /// 1->>M: PurchaseOrderModel -->> ChargeModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets ChargeModel
        /// </summary>
        public ICollection<ChargeModel> Charges { get; set; }
            = new HashSet<ChargeModel>();
    }


    /// <summary>
    /// M-->>1: PurchaseOrderModel-->>StoreModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets StoreModel/DestinationStore
        /// This is the store to which you are ordering the items. 
        /// The StoreID should match the StoreID of the specific store you're tied to, to ensure that things don’t get lost in space.  
        /// The supplier is automatically selected based on the item line codes.  This should be updated anyways to ensure that the correct supplier is selected.
        /// </summary>
        public StoreModel Store { get; set; }
    }


    /// <summary>
    /// M-->>1: PurchaseOrderModel-->>SupplierModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets Supplier
        /// </summary>
        public SupplierModel Supplier { get; set; }
    }


    /// <summary>
    /// M-->>1: PurchaseOrder-->>SupplierDiscountModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets SupplierDiscounts
        /// </summary>
        public ICollection<SupplierDiscountModel> SupplierDiscounts { get; set; }
            = new HashSet<SupplierDiscountModel>();
    }  


    /// <summary>
    /// M-->>1: PurchaseOrderModel-->>ShipViaModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets ShipViaModel
        /// </summary>
        public ShipViaModel ShipViaModel { get; set; }
    }


    /// <summary>
    /// PurchaseOrderModel-->>UoMModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets UoMs
        /// </summary>
        public ICollection<UoMModel> UoMs { get; set; }
            = new HashSet<UoMModel>();
        
    }


    /// <summary>
    /// 1->>M: PurchaseOrderModel->>InventoryTransferLogModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets InventoryTransferLogs
        /// </summary>
        public ICollection<InventoryTransferLogModel> InventoryTransferLogs { get; set; }
            = new HashSet<InventoryTransferLogModel>();
    }


    /// <summary>
    /// 1-->>M : POModel-->>StoreModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets StoreModel
        /// This is your store - or your current store that your management portal is tied to.
        /// </summary>
        public StoreModel OtherStore { get; set; }
    }


    /// <summary>
    /// M-->>1: PurchaseOrderModel-->>CurrencyModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets CurrencyModel
        /// </summary>
        public CurrencyModel Currency { get; set; }
    }


    /// <summary>
    /// M-->>1: PurchaseOrderModel-->>PurchaseOrderModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets OtherPO
        /// </summary>
        public PurchaseOrderModel OtherPO { get; set; }

        /// <summary>
        /// Get or sets ParentPO
        /// </summary>
        public PurchaseOrderModel ParentPO { get; set; }

        /// <summary>
        /// Get or sets RootPO
        /// </summary>
        public PurchaseOrderModel RootPO { get; set; }

        /// <summary>
        /// Get or sets OriginPO
        /// </summary>
        public PurchaseOrderModel OriginPO { get; set; }
    }


    /// <summary>
    /// M-->>1: PurchaseOrderModel-->>PaymentTerm
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets PaymentTerm
        /// </summary>
        public PaymentTermModel PaymentTerm { get; set; }
    }


    /// <summary>
    /// M-->>1: PurchaseOrderModel-->>PurchaserModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets PurchaserModel
        /// </summary>
        public PurchaserModel Purchaser { get; set; }
    }


    /// <summary>
    /// 1 --> 1: PurchaseOrderModel --> PODOrder
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Get or sets PODOrder
        /// </summary>
        internal PODOrderModel PODOrder { get; set; }
            = new PODOrderModel();

        /// <summary>
        /// Get or sets PODOrderEntries
        /// </summary>
        internal ICollection<PODOrderEntryModel> PODOrderEntries { get; set; }
            = new HashSet<PODOrderEntryModel>();
    }
}

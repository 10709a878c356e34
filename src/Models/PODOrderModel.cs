using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Purchase order document model
    /// </summary>
    [Table("POD_Order")]
    internal class PODOrderModel : SynchronizableModel
    {
        #region Columns

        /// <summary>
        /// The internal identification (unique)
        /// </summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        /// <summary>
        /// The last time the document was updated
        /// </summary>
        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;

        /// <summary>
        /// The document number of the purchase order
        /// </summary>
        [Column("Number")]
        public String Number { get; set; } = "";

        /// <summary>
        /// The date the purchase order document was created
        /// </summary>
        [Column("DateCreated")]
        public DateTime DateCreated { get; set; } = DateTime.Now;

        /// <summary>
        /// The date of the order
        /// </summary>
        [Column("OrderDate")]
        public DateTime OrderDate { get; set; } = DateTime.Now;

        /// <summary>
        /// The date the products are required to be received
        /// </summary>
        [Column("RequiredDate")]
        public DateTime RequiredDate { get; set; } = DateTime.Now;

        /// <summary>
        /// A external reference identification of the purchase order
        /// </summary>
        [Column("Reference")]
        public string Reference { get; set; } = "";

        /// <summary>
        /// The address that the purchase order should be delivered to.
        /// </summary>
        [Column("AddrTo")]
        public String AddrTo { get; set; } = "";

        /// <summary>
        /// The destination ship to address on the purchase order document. ie: street name
        /// </summary>
        [Column("ShipTo")]
        public String ShipTo { get; set; } = "";

        /// <summary>
        /// The requisition contact for the purchase order document
        /// </summary>
        [Column("Requisitioner")]
        public String Requisitioner { get; set; } = "";

        /// <summary>
        /// The free on board point by the supplier for the order on the supplier end
        /// </summary>
        [Column("FOBPoint")]
        public String FOBPoint { get; set; } = "";

        /// <summary>
        /// The freight of the shipment from the supplier for this purchase order
        /// </summary>
        [Column("Freight")]
        public String Freight { get; set; } = "";

        /// <summary>
        /// A free text comment for the purchase order
        /// </summary>
        [Column("Comment")]
        public String Comment { get; set; } = "";

        /// <summary>
        /// External document number of the purchase order
        /// </summary>
        [Column("ExternalDocNo")]
        public String ExternalDocNo { get; set; } = "";

        /// <summary>
        /// The suppliers primary invoice number for this purchase order
        /// </summary>
        [Column("SupplierDocNo")]
        public String SupplierDocNo { get; set; } = "";

        /// <summary>
        /// The suppliers primary delivery number for this purchase order
        /// </summary>
        [Column("SupplierDelNo")]
        public String SupplierDelNo { get; set; } = "";

        /// <summary>
        /// The supplier invoice number
        /// </summary>
        [Column("SupplierInvNo")]
        public String SupplierInvNo { get; set; } = "";

        /// <summary>
        /// The supplier posting comment
        /// </summary>
        [Column("PostingComment")]
        public String PostingComment { get; set; } = "";


        #endregion Columns

        #region Properties
        /// <summary>
        /// StoreID sits in the Properties region but is still a mapped column. It holds the key
        /// that the Store navigation follows.
        /// </summary>
        [Column("StoreID")]
        [ForeignKey("StoreModel.ID")]
        public int StoreID { get; set; }
        
        /// <summary>
        /// Link
        /// </summary>
        [Column("LinkID")]
        public int LinkID { get; set; }

        /// <summary>
        /// RmsID is the key of the linked PurchaseOrderModel, and the PurchaseOrder navigation
        /// follows it. On a new order it is 0 until it is set.
        /// </summary>
        [Column("RmsID")]
        [ForeignKey("PurchaseOrderModel.ID")]
        public int RmsID { get; set; }

        /// <summary>
        /// The type of the order document
        /// </summary>
        [Column("DocType")]
        public OrderType DocType { get; set; }

        /// <summary>
        /// The enum is stored as its underlying integer, so renumbering OrderSourceType members
        /// changes the meaning of rows that are already saved.
        /// </summary>
        [Column("DocSource")]
        public OrderSourceType DocSource { get; set; }

        /// <summary>
        /// DocOption is a plain integer. No enum or lookup is declared for it here.
        /// </summary>
        [Column("DocOption")]
        public int DocOption { get; set; }

        /// <summary>
        /// The order status of the purchase order
        /// </summary>
        [Column("Status")]
        public PurchaseOrderStatus Status { get; set; }

        /// <summary>
        /// The delivery status of the document
        /// </summary>
        [Column("DelStatus")]
        public OrderDeliveryStatus DelStatus { get; set; }

        /// <summary>
        /// The invoice status of the document
        /// </summary>
        [Column("InvStatus")]
        public OrderInvoiceStatus InvStatus { get; set; }

        /// <summary>
        /// The allocation identification for the purchase order
        /// </summary>
        [Column("AllocationID")]
        public int AllocationID { get; set; }

        /// <summary>
        /// The supplier of the purchase order
        /// </summary>
        [Column("SupplierID")]
        [ForeignKey("SupplierModel.ID")]
        public Int32 SupplierID { get; set; }

        /// <summary>
        /// SupplierTaxID is stored as an integer without a foreign key or navigation.
        /// </summary>
        [Column("SupplierTaxID")]
        public int SupplierTaxID { get; set; }

        /// <summary>
        /// The date which the purchase order was placed with the supplier
        /// </summary>
        [Column("DatePlaced")]
        public DateTime? DatePlaced { get; set; }

        /// <summary>
        /// The location where the stock is to be recieved
        /// </summary>
        [Column("LocationType")]
        public OrderLocationType LocationType { get; set; }

        /// <summary>
        /// LocationID is read together with LocationType, which tells what kind of location this
        /// identifier refers to.
        /// </summary>
        [Column("LocationID")]
        public Int32 LocationID { get; set; }

        /// <summary>
        /// PurchaserID holds the key that the Purchaser navigation follows.
        /// </summary>
        [Column("PurchaserID")]
        [ForeignKey("PurchaserModel.ID")]
        public int PurchaserID { get; set; }

        /// <summary>
        /// ShipViaID has no navigation on this model, so any related record must be loaded
        /// separately.
        /// </summary>
        [Column("ShipViaID")]
        public int ShipViaID { get; set; }

        /// <summary>
        /// PayTermID holds the key that the PaymentTerm navigation follows.
        /// </summary>
        [Column("PayTermID")]
        [ForeignKey("PaymentTermModel.ID")]
        public int PayTermID { get; set; }

        /// <summary>
        /// CurrencyID holds the key that the Currency navigation follows. ExchangeRate is stored
        /// alongside it for this order.
        /// </summary>
        [Column("CurrencyID")]
        [ForeignKey("CurrencyModel.ID")]
        public int CurrencyID { get; set; }

        /// <summary>
        /// ExchangeRate is a double while the amounts are Decimal. Combining them needs an explicit
        /// conversion, and a double cannot hold most decimal fractions exactly.
        /// </summary>
        [Column("ExchangeRate")]
        public double ExchangeRate { get; set; }

        /// <summary>
        /// InvDiscMode decides how InvDiscValue is interpreted. Change the two together.
        /// </summary>
        [Column("InvDiscMode")]
        public InvoiceDiscountMode InvDiscMode { get; set; }

        /// <summary>
        /// InvDiscValue is a double. Using it with the Decimal totals needs an explicit conversion,
        /// as with ExchangeRate.
        /// </summary>
        [Column("InvDiscValue")]
        public double InvDiscValue { get; set; }

        /// <summary>
        /// This date is nullable, so null means no supplier delivery date is stored.
        /// </summary>
        [Column("SupplierDelDate")]
        public DateTime? SupplierDelDate { get; set; }

        /// <summary>
        /// This date is nullable, so null means no supplier invoice date is stored.
        /// </summary>
        [Column("SupplierInvDate")]
        public DateTime? SupplierInvDate { get; set; }

        /// <summary>
        /// SupplierInvAmt is not nullable and starts at 0. A stored zero cannot be told apart from
        /// an amount that was never entered.
        /// </summary>
        [Column("SupplierInvAmt")]
        public Decimal SupplierInvAmt { get; set; }

        /// <summary>
        /// The total price of the order
        /// </summary>
        [Column("TotalAmount")]
        public Decimal TotalAmount { get; set; }

        /// <summary>
        /// The total tax of the order
        /// </summary>
        [Column("TotalTax")]
        public Decimal TotalTax { get; set; }

        /// <summary>
        /// The type of the purchase order document
        /// </summary>
        [Column("POType")]
        public POType POType { get; set; }

        /// <summary>
        /// The remote / client store
        /// </summary>
        public StoreModel Store { get; set; }

        /// <summary>
        /// Foreign key relationship to internal purchase order 
        /// </summary>
        public PurchaseOrderModel PurchaseOrder { get; set; }

        /// <summary>
        /// The supplier the merchandise is purchased from
        /// </summary>
        public SupplierModel Supplier { get; set; }

        /// <summary>
        /// The purchaser of the order
        /// </summary>
        public PurchaserModel Purchaser { get; set; }

        /// <summary>
        /// The payment terms of the order
        /// </summary>
        public PaymentTermModel PaymentTerm { get; set; }

        /// <summary>
        /// The currency of the order
        /// </summary>
        public CurrencyModel Currency { get; set; }

        /// <summary>
        /// PODOrderEntries is not initialised and not virtual. It stays null on a new order and
        /// after a query that does not load it, so assign it or check for null before use.
        /// </summary>
        public ICollection<PODOrderEntryModel> PODOrderEntries { get; set; }
        #endregion Properties
    }
}

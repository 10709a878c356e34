/*
 * Maps one invoice header of the POD_Invoice table. It holds the supplier invoice number and date,
 * addresses, status and document codes, exchange rate, invoice discount settings and totals.
 * Navigation properties lead to the supplier, purchaser, payment term, currency, store and the
 * originating order. Line rows in PurchaseOrderInvoiceEntryModel point back here through their
 * InvoiceID.
 */
using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POD_Invoice")]
    public class PurchaseOrderInvoiceModel : SynchronizableModel
    {
        /// <summary>
        /// LastUpdated, DateCreated, DatePosted and SupplierInvDate all start at construction time
        /// rather than DateTime.MinValue, so they carry a real date even when a caller never sets
        /// them.
        /// </summary>
        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;

        [Column("Number")]
        public string Number { get; set; } = "";

        [Column("DateCreated")]
        public DateTime DateCreated { get; set; } = DateTime.Now;

        [Column("DatePosted")]
        public DateTime DatePosted { get; set; } = DateTime.Now;

        [Column("Reference")]
        public string Reference { get; set; } = "";

        [Column("AddrTo")]
        public string AddrTo { get; set; } = "";

        [Column("ShipTo")]
        public string ShipTo { get; set; } = "";

        [Column("ExternalDocNo")]
        public string ExternalDocNo { get; set; } = "";

        [Column("SupplierInvNo")]
        public string SupplierInvNo { get; set; } = "";

        [Column("SupplierInvDate")]
        public DateTime SupplierInvDate { get; set; } = DateTime.Now;

        [Column("Comment")]
        public string Comment { get; set; } = "";

        public SupplierModel Supplier { get; set; }
        public PurchaserModel Purchaser { get; set; }
        public PaymentTermModel PaymentTerm { get; set; }
        public CurrencyModel Currency { get; set; }
        public StoreModel Store { get; set; }
        /// <summary>
        /// Internal navigation to the order named by OrderID; it is not reachable from outside the
        /// assembly.
        /// </summary>
        internal PODOrderModel PODOrderModel { get; set; }

        public PurchaseOrderInvoiceModel() { }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("DocType")]
        public int DocType { get; set; }

        [Column("DocOption")]
        public int DocOption { get; set; }

        [Column("Status")]
        public int Status { get; set; }

        [ForeignKey("PODOrderModel.ID")]
        [Column("OrderID")]
        public int OrderID { get; set; }

        /// <summary>
        /// OrderNo is an int column distinct from the OrderID foreign key.
        /// </summary>
        [Column("OrderNo")]
        public int OrderNo { get; set; }

        [ForeignKey("SupplierModel.ID")]
        [Column("SupplierID")]
        public int SupplierID { get; set; }

        [Column("SupplierTaxID")]
        public int SupplierTaxID { get; set; }

        [Column("UserID")]
        public int UserID { get; set; }

        [ForeignKey("PurchaserModel.ID")]
        [Column("PurchaserID")]
        public int PurchaserID { get; set; }

        [ForeignKey("PaymentTermModel.ID")]
        [Column("PayTermID")]
        public int PayTermID { get; set; }

        [ForeignKey("CurrencyModel.ID")]
        [Column("CurrencyID")]
        public int CurrencyID { get; set; }

        /// <summary>
        /// ExchangeRate and InvDiscValue are double while the amount columns are decimal, so mixing
        /// them in arithmetic needs an explicit cast.
        /// </summary>
        [Column("ExchangeRate")]
        public double ExchangeRate { get; set; }

        /// <summary>
        /// Stored as the InvoiceDiscountMode enum, while DocType, DocOption and Status stay plain
        /// ints.
        /// </summary>
        [Column("InvDiscMode")]
        public InvoiceDiscountMode InvDiscMode { get; set; }

        [Column("InvDiscValue")]
        public double InvDiscValue { get; set; }

        [Column("SupplierInvAmt")]
        public decimal SupplierInvAmt { get; set; }

        [Column("TotalAmount")]
        public decimal TotalAmount { get; set; }

        [Column("TotalTax")]
        public decimal TotalTax { get; set; }

        /// <summary>
        /// Unlike the other ID columns it carries no ForeignKey attribute, even though a Store
        /// navigation property exists.
        /// </summary>
        [Column("StoreID")]
        public int StoreID { get; set; }
    }
}

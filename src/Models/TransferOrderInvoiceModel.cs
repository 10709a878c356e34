/*
 * Maps the header of a transfer order invoice to the POD_Invoice table, with supplier, purchaser,
 * payment term, currency and store references, totals and discount settings; its lines are
 * TransferOrderInvoiceEntryModel rows whose InvoiceID points here. Strings default to empty and
 * the three dates to construction time, so a new invoice has no null text or date fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POD_Invoice")]
    public class TransferOrderInvoiceModel : SynchronizableModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;

        [Column("DocType")]
        public int DocType { get; set; }

        [Column("DocOption")]
        public int DocOption { get; set; }

        [Column("Status")]
        public int Status { get; set; }

        /// <summary>
        /// OrderID is the foreign key behind the internal PODOrderModel navigation, while OrderNo
        /// is kept as a separate int.
        /// </summary>
        [ForeignKey("PODOrderModel.ID")]
        [Column("OrderID")]
        public int OrderID { get; set; }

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

        [ForeignKey("PaymentTermModel.ID")]
        [Column("PayTermID")]
        public int PayTermID { get; set; }

        [ForeignKey("CurrencyModel.ID")]
        [Column("CurrencyID")]
        public int CurrencyID { get; set; }

        /// <summary>
        /// Stored as double and left at 0 unless set; nothing here converts TotalAmount with it.
        /// </summary>
        [Column("ExchangeRate")]
        public double ExchangeRate { get; set; }

        /// <summary>
        /// Governs how InvDiscValue is read; the two are stored side by side and no discount is
        /// applied in this class.
        /// </summary>
        [Column("InvDiscMode")]
        public InvoiceDiscountMode InvDiscMode { get; set; }

        [Column("InvDiscValue")]
        public double InvDiscValue { get; set; }

        /// <summary>
        /// SupplierInvAmt, TotalAmount and TotalTax are stored values only; no code here sums the
        /// invoice entries into them.
        /// </summary>
        [Column("SupplierInvAmt")]
        public decimal SupplierInvAmt { get; set; }

        [Column("TotalAmount")]
        public decimal TotalAmount { get; set; }

        [Column("TotalTax")]
        public decimal TotalTax { get; set; }

        [Column("Comment")]
        public string Comment { get; set; } = "";

        /// <summary>
        /// StoreID has no ForeignKey attribute, unlike the other reference columns, though the
        /// Store navigation is declared below.
        /// </summary>
        [Column("StoreID")]
        public int StoreID { get; set; }

        

        public SupplierModel Supplier { get; set; }

        public PurchaserModel Purchaser { get; set; }

        public PaymentTermModel PaymentTerm { get; set; }

        public CurrencyModel Currency { get; set; }

        public StoreModel Store { get; set; }

        /// <summary>
        /// Internal, so code outside this assembly cannot reach the linked order through this
        /// property.
        /// </summary>
        internal PODOrderModel PODOrderModel { get; set; }
    }
}

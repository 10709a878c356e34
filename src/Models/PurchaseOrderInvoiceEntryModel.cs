/*
 * Maps one line of the POD_InvoiceEntry table, carrying quantities, several unit-cost variants and
 * links. The links lead back to the invoice, to the originating order entry, to a receipt entry
 * and to another invoice entry of this same type. Most links pair an int column with a navigation
 * property under the same ForeignKey name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POD_InvoiceEntry")]
    public class PurchaseOrderInvoiceEntryModel : SynchronizableModel
    {
        /// <summary>
        /// Defaults to construction time; nothing here refreshes it on later changes.
        /// </summary>
        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;

        [Column("OrderNumber")]
        public string OrderNumber { get; set; } = "";

        [Column("Description")]
        public string Description { get; set; } = "";

        [Column("Comment")]
        public string Comment { get; set; } = "";

        public PurchaseOrderInvoiceEntryModel() { }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [ForeignKey("PurchaseOrderInvoiceModel.ID")]
        [Column("InvoiceID")]
        public int InvoiceID { get; set; }

        /// <summary>
        /// LineType and EntryType are plain ints here, while PODOrderEntryModel types the same
        /// columns as OrderLineType and OrderEntryType, so copying between the two needs a cast.
        /// </summary>
        [Column("LineType")]
        public int LineType { get; set; }

        [Column("LineNumber")]
        public int LineNumber { get; set; }

        [Column("EntryType")]
        public int EntryType { get; set; }

        [Column("EntryID")]
        public int EntryID { get; set; }

        [ForeignKey("ItemTaxModel.ID")]
        [Column("ItemTaxID")]
        public int ItemTaxID { get; set; }

        [ForeignKey("UoMModel.ID")]
        [Column("UOMID")]
        public int UOMID { get; set; }

        [Column("Quantity")]
        public double Quantity { get; set; }

        [Column("QtyReceived")]
        public double QtyReceived { get; set; }

        [Column("QtyPerUOM")]
        public double QtyPerUOM { get; set; }

        [Column("UnitCost")]
        public decimal UnitCost { get; set; }

        [Column("LineDiscRate")]
        public double LineDiscRate { get; set; }

        [Column("UnitCharge")]
        public decimal UnitCharge { get; set; }

        [Column("UnitCostRMS")]
        public decimal UnitCostRMS { get; set; }

        [Column("UnitCostInv")]
        public decimal UnitCostInv { get; set; }

        [Column("OrderType")]
        public int OrderType { get; set; }

        [ForeignKey("PODOrderEntryModel.ID")]
        [Column("OrderEntryID")]
        public int OrderEntryID { get; set; }

        /// <summary>
        /// The property name differs from its column name PurchaseOrderReceiptEntryID, so queries
        /// against the table must use the column name.
        /// </summary>
        [ForeignKey("PurchaseOrderReceiptEntryModel.ID")]
        [Column("PurchaseOrderReceiptEntryID")]
        public int ReceiptEntryID { get; set; }

        /// <summary>
        /// Points at another row of this same table, reachable through the
        /// PurchaseOrderInvoiceEntry navigation property.
        /// </summary>
        [ForeignKey("PurchaseOrderInvoiceEntryModel.ID")]
        [Column("InvoiceEntryID")]
        public int InvoiceEntryID { get; set; }

        /// <summary>
        /// An int here, but a bool on PODOrderEntryModel.
        /// </summary>
        [Column("BIDPrice")]
        public int BIDPrice { get; set; }

        /// <summary>
        /// Has a store foreign key but, unlike the order entry, no Store navigation property.
        /// </summary>
        [Column("StoreID")]
        [ForeignKey("StoreModel.ID")]
        public int StoreID { get; set; }

        [ForeignKey("PurchaseOrderInvoiceModel.ID")]
        public PurchaseOrderInvoiceModel PurchaseOrderInvoice { get; set; }

        [ForeignKey("ItemTaxModel.ID")]
        public ItemTaxModel ItemTax { get; set; }

        [ForeignKey("UoMModel.ID")]
        public UoMModel UoM { get; set; }

        [ForeignKey("PurchaseOrderReceiptEntryModel.ID")]
        public PurchaseOrderReceiptEntryModel PurchaseOrderReceiptEntry { get; set; }

        [ForeignKey("PurchaseOrderInvoiceEntryModel.ID")]
        public PurchaseOrderInvoiceEntryModel PurchaseOrderInvoiceEntry { get; set; }

        [ForeignKey("PODOrderEntryModel.ID")]
        public PODOrderEntryModel PODOrderEntry { get; set; }
    }
}

/*
 * Maps one line of a transfer order invoice to the POD_InvoiceEntry table, pointing up to its
 * invoice by InvoiceID and across to the order entry, receipt entry and another invoice entry it
 * relates to. Values are plain columns, and nothing here derives one from another.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POD_InvoiceEntry")]
    public class TransferOrderInvoiceEntryModel : SynchronizableModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [ForeignKey("TransferOrderInvoiceModel.ID")]
        [Column("InvoiceID")]
        public int InvoiceID { get; set; }

        /// <summary>
        /// LineType and EntryType are raw ints here, whereas TransferOrderEntryModel exposes them
        /// as OrderLineType and OrderEntryType enums, so copying between the two needs a cast.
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

        [Column("OrderNumber")]
        public string OrderNumber { get; set; } = "";

        [Column("Description")]
        public string Description { get; set; } = "";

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

        /// <summary>
        /// UnitCharge, UnitCostRMS and UnitCostInv are stored beside UnitCost as separate decimals;
        /// nothing here computes one from another.
        /// </summary>
        [Column("UnitCharge")]
        public decimal UnitCharge { get; set; }

        [Column("UnitCostRMS")]
        public decimal UnitCostRMS { get; set; }

        [Column("UnitCostInv")]
        public decimal UnitCostInv { get; set; }

        /// <summary>
        /// Defaults to the time the object is constructed.
        /// </summary>
        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } =  DateTime.Now;

        [Column("OrderType")]
        public int OrderType { get; set; }

        /// <summary>
        /// Links the invoice line to a PODOrderEntryModel, the same type a TransferOrderEntryModel
        /// keeps internally.
        /// </summary>
        [ForeignKey("PODOrderEntryModel.ID")]
        [Column("OrderEntryID")]
        public int OrderEntryID { get; set; }

        /// <summary>
        /// The C# name drops the Purchase prefix of its PurchaseOrderReceiptEntryID column.
        /// </summary>
        [ForeignKey("TransferOrderReceiptEntryModel.ID")]
        [Column("PurchaseOrderReceiptEntryID")]
        public int ReceiptEntryID { get; set; }

        /// <summary>
        /// Points to a row of this same table.
        /// </summary>
        [ForeignKey("TransferOrderInvoiceEntryModel.ID")]
        [Column("InvoiceEntryID")]
        public int InvoiceEntryID { get; set; }

        /// <summary>
        /// An int here, while TransferOrderEntryModel exposes BIDPrice as bool.
        /// </summary>
        [Column("BIDPrice")]
        public int BIDPrice { get; set; }

        [Column("StoreID")]
        [ForeignKey("StoreModel.ID")]
        public int StoreID { get; set; }

        [Column("Comment")]
        public string Comment { get; set; } = "";

        [ForeignKey("TransferOrderInvoiceModel.ID")]
        public TransferOrderInvoiceModel TransferOrderInvoice { get; set; }

        [ForeignKey("ItemTaxModel.ID")]
        public ItemTaxModel ItemTax { get; set; }

        [ForeignKey("UoMModel.ID")]
        public UoMModel UoM { get; set; }

        [ForeignKey("TransferOrderReceiptEntryModel.ID")]
        public TransferOrderReceiptEntryModel TransferOrderReceiptEntry { get; set; }

        /// <summary>
        /// Self-referencing navigation paired with InvoiceEntryID.
        /// </summary>
        [ForeignKey("TransferOrderInvoiceEntryModel.ID")]
        public TransferOrderInvoiceEntryModel TransferOrderInvoiceEntry { get; set; }

        [ForeignKey("PODOrderEntryModel.ID")]
        public PODOrderEntryModel PODOrderEntry { get; set; }
    }
}

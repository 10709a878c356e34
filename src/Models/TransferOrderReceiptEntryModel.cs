/*
 * Maps a row of the POD_ReceiptEntry table: one line of a transfer order receipt, with quantities,
 * costs and links to store, receipt, order entry, item tax and unit of measure. There is no
 * constructor. String columns start empty through initializers, while numeric, flag and navigation
 * members keep their language defaults.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POD_ReceiptEntry")]
    public class TransferOrderReceiptEntryModel
    {
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("StoreID")]
        public int StoreID { get; set; }

        [Column("LinkID")]
        public int LinkID { get; set; }

        [Column("ReceiptID")]
        public int ReceiptID { get; set; }

        [Column("LineNumber")]
        public int LineNumber { get; set; }

        [Column("EntryType")]
        public int EntryType { get; set; }

        [Column("EntryID")]
        public int EntryID { get; set; }

        [Column("ItemTaxID")]
        public int ItemTaxID { get; set; }

        [Column("UOMID")]
        public int UOMID { get; set; }

        /// <summary>
        /// Quantities and the discount rate are doubles, while unit costs are decimals.
        /// </summary>
        [Column("Quantity")]
        public double Quantity { get; set; }

        [Column("QtyInvoiced")]
        public double QtyInvoiced { get; set; }

        /// <summary>
        /// Factor per unit of measure, kept beside UOMID.
        /// </summary>
        [Column("QtyPerUOM")]
        public double QtyPerUOM { get; set; }

        [Column("UnitCost")]
        public decimal UnitCost { get; set; }

        [Column("LineDiscRate")]
        public double LineDiscRate { get; set; }

        [Column("UnitCostRMS")]
        public decimal UnitCostRMS { get; set; }

        [Column("UnitCostInv")]
        public decimal UnitCostInv { get; set; }

        [Column("OrderEntryID")]
        public int OrderEntryID { get; set; }

        [Column("InventoryOfflineID")]
        public int InventoryOfflineID { get; set; }

        [Column("Correction")]
        public bool Correction { get; set; }

        [Column("BIDPrice")]
        public bool BIDPrice { get; set; }

        /// <summary>
        /// Initialized to an empty string, as are Comment and OrderNumber, so a new entry never
        /// holds null in these columns.
        /// </summary>
        [Column("Description")]
        public string Description { get; set; } = "";

        [Column("Comment")]
        public string Comment { get; set; } = "";

        public StoreModel Store { get; set; }

        /// <summary>
        /// Receipt this line belongs to; the receipt model's PODReceiptEntries collection lists
        /// entries of this type.
        /// </summary>
        public TransferOrderReceiptModel PODReceipt { get; set; }

        public PODOrderEntryModel Entry { get; set; }

        public ItemTaxModel ItemTax { get; set; }

        public UoMModel UOM { get; set; }

        [Column("OrderNumber")]
        public string OrderNumber { get; set; } = "";

    }
}

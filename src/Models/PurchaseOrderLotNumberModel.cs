/*
 * Maps one lot row of the POD_LotNumber table: a lot number with its quantity, optional expiry
 * date and source store, tied to an item and, through EntryID, to an order entry.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POD_LotNumber")]
    public class PurchaseOrderLotNumberModel : SynchronizableModel
    {
        [Column("LotNumber")]
        public string LotNumber { get; set; } = "";

        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;

        [Column("OrderNumber")]
        public string OrderNumber { get; set; } = "";

        public PurchaseOrderLotNumberModel() { }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [ForeignKey("POD_OrderEntry.ID")]
        [Column("EntryID")]
        public int EntryID { get; set; }

        [Column("LotId")]
        public int LotId { get; set; }

        [ForeignKey("ItemModel.ID")]
        [Column("ItemId")]
        public int ItemId { get; set; }

        [Column("Quantity")]
        public double Quantity { get; set; }

        /// <summary>
        /// Null means no expiry date is recorded; the other dates in these models default to the
        /// current time instead.
        /// </summary>
        [Column("ExpiryDate")]
        public DateTime? ExpiryDate { get; set; }

        [Column("LotHistoryID")]
        public int LotHistoryID { get; set; }

        [Column("FromStoreID")]
        public int FromStoreID { get; set; }

        public ItemModel Item { get; set; }
        /// <summary>
        /// Internal navigation to the order entry that EntryID names.
        /// </summary>
        internal PODOrderEntryModel PODOrderEntry { get; set; }
    }
}

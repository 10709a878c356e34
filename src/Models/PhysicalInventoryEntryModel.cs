/*
 * Each row links a store, an inventory period, a reason code and an item to the counted quantity.
 * Separate totals are kept for sales, returns, transfers in and out, adjustments, moves to and
 * from offline, and refreshes. Price and cost are decimal while the quantities are double, so
 * fractional counts fit. The constructor sets every column this class declares except the key to
 * zero, an empty string or null, so a new entry starts as a zero-valued record with no count time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Stores per item inventory count for a physical inventory period.
    /// </summary>
    [Table("PhysicalInventoryEntry")]
    public class PhysicalInventoryEntryModel : SynchronizableModel
    {
        public PhysicalInventoryEntryModel()
        {
            StoreId = 0;
            PhysicalInventoryId = 0;
            ReasonCodeId = 0;
            ItemId = 0;
            // Time of this count
            CountTime = null;
            BinLocation = string.Empty;
            // The M suffix makes 0.00 a decimal literal; without it the value is a double, which
            // does not convert implicitly to decimal.
            Price = 0.00M;
            Cost = 0.00M;
            QuantityCounted = 0;
            QuantitySold = 0;
            QuantityReturned = 0;
            QuantityXferIn = 0;
            QuantityXferOut = 0;
            QuantityAdjusted = 0;
            QuantityToOffline = 0;
            QuantityFromOffline = 0;
            QuantityRefreshed = 0;
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        // KEYS
        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        /// <summary>
        /// Holds the Id of the period this entry belongs to; PhysicalInventoryModel keeps the
        /// matching collection of entries.
        /// </summary>
        [ForeignKey("PhysicalInventoryModel.ID")]
        [Column("PhysicalInventoryID")]
        public int PhysicalInventoryId { get; set; }

        [ForeignKey("ReasonCodeModel.ID")]
        [Column("ReasonCodeID")]
        public int ReasonCodeId { get; set; }

        [ForeignKey("ItemModel.ID")]
        [Column("ItemID")]
        public int ItemId { get; set; }
        // KEYS END

        // Time of this count
        [Column("CountTime")]
        public DateTime? CountTime { get; set; }

        [Column("BinLocation")]
        public string BinLocation { get; set; }

        [Column("Price")]
        public decimal Price { get; set; }

        [Column("Cost")]
        public decimal Cost { get; set; }

        /// <summary>
        /// QuantityCounted holds the count itself. Each quantity column after it keeps one kind of
        /// movement apart instead of netting them into a single figure.
        /// </summary>
        [Column("QuantityCounted")]
        public double QuantityCounted { get; set; }

        [Column("QuantitySold")]
        public double QuantitySold { get; set; }

        [Column("QuantityReturned")]
        public double QuantityReturned { get; set; }

        [Column("QuantityXferIn")]
        public double QuantityXferIn { get; set; }

        [Column("QuantityXferOut")]
        public double QuantityXferOut { get; set; }

        [Column("QuantityAdjusted")]
        public double QuantityAdjusted { get; set; }

        [Column("QuantityToOffline")]
        public double QuantityToOffline { get; set; }

        [Column("QuantityFromOffline")]
        public double QuantityFromOffline { get; set; }

        [Column("QuantityRefreshed")]
        public double QuantityRefreshed { get; set; }

        public StoreModel Store { get; set; }

        public PhysicalInventoryModel PhysicalInventory { get; set; }

        public ReasonCodeModel ReasonCode { get; set; }

        public ItemModel Item { get; set; }
    }
}

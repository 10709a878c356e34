/*
 * Entity Framework mapping of one InventoryTransferLog row: a quantity of an item moved for a
 * store, with its reason code, cashier, cost, transfer type, batch number and reference ids.
 * Integer id properties map to the ID columns and sit beside navigation properties for the item,
 * store, reason code and cashier. The constructor sets five of the ids to zero, and every other
 * value starts at its CLR default.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("InventoryTransferLog")]
    public class InventoryTransferLogModel : CommonModel
    {
        public InventoryTransferLogModel()
        {
            ItemId = 0;
            SerialID = 0;
            StoreId = 0;
            ReasonCodeId = 0;
            CashierId = 0;
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [ForeignKey("ItemModel.ID")]
        [Column("ItemID")]
        public int ItemId { get; set; }

        /// <summary>
        /// SerialID is stored in the DetailID column, not in a column named after the property.
        /// </summary>
        [ForeignKey("SerialModel.ID")]
        [Column("DetailID")]
        public int SerialID { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        [Column("ReferenceID")]
        public int ReferenceId { get; set; }

        [ForeignKey("ReasonCodeModel.ID")]
        [Column("ReasonCodeID")]
        public int ReasonCodeId { get; set; }

        [ForeignKey("CashierModel.ID")]
        [Column("CashierID")]
        public int CashierId { get; set; }

        [Column("ReferenceEntryID")]
        public int ReferenceEntryId { get; set; }

        /// <summary>
        /// Quantity is a double, so fractional amounts can be stored.
        /// </summary>
        [Column("Quantity")]
        public double Quantity { get; set; }

        [Column("DateTransferred")]
        public DateTime DateTransferred { get; set; }

        /// <summary>
        /// The TransferType enum is stored in the Type column; Entity Framework saves enums as
        /// their underlying integer values.
        /// </summary>
        [Column("Type")]
        public TransferType Type { get; set; }

        [Column("Cost")]
        public decimal Cost { get; set; }

        [Column("BatchNumber")]
        public int BatchNumber { get; set; }

        [Column("ComputedQuantity")]
        public double ComputedQuantity { get; set; }

        public ItemModel Item { get; set; }

        public StoreModel Store { get; set; }

        public ReasonCodeModel ReasonCode { get; set; }

        public CashierModel Cashier { get; set; }
    }
}

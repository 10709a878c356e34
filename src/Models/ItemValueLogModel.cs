/*
 * Maps the ItemValueLog table. Each row records an amount for one item in one store changing from
 * OldAmount to NewAmount, tagged with a free-text AmountType and the LastUpdated time. With no
 * constructor declared, every property starts at its CLR default: zero for ids and amounts, and
 * null for strings and navigations.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("ItemValueLog")]
    public class ItemValueLogModel : CommonModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [ForeignKey("ItemModel.ID")]
        [Column("ItemID")]
        public int ItemID { get; set; }

        [Column("OldAmount")]
        public double OldAmount { get; set; }

        [Column("NewAmount")]
        public double NewAmount { get; set; }

        [Column("AmountType")]
        public string AmountType { get; set; }

        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreID { get; set; }

        [Column("SyncGUID")]
        public Guid SyncGUID { get; set; }

        public ItemModel Item { get; set; }

        public StoreModel Store { get; set; }
    }
}

/*
 * Maps a SupplierList row that pairs one item with one supplier. The row holds that supplier's
 * cost, minimum order, reorder number, master pack quantity and tax rate for the item. The class
 * carries the Obsolete attribute, so every reference to it compiles with a warning. The
 * constructor starts MasterPackQuantity at 1 rather than 0 and sets the other fields to zero or an
 * empty string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Obsolete("Will hide the class and make Many-to-Many collections in SupplierModel.SuppliedItems<SuppliedItemModel> and ItemModel.SupplierList<SuppliedItemModel>")]
    [Table("SupplierList")]
    public class SuppliedItemModel : CommonModel
    {
        public SuppliedItemModel()
        {
            ItemId = 0;
            MinimumOrder = 0;
            SupplierId = 0;
            Cost = 0;
            ReorderNumber = "";
            MasterPackQuantity = 1;
            TaxRate = 0;
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("MinimumOrder")]
        public double MinimumOrder { get; set; }

        [ForeignKey("ItemModel")]
        [Column("ItemID")]
        public int ItemId { get; set; }

        [ForeignKey("SupplierModel")]
        [Column("SupplierID")]
        public int SupplierId { get; set; }

        [Column("Cost")]
        public decimal Cost { get; set; }

        [Column("ReorderNumber")]
        public string ReorderNumber { get; set; }

        [Column("MasterPackQuantity")]
        public int MasterPackQuantity { get; set; }

        [Column("TaxRate")]
        public double TaxRate { get; set; }

        public ItemModel Item { get; set; }

        public SupplierModel Supplier { get; set; }
    }
}

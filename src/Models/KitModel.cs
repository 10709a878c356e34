/*
 * Maps a row of the Kit table, linking a kit item to a component item with a quantity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Design Database Type
    /// </summary>
    [Table("Kit")]
    public class KitModel : CommonModel
    {
        public KitModel()
        {
            KitItemId = 0;
            ComponentItemId = 0;
            Quantity = 0.0;
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        /// <summary>
        /// KitItemId and ComponentItemId both name ItemModel.ID, so both ids point into the same
        /// item table; each starts at 0.
        /// </summary>
        [ForeignKey("ItemModel.ID")]
        [Column("KitItemID")]
        public int KitItemId { get; set; }

        [ForeignKey("ItemModel.ID")]
        [Column("ComponentItemID")]
        public int ComponentItemId { get; set; }

        /// <summary>
        /// Quantity is a double and starts at 0.0, so a new row counts no component until set.
        /// </summary>
        [Column("Quantity")]
        public double Quantity { get; set; }

        public ItemModel Item { get; set; }

        public CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel ItemClassComponent { get; set; }
    }
}

/*
 * Maps one row of the QuantityDiscount table, with a generated ID and a description. Items starts
 * as an empty set of the linked items, so a new instance can be added to at once.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>A quantity discount; items point to it through QuantityDiscountID.</summary>
    [Table("QuantityDiscount")]
    public class QuantityDiscountModel : CommonModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        public ICollection<ItemModel> Items { get; set; } = new HashSet<ItemModel>();
    }
}

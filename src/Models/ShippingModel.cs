/*
 * Maps one row of the Shipping table: a generated ID, the tracking number and the owning StoreID.
 * It carries only that key, with no Store object.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>A shipping record of a store, known by its tracking number.</summary>
    [Table("Shipping")]
    public class ShippingModel : CommonModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("TrackingNumber")]
        public string TrackingNumber { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }
    }
}

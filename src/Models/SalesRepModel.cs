/*
 * Maps one row of the SalesRep table: generated ID, number, name and the owning StoreID. It also
 * has a Store object, which has no column of its own.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>A sales rep of a store; customers point to it through SalesRepID.</summary>
    [Table("SalesRep")]
    public class SalesRepModel : SynchronizableModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("Number")]
        public string Number { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }
        public StoreModel Store { get; set; }
    }
}

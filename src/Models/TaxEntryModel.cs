/*
 * Maps one row of the TaxEntry table, pairing a store (StoreID) with a sales tax (TaxID) under its
 * own generated ID. It holds only the two keys, with no object for either side.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>Links a sales tax to a store.</summary>
    [Table("TaxEntry")]
    public class TaxEntryModel : SynchronizableModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        [ForeignKey("SaleTaxModel.ID")]
        [Column("TaxID")]
        public int TaxId { get; set; }
    }
}

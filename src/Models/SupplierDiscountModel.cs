/*
 * Maps the POC_SupplierDiscount table: a supplier discount with a minimum quantity, a
 * unit-of-measure id and a start and end date. EntryID together with EntryType identifies what the
 * discount applies to, and navigation properties reach the item, the supplier and the unit of
 * measure. The constructor sets both dates to the local time at creation, EntryType to Standard
 * and the numbers to zero. Two events let subscribers act before and after a save.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POC_SupplierDiscount")]
    public class SupplierDiscountModel : SynchronizableModel
    {
        public SupplierDiscountModel()
        {
            EntryID = 0;
            EntryType = ItemType.Standard;
            SupplierID = 0;
            StartingDate = DateTime.Now;
            EndingDate = DateTime.Now;
            UOMID = 0;
            MinQuantity = 0;
            Discount = 0;
            HQId = 0;
        }

        public event CancelEventHandler SupplierDiscountEvent_Saving;
        public event SupplierDiscountEventSavedHandler SupplierDiscountEvent_Saved;


        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("EntryID")]
        public int EntryID { get; set; }

        [Column("EntryType")]
        public ItemType EntryType { get; set; }

        [Column("SupplierID")]
        public int SupplierID { get; set; }

        /// <summary>
        /// The date is nullable, but the constructor fills both dates, so null appears only when it
        /// is assigned or loaded that way.
        /// </summary>
        [Column("StartingDate")]
        public DateTime? StartingDate { get; set; }

        [Column("EndingDate")]
        public DateTime? EndingDate { get; set; }

        [Column("UOMID")]
        public int UOMID { get; set; }

        [Column("MinQuantity")]
        public double MinQuantity { get; set; }

        [Column("Discount")]
        public double Discount { get; set; }

        [Column("HQId")]
        public int HQId { get; set; }

        public ItemModel Item { get; set; }

        public SupplierModel Supplier { get; set; }

        public UoMModel UoM { get; set; }
    }
}

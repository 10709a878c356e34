/*
 * Maps one serial-number detail under a transfer order entry onto the PurchaseOrderEntryDetail
 * table, linking it to its store, serial record and parent entry.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("PurchaseOrderEntryDetail")]
    public class TransferOrderEntryDetailModel : SynchronizableModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("StoreID")]
        public int StoreID { get; set; }
        
        /// <summary>
        /// The parent entry's key is stored in the PurchaseOrderEntryID column.
        /// </summary>
        [Column("PurchaseOrderEntryID")]
        public int TransferOrderEntryID { get; set; }
        
        [Column("Status")]
        public int Status { get; set; }
        
        [Column("Date")]
        public System.DateTime Date { get; set; } =  System.DateTime.Now;

        [Column("SerialID")]
        public int SerialID { get; set; }

        /// <summary>
        /// Serial number strings default to empty rather than null.
        /// </summary>
        [Column("SerialNumber1")]
        public string SerialNumber1 { get; set; } = "";

        [Column("SerialNumber2")]
        public string SerialNumber2 { get; set; } = "";

        [Column("SerialNumber3")]
        public string SerialNumber3 { get; set; } = "";

        /// <summary>
        /// Maps to the DBTimeStamp column; the value is a plain int.
        /// </summary>
        [Column("DBTimeStamp")]
        public int InventoryOfflineID { get; set; }

        public SerialModel Serial { get; set; }

        public StoreModel Store { get; set; }

        public TransferOrderEntryModel TransferOrderEntry { get; set; }
    }
}

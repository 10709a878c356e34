/*
 * Maps a row of AR_AuditEntry, recording a UserID, a StoreID with its StoreModel navigation, a
 * StoreUserID and a TimeStamp.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("AR_AuditEntry")]
    public class ARAuditEntryModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("UserID")]
        public int UserID { get; set; }

        [Column("StoreID")]
        [ForeignKey("StoreModel.ID")]
        public int StoreID { get; set; }

        [Column("StoreUserID")]
        public int StoreUserID { get; set; }

        /// <summary>
        /// New entries default to the local clock time at construction, not to a UTC time.
        /// </summary>
        [Column("TimeStamp")]
        public DateTime TimeStamp { get; set; } = DateTime.Now;

        [ForeignKey("StoreModel.ID")]
        public StoreModel StoreModel { get; set; }
    }
}

/*
 * Maps a row of MELDADEX_CentralUserPasswordHistory: a password string stored against an HQUserID,
 * with a last-updated time and a SyncGuid.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("MELDADEX_CentralUserPasswordHistory")]
    public class MELDADEXCentralUserPasswordHistoryModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("HQUserID")]
        public int HQUserID { get; set; }

        [Column("Password")]
        public string Password { get; set; }

        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;
        
        /// <summary>
        /// Has no initializer, unlike ARBaseModel's, so a new row holds the default Guid until one
        /// is assigned.
        /// </summary>
        [Column("SyncGuid")]
        public Guid SyncGuid { get; set; }
    }

}

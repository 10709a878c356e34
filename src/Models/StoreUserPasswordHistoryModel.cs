/*
 * Maps a row of MELDADEX_StoreUserPasswordHistory: a password string stored against a
 * CashierAutoID, with a last-updated time and a SyncGuid.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("MELDADEX_StoreUserPasswordHistory")]
    public class StoreUserPasswordHistoryModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("CashierAutoID")]
        public int CashierAutoID { get; set; }

        /// <summary>
        /// Starts as an empty string, unlike the central history model, whose Password starts null.
        /// </summary>
        [Column("Password")]
        public string Password { get; set; } = "";

        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;
        
        [Column("SyncGuid")]
        public Guid SyncGuid { get; set; }
    }

}

/*
 * Maps a row of PasswordHistory: a password string and its last-updated time under an integer ID
 * key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("PasswordHistory")]
    public class PasswordHistoryModel
    {
        /// <summary>
        /// This key column lacks the identity type name that the other two password history tables
        /// declare.
        /// </summary>
        [Key]
        [Column("ID")]
        public int ID { get; set; }

        [Column("Password")]
        public string Password { get; set; }

        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;
    }
}

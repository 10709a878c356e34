/*
 * Maps a row of AR_AccountNetChange: an ID, a long Number, an AccountLedgerType, an Amount with
 * its AmountLCY counterpart, and a posting date.
 */
using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("AR_AccountNetChange")]
    public class ARAccountNetChangeModel
    {
        public ARAccountNetChangeModel()
        {
        }

        [Column("ID")]
        public int ID { get; set; }

        [Column("Number")]
        public long Number { get; set; }

        [Column("LedgerType")]
        public AccountLedgerType LedgerType { get; set; }

        [Column("Amount")]
        public decimal Amount { get; set; }

        [Column("AmountLCY")]
        public decimal AmountLCY { get; set; }

        /// <summary>
        /// New instances default to the local clock time at construction.
        /// </summary>
        [Column("PostingDate")]
        public DateTime PostingDate { get; set; } = DateTime.Now;
    }
}

/*
 * Maps a row of AR_CustomerNetChange: an ID, a long Number, an Amount with its AmountLCY
 * counterpart and a posting date, and unlike ARAccountNetChangeModel it has no LedgerType.
 */
using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("AR_CustomerNetChange")]
    public class ARCustomerNetChangeModel
    {
        public ARCustomerNetChangeModel()
        {
        }

        [Column("ID")]
        public int ID { get; set; }

        [Column("Number")]
        public long Number { get; set; }

        [Column("Amount")]
        public decimal Amount { get; set; }

        [Column("AmountLCY")]
        public decimal AmountLCY { get; set; }

        /// <summary>
        /// Defaults to the local clock time at construction.
        /// </summary>
        [Column("PostingDate")]
        public DateTime PostingDate { get; set; } = DateTime.Now;
    }
}

/*
 * Maps a row of AR_AccountBalanceDue: an ID, a long Number, an Amount with its AmountLCY
 * counterpart, and a due date and a posting date.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("AR_AccountBalanceDue")]
    public class ARAccountBalanceDueModel
    {      
        /// <summary>
        /// New instances default both dates to the local clock time at construction, and a value
        /// loaded from the table replaces it.
        /// </summary>
        [Column("DueDate")]
        public DateTime DueDate { get; set; } = DateTime.Now;

        [Column("PostingDate")]
        public DateTime PostingDate { get; set; } = DateTime.Now;

        public ARAccountBalanceDueModel()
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
    }
}

/*
 * Maps a row of AR_AccountBalance to an ID, a long Number, and an Amount with its AmountLCY
 * counterpart, each read from the column of the same name.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("AR_AccountBalance")]
    public class ARAccountBalanceModel
    {
        public ARAccountBalanceModel()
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

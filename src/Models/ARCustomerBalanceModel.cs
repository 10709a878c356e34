/*
 * Maps a row of AR_CustomerBalance to an ID, a long Number, and an Amount with its AmountLCY
 * counterpart, with the same shape as ARAccountBalanceModel.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("AR_CustomerBalance")]
    public class ARCustomerBalanceModel
    {
        public ARCustomerBalanceModel()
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

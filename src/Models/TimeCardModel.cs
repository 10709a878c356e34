/*
 * Maps a TimeCard row that records one cashier's time at a register in a store, with time in, time
 * out, an Hours figure and a cashier profile string. Hours is a column of its own; this class does
 * not compute it from TimeIn and TimeOut. The constructor sets both times from the local
 * DateTime.Now, so a new card spans about zero time, with Hours at 0.00 and all ids at zero.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("TimeCard")]
    public class TimeCardModel : CommonModel
    {
        public TimeCardModel()
        {
            StoreId = 0;
            CashierId = 0;
            RegisterId = 0;
            TimeIn = DateTime.Now;
            TimeOut = DateTime.Now;
            Hours = 0.00;
            CashierProfile = "";
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        [ForeignKey("CashierModel.ID")]
        [Column("CashierID")]
        public int CashierId { get; set; }

        [ForeignKey("RegisterModel.ID")]
        [Column("RegisterID")]
        public int RegisterId { get; set; }

        [Column("TimeIn")]
        public DateTime TimeIn { get; set; }

        [Column("TimeOut")]
        public DateTime TimeOut { get; set; }

        [Column("Hours")]
        public double Hours { get; set; }

        [Column("CashierProfile")]
        public string CashierProfile { get; set; }

        public StoreModel Store { get; set; }

        public CashierModel Cashier { get; set; }

        public RegisterModel Register { get; set; }
    }
}

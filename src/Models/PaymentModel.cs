using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// A customer payment, mapped to the Payment table. Time defaults to the local time at
    /// construction and Comment defaults to an empty string. CashierID, StoreID and CustomerID are
    /// plain columns, and the matching navigations are null unless loaded or assigned. Amount
    /// starts at 0 on a new payment.
    /// </summary>
    [Table("Payment")]
    public class PaymentModel : SynchronizableModel
    {
        #region Columns
        /// <summary>
        /// The internal identifciation of the payment
        /// </summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public Int32 ID { get; set; }
        
        /// <summary>
        /// The batch number the payment is associated with
        /// </summary>
        [Column("BatchNumber")]
        public Int32 BatchNumber { get; set; }

        /// <summary>
        /// The internal identifciation of the cashier
        /// </summary>
        [Column("CashierID")]
        public Int32 CashierID { get; set; }
        
        /// <summary>
        /// The internal identification of the store
        /// </summary>
        
        [Column("StoreID")]
        public Int32 StoreID { get; set; }

        /// <summary>
        /// The internal identification of the payment customer
        /// </summary>
        [Column("CustomerID")]
        public Int32 CustomerID { get; set; }

        /// <summary>
        /// The date and time the payment was entered
        /// </summary>
        [Column("Time")]
        public DateTime Time { get; set; } = DateTime.Now;
        
        /// <summary>
        /// The amount of the payment
        /// </summary>
        [Column("Amount")]
        public Decimal Amount { get; set; }
        
        /// <summary>
        /// Any additional comments or notation to be logged alongside the client payment
        /// </summary>
        [Column("Comment")]
        public String Comment { get; set; } = "";

        #endregion Columns

        #region Properties
        /// <summary>
        /// The cashier who entered the payment
        /// </summary>
        [ForeignKey("CashierModel.ID")]
        public CashierModel Cashier { get; set; }

        /// <summary>
        /// The store the payment was entered at
        /// </summary>
        [ForeignKey("StoreModel.ID")]
        public StoreModel Store { get; set; }

        /// <summary>
        /// The customer the payment belongs to
        /// </summary>
        [ForeignKey("CustomerModel.ID")]
        public CustomerModel Customer { get; set; }

        #endregion Properties
    }
}

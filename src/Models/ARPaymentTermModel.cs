using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// These are payment terms for customer accounts, mapped to AR_PaymentTerms. DateDueType
    /// decides when the account must be paid in full. GracePeriod adds that many days before the
    /// account counts as overdue. MinimumPayment is the least that must be paid. Code, Name and
    /// ExtCode start as empty strings, while MLText starts null.
    /// </summary>
    [Table("AR_PaymentTerms")]
    public class ARPaymentTermModel : SynchronizableModel
    {
        #region Columns
        /// <summary>
        /// The internal unique identifier of the payment term
        /// </summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public Int32 ID { get; set; }

        /// <summary>
        /// The code of the payment term
        /// </summary>
        [Column("Code")]
        public String Code { get; set; } = "";

        /// <summary>
        /// The common display name of the account payable format preference such as "Due at time of delivery"
        /// </summary>
        [Column("Name")]
        public String Name { get; set; } = "";

        /// <summary>
        /// The external reference unique identifier to this position systems unique identifier
        /// </summary>
        [Column("ExtCode")]
        public String ExtCode { get; set; } = "";

        /// <summary>
        /// If the payment term is inactive
        /// </summary>
        [Column("Inactive")]
        public Boolean Inactive { get; set; }

        /// <summary>
        /// Markup value for alternatively named translation settings if available
        /// </summary>
        [Column("MLText")]
        public String MLText { get; set; }

        /// <summary>
        /// When the account should be paid in full
        /// </summary>
        [Column("DateDueType")]
        public PaymentTermsDateDue DateDueType { get; set; }

        /// <summary>
        /// The grace period in "days" after the account is due for payment for overdue calculation purposes
        /// </summary>
        [Column("GracePeriod")]
        public Int32 GracePeriod { get; set; }

        /// <summary>
        /// The minimum amount of money that is required to be paid on the account
        /// </summary>
        [Column("MinimumPayment")]
        public Decimal MinimumPayment { get; set; }

        #endregion Columns
    }
}

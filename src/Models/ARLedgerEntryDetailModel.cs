using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// The accounts individual ledger details account payable and receivables
    /// </summary>
    [Table("AR_LedgerEntryDetail")]
    public class ARLedgerEntryDetailModel : ARBaseModel
    {
        #region Columns

        /// <summary>
        /// The internal identification of the account ledger detail
        /// </summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        /// <summary>
        /// The link to the internal account ledger identification header
        /// </summary>
        [Column("LedgerEntryID")]
        [ForeignKey("ARLedgerEntryModel.ID")]
        public int LedgerEntryID { get; set; }

        /// <summary>
        /// The identification of the account identification
        /// </summary>
        [Column("AccountID")]
        [ForeignKey("ARAccountModel.ID")]
        public int AccountID { get; set; }

        /// <summary>
        /// The type of ledger
        /// </summary>
        [Column("LedgerType")]
        public AccountLedgerType LedgerType { get; set; }

        /// <summary>
        /// The detail classification. 
        /// </summary>
        [Column("DetailType")]
        public Int32 DetailType { get; set; }

        /// <summary>
        /// lcy - The total amount of the document plus tax subtracting discounts and other fees.
        /// </summary>
        [Column("Amount")]
        public Decimal Amount { get; set; }

        /// <summary>
        /// lcy - The Amount (LCY) specifies the amount in the local currency.
        /// </summary>
        [Column("AmountLCY")]
        public Decimal AmountLCY { get; set; }

        /// <summary>
        /// acy - The Amount (ACY) specifies an alternative amount in a foreign currency. acy is identical to amount but expressed with respect to another currency.
        /// </summary>
        [Column("AmountACY")]
        public Decimal AmountACY { get; set; }

        /// <summary>
        /// The id of the audit entry the summary is associated with
        /// </summary>
        [Column("AuditEntryID")]
        [ForeignKey("ARAuditEntryModel.ID")]
        public int AuditEntryID { get; set; }

        /// <summary>
        /// The unique identifier reference association to the receivables (customer documents)
        /// </summary>
        [Column("AppliedEntryID")]
        public Int32 AppliedEntryID { get; set; }

        /// <summary>
        /// The applied amount for the linked receivables (customer documents)
        /// </summary>
        [Column("AppliedAmount")]
        public Decimal AppliedAmount { get; set; }

        /// <summary>
        /// The date the ledger detail is due
        /// </summary>
        [Column("DueDate")]
        public DateTime DueDate { get; set; } = DateTime.Now;

        /// <summary>
        /// The posting date of the ledger detail
        /// </summary>
        [Column("PostingDate")]
        public DateTime PostingDate { get; set; } = DateTime.Now;

        /// <summary>
        /// The reference of the ledger detail
        /// </summary>
        [Column("Reference")]
        public String Reference { get; set; } = "";
        #endregion Columns

        #region Properties
        /// <summary>
        /// Used by an unapplied detail to identify the entry where the application was undone
        /// </summary>
        [Column("UnapplyEntryID")]
        public int UnapplyEntryID { get; set; }

        /// <summary>
        /// Used by an unapplied detail to identify the reason the application was undone
        /// </summary>
        [Column("UnapplyReasonID")]
        public int UnapplyReasonID { get; set; }

        /// <summary>
        /// The account the ledger detail belongs to
        /// </summary>
        [ForeignKey("ARAccountModel.ID")]
        public ARAccountModel ARAccount { get; set; }

        /// <summary>
        /// The ledger entry header the ledger detail is associated with
        /// </summary>
        [ForeignKey("ARLedgerEntryModel.ID")]
        public ARLedgerEntryModel ARLedgerEntry { get; set; }

        /// <summary>
        /// The audit entry the ledger detail is associated with
        /// </summary>
        [ForeignKey("ARAuditEntryModel.ID")]
        public ARAuditEntryModel ARAuditEntry { get; set; }

        #endregion
    }
}

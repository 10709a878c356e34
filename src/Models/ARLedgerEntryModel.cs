using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// The accounts ledger reference Account Payable and Receivable
    /// </summary>
    [Table("AR_LedgerEntry")]
    public class ARLedgerEntryModel : ARBaseModel
    {
        #region Columns

        /// <summary>
        /// The internal numerical identification of the customer ledger entry header
        /// </summary>
        [Key]
        [Column("ID",TypeName ="identity")]
        public Int32 ID { get; set; }

        /// <summary>
        /// The time of last update
        /// </summary>
        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;

        /// <summary>
        /// The posting date of the ledger entry
        /// </summary>
        [Column("PostingDate")]
        public DateTime PostingDate { get; set; } = DateTime.Now;

        /// <summary>
        /// The date the ledger entry is due
        /// </summary>
        [Column("DueDate")]
        public DateTime DueDate { get; set; } = DateTime.Now;

        /// <summary>
        /// The reference of the ledger entry
        /// </summary>
        [Column("Reference")]
        public String Reference { get; set; } = "";

        /// <summary>
        /// The description of the ledger entry
        /// </summary>
        [Column("Description")]
        public String Description { get; set; } = "";

        /// <summary>
        /// The external reference of the ledger entry
        /// </summary>
        [Column("ExtReference")]
        public String ExtReference { get; set; } = "";

        /// <summary>
        /// The comment of the ledger entry
        /// </summary>
        [Column("Comment")]
        public String Comment { get; set; } = "";

        /// <summary>
        /// Contextual unique identification of the specification of the credit owing account - link to the internal object identification.
        /// </summary>
        [Column("AccountID")]
        [ForeignKey("ARAccountModel.ID")]
        public int AccountID { get; set; }

        /// <summary>
        /// The internal unique identification of the customer.
        /// </summary>
        [Column("CustomerID")]
        [ForeignKey("CustomerModel.ID")]
        public int CustomerID { get; set; }

        /// <summary>
        /// The store the ledger entry was associated with such as a purchase or a payment
        /// </summary>
        [Column("StoreID")]
        [ForeignKey("StoreModel.ID")]
        public Int32 StoreID { get; set; }

        /// <summary>
        /// The type of the link
        /// </summary>
        [Column("LinkType")]
        public Int32 LinkType { get; set; }

        /// <summary>
        /// The identification that links where the ledger entry was created from such as a customer order entry or a payment entry.
        /// </summary>
        [Column("LinkID")]
        public Int32 LinkID { get; set; }

        /// <summary>
        /// Audit Entry the transaction is associated with
        /// </summary>
        [Column("AuditEntryID")]
        [ForeignKey("ARAuditEntryModel.ID")]
        public Int32 AuditEntryID { get; set; }

        /// <summary>
        /// The type of document
        /// </summary>
        [Column("DocumentType")]
        public AccountDocumentType DocumentType { get; set; }

        /// <summary>
        /// The unique identifier of the document in the specified locale of the document type
        /// </summary>
        [Column("DocumentID")]
        public Int32 DocumentID { get; set; }

        /// <summary>
        /// The type of ledger
        /// </summary>
        [Column("LedgerType")]
        public AccountLedgerType LedgerType { get; set; }

        /// <summary>
        /// Internal identify of currency
        /// </summary>
        [Column("CurrencyID")]
        public Int32 CurrencyID { get; set; }

        /// <summary>
        /// Conversion rate from specified currency to local currency
        /// </summary>
        [Column("CurrencyFactor")]
        public double CurrencyFactor { get; set; }

        /// <summary>
        /// Amount origination was positive or negative
        /// </summary>
        [Column("Positive")]
        public Boolean Positive { get; set; }

        /// <summary>
        /// The date the receivable (customer document) is closed
        /// </summary>
        [Column("ClosingDate")]
        public DateTime? ClosingDate { get; set; }

        #endregion Columns

        #region Properties

        /// <summary>
        /// A verification if ledger entry is open or closed
        /// </summary>
        public Int32 Open
        {
            // Open has no setter and is computed from ClosingDate on every read. It returns 1
            // while ClosingDate is null and 0 once any closing date is stored. Because it is an
            // integer, summing Open over entries counts the open ones: three entries with one
            // closed give 2. Setting ClosingDate back to null makes the entry open again.
            get
            {
                // Only null counts as open. Any stored date makes the entry report closed,
                // including a future date or DateTime.MinValue.
                if (ClosingDate != null)
                    return 0;
                // A newly constructed entry also reaches this line, because ClosingDate starts out
                // null, so every new entry is open until a closing date is set.
                return 1;
            }
        }

        /// <summary>
        /// Primary explanation
        /// </summary>
        [Column("ReasonID")]
        public Int32 ReasonID { get; set; }

        /// <summary>
        /// Primary reason why the account ledger entry (header / part) is on hold
        /// </summary>
        [Column("HoldReasonID")]
        public Int32 HoldReasonID { get; set; }

        /// <summary>
        /// Reason why the account ledger entry has been undone
        /// </summary>
        [Column("UndoReasonID")]
        public Int32 UndoReasonID { get; set; }

        /// <summary>
        /// The link to the internal payment / tender method of payment identification
        /// </summary>
        [Column("PayMethodID")]
        public Int32 PayMethodID { get; set; }

        /// <summary>
        /// Link to the internal specific transaction identification
        /// </summary>
        [Column("TransactionID")]
        [ForeignKey("ARTransactionModel.ID")]
        public Int32 TransactionID { get; set; }

        /// <summary>
        /// The customer the transaction belongs to.
        /// </summary>
        [ForeignKey("CustomerModel.ID")]
        public CustomerModel Customer { get; set; }

        /// <summary>
        /// This is the navigation for StoreID. It is not virtual, so proxies cannot lazy-load it.
        /// It stays null unless it is loaded with the query or assigned by the caller, so code that
        /// reads it must allow for null.
        /// </summary>
        [ForeignKey("StoreModel.ID")]
        public StoreModel Store { get; set; }

        /// <summary>
        /// This is the navigation for CurrencyID, the currency the amounts are held in before
        /// CurrencyFactor converts them to local currency. It is not virtual and stays null unless
        /// loaded or assigned. On a new entry both CurrencyID and CurrencyFactor are 0, so set them
        /// before any conversion relies on them.
        /// </summary>
        [ForeignKey("CurrencyModel.ID")]
        public CurrencyModel Currency { get; set; }

        /// <summary>
        /// The account the transaction belongs to.
        /// </summary>
        [ForeignKey("ARAccountModel.ID")]
        public ARAccountModel ARAccount { get; set; }

        /// <summary>
        /// The audit entry the transaction is associated with
        /// </summary>
        [ForeignKey("ARAuditEntryModel.ID")]
        public ARAuditEntryModel ARAuditEntry { get; set; }

        /// <summary>
        /// The ledger transaction identification
        /// </summary>
        [ForeignKey("ARTransactionModel.ID")]
        public ARTransactionModel ARTransaction { get; set; }

        /// <summary>
        /// lcy - The total amount of the document plus tax subtracting discounts and other fees.
        /// </summary>
        public Decimal Amount { get; set; }

        /// <summary>
        /// lcy - The Amount (LCY) specifies the amount in the local currency.
        /// </summary>
        public Decimal AmountLCY { get; set; }
        /// <summary>
        /// acy - The Amount (ACY) specifies an alternative amount in a foreign currency. acy is identical to amount but expressed with respect to another currency.
        /// </summary>
        public Decimal AmountACY { get; set; }

        /// <summary>
        /// lcy - The Balance specifies the remaining customer credit owed on this account in local currency.
        /// </summary>
        public Decimal Balance { get; set; }
        /// <summary>
        /// lcy - The Balance (LCY) specifies the remaining amount on this account in local currency.
        /// </summary>
        public Decimal BalanceLCY { get; set; }
        /// <summary>
        /// acy - The Balance (ACY) specifies an alternative remaining amount in a foreign currency
        /// </summary>
        public Decimal BalanceACY { get; set; }

        #endregion
    }
}

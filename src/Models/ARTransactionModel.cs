using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Account Payable and Receivables individual transaction header where ledger entries, ledger detail, credit and discount memorandums and payments will reference - used as part of an ongoing outstanding balance.
    /// </summary>
    [Table("AR_Transaction")]
    public class ARTransactionModel : ARBaseModel
    {
        /// <summary>
        /// This parameterless constructor is what Entity Framework uses to materialize rows. The
        /// collections are created by their property initializers, so a new transaction always
        /// starts with empty, non-null sets. Because they are HashSets, adding an item that is
        /// equal to one already present keeps a single copy.
        /// </summary>
        public ARTransactionModel()
        {
        }

        #region Columns
        /// <summary>
        /// The internal identification of the transaction
        /// </summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public Int32 ID { get; set; }

        /// <summary>
        /// The user who handled the transaction
        /// </summary>
        [Column("UserID")]
        public Int32 UserID { get; set; }

        /// <summary>
        /// The customer the account belongs to.
        /// </summary>
        [Column("CustomerID")]
        [ForeignKey("CustomerModel.ID")]
        public Int32 CustomerID { get; set; }

        /// <summary>
        /// A link to the specific order / invoice matrix
        /// </summary>
        [Column("OrderID")]
        public Int32 OrderID { get; set; }

        /// <summary>
        /// The internal original type of the document that the transaction APPLIES to (Ex. Payment -> Sales Invoice, Payment -> Credit Memo, etc)
        /// </summary>
        [Column("DocumentType")]
        public AccountDocumentType DocumentType { get; set; }

        /// <summary>
        /// A link to the specified documents type identification
        /// </summary>
        [Column("DocumentID")]
        public Int32 DocumentID { get; set; }

        /// <summary>
        /// The total amount of the value
        /// </summary>
        [Column("Amount")]
        public Decimal Amount { get; set; }

        /// <summary>
        /// Outstanding balance if any - otherwise 0.00
        /// </summary>
        [Column("Balance")]
        public Decimal Balance { get; set; }

        /// <summary>
        /// The cashier batch number of the transaction
        /// </summary>
        [Column("BatchNumber")]
        public Int32 BatchNumber { get; set; }

        
        /// <summary>
        /// Cashier (operator / salespeople) to whom handled the transaction
        /// </summary>
        [Column("CashierID")]
        [ForeignKey("CashierModel.ID")]
        public Int32 CashierID { get; set; }

        /// <summary>
        /// The method by which the account was paid or owed in part or full
        /// </summary>
        [Column("TenderID")]
        [ForeignKey("TenderModel.ID")]
        public Int32 TenderID { get; set; }

        /// <summary>
        /// ReceivableID is stored as a plain integer. No foreign key or navigation is declared for
        /// it here, so nothing loads a related record through it.
        /// </summary>
        [Column("ReceivableID")]
        public Int32 ReceivableID { get; set; }

        /// <summary>
        /// An external - physical / digital source of identification. ie: pos receipt number, invoice, payment number, etc
        /// </summary>
        [Column("Reference")]
        public String Reference { get; set; }

        /// <summary>
        /// The process status indicator of the transaction
        /// </summary>
        [Column("Status")]
        public Int32 Status { get; set; }

        /// <summary>
        /// The date the transaction was posted
        /// </summary>
        [Column("PostedDate")]
        public DateTime? PostedDate { get; set; }

        /// <summary>
        /// Unlike the nullable PostedDate, PostingDate is never null. It defaults to the local time
        /// at which the object was constructed. Rows read from the database overwrite that default
        /// with the stored value, so the default only matters for new transactions.
        /// </summary>
        [Column("PostingDate")]
        public DateTime PostingDate { get; set; } = DateTime.Now;
        #endregion Columns

        #region Properties

        /// <summary>
        /// The customer the transaction belongs to.
        /// </summary>
        [ForeignKey("CustomerModel.ID")]
        public CustomerModel Customer { get; set; }

        /// <summary>
        /// The account the transaction belongs to.
        /// </summary>
        public ARAccountModel ARAccount { get; set; }

        /// <summary>
        /// The ledger entries associated with the transaction.
        /// </summary>
        public ICollection<ARLedgerEntryModel> ARLedgerEntries { get; set; } = new HashSet<ARLedgerEntryModel>();

        /// <summary>
        /// The ledger detail entries
        /// </summary>
        public ICollection<ARLedgerEntryDetailModel> ARLedgerEntryDetails { get; set; } = new HashSet<ARLedgerEntryDetailModel>();

        /// <summary>
        /// The audit entries the transaction is associated with
        /// </summary>
        public ICollection<ARAuditEntryModel> ARAuditEntries { get; set; } = new HashSet<ARAuditEntryModel>();

        /// <summary>
        /// The cashier
        /// </summary>
        [ForeignKey("CashierModel.ID")]
        public CashierModel Cashier { get; set; }

        /// <summary>
        /// The tender
        /// </summary>
        [ForeignKey("TenderModel.ID")]
        public TenderModel Tender { get; set; }



        #endregion Properties
    }
}

using MELDADEX.Store.Core.EntityFramework.Contracts;
using System.Collections.Generic;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// An object handler for all Account Receivable and Payable operations
    /// </summary>
    public class ARModel : IAccountReceivableModel
    {
        /// <summary>
        /// Unlike ARTransactionModel, this container does not initialise its collections. All three
        /// stay null until assigned, so callers must assign them before adding items and must check
        /// for null before reading them.
        /// </summary>
        public ARModel()
        {

        }

        /// <summary>
        /// The Account Receivable and Payable transaction header the ledger entry belongs
        /// </summary>
        public ARTransactionModel ARTransaction { get; set; }

        /// <summary>
        /// The customer the transaction belongs to.
        /// </summary>
        public CustomerModel Customer { get; set; }

        /// <summary>
        /// The account the transaction belongs to.
        /// </summary>
        public ARAccountModel ARAccount { get; set; }

        /// <summary>
        /// The list of ledger entries to be associated with the sub account.
        /// </summary>
        public ICollection<ARLedgerEntryModel> ARLedgerEntries { get; set; }

        /// <summary>
        /// The ledger detail entries
        /// </summary>
        public ICollection<ARLedgerEntryDetailModel> ARLedgerEntryDetails { get; set; }

        /// <summary>
        /// The audit entries the transaction is associated with
        /// </summary>
        public ICollection<ARAuditEntryModel> ARAuditEntries { get; set; }
    }
}

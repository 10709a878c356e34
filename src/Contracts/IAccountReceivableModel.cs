/*
 * Groups one AR transaction and its account with collections of ledger entries, ledger entry
 * details and audit entries, all settable.
 */
using System.Collections.Generic;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
	public interface IAccountReceivableModel
	{
		ARTransactionModel ARTransaction { get; set; }
		ARAccountModel ARAccount { get; set; }
		ICollection<ARLedgerEntryModel> ARLedgerEntries { get; set; }
		ICollection<ARLedgerEntryDetailModel> ARLedgerEntryDetails { get; set; }
		ICollection<ARAuditEntryModel> ARAuditEntries { get; set; }
	}
}

/*
 * Transaction entry extension identified only by EntryID.
 */
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
	public interface ITransactionEntryExtModel : IExtModel
	{
		int EntryID { get; set; }
	}
}

/*
 * Register extension linking an Id to a register and a POS profile by their ids.
 */
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
	public interface IRegisterExtModel : IExtModel
	{
		int Id { get; set; }
		int POSProfileId { get; set; }
		int RegisterId { get; set; }
	}
}

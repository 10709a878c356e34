/*
 * Customer policy extension contract exposing only an integer ID.
 */
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
	public interface ICustomerPolicyModel : IExtModel
	{
		int ID { get; set; }
	}
}

/*
 * Extension record keyed by ID and linked to a customer by CustomerID.
 */
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
	public interface ICustomerExtModel : IExtModel
	{
		int ID { get; set; }
		int CustomerID { get; set; }
	}
}

/*
 * Item extension carrying the item id and custom property data as XML text.
 */
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
	public interface IItemExtModel : IExtModel
	{
		int ItemID { get; set; }
		string ItemCustomPropertyXmlData { get; set; }
	}
}

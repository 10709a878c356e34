/*
 * Callback signature for customer-alias-saved notifications, receiving the CustomerAliasModel.
 */
namespace MELDADEX.Store.Core.EntityFramework.Common
{
	public delegate void CustomerAliasEventSavedHandler(Models.CustomerModel.CustomerAliasModel customerAlias);
}

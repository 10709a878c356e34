/*
 * Transfer order callbacks: a changed event with property name, old value and new value but no
 * order argument, and a saved event.
 */
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
	public delegate void TransferOrderEventChangedHandler(string propertyName, object oldValue, object newValue);
	
	public delegate void TransferOrderEventSavedHandler(TransferOrderModel transferOrder);
}

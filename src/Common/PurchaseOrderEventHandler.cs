/*
 * Callback signatures for purchase orders: a changed event carrying the order, property name, old
 * value and new value, and a saved event.
 */
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
	public delegate void PurchaseOrderEventChangedHandler(PurchaseOrderModel purchaseOrder, string propertyName, object oldValue, object newValue);
	
	public delegate void PurchaseOrderEventSavedHandler(PurchaseOrderModel purchaseOrder);
}

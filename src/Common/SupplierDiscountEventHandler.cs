/*
 * Callback signature for supplier-discount-saved notifications, receiving the
 * SupplierDiscountModel.
 */
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
	public delegate void SupplierDiscountEventSavedHandler(SupplierDiscountModel supplierDiscount);
}

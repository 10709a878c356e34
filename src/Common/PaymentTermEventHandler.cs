/*
 * Callback signature for payment-term-saved notifications; its argument is a ChargeModel.
 */
namespace MELDADEX.Store.Core.EntityFramework.Common
{
	public delegate void PaymentTermEventSavedHandler(ChargeModel charge);
}

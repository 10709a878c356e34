/*
 * Callback signature for charge-saved notifications, receiving the affected ChargeModel.
 */
namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public delegate void ChargeEventSavedHandler(ChargeModel charge);
}

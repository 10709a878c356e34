/*
 * Extends ARPaymentTermModel with a public ClosingDayOfMonth field that starts at 0.
 */
namespace MELDADEX.Store.Core.EntityFramework.Models
{
    public class ARPaymentTermExtendModel : ARPaymentTermModel
    { 
        public int ClosingDayOfMonth;
        public ARPaymentTermExtendModel()
        {
        }
    }
}

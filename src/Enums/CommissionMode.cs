/*
 * How commission is set: none, from the sales rep, or from a schedule, each with display text.
 */
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum CommissionMode
    {
        NoCommission,
        [Description("Based on the Sales Rep")]
        BasedOnTheSalesRep,
        [Description("Based on the schedule")]
        BasedOnTheSchedule
    }
}

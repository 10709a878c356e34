/*
 * Whether sales are blocked: not at all, for a set period, or by schedule, each with display text.
 */
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum BlockSalesType
    {
        None,
        [Description("For a specific period")]
        ForASpecificPeriod,
        [Description("According to the schedule")]
        AccordingToTheSchedule
    }
}

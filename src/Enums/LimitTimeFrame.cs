/*
 * Period a limit covers, from None 0 through Year 4, with "Per ..." display text.
 */
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum LimitTimeFrame
    {
        None,
        [Description("Per Day")]
        Day,
        [Description("Per Week")]
        Week,
        [Description("Per Month")]
        Month,
        [Description("Per Year")]
        Year
    }
}

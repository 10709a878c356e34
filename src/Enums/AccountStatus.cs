/*
 * Byte-backed account states: Active 0, OnStop 1, Blocked 2 and Inactive 4, with 3 unused.
 */
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum AccountStatus : byte
    {
        Active,
        [Description("On Stop")]
        OnStop = 1,
        Blocked,
        Inactive = 4,
    }
}

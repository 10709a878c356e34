/*
 * Byte enum with a single related name, Schedule, set to 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedScheduleSegment : byte
    {
        Schedule = 1
    }
}

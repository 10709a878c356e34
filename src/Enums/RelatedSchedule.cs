/*
 * Byte enum with a single related name, ScheduleSegments, set to 1.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum RelatedSchedule : byte
    {
        ScheduleSegments = 1
    }
}

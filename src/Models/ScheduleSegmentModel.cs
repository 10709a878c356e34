/*
 * Maps one row of the ScheduleSegment table: a generated ID and the ScheduleId of its schedule,
 * plus a Schedule object with no column mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>A segment of a schedule.</summary>
    [Table("ScheduleSegment")]
    public class ScheduleSegmentModel : CommonModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [ForeignKey("ScheduleModel.ID")]
        [Column("ScheduleId")]
        public int ScheduleId { get; set; }
        public ScheduleModel Schedule { get; set; }
    }
}

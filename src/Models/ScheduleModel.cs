/*
 * Maps a row of the Schedule table to an entity with a description, an integer increment and a
 * collection of ScheduleSegmentModel children, all given empty or zero starting values by the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MELDADEX.Store.Core.EntityFramework.Models
	{
	[Table("Schedule")]
	public class ScheduleModel : CommonModel
		{
		public ScheduleModel()
			{
			ScheduleSegments = new HashSet<ScheduleSegmentModel>();
            HQId = 0;
			Description = "";
			Increment = 0;
			}


		[Key]
		[Column("ID", TypeName = "identity")]
		public int Id { get; set; }


		[Obsolete("not used")]
		[Column("HQID")]
		public int HQId { get; set; }


		[Column("Description")]
		public string Description { get; set; }


		[Column("Increment")]
		public int Increment { get; set; }


		/// <summary>
		/// Starts as an empty HashSet, so segments can be added to a new schedule before it is
		/// saved.
		/// </summary>
		public ICollection<ScheduleSegmentModel> ScheduleSegments { get; set; }
		}
	}

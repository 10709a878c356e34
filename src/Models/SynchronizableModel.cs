/*
 * Abstract base that gives each derived entity a SyncGuid column, set to a new Guid per instance.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
	public abstract class SynchronizableModel : CommonModel
	{
		[Column("SyncGuid")]
		public Guid SyncGuid { get; set; } = Guid.NewGuid();
	}
}

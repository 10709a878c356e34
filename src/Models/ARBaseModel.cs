/*
 * Abstract base, used by ARAccountModel, that gives each new instance its own random SyncGuid.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    public abstract class ARBaseModel : BaseModel
    {
        [Column("SyncGuid")]
        public Guid SyncGuid { get; set; } = Guid.NewGuid();
    }
}

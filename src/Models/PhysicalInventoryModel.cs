/*
 * Maps a PhysicalInventory row, one per counting period in a store. Each row holds open and close
 * times, a status, the last refresh time, a description, a code and the collection of per-item
 * entries. The constructor opens the period at creation: OpenTime is the local DateTime.Now,
 * Status is Open, CloseTime and LastRefresh are null, and PhysicalInventoryEntries is an empty
 * HashSet.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Records each physical inventory period.
    /// </summary>
    [Table("PhysicalInventory")]
    public class PhysicalInventoryModel : CommonModel
    {

        public PhysicalInventoryModel()
        {
            StoreId = 0;
            OpenTime = DateTime.Now;
            CloseTime = null;
            Status = PhysicalInventoryStatus.Open;
            LastRefresh = null;
            Description = string.Empty;
            Code = string.Empty;
            PhysicalInventoryEntries = new HashSet<PhysicalInventoryEntryModel>();
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        [Column("OpenTime")]
        public DateTime? OpenTime { get; set; }

        /// <summary>
        /// Nullable so that a period still open can have no close time; the constructor leaves it
        /// null.
        /// </summary>
        [Column("CloseTime")]
        public DateTime? CloseTime { get; set; }

        [Column("Status")]
        public PhysicalInventoryStatus Status { get; set; }

        [Column("LastRefresh")]
        public DateTime? LastRefresh { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Code")]
        public string Code { get; set; }

        public StoreModel Store { get; set; }

        public ICollection<PhysicalInventoryEntryModel> PhysicalInventoryEntries { get; set; }
    }
}

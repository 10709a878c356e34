/*
 * Maps an ItemMessage row: a titled message with an age limit that can be linked to many items
 * through Items. The constructor sets empty strings, zero numbers and an empty HashSet, so a newly
 * built instance has a non-null Items collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("ItemMessage")]
    public class ItemMessageModel : CommonModel
    {
        /*Defaults are written here*/
        public ItemMessageModel()
        {
            HQId = 0;
            Title = string.Empty;
            Message = string.Empty;
            AgeLimit = 0;
            Items = new HashSet<ItemModel>();
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("HQID")]
        public int HQId { get; set; }

        [Column("Title")]
        public string Title { get; set; }

        [Column("AgeLimit")]
        public int AgeLimit { get; set; }

        [Column("Message")]
        public string Message { get; set; }

        [Column("SyncGuid")]
        public Guid SyncGuid { get; set; }

        public ICollection<ItemModel> Items { get; set; }
    }
}

/*
 * Maps one row of the Message table: generated ID, title and StoreID. Items holds the linked items
 * and starts as an empty set, so a new instance can be added to without a null check.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>A store message; items point to it through MessageID.</summary>
    [Table("Message")]
    public class MessageModel : CommonModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("Title")]
        public string Title { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        public ICollection<ItemModel> Items { get; set; } = new HashSet<ItemModel>();
    }
}

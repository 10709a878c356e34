/*
 * Entity for the ItemExt table that attaches custom item properties, held as an XML string, to an
 * item through ItemID and the Item navigation. ItemModel reaches it from the other side through
 * its ItemExt property.
 */
using MELDADEX.Store.Core.EntityFramework.Contracts;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models.ExtModels
{
    [Table("ItemExt")]
    public class ItemExtModel : BaseExtModel, IItemExtModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("ItemID")]
        public int ItemID { get; set; }

        [Column("ItemCustomPropertyXmlData")]
        public string ItemCustomPropertyXmlData { get; set; }

        #region associations

        public ItemModel Item { get; set; }

        #endregion associations

        public ItemExtModel()
        {
        }
    }
}

/*
 * Entity mapped to the Category table: a category with an identity key, a name and a code, linked
 * to one department through DepartmentId and the Department navigation. It holds the items and
 * composite items filed under it, and both collections start as empty HashSets so rows can be
 * added before the entity is saved.
 */
using MELDADEX.Store.Core.EntityFramework.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("Category")]
    public class CategoryModel : CommonModel
    {
        public CategoryModel()
        {
            Items = new HashSet<ItemModel>();
            CompositeItems = new HashSet<CompositeItemModel>();
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Code")]
        public string Code { get; set; }

        #region foreign keys

        [ForeignKey("DepartmentModel.ID")]
        [Column("DepartmentID")]
        public int DepartmentId { get; set; }

        #endregion

        #region relations

        public DepartmentModel Department { get; set; }
        public ICollection<ItemModel> Items { get; set; }
        public ICollection<CompositeItemModel> CompositeItems { get; set; }

        #endregion
    }
}

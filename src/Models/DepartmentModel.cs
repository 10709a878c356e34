/*
 * Entity mapped to the Department table, the top of the department, category and item grouping. It
 * owns collections of categories, items and composite items, and its code is stored in a lowercase
 * "code" column.
 */
using MELDADEX.Store.Core.EntityFramework.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("Department")]
    public class DepartmentModel : CommonModel
    {
        public DepartmentModel()
        {
            // The collections are created empty so Add works on a new instance without a null
            // check.
            Categories = new HashSet<CategoryModel>();
            Items = new HashSet<ItemModel>();
            CompositeItems = new HashSet<CompositeItemModel>();
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("code")]
        public string Code { get; set; }

        #region relations

        public ICollection<CategoryModel> Categories { get; set; }
        public ICollection<ItemModel> Items { get; set; }
        public ICollection<CompositeItemModel> CompositeItems { get; set; }

        #endregion
    }
}

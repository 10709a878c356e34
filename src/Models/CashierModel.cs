/*
 * Maps one row of the Cashier table: the generated ID, number, name and the owning store's
 * StoreID. It also has a Store object and a CashierExts collection, neither of which is mapped to
 * a column.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Contracts;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// A cashier of a store. The login data (password, lockout) lives in its CashierExt rows.
    /// </summary>
    [Table("Cashier")]
    public class CashierModel : BaseExtendableModel<ICashierExtModel>
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("Number")]
        public string Number { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }
        public StoreModel Store { get; set; }

        /// <summary>
        /// Has no initializer, so it is null on a new instance; code that adds to it must assign a
        /// collection first.
        /// </summary>
        public ICollection<CashierExtModel> CashierExts { get; set; }
    }
}

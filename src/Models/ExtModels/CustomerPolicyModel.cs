/*
 * Entity for the CustomerPolicy table, built on BaseExtModel<CustomerModel> like the customer
 * extension. It declares only an identity ID, so any further columns come from that base.
 */
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Contracts;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models.ExtModels
{
    [Table("CustomerPolicy")]
    public class CustomerPolicyModel : BaseExtModel<CustomerModel>, ICustomerPolicyModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        public CustomerPolicyModel()
        {
        }
    }
}

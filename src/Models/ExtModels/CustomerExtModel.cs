/*
 * Entity for the CustomerExt table that extends a customer record. It is built on the generic
 * BaseExtModel<CustomerModel> and links to its customer through the CustomerId column and the
 * Customer navigation. The constructor sets nothing, so CustomerID stays 0 until it is assigned.
 */
using System;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Contracts;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models.ExtModels
{
    [Obsolete("To be included into the CustomerModel")]
    [Table("CustomerExt")]
    public class CustomerExtModel : BaseExtModel<CustomerModel>, ICustomerExtModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        #region columns

        [Column("CustomerId")]
        public int CustomerID { get; set; }

        #endregion

        #region associations

        public CustomerModel Customer { get; set; }

        #endregion

        public CustomerExtModel()
        {
        }
    }
}

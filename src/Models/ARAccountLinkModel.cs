using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// A value object of a relationship between a customer and their account receivable
    /// </summary>
    [Table("AR_AccountLink")]
    public class ARAccountLinkModel : ARBaseModel
    {
        #region Columns

        /// <summary>
        /// The internal unique identification of the linkage
        /// </summary>
        [Key]
        [Column("LinkID")]
        [ForeignKey("CustomerModel.ID")]
        public Int32 LinkID { get; set; }

        /// <summary>
        /// The classification of the custom account link
        /// </summary>
        [Column("LinkType")]
        public Int32 LinkType { get; set; }

        /// <summary>
        /// The internal unique identification of the account
        /// </summary>
        [Column("AccountID")]
        [ForeignKey("ARAccountModel.ID")]
        public Int32 AccountID { get; set; }

        #endregion Columns

        /// <summary>
        /// The customer the account belongs to
        /// </summary>
        [ForeignKey("CustomerModel.ID")]
        public CustomerModel Customer { get; set; }

        /// <summary>
        /// The account identification
        /// </summary>
        [ForeignKey("ARAccountModel.ID")]
        public ARAccountModel ARAccount { get; set; }
    }
}

/*
 * Maps a row of AR_AccountGroup: a group's code and names, the IDs of its payment terms, finance
 * charge, currency, manager, country, region and location, and its credit-limit, statement,
 * application and numbering settings. Payment terms, finance charge, currency and manager each
 * have a navigation property to the referenced model. ARAccounts holds ARAccountModel instances,
 * the type whose GroupID column points back at this model. The class extends SynchronizableModel
 * and adds its own ID key.
 */
using MELDADEX.Store.Core.EntityFramework.Attributes;
using MELDADEX.Store.Core.EntityFramework.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("AR_AccountGroup")]
    public class ARAccountGroupModel : SynchronizableModel
    {
        /// <summary>
        /// Code, Name and ExtCode start as empty strings, so a new group never holds null in them,
        /// while MLText below has no initializer and starts null.
        /// </summary>
        [Column("Code")]
        public string Code { get; set; } = "";

        [Column("Name")]
        public string Name { get; set; } = "";

        [Column("ExtCode")]
        public string ExtCode { get; set; } = "";

        /// <summary>
        /// Starts as an empty HashSet, so callers can add accounts to a new group without a null
        /// check.
        /// </summary>
        public ICollection<ARAccountModel> ARAccounts { get; set; } = new HashSet<ARAccountModel>();
        public ARAccountGroupModel()
        {

        }
        /// <summary>
        /// Primary key, declared with the store type name identity.
        /// </summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [Column("Inactive")]
        public bool Inactive { get; set; }

        [Column("MLText")]
        public string MLText { get; set; }

        [Column("PayTermsID")]
        [ForeignKey("ARPaymentTermModel.ID")]
        public int PayTermsID { get; set; }

        [Column("FinChargeID")]
        public int FinChargeID { get; set; }

        [Column("CurrencyID")]
        [ForeignKey("CurrencyModel.ID")]
        public int CurrencyID { get; set; }

        [Column("ManagerID")]
        [ForeignKey("ARAccountManagerModel.ID")]
        public int ManagerID { get; set; }

        [Column("CountryID")]
        public int CountryID { get; set; }

        [Column("RegionID")]
        public int RegionID { get; set; }

        [Column("LocationID")]
        public int LocationID { get; set; }

        [Column("CreditLimit")]
        public decimal CreditLimit { get; set; }

        /// <summary>
        /// Typed as the AccountCreditLimitCheck enum rather than a raw integer, the same type
        /// ARAccountModel uses.
        /// </summary>
        [Column("CreditLimitCheck")]
        public AccountCreditLimitCheck CreditLimitCheck { get; set; }

        [Column("StatementType")]
        public int StatementType { get; set; }

        [Column("ApplicationMethod")]
        public int ApplicationMethod { get; set; }

        [Column("NumberSeries")]
        public int NumberSeries { get; set; }

        [ForeignKey("ARPaymentTermModel.ID")]
        public ARPaymentTermModel ARPaymentTerm { get; set; }
        
        [ForeignKey("ARFinanceChargeModel.ID")]
        public ARFinanceChargeModel ARFinanceCharge { get; set; }

        [ForeignKey("CurrencyModel.ID")]
        public CurrencyModel Currency { get; set; }

        [ForeignKey("ARAccountManagerModel.ID")]
        public ARAccountManagerModel ARAccountManager { get; set; }

    }
}

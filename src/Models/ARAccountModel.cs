/*
 * Maps a row of AR_Account: contact and address text, type and status bytes, the IDs of its group,
 * billing account, payment terms, finance charge, currency, manager and store, credit-limit and
 * statement settings, closing figures, and five each of custom codes, numbers, texts and dates.
 * Each ID marked ForeignKey has a matching navigation property further down, and AccountLinks
 * holds ARAccountLinkModel entries. It derives from ARBaseModel, so each new account gets a fresh
 * SyncGuid. Role is computed from BillingAccount rather than stored.
 */
using MELDADEX.Store.Core.EntityFramework.Attributes;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("AR_Account")]
    public class ARAccountModel : ARBaseModel
    {
        /// <summary>
        /// New instances default to the local clock time at construction, and loading a row
        /// replaces it.
        /// </summary>
        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;

        /// <summary>
        /// Number is a string here, while the balance and net-change models hold Number as a long.
        /// </summary>
        [Column("Number")]
        public string Number { get; set; } = "";

        /// <summary>
        /// Every text column from here down to CustomText5 starts as an empty string, while Notes
        /// and ExtData further down have no initializer and start null.
        /// </summary>
        [Column("Name")]
        public string Name { get; set; } = "";

        [Column("ExtCode")]
        public string ExtCode { get; set; } = "";

        [Column("Title")]
        public string Title { get; set; } = "";

        [Column("FirstName")]
        public string FirstName { get; set; } = "";

        [Column("MiddleName")]
        public string MiddleName { get; set; } = "";

        [Column("LastName")]
        public string LastName { get; set; } = "";

        [Column("Suffix")]
        public string Suffix { get; set; } = "";

        [Column("Company")]
        public string Company { get; set; } = "";

        [Column("JobTitle")]
        public string JobTitle { get; set; } = "";

        [Column("Address1")]
        public string Address1 { get; set; } = "";

        [Column("Address2")]
        public string Address2 { get; set; } = "";

        [Column("City")]
        public string City { get; set; } = "";

        [Column("State")]
        public string State { get; set; } = "";

        [Column("Zip")]
        public string Zip { get; set; } = "";

        [Column("Country")]
        public string Country { get; set; } = "";

        [Column("PhoneNumber")]
        public string PhoneNumber { get; set; } = "";

        [Column("MobileNumber")]
        public string MobileNumber { get; set; } = "";

        [Column("FaxNumber")]
        public string FaxNumber { get; set; } = "";

        [Column("EMail")]
        public string EMail { get; set; } = "";

        [Column("HomePage")]
        public string HomePage { get; set; } = "";

        [Column("IMAddress")]
        public string IMAddress { get; set; } = "";

        [Column("StatementAddress")]
        public string StatementAddress { get; set; } = "";

        [Column("CustomText1")]
        public string CustomText1 { get; set; } = "";

        [Column("CustomText2")]
        public string CustomText2 { get; set; } = "";

        [Column("CustomText3")]
        public string CustomText3 { get; set; } = "";

        [Column("CustomText4")]
        public string CustomText4 { get; set; } = "";

        [Column("CustomText5")]
        public string CustomText5 { get; set; } = "";

        /// <summary>
        /// Tagged IgnoreCopy, as are CustomDate1 to CustomDate5; these six are the only members
        /// here that carry that attribute.
        /// </summary>
        [IgnoreCopy]
        [Column("DateOpened")]
        public DateTime DateOpened { get; set; } = DateTime.Now;

        /// <summary>
        /// Starts as an empty HashSet, so links can be added to a new account without a null check.
        /// </summary>
        public ICollection<ARAccountLinkModel> AccountLinks { get; set; } = new HashSet<ARAccountLinkModel>();

        public ARAccountModel()
        {

        }

        /// <summary>
        /// Primary key, declared with the store type name identity.
        /// </summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        /// <summary>
        /// Type and Status are single bytes, so each holds a value from 0 to 255.
        /// </summary>
        [Column("Type")]
        public byte Type { get; set; }

        [Column("Status")]
        public byte Status { get; set; }

        /// <summary>
        /// Points at another row of this same table, reached through ARBillingAccount, and Role
        /// below treats 0 differently from every other value.
        /// </summary>
        [Column("BillingAccount")]
        [ForeignKey("ARAccountModel.ID")]
        public int BillingAccount { get; set; }

        /// <summary>
        /// Getter-only and derived: 1 when BillingAccount holds any nonzero ID and 0 otherwise. An
        /// account with BillingAccount 57 has Role 1, one with 0 has Role 0, and a negative ID also
        /// gives 1.
        /// </summary>
        public int Role => BillingAccount != 0 ? 1 : 0;

        [Column("GroupID")]
        [ForeignKey("ARAccountGroupModel.ID")]
        public int GroupID { get; set; }

        [Column("PayTermsID")]
        [ForeignKey("ARPaymentTermModel.ID")]
        public int PayTermsID { get; set; }

        [Column("FinChargeID")]
        [ForeignKey("ARFinanceChargeModel.ID")]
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

        [Column("CreditLimitCheck")]
        public AccountCreditLimitCheck CreditLimitCheck { get; set; }

        [Column("StatementType")]
        public int StatementType { get; set; }

        /// <summary>
        /// StatementDelivery and ApplicationMethod are bytes here, whereas ARAccountGroupModel
        /// stores ApplicationMethod as an int.
        /// </summary>
        [Column("StatementDelivery")]
        public byte StatementDelivery { get; set; }

        [Column("ApplicationMethod")]
        public byte ApplicationMethod { get; set; }

        /// <summary>
        /// Nullable, so an account can have no closing date, while ClosingBalance, a plain decimal,
        /// still starts at 0.
        /// </summary>
        [Column("ClosingDate")]
        public DateTime? ClosingDate { get; set; }

        [Column("ClosingBalance")]
        public decimal ClosingBalance { get; set; }

        [Column("LastStatement")]
        public int LastStatement { get; set; }

        [Column("CustomCode1")]
        public int CustomCode1 { get; set; }

        [Column("CustomCode2")]
        public int CustomCode2 { get; set; }

        [Column("CustomCode3")]
        public int CustomCode3 { get; set; }

        [Column("CustomCode4")]
        public int CustomCode4 { get; set; }

        [Column("CustomCode5")]
        public int CustomCode5 { get; set; }

        /// <summary>
        /// The custom numbers are doubles, not decimals like the money columns, so they hold binary
        /// floating-point values.
        /// </summary>
        [Column("CustomNumber1")]
        public double CustomNumber1 { get; set; }

        [Column("CustomNumber2")]
        public double CustomNumber2 { get; set; }

        [Column("CustomNumber3")]
        public double CustomNumber3 { get; set; }

        [Column("CustomNumber4")]
        public double CustomNumber4 { get; set; }

        [Column("CustomNumber5")]
        public double CustomNumber5 { get; set; }

        /// <summary>
        /// The custom dates are nullable and have no initializer, so a new account starts with all
        /// five set to null.
        /// </summary>
        [IgnoreCopy]
        [Column("CustomDate1")]
        public DateTime? CustomDate1 { get; set; }

        [IgnoreCopy]
        [Column("CustomDate2")]
        public DateTime? CustomDate2 { get; set; }

        [IgnoreCopy]
        [Column("CustomDate3")]
        public DateTime? CustomDate3 { get; set; }

        [IgnoreCopy]
        [Column("CustomDate4")]
        public DateTime? CustomDate4 { get; set; }

        [IgnoreCopy]
        [Column("CustomDate5")]
        public DateTime? CustomDate5 { get; set; }

        [Column("Notes")]
        public string Notes { get; set; }

        [Column("ExtData")]
        public string ExtData { get; set; }

        /// <summary>
        /// Nullable with no initializer, so it starts null, unlike LastUpdated and DateOpened,
        /// which start at the current time.
        /// </summary>
        [Column("LastActivity")]
        public DateTime? LastActivity { get; set; }

        [Column("StoreID")]
        [ForeignKey("StoreModel.ID")]
        public int StoreID { get; set; }

        /// <summary>
        /// Balance and CustomerBalance carry no Column attribute, unlike the columns above them.
        /// </summary>
        public decimal Balance { get; set; }

        public decimal CustomerBalance { get; set; }

        [ForeignKey("ARAccountGroupModel.ID")]
        public ARAccountGroupModel ARAccountGroup { get; set; }

        /// <summary>
        /// Self-reference: the navigation for BillingAccount is another ARAccountModel.
        /// </summary>
        [ForeignKey("ARAccountModel.ID")]
        public ARAccountModel ARBillingAccount { get; set; }

        [ForeignKey("ARPaymentTermModel.ID")]
        public ARPaymentTermModel ARPaymentTerm { get; set; }

        [ForeignKey("ARFinanceChargeModel.ID")]
        public ARFinanceChargeModel ARFinanceCharge { get; set; }

        [ForeignKey("CurrencyModel.ID")]
        public CurrencyModel Currency { get; set; }

        [ForeignKey("StoreModel.ID")]
        public StoreModel Store { get; set; }

        [ForeignKey("ARAccountManagerModel.ID")]
        public ARAccountManagerModel ARAccountManager { get; set; }
    }
}

/*
 * Maps one row of the Configuration table to a store's settings object. It holds store identity
 * and address, tax, purchase limits, document expiration days, receipt counts, password and
 * lock-out policy, and numbering values. The constructor gives a value to each column property
 * except Id and the two nullable dates, so a new instance has zeros, empty strings, false flags
 * and chosen enum members instead of nulls. Foreign-key ids sit beside navigation properties for
 * the store, item tax and tender. The options object is created from this instance as the
 * constructor's last step, so it sees every default already assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Contracts;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Design Database Type
    /// </summary>
    [Table("Configuration")]
    public class ConfigurationModel : BaseExtendableModel<IConfigurationExtModel>
    {
        /// <summary>
        /// Assigns every mapped property except Id, HQCreationDate and LastBackupMessage; anything
        /// set afterwards, such as values loaded from a row, replaces these defaults. Properties
        /// marked Obsolete are still assigned, so they hold empty strings, zeros or false rather
        /// than null on a new instance.
        /// </summary>
        public ConfigurationModel()
        {
            AccountDefaultId = 0;
            // A new configuration closes accounts on day 15; the property is a short, so any value
            // written here or later must fit in -32768..32767.
            AccountMonthlyClosingDay = 15;
            CostUpdateMethod = 0; 
            // DateTime.Now gives local time at the moment the object is built, not when it is
            // saved.
            LastUpdated = DateTime.Now;
            LayawayDeposit = 0.0;
            LimitItem = 0.0;
            // LimitPurchase is decimal while LimitItem and LayawayDeposit are double, which is why
            // this literal has the M suffix and those use 0.0; changing a property's type means
            // changing its literal here too.
            LimitPurchase = 0M;
            // LimitTimeFrame.None is set together with LimitType.NoPurchaseLimit on the next line,
            // so the two limit enums start in matching states.
            LimitTimeFrame = LimitTimeFrame.None;
            LimitType = LimitType.NoPurchaseLimit;
            SerialNumber = "";
            StoreCountry = "";
            StoreId = 0;
            StoreState = "";
            SyncId = 0;
            TaxSystem = TaxSystem.TaxExclusive;
            VATRegistrationNumber = "";
            StoreName = "";
            StoreAddress1 = "";
            StoreAddress2 = "";
            StoreCity = "";
            StoreZip = "";
            StorePhone = "";
            StoreFax = "";
            QuoteExpirationDays = 0;
            BackOrderExpirationDays = 0;
            LayawayExpirationDays = 0;
            WorkOrderDueDays = 0;
            LayawayFee = 0M;
            // ReceiptCount starts at 1 while ReceiptCount2 starts at 0.
            ReceiptCount = 1;
            ReceiptCount2 = 0;
            EDCTimeout = 120;
            // WorkOrderDeposit is the only deposit default that is not zero; LayawayDeposit and
            // BackorderDeposit both start at 0.0.
            WorkOrderDeposit = 0.10;
            PriceCalculationRule = PriceCalculationRule.UseMinimumPrice;
            Options = 0;
            // Starts empty rather than null, so callers can add entries at once; nothing in this
            // constructor fills it from Options, Options2, Options3 or Options4.
            OptionsDictionary = new Dictionary<ConfigurationOptions, bool>();
            StoreEmail = "";
            TaxBasis = TaxBasis.TaxScheduleOnAPerItemBasis;
            TaxField = 0;
            ItemTaxId = 0;
            DefaultTenderId = 0;
            Options2 = 0;
            VoucherExpirationDays = 0;
            EnableGlobalCustomers = false;
            DefaultGlobalCustomer = false;
            SoftwareValidation1 = "";
            SoftwareValidation2 = "";
            SoftwareValidation3 = "";
            SoftwareValidation4 = "";
            SoftwareValidation5 = "";
            VATDetailId = "";
            Options3 = 0;
            Options4 = 0;
            NextAutoAccountNumber = 0;
            AccountingInterface = 0;
            BillPostingAccount = "";
            AccountingFilename = "";
            AccountingCompany = "";
            PasswordExpireCheck = false;
            PasswordWillExpire = 0;
            ReminderPeriod = 0;
            KeepPasswordHistory = 0;
            AccountLockedCheck = false;
            LockOutAttempts = 0;
            LockOutPeriod = 0;
            ComplexityRequired = false;
            PasswordLength = 0;
            NoOfUpperCase = 0;
            NoOfNumeric = 0;
            NoOfSpecialChar = 0;
            DefaultDistributionMethod = 0;
            UseLandedCost = false;
            BackorderDeposit = 0.0;
            NumberFormat = "";
            NextNumber = "";
            UseAutonumberConfig = false;

            // Runs last and passes this instance, so ConfigurationOptionsModel receives an object
            // whose defaults above are already assigned; moving this line earlier would hand it a
            // configuration with those properties still unset.
            ConfigurationOptions = new ConfigurationOptionsModel(this);
        }

        /// <summary>
        /// Id is not assigned in the constructor and so is 0 on a new instance; the Column
        /// attribute gives it the type name identity.
        /// </summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        /// <summary>
        /// The ForeignKey attribute names its target as a Model.ID string; like the other ids, this
        /// one defaults to 0 in the constructor.
        /// </summary>
        [ForeignKey("AccountReceivableModel.ID")]
        [Column("AccountDefaultID")]
        public int AccountDefaultId { get; set; }

        [Column("AccountMonthlyClosingDay")]
        public short AccountMonthlyClosingDay { get; set; }

        [Column("CostUpdateMethod")]
        public int CostUpdateMethod { get; set; }

        /// <summary>
        /// HQCreationDate and LastBackupMessage are nullable and never assigned in the constructor,
        /// so both are null on a new instance.
        /// </summary>
        [Obsolete("not used")]
        [Column("HQCreationDate")]
        public DateTime? HQCreationDate { get; set; }

        [Column("LastBackupMessage")]
        public DateTime? LastBackupMessage { get; set; }

        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; }

        [Column("LayawayDeposit")]
        public double LayawayDeposit { get; set; }

        [Column("LimitItem")]
        public double LimitItem { get; set; }

        [Column("LimitPurchase")]
        public decimal LimitPurchase { get; set; }

        [Column("LimitTimeFrame")]
        public LimitTimeFrame LimitTimeFrame { get; set; }

        [Column("LimitType")]
        public LimitType LimitType { get; set; }

        [Obsolete("not used")]
        [Column("SerialNumber")]
        public string SerialNumber { get; set; }

        [Column("StoreCountry")]
        public string StoreCountry { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        [Column("StoreState")]
        public string StoreState { get; set; }

        [Obsolete("Not used")]
        [Column("SyncID")]
        public int SyncId { get; set; }

        [Column("TaxSystem")]
        public TaxSystem TaxSystem { get; set; }

        [Column("VATRegistrationNumber")]
        public string VATRegistrationNumber { get; set; }

        [Column("StoreName")]
        public string StoreName { get; set; }

        [Column("StoreAddress1")]
        public string StoreAddress1 { get; set; }

        [Column("StoreAddress2")]
        public string StoreAddress2 { get; set; }

        [Column("StoreCity")]
        public string StoreCity { get; set; }

        [Column("StoreZip")]
        public string StoreZip { get; set; }

        /// <summary>
        /// Phone here and EmailAddress on StoreEmail are data-annotation validation attributes;
        /// they check format when validation runs and do not change the stored value.
        /// </summary>
        [Phone]
        [Column("StorePhone")]
        public string StorePhone { get; set; }

        [Column("StoreFax")]
        public string StoreFax { get; set; }

        [Column("QuoteExpirationDays")]
        public short QuoteExpirationDays { get; set; }

        [Column("BackOrderExpirationDays")]
        public short BackOrderExpirationDays { get; set; }

        [Column("LayawayExpirationDays")]
        public short LayawayExpirationDays { get; set; }

        [Column("WorkOrderDueDays")]
        public short WorkOrderDueDays { get; set; }

        [Column("LayawayFee")]
        public decimal LayawayFee { get; set; }

        [Column("ReceiptCount")]
        public int ReceiptCount { get; set; }

        [Column("ReceiptCount2")]
        public int ReceiptCount2 { get; set; }

        [Obsolete("not used")]
        [Column("EDCTimeout")]
        public int EDCTimeout { get; set; }

        [Column("WorkOrderDeposit")]
        public double WorkOrderDeposit { get; set; }

        [Column("PriceCalculationRule")]
        public PriceCalculationRule PriceCalculationRule { get; set; }

        /// <summary>
        /// Options, Options2, Options3 and Options4 are plain int columns, each starting at 0.
        /// </summary>
        [Column("Options")]
        public int Options { get; set; }
        
        /// <summary>
        /// Unlike every neighbouring property, this one carries no Column attribute.
        /// </summary>
        public Dictionary<ConfigurationOptions, bool> OptionsDictionary { get; set; }

        [EmailAddress]
        [Column("StoreEmail")]
        public string StoreEmail { get; set; }

        [Column("TaxBasis")]
        public TaxBasis TaxBasis { get; set; }

        [Column("TaxField")]
        public int TaxField { get; set; }

        /// <summary>
        /// The ForeignKey attribute names ItemTaxModel.ID, and DefaultTenderId below names
        /// TenderModel.ID; both ids start at 0.
        /// </summary>
        [ForeignKey("ItemTaxModel.ID")]
        [Column("ItemTaxID")]
        public int ItemTaxId { get; set; }

        [ForeignKey("TenderModel.ID")]
        [Column("DefaultTenderID")]
        public int DefaultTenderId { get; set; }

        [Column("Options2")]
        public int Options2 { get; set; }

        [Column("VoucherExpirationDays")]
        public int VoucherExpirationDays { get; set; }

        [Obsolete("not used")]
        [Column("EnableGlobalCustomers")]
        public bool EnableGlobalCustomers { get; set; }

        [Obsolete("not used")]
        [Column("DefaultGlobalCustomer")]
        public bool DefaultGlobalCustomer { get; set; }

        [Obsolete("not used")]
        [Column("SoftwareValidation1")]
        public string SoftwareValidation1 { get; set; }

        [Obsolete("not used")]
        [Column("SoftwareValidation2")]
        public string SoftwareValidation2 { get; set; }

        [Obsolete("not used")]
        [Column("SoftwareValidation3")]
        public string SoftwareValidation3 { get; set; }

        [Obsolete("not used")]
        [Column("SoftwareValidation4")]
        public string SoftwareValidation4 { get; set; }

        [Obsolete("not used")]
        [Column("SoftwareValidation5")]
        public string SoftwareValidation5 { get; set; }

        [Column("VATDetailID")]
        public string VATDetailId { get; set; }

        [Column("Options3")]
        public int Options3 { get; set; }

        [Column("Options4")]
        public int Options4 { get; set; }

        [Column("NextAutoAccountNumber")]
        public int NextAutoAccountNumber { get; set; }

        [Obsolete("not used")]
        [Column("AccountingInterface")]
        public int AccountingInterface { get; set; }

        [Column("BillPostingAccount")]
        public string BillPostingAccount { get; set; }

        [Obsolete("not used")]
        [Column("AccountingFilename")]
        public string AccountingFilename { get; set; }

        [Obsolete("not used")]
        [Column("AccountingCompany")]
        public string AccountingCompany { get; set; }

        /// <summary>
        /// Password and lock-out settings start as false flags and zero counts, so a new
        /// configuration has each of these checks switched off.
        /// </summary>
        [Column("PasswordExpireCheck")]
        public bool PasswordExpireCheck { get; set; }

        [Column("PasswordWillExpire")]
        public int PasswordWillExpire { get; set; }

        [Column("ReminderPeriod")]
        public int ReminderPeriod { get; set; }

        [Column("KeepPasswordHistory")]
        public int KeepPasswordHistory { get; set; }

        [Column("AccountLockedCheck")]
        public bool AccountLockedCheck { get; set; }

        [Column("LockOutAttempts")]
        public int LockOutAttempts { get; set; }

        [Column("LockOutPeriod")]
        public int LockOutPeriod { get; set; }

        [Column("ComplexityRequired")]
        public bool ComplexityRequired { get; set; }

        [Column("PasswordLength")]
        public int PasswordLength { get; set; }

        [Column("NoOfUpperCase")]
        public int NoOfUpperCase { get; set; }

        [Column("NoOfNumeric")]
        public int NoOfNumeric { get; set; }

        [Column("NoOfSpecialChar")]
        public int NoOfSpecialChar { get; set; }

        [Obsolete("not used")]
        [Column("DefaultDistributionMethod")]
        public int DefaultDistributionMethod { get; set; }

        [Column("UseLandedCost")]
        public bool UseLandedCost { get; set; }

        [Column("BackorderDeposit")]
        public double BackorderDeposit { get; set; }

        [Column("NumberFormat")]
        public string NumberFormat { get; set; }

        [Column("NextNumber")]
        public string NextNumber { get; set; }

        /// <summary>
        /// The column name begins with a lowercase u, unlike the property name.
        /// </summary>
        [Column("useAutonumberConfig")]
        public bool UseAutonumberConfig { get; set; }
        /// <summary>
        /// Store, ItemTax and Tender are not set by the constructor and start null; StoreId,
        /// ItemTaxId and DefaultTenderId hold the matching ids.
        /// </summary>
        public StoreModel Store { get; set; }

        /// <summary>
        /// The constructor always creates this object, so it is non-null on a new instance until a
        /// caller assigns something else.
        /// </summary>
        public ConfigurationOptionsModel ConfigurationOptions { get; set; }

        public ItemTaxModel ItemTax { get; set; }

        public TenderModel Tender { get; set; }
    }
}

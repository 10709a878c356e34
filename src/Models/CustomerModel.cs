using MELDADEX.Store.Core.EntityFramework.Contracts;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table(@"Customer")]
    public class CustomerModel : BaseExtendableModel<ICustomerExtModel, ICustomerPolicyModel>
    {
        /// <summary>
        /// Changing and Saving are veto points: their On... methods return true when a handler set
        /// Cancel. Changed and Saved only notify. Nothing in this class raises any of them on its
        /// own, so the caller decides when to raise them and whether to honor a veto.
        /// </summary>
        public event CustomerEventChangingHandler CustomerModelEvent_Changing;
        public event CustomerEventChangedHandler CustomerModelEvent_Changed;
        public event CancelEventHandler CustomerModelEvent_Saving;
        public event CustomerEventSavedHandler CustomerModelEvent_Saved;

        public CustomerModel()
        {
            // Text columns start as "" rather than null, so a new customer is written with empty
            // strings instead of NULLs. Fields left commented out keep their type defaults.
            AccountNumber = "";
            //AccountTypeID
            Address2 = "";
            //AssessFinanceCharges
            Company = "";
            Country = "";
            //dscCustomDate1
            //CustomDate2
            //CustomDate3
            //CustomDate4
            //CustomDate5
            //CustomNumber1
            //CustomNumber2
            //CustomNumber3
            //CustomNumber4
            //CustomNumber5
            CustomText1 = "";
            CustomText2 = "";
            CustomText3 = "";
            CustomText4 = "";
            CustomText5 = "";
            //DBTimeStamp
            //GlobalCustomer
            //HQID
            //LastClosingDate
            LastUpdated = DateTime.Now;
            //LimitPurchaseValue
            //ShipToID
            State = "";
            //StoreID
            //LayawayCustomer

            FirstName = "";
            LastName = "";
            Address = "";
            City = "";
            Zip = "";
            //AccountBalance
            //CreditLimit
            //TotalSales
            AccountOpened = DateTime.Now;
            LastVisit = DateTime.Now;
            //TotalVisits
            //TotalSavings
            //CurrentDiscount
            //PriceLevel
            Title = "";
            EmailAddress = "";
            TaxNumber = "";
            PictureName = "";
            //DefaultShippingServiceID
            PhoneNumber = "";
            FaxNumber = "";
            //Cashier
            //SalesRep
            //Employee
            //Vouchers

            CustomerAliases = new HashSet<CustomerAliasModel>();
            CustomerExts = new HashSet<CustomerExtModel>();
            ShipTos = new HashSet<ShipToModel>();
        }


        [Key]
        [Column(@"ID", TypeName = "identity")]
        public int Id { get; set; }


        /// <summary>
        /// By default [Required] rejects empty strings. The "" set in the constructor therefore
        /// fails validation until a real account number is assigned.
        /// </summary>
        [Column(@"AccountNumber")]
        [Required]
        public string AccountNumber { get; set; }

        [ForeignKey("AccountReceivableModel.ID")]
        [Column(@"AccountTypeID")]
        public int AccountTypeId { get; set; }

        [Column(@"Address2")]
        public string Address2 { get; set; }

        /// <summary>
        /// Unused.  Finance charge is calculated for all accounts.
        /// </summary>
        [Column(@"AssessFinanceCharges")]
        public bool AssessFinanceCharges { get; set; }

        [Column(@"Company")]
        public string Company { get; set; }
        [Column(@"Country")]
        public string Country { get; set; }

        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"CustomDate1")]
        public DateTime? CustomDate1 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"CustomDate2")]
        public DateTime? CustomDate2 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"CustomDate3")]
        public DateTime? CustomDate3 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"CustomDate4")]
        public DateTime? CustomDate4 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"CustomDate5")]
        public DateTime? CustomDate5 { get; set; }

        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"CustomNumber1")]
        public double CustomNumber1 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"CustomNumber2")]
        public double CustomNumber2 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"CustomNumber3")]
        public double CustomNumber3 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"CustomNumber4")]
        public double CustomNumber4 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"CustomNumber5")]
        public double CustomNumber5 { get; set; }

        /// <summary>
        /// Version 1.0.4.1 - Moved to CustomerExt
        /// </summary>
        [Column(@"CustomText1")]
        public string CustomText1 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - Moved to CustomerExt
        /// </summary>
        [Column(@"CustomText2")]
        public string CustomText2 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - Moved to CustomerExt
        /// </summary>
        [Column(@"CustomText3")]
        public string CustomText3 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - Moved to CustomerExt
        /// </summary>
        [Column(@"CustomText4")]
        public string CustomText4 { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - Moved to CustomerExt
        /// </summary>
        [Column(@"CustomText5")]
        public string CustomText5 { get; set; }

        [Obsolete("not used")]
        [Column(@"GlobalCustomer")]
        public bool GlobalCustomer { get; set; }
        [Obsolete("not used")]
        [Column(@"HQID")]
        public int HQID { get; set; }

        /// <summary>
        /// Version 1.0.4.1 - Moved to CustomerExt
        /// </summary>
        [Column(@"LastStartingDate")]
        public DateTime? LastStartingDate { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - Moved to CustomerExt
        /// </summary>
        [Column(@"LastClosingDate")]
        public DateTime? LastClosingDate { get; set; }

        [Column(@"LastUpdated")]
        public DateTime LastUpdated { get; set; }

        [Column(@"LimitPurchase")]
        public bool LimitPurchaseValue { get; set; }
        /// <summary>
        /// This is an enum view over the LimitPurchase column, which is stored as a bool. True
        /// reads as PurchaseLimit and false reads as NoPurchaseLimit.
        /// </summary>
        public LimitPurchase LimitPurchase
        {
            get
            {
                return LimitPurchaseValue == true ? LimitPurchase.PurchaseLimit : LimitPurchase.NoPurchaseLimit;
            }
            set
            {
                // Any value other than PurchaseLimit is stored as false, so it reads back as
                // NoPurchaseLimit.
                LimitPurchaseValue = value == LimitPurchase.PurchaseLimit ? true : false;
            }
        }

        /// <summary>
        /// Version 1.0.4.1 - Moved to CustomerExt
        /// </summary>
        [Column(@"LastClosingBalance")]
        public decimal LastClosingBalance { get; set; }

        [ForeignKey("ShipToModel.ID")]
        [Column(@"PrimaryShipToID")]
        public int PrimaryShipToId { get; set; }

        /// <summary>
        /// State is not a constrained list
        /// </summary>
        [Column(@"State")]
        public string State { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column(@"StoreID")]
        public int StoreId { get; set; }

        /// <summary>
        /// Version 1.0.4.1 - No longer used
        /// </summary>
        [Column(@"LayawayCustomer")]
        public bool LayawayCustomer { get; set; }

        [Column(@"Employee")]
        public bool Employee { get; set; }

        /// <summary>
        /// FirstName is not a constrained list
        /// </summary>
        [Column(@"FirstName")]
        public string FirstName { get; set; }
        /// <summary>
        /// LastName is not a constrained list
        /// </summary>
        [Column(@"LastName")]
        public string LastName { get; set; }
        /// <summary>
        /// Address is not a constrained list
        /// </summary>
        [Column(@"Address")]
        public string Address { get; set; }
        /// <summary>
        /// City is not a constrained list
        /// </summary>
        [Column(@"City")]
        public string City { get; set; }
        /// <summary>
        /// Zip is not a constrained list
        /// </summary>
        [Column(@"Zip")]
        public string Zip { get; set; }

        /// <summary>
        /// Version 1.0.4.1 - Moved to CustomerExt
        /// </summary>
        [Obsolete("not used")]
        [Column(@"AccountBalance")]
        public decimal AccountBalance { get; set; }
        /// <summary>
        /// Version 1.0.4.1 - Moved to CustomerExt
        /// </summary>
        [Obsolete("not used")]
        [Column(@"CreditLimit")]
        public decimal CreditLimit { get; set; }

        [Column(@"TotalSales")]
        public decimal TotalSales { get; set; }
        [Column(@"AccountOpened")]
        public DateTime AccountOpened { get; set; }
        [Column(@"LastVisit")]
        public DateTime LastVisit { get; set; }
        [Column(@"TotalVisits")]
        public int TotalVisits { get; set; }
        [Column(@"TotalSavings")]
        public decimal TotalSavings { get; set; }
        [Column(@"CurrentDiscount")]
        public double CurrentDiscount { get; set; }
        [Column(@"PriceLevel")]
        public short PriceLevel { get; set; }
        [Column(@"Notes")]
        public string Notes { get; set; }
        [Column(@"Title")]
        public string Title { get; set; }

        [Column(@"EmailAddress")]
        [EmailAddress()]
        public string EmailAddress { get; set; }

        [Column(@"TaxNumber")]
        public string TaxNumber { get; set; }
        [Column(@"PictureName")]
        [Obsolete("not used")]
        public string PictureName { get; set; }

        [ForeignKey("ShippingModel.ID")]
        [Column(@"DefaultShippingServiceID")]
        public int DefaultShippingServiceID { get; set; }

        [Column(@"PhoneNumber")]
        [Phone()]
        public string PhoneNumber { get; set; }
        [Column(@"FaxNumber")]
        public string FaxNumber { get; set; }

        [ForeignKey("CashierModel.ID")]
        [Column(@"CashierID")]
        public int CashierId { get; set; }
        /// <summary>
        /// These navigation properties are not virtual, so lazy loading does not fill them. They
        /// stay null unless the query uses Include or they are loaded explicitly.
        /// </summary>
        public CashierModel Cashier { get; set; }

        [ForeignKey("SalesRepModel.ID")]
        [Column(@"SalesRepID")]
        public int SalesRepId { get; set; }
        public SalesRepModel SalesRep { get; set; }

        [Column(@"Vouchers")]
        public decimal Vouchers { get; set; }

        public StoreModel Store { get; set; }

        /// <summary>
        /// Aliases live in their own table and point back to a customer through AccountNumber;
        /// CustomerId is not a column. The class is nested, so outside code names it
        /// CustomerModel.CustomerAliasModel. It derives from BaseModel, not CommonModel, so alias
        /// rows carry no DBTimeStamp.
        /// </summary>
        [Table(@"CustomerAlias")]
        public class CustomerAliasModel : BaseModel
        {
            public event CancelEventHandler CustomerAliasModelEvent_Saving;
            public event CustomerAliasEventSavedHandler CustomerAliasModelEvent_Saved;

            public CustomerAliasModel()
            {
                //ID
                //SyncGUID
                AccountNumber = "";
                AccountAlias = "";
                // This stays 0 until the alias is attached to a customer or the key is set
                // directly.
                CustomerId = 0;
            }

            #region Properties - CustomerAliasModel
            [Key()]
            [Column(@"ID", TypeName = "identity")]
            public int Id { get; set; }

            [Column(@"SyncGUID")]
            public Guid SyncGUID { get; set; }

            [Column(@"AccountNumber")]
            public string AccountNumber { get; set; }

            [Column(@"AccountAlias")]
            public string AccountAlias { get; set; }
            #endregion

            [ForeignKey("CustomerModel.ID")]
            public int CustomerId { get; set; }
            public CustomerModel Customer { get; set; }

            #region Event Handlers
            /// <summary>
            /// Returns true when a handler cancels the alias save and false when there are no
            /// subscribers. Handlers share one CancelEventArgs, so the last one to touch Cancel
            /// decides the result.
            /// </summary>
            public bool OnCustomerAliasEvent_Saving()
            {
                CancelEventArgs e = new CancelEventArgs();
                if (CustomerAliasModelEvent_Saving != null)
                    CustomerAliasModelEvent_Saving(this, e);
                return e.Cancel;
            }//CustomerAliasModelEvent_Saving

            public void OnCustomerAliasEvent_Saved()
            {
                if (CustomerAliasModelEvent_Saved != null)
                    CustomerAliasModelEvent_Saved(this);
            }//OnCustomerAliasEvent_Saved
            #endregion
        }//CustomerAliasModel

        /// <summary>
        /// The element type is the nested alias class, and each entry should carry this customer's
        /// AccountNumber.
        /// </summary>
        public ICollection<CustomerAliasModel> CustomerAliases { get; set; }
        /// <summary>
        /// Extended properties collection
        /// </summary>
        [Obsolete("Extended properties are to be merged into CustomerModel")]
        public ICollection<CustomerExtModel> CustomerExts { get; set; }
        public ICollection<ShipToModel> ShipTos { get; set; }


        #region Event Handlers
        /// <summary>
        /// Returns true when a subscriber asks to cancel the change. All handlers share one
        /// CancelEventArgs, so the result is whatever Cancel holds after the last handler has run.
        /// With no subscribers the result is false, so the change goes ahead.
        /// </summary>
        public bool OnCustomerEvent_Changing(String propertyName)
        {
            CancelEventArgs e = new CancelEventArgs();
            if (CustomerModelEvent_Changing != null)
                CustomerModelEvent_Changing(this, propertyName, e);
            return e.Cancel;
        }//OnCustomerEvent_Changing

        public void OnCustomerEvent_Changed(String propertyName)
        {
            if (CustomerModelEvent_Changed != null)
                CustomerModelEvent_Changed(this, propertyName);
        }//OnCustomerEvent_Changed

        /// <summary>
        /// Follows the same contract as OnCustomerEvent_Changing. True means a handler cancelled
        /// the save. False means nobody is subscribed or every handler left Cancel unset.
        /// </summary>
        public bool OnCustomerEvent_Saving()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (CustomerModelEvent_Saving != null)
                CustomerModelEvent_Saving(this, e);
            return e.Cancel;
        }//OnCustomerEvent_Saving

        /// <summary>
        /// This fires whenever it is called. Nothing here checks that OnCustomerEvent_Saving ran
        /// first or returned false.
        /// </summary>
        public void OnCustomerEvent_Saved()
        {
            if (CustomerModelEvent_Saved != null)
                CustomerModelEvent_Saved(this);
        }//OnCustomerEvent_Saved
        #endregion
    }//CustomerModel class
}//MELDADEX.Store.Core.EntityFramework.Models namespace

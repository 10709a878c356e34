/*
 * Maps a row of the Supplier table to an entity that holds a supplier's contact, address, account
 * and tax details, plus five each of custom text, number and date fields. It also links the
 * supplier to a currency, items, component items, supplied items and supplier discounts. Only the
 * constructor has logic: it fills every string with an empty string, every date with the current
 * time and every collection with an empty HashSet. As a result, a new supplier has no null members
 * except Currency.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
	{
	[Table("Supplier")]
	public class SupplierModel : CommonModel
	{
	    public SupplierModel()
			{
			Country          = "";
			State            = "";
			SupplierName     = "";
			ContactName      = "";
			Address1         = "";
			Address2         = "";
			City             = "";
			Zip              = "";
			EmailAddress     = "";
			WebPageAddress   = "";
			Code             = "";
			AccountNumber    = "";
			TaxNumber        = "";
			PhoneNumber      = "";
			FaxNumber        = "";
			CustomText1      = "";
			CustomText2      = "";
			CustomText3      = "";
			CustomText4      = "";
			CustomText5      = "";
			Notes            = "";
			Terms            = "";
			// DateTime.Now gives local time and is read once per assignment, so LastUpdated and
			// the five custom dates can differ by a few ticks and none of them is
			// DateTime.MinValue on a new instance; if the row is saved unchanged, these
			// construction times are what get stored.
			LastUpdated      = System.DateTime.Now;
			CustomDate1      = System.DateTime.Now;
			CustomDate2      = System.DateTime.Now;
			CustomDate3      = System.DateTime.Now;
			CustomDate4      = System.DateTime.Now;
			CustomDate5      = System.DateTime.Now;
			Items            = new HashSet<ItemModel>();
			ComponentItems   = new HashSet<CompositeItemModel>();
			SuppliedItems    = new HashSet<SuppliedItemModel>();
			}


		[Key]
		[Column("ID", TypeName = "identity")]
		public int Id { get; set; }


		[Column("Country")]
		public string Country { get; set; }


		[Obsolete("not used")]
		[Column("HQID")]
		public int HQID { get; set; }


		[Column("LastUpdated")]
		public System.DateTime LastUpdated { get; set; }


		[Column("State")]
		public string State { get; set; }


		[Column("SupplierName")]
		public string SupplierName { get; set; }


		[Column("ContactName")]
		public string ContactName { get; set; }


		[Column("Address1")]
		public string Address1 { get; set; }


		[Column("Address2")]
		public string Address2 { get; set; }


		[Column("City")]
		public string City { get; set; }


		[Column("Zip")]
		public string Zip { get; set; }


		/// <summary>
		/// EmailAddress and Phone are DataAnnotations validators that are checked only when
		/// validation runs over the object, not when the property is set, so the empty default is
		/// stored as it is if nothing validates it.
		/// </summary>
		[Column("EmailAddress")]
		[EmailAddress]
		public string EmailAddress { get; set; }


		[Column("WebPageAddress")]
		public string WebPageAddress { get; set; }


		[Column("Code")]
		public string Code { get; set; }


		[Column("AccountNumber")]
		public string AccountNumber { get; set; }


		[Column("TaxNumber")]
		public string TaxNumber { get; set; }


		/// <summary>
		/// CurrencyId is a non-nullable int that the constructor does not set, so a new supplier
		/// carries 0 until a currency id is assigned.
		/// </summary>
		[ForeignKey("CurrencyModel")]
		[Column("CurrencyID")]
		public int CurrencyId { get; set; }


		[Column("PhoneNumber")]
		[Phone]
		public string PhoneNumber { get; set; }


		[Column("FaxNumber")]
		public string FaxNumber { get; set; }


		[Column("CustomText1")]
		public string CustomText1 { get; set; }


		[Column("CustomText2")]
		public string CustomText2 { get; set; }


		[Column("CustomText3")]
		public string CustomText3 { get; set; }


		[Column("CustomText4")]
		public string CustomText4 { get; set; }


		[Column("CustomText5")]
		public string CustomText5 { get; set; }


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


		[Column("CustomDate1")]
		public System.DateTime CustomDate1 { get; set; }


		[Column("CustomDate2")]
		public System.DateTime CustomDate2 { get; set; }


		[Column("CustomDate3")]
		public System.DateTime CustomDate3 { get; set; }


		[Column("CustomDate4")]
		public System.DateTime CustomDate4 { get; set; }


		[Column("CustomDate5")]
		public System.DateTime CustomDate5 { get; set; }


		[Column("Notes")]
		public string Notes { get; set; }


		[Column("Terms")]
		public string Terms { get; set; }

		/// <summary>
		/// Currency is the only navigation that is not initialised, so it is null until it is
		/// loaded or assigned.
		/// </summary>
		public CurrencyModel Currency { get; set; }
		public ICollection<ItemModel> Items { get; set; }
		public ICollection<CompositeItemModel> ComponentItems { get; set; }
		public ICollection<SuppliedItemModel> SuppliedItems { get; set; }

		/// <summary>
		/// Unlike the other collections, this one is initialised by a property initializer, which
		/// runs before the constructor body; the result is the same empty, non-null set.
		/// </summary>
		public ICollection<SupplierDiscountModel> SupplierDiscounts { get; set; } = new HashSet<SupplierDiscountModel>();
		}
	}

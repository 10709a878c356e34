/*
 * Maps a row of the Tender table to an entity that describes one tender: limits such as
 * MaximumAmount and CashBackLimit, surcharge and fee amounts, a display order, flags, a currency
 * link, and collections of denominations and items. Several columns stay mapped but are marked
 * Obsolete. The constructor gives each string an empty value and both collections an empty
 * HashSet, while Currency stays null until it is set or loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
	{
	using Enums;

	[Table("Tender")]
	public class TenderModel : CommonModel
		{
		public TenderModel()
			{
			Description       = "";
			ValidationLine1   = "";
			ValidationLine2   = "";
			ValidationLine3   = "";
			ValidationMask    = "";
			Code              = "";
			GLAccount         = "";
			TenderDenominationsList           = new HashSet<TenderDenominationsModel>();
			Items             = new HashSet<ItemModel>();
			}


		[Key]
		[Column("ID", TypeName = "identity")]
		public int Id { get; set; }


		/// <summary>
		/// Obsolete only makes the compiler warn on use; these columns stay mapped and are read and
		/// written with every row.
		/// </summary>
		[Obsolete("not used")]
		[Column("HQID")]
		public int HQID { get; set; }


		[Column("PreventOverTendering")]
		public bool PreventOverTendering { get; set; }


		[Obsolete("not used")]
		[Column("VerificationType")]
		public int VerificationType { get; set; }


		[Obsolete("not used")]
		[Column("VerifyViaEDC")]
		public bool VerifyViaEDC { get; set; }


		[Column("Description")]
		public string Description { get; set; }


		/// <summary>
		/// The TenderType property is stored in the AdditionalDetailType column, and as an enum it
		/// is saved as its underlying integer, so renumbering TenderType members changes how
		/// existing rows read back.
		/// </summary>
		[Column("AdditionalDetailType")]
		public TenderType TenderType { get; set; }


		[Obsolete("not used")]
		[Column("PrinterValidation")]
		public bool PrinterValidation { get; set; }


		[Obsolete("not used")]
		[Column("ValidationLine1")]
		public string ValidationLine1 { get; set; }


		[Obsolete("not used")]
		[Column("ValidationLine2")]
		public string ValidationLine2 { get; set; }


		[Obsolete("not used")]
		[Column("ValidationLine3")]
		public string ValidationLine3 { get; set; }


		[Column("GLAccount")]
		public string GLAccount { get; set; }


		[Obsolete("not used")]
		[Column("ScanCode")]
		public int ScanCode { get; set; }


		[Column("RoundToValue")]
		public decimal RoundToValue { get; set; }


		[Column("Code")]
		public string Code { get; set; }


		[Column("MaximumAmount")]
		public decimal MaximumAmount { get; set; }


		[Column("DoNotPopCashDrawer")]
		public bool DoNotPopCashDrawer { get; set; }


		/// <summary>
		/// Non-nullable int that the constructor leaves at 0 until a currency id is assigned.
		/// </summary>
		[ForeignKey("CurrencyModel.ID")]
		[Column("CurrencyID")]
		public int CurrencyId { get; set; }


		[Column("DisplayOrder")]
		public int DisplayOrder { get; set; }


		[Obsolete("not used")]
		[Column("ValidationMask")]
		public string ValidationMask { get; set; }


		[Column("SignatureRequired")]
		public bool SignatureRequired { get; set; }


		[Column("AllowMultipleEntries")]
		public bool AllowMultipleEntries { get; set; }


		[Column("DebitSurcharge")]
		public decimal DebitSurcharge { get; set; }

		[Column("SupportCashBack")]
		public bool SupportCashBack
			{
			get;
			set;
			}


		[Column("CashBackLimit")]
		public decimal CashBackLimit
			{
			get;
			set;
			}


		[Column("CashBackFee")]
		public decimal CashBackFee
			{
			get;
			set;
			}


		[Column("Inactive")]
		public bool Inactive
			{
			get;
			set;
			}


		/// <summary>
		/// Starts as an empty HashSet from the constructor; TenderDenominationsModel rows point
		/// back to the tender through TenderId.
		/// </summary>
		public ICollection<TenderDenominationsModel> TenderDenominationsList
			{
			get;
			set;
			}

		public ICollection<ItemModel> Items { get; set; }

		public CurrencyModel Currency { get; set; }
		}
	}

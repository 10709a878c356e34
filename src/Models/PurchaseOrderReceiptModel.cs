/*
 * Entity for a POD_Receipt row, the header of a purchase-order receipt. It holds document type,
 * status and number, ids for order, supplier, user, location, purchaser, shipping and currency,
 * three dates, address and reference text, exchange rate, invoice discount and total amount. It
 * inherits SyncGuid from SynchronizableModel, so each new instance gets a fresh Guid. Its lines
 * live in PODReceiptEntries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
	[Table("POD_Receipt")]
	public class PurchaseOrderReceiptModel : SynchronizableModel
	{
		[Key]
		[Column("ID", TypeName = "identity")]
		public int ID { get; set; }

		[Column("StoreID")]
		public int StoreID { get; set; }

		[Column("LinkID")]
		public int LinkID { get; set; }

		[Column("DocType")]
		public int DocType { get; set; }

		[Column("DocOption")]
		public int DocOption { get; set; }

		/// <summary>
		/// Unlike the other text columns, Number has no initializer and stays null until it is set.
		/// </summary>
		[Column("Number")]
		public string Number { get; set; }

		[Column("Status")]
		public int Status { get; set; }

		[Column("OrderID")]
		public int OrderID { get; set; }

		[Column("OrderNo")]
		public int OrderNo { get; set; }

		[Column("SupplierID")]
		public int SupplierID { get; set; }

		[Column("UserID")]
		public int UserID { get; set; }

		[Column("LocationType")]
		public int LocationType { get; set; }

		[Column("LocationID")]
		public int LocationID { get; set; }

		[Column("PurchaserID")]
		public int PurchaserID { get; set; }

		[Column("ShipViaID")]
		public int ShipViaID { get; set; }

		[Column("CurrencyID")]
		public int CurrencyID { get; set; }

		/// <summary>
		/// DatePosted, OrderDate and RequiredDate each take the local time at construction, so a
		/// new receipt is dated now until assigned.
		/// </summary>
		[Column("DatePosted")]
		public DateTime DatePosted { get; set; } = DateTime.Now;

		[Column("OrderDate")]
		public DateTime OrderDate { get; set; } = DateTime.Now;

		[Column("RequiredDate")]
		public DateTime RequiredDate { get; set; } = DateTime.Now;

		[Column("Reference")]
		public string Reference { get; set; } = "";

		[Column("AddrTo")]
		public string AddrTo { get; set; } = "";

		[Column("ShipTo")]
		public string ShipTo { get; set; } = "";

		[Column("Requisitioner")]
		public string Requisitioner { get; set; } = "";

		[Column("FOBPoint")]
		public string FOBPoint { get; set; } = "";

		[Column("Freight")]
		public string Freight { get; set; } = "";

		[Column("ExternalDocNo")]
		public string ExternalDocNo { get; set; } = "";

		[Column("SupplierDocNo")]
		public string SupplierDocNo { get; set; } = "";

		[Column("ExchangeRate")]
		public double ExchangeRate { get; set; }

		[Column("InvDiscValue")]
		public double InvDiscValue { get; set; }

		[Column("SupplierDelNo")]
		public string SupplierDelNo { get; set; } = "";

		/// <summary>
		/// Nullable and left null by default, unlike the other dates.
		/// </summary>
		[Column("SupplierDelDate")]
		public DateTime? SupplierDelDate { get; set; }

		[Column("TotalAmount")]
		public decimal TotalAmount { get; set; }

		[Column("PostingComment")]
		public string PostingComment { get; set; } = "";

		public StoreModel Store { get; set; }

		/// <summary>
		/// Internal, so only code in this assembly can reach the order reference.
		/// </summary>
		internal PODOrderModel PODOrder { get; set; }

		public SupplierModel Supplier { get; set; }

		public PurchaserModel Purchaser { get; set; }

		public CurrencyModel Currency { get; set; }

		/// <summary>
		/// Starts as an empty HashSet so entries can be added without a null check. The entry type
		/// does not override equality, so adding the same instance twice keeps one copy.
		/// </summary>
		public ICollection<PurchaseOrderReceiptEntryModel> PODReceiptEntries { get; set; } = new HashSet<PurchaseOrderReceiptEntryModel>();
	}
}

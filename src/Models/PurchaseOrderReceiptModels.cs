/*
 * Two entities that record serial numbers against purchasing documents, each with a status, up to
 * three serial number strings, a serial id, a store id and a SyncGuid inherited from
 * SynchronizableModel. PurchaseOrderEntryDetailModel maps PurchaseOrderEntryDetail rows and refers
 * to a purchase order entry. PurchaseOrderSerialNumberModel maps POD_SerialNumber rows and refers
 * to a receipt entry. The serial number strings start empty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
	[Table("PurchaseOrderEntryDetail")]
	public class PurchaseOrderEntryDetailModel : SynchronizableModel
	{
		[Key]
		[Column("ID", TypeName = "identity")]
		public int ID { get; set; }

		[Column("StoreID")]
		public int StoreID { get; set; }

		[Column("PurchaseOrderEntryID")]
		public int PurchaseOrderEntryID { get; set; }

		[Column("Status")]
		public int Status { get; set; }

		[Column("SerialID")]
		public int SerialID { get; set; }

		/// <summary>
		/// This property is stored in the DBTimeStamp column, not in a column named after it.
		/// </summary>
		[Column("DBTimeStamp")]
		public int InventoryOfflineID { get; set; }

		/// <summary>
		/// Defaults to local time at construction.
		/// </summary>
		[Column("Date")]
		public DateTime Date { get; set; } = DateTime.Now;

		[Column("SerialNumber1")]
		public string SerialNumber1 { get; set; } = "";

		[Column("SerialNumber2")]
		public string SerialNumber2 { get; set; } = "";

		[Column("SerialNumber3")]
		public string SerialNumber3 { get; set; } = "";

		public SerialModel Serial { get; set; }

		public StoreModel Store { get; set; }

		public PurchaseOrderEntryModel PurchaseOrderEntry { get; set; }
	}

	[Table("POD_SerialNumber")]
	public class PurchaseOrderSerialNumberModel : SynchronizableModel
	{
		[Key]
		[Column("ID", TypeName = "identity")]
		public int ID { get; set; }

		[Column("Source")]
		public int Source { get; set; }

		/// <summary>
		/// The attribute names PurchaseOrderReceiptEntryModel.ID as the target of this key.
		/// </summary>
		[Column("EntryID")]
		[ForeignKey("PurchaseOrderReceiptEntryModel.ID")]
		public int EntryID { get; set; }

		[Column("SerialID")]
		[ForeignKey("SerialModel.ID")]
		public int SerialID { get; set; }

		[Column("InventoryOfflineID")]
		public int InventoryOfflineID { get; set; }

		/// <summary>
		/// Defaults to local time when the instance is created.
		/// </summary>
		[Column("DateCreated")]
		public DateTime DateCreated { get; set; } = DateTime.Now;

		[Column("Status")]
		public int Status { get; set; }

		/// <summary>
		/// The attribute names StoreModel.ID as the target of this key.
		/// </summary>
		[Column("StoreId")]
		[ForeignKey("StoreModel.ID")]
		public int StoreId { get; set; }

		[Column("SerialNumber1")]
		public string SerialNumber1 { get; set; } = "";

		[Column("SerialNumber2")]
		public string SerialNumber2 { get; set; } = "";

		[Column("SerialNumber3")]
		public string SerialNumber3 { get; set; } = "";

		public PurchaseOrderReceiptEntryModel PurchaseOrderReceiptEntry { get; set; }

		public SerialModel Serial { get; set; }

		public StoreModel Store { get; set; }
	}
}

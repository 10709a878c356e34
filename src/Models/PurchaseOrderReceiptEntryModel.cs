/*
 * Entity for a POD_ReceiptEntry row: one line of a purchase-order receipt. It holds quantities,
 * invoiced quantity, quantity per unit of measure, several unit costs and a line discount rate,
 * together with integer ids and navigation references to store, receipt, order entry, item tax and
 * unit of measure. The text columns start as empty strings, not null. It derives from no base
 * type, so it has no SyncGuid.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
	[Table("POD_ReceiptEntry")]
	public class PurchaseOrderReceiptEntryModel
	{
		[Column("OrderNumber")]
		public string OrderNumber { get; set; } = "";

		[Column("Description")]
		public string Description { get; set; } = "";

		[Column("Comment")]
		public string Comment { get; set; } = "";

		[Column("ID", TypeName = "identity")]
		public int ID { get; set; }

		[Column("StoreID")]
		public int StoreID { get; set; }

		[Column("LinkID")]
		public int LinkID { get; set; }

		[Column("ReceiptID")]
		public int ReceiptID { get; set; }

		[Column("LineNumber")]
		public int LineNumber { get; set; }

		[Column("EntryType")]
		public int EntryType { get; set; }

		[Column("EntryID")]
		public int EntryID { get; set; }

		[Column("ItemTaxID")]
		public int ItemTaxID { get; set; }

		[Column("UOMID")]
		public int UOMID { get; set; }

		/// <summary>
		/// Quantities and the discount rate are double, while the unit costs are decimal.
		/// </summary>
		[Column("Quantity")]
		public double Quantity { get; set; }

		[Column("QtyInvoiced")]
		public double QtyInvoiced { get; set; }

		[Column("QtyPerUOM")]
		public double QtyPerUOM { get; set; }

		[Column("UnitCost")]
		public decimal UnitCost { get; set; }

		[Column("LineDiscRate")]
		public double LineDiscRate { get; set; }

		[Column("UnitCostRMS")]
		public decimal UnitCostRMS { get; set; }

		[Column("UnitCostInv")]
		public decimal UnitCostInv { get; set; }

		[Column("OrderEntryID")]
		public int OrderEntryID { get; set; }

		[Column("InventoryOfflineID")]
		public int InventoryOfflineID { get; set; }

		/// <summary>
		/// Correction and BIDPrice default to false on a new instance.
		/// </summary>
		[Column("Correction")]
		public bool Correction { get; set; }

		[Column("BIDPrice")]
		public bool BIDPrice { get; set; }

		/// <summary>
		/// The navigation references have no initializer and stay null until they are assigned.
		/// </summary>
		public StoreModel Store { get; set; }

		public PurchaseOrderReceiptModel PODReceipt { get; set; }

		public PODOrderEntryModel Entry { get; set; }

		public ItemTaxModel ItemTax { get; set; }

		public UoMModel UOM { get; set; }

	}
}

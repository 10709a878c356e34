/*
 * Represents one purchase-order line split across two row shapes: this object keeps the
 * PurchaseOrderEntry table's columns, and a companion PODOrderEntryModel carries the order-line
 * columns. Five setters (store, offline inventory, last-updated time, order number, tax rate)
 * write both their own field and the companion. The remaining order-line properties keep no
 * storage here and forward straight to the companion. The companion is created by its property
 * initializer before any constructor body runs, and the item and charge constructors rely on that
 * when they assign through these properties.
 */
using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("PurchaseOrderEntry")]
    public class PurchaseOrderEntryModel : SynchronizableModel
    {
        /// <summary>
        /// The initializer calls Initialize on every construction, including the parameterless one;
        /// the two filling constructors read the store ID from its PurchaseOrderService
        /// configuration.
        /// </summary>
        private readonly MELDADEXStoreEntityFramework storeEntityFramework = MELDADEXStoreEntityFramework.Initialize();

        /// <summary>
        /// Backing field for StoreID; the setter also copies the value into the companion, so both
        /// tables carry the same store.
        /// </summary>
        private int storeID;
        [Column("StoreID")]
        [ForeignKey("StoreModel.ID")]
        public int StoreID
        {
            get { return storeID; }
            set { storeID = value; PODOrderEntry.StoreID = value; }
        }

        [ForeignKey("PurchaseOrderModel.ID")]
        [Column("PurchaseOrderID")]
        public int PurchaseOrderID { get; set; }

        [ForeignKey("ItemModel.ID")]
        [Column("ItemID")]
        public int ItemID { get; set; }

        [Column("ItemDescription")]
        public string ItemDescription { get; set; } = "";

        private int inventoryOfflineID;
        [ForeignKey("InventoryOfflineModel.ID")]
        [Column("InventoryOfflineID")]
        public int InventoryOfflineID
        {
            get { return inventoryOfflineID; }
            set { inventoryOfflineID = value; PODOrderEntry.InventoryOfflineID = value; }
        }

        /// <summary>
        /// The initializer sets only this field, while the companion gets its own DateTime.Now from
        /// its initializer, so the two timestamps agree only once the setter runs.
        /// </summary>
        private DateTime lastUpdated = DateTime.Now;
        [Column("LastUpdated")]
        public DateTime LastUpdated
        {
            get { return lastUpdated; }
            set { lastUpdated = value; PODOrderEntry.LastUpdated = value; }
        }

        /// <summary>
        /// Nullable, yet it starts at construction time rather than null.
        /// </summary>
        [Column("LastReceivedDate")]
        public DateTime? LastReceivedDate { get; set; } = DateTime.Now;

        /// <summary>
        /// QuantityReceivedToDate, QuantityOrdered and QuantityReceived live only in this table,
        /// apart from the companion's Quantity and QtyReceived columns. The item constructor sets
        /// QuantityOrdered and Quantity both to 1, while the charge constructor leaves
        /// QuantityOrdered at 0.
        /// </summary>
        [Column("QuantityReceivedToDate")]
        public double QuantityReceivedToDate { get; set; }

        [Column("QuantityOrdered")]
        public double QuantityOrdered { get; set; }

        [Column("QuantityReceived")]
        public double QuantityReceived { get; set; }

        private string orderNumber = "";
        [Column("OrderNumber")]
        public string OrderNumber
        {
            get { return orderNumber; }
            set { orderNumber = value; PODOrderEntry.OrderNumber = value; }
        }

        [Column("Price")]
        public decimal Price { get; set; }

        private double taxRate;
        [Column("TaxRate")]
        public double TaxRate
        {
            get { return taxRate; }
            set { taxRate = value; PODOrderEntry.TaxRate = value; }
        }

        [Column("ShippingPerItem")]
        public decimal ShippingPerItem { get; set; }

        [Column("OtherFeesPerItem")]
        public decimal OtherFeesPerItem { get; set; }

        [Column("LastQuantityReceived")]
        public double LastQuantityReceived { get; set; }

        public StoreModel Store { get; set; }
        public PurchaseOrderModel PurchaseOrder { get; set; }
        /// <summary>
        /// Starts as an empty HashSet so callers can add details without a null check; a HashSet
        /// drops an entry equal to one it already holds.
        /// </summary>
        public ICollection<PurchaseOrderEntryDetailModel> PurchaseOrderEntryDetails { get; set; } = new HashSet<PurchaseOrderEntryDetailModel>();
        public ItemModel Item { get; set; }

        /// <summary>
        /// This ID belongs to the PurchaseOrderEntry row and is not copied into the companion,
        /// whose own ID stays separate.
        /// </summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        /// <summary>
        /// Internal, so code outside the assembly reaches the companion only through the forwarding
        /// properties below. If it is set to null, each forwarding getter returns a default and
        /// each forwarding setter builds a new empty companion before writing.
        /// </summary>
        internal PODOrderEntryModel PODOrderEntry { get; set; } = new PODOrderEntryModel();

        /// <summary>
        /// Pattern shared by every forwarding property down to BIDPrice: on read it takes the value
        /// from the companion, or a type default when the companion is null; on set it first
        /// creates the companion if needed.
        /// </summary>
        public int LinkID
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.LinkID; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.LinkID = value;
            }
        }

        public int RmsID
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.RmsID; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.RmsID = value;
            }
        }

        public OrderLineType LineType
        {
            // With no companion the line type reads as OrderLineType.Item, whereas EntryType falls
            // back to OrderEntryType.Comment.
            get { return (PODOrderEntry == null) ? OrderLineType.Item : PODOrderEntry.LineType; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.LineType = value;
            }
        }

        public int LineNumber
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.LineNumber; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.LineNumber = value;
            }
        }

        public OrderEntryType EntryType
        {
            get { return (PODOrderEntry == null) ? OrderEntryType.Comment : PODOrderEntry.EntryType; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.EntryType = value;
            }
        }

        /// <summary>
        /// Holds the source record's ID: the item constructor stores item.Id both here and in
        /// ItemID, and the charge constructor stores charge.Id here and leaves ItemID at 0.
        /// </summary>
        public int EntryID
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.EntryID; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.EntryID = value;
            }
        }

        public int ItemTaxID
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.ItemTaxID; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.ItemTaxID = value;
            }
        }

        public string Description
        {
            get { return (PODOrderEntry == null) ? "" : PODOrderEntry.Description; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.Description = value;
            }
        }

        public int UOMID
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.UOMID; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.UOMID = value;
            }
        }

        public double Quantity
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.Quantity; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.Quantity = value;
            }
        }

        public double QtyReceived
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.QtyReceived; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.QtyReceived = value;
            }
        }

        public double QtyToReceive
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.QtyToReceive; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.QtyToReceive = value;
            }
        }

        public double QtyInvoiced
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.QtyInvoiced; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.QtyInvoiced = value;
            }
        }

        public double QtyToInvoice
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.QtyToInvoice; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.QtyToInvoice = value;
            }
        }

        public double QtyPerUOM
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.QtyPerUOM; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.QtyPerUOM = value;
            }
        }

        public decimal UnitCost
        {
            get { return (PODOrderEntry == null) ? decimal.Zero : PODOrderEntry.UnitCost; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.UnitCost = value;
            }
        }

        public double LineDiscRate
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.LineDiscRate; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.LineDiscRate = value;
            }
        }

        public int LinkedEntryID
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.LinkedEntryID; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.LinkedEntryID = value;
            }
        }

        public int ParentEntryID
        {
            get { return (PODOrderEntry == null) ? 0 : PODOrderEntry.ParentEntryID; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.ParentEntryID = value;
            }
        }

        public string Comment
        {
            get { return (PODOrderEntry == null) ? "" : PODOrderEntry.Comment; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.Comment = value;
            }
        }

        public bool BIDPrice
        {
            get { return (PODOrderEntry == null) ? false : PODOrderEntry.BIDPrice; }
            set
            {
                if (PODOrderEntry == null) PODOrderEntry = new PODOrderEntryModel();
                PODOrderEntry.BIDPrice = value;
            }
        }

        /// <summary>
        /// Leaves every column at its initializer value: empty strings, the current time for the
        /// dates and an empty companion.
        /// </summary>
        public PurchaseOrderEntryModel() { }

        /// <summary>
        /// Builds an item line with one unit ordered. Example: an item with Id 42, Price 9.99 and
        /// Cost 6.50 gives ItemID 42, EntryID 42 and Price 9.99 in this table, plus UnitCost 6.50,
        /// Quantity 1 and QtyPerUOM 1 in the companion.
        /// </summary>
        public PurchaseOrderEntryModel(ItemModel item)
        {
            // StoreID is set first through its setter, which writes into the companion made by the
            // property initializer.
            this.StoreID = this.storeEntityFramework.PurchaseOrderService.Configuration.StoreId;
            this.ItemID = item.Id;
            this.EntryID = item.Id;
            this.Description = item.Description;
            this.Price = item.Price;
            this.UnitCost = item.Cost;
            this.EntryType = OrderEntryType.Item;
            this.LineType = OrderLineType.Item;
            this.Quantity = 1;
            this.QuantityOrdered = 1;
            this.QtyPerUOM = 1;
        }

        /// <summary>
        /// Builds a charge line in which the charge's tax group becomes ItemTaxID and Quantity and
        /// QtyPerUOM become 1. Price, UnitCost, ItemID and QuantityOrdered keep their zero
        /// defaults.
        /// </summary>
        public PurchaseOrderEntryModel(ChargeModel charge)
        {
            this.StoreID = this.storeEntityFramework.PurchaseOrderService.Configuration.StoreId;
            this.EntryID = charge.Id;
            this.Description = charge.Description;
            this.ItemTaxID = charge.TaxGroupID;

            this.EntryType = OrderEntryType.Charge;
            this.LineType = OrderLineType.Charge;
            this.Quantity = 1;
            this.QtyPerUOM = 1;
        }
    }
}

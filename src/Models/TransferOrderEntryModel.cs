/*
 * Represents one line of a transfer order, stored in the PurchaseOrderEntry table, paired with an
 * internal PODOrderEntryModel that holds further line data. Five column properties (StoreID,
 * InventoryOfflineID, LastUpdated, OrderNumber, TaxRate) keep a backing field and also copy each
 * assigned value onto PODOrderEntry, while the line properties from LinkID to BIDPrice keep no
 * value of their own and read and write PODOrderEntry directly. Because field initializers run
 * before any constructor body, PODOrderEntry already exists when the two constructors fill a new
 * line from an ItemModel or a ChargeModel, taking the store ID from the purchase order service
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("PurchaseOrderEntry")]
    public class TransferOrderEntryModel : SynchronizableModel
    {
        /// <summary>
        /// Created for every instance, including ones built with the parameterless constructor;
        /// only the ChargeModel constructor reads it, while the ItemModel constructor calls
        /// Initialize again into a local.
        /// </summary>
        readonly MELDADEXStoreEntityFramework storeEntityFramework = MELDADEXStoreEntityFramework.Initialize();

        /// <summary>
        /// Backing fields for the properties that are mirrored onto PODOrderEntry; getters read
        /// these fields, not PODOrderEntry.
        /// </summary>
        private int storeID;
        private double taxRate;
        private int inventoryOfflineID;
        /// <summary>
        /// Starts at construction time, but PODOrderEntry.LastUpdated only receives a value once
        /// the LastUpdated setter runs, so until then the two can differ; the same holds for
        /// orderNumber and the other mirrored fields.
        /// </summary>
        private DateTime lastUpdated = DateTime.Now;
        private string orderNumber = "";

        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreID { 
            get{
                return this.storeID;
            }
            // Writes the field first, then copies to PODOrderEntry; unlike the pass-through
            // properties below, this setter does not recreate PODOrderEntry, so PODOrderEntry must
            // be non-null when it runs.
            set {
                this.storeID = value;
                PODOrderEntry.StoreID = value;
            }
        }

        [ForeignKey("TransferOrderModel.ID")]
        [Column("PurchaseOrderID")]
        public int TransferOrderID { get; set; }

        [ForeignKey("ItemModel.ID")]
        [Column("ItemID")]
        public int ItemID { get; set; }

        [ForeignKey("InventoryOfflineModel.ID")]
        [Column("InventoryOfflineID")]
        public int InventoryOfflineID
        {
            get{
                return this.inventoryOfflineID;
            }
            // Same mirroring as StoreID: the value goes to both the field and PODOrderEntry.
            set {
                this.inventoryOfflineID = value;
                PODOrderEntry.InventoryOfflineID = value;
            }
        }

        /// <summary>
        /// The setter mirrors to PODOrderEntry.LastUpdated, while reading returns the local field.
        /// </summary>
        [Column("LastUpdated")]
        public DateTime LastUpdated {
            get{
                return this.lastUpdated;
            }
            set {
                this.lastUpdated = value;
                PODOrderEntry.LastUpdated = value;
            }
        }

        /// <summary>
        /// ItemDescription is its own column, separate from Description, which lives on
        /// PODOrderEntry; the ItemModel constructor fills only Description.
        /// </summary>
        [Column("ItemDescription")]
        public string ItemDescription { get; set; } = "";

        [Column("QuantityReceivedToDate")]
        public double QuantityReceivedToDate { get; set; }

        /// <summary>
        /// QuantityOrdered is a column here, while Quantity is kept on PODOrderEntry; the ItemModel
        /// constructor sets both to 1, the ChargeModel constructor only Quantity, leaving
        /// QuantityOrdered at 0.
        /// </summary>
        [Column("QuantityOrdered")]
        public double QuantityOrdered { get; set; }

        [Column("QuantityReceived")]
        public double QuantityReceived { get; set; }

        /// <summary>
        /// Nullable, yet a new entry starts with the current time rather than null.
        /// </summary>
        [Column("LastReceivedDate")]
        public DateTime? LastReceivedDate { get; set; } = DateTime.Now;

        /// <summary>
        /// Mirrored to PODOrderEntry; the getter returns the local copy, so a later direct change
        /// to PODOrderEntry.OrderNumber is not seen here.
        /// </summary>
        [Column("OrderNumber")]
        public string OrderNumber{
            get{
                return this.orderNumber;
            }
            set{
                this.orderNumber = value;
                PODOrderEntry.OrderNumber = value;
            }
        }

        [Column("Price")]
        public decimal Price { get; set; }

        /// <summary>
        /// Mirrored to PODOrderEntry.TaxRate like the other backed properties.
        /// </summary>
        [Column("TaxRate")]
        public double TaxRate { 
            get{
                return this.taxRate;
            }
            set {
                this.taxRate = value;
                PODOrderEntry.TaxRate = value;  
            }
        }

        [Column("ShippingPerItem")]
        public decimal ShippingPerItem { get; set; }

        [Column("OtherFeesPerItem")]
        public decimal OtherFeesPerItem { get; set; }

        [Column("LastQuantityReceived")]
        public double LastQuantityReceived { get; set; }

        /// <summary>
        /// Starts as an empty HashSet so details can be added to a new entry without a null check.
        /// </summary>
        public ICollection<TransferOrderEntryDetailModel> TransferOrderEntryDetails { get; set; } = new HashSet<TransferOrderEntryDetailModel>();

        public StoreModel Store { get; set; }

        public TransferOrderModel TransferOrder { get; set; }

        public ItemModel Item { get; set; }

        /// <summary>
        /// Internal, so code outside this assembly reaches its values only through the properties
        /// of this class; the initializer creates it before any constructor body runs, so the
        /// mirrored setters find it present in both constructors.
        /// </summary>
        internal PODOrderEntryModel PODOrderEntry { get; set; } = new PODOrderEntryModel();

        /// <summary>
        /// From here to BIDPrice each property stores nothing itself: the getter returns a default
        /// (0, empty string, false, decimal.Zero or an enum value) when PODOrderEntry is null, and
        /// the setter first creates a new PODOrderEntryModel in that case. That new object gets
        /// only the one value being set, not the values earlier mirrored from StoreID, TaxRate and
        /// the rest, which then remain only in this entity's fields until their setters run again.
        /// </summary>
        public int LinkID
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.LinkID;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.LinkID = value;
            }
        }

        public int RmsID
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.RmsID;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.RmsID = value;
            }
        }

        /// <summary>
        /// With no PODOrderEntry the getter reports OrderLineType.Item, while EntryType below
        /// reports OrderEntryType.Comment in the same case, so the two defaults do not match.
        /// </summary>
        public OrderLineType LineType
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return OrderLineType.Item;
                }
                return PODOrderEntry.LineType;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.LineType = value;
            }
        }

        public int LineNumber
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.LineNumber;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.LineNumber = value;
            }
        }

        public OrderEntryType EntryType
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return OrderEntryType.Comment;
                }
                return PODOrderEntry.EntryType;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.EntryType = value;
            }
        }

        /// <summary>
        /// Holds the source record's ID: item.Id in the ItemModel constructor, charge.Id in the
        /// ChargeModel constructor.
        /// </summary>
        public int EntryID
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.EntryID;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.EntryID = value;
            }
        }

        /// <summary>
        /// Set only by the ChargeModel constructor, from the charge's TaxGroupID.
        /// </summary>
        public int ItemTaxID
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.ItemTaxID;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.ItemTaxID = value;
            }
        }

        public string Description
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return "";
                }
                return PODOrderEntry.Description;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.Description = value;
            }
        }

        public int UOMID
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.UOMID;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.UOMID = value;
            }
        }

        /// <summary>
        /// Quantity and the QtyReceived, QtyToReceive, QtyInvoiced and QtyToInvoice values below
        /// are doubles on PODOrderEntry, separate from the QuantityOrdered, QuantityReceived and
        /// QuantityReceivedToDate columns of this table; nothing here keeps the two sets in step.
        /// </summary>
        public double Quantity
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.Quantity;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.Quantity = value;
            }
        }

        public double QtyReceived
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.QtyReceived;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.QtyReceived = value;
            }
        }

        public double QtyToReceive
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.QtyToReceive;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.QtyToReceive = value;
            }
        }

        public double QtyInvoiced
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.QtyInvoiced;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.QtyInvoiced = value;
            }
        }

        public double QtyToInvoice
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.QtyToInvoice;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.QtyToInvoice = value;
            }
        }

        public double QtyPerUOM
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.QtyPerUOM;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.QtyPerUOM = value;
            }
        }

        /// <summary>
        /// Lives on PODOrderEntry and is separate from the Price column; the ItemModel constructor
        /// copies item.Cost here and item.Price into Price.
        /// </summary>
        public decimal UnitCost
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return decimal.Zero;
                }
                return PODOrderEntry.UnitCost;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.UnitCost = value;
            }
        }

        public double LineDiscRate
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.LineDiscRate;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.LineDiscRate = value;
            }
        }

        public int LinkedEntryID
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.LinkedEntryID;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.LinkedEntryID = value;
            }
        }

        public int ParentEntryID
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return 0;
                }
                return PODOrderEntry.ParentEntryID;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.ParentEntryID = value;
            }
        }

        public string Comment
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return "";
                }
                return PODOrderEntry.Comment;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.Comment = value;
            }
        }

        /// <summary>
        /// Returns false when PODOrderEntry is null; the invoice entry model stores a value of the
        /// same name as an int.
        /// </summary>
        public bool BIDPrice
        {
            get
            {
                if (PODOrderEntry == null)
                {
                    return false;
                }
                return PODOrderEntry.BIDPrice;
            }
            set
            {
                if (PODOrderEntry == null)
                {
                    PODOrderEntry = new PODOrderEntryModel();
                }
                PODOrderEntry.BIDPrice = value;
            }
        }

        /// <summary>
        /// Leaves every property at its initializer value; PODOrderEntry and storeEntityFramework
        /// are still created.
        /// </summary>
        public TransferOrderEntryModel() { }

        /// <summary>
        /// Builds a one-unit item line: ItemID and EntryID both take item.Id, and Quantity,
        /// QuantityOrdered and QtyPerUOM are 1. For an item with Id 42, Price 9.99 and Cost 6.50
        /// the line gets ItemID 42, EntryID 42, Price 9.99 and UnitCost 6.50, while ItemDescription
        /// stays empty because only Description is filled.
        /// </summary>
        public TransferOrderEntryModel(ItemModel item)
        {
            MELDADEXStoreEntityFramework rms = MELDADEXStoreEntityFramework.Initialize();
            // StoreID is assigned first, and its setter also copies the store ID onto
            // PODOrderEntry.
            this.StoreID = rms.PurchaseOrderService.Configuration.StoreId;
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
        /// Builds a one-unit charge line: EntryID takes charge.Id and ItemTaxID the charge's
        /// TaxGroupID, while ItemID, Price and QuantityOrdered stay 0.
        /// </summary>
        public TransferOrderEntryModel(ChargeModel charge)
        {
            this.StoreID = storeEntityFramework.PurchaseOrderService.Configuration.StoreId;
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

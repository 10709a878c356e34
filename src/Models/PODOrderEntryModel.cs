/*
 * Maps one order-line row of the POD_OrderEntry table through data-annotation attributes. It holds
 * quantities, cost, discount and tax rates, and ID links to store, order, charge, tax,
 * unit-of-measure and offline-inventory rows. PurchaseOrderEntryModel keeps an instance of this
 * class as a companion and reads and writes most of these columns through it. The two objects stay
 * in step only through those forwarding properties.
 */
using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("POD_OrderEntry")]
    public class PODOrderEntryModel : SynchronizableModel
    {
        /// <summary>
        /// Set once when the object is built; PurchaseOrderEntryModel overwrites it from its own
        /// LastUpdated setter.
        /// </summary>
        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; } = DateTime.Now;

        /// <summary>
        /// The string columns start as empty strings, so a new entry holds no null text until a
        /// caller assigns one.
        /// </summary>
        [Column("OrderNumber")]
        public string OrderNumber { get; set; } = "";

        [Column("Description")]
        public string Description { get; set; } = "";

        [Column("Comment")]
        public string Comment { get; set; } = "";


        public PODOrderEntryModel() { }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int ID { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreID { get; set; }

        [Column("LinkID")]
        public int LinkID { get; set; }

        [Column("RmsID")]
        public int RmsID { get; set; }

        [ForeignKey("PODOrderModel.ID")]
        [Column("OrderID")]
        public int OrderID { get; set; }

        [Column("LineType")]
        public OrderLineType LineType { get; set; }

        [Column("LineNumber")]
        public int LineNumber { get; set; }

        [Column("EntryType")]
        public OrderEntryType EntryType { get; set; }

        /// <summary>
        /// For entries built by PurchaseOrderEntryModel this holds the item ID on item lines and
        /// the charge ID on charge lines, although the attribute names only the charge table.
        /// </summary>
        [ForeignKey("ChargeModel.ID")]
        [Column("EntryID")]
        public int EntryID { get; set; }

        [ForeignKey("ItemTaxModel.ID")]
        [Column("ItemTaxID")]
        public int ItemTaxID { get; set; }

        [ForeignKey("UoMModel.ID")]
        [Column("UOMID")]
        public int UOMID { get; set; }

        /// <summary>
        /// Quantities are double while UnitCost is decimal, so fractional quantities are allowed
        /// but multiplying them into a cost needs a cast.
        /// </summary>
        [Column("Quantity")]
        public double Quantity { get; set; }

        [Column("QtyReceived")]
        public double QtyReceived { get; set; }

        [Column("QtyToReceive")]
        public double QtyToReceive { get; set; }

        [Column("QtyInvoiced")]
        public double QtyInvoiced { get; set; }

        [Column("QtyToInvoice")]
        public double QtyToInvoice { get; set; }

        [Column("QtyPerUOM")]
        public double QtyPerUOM { get; set; }

        [Column("UnitCost")]
        public decimal UnitCost { get; set; }

        [Column("LineDiscRate")]
        public double LineDiscRate { get; set; }

        [Column("TaxRate")]
        public double TaxRate { get; set; }

        [Column("LinkedEntryID")]
        public int LinkedEntryID { get; set; }

        [Column("ParentEntryID")]
        public int ParentEntryID { get; set; }

        [ForeignKey("InventoryOfflineModel.ID")]
        [Column("InventoryOfflineID")]
        public int InventoryOfflineID { get; set; }

        [Column("BIDPrice")]
        public bool BIDPrice { get; set; }

        public StoreModel Store { get; set; }

        [ForeignKey("ChargeModel.ID")]
        public ChargeModel Charge { get; set; }

        [ForeignKey("ItemTaxModel.ID")]
        public ItemTaxModel ItemTax { get; set; }

        [ForeignKey("UoMModel.ID")]
        public UoMModel UoM { get; set; }
    }
}

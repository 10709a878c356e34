/*
 * Maps a purchase order to the PurchaseOrder table as a synchronizable model and lets callers
 * build its lines from lookup codes. Item and charge lines are found through the store framework
 * instance that each model creates for itself, wrapped in PurchaseOrderEntryModel, and numbered
 * per entry type within the shared PurchaseOrderEntries collection. Removal finds lines by that
 * number and type. The On methods raise the save and change events. The order-document properties
 * keep no state of their own: each reads and writes the PODOrder companion and creates it when
 * set, so PODOrder holds the only copy of those values.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Contracts;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// POModel
    /// </summary>
    [Table("PurchaseOrder")]
    public partial class PurchaseOrderModel : SynchronizableModel
        , IPurchaseOrderModel
        , IOrderBaseModel
    {
        /// <summary>
        /// Each model calls Initialize when it is created, before any constructor body runs, so
        /// PopulateFieldData and the entry lookups can use it from within the constructors.
        /// </summary>
        private readonly MELDADEXStoreEntityFramework storeEntityFramework
            = MELDADEXStoreEntityFramework.Initialize();

        private POType poType; // POType
        private int storeId; // StoreID
        private string poNumber = ""; // PONumber
        private PurchaseOrderStatus status; // Status
        /// <summary>
        /// Both constructors keep these creation-time values, because neither takes DateCreated or
        /// LastUpdated as an argument.
        /// </summary>
        private DateTime dateCreated = DateTime.Now; // DateCreated
        private DateTime lastUpdated = DateTime.Now; // LastUpdated
        /// <summary>
        /// The parameterless constructor keeps these DateTime.Now defaults. The parameterized one
        /// replaces RequiredDate and DatePlaced with its arguments, which default to null.
        /// </summary>
        private DateTime? requiredDate = DateTime.Now; // RequiredDate
        private int supplierId; // SupplierID
        private DateTime? datePlaced = DateTime.Now; // DatePlaced
        private string shipTo = ""; // ShipTo
        private string requisitioner = ""; // Requisitioner
        private string fOBPoint = ""; // FOBPoint
        private string freight = ""; // Freight
        private int currencyId; // CurrencyID
        /// <summary>
        /// Gives a new model an exchange rate of 1 rather than 0; the parameterized constructor's
        /// argument has the same default.
        /// </summary>
        private double exchangeRate = 1.0d; // ExchangeRate


        #region Events
        /// <summary>
        /// PurchaseOrderEvent_Saving
        /// </summary>
        public event CancelEventHandler PurchaseOrderEvent_Saving;
        /// <summary>
        /// PurchaseOrderEvent_Saving
        /// </summary>
        public bool OnPurchaseOrderEvent_Saving()
        {
            // A fresh CancelEventArgs starts with Cancel false, so the method returns false when
            // no handler is attached.
            var arguments = new CancelEventArgs();

            // With handlers attached, the result of RaiseCancelableEvent is returned as is;
            // handlers get this model as sender together with the arguments created above.
            if (PurchaseOrderEvent_Saving != null)
                return PurchaseOrderEvent_Saving.RaiseCancelableEvent(this, arguments);

            return arguments.Cancel;
        }
        /// <summary>
        /// PurchaseOrderEvent_Changed
        /// </summary>
        public event PurchaseOrderEventChangedHandler PurchaseOrderEvent_Changed;
        /// <summary>
        /// PurchaseOrderEvent_Changed
        /// </summary>
        public void OnPurchaseOrderEvent_Changed(string propertyName, string oldValue, string newValue)
        {
            // The three strings are passed to handlers unchanged. Nothing here compares oldValue
            // with newValue, so a call with equal values still raises the event.
            if (PurchaseOrderEvent_Changed != null)
                PurchaseOrderEvent_Changed(this, propertyName, oldValue, newValue);
        }
        /// <summary>
        /// PurchaseOrderEvent_Saved
        /// </summary>
        public event PurchaseOrderEventSavedHandler PurchaseOrderEvent_Saved;
        /// <summary>
        /// PurchaseOrderEvent_Saved
        /// </summary>
        public void OnPurchaseOrderEvent_Saved()
        {
            // Handlers receive only this model; what was saved has to be read from it.
            if (PurchaseOrderEvent_Saved != null)
                PurchaseOrderEvent_Saved(this);
        }
        #endregion Events

        #region Methods
        public void PopulateFieldData(params PopulatedOrderField[] populatedFields)
        {
            // The service receives this model together with the All selector and fills it in; both
            // constructors call this after their assignments.
            storeEntityFramework
                .PurchaseOrderService
                .PopulateFieldData(this, new[] { PopulatedOrderField.All });
        }


        /// <summary>
        /// Add Entries
        /// </summary>
        /// <param name="entryType"></param>
        /// <param name="codes"></param>
        public void AddEntries(OrderEntryType entryType, params string[] codes)
        {
            // Entry types other than Item and Charge match no case, and nothing is added.
            switch (entryType)
            {
                case OrderEntryType.Item: AddItemEntries(codes); break;
                case OrderEntryType.Charge: AddChargeEntries(codes); break;
            }
        }
        
        
        /// <summary>
        /// Add Item Entries
        /// </summary>
        /// <param name="itemLookupCodes"></param>
        public void AddItemEntries(params string[] itemLookupCodes)
        {
            var lineNumber = PurchaseOrderItemEntries.Count != 0 ? PurchaseOrderItemEntries.Max(e => e.LineNumber) : 0;

            //  Add to the POO
            foreach (var code in itemLookupCodes)
            {
                // Looks up by exact lookup code through a named query parameter; when several
                // items match, the first one returned is used.
                var item = this.storeEntityFramework.ItemService.FindBy<ItemModel>("ItemLookupCode = @ItemLookupCode",
                    new { ItemLookupCode = code }).FirstOrDefault();

                if (item != null)
                {
                    lineNumber++;

                    var poEntry = new PurchaseOrderEntryModel(item)
                    {
                        LineNumber = lineNumber,
                    };

                    // Entries go into PurchaseOrderEntries, a HashSet unless the constructor was
                    // given another collection, so whether an equal entry is kept twice depends on
                    // PurchaseOrderEntryModel's equality.
                    this.PurchaseOrderEntries.Add(poEntry);
                }
            }
        }


        /// <summary>
        /// Add Item Entry
        /// </summary>
        /// <param name="itemLookupCode"></param>
        public void AddItemEntry(string itemLookupCode, int lineNo, decimal price, decimal cost, int itemTaxId, string orderNo = "",
            double quantity = 1, double quantityOrdered = 1, double qtyPerUOM = 1)
        {
            // Same lookup as AddItemEntries, but lineNo comes from the caller instead of the
            // existing entries, so an entry already on that line is not replaced and two entries
            // can share the number.
            var item = this.storeEntityFramework.ItemService.FindBy<ItemModel>("ItemLookupCode = @ItemLookupCode",
                    new { ItemLookupCode = itemLookupCode }).FirstOrDefault();

            // An unknown code adds nothing and reports nothing; the price, cost and quantity
            // arguments are then dropped.
            if (item != null)
            {
                // The object initializer runs after the PurchaseOrderEntryModel(item) constructor,
                // so these caller values replace whatever that constructor set for the same
                // members.
                var poEntry = new PurchaseOrderEntryModel(item)
                {
                    LineNumber = lineNo,
                    Price = price,
                    UnitCost = cost,
                    ItemTaxID = itemTaxId,
                    OrderNumber = orderNo,
                    Quantity = quantity,
                    QuantityOrdered = quantityOrdered,
                    QtyPerUOM = qtyPerUOM,
                };

                this.PurchaseOrderEntries.Add(poEntry);
            }
        }


        /// <summary>
        /// Add Charge Entries
        /// </summary>
        /// <param name="codes"></param>
        public void AddChargeEntries(params string[] codes)
        {
            // Same scheme as item numbering, but over charge entries, with charges looked up by
            // Code through PurchaseOrderService.
            var lineNumber = PurchaseOrderChargeEntries.Count != 0 ? PurchaseOrderChargeEntries.Max(e => e.LineNumber) : 0;

            //  Add to the POO
            foreach (var code in codes)
            {
                var charge = this.storeEntityFramework.PurchaseOrderService.FindBy<ChargeModel>("Code = @Code",
                    new { Code = code }).FirstOrDefault();

                // Unmatched charge codes are skipped without using up a line number.
                if (charge != null)
                {
                    lineNumber++;

                    var poEntry = new PurchaseOrderEntryModel(charge)
                    {
                        LineNumber = lineNumber
                    };

                    this.PurchaseOrderEntries.Add(poEntry);
                }
            }
        }


        /// <summary>
        /// Add Charge Entry
        /// </summary>
        /// <param name="code"></param>
        public void AddChargeEntry(string code, int lineNo, int itemTaxId, string orderNo = "", double quantity = 1, double qtyPerUOM = 1)
        {
            var charge = this.storeEntityFramework.PurchaseOrderService.FindBy<ChargeModel>("Code = @Code",
                    new { Code = code }).FirstOrDefault();

            if (charge != null)
            {
                // There are no price, cost or quantity-ordered arguments here, unlike
                // AddItemEntry; those members keep what the charge-based constructor sets.
                var poEntry = new PurchaseOrderEntryModel(charge)
                {
                    LineNumber = lineNo,
                    OrderNumber = orderNo,
                    ItemTaxID = itemTaxId,
                    Quantity = quantity,
                    QtyPerUOM = qtyPerUOM,
                };

                this.PurchaseOrderEntries.Add(poEntry);
            }            
        }


        /// <summary>
        /// Remove Entries
        /// </summary>
        /// <param name="entryType"></param>
        /// <param name="lineNumbers"></param>
        public void RemoveEntries(OrderEntryType entryType, params int[] lineNumbers)
        {
            // Entry types other than Item and Charge match no case, and nothing is removed.
            switch (entryType)
            {
                case OrderEntryType.Item: RemoveItemEntries(lineNumbers); break;
                case OrderEntryType.Charge: RemoveChargeEntries(lineNumbers); break;
            }
        }

        /// <summary>
        /// RemoveItemEntries
        /// </summary>
        /// <param name="lineNumbers"></param>
        public void RemoveItemEntries(params int[] lineNumbers)
        {
            foreach (var lineNumber in lineNumbers)
            {
                // The match also requires EntryType Item, so a charge that has the same line
                // number stays in place.
                var purchaseOrderEntry = PurchaseOrderEntries
                    .FirstOrDefault(e => e.LineNumber == lineNumber && e.EntryType == OrderEntryType.Item);

                if (purchaseOrderEntry != null)
                    PurchaseOrderEntries.Remove(purchaseOrderEntry);
            }
        }

        /// <summary>
        /// RemoveChargeEntries
        /// </summary>
        /// <param name="lineNumbers"></param>
        public void RemoveChargeEntries(params int[] lineNumbers)
        {
            // Same as RemoveItemEntries, restricted to entries whose EntryType is Charge; item
            // lines with the same number stay.
            foreach (var lineNumber in lineNumbers)
            {
                var purchaseOrderEntry = PurchaseOrderEntries
                    .FirstOrDefault(e => e.LineNumber == lineNumber && e.EntryType == OrderEntryType.Charge);

                if (purchaseOrderEntry != null)
                    this.PurchaseOrderEntries.Remove(purchaseOrderEntry);
            }
        }
        #endregion Methods     

        #region Order Document Properties
        /// <summary>
        /// Gets or sets PODOrderID
        /// </summary>
        public int PODOrderID
        {
            // Every property in this region follows this pattern: the getter falls back to a fixed
            // default (null for the two nullable dates) when PODOrder is null, and the setter
            // creates PODOrder before writing. These properties therefore never throw on a null
            // companion, and their values are stored only on PODOrder.
            get { return PODOrder != null ? PODOrder.ID : 0; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.ID = value;
            }
        }

        /// <summary>
        /// Gets or sets LinkID
        /// </summary>
        public int LinkID
        {
            // Set by the parameterized constructor from linkID; the value lives on PODOrder only.
            get { return PODOrder != null ? PODOrder.LinkID : 0; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.LinkID = value;
            }
        }

        /// <summary>
        /// Gets or sets RmsID
        /// </summary>
        public int RmsID
        {
            // RmsID has no constructor argument, so it keeps PODOrderModel's initial value until
            // set.
            get { return PODOrder != null ? PODOrder.RmsID : 0; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.RmsID = value;
            }
        }

        /// <summary>
        /// Gets or sets DocType
        /// </summary>
        public OrderType DocType
        {
            // The fallbacks Purchase, Store, Open and Nil match the constructor's argument
            // defaults, so a null companion reads like a freshly built order for these members.
            get { return PODOrder != null ? PODOrder.DocType : OrderType.Purchase; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.DocType = value;
            }
        }

        /// <summary>
        /// Gets or sets DocSource
        /// </summary>
        public OrderSourceType DocSource
        {
            get { return PODOrder != null ? PODOrder.DocSource : OrderSourceType.Store; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.DocSource = value;
            }
        }

        /// <summary>
        /// Gets or sets DocOption
        /// </summary>
        public int DocOption
        {
            get { return PODOrder != null ? PODOrder.DocOption : 0; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.DocOption = value;
            }
        }

        /// <summary>
        /// Gets or sets Number
        /// </summary>
        public string Number
        {
            // Shares PODOrder.Number with the PONumber setter; setting Number leaves what PONumber
            // returns unchanged, because that getter reads its own field.
            get { return PODOrder != null ? PODOrder.Number : ""; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.Number = value;
            }
        }

        /// <summary>
        /// Gets or sets DelStatus
        /// </summary>
        public OrderDeliveryStatus DelStatus
        {
            get { return PODOrder != null ? PODOrder.DelStatus : OrderDeliveryStatus.Open; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.DelStatus = value;
            }
        }

        /// <summary>
        /// Gets or sets InvStatus
        /// </summary>
        public OrderInvoiceStatus InvStatus
        {
            get { return PODOrder != null ? PODOrder.InvStatus : OrderInvoiceStatus.Open; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.InvStatus = value;
            }
        }

        /// <summary>
        /// Gets or sets AllocationID
        /// </summary>
        public int AllocationID
        {
            get { return PODOrder != null ? PODOrder.AllocationID : 0; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.AllocationID = value;
            }
        }

        /// <summary>
        /// Gets or sets SupplierTaxID
        /// </summary>
        public int SupplierTaxID
        {
            get { return PODOrder != null ? PODOrder.SupplierTaxID : 0; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.SupplierTaxID = value;
            }
        }

        /// <summary>
        /// Gets or sets OrderDate
        /// </summary>
        public DateTime OrderDate
        {
            // OrderDate has no constructor argument. With a null PODOrder the fallback is the
            // current time, so two reads can return different values.
            get { return PODOrder != null ? PODOrder.OrderDate : DateTime.Now; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.OrderDate = value;
            }
        }

        /// <summary>
        /// Gets or sets LocationType
        /// </summary>
        public OrderLocationType LocationType
        {
            get { return PODOrder != null ? PODOrder.LocationType : OrderLocationType.Store; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.LocationType = value;
            }
        }

        /// <summary>
        /// Gets or sets LocationID
        /// </summary>
        public int LocationID
        {
            get { return PODOrder != null ? PODOrder.LocationID : 0; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.LocationID = value;
            }
        }

        /// <summary>
        /// Gets or sets Reference
        /// </summary>
        public string Reference
        {
            get { return PODOrder != null ? PODOrder.Reference : ""; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.Reference = value;
            }
        }

        /// <summary>
        /// Gets or sets AddrTo
        /// </summary>
        public string AddrTo
        {
            get { return PODOrder != null ? PODOrder.AddrTo : ""; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.AddrTo = value;
            }
        }

        /// <summary>
        /// Gets or sets PurchaserID
        /// </summary>
        public int PurchaserID
        {
            get { return PODOrder != null ? PODOrder.PurchaserID : 0; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.PurchaserID = value;
            }
        }

        /// <summary>
        /// Gets or sets ShipViaID
        /// </summary>
        public int ShipViaID
        {
            get { return PODOrder != null ? PODOrder.ShipViaID : 0; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.ShipViaID = value;
            }
        }

        /// <summary>
        /// Gets or sets PayTermID
        /// </summary>
        public int PayTermID
        {
            get { return PODOrder != null ? PODOrder.PayTermID : 0; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.PayTermID = value;
            }
        }

        /// <summary>
        /// Gets or sets InvDiscMode
        /// </summary>
        public InvoiceDiscountMode InvDiscMode
        {
            get { return PODOrder != null ? PODOrder.InvDiscMode : InvoiceDiscountMode.Nil; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.InvDiscMode = value;
            }
        }

        /// <summary>
        /// Gets or sets InvDiscValue
        /// </summary>
        public double InvDiscValue
        {
            get { return PODOrder != null ? PODOrder.InvDiscValue : 0d; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.InvDiscValue = value;
            }
        }

        /// <summary>
        /// Gets or sets Comment
        /// </summary>
        public string Comment
        {
            get { return PODOrder != null ? PODOrder.Comment : ""; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.Comment = value;
            }
        }

        /// <summary>
        /// Gets or sets ExternalDocNo
        /// </summary>
        public string ExternalDocNo
        {
            get { return PODOrder != null ? PODOrder.ExternalDocNo : ""; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.ExternalDocNo = value;
            }
        }

        /// <summary>
        /// Gets or sets SupplierDocNo
        /// </summary>
        public string SupplierDocNo
        {
            get { return PODOrder != null ? PODOrder.SupplierDocNo : ""; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.SupplierDocNo = value;
            }
        }

        /// <summary>
        /// Gets or sets SupplierDelNo
        /// </summary>
        public string SupplierDelNo
        {
            get { return PODOrder != null ? PODOrder.SupplierDelNo : ""; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.SupplierDelNo = value;
            }
        }

        /// <summary>
        /// Gets or sets SupplierDelDate
        /// </summary>
        public DateTime? SupplierDelDate
        {
            // The null-conditional read gives null both when PODOrder is missing and when the date
            // itself is unset, so callers cannot tell the two apart from this value.
            get { return PODOrder?.SupplierDelDate; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.SupplierDelDate = value;
            }
        }

        /// <summary>
        /// Gets or sets SupplierInvNo
        /// </summary>
        public string SupplierInvNo
        {
            get { return PODOrder != null ? PODOrder.SupplierInvNo : ""; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.SupplierInvNo = value;
            }
        }

        /// <summary>
        /// Gets or sets SupplierInvDate
        /// </summary>
        public DateTime? SupplierInvDate
        {
            get { return PODOrder?.SupplierInvDate; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.SupplierInvDate = value;
            }
        }

        /// <summary>
        /// Gets or sets SupplierInvAmt
        /// </summary>
        public decimal SupplierInvAmt
        {
            // Stored as given; nothing here compares it with TotalAmount.
            get { return PODOrder != null ? PODOrder.SupplierInvAmt : 0m; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.SupplierInvAmt = value;
            }
        }

        /// <summary>
        /// Gets or sets PostingComment
        /// </summary>
        public string PostingComment
        {
            get { return PODOrder != null ? PODOrder.PostingComment : ""; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.PostingComment = value;
            }
        }

        /// <summary>
        /// Gets or sets TotalAmount
        /// </summary>
        public decimal TotalAmount
        {
            // TotalAmount and TotalTax are stored values only; nothing in this class sums the
            // entry lines into them.
            get { return PODOrder != null ? PODOrder.TotalAmount : 0m; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.TotalAmount = value;
            }
        }

        /// <summary>
        /// Gets or sets TotalTax
        /// </summary>
        public decimal TotalTax
        {
            get { return PODOrder != null ? PODOrder.TotalTax : 0m; }
            set
            {
                if (PODOrder == null)
                    PODOrder = new PODOrderModel();
                PODOrder.TotalTax = value;
            }
        }
        #endregion Order Document Properties
    }



    /// <summary>
    /// POModel
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Gets or sets the POTitle. 
        /// </summary>
        [Column("POTitle")]
        public string POTitle { get; set; } = "";

        /// <summary>
        /// Gets or sets the To. 
        /// </summary>
        [Column("To")]
        public string To { get; set; } = "";

        /// <summary>
        /// Gets or sets the ShipVia. 
        /// </summary>
        [Column("ShipVia")]
        public string ShipVia { get; set; } = "";

        /// <summary>
        /// Gets or sets the Terms. 
        /// </summary>
        [Column("Terms")]
        public string Terms { get; set; } = "";

        /// <summary>
        /// Gets or sets the ConfirmingTo. 
        /// </summary>
        [Column("ConfirmingTo")]
        public string ConfirmingTo { get; set; } = "";

        /// <summary>
        /// Gets or sets the Remarks. 
        /// </summary>
        [Column("Remarks")]
        public string Remarks { get; set; } = "";

        /// <summary>
        /// Gets or sets the MasterPO. 
        /// </summary>
        [Column("MasterPO")]
        public string MasterPO { get; set; } = "";
    }
}

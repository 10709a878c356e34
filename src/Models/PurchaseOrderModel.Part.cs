/*
 * Builds a purchase order and keeps a companion PODOrder record in step with it. Many column
 * properties here hold their value in a private field and copy assignments into PODOrder, so
 * reading them returns the local field while PODOrder receives the same value. The rest are plain
 * auto-properties that stay on this model only. Both constructors end by calling
 * PopulateFieldData, which hands the finished object to the purchase order service. The
 * parameterized constructor sets the mirrored properties first and the order-document properties
 * after them, so Number can replace what the PONumber assignment wrote.
 */
using System;
using MELDADEX.Store.Core.EntityFramework.Contracts;
using MELDADEX.Store.Core.EntityFramework.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Purchase Order Model
    /// </summary>
    public partial class PurchaseOrderModel
    {
        /// <summary>
        /// Initialize a new Purchase Order Model
        /// </summary>
        public PurchaseOrderModel()
        {
            // Field and property initializers, including PODOrder and storeEntityFramework, have
            // already run here, so the service receives a model that carries the DateTime.Now
            // defaults for DateCreated, LastUpdated, RequiredDate and DatePlaced. A call with no
            // arguments binds to this constructor rather than the all-optional one, because C#
            // prefers the overload that needs no default arguments.
            PopulateFieldData();
        }


        /// <summary>
        /// Initialize a new Purchase Order Model
        /// </summary>
        public PurchaseOrderModel(
            int storeId = 0,
            string poNumber = "",
            PurchaseOrderStatus status = PurchaseOrderStatus.Open,
            int supplierId = 0,
            DateTime? requiredDate = null,
            DateTime? datePlaced = null,
            string shipTo = "",
            string requisitioner = "",
            string fOBPoint = "",
            string freight = "",
            int currencyId = 0,
            double exchangeRate = 1.0,
            string pOTitle = "",
            POType pOType = POType.PurchaseOrder,
            int worksheetId = 0,
            string to = "",
            string shipViaName = "",
            string terms = "",
            float taxRate = 0,
            decimal shipping = 0,
            string confirmingTo = "",
            string remarks = "",
            int otherStoreId = 0,
            int otherPOId = 0,
            int inventoryLocation = 0,
            bool isPlaced = false,
            int batchNumber = 0,
            decimal estShipping = 0,
            decimal currentShipping = 0,
            decimal estOtherFees = 0,
            decimal currentOtherFees = 0,
            decimal otherFees = 0,
            CostDistributionMethod costDistributionMethod = CostDistributionMethod.Manual,
            int parentPOId = 0,
            int rootPOId = 0,
            int originPOId = 0,
            string masterPO = "",
            OrderDiscrepancyStatus discrepancyStatus = OrderDiscrepancyStatus.None,
            ICollection<PurchaseOrderEntryModel> purchaseOrderEntries = null,
            ICollection<PurchaseOrderEntryDetailModel> purchaseOrderEntryDetails = null,
            ICollection<PurchaseOrderReceiptEntryModel> purchaseOrderReceiptEntries = null,
            ICollection<PurchaseOrderInvoiceEntryModel> purchaseOrderInvoiceEntries = null,
            int linkID = 0,
            OrderType docType = OrderType.Purchase,
            OrderSourceType docSource = OrderSourceType.Store,
            int docOption = 0,
            string number = "",
            OrderDeliveryStatus delStatus = OrderDeliveryStatus.Open,
            OrderInvoiceStatus invStatus = OrderInvoiceStatus.Open,
            int allocationID = 0,
            int supplierTaxID = 0,
            OrderLocationType locationType = OrderLocationType.Store,
            int locationID = 0,
            string reference = "",
            string addrTo = "",
            int purchaserID = 0,
            int shipViaID = 0,
            int payTermID = 0,
            InvoiceDiscountMode invDiscMode = InvoiceDiscountMode.Nil,
            double invDiscValue = 0,
            string comment = "",
            string externalDocNo = "",
            string supplierDocNo = "",
            string supplierDelNo = "",
            DateTime? supplierDelDate = null,
            string supplierInvNo = "",
            DateTime? supplierInvDate = null,
            decimal supplierInvAmt = 0,
            string postingComment = "",
            decimal totalAmount = 0,
            decimal totalTax = 0)
        {
            // Setters reached from here write straight into PODOrder and need it to be non-null;
            // its property initializer runs before this body, so it already exists.
            this.StoreId = storeId;
            // This assigns the PONumber property, so poNumber is also copied into PODOrder.Number.
            // The Number assignment further down keeps it unless a number argument is given.
            this.PONumber = poNumber;
            this.Status = status;
            this.SupplierId = supplierId;
            // dateCreated and lastUpdated are not parameters: these names resolve to the private
            // fields, so the assignment passes their initializer value (the time of construction)
            // through the property setter, which copies it into PODOrder.
            this.DateCreated = dateCreated;
            this.LastUpdated = lastUpdated;
            // With the default requiredDate of null, the field becomes null but PODOrder keeps its
            // own RequiredDate, because that setter copies only present values; a null datePlaced,
            // by contrast, is copied through to PODOrder.
            this.RequiredDate = requiredDate;
            this.DatePlaced = datePlaced;
            this.ShipTo = shipTo;
            this.Requisitioner = requisitioner;
            this.FOBPoint = fOBPoint;
            this.Freight = freight;
            this.CurrencyId = currencyId;
            // The exchangeRate argument defaults to 1.0, the field's own default.
            this.ExchangeRate = exchangeRate;
            this.LastUpdated = lastUpdated;
            this.POTitle = pOTitle;
            this.POType = pOType;
            this.WorksheetId = worksheetId;
            this.Status = status;
            this.DateCreated = dateCreated;
            this.To = to;
            this.ShipTo = shipTo;
            this.Requisitioner = requisitioner;
            // The shipViaName argument fills the ShipVia text column; the numeric ShipViaID is a
            // separate argument that is stored on PODOrder further down.
            this.ShipVia = shipViaName;
            this.FOBPoint = fOBPoint;
            this.Terms = terms;
            this.TaxRate = taxRate;
            this.Shipping = shipping;
            this.Freight = freight;
            this.RequiredDate = requiredDate;
            this.ConfirmingTo = confirmingTo;
            this.Remarks = remarks;
            this.SupplierId = supplierId;
            this.OtherStoreId = otherStoreId;
            this.CurrencyId = currencyId;
            this.ExchangeRate = exchangeRate;
            this.OtherPOId = otherPOId;
            this.InventoryLocation = inventoryLocation;
            // IsPlaced and DatePlaced are set independently; nothing here ties one to the other.
            this.IsPlaced = isPlaced;
            this.DatePlaced = datePlaced;
            this.BatchNumber = batchNumber;
            this.EstShipping = estShipping;
            this.CurrentShipping = currentShipping;
            this.EstOtherFees = estOtherFees;
            this.CurrentOtherFees = currentOtherFees;
            this.OtherFees = otherFees;
            this.CostDistributionMethod = costDistributionMethod;
            this.ParentPOId = parentPOId;
            this.RootPOId = rootPOId;
            this.OriginPOId = originPOId;
            this.MasterPO = masterPO;
            this.DiscrepancyStatus = discrepancyStatus;

            // A null argument assigns the property its own current value, which is the empty
            // HashSet from its initializer, so none of these four collections ends up null. A
            // non-null argument replaces the set, and the caller's collection object is then the
            // one the model holds.
            this.PurchaseOrderEntries = purchaseOrderEntries != null ? purchaseOrderEntries : PurchaseOrderEntries;
            this.PurchaseOrderEntryDetails = purchaseOrderEntryDetails != null ? purchaseOrderEntryDetails : PurchaseOrderEntryDetails;
            this.PurchaseOrderReceiptEntries = purchaseOrderReceiptEntries != null ? purchaseOrderReceiptEntries : PurchaseOrderReceiptEntries;
            this.PurchaseOrderInvoiceEntries = purchaseOrderInvoiceEntries != null ? purchaseOrderInvoiceEntries : PurchaseOrderInvoiceEntries;

            // From here on the values go to order-document properties that live only on PODOrder;
            // each of their setters creates PODOrder first if it has been set to null.
            this.LinkID = linkID;
            this.DocType = docType;
            this.DocSource = docSource;
            this.DocOption = docOption;
            // Example: poNumber "PO-7" with number "" gives Number "PO-7"; number "X-1" gives
            // Number "X-1", while PONumber still returns "PO-7" because the PONumber getter reads
            // its own field rather than PODOrder.
            this.Number = string.IsNullOrEmpty(number) ? poNumber : number;
            this.DelStatus = delStatus;
            this.InvStatus = invStatus;

            this.AllocationID = allocationID;
            this.SupplierTaxID = supplierTaxID;

            this.LocationType = locationType;
            this.LocationID = locationID;
            this.Reference = reference;
            this.AddrTo = addrTo;
            this.PurchaserID = purchaserID;
            this.ShipViaID = shipViaID;
            this.PayTermID = payTermID;
            this.InvDiscMode = invDiscMode;
            this.InvDiscValue = invDiscValue;
            this.Comment = comment;
            this.ExternalDocNo = externalDocNo;
            this.SupplierDocNo = supplierDocNo;
            this.SupplierDelNo = supplierDelNo;
            this.SupplierDelDate = supplierDelDate;
            this.SupplierInvNo = supplierInvNo;
            this.SupplierInvDate = supplierInvDate;
            this.SupplierInvAmt = supplierInvAmt;
            this.PostingComment = postingComment;
            this.TotalAmount = totalAmount;
            this.TotalTax = totalTax;

            // Called after every assignment, as in the parameterless constructor, so the service
            // works on the fully set model.
            PopulateFieldData();
        }

        /// <summary>
        /// Primary Key
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        
        /// <summary>
        /// Last Updated
        /// </summary>
        [Column("LastUpdated")]
        public DateTime LastUpdated
        {
            get { return lastUpdated; }
            set
            {
                lastUpdated = value;
                // Setting LastUpdated also stamps the companion PODOrder, so both carry the same
                // time.
                PODOrder.LastUpdated = value;
            }
        }


        /// <summary>
        /// Gets or sets POType
        /// </summary>
        [Column("POType")]
        public POType POType
        {
            get { return poType; }
            set
            {
                poType = value;
                // The purchase order kind is copied to PODOrder along with the local field.
                PODOrder.POType = value;
            }
        }


        /// <summary>
        /// Foreign Key for StoreModel.StoreID
        /// </summary>
        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId
        {
            get { return storeId; }
            set
            {
                storeId = value;
                // The store key is mirrored as PODOrder.StoreID; OtherStoreId further down stays
                // on this model only.
                PODOrder.StoreID = value;
            }
        }


        /// <summary>
        /// Gets or sets WorksheetID
        /// </summary>
        [Column("WorksheetID")]
        public int WorksheetId { get; set; }



        /// <summary>
        /// Push 
        /// </summary>
        public void Push()
        {
        }



        /// <summary>
        /// Gets or Sets PONumber
        /// </summary>
        [Column("PONumber")]
        public string PONumber
        {
            get { return poNumber; }
            set
            {
                poNumber = value;
                // PONumber and the Number property both write PODOrder.Number, so whichever is set
                // last decides the companion's number. This getter keeps returning the value last
                // given to PONumber, even after Number has changed.
                PODOrder.Number = value;
            }
        }


        /// <summary>
        /// Gets or sets Status
        /// </summary>
        [Column("Status")]
        public PurchaseOrderStatus Status
        {
            get { return status; }
            set
            {
                status = value;
                // The status is mirrored into PODOrder; DelStatus and InvStatus are separate
                // values held only on PODOrder.
                PODOrder.Status = value;
            }
        }


        /// <summary>
        /// Gets or sets DateCreated
        /// </summary>
        [Column("DateCreated")]
        public DateTime DateCreated
        {
            get { return dateCreated; }
            set
            {
                dateCreated = value;
                // DateCreated is mirrored into PODOrder, but PODOrder's OrderDate is a separate
                // value and is not touched here.
                PODOrder.DateCreated = value;
            }
        }


        /// <summary>
        /// Gets or sets ShipTo
        /// </summary>
        [Column("ShipTo")]
        public string ShipTo
        {
            get { return shipTo; }
            set
            {
                shipTo = value;
                // The ship-to text is mirrored; the AddrTo order-document property is a different
                // value stored only on PODOrder.
                PODOrder.ShipTo = value;
            }
        }


        /// <summary>
        /// Gets or sets Requisitioner
        /// </summary>
        [Column("Requisitioner")]
        public string Requisitioner
        {
            get { return requisitioner; }
            set
            {
                requisitioner = value;
                PODOrder.Requisitioner = value;
            }
        }


        /// <summary>
        /// Gets or sets FOBPoint
        /// </summary>
        [Column("FOBPoint")]
        public string FOBPoint
        {
            get { return fOBPoint; }
            set
            {
                fOBPoint = value;
                PODOrder.FOBPoint = value;
            }
        }


        /// <summary>
        /// Gets or sets TaxRate
        /// </summary>
        [Column("TaxRate")]
        public float TaxRate { get; set; }


        /// <summary>
        /// Gets or sets Shipping
        /// </summary>
        [Column("Shipping")]
        public decimal Shipping { get; set; }


        /// <summary>
        /// Gets or sets Freight
        /// </summary>
        [Column("Freight")]
        public string Freight
        {
            get { return freight; }
            set
            {
                freight = value;
                // Freight is text, unlike the decimal Shipping; Freight is mirrored into PODOrder,
                // while Shipping stays on this model only.
                PODOrder.Freight = value;
            }
        }


        /// <summary>
        /// Gets or sets RequiredDate
        /// </summary>
        [Column("RequiredDate")]
        public DateTime? RequiredDate
        {
            get { return requiredDate; }
            set
            {
                requiredDate = value;
                // A null value updates only the local field, and PODOrder keeps whatever
                // RequiredDate it last received. Example: setting a date and then null makes
                // RequiredDate read null here, while PODOrder still holds the earlier date.
                if (value.HasValue)
                    PODOrder.RequiredDate = (DateTime)value;
            }
        }


        /// <summary>
        /// Foreign Key for SupplierModel.SupplierID
        /// </summary>
        [ForeignKey("SupplierModel.ID")]
        [Column("SupplierID")]
        public int SupplierId
        {
            get { return supplierId; }
            set
            {
                supplierId = value;
                // The supplier key is mirrored as PODOrder.SupplierID.
                PODOrder.SupplierID = value;
            }
        }


        /// <summary>
        /// Gets or sets OtherStoreID
        /// </summary>
        [Column("OtherStoreID")]
        public int OtherStoreId { get; set; }


        /// <summary>
        /// Foreign Key for CurrencyModel.CurrencyID
        /// </summary>
        [ForeignKey("CurrencyModel.ID")]
        [Column("CurrencyID")]
        public int CurrencyId
        {
            get { return currencyId; }
            set
            {
                currencyId = value;
                // The currency key is mirrored as PODOrder.CurrencyID; the Currency navigation
                // object is separate and is not updated here.
                PODOrder.CurrencyID = value;
            }
        }


        /// <summary>
        /// Gets or sets ExchangeRate
        /// </summary>
        [Column("ExchangeRate")]
        public double ExchangeRate
        {
            get { return exchangeRate; }
            set
            {
                exchangeRate = value;
                // Any double, including zero or a negative value, is stored and copied as given.
                PODOrder.ExchangeRate = value;
            }
        }


        /// <summary>
        /// Gets or sets OtherPOID
        /// </summary>
        [Column("OtherPOID")]
        public int OtherPOId { get; set; }



        /// <summary>
        /// Gets or sets InventoryLocation
        /// </summary>
        [Column("InventoryLocation")]
        public int InventoryLocation { get; set; }


        /// <summary>
        /// Gets or sets IsPlaced
        /// </summary>
        [Column("IsPlaced")]
        public bool IsPlaced { get; set; }


        /// <summary>
        /// Gets or sets DatePlaced
        /// </summary>
        [Column("DatePlaced")]
        
        public DateTime? DatePlaced
        {
            get { return datePlaced; }
            set
            {
                datePlaced = value;
                // Unlike RequiredDate, a null DatePlaced is copied to PODOrder as well, so both
                // sides become null together.
                PODOrder.DatePlaced = value;
            }
        }


        /// <summary>
        /// Gets or sets BatchNumber
        /// </summary>
        [Column("BatchNumber")]
        public int BatchNumber { get; set; }


        /// <summary>
        /// Gets or sets EstShipping
        /// </summary>
        [Column("EstShipping")]
        public decimal EstShipping { get; set; }


        /// <summary>
        /// Gets or sets CurrentShipping
        /// </summary>
        [Column("CurrentShipping")]
        public decimal CurrentShipping { get; set; }


        /// <summary>
        /// Gets or sets EstOtherFees
        /// </summary>
        [Column("EstOtherFees")]
        public decimal EstOtherFees { get; set; }


        /// <summary>
        /// Gets or sets CurrentOtherFees
        /// </summary>
        [Column("CurrentOtherFees")]
        public decimal CurrentOtherFees { get; set; }


        /// <summary>
        /// Gets or sets OtherFees
        /// </summary>
        [Column("OtherFees")]
        public decimal OtherFees { get; set; }


        /// <summary>
        /// Gets or sets CostDistributionMethod
        /// </summary>
        [Column("CostDistributionMethod")]
        public CostDistributionMethod CostDistributionMethod { get; set; }

        /// <summary>
        /// Gets or sets ParentPOId
        /// </summary>
        [Column("ParentPOId")]
        public int ParentPOId { get; set; }


        /// <summary>
        /// Gets or sets RootPOId
        /// </summary>
        [Column("RootPOId")]
        public int RootPOId { get; set; }


        /// <summary>
        /// Gets or sets OriginPOId
        /// </summary>
        [Column("OriginPOId")]
        public int OriginPOId { get; set; }


        /// <summary>
        /// Gets or sets OrderDiscrepancyStatus
        /// </summary>
        [Column("DiscrepancyStatus")]
        public OrderDiscrepancyStatus DiscrepancyStatus { get; set; }
    }
}

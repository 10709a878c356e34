/*
 * Represents a transfer order row mapped to the PurchaseOrder table and keeps a companion
 * PODOrderModel in step with it. Properties backed by private fields write to the field and then
 * copy the value onto PODOrder. The proxy properties near the end store nothing locally: they read
 * and write PODOrder alone and create it when it is missing. Both constructors finish by handing
 * the order to the TransferOrderService of a MELDADEXStoreEntityFramework instance. The add and
 * remove methods look up items or charges through that same instance and edit
 * TransferOrderEntries, numbering item lines and charge lines separately.
 */
namespace MELDADEX.Store.Core.EntityFramework.Models
{
	using MELDADEX.Store.Core.EntityFramework.Common;
	using MELDADEX.Store.Core.EntityFramework.Contracts;
	using MELDADEX.Store.Core.EntityFramework.Enums;

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	using System.Linq;

	/// <summary>
	/// Maps to the PurchaseOrder table; the poType field and both constructors default the order
	/// type to TransferIn.
	/// </summary>
	[Table("PurchaseOrder")]
	public class TransferOrderModel : SynchronizableModel, ITransferOrderModel, IOrderBaseModel
	{
		#region Fields

		/// <summary>
		/// Obtained through Initialize as each instance is built. Every lookup in
		/// PopulateFieldData, AddItemEntries, AddItemEntry, AddChargeEntries and AddChargeEntry
		/// goes through it.
		/// </summary>
		private readonly MELDADEXStoreEntityFramework storeEntityFramework = MELDADEXStoreEntityFramework.Initialize();

		/// <summary>
		/// Backing fields for the properties that also copy their value onto PODOrder. Reading such
		/// a property returns the local field, not PODOrder's copy.
		/// </summary>
		private int storeId;
		private POType poType = POType.TransferIn;
		private string poNumber = "";
		private PurchaseOrderStatus status;
		private int supplierId;
		/// <summary>
		/// These timestamps are taken when the object is built. The full constructor passes
		/// dateCreated and lastUpdated through their setters so that PODOrder receives the same
		/// values.
		/// </summary>
		private DateTime dateCreated = DateTime.Now;
		private DateTime lastUpdated = DateTime.Now;
		/// <summary>
		/// RequiredDate and DatePlaced start at the current time, but the full constructor's null
		/// defaults replace them with null. See RequiredDate for how a null is treated toward
		/// PODOrder.
		/// </summary>
		private DateTime? requiredDate = DateTime.Now;
		private DateTime? datePlaced = DateTime.Now;
		private string shipTo = "";
		private string requisitioner = "";
		private string fOBPoint = "";
		private string freight = "";
		private int currencyId;
		private double exchangeRate = 1.0000;

		public event CancelEventHandler TransferOrderEvent_Saving;

		public event TransferOrderEventChangedHandler TransferOrderEvent_Changed;

		public event TransferOrderEventSavedHandler TransferOrderEvent_Saved;

		#endregion

		#region Constructors

		/// <summary>
		/// A bare new TransferOrderModel() binds here rather than to the all-optional constructor,
		/// because overload resolution prefers the candidate that needs no default arguments. It
		/// writes the poType field directly, so PODOrder.POType is not set on this path.
		/// </summary>
		public TransferOrderModel()
		{
			poType = POType.TransferIn;
			PopulateFieldData(PopulatedOrderField.All);
		}

		/// <summary>
		/// Every parameter is optional, so callers name only what they need. Values are assigned
		/// through the properties so that mirrored values reach PODOrder. PopulateFieldData runs
		/// last so the service sees the finished assignments.
		/// </summary>
		public TransferOrderModel(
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
			POType pOType = POType.TransferIn,
			int worksheetId = 0,
			string to = "",
			string shipViaName = "",
			string terms = "",
			float taxRate = 0f,
			decimal shipping = 0m,
			string confirmingTo = "",
			string remarks = "",
			int otherStoreId = 0,
			int otherPOId = 0,
			int inventoryLocation = 0,
			bool isPlaced = false,
			int batchNumber = 0,
			decimal estShipping = 0m,
			decimal currentShipping = 0m,
			decimal estOtherFees = 0m,
			decimal currentOtherFees = 0m,
			decimal otherFees = 0m,
			CostDistributionMethod costDistributionMethod = CostDistributionMethod.Manual,
			int parentPOId = 0,
			int rootPOId = 0,
			int originPOId = 0,
			string masterPO = "",
			OrderDiscrepancyStatus discrepancyStatus = OrderDiscrepancyStatus.None,
			ICollection<TransferOrderEntryModel> transferOrderEntries = null,
			ICollection<TransferOrderEntryDetailModel> transferOrderEntryDetails = null,
			ICollection<TransferOrderReceiptEntryModel> transferOrderReceiptEntries = null,
			ICollection<TransferOrderInvoiceEntryModel> transferOrderInvoiceEntries = null,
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
			double invDiscValue = 0.0,
			string comment = "",
			string externalDocNo = "",
			string supplierDocNo = "",
			string supplierDelNo = "",
			DateTime? supplierDelDate = null,
			string supplierInvNo = "",
			DateTime? supplierInvDate = null,
			decimal supplierInvAmt = 0m,
			string postingComment = "",
			decimal totalAmount = 0m,
			decimal totalTax = 0m)
		{
			// poNumber goes to the field, not to the PONumber setter, so PODOrder.Number is set
			// only by the later Number assignment. That assignment uses poNumber when number is
			// not given.
			StoreId = storeId;
			this.poNumber = poNumber;
			Status = status;
			SupplierId = supplierId;
			// dateCreated and lastUpdated are fields here, not parameters. This re-assigns their
			// initial DateTime.Now values through the setters so PODOrder gets them too.
			DateCreated = dateCreated;
			LastUpdated = lastUpdated;
			// A null requiredDate clears the local field but leaves PODOrder.RequiredDate as it
			// was. A null datePlaced, two lines below, is copied to PODOrder.
			RequiredDate = requiredDate;
			DatePlaced = datePlaced;
			ShipTo = shipTo;
			Requisitioner = requisitioner;
			FOBPoint = fOBPoint;
			Freight = freight;
			CurrencyId = currencyId;
			// The parameter default is 1.0, which matches the field's initial value whenever
			// exchangeRate is omitted here.
			ExchangeRate = exchangeRate;
			LastUpdated = lastUpdated;
			POTitle = pOTitle;
			POType = pOType;
			WorksheetId = worksheetId;
			Status = status;
			DateCreated = dateCreated;
			To = to;
			ShipTo = shipTo;
			Requisitioner = requisitioner;
			ShipVia = shipViaName;
			FOBPoint = fOBPoint;
			Terms = terms;
			TaxRate = taxRate;
			Shipping = shipping;
			Freight = freight;
			RequiredDate = requiredDate;
			ConfirmingTo = confirmingTo;
			Remarks = remarks;
			SupplierId = supplierId;
			OtherStoreId = otherStoreId;
			CurrencyId = currencyId;
			ExchangeRate = exchangeRate;
			OtherPOId = otherPOId;
			InventoryLocation = inventoryLocation;
			IsPlaced = isPlaced;
			DatePlaced = datePlaced;
			BatchNumber = batchNumber;
			EstShipping = estShipping;
			CurrentShipping = currentShipping;
			EstOtherFees = estOtherFees;
			CurrentOtherFees = currentOtherFees;
			OtherFees = otherFees;
			CostDistributionMethod = costDistributionMethod;
			ParentPOId = parentPOId;
			RootPOId = rootPOId;
			OriginPOId = originPOId;
			MasterPO = masterPO;
			DiscrepancyStatus = discrepancyStatus;
			// A null argument keeps the empty HashSet from the property initializer, so all four
			// collections are non-null after construction.
			TransferOrderEntries = transferOrderEntries ?? TransferOrderEntries;
			TransferOrderEntryDetails = transferOrderEntryDetails ?? TransferOrderEntryDetails;
			TransferOrderReceiptEntries = transferOrderReceiptEntries ?? TransferOrderReceiptEntries;
			TransferOrderInvoiceEntries = transferOrderInvoiceEntries ?? TransferOrderInvoiceEntries;
			LinkID = linkID;
			DocType = docType;
			DocSource = docSource;
			DocOption = docOption;
			// Example: poNumber "PO-7" with number omitted gives Number "PO-7". With number "D-3",
			// PONumber stays "PO-7" while Number, which reads PODOrder.Number, returns "D-3".
			Number = string.IsNullOrEmpty(number) ? poNumber : number;
			DelStatus = delStatus;
			InvStatus = invStatus;
			AllocationID = allocationID;
			SupplierTaxID = supplierTaxID;
			LocationType = locationType;
			LocationID = locationID;
			Reference = reference;
			AddrTo = addrTo;
			PurchaserID = purchaserID;
			ShipViaID = shipViaID;
			PayTermID = payTermID;
			InvDiscMode = invDiscMode;
			InvDiscValue = invDiscValue;
			Comment = comment;
			ExternalDocNo = externalDocNo;
			SupplierDocNo = supplierDocNo;
			SupplierDelNo = supplierDelNo;
			SupplierDelDate = supplierDelDate;
			SupplierInvNo = supplierInvNo;
			SupplierInvDate = supplierInvDate;
			SupplierInvAmt = supplierInvAmt;
			PostingComment = postingComment;
			TotalAmount = totalAmount;
			TotalTax = totalTax;
			PopulateFieldData(PopulatedOrderField.All);
		}

		#endregion

		#region Properties

		[Key]
		[Column("ID", TypeName = "identity")]
		public int Id { get; set; }

		/// <summary>
		/// The setter updates the field and PODOrder.LastUpdated together. Like the other mirrored
		/// setters, it dereferences PODOrder directly, so PODOrder must be non-null when it runs.
		/// The property initializer provides one at construction.
		/// </summary>
		[Column("LastUpdated")]
		public DateTime LastUpdated
		{
			get => lastUpdated;
			set
			{
				lastUpdated = value;
				PODOrder.LastUpdated = value;
			}
		}

		[Column("POTitle")]
		public string POTitle { get; set; } = "";

		[Column("POType")]
		public POType POType
		{
			get => poType;
			set
			{
				poType = value;
				PODOrder.POType = value;
			}
		}

		[ForeignKey("StoreModel.ID")]
		[Column("StoreID")]
		public int StoreId
		{
			get => storeId;
			set
			{
				storeId = value;
				PODOrder.StoreID = value;
			}
		}

		[Column("WorksheetID")]
		public int WorksheetId { get; set; }

		/// <summary>
		/// Also writes PODOrder.Number, the value the Number proxy reads, so setting PONumber after
		/// Number overwrites what Number returns. The getter itself returns only the local field.
		/// </summary>
		[Column("PONumber")]
		public string PONumber
		{
			get => poNumber;
			set
			{
				poNumber = value;
				PODOrder.Number = value;
			}
		}

		[Column("Status")]
		public PurchaseOrderStatus Status
		{
			get => status;
			set
			{
				status = value;
				PODOrder.Status = value;
			}
		}

		[Column("DateCreated")]
		public DateTime DateCreated
		{
			get => dateCreated;
			set
			{
				dateCreated = value;
				PODOrder.DateCreated = value;
			}
		}

		[Column("To")]
		public string To { get; set; } = "";

		[Column("ShipTo")]
		public string ShipTo
		{
			get => shipTo;
			set
			{
				shipTo = value;
				PODOrder.ShipTo = value;
			}
		}

		[Column("Requisitioner")]
		public string Requisitioner
		{
			get => requisitioner;
			set
			{
				requisitioner = value;
				PODOrder.Requisitioner = value;
			}
		}

		[Column("ShipVia")]
		public string ShipVia { get; set; } = "";

		[Column("FOBPoint")]
		public string FOBPoint
		{
			get => fOBPoint;
			set
			{
				fOBPoint = value;
				PODOrder.FOBPoint = value;
			}
		}

		[Column("Terms")]
		public string Terms { get; set; } = "";

		[Column("TaxRate")]
		public float TaxRate { get; set; }

		[Column("Shipping")]
		public decimal Shipping { get; set; }

		[Column("Freight")]
		public string Freight
		{
			get => freight;
			set
			{
				freight = value;
				PODOrder.Freight = value;
			}
		}

		/// <summary>
		/// A null value clears the local field only, and PODOrder.RequiredDate keeps its previous
		/// value. Example: setting a date and then null leaves this getter returning null while
		/// PODOrder still holds the date.
		/// </summary>
		[Column("RequiredDate")]
		public DateTime? RequiredDate
		{
			get => requiredDate;
			set
			{
				requiredDate = value;

				if (value.HasValue)
				{
					PODOrder.RequiredDate = value.Value;
				}
			}
		}

		[Column("ConfirmingTo")]
		public string ConfirmingTo { get; set; } = "";

		[Column("Remarks")]
		public string Remarks { get; set; } = "";

		[ForeignKey("SupplierModel.ID")]
		[Column("SupplierID")]
		public int SupplierId
		{
			get => supplierId;
			set
			{
				supplierId = value;
				PODOrder.SupplierID = value;
			}
		}

		[Column("OtherStoreID")]
		public int OtherStoreId { get; set; }

		[ForeignKey("CurrencyModel.ID")]
		[Column("CurrencyID")]
		public int CurrencyId
		{
			get => currencyId;
			set
			{
				currencyId = value;
				PODOrder.CurrencyID = value;
			}
		}

		[Column("ExchangeRate")]
		public double ExchangeRate
		{
			get => exchangeRate;
			set
			{
				exchangeRate = value;
				PODOrder.ExchangeRate = value;
			}
		}

		[Column("OtherPOID")]
		public int OtherPOId { get; set; }

		[Column("InventoryLocation")]
		public int InventoryLocation { get; set; }

		[Column("IsPlaced")]
		public bool IsPlaced { get; set; }

		/// <summary>
		/// Unlike RequiredDate, a null here is copied to PODOrder as well.
		/// </summary>
		[Column("DatePlaced")]
		public DateTime? DatePlaced
		{
			get => datePlaced;
			set
			{
				datePlaced = value;
				PODOrder.DatePlaced = value;
			}
		}

		[Column("BatchNumber")]
		public int BatchNumber { get; set; }

		[Column("EstShipping")]
		public decimal EstShipping { get; set; }

		[Column("CurrentShipping")]
		public decimal CurrentShipping { get; set; }

		[Column("EstOtherFees")]
		public decimal EstOtherFees { get; set; }

		[Column("CurrentOtherFees")]
		public decimal CurrentOtherFees { get; set; }

		[Column("OtherFees")]
		public decimal OtherFees { get; set; }

		[Column("CostDistributionMethod")]
		public CostDistributionMethod CostDistributionMethod { get; set; }

		[Column("ParentPOId")]
		public int ParentPOId { get; set; }

		[Column("RootPOId")]
		public int RootPOId { get; set; }

		[Column("OriginPOId")]
		public int OriginPOId { get; set; }

		[Column("MasterPO")]
		public string MasterPO { get; set; } = "";

		[Column("DiscrepancyStatus")]
		public OrderDiscrepancyStatus DiscrepancyStatus { get; set; }

		/// <summary>
		/// Navigation references that this class only declares; none of its methods read or set
		/// them.
		/// </summary>
		public StoreModel Store { get; set; }
		public SupplierModel Supplier { get; set; }
		public StoreModel OtherStore { get; set; }
		public CurrencyModel Currency { get; set; }
		public TransferOrderModel OtherPO { get; set; }
		public TransferOrderModel ParentPO { get; set; }
		public TransferOrderModel RootPO { get; set; }
		public TransferOrderModel OriginPO { get; set; }
		public PaymentTermModel PaymentTerm { get; set; }
		public PurchaserModel Purchaser { get; set; }
		public TransferOrderReceiptModel TransferOrderReceipt { get; set; }
		public TransferOrderInvoiceModel TransferOrderInvoice { get; set; }

		/// <summary>
		/// Collection navigations start as empty HashSets, so Add and Remove work on a new order
		/// without a null check.
		/// </summary>
		public ICollection<TransferOrderEntryModel> TransferOrderEntries { get; set; } = new HashSet<TransferOrderEntryModel>();
		public ICollection<TransferOrderEntryDetailModel> TransferOrderEntryDetails { get; set; } = new HashSet<TransferOrderEntryDetailModel>();
		public ICollection<TransferOrderReceiptEntryModel> TransferOrderReceiptEntries { get; set; } = new HashSet<TransferOrderReceiptEntryModel>();
		public ICollection<TransferOrderInvoiceEntryModel> TransferOrderInvoiceEntries { get; set; } = new HashSet<TransferOrderInvoiceEntryModel>();
		public ICollection<ChargeModel> Charges { get; set; } = new HashSet<ChargeModel>();
		public ICollection<SupplierDiscountModel> SupplierDiscounts { get; set; } = new HashSet<SupplierDiscountModel>();
		public ICollection<UoMModel> UoMs { get; set; } = new HashSet<UoMModel>();
		public ICollection<InventoryTransferLogModel> InventoryTransferLogs { get; set; } = new HashSet<InventoryTransferLogModel>();

		/// <summary>
		/// Each read builds a new filtered list with ToList. Adding to or removing from these lists
		/// leaves TransferOrderEntries unchanged, so edits must go to TransferOrderEntries.
		/// </summary>
		public ICollection<TransferOrderEntryModel> TransferOrderItemEntries => TransferOrderEntries.Where(e => e.EntryType == OrderEntryType.Item).ToList();
		public ICollection<TransferOrderEntryModel> TransferOrderChargeEntries => TransferOrderEntries.Where(e => e.EntryType == OrderEntryType.Charge).ToList();

		/// <summary>
		/// Companion order record that the mirrored and proxy properties write into. It is
		/// internal, so only code in this assembly can replace it or set it to null.
		/// </summary>
		internal PODOrderModel PODOrder { get; set; } = new PODOrderModel();
		internal ICollection<PODOrderEntryModel> PODOrderEntries { get; set; } = new HashSet<PODOrderEntryModel>();

		#endregion

		#region Private Methods

		/// <summary>
		/// Passes this order and PopulatedOrderField.All to TransferOrderService.PopulateFieldData.
		/// Both constructors call it after their assignments.
		/// </summary>
		public void PopulateFieldData(params PopulatedOrderField[] populatedFields)
		{
			storeEntityFramework.TransferOrderService.PopulateFieldData(this, PopulatedOrderField.All);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Dispatches on entryType. Any value other than Item or Charge matches no case and adds
		/// nothing.
		/// </summary>
		public void AddEntries(OrderEntryType entryType, params string[] codes)
		{
			switch (entryType)
			{
				case OrderEntryType.Item:
					AddItemEntries(codes);
					break;
				case OrderEntryType.Charge:
					AddChargeEntries(codes);
					break;
			}
		}

		public void AddItemEntries(params string[] itemLookupCodes)
		{
			var lineNumber = TransferOrderItemEntries.Count != 0 ? TransferOrderItemEntries.Max(e => e.LineNumber) : 0;

			foreach (var code in itemLookupCodes)
			{
				// Looks up the item by ItemLookupCode through a named parameter and keeps the
				// first match. A code with no match is skipped and does not use up a line number.
				var item = storeEntityFramework.ItemService.FindBy<ItemModel>("ItemLookupCode = @ItemLookupCode", new { ItemLookupCode = code }).FirstOrDefault();

				if (item != null)
				{
					lineNumber++;

					// The entry is built from the found item, and only LineNumber is set here.
					var toEntry = new TransferOrderEntryModel(item)
					{
						LineNumber = lineNumber
					};

					TransferOrderEntries.Add(toEntry);
				}
			}
		}

		/// <summary>
		/// Adds one item entry with a caller-supplied line number, price, cost, tax id and
		/// quantities. lineNo is used as given, without being compared to existing line numbers.
		/// </summary>
		public void AddItemEntry(
			string itemLookupCode,
			int lineNo,
			decimal price,
			decimal cost,
			int itemTaxId,
			string orderNo = "",
			double quantity = 1.0,
			double quantityOrdered = 1.0,
			double qtyPerUOM = 1.0)
		{
			// An unknown itemLookupCode makes the call do nothing, and there is no error or return
			// value to signal it.
			var item = storeEntityFramework.ItemService.FindBy<ItemModel>("ItemLookupCode = @ItemLookupCode", new { ItemLookupCode = itemLookupCode }).FirstOrDefault();

			if (item != null)
			{
				var toEntry = new TransferOrderEntryModel(item)
				{
					LineNumber = lineNo,
					Price = price,
					UnitCost = cost,
					ItemTaxID = itemTaxId,
					OrderNumber = orderNo,
					Quantity = quantity,
					QuantityOrdered = quantityOrdered,
					QtyPerUOM = qtyPerUOM
				};

				TransferOrderEntries.Add(toEntry);
			}
		}

		public void AddChargeEntries(params string[] codes)
		{
			var lineNumber = TransferOrderChargeEntries.Count != 0 ? TransferOrderChargeEntries.Max(e => e.LineNumber) : 0;

			foreach (var code in codes)
			{
				// Charges are looked up by Code through TransferOrderService, not ItemService. The
				// first match wins, and unknown codes are skipped without using a number.
				var charge = storeEntityFramework.TransferOrderService.FindBy<ChargeModel>("Code = @Code", new { Code = code }).FirstOrDefault();

				if (charge != null)
				{
					lineNumber++;

					var toEntry = new TransferOrderEntryModel(charge)
					{
						LineNumber = lineNumber
					};

					TransferOrderEntries.Add(toEntry);
				}
			}
		}

		/// <summary>
		/// Charge counterpart of AddItemEntry. It sets no price, cost or ordered quantity, so those
		/// keep whatever TransferOrderEntryModel(charge) gives them.
		/// </summary>
		public void AddChargeEntry(
			string code,
			int lineNo,
			int itemTaxId,
			string orderNo = "",
			double quantity = 1.0,
			double qtyPerUOM = 1.0)
		{
			var charge = storeEntityFramework.TransferOrderService.FindBy<ChargeModel>("Code = @Code", new { Code = code }).FirstOrDefault();

			if (charge != null)
			{
				var toEntry = new TransferOrderEntryModel(charge)
				{
					LineNumber = lineNo,
					OrderNumber = orderNo,
					ItemTaxID = itemTaxId,
					Quantity = quantity,
					QtyPerUOM = qtyPerUOM
				};

				TransferOrderEntries.Add(toEntry);
			}
		}

		/// <summary>
		/// Dispatches like AddEntries, and other entry types remove nothing.
		/// </summary>
		public void RemoveEntries(OrderEntryType entryType, params int[] lineNumbers)
		{
			switch (entryType)
			{
				case OrderEntryType.Item:
					RemoveItemEntries(lineNumbers);
					break;
				case OrderEntryType.Charge:
					RemoveChargeEntries(lineNumbers);
					break;
			}
		}

		public void RemoveItemEntries(params int[] lineNumbers)
		{
			foreach (var lineNumber in lineNumbers)
			{
				var toEntry = TransferOrderEntries.FirstOrDefault(e => e.LineNumber == lineNumber && e.EntryType == OrderEntryType.Item);

				if (toEntry != null)
				{
					TransferOrderEntries.Remove(toEntry);
				}
			}
		}

		public void RemoveChargeEntries(params int[] lineNumbers)
		{
			foreach (var lineNumber in lineNumbers)
			{
				// Matches charges only, so an item on the same line number stays in place; numbers
				// with no matching charge are ignored.
				var toEntry = TransferOrderEntries.FirstOrDefault(e => e.LineNumber == lineNumber && e.EntryType == OrderEntryType.Charge);

				if (toEntry != null)
				{
					TransferOrderEntries.Remove(toEntry);
				}
			}
		}

		#endregion

		#region Proxy Properties

		/// <summary>
		/// Proxy properties keep no local state. Getters fall back to a default when PODOrder is
		/// null, and setters create a new PODOrderModel first, so a set succeeds even after
		/// PODOrder has been cleared.
		/// </summary>
		public int PODOrderID
		{
			get => PODOrder?.ID ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.ID = value;
			}
		}

		public int LinkID
		{
			get => PODOrder?.LinkID ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.LinkID = value;
			}
		}

		/// <summary>
		/// RmsID has no constructor parameter and is set only through this property.
		/// </summary>
		public int RmsID
		{
			get => PODOrder?.RmsID ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.RmsID = value;
			}
		}

		public OrderType DocType
		{
			// The fallbacks here and in DocSource, DelStatus, InvStatus, LocationType and
			// InvDiscMode match the full constructor's parameter defaults.
			get => PODOrder?.DocType ?? OrderType.Purchase;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.DocType = value;
			}
		}

		public OrderSourceType DocSource
		{
			get => PODOrder?.DocSource ?? OrderSourceType.Store;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.DocSource = value;
			}
		}

		public int DocOption
		{
			get => PODOrder?.DocOption ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.DocOption = value;
			}
		}

		/// <summary>
		/// Returns an empty string, not null, when PODOrder is missing, as the other string proxies
		/// do.
		/// </summary>
		public string Number
		{
			get => PODOrder == null ? "" : PODOrder.Number;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.Number = value;
			}
		}

		public OrderDeliveryStatus DelStatus
		{
			get => PODOrder?.DelStatus ?? OrderDeliveryStatus.Open;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.DelStatus = value;
			}
		}

		public OrderInvoiceStatus InvStatus
		{
			get => PODOrder?.InvStatus ?? OrderInvoiceStatus.Open;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.InvStatus = value;
			}
		}

		public int AllocationID
		{
			get => PODOrder?.AllocationID ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.AllocationID = value;
			}
		}

		public int SupplierTaxID
		{
			get => PODOrder?.SupplierTaxID ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.SupplierTaxID = value;
			}
		}

		public DateTime OrderDate
		{
			// With no PODOrder, the getter returns DateTime.Now, so two reads in that state give
			// different values. Setting OrderDate creates PODOrder and fixes the value.
			get => PODOrder?.OrderDate ?? DateTime.Now;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.OrderDate = value;
			}
		}

		public OrderLocationType LocationType
		{
			get => PODOrder?.LocationType ?? OrderLocationType.Store;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.LocationType = value;
			}
		}

		public int LocationID
		{
			get => PODOrder?.LocationID ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.LocationID = value;
			}
		}

		public string Reference
		{
			get => PODOrder == null ? "" : PODOrder.Reference;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.Reference = value;
			}
		}

		public string AddrTo
		{
			get => PODOrder == null ? "" : PODOrder.AddrTo;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.AddrTo = value;
			}
		}

		public int PurchaserID
		{
			get => PODOrder?.PurchaserID ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.PurchaserID = value;
			}
		}

		public int ShipViaID
		{
			get => PODOrder?.ShipViaID ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.ShipViaID = value;
			}
		}

		public int PayTermID
		{
			get => PODOrder?.PayTermID ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.PayTermID = value;
			}
		}

		public InvoiceDiscountMode InvDiscMode
		{
			get => PODOrder?.InvDiscMode ?? InvoiceDiscountMode.Nil;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.InvDiscMode = value;
			}
		}

		public double InvDiscValue
		{
			get => PODOrder?.InvDiscValue ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.InvDiscValue = value;
			}
		}

		public string Comment
		{
			get => PODOrder == null ? "" : PODOrder.Comment;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.Comment = value;
			}
		}

		public string ExternalDocNo
		{
			get => PODOrder == null ? "" : PODOrder.ExternalDocNo;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.ExternalDocNo = value;
			}
		}

		public string SupplierDocNo
		{
			get => PODOrder == null ? "" : PODOrder.SupplierDocNo;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.SupplierDocNo = value;
			}
		}

		public string SupplierDelNo
		{
			get => PODOrder == null ? "" : PODOrder.SupplierDelNo;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.SupplierDelNo = value;
			}
		}

		public DateTime? SupplierDelDate
		{
			// Returns null when PODOrder is missing, the same as an unset date.
			get => PODOrder?.SupplierDelDate;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.SupplierDelDate = value;
			}
		}

		public string SupplierInvNo
		{
			get => PODOrder == null ? "" : PODOrder.SupplierInvNo;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.SupplierInvNo = value;
			}
		}

		public DateTime? SupplierInvDate
		{
			get => PODOrder?.SupplierInvDate;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.SupplierInvDate = value;
			}
		}

		public decimal SupplierInvAmt
		{
			get => PODOrder?.SupplierInvAmt ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.SupplierInvAmt = value;
			}
		}

		public string PostingComment
		{
			get => PODOrder == null ? "" : PODOrder.PostingComment;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.PostingComment = value;
			}
		}

		/// <summary>
		/// TotalAmount and TotalTax are stored on PODOrder only; nothing in this class computes
		/// them from the entries.
		/// </summary>
		public decimal TotalAmount
		{
			get => PODOrder?.TotalAmount ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.TotalAmount = value;
			}
		}

		public decimal TotalTax
		{
			get => PODOrder?.TotalTax ?? 0;
			set
			{
				if (PODOrder == null)
				{
					PODOrder = new PODOrderModel();
				}

				PODOrder.TotalTax = value;
			}
		}

		#endregion
	}
}

/*
 * Entity for the Item table, the central inventory record: lookup code and descriptions, prices
 * and the sale window, cost and stock quantities, commission and block-sales settings, and
 * foreign-key ids with matching navigations and child collections. The nested AliasModel and
 * SubstituteModel map the Alias and Substitute tables that hang off an item. Callers subscribe to
 * the item events and then call the On… methods around an edit or a save. The Changing and Saving
 * methods only report a veto as a true result, and the caller decides whether to stop.
 */
using System;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Contracts;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("Item")]
    public class ItemModel : BaseExtendableModel<IItemExtModel>
    {
        public ItemModel()
        {
            // Each text column is set to an empty string rather than left null, so a new item can
            // be shown or concatenated without null checks. ItemLookupCode, which is [Required],
            // and NumberFormat are not set here and stay null until the caller fills them.
            BinLocation = "";
            Description = "";
            // Both timestamps take the local clock (DateTime.Now, not UTC) at construction.
            // DateCreated maps to a DateTime2 column, while LastUpdated uses the default DateTime
            // mapping.
            LastUpdated = DateTime.Now;
            DateCreated = DateTime.Now;
            PictureName = "";
            Notes = "";
            ExtendedDescription = "";
            SubDescription1 = "";
            SubDescription2 = "";
            SubDescription3 = "";
            BlockSalesReason = "";
            Content = "";
            UsuallyShip = "";
            UnitOfMeasure = "";
            // Child collections start as empty HashSets so rows can be added to a new item before
            // it is saved. SubstituteItems is not created here and is null on a new instance.
            CompositeItemComponents = new HashSet<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>();
            Aliases = new HashSet<AliasModel>();
            Kits = new HashSet<KitModel>();
            Substitutes = new HashSet<SubstituteModel>();
            SupplierLists = new HashSet<SuppliedItemModel>();
            Suppliers = new HashSet<SupplierModel>();
            ItemValueLogList = new HashSet<ItemValueLogModel>();
        }

        /// <summary>
        /// Changing and Saving carry a CancelEventArgs so subscribers can veto, while Changed and
        /// Saved only notify. The property setters are plain auto-properties, so these events fire
        /// only when code calls the matching On… method.
        /// </summary>
        public event ItemEventChangingHandler ItemModelEvent_Changing;
        public event ItemEventChangedHandler ItemModelEvent_Changed;
        public event CancelEventHandler ItemModelEvent_Saving;
        public event ItemEventSavedHandler ItemModelEvent_Saved;

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("BinLocation")]
        public string BinLocation { get; set; } = "";

        [Column("BuydownPrice")]
        public decimal BuydownPrice { get; set; }

        [Column("BuydownQuantity")]
        public double BuydownQuantity { get; set; }

        [Column("CommissionAmount")]
        public decimal CommissionAmount { get; set; }

        [Column("CommissionMaximum")]
        public decimal CommissionMaximum { get; set; }

        /// <summary>
        /// The enum-typed columns here (CommissionMode, ItemType, BarcodeFormat, BlockSalesType and
        /// SaleType) are stored by Entity Framework as the enum's underlying integer value.
        /// </summary>
        [Column("CommissionMode")]
        public CommissionMode CommissionMode { get; set; }

        [Column("CommissionPercentProfit")]
        public float CommissionPercentProfit { get; set; }

        [Column("CommissionPercentSale")]
        public float CommissionPercentSale { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("FoodStampable")]
        public bool FoodStampable { get; set; }

        [Obsolete("not used")]
        [Column("HQID")]
        public int HQID { get; set; }

        /// <summary>
        /// [Required] lets DataAnnotations validation reject an item whose lookup code is null or
        /// empty before it is saved. Because the constructor leaves it null, it has to be assigned.
        /// </summary>
        [Column("ItemLookupCode")]
        [Required]
        public string ItemLookupCode { get; set; }

        [Column("ItemNotDiscountable")]
        public bool ItemNotDiscountable { get; set; }

        /// <summary>
        /// The nullable dates (LastReceived, LastSold, LastCounted, and the sale and block-sales
        /// dates) hold null when no value is stored, unlike LastUpdated and DateCreated, which
        /// always have one.
        /// </summary>
        [Column("LastReceived")]
        public DateTime? LastReceived { get; set; }

        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; }

        [Column("Notes")]
        public string Notes { get; set; }

        [Column("QuantityCommitted")]
        public double QuantityCommitted { get; set; }

        [Column("SerialNumberCount")]
        public int SerialNumberCount { get; set; }

        [Column("TareWeightPercent")]
        public double TareWeightPercent { get; set; }

        #region foreign keys

        [ForeignKey("DepartmentModel.ID")]
        [Column("DepartmentID")]
        public int DepartmentId { get; set; }

        [ForeignKey("CategoryModel.ID")]
        [Column("CategoryID")]
        public int CategoryId { get; set; }

        [ForeignKey("MessageModel.ID")]
        [Column("MessageID")]
        public int MessageId { get; set; }

        [Column("Price")]
        public decimal Price { get; set; }

        [Column("PriceA")]
        public decimal PriceA { get; set; }

        [Column("PriceB")]
        public decimal PriceB { get; set; }

        [Column("PriceC")]
        public decimal PriceC { get; set; }

        [Column("SalePrice")]
        public decimal SalePrice { get; set; }

        [Column("SaleStartDate")]
        public DateTime? SaleStartDate { get; set; }

        [Column("SaleEndDate")]
        public DateTime? SaleEndDate { get; set; }

        [Column("QuantityDiscountID")]
        public int QuantityDiscountId { get; set; }

        /// <summary>
        /// The property is named ItemTaxID but maps to the TaxID column, and the Column attribute
        /// keeps the two apart.
        /// </summary>
        [ForeignKey("ItemTaxModel.ID")]
        [Column("TaxID")]
        public int ItemTaxID { get; set; }

        [Column("ItemType")]
        public ItemType ItemType { get; set; }

        [Column("Cost")]
        public decimal Cost { get; set; }

        /// <summary>
        /// Quantities, levels and weights are double while prices and costs are decimal, so stock
        /// arithmetic carries binary rounding. For example, 0.1 + 0.2 as double gives
        /// 0.30000000000000004, not 0.3.
        /// </summary>
        [Column("Quantity")]
        public double Quantity { get; set; }

        [Column("ReorderPoint")]
        public double ReorderPoint { get; set; }

        [Column("RestockLevel")]
        public double RestockLevel { get; set; }

        [Column("TareWeight")]
        public double TareWeight { get; set; }

        [ForeignKey("SupplierModel.ID")]
        [Column("SupplierID")]
        public int SupplierId { get; set; }

        /// <summary>
        /// TagAlongItem, and ParentItem below, store the id of another row in this same Item table
        /// with no navigation property. TagAlongQuantity and ParentQuantity hold the amount paired
        /// with each id.
        /// </summary>
        [ForeignKey("ItemModel.ID")]
        [Column("TagAlongItem")]
        public int TagAlongItem { get; set; }

        [Column("TagAlongQuantity")]
        public double TagAlongQuantity { get; set; }

        [ForeignKey("ItemModel.ID")]
        [Column("ParentItem")]
        public int ParentItem { get; set; }

        [Column("ParentQuantity")]
        public double ParentQuantity { get; set; }

        [Column("BarcodeFormat")]
        public BarcodeFormat BarcodeFormat { get; set; }

        /// <summary>
        /// Nothing in this class checks that PriceLowerBound is not above PriceUpperBound, or that
        /// Price falls between them.
        /// </summary>
        [Column("PriceLowerBound")]
        public decimal PriceLowerBound { get; set; }

        [Column("PriceUpperBound")]
        public decimal PriceUpperBound { get; set; }

        [Column("PictureName")]
        public string PictureName { get; set; }

        [Column("LastSold")]
        public DateTime? LastSold { get; set; }

        [Column("ExtendedDescription")]
        public string ExtendedDescription { get; set; }

        [Column("SubDescription1")]
        public string SubDescription1 { get; set; }

        [Column("SubDescription2")]
        public string SubDescription2 { get; set; }

        [Column("SubDescription3")]
        public string SubDescription3 { get; set; }

        [Column("UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }

        [Obsolete("not used")]
        [Column("SubCategoryID")]
        public int SubCategoryId { get; set; }

        [Column("QuantityEntryNotAllowed")]
        public bool QuantityEntryNotAllowed { get; set; }

        [Column("PriceMustBeEntered")]
        public bool PriceMustBeEntered { get; set; }

        /// <summary>
        /// BlockSalesReason, the before and after dates, BlockSalesType and BlockSalesScheduleId
        /// are stored values only, and this class contains no logic that applies them.
        /// </summary>
        [Column("BlockSalesReason")]
        public string BlockSalesReason { get; set; }

        [Column("BlockSalesAfterDate")]
        public DateTime? BlockSalesAfterDate { get; set; }

        [Column("Weight")]
        public double Weight { get; set; }

        [Column("Taxable")]
        public bool Taxable { get; set; }

        [Column("BlockSalesBeforeDate")]
        public DateTime? BlockSalesBeforeDate { get; set; }

        [Column("LastCost")]
        public decimal LastCost { get; set; }

        [Column("ReplacementCost")]
        public decimal ReplacementCost { get; set; }

        [Column("WebItem")]
        public bool WebItem { get; set; }

        [Column("BlockSalesType")]
        public BlockSalesType BlockSalesType { get; set; }

        [ForeignKey("ScheduleModel.ID")]
        [Column("BlockSalesScheduleID")]
        public int BlockSalesScheduleId { get; set; }

        [Column("SaleType")]
        public SaleType SaleType { get; set; }

        [ForeignKey("ScheduleModel.ID")]
        [Column("SaleScheduleID")]
        public int SaleScheduleId { get; set; }

        [Column("Consignment")]
        public bool Consignment { get; set; }

        [Column("Inactive")]
        public bool Inactive { get; set; }

        [Column("LastCounted")]
        public DateTime? LastCounted { get; set; }

        [Column("DoNotOrder")]
        public bool DoNotOrder { get; set; }

        [Column("MSRP")]
        public decimal MSRP { get; set; }

        [Column("DateCreated", TypeName = "DateTime2")]
        public DateTime DateCreated { get; set; }

        [Column("Content")]
        public string Content { get; set; }

        [Column("UsuallyShip")]
        public string UsuallyShip { get; set; }

        [Column("NumberFormat")]
        public string NumberFormat { get; set; }

        [Column("ItemCannotBeRet")]
        public bool ItemCannotBeRet { get; set; }

        [Column("ItemCannotBeSold")]
        public bool ItemCannotBeSold { get; set; }

        [Obsolete("not used")]
        [Column("IsAutogenerated")]
        public bool IsAutogenerated { get; set; }

        [Column("IsGlobalvoucher")]
        public bool IsGlobalvoucher { get; set; }

        [Obsolete("not used")]
        [Column("DeleteZeroBalanceEntry")]
        public bool DeleteZeroBalanceEntry { get; set; }

        [ForeignKey("TenderModel.ID")]
        [Column("TenderID")]
        public int TenderId { get; set; }

        #endregion

        #region relations

        public ItemTaxModel ItemTax { get; set; }

        [ForeignKey("CategoryModel.ID")]
        public CategoryModel Category { get; set; }

        [ForeignKey("SupplierModel.ID")]
        public SupplierModel Supplier { get; set; }

        public QuantityDiscountModel QuantityDiscount { get; set; }

        [ForeignKey("TenderModel.ID")]
        public TenderModel Tender { get; set; }

        [ForeignKey("MessageModel.ID")]
        public MessageModel Message { get; set; }

        [ForeignKey("ItemMessageModel.ID")]
        public ItemMessageModel ItemMessage { get; set; }

        [ForeignKey("DepartmentModel.ID")]
        public DepartmentModel Department { get; set; }

        public ICollection<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel> CompositeItemComponents { get; set; }
        public ICollection<AliasModel> Aliases { get; set; }
        public ICollection<KitModel> Kits { get; set; }
        public ICollection<SubstituteModel> Substitutes { get; set; }
        /// <summary>
        /// Substitutes holds the Substitute link rows, while SubstituteItems is a separate
        /// collection of ItemModel that the constructor leaves null.
        /// </summary>
        public ICollection<ItemModel> SubstituteItems { get; set; }
        public ICollection<SuppliedItemModel> SupplierLists { get; set; }
        public ICollection<SupplierModel> Suppliers { get; set; }

        #endregion

        #region extensions

        /// <summary>
        /// This is the single extension row for this item, and ItemExtModel points back through its
        /// ItemID and Item properties.
        /// </summary>
        public ExtModels.ItemExtModel ItemExt { get; set; }

        #endregion

        public ICollection<ItemValueLogModel> ItemValueLogList { get; set; }

        #region overrides

        /// <summary>
        /// Raises ItemModelEvent_Changing with the property name and returns the Cancel flag of the
        /// shared args: true means a handler asked to stop the change, and false means go ahead,
        /// including when there are no subscribers. All handlers receive the same CancelEventArgs
        /// in subscription order, so a later handler can overwrite an earlier one's Cancel value.
        /// </summary>
        public bool OnItemEvent_Changing(string propertyName)
        {
            var eventArgs = new CancelEventArgs(false);
            if (ItemModelEvent_Changing != null)
            {
                ItemModelEvent_Changing(this, propertyName, eventArgs);
            }
            return eventArgs.Cancel;
        }

        /// <summary>
        /// This is a notification only: handlers receive the item and the property name, and
        /// nothing they do can cancel the change.
        /// </summary>
        public void OnItemEvent_Changed(string propertyName)
        {
            if (ItemModelEvent_Changed != null)
            {
                ItemModelEvent_Changed(this, propertyName);
            }
        }
        /// <summary>
        /// With subscribers, the result comes from the RaiseCancelableEvent extension rather than
        /// from reading eventArgs after an Invoke, as OnAliasEvent_Saving does. Without
        /// subscribers, the fresh args make it return false, so saving proceeds.
        /// </summary>
        public bool OnItemEvent_Saving()
        {
            var eventArgs = new CancelEventArgs(false);
            if (ItemModelEvent_Saving != null)
            {
                return (ItemModelEvent_Saving).RaiseCancelableEvent(this, eventArgs);
            }
            return eventArgs.Cancel;
        }

        public void OnItemEvent_Saved()
        {
            if (ItemModelEvent_Saved != null)
            {
                ItemModelEvent_Saved(this);
            }
        }

        #endregion

        #region classess

        /// <summary>
        /// Maps the Alias table: an extra lookup string for one item, tied to it by ItemId. Unlike
        /// the other nested model it derives from SynchronizableModel, and it has its own Saving
        /// and Saved events.
        /// </summary>
        [Table("Alias")]
        public class AliasModel : SynchronizableModel
        {
            /// <summary>
            /// A new alias has ItemId 0 and an empty string, so set ItemId or Item to attach it to
            /// an item.
            /// </summary>
            public AliasModel()
            {
                ItemId = 0;
                Alias = "";
            }

            public event CancelEventHandler AliasModelEvent_Saving;
            public event AliasEventSavedHandler AliasModelEvent_Saved;

            [Key]
            [Column("ID", TypeName = "identity")]
            public int Id { get; set; }

            [Column("Alias")]
            public string Alias { get; set; }

            #region foreign keys

            [ForeignKey("ItemModel.ID")]
            [Column("ItemID")]
            public int ItemId { get; set; }

            #endregion

            #region relations

            public ItemModel Item { get; set; }

            #endregion

            #region overrides

            /// <summary>
            /// Invokes each Saving handler with one CancelEventArgs and returns its final Cancel
            /// value. True means a handler asked to stop the save, and false means proceed,
            /// including when nobody has subscribed.
            /// </summary>
            public bool OnAliasEvent_Saving()
            {
                var eventArgs = new CancelEventArgs(false);
                if (AliasModelEvent_Saving != null)
                {
                    (AliasModelEvent_Saving).Invoke(this, eventArgs);
                }
                return eventArgs.Cancel;
            }

            public void OnAliasEvent_Saved()
            {
                if (AliasModelEvent_Saved != null)
                {
                    AliasModelEvent_Saved(this);
                }
            }

            #endregion
        }

        /// <summary>
        /// Maps the Substitute table, a link row that pairs two items: ItemId is the item and
        /// SubstituteItemId is the item that stands in for it. Both start at 0 and point into the
        /// Item table.
        /// </summary>
        [Table("Substitute")]
        public class SubstituteModel : CommonModel
        {
            public SubstituteModel()
            {
                ItemId = 0;
                SubstituteItemId = 0;
            }

            [Key]
            [Column("ID", TypeName = "identity")]
            public int Id { get; set; }

            #region foreign keys

            [ForeignKey("ItemModel")]
            [Column("SubstituteItemID")]
            public int SubstituteItemId { get; set; }

            [ForeignKey("ItemModel")]
            [Column("ItemID")]
            public int ItemId { get; set; }

            #endregion

            #region relations

            /// <summary>
            /// Only the item side has a navigation, so the substitute item is reached through
            /// SubstituteItemId alone.
            /// </summary>
            public ItemModel Item { get; set; }

            #endregion
        }

        #endregion
    }
}

/*
 * Extends the order base contract for purchase orders by adding navigation to the other, parent,
 * root and origin purchase orders and to the receipt, plus collections of entries, entry details
 * and receipt entries. Every other member repeats one from IOrderBaseModel with the same name and
 * type, and PopulateFieldData is inherited unchanged.
 */
using System;
using System.Collections.Generic;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Models;
namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
    public interface IPurchaseOrderModel : IOrderBaseModel
    {
        /// <summary>
        /// Redeclaring Id and the rest hides the base members of the same name. A class that
        /// implements them implicitly with one public property satisfies both interfaces, but an
        /// explicit implementation has to supply IOrderBaseModel.Id and IPurchaseOrderModel.Id
        /// separately.
        /// </summary>
        int Id { get; set; }
        DateTime LastUpdated { get; set; }
        string POTitle { get; set; }
        /// <summary>
        /// As in the base interface, these Column attributes sit on the interface member, and
        /// reflection does not see them on an implementing class's property.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("StoreID")]
        int StoreId { get; set; }
        int WorksheetId { get; set; }
        string PONumber { get; set; }
        PurchaseOrderStatus Status { get; set; }
        DateTime DateCreated { get; set; }
        string To { get; set; }
        string ShipTo { get; set; }
        string Requisitioner { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("ShipVia")]
        string ShipVia { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("FOBPoint")]
        string FOBPoint { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("Terms")]
        string Terms { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("TaxRate")]
        float TaxRate { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("Shipping")]
        decimal Shipping { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("Freight")]
        string Freight { get; set; }
        DateTime? RequiredDate { get; set; }
        string ConfirmingTo { get; set; }
        string Remarks { get; set; }
        int SupplierId { get; set; }
        int OtherStoreId { get; set; }
        int CurrencyId { get; set; }
        double ExchangeRate { get; set; }
        int OtherPOId { get; set; }
        int InventoryLocation { get; set; }
        bool IsPlaced { get; set; }
        DateTime? DatePlaced { get; set; }
        int BatchNumber { get; set; }
        decimal EstShipping { get; set; }
        decimal CurrentShipping { get; set; }
        decimal EstOtherFees { get; set; }
        decimal CurrentOtherFees { get; set; }
        decimal OtherFees { get; set; }
        CostDistributionMethod CostDistributionMethod { get; set; }
        int ParentPOId { get; set; }
        int RootPOId { get; set; }
        int OriginPOId { get; set; }
        string MasterPO { get; set; }
        OrderDiscrepancyStatus DiscrepancyStatus { get; set; }
        StoreModel Store { get; set; }
        SupplierModel Supplier { get; set; }
        StoreModel OtherStore { get; set; }
        CurrencyModel Currency { get; set; }
        /// <summary>
        /// These navigations pair with the int ids OtherPOId, ParentPOId, RootPOId and OriginPOId
        /// declared above; the interface does not keep each id and its object in step.
        /// </summary>
        PurchaseOrderModel OtherPO { get; set; }
        PurchaseOrderModel ParentPO { get; set; }
        PurchaseOrderModel RootPO { get; set; }
        PurchaseOrderModel OriginPO { get; set; }
        PaymentTermModel PaymentTerm { get; set; }
        PurchaserModel Purchaser { get; set; }
        /// <summary>
        /// This is a single receipt object, while the receipt entries below form a collection.
        /// </summary>
        PurchaseOrderReceiptModel PurchaseOrderReceipt { get; set; }
        /// <summary>
        /// Entries, entry details and receipt entries exist only on this interface, so code holding
        /// an IOrderBaseModel cannot reach them without a cast.
        /// </summary>
        ICollection<PurchaseOrderEntryModel> PurchaseOrderEntries { get; set; }
        ICollection<PurchaseOrderEntryDetailModel> PurchaseOrderEntryDetails { get; set; }
        ICollection<PurchaseOrderReceiptEntryModel> PurchaseOrderReceiptEntries { get; set; }

        ICollection<ChargeModel> Charges { get; set; }
        ICollection<SupplierDiscountModel> SupplierDiscounts { get; set; }
        ICollection<UoMModel> UoMs { get; set; }
        ICollection<InventoryTransferLogModel> InventoryTransferLogs { get; set; }
        /// <summary>
        /// Through an IOrderBaseModel reference these members bind to the base declarations; with
        /// implicit implementation, both resolve to the same property.
        /// </summary>
        int LinkID { get; set; }
        int RmsID { get; set; }
        OrderType DocType { get; set; }
        OrderSourceType DocSource { get; set; }
        int DocOption { get; set; }
        string Number { get; set; }
        OrderDeliveryStatus DelStatus { get; set; }
        OrderInvoiceStatus InvStatus { get; set; }
        int AllocationID { get; set; }
        int SupplierTaxID { get; set; }
        DateTime OrderDate { get; set; }
        OrderLocationType LocationType { get; set; }
        int LocationID { get; set; }
        string Reference { get; set; }
        string AddrTo { get; set; }
        int PurchaserID { get; set; }
        int ShipViaID { get; set; }
        int PayTermID { get; set; }
        InvoiceDiscountMode InvDiscMode { get; set; }
        double InvDiscValue { get; set; }
        string Comment { get; set; }
        string ExternalDocNo { get; set; }
        string SupplierDocNo { get; set; }
        string SupplierDelNo { get; set; }
        DateTime? SupplierDelDate { get; set; }
        string SupplierInvNo { get; set; }
        DateTime? SupplierInvDate { get; set; }
        decimal SupplierInvAmt { get; set; }
        string PostingComment { get; set; }
        decimal TotalAmount { get; set; }
        decimal TotalTax { get; set; }
        POType POType { get; set; }
    }
}

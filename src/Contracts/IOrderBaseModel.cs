/*
 * Defines the shared shape of an order document: header fields; links to store, supplier,
 * currency, payment term and purchaser; cost and fee amounts; parent, root and origin order ids;
 * status enums; and child collections for charges, discounts, units of measure and transfer logs.
 * Alongside text fields such as ShipVia and Terms, it carries numeric ids such as ShipViaID and
 * PayTermID. Nothing in the interface ties the two together, so each implementation keeps them
 * consistent. PopulateFieldData is its only method.
 */
using System;
using System.Collections.Generic;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Models;
namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
    public interface IOrderBaseModel
    {
        int Id { get; set; }
        DateTime LastUpdated { get; set; }
        string POTitle { get; set; }
        /// <summary>
        /// These Column attributes belong to the interface member; reflection over an implementing
        /// class's property does not return them, so an implementation must carry its own mapping
        /// for the name StoreID to apply.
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
        /// <summary>
        /// RequiredDate is nullable and may be unset, unlike DateCreated and OrderDate.
        /// </summary>
        DateTime? RequiredDate { get; set; }
        string ConfirmingTo { get; set; }
        string Remarks { get; set; }
        /// <summary>
        /// The foreign-key ids are non-nullable ints, so an order cannot hold null for an absent
        /// supplier, currency or related order.
        /// </summary>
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
        PaymentTermModel PaymentTerm { get; set; }
        PurchaserModel Purchaser { get; set; }

        ICollection<ChargeModel> Charges { get; set; }
        ICollection<SupplierDiscountModel> SupplierDiscounts { get; set; }
        ICollection<UoMModel> UoMs { get; set; }
        ICollection<InventoryTransferLogModel> InventoryTransferLogs { get; set; }

        /// <summary>
        /// A second set of document fields follows, such as Number next to PONumber and PurchaserID
        /// next to the Purchaser navigation; each is its own property, and none is derived from
        /// another here.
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

        /// <summary>
        /// Populates the properties indicated in the list of <paramref name="populatedFields"/> received.
        /// </summary>
        void PopulateFieldData(params PopulatedOrderField[] populatedFields);
        
    }
}

/*
 * Contract for an Entity Framework transfer order record that extends IOrderBaseModel with scalar
 * columns, enum states, integer id properties and navigation properties. Most integer ids sit
 * beside a same-named navigation, such as StoreId and Store, or ParentPOId and ParentPO. Four of
 * those navigations point back to TransferOrderModel, so one order can refer to other orders. The
 * collections hold the order's entries, entry details, receipt entries, charges, discounts, units
 * of measure and transfer logs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
    public interface ITransferOrderModel : IOrderBaseModel // Transfer Order
    {
        int Id { get; set; }

        DateTime LastUpdated { get; set; }

        string POTitle { get; set; }

        /// <summary>
        /// The column name differs from the property only in case: StoreID versus StoreId.
        /// </summary>
        [Column("StoreID")]
        int StoreId { get; set; }

        int WorksheetId { get; set; }

        string PONumber { get; set; }

        PurchaseOrderStatus Status { get; set; }

        DateTime DateCreated { get; set; }

        string To { get; set; }

        string ShipTo { get; set; }

        string Requisitioner { get; set; }

        [Column("ShipVia")]
        string ShipVia { get; set; }

        [Column("FOBPoint")]
        string FOBPoint { get; set; }

        [Column("Terms")]
        string Terms { get; set; }

        /// <summary>
        /// TaxRate is a float, while the money amounts below are decimal.
        /// </summary>
        [Column("TaxRate")]
        float TaxRate { get; set; }

        [Column("Shipping")]
        decimal Shipping { get; set; }

        [Column("Freight")]
        string Freight { get; set; }

        /// <summary>
        /// Nullable, so an order can have no required date.
        /// </summary>
        DateTime? RequiredDate { get; set; }
        string ConfirmingTo { get; set; }
        string Remarks { get; set; }
        int SupplierId { get; set; }

        int OtherStoreId { get; set; }

        int CurrencyId { get; set; }
        /// <summary>
        /// ExchangeRate is a double, unlike the decimal money fields.
        /// </summary>
        double ExchangeRate { get; set; }

        int OtherPOId { get; set; }
        int InventoryLocation { get; set; }
        bool IsPlaced { get; set; }
        /// <summary>
        /// Nullable, so an order can hold no placement date.
        /// </summary>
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
        /// These four links are typed to the concrete TransferOrderModel, not this interface, so
        /// any implementer must use that class for them.
        /// </summary>
        TransferOrderModel OtherPO { get; set; }
        TransferOrderModel ParentPO { get; set; }

        TransferOrderModel RootPO { get; set; }
        TransferOrderModel OriginPO { get; set; }

        PaymentTermModel PaymentTerm { get; set; }
        PurchaserModel Purchaser { get; set; }

        TransferOrderReceiptModel TransferOrderReceipt { get; set; }

        ICollection<TransferOrderEntryModel> TransferOrderEntries { get; set; }
        ICollection<TransferOrderEntryDetailModel> TransferOrderEntryDetails { get; set; }
        ICollection<TransferOrderReceiptEntryModel> TransferOrderReceiptEntries { get; set; }
        ICollection<ChargeModel> Charges { get; set; }
        ICollection<SupplierDiscountModel> SupplierDiscounts { get; set; }
        ICollection<UoMModel> UoMs { get; set; }
        ICollection<InventoryTransferLogModel> InventoryTransferLogs { get; set; }         
    }
}

/*
 * Describes one line of a sales transaction as an Entity Framework entity mapped to the
 * TransactionEntry table, with extension support from BaseExtendableModel using
 * TransactionEntryExtModel. Each row ties an item to its parent transaction by TransactionNumber
 * and records price, cost, tax, quantity and the reason codes, quantity discount and voucher that
 * applied.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("TransactionEntry")]
    public class TransactionEntryModel : BaseExtendableModel<TransactionEntryExtModel>
    {
        /// <summary>
        /// Sets every reference ID to 0 explicitly; ReturnReasonCode and Comment are left null, and
        /// TransactionTime stays null until set.
        /// </summary>
        public TransactionEntryModel()
        {
            this.StoreID = 0;
            this.ItemID = 0;
            this.SalesRepID = 0;
            this.SerialID = 0;
            this.DiscountReasonCodeID = 0;
            this.ReturnReasonCodeID = 0;
            this.TaxChangeReasonCodeID = 0;
            this.QuantityDiscountID = 0;
            this.VoucherID = 0;
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreID { get; set; }

        [ForeignKey("ItemModel.ID")]
        [Column("ItemID")]
        public int ItemID { get; set; }

        [ForeignKey("SalerRepModel.ID")]
        [Column("SalesRepID")]
        public int SalesRepID { get; set; }

        /// <summary>
        /// The property name differs from its column, so SQL written against the table must use
        /// DetailID while LINQ code uses SerialID.
        /// </summary>
        [Column("DetailID")]
        public int SerialID { get; set; }

        [ForeignKey("ReasonCodeModel.ID")]
        [Column("DiscountReasonCodeID")]
        public int DiscountReasonCodeID { get; set; }

        [ForeignKey("ReasonCodeModel.ID")]
        [Column("ReturnReasonCodeID")]
        public int ReturnReasonCodeID { get; set; }

        [ForeignKey("ReasonCodeModel.ID")]
        [Column("TaxChangeReasonCodeID")]
        public int TaxChangeReasonCodeID { get; set; }

        [ForeignKey("QuantityDiscountModel.ID")]
        [Column("QuantityDiscountID")]
        public int QuantityDiscountID { get; set; }

        [ForeignKey("VoucherModel.ID")]
        [Column("VoucherID")]
        public int VoucherID { get; set; }

        [Column("Commission")]
        public decimal Commission { get; set; }

        [Column("Cost")]
        public decimal Cost { get; set; }

        [Column("FullPrice")]
        public decimal FullPrice { get; set; }

        /// <summary>
        /// Links to the parent transaction by its TransactionNumber rather than by an ID column.
        /// </summary>
        [ForeignKey("TransactionModel.TransactionNumber")]
        [Column("TransactionNumber")]
        public int TransactionNumber { get; set; }

        [Column("Price")]
        public decimal Price { get; set; }

        [Column("PriceSource")]
        public PriceSource PriceSource { get; set; }

        /// <summary>
        /// Stored as double, so fractional quantities such as 0.5 fit, while Price and SalesTax are
        /// decimal.
        /// </summary>
        [Column("Quantity")]
        public double Quantity { get; set; }

        [Column("Taxable")]
        public bool Taxable { get; set; }

        [Column("Comment")]
        public String Comment { get; set; }

        [Column("SalesTax")]
        public decimal SalesTax { get; set; }

        [Column("ItemType")]
        public ItemType ItemType { get; set; }

        [Column("ComputedQuantity")]
        public double ComputedQuantity { get; set; }

        [Column("TransactionTime")]
        public DateTime? TransactionTime { get; set; }

        [Column("IsAddMoney")]
        public bool IsAddMoney { get; set; }

        /// <summary>
        /// Carries no ForeignKey attribute; its name plus ID spells ReturnReasonCodeID, which is
        /// how naming conventions pair it with that key, and it is the only reason code here with a
        /// navigation.
        /// </summary>
        public ReasonCodeModel ReturnReasonCode { get; set; }
    }

}

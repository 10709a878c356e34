/*
 * Maps a row of the Coupon table: the coupon's number, value and discount type, the account and
 * transaction it relates to, its issue and validity dates, its redemption state, and how and where
 * it applies. The constructor fills the string and enum defaults, and every other property keeps
 * its type's default. Unlike the other models here, it derives from BaseModel.
 */
using MELDADEX.Store.Core.EntityFramework.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("Coupon")]
    public class CouponModel : BaseModel
    {
        /// <summary>
        /// AccountNumber is not assigned here, so it is null on a new instance while CouponNumber
        /// and ApplicationCode start empty. ApplicationScope keeps its enum's zero value, and
        /// CouponValue, TransactionNumber and the store ids start at 0.
        /// </summary>
        public CouponModel()
        {
            CouponNumber = "";
            DiscountType = CouponDiscountType.CashDiscount;
            MultiUse = false;
            ApplicationMethod = CouponApplicationMethod.Discount;
            ApplicationCode = "";
            MaxCount = 0;

        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [ForeignKey("Customer.AccountNumber")]
        [Column("AccountNumber")]
        public string AccountNumber { get; set; }

        [Column("CouponNumber")]
        public string CouponNumber { get; set; }

        [ForeignKey("TransactionModel.TransactionNumber")]
        [Column("TransactionNumber")]
        public int TransactionNumber { get; set; }

        [Column("CouponValue")]
        public decimal CouponValue { get; set; }

        [Column("DiscountType")]
        public CouponDiscountType DiscountType { get; set; }

        /// <summary>
        /// IssuedOn, ValidFrom, ValidThrough, RedeemedOn and LastUpdate are nullable and start
        /// null.
        /// </summary>
        [Column("IssuedOn")]
        public DateTime? IssuedOn { get; set; }

        [ForeignKey("Store")]
        [Column("IssuedAtStoreID")]
        public int IssuedAtStoreId { get; set; }

        [Column("ValidFrom")]
        public DateTime? ValidFrom { get; set; }

        [Column("ValidThrough")]
        public DateTime? ValidThrough { get; set; }

        [Column("MultiUse")]
        public bool MultiUse { get; set; }

        /// <summary>
        /// IsRedeemed starts false and RedeemedOn null; nothing in this class ties the two
        /// together.
        /// </summary>
        [Column("IsRedeemed")]
        public bool IsRedeemed { get; set; }

        [Column("RedeemedOn")]
        public DateTime? RedeemedOn { get; set; }

        [ForeignKey("Store")]
        [Column("RedeemedAtStoreID")]
        public int RedeemedAtStoreID { get; set; }

        [ForeignKey("Transaction")]
        [Column("RedeemedTransactionNumber")]
        public int RedeemedTransactionNumber { get; set; }

        [Column("ApplicationMethod")]
        public CouponApplicationMethod ApplicationMethod { get; set; }

        /// <summary>
        /// Coupon scope can be either - Transaction or Item
        /// </summary>
        [Column("ApplicationScope")]
        public CouponApplicationScope ApplicationScope { get; set; }

        /// <summary>
        /// Can be Item number, Department number, StoreID, Tender code or period number
        /// </summary>
        [Column("ApplicationCode")]
        public string ApplicationCode { get; set; }

        /// <summary>
        /// The maximum number of coupons of this kind to be issued during a transaction.
        /// </summary>
        [Column("MaxCount")]
        public int MaxCount { get; set; }

        [Column("LastUpdate")]
        public DateTime? LastUpdate { get; set; }

        /// <summary>
        /// Customer is not set by the constructor and starts null.
        /// </summary>
        public CustomerModel Customer { get; set; }
    }
}

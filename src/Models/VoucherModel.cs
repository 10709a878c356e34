using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>Voucher named VoucherModel</summary>
    [Table("Voucher")]
    public class VoucherModel : CommonModel
    {
        /// <summary>VoucherModel ctor</summary>
        public VoucherModel()
        {
            // Every field except ExpirationDate gets a value here. ExpirationDate stays null, so a
            // new voucher has no expiration date until one is set.
            this.StoreId = 0;
            this.Number = "";
            this.ItemId = 0;
            // Balance is a decimal that starts at zero, so a new voucher holds no value until a
            // balance is assigned.
            this.Balance = decimal.Zero;
            this.VoucheronlineId = 0;
        }

        /// <summary>Returns the VoucherModel.Id</summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        /// <summary>Gets and Sets the VoucherModel.Number</summary>
        [Column("Number")]
        public string Number { get; set; }

        /// <summary>Gets and Sets the VoucherModel.ExpirationDate</summary>
        [Column("ExpirationDate")]
        public DateTime? ExpirationDate { get; set; }

        /// <summary>Gets and Sets the VoucherModel.StoreId</summary>
        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        /// <summary>Gets and Sets the VoucherModel.VoucheronlineId</summary>
        [Column("voucheronlineID")]
        public int VoucheronlineId { get; set; }

        /// <summary>Gets and Sets the VoucherModel.ItemId</summary>
        [ForeignKey("ItemModel.ID")]
        [Column("ItemID")]
        public int ItemId { get; set; }

        /// <summary>Gets and Sets the VoucherModel.Balance</summary>
        [Column("Balance")]
        public decimal Balance { get; set; }

        /// <summary>Gets and Sets the VoucherModel.Store</summary>
        public StoreModel Store { get; set; }
        
        /// <summary>Gets and Sets the VoucherModel.Item</summary>
        public ItemModel Item { get; set; }
    }
}

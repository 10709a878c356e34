using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// This is a serial number row. A new instance starts as Available with all three number
    /// strings empty.
    /// </summary>
    [Table("Serial")]
    public class SerialModel : CommonModel
    {
        /// <summary>
        /// ItemId is not assigned here and stays 0 until an item is linked. Every other field gets
        /// an explicit start value.
        /// </summary>
        public SerialModel()
        {
            // HQID is marked obsolete but still has a column mapping, so it is still written. It
            // is set to 0 here.
            this.HQID = 0;
            // This uses local time at construction, not at save.
            this.LastUpdated = DateTime.Now;
            this.SerialNumber2 = "";
            this.SerialNumber3 = "";
            this.StoreId = 0;
            this.TransactionEntryId = 0;
            this.SerialNumber = "";
            this.Status = SerialNumberStatus.Available;
        }
        /// <summary>Returns the SerialModel.Id</summary>
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        /// <summary>Gets and Sets the SerialModel.LastUpdated</summary>
        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; }

        /// <summary>Gets and Sets the SerialModel.HQId</summary>
        [Column("HQID")]
        [Obsolete("not used")]
        public int HQID { get; set; }

        /// <summary>Gets and Sets the SerialModel.SerialNumber</summary>
        [Column("SerialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>Gets and Sets the SerialModel.SerialNumber2</summary>
        [Column("SerialNumber2")]
        public string SerialNumber2 { get; set; }

        /// <summary>Gets and Sets the SerialModel.SerialNumber3</summary>
        [Column("SerialNumber3")]
        public string SerialNumber3 { get; set; }

        /// <summary>Gets and Sets the SerialModel.StoreId</summary>
        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        /// <summary>Gets and Sets the SerialModel.TransactionEntryId</summary>
        [ForeignKey("TransactionEntryModel.ID")]
        [Column("TransactionEntryID")]
        public int TransactionEntryId { get; set; }

        /// <summary>Gets and Sets the SerialModel.ItemId</summary>
        [ForeignKey("ItemModel.ID")]
        [Column("ItemID")]
        public int ItemId { get; set; }

       
        /// <summary>Gets and Sets the SerialModel.Status</summary>
        [Column("Status")]
        public SerialNumberStatus Status { get; set; }

        /// <summary>Gets and Sets the SerialModel.Store</summary>
        public StoreModel Store { get; set; }

        /// <summary>Gets and Sets the SerialModel.Item</summary>
        public ItemModel Item { get; set; }
    }
}

/*
 * Maps one row of the Store table: the generated ID, code, name, address, phone and fax fields,
 * and the ParentStoreID of another store. The remaining properties are objects and collections
 * with no column mapping.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// A store of the chain. ParentStore, Configuration and the collections are only filled when
    /// StoreService is asked for them.
    /// </summary>
    [Table("Store")]
    public class StoreModel : SynchronizableModel
    {
        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("StoreCode")]
        public string StoreCode { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Address1")]
        public string Address1 { get; set; }

        [Column("Address2")]
        public string Address2 { get; set; }

        [Column("City")]
        public string City { get; set; }

        [Column("State")]
        public string State { get; set; }

        [Column("Zip")]
        public string Zip { get; set; }

        [Column("PhoneNumber")]
        public string PhoneNumber { get; set; }

        [Column("FaxNumber")]
        public string FaxNumber { get; set; }

        /// <summary>
        /// Declared as int rather than int?, so it is 0 unless set and cannot hold null for a store
        /// without a parent.
        /// </summary>
        [ForeignKey("StoreModel.ID")]
        [Column("ParentStoreID")]
        public int ParentStoreId { get; set; }
        /// <summary>
        /// Refers to a row of this same Store table, namely the one whose ID equals ParentStoreId.
        /// </summary>
        public StoreModel ParentStore { get; set; }

        public ConfigurationModel Configuration { get; set; }

        /// <summary>
        /// Unlike MessageModel.Items, none of these collections has an initializer. On a new store
        /// each is null, and adding to one throws NullReferenceException until a collection is
        /// assigned.
        /// </summary>
        public ICollection<SerialModel> Serials { get; set; }
        public ICollection<CashierModel> Cashiers { get; set; }
        public ICollection<CouponModel> Coupons { get; set; }
        public ICollection<CustomerModel> Customers { get; set; }
        public ICollection<MessageModel> Messages { get; set; }
        public ICollection<ReceiptModel> Receipts { get; set; }
        public ICollection<RegisterModel> Registers { get; set; }
        public ICollection<SalesRepModel> SalesReps { get; set; }
        public ICollection<ShippingModel> Shippings { get; set; }
        public ICollection<ShipToModel> ShipTos { get; set; }
        public ICollection<TaxEntryModel> TaxEntries { get; set; }
        public ICollection<TimeCardModel> TimeCards { get; set; }
        public ICollection<VoucherModel> Vouchers { get; set; }
    }
}

/*
 * Maps a row of the ShipTo table: a name, company and postal address with email, phone and fax,
 * tied to a customer and a store through ids and navigation properties. The constructor sets every
 * string to empty and every id to 0.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    [Table("ShipTo")]
    public class ShipToModel : CommonModel
    {
        /// <summary>
        /// The Obsolete HQID also gets 0 here, and LastUpdated gets the local time of construction.
        /// </summary>
        public ShipToModel()
        {
            Address = "";
            Address2 = "";
            City = "";
            Company = "";
            Country = "";
            CustomerId = 0;
            HQID = 0;
            // Stamped with local DateTime.Now when the object is built; a value assigned later,
            // such as one loaded from a row, replaces it.
            LastUpdated = DateTime.Now;
            Name = "";
            State = "";
            StoreId = 0;
            Zip = "";
            EmailAddress = "";
            PhoneNumber = "";
            FaxNumber = "";
        }

        [Key]
        [Column("ID", TypeName = "identity")]
        public int Id { get; set; }

        [Column("Address")]
        public string Address { get; set; }

        [Column("Address2")]
        public string Address2 { get; set; }

        [Column("City")]
        public string City { get; set; }

        [Column("Company")]
        public string Company { get; set; }

        [Column("Country")]
        public string Country { get; set; }

        [ForeignKey("CustomerModel.ID")]
        [Column("CustomerID")]
        public int CustomerId { get; set; }

        [Obsolete("not used")]
        [Column("HQID")]
        public int HQID { get; set; }

        [Column("LastUpdated")]
        public DateTime LastUpdated { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("State")]
        public string State { get; set; }

        [ForeignKey("StoreModel.ID")]
        [Column("StoreID")]
        public int StoreId { get; set; }

        [Column("Zip")]
        public string Zip { get; set; }

        /// <summary>
        /// EmailAddress and PhoneNumber carry format-validation attributes that apply only when
        /// data-annotation validation runs; FaxNumber has none.
        /// </summary>
        [EmailAddress]
        [Column("EmailAddress")]
        public string EmailAddress { get; set; }

        [Phone]
        [Column("PhoneNumber")]
        public string PhoneNumber { get; set; }

        [Column("FaxNumber")]
        public string FaxNumber { get; set; }

        /// <summary>
        /// Customer and Store are not set by the constructor and start null; CustomerId and StoreId
        /// hold the matching ids.
        /// </summary>
        public CustomerModel Customer { get; set; }
        public StoreModel Store { get; set; }
    }
}

/*
 * Builds a plain seven-field address by copying Address1, Address2, State, Zip, City, Phone and
 * Fax from a supplier, the store configuration, a customer or a store. Each constructor reads its
 * source once, so later edits to the source are not reflected. There is no parameterless
 * constructor, so every instance is built from one of these four sources.
 */
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    public class AddressModel
    {
        /// <summary>
        /// A null supplier throws NullReferenceException at the first property read, and the same
        /// holds for each constructor here.
        /// </summary>
        public AddressModel(SupplierModel supplier)
        {
            Address1 = supplier.Address1;
            Address2 = supplier.Address2;
            State = supplier.State;
            Zip = supplier.Zip;
            City = supplier.City;
            Phone = supplier.PhoneNumber;
            Fax = supplier.FaxNumber;
        }
        /// <summary>
        /// Configuration fields carry a Store prefix, from StoreAddress1 to StoreFax, and map onto
        /// the same seven properties.
        /// </summary>
        public AddressModel(ConfigurationModel configuration)
        {
            Address1 = configuration.StoreAddress1;
            Address2 = configuration.StoreAddress2;
            State = configuration.StoreState;
            Zip = configuration.StoreZip;
            City = configuration.StoreCity;
            Phone = configuration.StorePhone;
            Fax = configuration.StoreFax;
        }
        /// <summary>
        /// The customer's first address line comes from its Address property, not from Address1 as
        /// on the other sources.
        /// </summary>
        public AddressModel(CustomerModel customer)
        {
            Address1 = customer.Address;
            Address2 = customer.Address2;
            State = customer.State;
            Zip = customer.Zip;
            City = customer.City;
            Phone = customer.PhoneNumber;
            Fax = customer.FaxNumber;
        }

        public AddressModel(StoreModel store)
        {
            Address1 = store.Address1;
            Address2 = store.Address2;
            State = store.State;
            Zip = store.Zip;
            City = store.City;
            Phone = store.PhoneNumber;
            Fax = store.FaxNumber;
        }

        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
    }
}

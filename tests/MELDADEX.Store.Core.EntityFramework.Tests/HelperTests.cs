/*
 * Tests the model helper extensions. CopyFrom and MapTo copy properties by name between model
 * types. ToDataTable turns a list of models into a DataTable. Smaller extensions cover
 * conversions, iteration and address blocks. Only the ToDataTable test touches the database, and
 * it does so by building a proxy on the shared connection string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    [Collection("store database")]
    public class HelperTests
    {
        private readonly StoreDatabase _db;

        public HelperTests(StoreDatabase db)
        {
            _db = db;
        }

        /// <summary>
        /// Returns a new payment term on each call, with a value in every column the tests read, so
        /// no test can change another's input.
        /// </summary>
        private static ARPaymentTermModel Term()
        {
            return new ARPaymentTermModel { ID = 4, Code = "J9-NET30", Name = "Net 30", DateDueType = PaymentTermsDateDue.Invoice, GracePeriod = 5, MinimumPayment = 12.5m };
        }

        // J9: copy a customer into a new A/R account, as ARService opens one.
        [Fact]
        public void CopyFromTakesMatchingPropertiesButNotIgnoredOnesAndRenewsSyncGuid()
        {
            var account = new ARAccountModel();
            // CopyFrom goes between different types: the customer's Id lands in the account's ID.
            account.CopyFrom(new CustomerModel { Id = 7, FirstName = "Ada", CreditLimit = 300m, CustomDate1 = new DateTime(2021, 5, 6) });

            Assert.Equal(7, account.ID);
            Assert.Equal("Ada", account.FirstName);
            Assert.Equal(300m, account.CreditLimit);
            // CustomDate1 is set on the customer but stays null on the account, so CopyFrom skips
            // that property.
            Assert.Null(account.CustomDate1);

            var copy = new ARAccountModel();
            copy.CopyFrom(account);
            Assert.Equal("Ada", copy.FirstName);
            // Even a copy between two accounts gets a new SyncGuid rather than the source's.
            Assert.NotEqual(account.SyncGuid, copy.SyncGuid);
        }

        // J9: MapTo clones by name into another type, converting where it can.
        [Fact]
        public void MapToClonesByNameIntoAnotherType()
        {
            var term = Term();
            var extended = term.MapTo<ARPaymentTermExtendModel>();

            Assert.Equal("J9-NET30", extended.Code);
            Assert.Equal(PaymentTermsDateDue.Invoice, extended.DateDueType);
            Assert.Equal(12.5m, extended.MinimumPayment);
            // Unlike CopyFrom, MapTo keeps the SyncGuid of its source.
            Assert.Equal(term.SyncGuid, extended.SyncGuid);

            Assert.Equal(5, DataMapperExtension.ChangeType<int?>("5"));
            // ChangeType to int? parses "5" as 5 and turns null into null without throwing.
            Assert.Null(DataMapperExtension.ChangeType<int?>(null));
        }

        // J9: ToDataTable takes the [Column] names, leaves out identity, timestamp and (not Central-aware)
        // SyncGuid columns, and keeps each value under its own column.
        [Fact]
        public void ToDataTableKeepsColumnsAndValuesAligned()
        {
            // Constructing a proxy makes this connection string the library's current one, which
            // ToDataTable is expected to rely on. The instance itself is not kept.
            new MELDADEXStoreEntityFramework(_db.ConnectionString);
            var table = new List<ARPaymentTermModel> { Term() }.ToDataTable();
            var columns = table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName).ToList();

            Assert.DoesNotContain("ID", columns);
            Assert.DoesNotContain("DBTimeStamp", columns);
            Assert.DoesNotContain("SyncGuid", columns);
            // The enum column DateDueType is typed int in the table, not as the enum.
            Assert.Equal(typeof(int), table.Columns["DateDueType"].DataType);
            var row = Assert.Single(table.Rows.Cast<System.Data.DataRow>());
            Assert.Equal("J9-NET30", row["Code"]);
            Assert.Equal(5, row["GracePeriod"]);
            Assert.Equal(12.5m, row["MinimumPayment"]);

            // Naming ID as required puts the identity column back with its value 4, while
            // DBTimeStamp stays out.
            var required = new List<ARPaymentTermModel> { Term() }.ToDataTableWithRequiredFields(new List<string> { "ID", "Code" });
            Assert.Equal(4, required.Rows[0]["ID"]);
            Assert.Equal("J9-NET30", required.Rows[0]["Code"]);
            Assert.False(required.Columns.Contains("DBTimeStamp"));
        }

        // J9: conversions, Each, and an address block as the order printouts build it.
        [Fact]
        public void ConvertEachAndAddressFormat()
        {
            // Null and the empty string both become 0, and a long holding 42 converts to the int
            // 42.
            Assert.Equal(0, ((object)null).ToInt());
            Assert.Equal(0, "".ToInt());
            Assert.Equal(42, ((object)42L).ToInt());
            Assert.Equal((short)7, "7".ToShort());
            Assert.Equal("@Code", "Code".ToSqlParam());
            // The format is yyyyMMddHHmmss: 5 March 2024 at 14:06:09 gives 20240305140609.
            Assert.Equal("20240305140609", new DateTime(2024, 3, 5, 14, 6, 9).ConvertToString());

            var seen = new List<int>();
            new[] { 1, 2, 3 }.Each(seen.Add);
            Assert.Equal(new[] { 1, 2, 3 }, seen);

            var supplier = new SupplierModel { Address1 = "1 Main St", Address2 = "", City = "Austin", State = "TX", Zip = "", PhoneNumber = "555-0100", FaxNumber = "" };
            // Empty Address2 and Zip add no text. City and state join as Austin, TX, and the block
            // ends with a blank line before the contact line.
            Assert.Equal("Acme\r\n1 Main St\r\nAustin, TX\r\nPhone: 555-0100\r\n\r\nContact: Bo", "Acme".Address("Bo", new AddressModel(supplier)));
            supplier.Address2 = "Suite 4";
            supplier.Zip = "73301";
            supplier.Address1 = new string('x', 300);
            // A 300-character Address1 makes the block longer than 255 characters, and the result
            // is cut to exactly 255.
            Assert.Equal(255, "Acme".Address(null, new AddressModel(supplier)).Length);
        }
    }
}

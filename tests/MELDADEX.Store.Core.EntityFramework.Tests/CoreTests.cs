/*
 * Integration tests for the proxy and its services: cached service instances, the shared
 * connection string, and default constraints read from the schema. Further tests cover ignored
 * columns, detection of a central database by its view, ad-hoc SQL, and a basic item round trip.
 * IgnoreFields and the current connection string outlast a single call, so the tests that change
 * them restore them before finishing.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Models;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    [Collection("store database")]
    public class CoreTests
    {
        private readonly StoreDatabase _db;

        public CoreTests(StoreDatabase db)
        {
            _db = db;
        }

        // J1: connect and obtain services.
        [Fact]
        public void ProxyHandsBackOneCachedServiceAndReadsTheSchemaDefaults()
        {
            var proxy = new MELDADEXStoreEntityFramework(_db.ConnectionString);

            // Each service property hands back one cached instance per proxy, so repeated access
            // yields the same object.
            Assert.Same(proxy.ItemService, proxy.ItemService);
            Assert.Same(proxy.CustomerService, proxy.CustomerService);
            // Constructing a proxy sets the static connection string, so it equals this proxy's
            // string.
            Assert.Equal(_db.ConnectionString, MELDADEXStoreEntityFramework.ConnectionStringInstance);

            // Default constraints for the Alias table come back with their SQL definitions as
            // text, with the parentheses around the values.
            var defaults = MELDADEXStoreAppSetting.Instance.GetDefaultConstrains("Alias");
            Assert.Equal("('')", defaults.Single(d => d.ColumnName == "Alias").Definition);
            Assert.Equal("((0))", defaults.Single(d => d.ColumnName == "ItemID").Definition);
        }

        // J1: IgnoreFields leaves the named columns out of the SQL built afterwards, also for a model
        // written before the call, and a column no longer named is written again.
        [Fact]
        public void IgnoreFieldsDropsAColumnFromTheGeneratedSql()
        {
            var proxy = new MELDADEXStoreEntityFramework(_db.ConnectionString);
            proxy.DepartmentService.Create(new DepartmentModel { Code = "J1-IGN-1", Name = "Early" });
            try
            {
                // IgnoreFields replaces the whole ignored set, so the call in finally, naming only
                // SyncGuid, writes Name again; finally keeps that reset even if the create throws.
                proxy.IgnoreFields("SyncGuid", "Name");
                proxy.DepartmentService.Create(new DepartmentModel { Code = "J1-IGN-2", Name = "Late ignore" });
            }
            finally
            {
                proxy.IgnoreFields("SyncGuid");
            }
            proxy.DepartmentService.Create(new DepartmentModel { Code = "J1-IGN-3", Name = "Written again" });

            // Name was left out of the insert, so the stored value is empty rather than "Late
            // ignore".
            Assert.Equal("", _db.Scalar("SELECT Name FROM Department WHERE Code = 'J1-IGN-2'"));
            Assert.Equal("Written again", _db.Scalar("SELECT Name FROM Department WHERE Code = 'J1-IGN-3'"));
        }

        // J2: Central-aware detection follows the GetSyncGuidView view.
        [Fact]
        public void IsCentralAwareOnlyWhereGetSyncGuidViewExists()
        {
            // The shared test database has no GetSyncGuidView, so the proxy is not central-aware.
            Assert.False(new MELDADEXStoreEntityFramework(_db.ConnectionString).IsCentralAware);

            // Create builds a second database and returns its connection string; Scalar with that
            // string runs the view script there.
            string central = _db.Create("central.db");
            _db.Scalar("CREATE VIEW GetSyncGuidView AS SELECT ID, SyncGuid FROM Item", central);
            try
            {
                Assert.True(new MELDADEXStoreEntityFramework(central).IsCentralAware);
            }
            finally
            {
                // The last proxy constructed decides the library's current connection string.
                new MELDADEXStoreEntityFramework(_db.ConnectionString);
            }
        }

        // J3: ad-hoc SQL and multi-mapping through a service.
        [Fact]
        public void AdHocSqlRunsThroughAService()
        {
            var proxy = _db.Proxy;
            var department = new DepartmentModel { Code = "J3-DEP", Name = "Kitchen" };
            int departmentId = proxy.DepartmentService.Create(department);
            int itemId = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J3-ITEM", Description = "Kettle", DepartmentId = departmentId });

            var count = proxy.ItemService.ExecuteScalar("SELECT COUNT(*) FROM Item WHERE DepartmentID = @Dep", CommandType.Text,
                new[] { new SqlParameter("@Dep", departmentId) });
            Assert.Equal(1, System.Convert.ToInt32(count));

            // The lowercase code still finds "J3-ITEM", so the match follows a case-insensitive
            // database comparison.
            var found = proxy.ItemService.FindBy<ItemModel>("ItemLookupCode = @Code", new { Code = "j3-item" });
            Assert.Equal(itemId, Assert.Single(found).Id);

            // The row splits on the second Id column, filling item then department for the map
            // function.
            var pairs = proxy.ItemService.Query<ItemModel, DepartmentModel, string>(
                "SELECT I.ID AS Id, I.Description, D.ID AS Id, D.Name FROM Item I INNER JOIN Department D ON D.ID = I.DepartmentID WHERE I.ID = @ItemId",
                (item, dep) => item.Description + "/" + dep.Name, new { ItemId = itemId });
            Assert.Equal("Kettle/Kitchen", Assert.Single(pairs));

            int orderId = proxy.PurchaseOrderService.Create(new PurchaseOrderModel { PONumber = "J3-PO", To = "Back room" });
            // SelectCommand builds a select over the purchase order table; the new order is picked
            // out by id from all rows returned.
            var orders = proxy.PurchaseOrderService.QueryBy<PurchaseOrderModel>(SqlBuilder.SelectCommand<PurchaseOrderModel>());
            Assert.Equal("Back room", orders.Single(o => o.Id == orderId).To);
        }

        // J10: an item is created, read back, refused a second time under the same code, and deleted.
        [Fact]
        public void ItemIsCreatedReadBackRefusedAsDuplicateAndDeleted()
        {
            var items = _db.Proxy.ItemService;
            // Price is a decimal, and 12.5m is expected back unchanged.
            int id = items.Create(new ItemModel { ItemLookupCode = "J10-A", Description = "Teapot", Price = 12.5m });

            var read = items.Get(id);
            Assert.Equal("J10-A", read.ItemLookupCode);
            Assert.Equal(12.5m, read.Price);

            // A second item with the same lookup code is refused by the unique constraint.
            Assert.Throws<UniqueConstraintException>(() => items.Create(new ItemModel { ItemLookupCode = "J10-A", Description = "Other" }));

            Assert.Equal(1, items.Delete(id));
            Assert.Null(items.Get(id));
        }
    }
}

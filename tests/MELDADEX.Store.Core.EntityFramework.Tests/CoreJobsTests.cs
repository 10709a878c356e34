/*
 * Integration tests for service hooks, ad-hoc SQL and multi-mapping. The hook tests attach
 * before-hooks that cancel a write, then after-hooks that record what the database holds when they
 * fire. The ad-hoc tests run raw SQL and parameter objects through a service and map the rows onto
 * models. The multi-mapping test splits each joined row into several models. Tests that set hooks
 * build their own proxy so the hooks stay off the fixture's shared one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Models;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    [Collection("store database")]
    public class CoreJobsTests
    {
        /// <summary>
        /// Shared collection fixture; supplies the connection string, the shared proxy and direct
        /// SQL access through Scalar.
        /// </summary>
        private readonly StoreDatabase _db;

        public CoreJobsTests(StoreDatabase db)
        {
            _db = db;
        }

        /// <summary>
        /// Counts rows by joining table and where into SQL text with no parameters, so callers pass
        /// only literal fragments; the scalar result is converted to int.
        /// </summary>
        private int Count(string table, string where)
        {
            return System.Convert.ToInt32(_db.Scalar("SELECT COUNT(*) FROM " + table + " WHERE " + where));
        }

        // J5: a cancelling before-hook stops the item write; the after-hooks fire once the row is written.
        [Fact]
        public void ItemHooksCancelTheWriteOrFireAfterIt()
        {
            // A separate proxy keeps these hooks off the shared proxy's cached ItemService.
            var items = new MELDADEXStoreEntityFramework(_db.ConnectionString).ItemService;
            var seen = new List<string>();
            // One handler cancels each before-hook in turn: create, update and delete.
            CancelEventHandler cancel = (s, e) => e.Cancel = true;

            items.Event_CreateBefore = cancel;
            // A cancelled create returns 0 instead of an id, and the count confirms no row was
            // written.
            Assert.Equal(0, items.Create(new ItemModel { ItemLookupCode = "J5-ITEM", Description = "Cup" }));
            Assert.Equal(0, Count("Item", "ItemLookupCode = 'J5-ITEM'"));
            items.Event_CreateBefore = null;

            // The hook counts rows inside the callback, so "created 1" shows the row already
            // exists when Event_Created fires; the sender is the model being written.
            items.Event_Created = (m, e) => seen.Add("created " + Count("Item", "ItemLookupCode = '" + ((ItemModel)m).ItemLookupCode + "'"));
            int id = items.Create(new ItemModel { ItemLookupCode = "J5-ITEM", Description = "Cup" });

            var item = items.Get(id);
            item.Description = "Mug";
            items.Event_UpdateBefore = cancel;
            // A cancelled update returns 0, and reading back shows the stored description is still
            // "Cup".
            Assert.Equal(0, items.Update(item));
            Assert.Equal("Cup", items.Get(id).Description);
            items.Event_UpdateBefore = null;
            // Reading the item again inside the hook returns "Mug", so Event_Updated fires after
            // the new value is saved.
            items.Event_Updated = (m, e) => seen.Add("updated " + items.Get(((ItemModel)m).Id).Description);
            Assert.Equal(1, items.Update(item));

            items.Event_DeleteBefore = cancel;
            Assert.Equal(0, items.Delete(id));
            Assert.NotNull(items.Get(id));
            items.Event_DeleteBefore = null;
            // A count of 0 inside the hook shows Event_Deleted fires after the row is removed.
            items.Event_Deleted = (m, e) => seen.Add("deleted " + Count("Item", "ID = " + ((ItemModel)m).Id));
            Assert.Equal(1, items.Delete(id));

            // Each after-hook ran once, in create, update, delete order.
            Assert.Equal(new[] { "created 1", "updated Mug", "deleted 0" }, seen);
        }

        // J5: a department delete by code hands its hooks the matched list; a cancel keeps every department.
        [Fact]
        public void DepartmentDeleteByCodeHooksReceiveTheMatchedList()
        {
            var departments = new MELDADEXStoreEntityFramework(_db.ConnectionString).DepartmentService;
            departments.Create(new DepartmentModel { Code = "J5-DEP-A", Name = "J5 Garden" });
            departments.Create(new DepartmentModel { Code = "J5-DEP-B", Name = "J5 Garden tools" });
            object before = null, after = null;

            departments.Event_DeleteBefore = (s, e) => { before = s; e.Cancel = true; };
            // The code passed to Delete works as a LIKE pattern, so "J5-DEP-%" matches both
            // departments.
            Assert.Equal(0, departments.Delete("J5-DEP-%"));
            // The before-hook's sender is the list of matched models rather than a single model,
            // here two departments.
            Assert.Equal(2, Assert.IsAssignableFrom<IList<DepartmentModel>>(before).Count);
            Assert.Equal(2, Count("Department", "code LIKE 'J5-DEP-%'"));

            departments.Event_DeleteBefore = null;
            departments.Event_Deleted = (s, e) => after = s;
            // Without the cancel, the delete returns 2, one per matched department, and the
            // after-hook gets the same two-item list.
            Assert.Equal(2, departments.Delete("J5-DEP-%"));
            Assert.Equal(2, Assert.IsAssignableFrom<IList<DepartmentModel>>(after).Count);
            Assert.Equal(0, Count("Department", "code LIKE 'J5-DEP-%'"));
        }

        // J3: ad-hoc writes and reads through a service, with the Async twins that take a parameters object.
        [Fact]
        public async Task AdHocWritesAndReadsThroughAService()
        {
            var service = _db.Proxy.DepartmentService;
            // ExecuteNonQuery with a command type and SqlParameter array returns the affected row
            // count, here one insert.
            Assert.Equal(1, service.ExecuteNonQuery("INSERT INTO Department (Name, code) VALUES (@Name, @Code)", CommandType.Text,
                new[] { new SqlParameter("@Name", "Bakery"), new SqlParameter("@Code", "J3-ADHOC") }));
            // The async overload taking only SQL text runs the statement as plain text.
            Assert.Equal(1, await service.ExecuteNonQueryAsync("UPDATE Department SET Name = 'Bread' WHERE code = 'J3-ADHOC'"));

            // Columns are mapped onto model properties by name, so ID and code are aliased to Id
            // and Code.
            var read = service.ExecuteReader<DepartmentModel>("SELECT ID AS Id, Name, code AS Code FROM Department WHERE code = @Code", CommandType.Text,
                new[] { new SqlParameter("@Code", "J3-ADHOC") });
            int id = Assert.Single(read).Id;
            Assert.Equal("Bread", read[0].Name);

            // The query omits Code, so only Id and Name are filled on the results.
            const string byCode = "SELECT ID AS Id, Name FROM Department WHERE code = @Code";
            // These calls take an anonymous object whose property names match the @ parameters,
            // here Code for @Code.
            Assert.Equal(id, Assert.Single(service.QueryBy<DepartmentModel>(byCode, new { Code = "J3-ADHOC" })).Id);
            Assert.Equal(id, Assert.Single(await service.QueryByAsync<DepartmentModel>(byCode, new { Code = "J3-ADHOC" })).Id);
            // FindByAsync and GetByFilterAsync take only a where fragment; the service supplies
            // the rest of the query.
            Assert.Equal(id, Assert.Single(await service.FindByAsync<DepartmentModel>("code = @Code", new { Code = "J3-ADHOC" })).Id);
            Assert.Equal(id, Assert.Single(await service.GetByFilterAsync<DepartmentModel>("code = @Code", new { Code = "J3-ADHOC" })).Id);
            Assert.Equal(id, Assert.Single(await service.GetListAsync<DepartmentModel>(byCode, new { Code = "J3-ADHOC" })).Id);

            Assert.Equal(1, service.Remove<DepartmentModel>("DELETE Department WHERE code = @Code", new { Code = "J3-ADHOC" }));
            int other = service.Create(new DepartmentModel { Code = "J3-ADHOC-2", Name = "Deli" });
            // SqlBuilder.Delete builds the delete statement for the second department, and running
            // it removes one row.
            Assert.Equal(1, service.ExecuteNonQuery(SqlBuilder.Delete<DepartmentModel>(other, -3)));
            // Both ad-hoc departments are gone, so the LIKE query returns nothing.
            Assert.Empty(await service.ExecuteReaderAsync<DepartmentModel>("SELECT ID AS Id FROM Department WHERE code LIKE 'J3-ADHOC%'"));
        }

        // J3: rows split on Id into three objects, and the Async multi-mappers.
        [Fact]
        public async Task MultiMappingSplitsEachRowOnId()
        {
            var proxy = _db.Proxy;
            int departmentId = proxy.DepartmentService.Create(new DepartmentModel { Code = "J3-MM-DEP", Name = "Tools" });
            int categoryId = proxy.CategoryService.Create(new CategoryModel { Code = "J3-MM-CAT", Name = "Saws", DepartmentId = departmentId });
            int itemId = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J3-MM-ITEM", Description = "Hacksaw", DepartmentId = departmentId, CategoryId = categoryId });
            // Each model starts at a column named Id, which is where a row is split: item, then
            // category, then department.
            const string sql = "SELECT I.ID AS Id, I.Description, C.ID AS Id, C.Name, D.ID AS Id, D.Name FROM Item I"
                + " INNER JOIN Category C ON C.ID = I.CategoryID INNER JOIN Department D ON D.ID = I.DepartmentID WHERE I.ID = @ItemId";

            // The last type argument is the result type; the map function joins the three models
            // into one string per row.
            var rows = proxy.ItemService.Query<ItemModel, CategoryModel, DepartmentModel, string>(sql,
                (i, c, d) => i.Description + "/" + c.Name + "/" + d.Name, new { ItemId = itemId });
            Assert.Equal("Hacksaw/Saws/Tools", Assert.Single(rows));

            var pairs = await proxy.ItemService.QueryAsync<ItemModel, CategoryModel, string>(
                "SELECT I.ID AS Id, I.Description, C.ID AS Id, C.Name FROM Item I INNER JOIN Category C ON C.ID = I.CategoryID WHERE I.ID = @ItemId",
                (i, c) => i.Id + "/" + c.Id, new { ItemId = itemId });
            Assert.Equal(itemId + "/" + categoryId, Assert.Single(pairs));

            // GetByFilterAsync also accepts full SQL with a map function; here it returns only the
            // department id.
            var triples = await proxy.ItemService.GetByFilterAsync<ItemModel, CategoryModel, DepartmentModel, int>(sql,
                (i, c, d) => d.Id, new { ItemId = itemId });
            Assert.Equal(departmentId, Assert.Single(triples));
        }
    }
}

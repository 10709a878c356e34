/*
 * Exercises the catalogue item service and its per-table companions (alias, substitute, kit,
 * extended data, value log, supplier list) through the fixture's shared proxy against a live
 * database. Most tests create a record with nested new related models in one Create call, read it
 * back with the relations requested by the RelatedX flags, update it, then check that a clashing
 * code or ID raises UniqueConstraintException and that Delete returns 1 and leaves Get returning
 * null. Item codes and aliases are matched ignoring case, as the lower-case variants show.
 * Deleting an item is refused with ForeignKeyConstraintException while any table refers to it,
 * unless the delete is forced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    /// <summary>
    /// Shares the store database with other classes; every code starts with its test's J-number so
    /// patterns such as J10-M-% pick up this test's rows and not those of other tests.
    /// </summary>
    [Collection("store database")]
    public class CatalogueItemTests
    {
        /// <summary>
        /// Fixture holding the shared Proxy used by every test here and Scalar for raw SQL.
        /// </summary>
        private readonly StoreDatabase _db;

        public CatalogueItemTests(StoreDatabase db)
        {
            _db = db;
        }

        // J10: an item saved with its related records is read back with every related load.
        [Fact]
        public async Task ItemIsReadBackWithEveryRelatedLoad()
        {
            var proxy = _db.Proxy;
            var items = proxy.ItemService;
            // The lid is created first so the pot's kit and substitute rows can refer to its ID.
            int lid = items.Create(new ItemModel { ItemLookupCode = "J10-R-LID", Description = "Lid" });
            // One Create inserts the item together with each nested new record and its alias, kit
            // and substitute rows, and stores the new related IDs on the item, as the reads below
            // expect.
            int id = items.Create(new ItemModel
            {
                ItemLookupCode = "J10-R-POT",
                Description = "Pot",
                ItemTax = new ItemTaxModel { Code = "J10-TAX", Description = "Standard" },
                Category = new CategoryModel { Code = "J10-CAT", Name = "Cookware" },
                Supplier = new SupplierModel { Code = "J10-SUP", SupplierName = "Acme" },
                QuantityDiscount = new QuantityDiscountModel { Description = "J10 three for two" },
                Tender = new TenderModel { Code = "J10-TEN", Description = "Gift card" },
                Message = new MessageModel { Title = "J10 fragile" },
                Department = new DepartmentModel { Code = "J10-DEP", Name = "Kitchen" },
                Aliases = new List<ItemModel.AliasModel> { new ItemModel.AliasModel { Alias = "J10-R-POT-ALIAS" } },
                Kits = new List<KitModel> { new KitModel { ComponentItemId = lid, Quantity = 2 } },
                Substitutes = new List<ItemModel.SubstituteModel> { new ItemModel.SubstituteModel { SubstituteItemId = lid } },
            });
            // The supplier ID is read back from the saved item, because the supplier was created
            // by the nested insert above.
            proxy.SupplierListService.Create(new SuppliedItemModel { ItemId = id, SupplierId = items.Get(id).SupplierId, Cost = 4m });
            // GetExtendedProperty later finds Red under the Name attribute Colour in this XML.
            proxy.ItemExtService.Create(new ItemExtModel { ItemID = id, XmlData = "<ExtendedProperties><Property Name=\"Colour\">Red</Property></ExtendedProperties>" });
            proxy.ItemValueLogService.Create(new ItemValueLogModel { ItemID = id, OldAmount = 10, NewAmount = 12, AmountType = "Price", LastUpdated = DateTime.Now });
            // Written by SQL; the item reads it back through CompositeItemComponents with the
            // quantity 3.
            _db.Scalar($"INSERT INTO ItemClassComponent (ItemID, Quantity) VALUES ({id}, 3)");

            // Enum.GetValues cast to the enum array yields every RelatedItem member, so this one
            // Get requests every relation at once.
            var read = items.Get(id, (RelatedItem[])Enum.GetValues(typeof(RelatedItem)));

            Assert.Equal("J10-TAX", read.ItemTax.Code);
            Assert.Equal("J10-CAT", read.Category.Code);
            Assert.Equal("J10-SUP", read.Supplier.Code);
            Assert.Equal("J10 three for two", read.QuantityDiscount.Description);
            Assert.Equal("J10-TEN", read.Tender.Code);
            Assert.Equal("J10 fragile", read.Message.Title);
            Assert.Equal("J10-DEP", read.Department.Code);
            Assert.Equal(3, Assert.Single(read.CompositeItemComponents).Quantity);
            Assert.Equal("J10-R-POT-ALIAS", Assert.Single(read.Aliases).Alias);
            Assert.Equal(lid, Assert.Single(read.Kits).ComponentItemId);
            Assert.Equal(lid, Assert.Single(read.Substitutes).SubstituteItemId);
            Assert.Equal(4m, Assert.Single(read.SupplierLists).Cost);
            Assert.Equal("Red", read.GetExtendedProperty("Colour"));
            Assert.Equal(12, Assert.Single(read.ItemValueLogList).NewAmount);

            // The async Get with a single relation fills the substitutes the same way the sync Get
            // does.
            Assert.Equal(lid, Assert.Single((await items.GetAsync(id, RelatedItem.Substitutes)).Substitutes).SubstituteItemId);
        }

        // J10: GetMulti, its Async twin and LoadRelatedData load each related list once and hand every item its own rows.
        [Fact]
        public async Task GetMultiHandsEachItemItsOwnRelatedRows()
        {
            var proxy = _db.Proxy;
            var items = proxy.ItemService;
            int first = items.Create(new ItemModel
            {
                ItemLookupCode = "J10-M-1",
                Aliases = new List<ItemModel.AliasModel> { new ItemModel.AliasModel { Alias = "J10-M-1-ALIAS" } },
            });
            int second = items.Create(new ItemModel
            {
                ItemLookupCode = "J10-M-2",
                Kits = new List<KitModel> { new KitModel { ComponentItemId = first } },
                Substitutes = new List<ItemModel.SubstituteModel> { new ItemModel.SubstituteModel { SubstituteItemId = first } },
            });
            proxy.SupplierListService.Create(new SuppliedItemModel { ItemId = second, Supplier = new SupplierModel { Code = "J10-M-SUP" } });
            proxy.ItemValueLogService.Create(new ItemValueLogModel { ItemID = second, AmountType = "Cost", LastUpdated = DateTime.Now });

            var loads = new[] { RelatedItem.Aliases, RelatedItem.Kits, RelatedItem.Substitutes, RelatedItem.SupplierLists };
            // J10-M-% is a SQL LIKE pattern matching both codes; the sync and async results go
            // through the same checks, so each must hand every item only the rows keyed to its own
            // ID.
            foreach (var found in new[] { items.GetMulti("J10-M-%", loads), await items.GetMultiAsync("J10-M-%", loads) })
            {
                var one = found.Single(i => i.Id == first);
                var two = found.Single(i => i.Id == second);
                Assert.Equal("J10-M-1-ALIAS", Assert.Single(one.Aliases).Alias);
                // Empty lists, rather than rows belonging to the other item, prove that related
                // rows are matched per item ID.
                Assert.Empty(two.Aliases);
                Assert.Empty(one.Kits);
                Assert.Equal(first, Assert.Single(two.Kits).ComponentItemId);
                Assert.Empty(one.Substitutes);
                Assert.Equal(first, Assert.Single(two.Substitutes).SubstituteItemId);
                Assert.Empty(one.SupplierLists);
                Assert.Single(two.SupplierLists);
            }

            // Loaded without relations, then filled in place by LoadRelatedData through the ref
            // list.
            IList<ItemModel> loaded = items.GetMulti("J10-M-%");
            items.LoadRelatedData(ref loaded, RelatedItem.ItemValueLogList);
            Assert.Empty(loaded.Single(i => i.Id == first).ItemValueLogList);
            Assert.Equal("Cost", Assert.Single(loaded.Single(i => i.Id == second).ItemValueLogList).AmountType);
        }

        // J10: Update saves the item with the related records and aliases it carries, and refuses a code another item holds.
        [Fact]
        public async Task UpdateSavesRelatedRecordsAndRefusesAnotherItemsCode()
        {
            var items = _db.Proxy.ItemService;
            int id = items.Create(new ItemModel
            {
                ItemLookupCode = "J10-U-1",
                Category = new CategoryModel { Code = "J10-U-CAT", Name = "Old" },
                Aliases = new List<ItemModel.AliasModel> { new ItemModel.AliasModel { Alias = "J10-U-ALIAS" } },
            });
            items.Create(new ItemModel { ItemLookupCode = "J10-U-2" });

            // Update saves the changed description, the loaded category's new name and the renamed
            // alias in one call, returning 1 for the item row.
            var item = items.Get(id, RelatedItem.Category, RelatedItem.Aliases);
            item.Description = "Renamed";
            item.Category.Name = "New";
            item.Aliases.Single().Alias = "J10-U-ALIAS-2";
            Assert.Equal(1, items.Update(item));

            var read = items.Get(id, RelatedItem.Category, RelatedItem.Aliases);
            Assert.Equal("Renamed", read.Description);
            Assert.Equal("New", read.Category.Name);
            Assert.Equal("J10-U-ALIAS-2", Assert.Single(read.Aliases).Alias);

            // The lower-case code equals J10-U-2 when case is ignored, so both Update and
            // UpdateAsync refuse it.
            read.ItemLookupCode = "j10-u-2";
            Assert.Throws<UniqueConstraintException>(() => items.Update(read));
            await Assert.ThrowsAsync<UniqueConstraintException>(() => items.UpdateAsync(read));
        }

        // J10: an item is not deleted, by id or by code, while any row refers to it, unless forced.
        [Fact]
        public async Task DeleteIsRefusedWhileAnyRowRefersToTheItem()
        {
            var items = _db.Proxy.ItemService;
            int id = await items.CreateAsync(new ItemModel { ItemLookupCode = "J10-D-1" });

            // Each referring table is tried alone: one row pointing at the item, both Delete
            // overloads refused, then the row removed before the next table.
            foreach (var (table, column) in new[] { ("Alias", "ItemID"), ("ItemClassComponent", "ItemID"), ("Kit", "KitItemID"),
                ("Serial", "ItemID"), ("Substitute", "ItemID"), ("SupplierList", "ItemID"), ("Voucher", "ItemID") })
            {
                _db.Scalar($"INSERT INTO {table} ({column}) VALUES ({id})");
                Assert.Throws<ForeignKeyConstraintException>(() => items.Delete(id));
                Assert.Throws<ForeignKeyConstraintException>(() => items.Delete("J10-D-1"));
                _db.Scalar($"DELETE FROM {table} WHERE {column} = {id}");
            }
            // With no referring rows left, delete by code succeeds even in lower case, and Get
            // then returns null.
            Assert.Equal(1, items.Delete("j10-d-1"));
            Assert.Null(items.Get(id));

            id = await items.CreateAsync(new ItemModel { ItemLookupCode = "J10-D-2" });
            _db.Scalar($"INSERT INTO Kit (KitItemID) VALUES ({id})");
            await Assert.ThrowsAsync<ForeignKeyConstraintException>(() => items.DeleteAsync("J10-D-2"));
            // Passing true forces the delete despite the Kit row.
            Assert.Equal(1, await items.DeleteAsync("J10-D-2", true));
            Assert.Null(await items.GetAsync(id));
            // Clears any Kit row still pointing at the deleted ID so later tests meet no stray
            // reference.
            _db.Scalar($"DELETE FROM Kit WHERE KitItemID = {id}");
        }

        // J11: an alias is created with its new item, found by alias, renamed, refused a second time, and deleted by alias.
        [Fact]
        public void AliasIsFoundRenamedRefusedAsDuplicateAndDeletedByAlias()
        {
            var aliases = _db.Proxy.AliasService;
            // The nested item is created along with the alias, and the alias row takes its ID.
            int id = aliases.Create(new ItemModel.AliasModel { Alias = "J11-ALIAS-1", Item = new ItemModel { ItemLookupCode = "J11-ITEM", Description = "Cup" } });

            var read = aliases.Get(id, RelatedAlias.Item);
            Assert.Equal("J11-ITEM", read.Item.ItemLookupCode);
            // GetMulti matches aliases by LIKE pattern and loads each alias's item.
            Assert.Equal("Cup", Assert.Single(aliases.GetMulti("J11-ALIAS-%", RelatedAlias.Item)).Item.Description);

            read.Alias = "J11-ALIAS-2";
            Assert.Equal(1, aliases.Update(read));
            // The lower-case copy of the renamed alias counts as a duplicate.
            Assert.Throws<UniqueConstraintException>(() => aliases.Create(new ItemModel.AliasModel { Alias = "j11-alias-2", ItemId = read.ItemId }));

            Assert.Equal(1, aliases.Delete("J11-ALIAS-2"));
            Assert.Null(aliases.Get(id));
            // Create returns the new alias ID, which Delete by ID removes, returning 1.
            Assert.Equal(1, aliases.Delete(aliases.Create(new ItemModel.AliasModel { Alias = "J11-ALIAS-3", ItemId = read.ItemId })));
        }

        // J12: a substitute is created with its new item, read back, changed, refused with a taken item code, and deleted.
        [Fact]
        public void SubstituteIsReadBackChangedRefusedAsDuplicateAndDeleted()
        {
            var proxy = _db.Proxy;
            var substitutes = proxy.SubstituteService;
            int other = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J12-OTHER" });
            // Creating the substitute also creates J12-ITEM as its item, while SubstituteItemId
            // points at the separate item made above.
            int id = substitutes.Create(new ItemModel.SubstituteModel { SubstituteItemId = other, Item = new ItemModel { ItemLookupCode = "J12-ITEM" } });

            var read = substitutes.Get(id, RelatedSubstitute.Item);
            Assert.Equal("J12-ITEM", read.Item.ItemLookupCode);
            Assert.Equal(other, read.SubstituteItemId);
            Assert.Equal("J12-ITEM", substitutes.GetAll(RelatedSubstitute.Item).Single(s => s.Id == id).Item.ItemLookupCode);

            // Update accepts an item listed as its own substitute.
            read.SubstituteItemId = read.ItemId;
            Assert.Equal(1, substitutes.Update(read));
            Assert.Equal(read.ItemId, substitutes.Get(id).SubstituteItemId);
            // The nested item repeats the code J12-ITEM, so the insert is refused as a duplicate.
            Assert.Throws<UniqueConstraintException>(() => substitutes.Create(new ItemModel.SubstituteModel { Item = new ItemModel { ItemLookupCode = "J12-ITEM" } }));

            Assert.Equal(1, substitutes.Delete(id));
            Assert.Null(substitutes.Get(id));
        }

        // J13: a kit is created with its new kit item, read back, changed, refused without an item code, and deleted.
        [Fact]
        public void KitIsReadBackChangedRefusedWithoutItemCodeAndDeleted()
        {
            var proxy = _db.Proxy;
            var kits = proxy.KitService;
            int part = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J13-PART" });
            // The nested kit item is created with the kit row; ComponentItemId names the part the
            // kit holds twice.
            int id = kits.Create(new KitModel { ComponentItemId = part, Quantity = 2, Item = new ItemModel { ItemLookupCode = "J13-KIT" } });

            var read = kits.Get(id, RelatedKit.Item);
            Assert.Equal("J13-KIT", read.Item.ItemLookupCode);
            Assert.Equal(part, read.ComponentItemId);
            Assert.Equal("J13-KIT", kits.GetAll(RelatedKit.Item).Single(k => k.Id == id).Item.ItemLookupCode);

            read.Quantity = 5;
            Assert.Equal(1, kits.Update(read));
            Assert.Equal(5, kits.Get(id).Quantity);
            // A nested item without an item code is rejected with ArgumentException rather than a
            // database constraint error.
            Assert.Throws<ArgumentException>(() => kits.Create(new KitModel { ComponentItemId = part, Item = new ItemModel() }));

            Assert.Equal(1, kits.Delete(id));
            Assert.Null(kits.Get(id));
        }

        // J14: extended data is created with its new item, read back, changed, refused with a taken item code, and deleted.
        [Fact]
        public void ItemExtIsReadBackChangedRefusedAsDuplicateAndDeleted()
        {
            var exts = _db.Proxy.ItemExtService;
            // The nested item is created first and its ID stored in ItemID, which the read checks
            // against Item.Id.
            int id = exts.Create(new ItemExtModel { XmlData = "<ExtendedProperties/>", Item = new ItemModel { ItemLookupCode = "J14-ITEM" } });

            var read = exts.Get(id, RelatedItemExt.Item);
            Assert.Equal("J14-ITEM", read.Item.ItemLookupCode);
            Assert.Equal(read.Item.Id, read.ItemID);
            Assert.Equal("J14-ITEM", exts.GetAll(RelatedItemExt.Item).Single(e => e.ID == id).Item.ItemLookupCode);

            // Update saves the custom-property XML, which Get without relations then returns.
            read.ItemCustomPropertyXmlData = "<Custom/>";
            Assert.Equal(1, exts.Update(read));
            Assert.Equal("<Custom/>", exts.Get(id).ItemCustomPropertyXmlData);
            // j14-item clashes with J14-ITEM when case is ignored.
            Assert.Throws<UniqueConstraintException>(() => exts.Create(new ItemExtModel { Item = new ItemModel { ItemLookupCode = "j14-item" } }));

            Assert.Equal(1, exts.Delete(id));
            Assert.Null(exts.Get(id));
        }

        // J15: a value log entry is created, read back, changed, refused under a taken id, and deleted.
        [Fact]
        public void ItemValueLogIsReadBackChangedRefusedAsDuplicateAndDeleted()
        {
            var proxy = _db.Proxy;
            var logs = proxy.ItemValueLogService;
            int item = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J15-ITEM" });
            int id = logs.Create(new ItemValueLogModel { ItemID = item, OldAmount = 1, NewAmount = 2, AmountType = "Price", LastUpdated = DateTime.Now });

            var read = logs.Get(id);
            Assert.Equal(item, read.ItemID);
            Assert.Equal("Price", read.AmountType);

            read.NewAmount = 3;
            Assert.Equal(1, logs.Update(read));
            Assert.Equal(3, logs.Get(id).NewAmount);
            // Reusing the ID of an existing log row breaks the key constraint.
            Assert.Throws<UniqueConstraintException>(() => logs.Create(new ItemValueLogModel { ID = id, ItemID = item, LastUpdated = DateTime.Now }));

            Assert.Equal(1, logs.Delete(id));
            Assert.Null(logs.Get(id));
        }

        // J16: a supplier list row is created with its new item and supplier, read back, changed, refused with a taken supplier code, and deleted.
        [Fact]
        public void SupplierListIsReadBackChangedRefusedAsDuplicateAndDeleted()
        {
            var lists = _db.Proxy.SupplierListService;
            // Both nested models are created and their IDs stored on the supplier list row.
            int id = lists.Create(new SuppliedItemModel
            {
                Cost = 2m,
                Item = new ItemModel { ItemLookupCode = "J16-ITEM" },
                Supplier = new SupplierModel { Code = "J16-SUP", SupplierName = "Wholesale" },
            });

            var read = lists.Get(id, RelatedSupplierList.Item, RelatedSupplierList.Supplier);
            Assert.Equal("J16-ITEM", read.Item.ItemLookupCode);
            Assert.Equal("J16-SUP", read.Supplier.Code);
            var listed = lists.GetAll(RelatedSupplierList.Item, RelatedSupplierList.Supplier).Single(s => s.Id == id);
            Assert.Equal("J16-ITEM", listed.Item.ItemLookupCode);
            Assert.Equal("J16-SUP", listed.Supplier.Code);

            read.Cost = 3m;
            Assert.Equal(1, lists.Update(read));
            Assert.Equal(3m, lists.Get(id).Cost);
            // Another row for the same item with a nested supplier reusing the code J16-SUP is
            // refused as a duplicate.
            Assert.Throws<UniqueConstraintException>(() => lists.Create(new SuppliedItemModel { ItemId = read.ItemId, Supplier = new SupplierModel { Code = "J16-SUP" } }));

            Assert.Equal(1, lists.Delete(id));
            Assert.Null(lists.Get(id));
        }
    }
}

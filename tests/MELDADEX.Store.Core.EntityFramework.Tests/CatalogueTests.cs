/*
 * Integration tests for the catalogue services: suppliers, categories, departments, dimensions and
 * matrix items, messages, quantity discounts, sales taxes and tenders. Each test writes rows
 * through a service on the shared test database, reads them back with chosen related data loaded,
 * and checks that a repeated code raises UniqueConstraintException. Deletes are refused with
 * ForeignKeyConstraintException while another row still points at the target. Each test then
 * removes its rows child first, so the parent deletes at the end return 1. Codes carry a per-test
 * prefix so tests sharing one database never collide on unique codes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Models;
using Xunit;
using Dimension = MELDADEX.Store.Core.EntityFramework.Models.CompositeItemModel.CompositeItemDimensionModel;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    /// <summary>
    /// xUnit runs every class in this collection one after another and hands each the same
    /// StoreDatabase fixture, so all of them share one database.
    /// </summary>
    [Collection("store database")]
    public class CatalogueTests
    {
        /// <summary>
        /// Fixture shared across the collection; its Proxy and database rows persist between tests.
        /// </summary>
        private readonly StoreDatabase _db;

        public CatalogueTests(StoreDatabase db)
        {
            _db = db;
        }

        // J17: a supplier is created with its currency, read back with it, found, updated and deleted by code.
        [Fact]
        public void SupplierIsCreatedWithItsCurrencyFoundUpdatedAndDeletedByCode()
        {
            var suppliers = _db.Proxy.SupplierService;
            // The nested CurrencyModel has no Id, so the create is expected to insert the currency
            // as well and link the supplier to it.
            int id = suppliers.Create(new SupplierModel { Code = "J17-SUP-1", SupplierName = "Acme", Currency = new CurrencyModel { Code = "J17-CUR-1" } });

            // Passing RelatedSupplier values loads those navigation properties; without them
            // Currency and Items would not be filled in.
            var read = suppliers.Get(id, RelatedSupplier.Currency, RelatedSupplier.Items);
            Assert.Equal("J17-CUR-1", read.Currency.Code);
            Assert.Empty(read.Items);
            // GetMulti takes a code, and the single match must carry the same Id that Create
            // returned.
            Assert.Equal(id, Assert.Single(suppliers.GetMulti("J17-SUP-1")).Id);

            read.SupplierName = "Acme Ltd";
            // Update returns the number of rows written, so 1 means the renamed supplier was
            // saved.
            Assert.Equal(1, suppliers.Update(read));
            Assert.Equal("Acme Ltd", suppliers.Get(id).SupplierName);

            Assert.Equal(1, suppliers.Delete("J17-SUP-1"));
            // Get returns null rather than throwing once the row is gone.
            Assert.Null(suppliers.Get(id));
        }

        // J17: a duplicate code is refused, a cancelled delete keeps the row, and no delete passes while an item points at it.
        [Fact]
        public void SupplierIsRefusedAsDuplicateAndKeptWhileCancelledOrInUse()
        {
            // A private proxy keeps the delete hook set below off the fixture's shared proxy,
            // whose cached services the other tests reuse.
            var proxy = new MELDADEXStoreEntityFramework(_db.ConnectionString);
            var suppliers = proxy.SupplierService;
            int id = suppliers.Create(new SupplierModel { Code = "J17-SUP-2" });
            // A second supplier with the same code is refused by the unique constraint, not
            // silently merged.
            Assert.Throws<UniqueConstraintException>(() => suppliers.Create(new SupplierModel { Code = "J17-SUP-2" }));

            // A cancelling before-delete hook makes Delete return 0 and leave the row in place.
            suppliers.Event_DeleteBefore = (sender, e) => e.Cancel = true;
            Assert.Equal(0, suppliers.Delete(id));
            // The hook is cleared so the later deletes in this test actually run.
            suppliers.Event_DeleteBefore = null;

            int item = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J17-ITEM-2", Description = "Bolt", SupplierId = id });
            // Loading Items through the supplier shows the new item is linked by SupplierId.
            Assert.Equal(item, Assert.Single(suppliers.Get(id, RelatedSupplier.Items).Items).Id);
            // Both Delete overloads, by id and by code, raise the foreign key error while the item
            // exists.
            Assert.Throws<ForeignKeyConstraintException>(() => suppliers.Delete(id));
            Assert.Throws<ForeignKeyConstraintException>(() => suppliers.Delete("J17-SUP-2"));

            proxy.ItemService.Delete(item);
            // With the item removed first, the supplier delete now goes through and returns 1.
            Assert.Equal(1, suppliers.Delete(id));
        }

        // J18: a category is created with a new department, read back with it, found, updated and deleted by code.
        [Fact]
        public void CategoryIsCreatedWithItsDepartmentAndKeptWhileAnItemPointsAtIt()
        {
            var proxy = _db.Proxy;
            var categories = proxy.CategoryService;
            // The nested DepartmentModel is inserted together with the category, so the category
            // gets the new department's id.
            int id = categories.Create(new CategoryModel { Code = "J18-CAT-1", Name = "Tools", Department = new DepartmentModel { Code = "J18-DEP-1", Name = "Hardware" } });

            var read = categories.Get(id, RelatedCategory.Department);
            Assert.Equal("J18-DEP-1", read.Department.Code);
            Assert.Equal("Tools", Assert.Single(categories.GetMulti("J18-CAT-1")).Name);
            read.Name = "Hand tools";
            Assert.Equal(1, categories.Update(read));
            Assert.Throws<UniqueConstraintException>(() => categories.Create(new CategoryModel { Code = "J18-CAT-1" }));

            int item = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J18-ITEM-1", Description = "Saw", CategoryId = id });
            // The item created just before points at the category through CategoryId, so a delete
            // by code is refused until that item is removed.
            Assert.Throws<ForeignKeyConstraintException>(() => categories.Delete("J18-CAT-1"));
            proxy.ItemService.Delete(item);

            Assert.Equal(1, categories.Delete("J18-CAT-1"));
            Assert.Null(categories.Get(id));
        }

        // J19: a department is created with its categories, refused a delete while they refer to it, and forced out with them.
        [Fact]
        public void DepartmentIsCreatedWithItsCategoriesAndForcedOutWithThem()
        {
            var departments = _db.Proxy.DepartmentService;
            // Categories listed in the new department are inserted with it and linked back to its
            // id, which the next assertion checks through DepartmentId.
            int id = departments.Create(new DepartmentModel { Code = "J19-DEP-1", Name = "Garden", Categories = new List<CategoryModel> { new CategoryModel { Code = "J19-CAT-1", Name = "Seeds" } } });

            var read = departments.Get(id, RelatedDepartment.Categories);
            Assert.Equal(id, Assert.Single(read.Categories).DepartmentId);
            Assert.Equal(id, Assert.Single(departments.GetMulti("J19-DEP-1")).Id);
            read.Name = "Garden centre";
            Assert.Equal(1, departments.Update(read));
            Assert.Throws<UniqueConstraintException>(() => departments.Create(new DepartmentModel { Code = "J19-DEP-1" }));

            // A plain delete fails while the category still refers to the department.
            Assert.Throws<ForeignKeyConstraintException>(() => departments.Delete(id));
            // Passing true forces the delete together with the categories that refer to it; the
            // return is still 1, counting the department alone.
            Assert.Equal(1, departments.Delete(id, true));
            Assert.Null(departments.Get(id));
            // The category is looked up by code through the category service to show the forced
            // delete removed it too.
            Assert.Empty(_db.Proxy.CategoryService.GetMulti("J19-CAT-1"));
        }

        // J20: a dimension with an attribute, a matrix item on it and a component item, read back together and deleted in order.
        [Fact]
        public void MatrixItemIsBuiltFromDimensionAttributeAndComponent()
        {
            var proxy = _db.Proxy;
            // The dimension is created with one nested attribute, "Small"; a second attribute is
            // added separately just below, so the dimension ends with two.
            int dimension = proxy.DimensionService.Create(new Dimension { DimensionName = "J20-SIZE", DimensionAttributes = new List<Dimension.CompositeItemDimensionAttributeModel> { new Dimension.CompositeItemDimensionAttributeModel { Attribute = "Small", Code = "J20-S" } } });
            int attribute = proxy.DimensionAttributeService.Create(new Dimension.CompositeItemDimensionAttributeModel { Attribute = "Large", Code = "J20-L", DimensionId = dimension });
            // The matrix item refers to the dimension by id; its DimensionId takes a short, hence
            // the cast.
            int matrix = proxy.ItemClassService.Create(new CompositeItemModel { ItemLookupCode = "J20-SHIRT", Description = "Shirt", DimensionId = (short)dimension });
            int item = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J20-SHIRT-L", Description = "Shirt L" });
            // The component ties the plain item to the matrix item, with Detail1 holding the
            // attribute code "J20-L".
            int component = proxy.ItemClassComponentService.Create(new Dimension.CompositeItemComponentModel { CompositeItemId = matrix, ItemId = item, Detail1 = "J20-L" });

            Assert.Equal(2, proxy.DimensionService.Get(dimension, RelatedDimension.DimensionAttributes).DimensionAttributes.Count);
            Assert.Equal("J20-SIZE", proxy.DimensionAttributeService.Get(attribute, RelatedDimensionAttribute.Dimension).Dimension.DimensionName);
            var read = proxy.ItemClassService.Get(matrix, RelatedItemClass.Dimension, RelatedItemClass.ItemClassComponents);
            Assert.Equal("J20-SIZE", read.Dimension.DimensionName);
            Assert.Equal(item, Assert.Single(read.ItemClassComponents).ItemId);
            // Loading RelatedItemClassComponent.ItemClass fills ComponentItem, and here that
            // property holds the matrix item, whose lookup code is J20-SHIRT.
            Assert.Equal("J20-SHIRT", proxy.ItemClassComponentService.Get(component, RelatedItemClassComponent.ItemClass).ComponentItem.ItemLookupCode);
            Assert.Throws<UniqueConstraintException>(() => proxy.DimensionService.Create(new Dimension { DimensionName = "J20-SIZE" }));

            // The matrix item is held by its component, and the dimension is held by the matrix
            // item, so both deletes are refused.
            Assert.Throws<ForeignKeyConstraintException>(() => proxy.ItemClassService.Delete("J20-SHIRT"));
            Assert.Throws<ForeignKeyConstraintException>(() => proxy.DimensionService.Delete("J20-SIZE"));
            // Deletes run child first: component, matrix item, the separately added attribute,
            // then the dimension.
            Assert.Equal(1, proxy.ItemClassComponentService.Delete(component));
            Assert.Equal(1, proxy.ItemClassService.Delete("J20-SHIRT"));
            Assert.Equal(1, proxy.DimensionAttributeService.Delete(attribute));
            // The forced delete also takes the nested "Small" attribute that is still attached, so
            // it succeeds with 1.
            Assert.Equal(1, proxy.DimensionService.Delete("J20-SIZE", true));
        }

        // J21: an item message and a store message are created, read back with their items, and deleted by title once free.
        [Fact]
        public void MessagesAreCreatedReadWithTheirItemsAndDeletedByTitle()
        {
            var proxy = _db.Proxy;
            int itemMessage = proxy.ItemMessageService.Create(new ItemMessageModel { Title = "J21-AGE", Message = "Check ID", AgeLimit = 18 });
            // The store message is the one items point at through MessageId; the item message
            // stands alone and only carries the age limit.
            int message = proxy.MessageService.Create(new MessageModel { Title = "J21-PROMO", StoreId = 1 });
            int item = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J21-ITEM-1", Description = "Wine", MessageId = message });

            Assert.Equal(18, proxy.ItemMessageService.Get(itemMessage).AgeLimit);
            Assert.Equal(item, Assert.Single(proxy.MessageService.Get(message, RelatedMessage.Items).Items).Id);
            // GetMulti by title can also load related items; the outer Single is the message, the
            // inner one its item.
            Assert.Equal(item, Assert.Single(Assert.Single(proxy.MessageService.GetMulti("J21-PROMO", RelatedMessage.Items)).Items).Id);
            var read = proxy.MessageService.Get(message);
            // Changing only StoreId from 1 to 2 and saving still reports one updated row.
            read.StoreId = 2;
            Assert.Equal(1, proxy.MessageService.Update(read));

            Assert.Throws<ForeignKeyConstraintException>(() => proxy.MessageService.Delete("J21-PROMO"));
            proxy.ItemService.Delete(item);
            Assert.Equal(1, proxy.MessageService.Delete("J21-PROMO"));
            // Nothing refers to the item message, so it is deleted by title straight away.
            Assert.Equal(1, proxy.ItemMessageService.Delete("J21-AGE"));
            Assert.Null(proxy.ItemMessageService.Get(itemMessage));
        }

        // J22: a quantity discount is created, read back with its items, and refused a delete by description while an item points at it.
        [Fact]
        public async Task QuantityDiscountIsKeptByDescriptionWhileAnItemPointsAtIt()
        {
            var proxy = _db.Proxy;
            var discounts = proxy.QuantityDiscountService;
            // Quantity discounts are keyed by Description, which is what GetMulti and Delete match
            // on below.
            int id = discounts.Create(new QuantityDiscountModel { Description = "J22-BULK" });
            int item = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J22-ITEM-1", Description = "Nails", QuantityDiscountId = id });

            Assert.Equal(item, Assert.Single(discounts.Get(id, RelatedQuantityDiscount.Items).Items).Id);
            Assert.Equal(id, Assert.Single(discounts.GetMulti("J22-BULK")).Id);

            Assert.Throws<ForeignKeyConstraintException>(() => discounts.Delete("J22-BULK"));
            // The async delete raises the same foreign key exception; ThrowsAsync awaits the task
            // to observe it.
            await Assert.ThrowsAsync<ForeignKeyConstraintException>(() => discounts.DeleteAsync("J22-BULK"));
            proxy.ItemService.Delete(item);
            // Once the item is gone, the delete by description succeeds.
            Assert.Equal(1, discounts.Delete("J22-BULK"));
            Assert.Null(discounts.Get(id));
        }

        // J23: a sales tax and an item tax group holding it and a new one, read back, and freed in order.
        [Fact]
        public void ItemTaxGroupHoldsSalesTaxesThatStayWhileItRefersToThem()
        {
            var proxy = _db.Proxy;
            int vat = proxy.SaleTaxService.Create(new SaleTaxModel { Code = "J23-VAT", Description = "VAT", Percentage = 7.5 });
            // TaxID01 links an existing sales tax by id, while SaleTax02 is a new nested tax
            // inserted along with the group.
            int group = proxy.ItemTaxService.Create(new ItemTaxModel { Code = "J23-GRP", Description = "Standard", TaxID01 = vat, SaleTax02 = new SaleTaxModel { Code = "J23-CITY", Percentage = 1 } });

            // Both tax slots are loaded so their percentage and code can be read from the group.
            var read = proxy.ItemTaxService.Get(group, RelatedItemTax.SaleTax01, RelatedItemTax.SaleTax02);
            Assert.Equal(7.5, read.SaleTax01.Percentage);
            Assert.Equal("J23-CITY", read.SaleTax02.Code);
            Assert.Equal(group, Assert.Single(proxy.ItemTaxService.GetMulti("J23-GRP")).Id);
            Assert.Throws<UniqueConstraintException>(() => proxy.ItemTaxService.Create(new ItemTaxModel { Code = "J23-GRP" }));
            // Sales tax codes are unique too, so "J23-VAT" cannot be created twice.
            Assert.Throws<UniqueConstraintException>(() => proxy.SaleTaxService.Create(new SaleTaxModel { Code = "J23-VAT" }));

            // Each tax is still referenced from the group, so deletes by id and by code both fail.
            Assert.Throws<ForeignKeyConstraintException>(() => proxy.SaleTaxService.Delete(vat));
            Assert.Throws<ForeignKeyConstraintException>(() => proxy.SaleTaxService.Delete("J23-CITY"));
            // Removing the group first frees both taxes, which then delete with 1 each.
            Assert.Equal(1, proxy.ItemTaxService.Delete("J23-GRP"));
            Assert.Equal(1, proxy.SaleTaxService.Delete(vat));
            Assert.Equal(1, proxy.SaleTaxService.Delete("J23-CITY"));
        }

        // J24: a currency, a tender in it and a denomination of the tender, read back together and deleted by code once free.
        [Fact]
        public async Task TenderWithDenominationKeepsItsCurrencyUntilDeleted()
        {
            var proxy = _db.Proxy;
            int currency = proxy.CurrencyService.Create(new CurrencyModel { Code = "J24-EUR", Description = "Euro", ExchangeRate = 1.1 });
            // The chain runs currency, then tender, then denomination; each child refers to its
            // parent by id.
            int tender = proxy.TenderService.Create(new TenderModel { Code = "J24-CASH", Description = "Cash", CurrencyId = currency });
            // Value is a decimal, 5m, and is read back unchanged below.
            int note = proxy.TenderDenominationsService.Create(new TenderDenominationsModel { Description = "J24-FIVE", Value = 5m, TenderId = tender });

            var read = proxy.TenderService.Get(tender, RelatedTender.Currency, RelatedTender.TenderDenominationsList);
            Assert.Equal("J24-EUR", read.Currency.Code);
            Assert.Equal(5m, Assert.Single(read.TenderDenominationsList).Value);
            Assert.Equal("J24-CASH", proxy.TenderDenominationsService.Get(note, RelatedTenderDenominations.Tender).Tender.Code);
            // The currency's Tenders list is loaded to show the reverse link back to the tender.
            Assert.Equal(tender, Assert.Single(proxy.CurrencyService.Get(currency, RelatedCurrency.Tenders).Tenders).Id);
            Assert.Throws<UniqueConstraintException>(() => proxy.TenderService.Create(new TenderModel { Code = "J24-CASH" }));

            Assert.Throws<ForeignKeyConstraintException>(() => proxy.TenderService.Delete("J24-CASH"));
            // The currency is held by the tender, so sync and async deletes by code both fail.
            Assert.Throws<ForeignKeyConstraintException>(() => proxy.CurrencyService.Delete("J24-EUR"));
            await Assert.ThrowsAsync<ForeignKeyConstraintException>(() => proxy.CurrencyService.DeleteAsync("J24-EUR"));

            // Deletes go child first: denomination, tender, then currency through DeleteAsync,
            // which returns the same 1.
            Assert.Equal(1, proxy.TenderDenominationsService.Delete(note));
            Assert.Equal(1, proxy.TenderService.Delete("J24-CASH"));
            Assert.Equal(1, await proxy.CurrencyService.DeleteAsync("J24-EUR"));
            Assert.Null(proxy.CurrencyService.Get(currency));
        }
    }
}

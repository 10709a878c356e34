/*
 * Integration tests for the purchasing part of the store data layer, all run against one database
 * fixture shared through an xUnit collection. Each test creates its rows through the services on
 * _db.Proxy. It adds related rows directly with raw SQL through the Scalar and Insert helpers. It
 * then checks results both through the services and by querying the tables. Codes and numbers
 * carry a per-test prefix so rows from different tests do not trip each other's unique-code
 * checks. Several tests run one set of assertions over both the sync and the async result to show
 * the two paths agree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Models;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    /// <summary>
    /// xUnit hands every class in the "store database" collection the same StoreDatabase and runs
    /// them one after another. Rows persist between tests, so each test must pick codes no other
    /// test uses.
    /// </summary>
    [Collection("store database")]
    public class PurchasingTests
    {
        private readonly StoreDatabase _db;

        public PurchasingTests(StoreDatabase db)
        {
            _db = db;
        }

        /// <summary>
        /// Reads the first column of the first row of any SQL and converts it to int. It is also
        /// used for COUNT(*) checks, which always return a number even when no row matches.
        /// </summary>
        private int Scalar(string sql) => Convert.ToInt32(_db.Scalar(sql));

        private int Insert(string sql) => Scalar(sql + "; SELECT CAST(@@IDENTITY AS BIGINT)");

        // J47: a purchase order is created with its POD_Order row and entries, read back with its
        // related data, found by number, refused under a taken number, updated and deleted.
        [Fact]
        public void PurchaseOrderIsCreatedReadBackFoundUpdatedAndDeleted()
        {
            var proxy = _db.Proxy;
            var orders = proxy.PurchaseOrderService;
            // The supplier, item, charge and payment term must exist first, because the order and
            // its entries refer to them by ID or by code.
            int supplierId = proxy.SupplierService.Create(new SupplierModel { Code = "J47-SUP", SupplierName = "Acme" });
            proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J47-ITEM", Description = "Bolt" });
            proxy.ChargeService.Create(new ChargeModel { Code = "J47-FRT", Description = "Freight" });
            int termId = proxy.PaymentTermService.Create(new PaymentTermModel { Code = "J47-N30", Name = "Net 30" });
            var order = new PurchaseOrderModel { PONumber = "J47-PO-1", SupplierId = supplierId, PayTermID = termId };
            // Entries are added by lookup code and entry type. That yields one item entry and one
            // charge entry, which the POD_OrderEntry count of 2 and the single charge below
            // confirm.
            order.AddEntries(OrderEntryType.Item, "J47-ITEM");
            order.AddEntries(OrderEntryType.Charge, "J47-FRT");

            // Create returns the order ID and also writes the new POD_Order row's ID back onto
            // order.PODOrderID, which the next query relies on.
            int id = orders.Create(order);

            // The POD_Order row carries the returned order ID in RmsID, which ties it to the
            // order.
            Assert.Equal(id, Scalar("SELECT RmsID FROM POD_Order WHERE Number = 'J47-PO-1'"));
            Assert.Equal(2, Scalar($"SELECT COUNT(*) FROM POD_OrderEntry WHERE OrderID = {order.PODOrderID}"));
            // Only the related sets named here are loaded; the assertions below read exactly these
            // four.
            var read = orders.Get(id, RelatedPurchaseOrder.Supplier, RelatedPurchaseOrder.PaymentTerm,
                RelatedPurchaseOrder.PurchaseOrderEntries, RelatedPurchaseOrder.Charges);
            Assert.Equal("J47-SUP", read.Supplier.Code);
            Assert.Equal("J47-N30", read.PaymentTerm.Code);
            Assert.Equal(2, read.PurchaseOrderEntries.Count);
            Assert.Equal("J47-FRT", Assert.Single(read.Charges).Code);
            // GetMulti treats its argument as a LIKE pattern. The lower-case pattern still finds
            // the upper-case number, so the match is case-insensitive here.
            Assert.Equal("J47-SUP", Assert.Single(orders.GetMulti("j47-po-%", RelatedPurchaseOrder.Supplier)).Supplier.Code);
            // A second order under a taken number is refused with UniqueConstraintException even
            // though it sets nothing else.
            Assert.Throws<UniqueConstraintException>(() => orders.Create(new PurchaseOrderModel { PONumber = "J47-PO-1" }));

            read.Comment = "Call first";
            // PurchaseOrderItemEntries holds only item-type entries, so Single finds the one item
            // entry among the two entries.
            read.PurchaseOrderItemEntries.Single().QuantityOrdered = 5;
            // Update returns the count of orders written, 1 here. The re-read shows both the order
            // field and the entry change were saved.
            Assert.Equal(1, orders.Update(read));
            var updated = orders.Get(id, RelatedPurchaseOrder.PurchaseOrderEntries);
            Assert.Equal("Call first", updated.Comment);
            Assert.Equal(5, updated.PurchaseOrderItemEntries.Single().QuantityOrdered);

            // Delete also removes the POD_Order row, checked by the count below. Get on a deleted
            // ID returns null rather than throwing.
            Assert.Equal(1, orders.Delete(id));
            Assert.Null(orders.Get(id));
            Assert.Equal(0, Scalar($"SELECT COUNT(*) FROM POD_Order WHERE RmsID = {id}"));
        }

        // J47: every RelatedPurchaseOrder fills its own property, through Get and GetAsync alike.
        [Fact]
        public async Task PurchaseOrderGetLoadsEachRelatedSet()
        {
            var orders = _db.Proxy.PurchaseOrderService;
            int supplierId = _db.Proxy.SupplierService.Create(new SupplierModel { Code = "J47-SUP-R", SupplierName = "Acme" });
            // Parent and root orders are created first so the child can point at them. OriginPOId
            // reuses the parent, and OtherPOId is left unset, so OtherPO must come back null.
            int parentId = orders.Create(new PurchaseOrderModel { PONumber = "J47-PARENT" });
            int rootId = orders.Create(new PurchaseOrderModel { PONumber = "J47-ROOT" });
            var order = new PurchaseOrderModel { PONumber = "J47-CHILD", SupplierId = supplierId, ParentPOId = parentId, RootPOId = rootId, OriginPOId = parentId };
            order.PurchaseOrderEntries.Add(new PurchaseOrderEntryModel { Description = "Bolt" });
            int id = orders.Create(order);
            // PODOrderID is only filled once Create has run; the receipt and invoice rows below
            // hang off it.
            int pod = order.PODOrderID;
            // Receipts, invoices and their entries are inserted with raw SQL keyed on the
            // POD_Order ID, so Get must reach them through that row.
            int receipt = Insert($"INSERT INTO POD_Receipt (OrderID, Number) VALUES ({pod}, 'J47-R')");
            Insert($"INSERT INTO POD_ReceiptEntry (ReceiptID, Description) VALUES ({receipt}, 'J47-RE')");
            int invoice = Insert($"INSERT INTO POD_Invoice (OrderID, Number) VALUES ({pod}, 'J47-I')");
            Insert($"INSERT INTO POD_InvoiceEntry (InvoiceID, Description) VALUES ({invoice}, 'J47-IE')");
            int uom = Insert("INSERT INTO POA_UOM (Code) VALUES ('J47-BOX')");
            // Every POD_OrderEntry row of this order gets the new unit of measure. The UoMs set is
            // found through the entries, not the order.
            _db.Scalar($"UPDATE POD_OrderEntry SET UOMID = {uom} WHERE OrderID = {pod}");
            Insert($"INSERT INTO POC_SupplierDiscount (SupplierID, Discount) VALUES ({supplierId}, 5)");
            // The entry's ID was assigned by Create; the detail row is keyed on it.
            Insert($"INSERT INTO PurchaseOrderEntryDetail (PurchaseOrderEntryID, SerialNumber1) VALUES ({order.PurchaseOrderEntries.Single().ID}, 'J47-SN')");

            // Enum.GetValues asks for every RelatedPurchaseOrder member at once. A member added
            // later is loaded here too, though only these properties are asserted.
            var all = Enum.GetValues<RelatedPurchaseOrder>();
            // Get and GetAsync results go through the same assertions, so a set the async path
            // skips fails just as the sync one would.
            foreach (var m in new[] { orders.Get(id, all), await orders.GetAsync(id, all) })
            {
                Assert.Equal("J47-PARENT", m.ParentPO.PONumber);
                Assert.Equal("J47-ROOT", m.RootPO.PONumber);
                Assert.Equal("J47-PARENT", m.OriginPO.PONumber);
                Assert.Null(m.OtherPO);
                Assert.Equal("J47-R", m.PurchaseOrderReceipt.Number);
                Assert.Equal("J47-I", m.PurchaseOrderInvoice.Number);
                Assert.Equal("J47-RE", Assert.Single(m.PurchaseOrderReceiptEntries).Description);
                Assert.Equal("J47-IE", Assert.Single(m.PurchaseOrderInvoiceEntries).Description);
                Assert.Equal("J47-BOX", Assert.Single(m.UoMs).Code);
                Assert.Equal("J47-SN", Assert.Single(m.PurchaseOrderEntryDetails).SerialNumber1);
                Assert.Equal(5, Assert.Single(m.SupplierDiscounts).Discount);
            }
        }

        // J47: the async twins write, update and remove the POD_Order row and entries as the sync
        // ones do, and GetMultiAsync loads related rows.
        [Fact]
        public async Task PurchaseOrderAsyncTwinsKeepThePodOrderRow()
        {
            var orders = _db.Proxy.PurchaseOrderService;
            int supplierId = _db.Proxy.SupplierService.Create(new SupplierModel { Code = "J47-SUP-A", SupplierName = "Acme" });
            var order = new PurchaseOrderModel { PONumber = "J47-PO-A", SupplierId = supplierId, Comment = "first" };
            order.PurchaseOrderEntries.Add(new PurchaseOrderEntryModel { Description = "Nut" });

            // CreateAsync, like Create, writes PODOrderID back onto the model; the entry count
            // depends on it.
            int id = await orders.CreateAsync(order);

            Assert.Equal(1, Scalar($"SELECT COUNT(*) FROM POD_OrderEntry WHERE OrderID = {order.PODOrderID}"));
            var read = await orders.GetAsync(id, RelatedPurchaseOrder.PurchaseOrderEntries);
            Assert.Equal("first", read.Comment);
            Assert.Equal("Nut", Assert.Single(read.PurchaseOrderEntries).Description);
            // Without a wildcard, GetMultiAsync still finds the order by its exact number.
            Assert.Equal("J47-SUP-A", Assert.Single(await orders.GetMultiAsync("J47-PO-A", RelatedPurchaseOrder.Supplier)).Supplier.Code);

            read.Comment = "second";
            Assert.Equal(1, await orders.UpdateAsync(read));
            // The change made through UpdateAsync is read back with the sync Get, so both paths
            // share one storage.
            Assert.Equal("second", orders.Get(id).Comment);

            Assert.Equal(1, await orders.DeleteAsync(id));
            Assert.Equal(0, Scalar($"SELECT COUNT(*) FROM POD_Order WHERE RmsID = {id}"));
        }

        // J47: a before-create handler that cancels leaves nothing written.
        [Fact]
        public void PurchaseOrderCreateCancelledByAHandlerWritesNothing()
        {
            var orders = _db.Proxy.PurchaseOrderService;
            // CancelEventHandler gets the model as sender; setting Cancel asks the service to stop
            // before writing.
            CancelEventHandler cancel = (model, e) => e.Cancel = true;
            orders.Event_CreateBefore += cancel;
            try
            {
                // A cancelled Create returns 0 instead of an ID.
                Assert.Equal(0, orders.Create(new PurchaseOrderModel { PONumber = "J47-PO-X" }));
            }
            finally
            {
                // Removed in finally so a failed assertion cannot leave the handler on the service
                // and cancel later Create calls made through it.
                orders.Event_CreateBefore -= cancel;
            }
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM POD_Order WHERE Number = 'J47-PO-X'"));
        }

        // J48: a transfer order is created with its POD_Order row and entries, read back with each
        // related set, found by number, updated (its entries stay on it), refused deletion while
        // another POD_Order row refers to it, deleted with force, and deleted with its own
        // POD_Order row alone.
        [Fact]
        public async Task TransferOrderIsCreatedReadBackFoundUpdatedAndDeleted()
        {
            var transfers = _db.Proxy.TransferOrderService;
            // The other store is a plain table row inserted with SQL; its identity becomes
            // OtherStoreId.
            int storeId = Insert("INSERT INTO Store (StoreCode, Name) VALUES ('J48-ST', 'Branch')");
            // One parent order serves as parent, root and origin, so all three related properties
            // must show the same number.
            int parentId = transfers.Create(new TransferOrderModel { PONumber = "J48-PARENT", POType = POType.TransferOut });
            var order = new TransferOrderModel { PONumber = "J48-TO-1", POType = POType.TransferOut, OtherStoreId = storeId, ParentPOId = parentId, RootPOId = parentId, OriginPOId = parentId };
            order.TransferOrderEntries.Add(new TransferOrderEntryModel { Description = "Nut", QuantityOrdered = 4 });
            int id = transfers.Create(order);
            int pod = order.PODOrderID;
            int receipt = Insert($"INSERT INTO POD_Receipt (OrderID, Number) VALUES ({pod}, 'J48-R')");
            Insert($"INSERT INTO POD_ReceiptEntry (ReceiptID, Description) VALUES ({receipt}, 'J48-RE')");
            int invoice = Insert($"INSERT INTO POD_Invoice (OrderID, Number) VALUES ({pod}, 'J48-I')");
            Insert($"INSERT INTO POD_InvoiceEntry (InvoiceID, Description) VALUES ({invoice}, 'J48-IE')");
            int charge = Insert("INSERT INTO POA_Charge (Code) VALUES ('J48-FRT')");
            // Pointing EntryID at the charge row makes the order's entry read as that charge,
            // which the single J48-FRT charge below confirms.
            _db.Scalar($"UPDATE POD_OrderEntry SET EntryID = {charge} WHERE OrderID = {pod}");
            Insert($"INSERT INTO PurchaseOrderEntryDetail (PurchaseOrderEntryID, SerialNumber1) VALUES ({order.TransferOrderEntries.Single().ID}, 'J48-SN')");

            var all = Enum.GetValues<RelatedTransferOrder>();
            foreach (var m in new[] { transfers.Get(id, all), await transfers.GetAsync(id, all) })
            {
                Assert.Equal("Branch", m.OtherStore.Name);
                Assert.Equal("J48-PARENT", m.ParentPO.PONumber);
                Assert.Equal("J48-PARENT", m.RootPO.PONumber);
                Assert.Equal("J48-PARENT", m.OriginPO.PONumber);
                // Each entry loaded with the transfer order carries that order's ID as
                // TransferOrderID.
                Assert.Equal(id, Assert.Single(m.TransferOrderEntries).TransferOrderID);
                Assert.Equal("J48-R", m.TransferOrderReceipt.Number);
                Assert.Equal("J48-I", m.TransferOrderInvoice.Number);
                Assert.Equal("J48-RE", Assert.Single(m.TransferOrderReceiptEntries).Description);
                Assert.Equal("J48-IE", Assert.Single(m.TransferOrderInvoiceEntries).Description);
                Assert.Equal("J48-FRT", Assert.Single(m.Charges).Code);
                Assert.Equal("J48-SN", Assert.Single(m.TransferOrderEntryDetails).SerialNumber1);
            }
            // As for purchase orders, GetMulti matches the lower-case LIKE pattern.
            Assert.Equal(id, Assert.Single(transfers.GetMulti("j48-to-%")).Id);
            Assert.Throws<UniqueConstraintException>(() => transfers.Create(new TransferOrderModel { PONumber = "J48-TO-1" }));

            var read = transfers.Get(id, RelatedTransferOrder.TransferOrderEntries);
            // After Update, the entry is still on the order with the new quantity: a single entry
            // with 6.
            read.TransferOrderEntries.Single().QuantityOrdered = 6;
            Assert.Equal(1, transfers.Update(read));
            Assert.Equal(6, Assert.Single(transfers.Get(id, RelatedTransferOrder.TransferOrderEntries).TransferOrderEntries).QuantityOrdered);

            // A second POD_Order row with this order's ID in RmsID is a reference a plain Delete
            // refuses with ForeignKeyConstraintException. Passing true forces the delete through
            // and returns 1.
            Insert($"INSERT INTO POD_Order (RmsID, Number) VALUES ({id}, 'J48-OTHER')");
            Assert.Throws<ForeignKeyConstraintException>(() => transfers.Delete(id));
            Assert.Equal(1, transfers.Delete(id, true));
            Assert.Null(transfers.Get(id));
            // Once the child is gone, the parent can be deleted on its own, taking only its own
            // POD_Order row.
            Assert.Equal(1, transfers.Delete(parentId));
        }

        // J49: order numbers follow the POP_Mask row from its start number, and the address fields
        // are filled from the supplier and the purchasing look-ups.
        [Fact]
        public void OrderNumbersFollowTheMaskAndFieldsArePopulated()
        {
            var proxy = _db.Proxy;
            var orders = proxy.PurchaseOrderService;
            // The mask row sets the shape of new purchase numbers. C1 takes the constant, '-' is
            // the separator, and SN is the sequence starting at 100.
            _db.Scalar("INSERT INTO POP_Mask (Mask, Type, Seperator, Constant1, StartNumber) VALUES ('C1-SN', 0, '-', 'J49', 100)");

            // With no matching orders yet, the sequence starts at StartNumber, zero-padded to
            // eight digits: 100 becomes 00000100.
            Assert.Equal("J49-00000100", orders.GetNewOrderNumber(MaskOrderType.Purchase));
            // An existing number below the start number, 7 here, does not move the sequence, so
            // 100 is still next.
            _db.Scalar("INSERT INTO POD_Order (Number, DocType) VALUES ('J49-00000007', 0)");
            Assert.Equal("J49-00000100", orders.GetNewOrderNumber(MaskOrderType.Purchase));
            // Once a number above the start exists, the next is the highest plus one: 120 gives
            // 121.
            _db.Scalar("INSERT INTO POD_Order (Number, DocType) VALUES ('J49-00000120', 0)");
            Assert.Equal("J49-00000121", orders.GetNewOrderNumber(MaskOrderType.Purchase));
            // The invoice sequence ignores these POD_Order numbers and stays at the start number.
            Assert.Equal("J49-00000100", orders.GetNewOrderNumber(MaskOrderType.Purchase, isInvoice: true));
            // GetNewMaskOrder builds a number straight from a mask and parts. C1 and C2 give AB
            // and CD, the separator is empty, and 42 is padded to 00000042.
            Assert.Equal("ABCD00000042", orders.GetNewMaskOrder("C1C2SN", "", "AB", "CD", "", 42));

            int supplierId = proxy.SupplierService.Create(new SupplierModel { Code = "J49-SUP", SupplierName = "Acme", ContactName = "Ann", Address1 = "1 Road", City = "Town", State = "TX", Zip = "75001" });
            var model = new PurchaseOrderModel
            {
                SupplierId = supplierId,
                ShipViaID = proxy.ShipViaService.Create(new ShipViaModel { Code = "J49-UPS", Name = "UPS Ground" }),
                PurchaserID = proxy.PurchaserService.Create(new PurchaserModel { Code = "J49-BOB", Name = "Bob" }),
                PayTermID = proxy.PaymentTermService.Create(new PaymentTermModel { Code = "J49-N30", Name = "Net 30" }),
            };
            // Only the listed fields are filled. ConfirmingTo is not listed, so it stays empty.
            orders.PopulateFieldData(model, PopulatedOrderField.ShipViaName, PopulatedOrderField.Terms);
            Assert.Equal("UPS Ground", model.ShipVia);
            Assert.Equal("Net 30", model.Terms);
            Assert.Equal("", model.ConfirmingTo);

            orders.PopulateFieldData(model, PopulatedOrderField.All);
            // ConfirmingTo takes the purchaser's code, not its name.
            Assert.Equal("J49-BOB", model.ConfirmingTo);
            // To is built from the supplier name, address line and "City, State Zip" joined by
            // CRLF. StartsWith allows more text after the zip, and AddrTo gets the same text.
            Assert.StartsWith("Acme\r\n1 Road\r\nTown, TX 75001", model.To);
            Assert.Equal(model.To, model.AddrTo);
        }

        // J50: each purchasing look-up is created, refused a second time under the same code, and
        // deleted; a charge saves its attached tax first.
        [Fact]
        public void PurchasingLookUpsAreCreatedRefusedAsDuplicatesAndDeleted()
        {
            var proxy = _db.Proxy;
            int term = proxy.PaymentTermService.Create(new PaymentTermModel { Code = "J50-N30", Name = "Net 30" });
            Assert.Equal("Net 30", _db.Scalar($"SELECT Name FROM POA_PayTerm WHERE ID = {term}"));
            // The code check is case-insensitive: a lower-case copy of a taken code is still
            // refused.
            Assert.Throws<UniqueConstraintException>(() => proxy.PaymentTermService.Create(new PaymentTermModel { Code = "j50-n30" }));
            Assert.Equal(1, proxy.PaymentTermService.Delete(term));

            int buyer = proxy.PurchaserService.Create(new PurchaserModel { Code = "J50-BOB", Name = "Bob" });
            Assert.Throws<UniqueConstraintException>(() => proxy.PurchaserService.Create(new PurchaserModel { Code = "J50-BOB" }));
            Assert.Equal(1, proxy.PurchaserService.Delete(buyer));

            int shipVia = proxy.ShipViaService.Create(new ShipViaModel { Code = "J50-UPS", Name = "UPS" });
            Assert.Throws<UniqueConstraintException>(() => proxy.ShipViaService.Create(new ShipViaModel { Code = "J50-UPS" }));
            Assert.Equal(1, proxy.ShipViaService.Delete(shipVia));

            // The charge carries a new tax. Create saves the tax first and stores its ID in the
            // charge's TaxGroupID, as the next assertion compares.
            var charge = new ChargeModel { Code = "J50-FRT", Description = "Freight", ItemTax = new ItemTaxModel { Code = "J50-TAX", Description = "Tax" } };
            int chargeId = proxy.ChargeService.Create(charge);
            Assert.Equal(Scalar("SELECT ID FROM ItemTax WHERE Code = 'J50-TAX'"), Scalar($"SELECT TaxGroupID FROM POA_Charge WHERE ID = {chargeId}"));
            Assert.Throws<UniqueConstraintException>(() => proxy.ChargeService.Create(new ChargeModel { Code = "J50-FRT" }));
            // Charges can be deleted by code as well as by ID; 1 row is removed.
            Assert.Equal(1, proxy.ChargeService.Delete("J50-FRT"));
        }

        // J51: a count session is created with its entries, more are added in bulk and one by one,
        // it is read back, found, updated, refused deletion while entries refer to it, and deleted.
        [Fact]
        public void PhysicalInventoryIsCreatedReadBackFoundUpdatedAndDeleted()
        {
            var proxy = _db.Proxy;
            var sessions = proxy.PhysicalInventoryService;
            var entries = proxy.PhysicalInventoryEntryService;
            int itemA = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J51-A", Description = "A" });
            int itemB = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J51-B", Description = "B" });
            // The entry nested in the session has no PhysicalInventoryId. Create links it to the
            // new session, as the three quantities read back below show.
            var session = new PhysicalInventoryModel
            {
                Code = "J51-PI",
                Description = "Spring count",
                PhysicalInventoryEntries = new List<PhysicalInventoryEntryModel> { new PhysicalInventoryEntryModel { ItemId = itemA, QuantityCounted = 2 } },
            };
            int id = sessions.Create(session);
            // The list overload of Create returns one ID per entry in the list, so Single takes
            // the only one.
            int bulkId = entries.Create(new List<PhysicalInventoryEntryModel> { new PhysicalInventoryEntryModel { PhysicalInventoryId = id, ItemId = itemB, QuantityCounted = 7, BinLocation = "J51-BIN" } }).Single();
            int oneId = entries.Create(new PhysicalInventoryEntryModel { PhysicalInventoryId = id, ItemId = itemB, QuantityCounted = 1 });

            var read = sessions.Get(id, RelatedPhysicalInventory.PhysicalInventoryEntries);
            // Sorting makes the check independent of read order: the nested 2, bulk 7 and single 1
            // come back as 1, 2, 7.
            Assert.Equal(new[] { 1.0, 2.0, 7.0 }, read.PhysicalInventoryEntries.Select(e => e.QuantityCounted).OrderBy(q => q));
            var bulk = entries.Get(bulkId, RelatedPhysicalInventoryEntry.Item, RelatedPhysicalInventoryEntry.PhysicalInventory);
            Assert.Equal("J51-B", bulk.Item.ItemLookupCode);
            Assert.Equal("J51-PI", bulk.PhysicalInventory.Code);
            // Entry GetMulti finds the entry by its bin location.
            Assert.Equal(bulkId, Assert.Single(entries.GetMulti("J51-BIN")).Id);
            Assert.Equal("J51-PI", Assert.Single(sessions.GetMulti("j51-p%")).Code);
            Assert.Throws<UniqueConstraintException>(() => sessions.Create(new PhysicalInventoryModel { Code = "J51-PI" }));

            read.Description = "Summer count";
            Assert.Equal(1, sessions.Update(read));
            Assert.Equal("Summer count", sessions.Get(id).Description);

            // The session cannot be deleted while entries still refer to it.
            Assert.Throws<ForeignKeyConstraintException>(() => sessions.Delete(id));
            Assert.Equal(1, entries.Delete(oneId));
            // Delete with a WHERE fragment and an anonymous parameter object removes the two
            // remaining entries, the nested and the bulk one, and returns that count.
            Assert.Equal(2, entries.Delete("PhysicalInventoryID = @Id", new { Id = id }));
            // With no entries left, the related list comes back empty rather than null.
            Assert.Empty(sessions.Get(id, RelatedPhysicalInventory.PhysicalInventoryEntries).PhysicalInventoryEntries);
            Assert.Equal(1, sessions.Delete(id));
        }

        // J51: SaveCalculatedData saves the session, the counted items and the transfer logs in one
        // transaction and rolls all back on a failure; UpdateItemLastCounted(AndQty) run the given SQL.
        [Fact]
        public void PhysicalInventoryCalculationSavesSessionItemsAndLogsTogether()
        {
            var proxy = _db.Proxy;
            var sessions = proxy.PhysicalInventoryService;
            int itemId = proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J51-C", Description = "C", Quantity = 5 });
            int id = sessions.Create(new PhysicalInventoryModel { Code = "J51-CALC" });
            var session = sessions.Get(id);
            session.Status = PhysicalInventoryStatus.Calculated;
            var item = proxy.ItemService.Get(itemId);
            // The item's new counted quantity, 3, is what SaveCalculatedData must write to the
            // Item table.
            item.Quantity = 3;
            var logs = new List<InventoryTransferLogModel>
            {
                new InventoryTransferLogModel { ItemId = itemId, Quantity = -2, ReferenceId = id, DateTransferred = DateTime.Now },
                new InventoryTransferLogModel { ItemId = itemId, Quantity = -1, ReferenceId = id, DateTransferred = DateTime.Now },
            };

            // Items are matched on the "ID" column and only the listed columns are written. Each
            // log gets its new ID, and the out list reports the inserted rows.
            sessions.SaveCalculatedData(session, new List<ItemModel> { item }, "ID", new List<string> { "Quantity" }, logs, out var inserted);

            // The IDs written back onto the log models match the inserted rows, in the same order.
            Assert.Equal(logs.Select(l => l.Id), inserted.Select(r => r.ID));
            Assert.Equal(-2, Scalar($"SELECT Quantity FROM InventoryTransferLog WHERE ID = {logs[0].Id}"));
            Assert.Equal(-1, Scalar($"SELECT Quantity FROM InventoryTransferLog WHERE ID = {logs[1].Id}"));
            Assert.Equal(3, Scalar($"SELECT Quantity FROM Item WHERE ID = {itemId}"));
            Assert.Equal(PhysicalInventoryStatus.Calculated, sessions.Get(id).Status);

            session.Status = PhysicalInventoryStatus.Closed;
            // An unknown column makes the item update fail with InvalidOperationException. The
            // Closed status set before it is rolled back, so the session still reads Calculated.
            Assert.Throws<InvalidOperationException>(() => sessions.SaveCalculatedData(session, new List<ItemModel> { item }, "ID", new List<string> { "NoSuchColumn" }, logs, out _));
            Assert.Equal(PhysicalInventoryStatus.Calculated, sessions.Get(id).Status);

            // Both methods run the SQL they are given as is. The second statement overwrites the
            // first, so its date and quantity are what is read back.
            sessions.UpdateItemLastCounted($"UPDATE Item SET LastCounted = '2024-07-01' WHERE ID = {itemId}");
            sessions.UpdateItemLastCountedAndQty($"UPDATE Item SET LastCounted = '2024-07-02', Quantity = 1 WHERE ID = {itemId}");
            Assert.Equal(new DateTime(2024, 7, 2), proxy.ItemService.Get(itemId).LastCounted);
            Assert.Equal(1, Scalar($"SELECT Quantity FROM Item WHERE ID = {itemId}"));
        }

        // J52: inventory transfer logs are written with Create and CreateAsync; an attached item is
        // saved first, and refused when its lookup code is taken.
        [Fact]
        public async Task InventoryTransferLogIsCreated()
        {
            var logs = _db.Proxy.InventoryTransferLogService;
            int itemId = _db.Proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J52-A", Description = "A" });

            // Type is set only on the first log; the second shows Create works without it.
            int id = logs.Create(new InventoryTransferLogModel { ItemId = itemId, Quantity = 2, Type = TransferType.TransferOut, DateTransferred = DateTime.Now });
            int idAsync = await logs.CreateAsync(new InventoryTransferLogModel { ItemId = itemId, Quantity = 3, DateTransferred = DateTime.Now });

            Assert.Equal(2, Scalar($"SELECT Quantity FROM InventoryTransferLog WHERE ID = {id}"));
            Assert.Equal(3, Scalar($"SELECT Quantity FROM InventoryTransferLog WHERE ID = {idAsync}"));
            // The log carries a new item and no ItemId. Create saves the item first and writes its
            // ID back onto withItem.ItemId.
            var withItem = new InventoryTransferLogModel { Item = new ItemModel { ItemLookupCode = "J52-B", Description = "B" }, Quantity = 1, DateTransferred = DateTime.Now };
            int idWithItem = logs.Create(withItem);
            Assert.Equal(withItem.ItemId, Scalar($"SELECT ItemID FROM InventoryTransferLog WHERE ID = {idWithItem}"));
            Assert.Equal("J52-B", _db.Proxy.ItemService.Get(withItem.ItemId).ItemLookupCode);
            // An attached item whose lookup code is already taken makes the whole log Create throw
            // UniqueConstraintException.
            Assert.Throws<UniqueConstraintException>(() => logs.Create(new InventoryTransferLogModel { Item = new ItemModel { ItemLookupCode = "J52-A" }, DateTransferred = DateTime.Now }));
        }
    }
}

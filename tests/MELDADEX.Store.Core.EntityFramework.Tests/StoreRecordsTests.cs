/*
 * Covers the other store-record services on the shared store database: time cards, audit log,
 * schedules and their segments, reason codes, receipt templates, serial numbers, vouchers,
 * shipping and transaction entries. Most tests create a record with new related rows nested in the
 * model and read it back with those rows through Related* flags. They also find it by a % pattern,
 * update it and delete it. They check the UniqueConstraintException or
 * ForeignKeyConstraintException raised when a code is repeated or a row is still referenced. Codes
 * carry a J-number prefix, so each test's searches match only its own rows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Models;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    [Collection("store database")]
    public class StoreRecordsTests
    {
        private readonly StoreDatabase _db;

        public StoreRecordsTests(StoreDatabase db)
        {
            _db = db;
        }

        // J36: a time card is created with a new cashier, register and store, read back with them, updated and deleted.
        [Fact]
        public void TimeCardIsCreatedWithItsCashierRegisterAndStoreAndReadBack()
        {
            var timeCards = _db.Proxy.TimeCardService;
            // Cashier, register and store are all new. Create must insert them with the time card
            // and link them to it, as the read with all three Related flags shows.
            int id = timeCards.Create(new TimeCardModel
            {
                Hours = 8.5,
                Cashier = new CashierModel { Number = "J36-C1", Name = "Ann" },
                Register = new RegisterModel { Number = 3601, Description = "Front" },
                Store = new StoreModel { StoreCode = "J36-S1", Name = "Main" }
            });

            var read = timeCards.Get(id, RelatedTimeCard.Cashier, RelatedTimeCard.Register, RelatedTimeCard.Store);
            Assert.Equal(8.5, read.Hours);
            Assert.Equal("J36-C1", read.Cashier.Number);
            Assert.Equal(3601, read.Register.Number);
            Assert.Equal("J36-S1", read.Store.StoreCode);
            // GetAll returns every time card in the shared database, so this card is picked out by
            // its ID.
            Assert.Equal("Ann", timeCards.GetAll(RelatedTimeCard.Cashier).Single(t => t.Id == id).Cashier.Name);

            read.Hours = 9;
            read.Cashier.Name = "Bea";
            // Update saves both the new hours and the attached cashier's new name; the async read
            // below checks the name Bea.
            Assert.Equal(1, timeCards.Update(read));
            Assert.Equal("Bea", timeCards.GetAsync(id, RelatedTimeCard.Cashier).Result.Cashier.Name);

            Assert.Equal(1, timeCards.Delete(id));
            Assert.Null(timeCards.Get(id));
        }

        // J36: a time card whose new cashier repeats a cashier number is refused; a cancelled create writes nothing.
        [Fact]
        public void TimeCardWithADuplicateCashierOrACancelIsNotSaved()
        {
            // A second proxy on the same connection string has its own service instance. The
            // cancelling handler added below therefore stays off the shared _db.Proxy services,
            // and nothing has to remove it.
            var timeCards = new MELDADEXStoreEntityFramework(_db.ConnectionString).TimeCardService;
            _db.Proxy.CashierService.Create(new CashierModel { Number = "J36-C2", Name = "Cy" });
            // The count is taken before either attempt, so a row written by either one would show
            // up in the final comparison.
            int before = timeCards.GetAll().Count;

            // The nested cashier's j36-c2 differs from the existing J36-C2 only in case and is
            // still refused.
            Assert.Throws<UniqueConstraintException>(() => timeCards.Create(new TimeCardModel { Cashier = new CashierModel { Number = "j36-c2" } }));

            // The handler receives the model being created; setting Cancel stops the create.
            timeCards.Event_CreateBefore += (model, e) => e.Cancel = true;
            // A cancelled create returns 0 in place of a new ID.
            Assert.Equal(0, timeCards.Create(new TimeCardModel { Hours = 1 }));
            // The unchanged count shows that neither the refused create nor the cancelled one left
            // a time card behind.
            Assert.Equal(before, timeCards.GetAll().Count);
        }

        // J37: an audit entry is created with its cashier, read back with it, and entries are logged by operation.
        [Fact]
        public void AuditLogEntryIsCreatedWithItsCashierAndLoggedByOperation()
        {
            var auditLog = _db.Proxy.AuditLogService;
            // entry.UserId is compared after Create, so Create is expected to fill it on the model
            // it was given, from the nested cashier.
            var entry = new AuditLogModel { Operation = 5, RecordId = 37, AdditionalInfo = "J37 entry", Cashier = new CashierModel { Number = "J37-C1", Name = "Dee" } };
            int id = auditLog.Create(entry);

            var read = auditLog.Get(id, RelatedAuditLog.Cashier);
            Assert.Equal(entry.UserId, read.UserId);
            Assert.Equal("J37-C1", read.Cashier.Number);
            Assert.Equal("J37 entry", auditLog.GetAsync(id).Result.AdditionalInfo);

            // CreateAndSaveAuditLog returns the new entry's ID. Given ItemChanged and no text, it
            // must store operation 163 and the text Item changed.
            var changed = auditLog.Get(auditLog.CreateAndSaveAuditLog(AuditLogOperationExtended.ItemChanged, 371));
            Assert.Equal(163, changed.Operation);
            Assert.Equal("Item changed", changed.AdditionalInfo);

            // Casting 5 passes the operation by value. The cashier passed last must set the
            // entry's UserId to that cashier's ID.
            var logged = auditLog.Get(auditLog.CreateAndSaveAuditLog((AuditLogOperationExtended)5, 372, "J37 closed", read.Cashier));
            Assert.Equal(5, logged.Operation);
            Assert.Equal("J37 closed", logged.AdditionalInfo);
            Assert.Equal(read.Cashier.Id, logged.UserId);

            // The nested cashier repeats J37-C1, so the entry is refused.
            Assert.Throws<UniqueConstraintException>(() => auditLog.Create(new AuditLogModel { Cashier = new CashierModel { Number = "J37-C1" } }));
        }

        // J37: an audit entry is updated and deleted by its key, in the sync and async forms.
        [Fact]
        public async Task AuditLogEntryIsUpdatedAndDeletedByItsKey()
        {
            var auditLog = _db.Proxy.AuditLogService;
            int id = auditLog.Create(new AuditLogModel { Operation = 7, AdditionalInfo = "J37 first" });
            // A second entry is kept aside to show that updates and deletes by key touch only the
            // row with that key.
            int other = auditLog.Create(new AuditLogModel { Operation = 7, AdditionalInfo = "J37 other" });

            var entry = auditLog.Get(id);
            entry.AdditionalInfo = "J37 changed";
            Assert.Equal(1, auditLog.Update(entry));
            Assert.Equal("J37 changed", auditLog.Get(id).AdditionalInfo);
            entry.AdditionalInfo = "J37 changed again";
            // This test awaits the async forms instead of blocking on .Result, and each returns 1
            // like its sync counterpart.
            Assert.Equal(1, await auditLog.UpdateAsync(entry));
            Assert.Equal("J37 changed again", (await auditLog.GetAsync(id)).AdditionalInfo);
            Assert.Equal("J37 other", auditLog.Get(other).AdditionalInfo);

            Assert.Equal(1, auditLog.Delete(id));
            Assert.Null(auditLog.Get(id));
            // DeleteAsync removes the other entry and returns 1, and GetAsync then gives null.
            Assert.Equal(1, await auditLog.DeleteAsync(other));
            Assert.Null(await auditLog.GetAsync(other));
        }

        // J41: a schedule is created with its segments, found, updated, and deleted only once forced past its segments.
        [Fact]
        public void ScheduleIsCreatedWithItsSegmentsAndDeletedOnlyWhenForced()
        {
            var schedules = _db.Proxy.ScheduleService;
            var schedule = new ScheduleModel { Description = "J41-Week", Increment = 15 };
            // Segments added to the collection before Create are saved with the schedule and must
            // carry its ID.
            schedule.ScheduleSegments.Add(new ScheduleSegmentModel());
            schedule.ScheduleSegments.Add(new ScheduleSegmentModel());
            int id = schedules.Create(schedule);
            // A second schedule whose description also starts with J41-Week lets the search below
            // return both schedules, each with its own segments.
            var weekend = new ScheduleModel { Description = "J41-Weekend" };
            weekend.ScheduleSegments.Add(new ScheduleSegmentModel());
            int weekendId = schedules.Create(weekend);

            var read = schedules.Get(id, RelatedSchedule.ScheduleSegments);
            Assert.Equal(15, read.Increment);
            // The count keeps only segments whose ScheduleId is this schedule's, and there must be
            // 2.
            Assert.Equal(2, read.ScheduleSegments.Count(s => s.ScheduleId == id));
            var found = schedules.GetMulti("J41-Week%", RelatedSchedule.ScheduleSegments);
            Assert.Equal(2, found.Single(s => s.Id == id).ScheduleSegments.Count);
            // J41-Week% matches J41-Week and J41-Weekend. The weekend's single segment must carry
            // the weekend's ID, not the first schedule's.
            Assert.Equal(weekendId, found.Single(s => s.Description == "J41-Weekend").ScheduleSegments.Single().ScheduleId);

            read.Increment = 30;
            Assert.Equal(1, schedules.Update(read));
            Assert.Equal(30, schedules.GetAsync(id).Result.Increment);

            // Without force, the delete is refused while segments refer to the schedule, and the
            // schedule stays. Passing true deletes it, and a repeat then finds nothing and returns
            // 0.
            Assert.Throws<ForeignKeyConstraintException>(() => schedules.Delete(id));
            Assert.NotNull(schedules.Get(id));
            Assert.Equal(1, schedules.Delete(id, true));
            Assert.Null(schedules.Get(id));
            Assert.Equal(0, schedules.Delete(id));
        }

        // J41: a segment is created with a new schedule, read back with it, moved and deleted.
        [Fact]
        public void ScheduleSegmentIsCreatedWithANewScheduleAndReadBack()
        {
            var segments = _db.Proxy.ScheduleSegmentService;
            // The segment is created with a new nested schedule, and the read below checks that
            // the schedule's ID became ScheduleId.
            int id = segments.Create(new ScheduleSegmentModel { Schedule = new ScheduleModel { Description = "J41-Day" } });

            var read = segments.Get(id, RelatedScheduleSegment.Schedule);
            Assert.Equal("J41-Day", read.Schedule.Description);
            Assert.Equal(read.Schedule.Id, read.ScheduleId);

            int otherId = _db.Proxy.ScheduleService.Create(new ScheduleModel { Description = "J41-Night" });
            read.ScheduleId = otherId;
            // Schedule is set to null, so ScheduleId is the only link the update is given; the
            // read below must show J41-Night.
            read.Schedule = null;
            Assert.Equal(1, segments.Update(read));
            Assert.Equal("J41-Night", segments.GetAll(RelatedScheduleSegment.Schedule).Single(s => s.Id == id).Schedule.Description);

            Assert.Equal(1, segments.Delete(id));
            Assert.Null(segments.Get(id));
        }

        // J42: a reason code is created, found, updated and deleted by code; a repeated code is refused.
        [Fact]
        public void ReasonCodeIsCreatedFoundUpdatedAndDeletedByCode()
        {
            var reasonCodes = _db.Proxy.ReasonCodeService;
            int id = reasonCodes.Create(new ReasonCodeModel { Code = "J42-DMG", Description = "Damaged", Type = 4, StartDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 12, 31) });

            var read = reasonCodes.Get(id);
            Assert.Equal("Damaged", read.Description);
            Assert.Equal(new DateTime(2024, 12, 31), read.EndDate);
            // J42-D% matches J42-DMG but not J42-A or J42-B from the other reason-code test.
            Assert.Equal(id, Assert.Single(reasonCodes.GetMulti("J42-D%")).Id);

            read.Description = "Broken";
            Assert.Equal(1, reasonCodes.Update(read));
            Assert.Equal("Broken", reasonCodes.GetAsync(id).Result.Description);

            // Delete takes the code, not the ID.
            Assert.Equal(1, reasonCodes.Delete("J42-DMG"));
            Assert.Null(reasonCodes.Get(id));
        }

        // J42: a code already in use is refused on create (whatever its case) and on update, while saving a code unchanged passes.
        [Fact]
        public void ReasonCodeRefusesACodeAlreadyInUse()
        {
            var reasonCodes = _db.Proxy.ReasonCodeService;
            var today = DateTime.Today;
            reasonCodes.Create(new ReasonCodeModel { Code = "J42-A", StartDate = today, EndDate = today });
            int id = reasonCodes.Create(new ReasonCodeModel { Code = "J42-B", StartDate = today, EndDate = today });

            // j42-a repeats J42-A except for case, so it is refused.
            Assert.Throws<UniqueConstraintException>(() => reasonCodes.Create(new ReasonCodeModel { Code = "j42-a", StartDate = today, EndDate = today }));

            var read = reasonCodes.Get(id);
            // Saving the record with its own code unchanged must not count as a clash with itself.
            Assert.Equal(1, reasonCodes.Update(read));
            read.Code = "J42-A";
            // Changing J42-B to the taken J42-A is refused, and the stored code stays J42-B.
            Assert.Throws<UniqueConstraintException>(() => reasonCodes.Update(read));
            Assert.Equal("J42-B", reasonCodes.Get(id).Code);
        }

        // J43: a receipt template is created with a new store, found with it, updated and deleted by title; a repeated title is refused.
        [Fact]
        public void ReceiptTemplateIsCreatedWithItsStoreAndDeletedByTitle()
        {
            var receipts = _db.Proxy.ReceiptService;
            // The template is created with a new nested store and a title that later serves as the
            // key for deleting it.
            int id = receipts.Create(new ReceiptModel { Title = "J43-Sale", Description = "Sale slip", TemplateSale = "<Sale/>", Store = new StoreModel { StoreCode = "J43-S1", Name = "North" } });

            var read = receipts.Get(id, RelatedReceipt.Store);
            Assert.Equal("<Sale/>", read.TemplateSale);
            Assert.Equal("J43-S1", read.Store.StoreCode);
            // J43-% matches only this test's title J43-Sale, and the template must come back with
            // its store.
            Assert.Equal("J43-S1", Assert.Single(receipts.GetMulti("J43-%", RelatedReceipt.Store)).Store.StoreCode);

            // Titles are unique: the second J43-Sale is refused even though it has no store.
            Assert.Throws<UniqueConstraintException>(() => receipts.Create(new ReceiptModel { Title = "J43-Sale" }));

            read.TemplateSale = "<Sale2/>";
            Assert.Equal(1, receipts.Update(read));
            Assert.Equal("<Sale2/>", receipts.GetAsync(id).Result.TemplateSale);

            // Delete takes the title and removes the one template found above.
            Assert.Equal(1, receipts.Delete("J43-Sale"));
            Assert.Null(receipts.Get(id));
        }

        // J44: a serial number is created with a new item and store, found by any of its numbers, updated and deleted.
        [Fact]
        public void SerialNumberIsCreatedWithItsItemAndStoreAndFound()
        {
            var serials = _db.Proxy.SerialService;
            // The item and store are new and nested, and both must be linked when read with
            // RelatedSerial.Item and RelatedSerial.Store.
            int id = serials.Create(new SerialModel
            {
                SerialNumber = "J44-SN1",
                SerialNumber2 = "J44-IMEI1",
                Status = SerialNumberStatus.Sold,
                Item = new ItemModel { ItemLookupCode = "J44-PHONE", Description = "Phone" },
                Store = new StoreModel { StoreCode = "J44-S1", Name = "East" }
            });

            var read = serials.Get(id, RelatedSerial.Item, RelatedSerial.Store);
            Assert.Equal(SerialNumberStatus.Sold, read.Status);
            Assert.Equal("J44-PHONE", read.Item.ItemLookupCode);
            Assert.Equal("J44-S1", read.Store.StoreCode);
            // The search also looks at SerialNumber2: J44-IMEI% finds this serial through its
            // second number.
            Assert.Equal("J44-PHONE", Assert.Single(serials.GetMulti("J44-IMEI%", RelatedSerial.Item)).Item.ItemLookupCode);

            read.Status = SerialNumberStatus.Available;
            // Item and Store are set to null, so the update is given no related rows and changes
            // only the status.
            read.Item = null;
            read.Store = null;
            Assert.Equal(1, serials.Update(read));
            Assert.Equal(SerialNumberStatus.Available, serials.GetAsync(id).Result.Status);

            Assert.Equal(1, serials.Delete(id));
            Assert.Null(serials.Get(id));
        }

        // J44: a serial whose new item lacks its required code, or repeats an item code, is refused before anything is written.
        [Fact]
        public void SerialNumberWithAnInvalidOrDuplicateItemIsNotSaved()
        {
            var serials = _db.Proxy.SerialService;
            _db.Proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J44-CAM", Description = "Camera" });

            // An item without ItemLookupCode fails with ArgumentException.
            Assert.Throws<ArgumentException>(() => serials.Create(new SerialModel { SerialNumber = "J44-BAD1", Item = new ItemModel { Description = "No code" } }));
            // The item code J44-CAM already exists, so this create is a unique clash.
            Assert.Throws<UniqueConstraintException>(() => serials.Create(new SerialModel { SerialNumber = "J44-BAD2", Item = new ItemModel { ItemLookupCode = "J44-CAM" } }));
            // No serial starting J44-BAD exists afterwards, so neither refused create left its
            // serial behind.
            Assert.Empty(serials.GetMulti("J44-BAD%"));
        }

        // J45: a voucher is created with a new item and store, found by number, updated and deleted; a repeated store code is refused.
        [Fact]
        public void VoucherIsCreatedWithItsItemAndStoreAndFoundByNumber()
        {
            var vouchers = _db.Proxy.VoucherService;
            int id = vouchers.Create(new VoucherModel
            {
                Number = "J45-GV1",
                Balance = 25.50m,
                ExpirationDate = new DateTime(2030, 6, 30),
                Item = new ItemModel { ItemLookupCode = "J45-GIFT", Description = "Gift voucher" },
                Store = new StoreModel { StoreCode = "J45-S1", Name = "West" }
            });

            // The read must give back the decimal balance and the expiration date unchanged, with
            // the item and store linked.
            var read = vouchers.Get(id, RelatedVoucher.Item, RelatedVoucher.Store);
            Assert.Equal(25.50m, read.Balance);
            Assert.Equal(new DateTime(2030, 6, 30), read.ExpirationDate);
            Assert.Equal("J45-GIFT", read.Item.ItemLookupCode);
            Assert.Equal("J45-S1", Assert.Single(vouchers.GetMulti("J45-GV%", RelatedVoucher.Store)).Store.StoreCode);

            // The voucher number J45-GV2 is new, but the nested store repeats J45-S1, so the
            // create is refused.
            Assert.Throws<UniqueConstraintException>(() => vouchers.Create(new VoucherModel { Number = "J45-GV2", Store = new StoreModel { StoreCode = "J45-S1" } }));

            read.Balance = 10m;
            Assert.Equal(1, vouchers.Update(read));
            Assert.Equal(10m, vouchers.GetAsync(id).Result.Balance);

            Assert.Equal(1, vouchers.Delete(id));
            Assert.Null(vouchers.Get(id));
        }

        // J46: a shipping record is created, found by tracking number, updated and deleted by it; a repeated tracking number is refused.
        [Fact]
        public void ShippingRecordIsCreatedFoundAndDeletedByTrackingNumber()
        {
            var shippings = _db.Proxy.ShippingService;
            // StoreId 46 is set directly, with no nested store, and must be read back as given.
            int id = shippings.Create(new ShippingModel { TrackingNumber = "J46-TRK1", StoreId = 46 });

            Assert.Equal(46, shippings.Get(id).StoreId);
            Assert.Equal(id, Assert.Single(shippings.GetMulti("J46-%")).Id);

            // j46-trk1 clashes with J46-TRK1 regardless of case.
            Assert.Throws<UniqueConstraintException>(() => shippings.Create(new ShippingModel { TrackingNumber = "j46-trk1" }));

            var read = shippings.Get(id);
            read.TrackingNumber = "J46-TRK2";
            Assert.Equal(1, shippings.Update(read));
            Assert.Equal("J46-TRK2", shippings.GetAsync(id).Result.TrackingNumber);

            // Delete goes by the tracking number stored after the update, J46-TRK2, not the first
            // one.
            Assert.Equal(1, shippings.Delete("J46-TRK2"));
            Assert.Null(shippings.Get(id));
        }

        // J53: a POS transaction entry is read with the extended properties of its ext row.
        [Fact]
        public void TransactionEntryIsReadWithItsExtendedData()
        {
            // The entry is written with raw SQL, and its Comment J53-line is used to find its new
            // ID.
            _db.Scalar("INSERT INTO TransactionEntry (TransactionNumber, Price, Quantity, Comment) VALUES (53, 4.25, 2, 'J53-line')");
            int id = Convert.ToInt32(_db.Scalar("SELECT ID FROM TransactionEntry WHERE Comment = 'J53-line'"));
            // An ext row of another entry first, so that the entry's ext row has an ID other than the entry's.
            _db.Scalar($"INSERT INTO TransactionEntryExt (EntryID, XmlData) VALUES ({id + 1000}, '<ExtendedProperties/>')");
            _db.Scalar($"INSERT INTO TransactionEntryExt (EntryID, XmlData) VALUES ({id}, '<ExtendedProperties><Property Name=\"GiftWrap\">Yes</Property></ExtendedProperties>')");

            var entries = _db.Proxy.TransactionEntryService;
            var plain = entries.Get(id);
            Assert.Equal(4.25m, plain.Price);
            // Without the related flag no ext data is loaded, so HasExtendedProperty is false.
            Assert.False(plain.HasExtendedProperty);

            // With TransactionEntryExt the ext row must be matched by EntryID, and GiftWrap must
            // be read as Yes from that row's XML.
            var extended = entries.Get(id, RelatedTransactionEntry.TransactionEntryExt);
            Assert.Equal("Yes", extended.GetExtendedProperty("GiftWrap"));
        }
    }
}

/*
 * Integration tests that drive the store database through service objects taken from the shared
 * fixture's Proxy. Each test creates rows, often with nested related models, reads them back with
 * chosen relations, updates and deletes them, and asserts the returned counts and the constraint
 * exceptions. All tests share one database, so each uses codes and numbers carrying its own test
 * number to keep its rows apart. A few rows are inserted with raw SQL through Scalar, and deletes
 * of parents that still have children are expected to fail with ForeignKeyConstraintException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Central.Models.Cryptographer;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using Xunit;

#pragma warning disable CS0618 // RegisterExtModel and CashierExtModel are marked obsolete but are still what the services take

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    /// <summary>
    /// xUnit runs classes in the same named collection one after another, never in parallel, and
    /// hands them the same fixture instance, so these tests see one database in turn.
    /// </summary>
    [Collection("store database")]
    public class StoreTests
    {
        private readonly StoreDatabase _db;

        /// <summary>
        /// xUnit builds a new StoreTests for every test but passes the same StoreDatabase each
        /// time, so rows left by one test stay visible to the others; that is why every code and
        /// number here is distinct.
        /// </summary>
        public StoreTests(StoreDatabase db)
        {
            _db = db;
        }

        // J38: a store with registers and cashiers is created, read back with them, found, updated and deleted.
        [Fact]
        public async Task J38_StoreWithChildren()
        {
            var stores = _db.Proxy.StoreService;
            // Create saves the store together with its nested parent, registers and cashiers and
            // returns the new store's id.
            int id = stores.Create(new StoreModel
            {
                StoreCode = "J38-S1", Name = "High Street",
                ParentStore = new StoreModel { StoreCode = "J38-HQ", Name = "Head office" },
                // Two of each, so at most one child can share its id with the store.
                Registers = new List<RegisterModel> { new RegisterModel { Number = 3801 }, new RegisterModel { Number = 3802 } },
                Cashiers = new List<CashierModel> { new CashierModel { Number = "J38-C1", Name = "Ann" }, new CashierModel { Number = "J38-C2", Name = "Bob" } },
            });
            Assert.True(id > 0);

            // The RelatedStore arguments choose which related data Get loads alongside the store.
            var read = stores.Get(id, RelatedStore.Registers, RelatedStore.Cashiers, RelatedStore.ParentStore);
            Assert.Equal("High Street", read.Name);
            Assert.Equal("J38-HQ", read.ParentStore.StoreCode);
            // Children are sorted before comparing because the test does not rely on the order
            // they load in; the literal is short[] to match the type of Number.
            Assert.Equal(new short[] { 3801, 3802 }, read.Registers.Select(r => r.Number).OrderBy(n => n));
            Assert.Equal(2, read.Cashiers.Count);

            // The pattern works like SQL LIKE: J38-S% matches J38-S1 but neither J38-HQ nor J38-R1
            // from the other test, so exactly one store is found.
            var found = Assert.Single(stores.GetMulti("J38-S%", RelatedStore.Registers, RelatedStore.Cashiers));
            Assert.Equal(new short[] { 3801, 3802 }, found.Registers.Select(r => r.Number).OrderBy(n => n));
            Assert.Equal(2, found.Cashiers.Count);
            var foundAsync = Assert.Single(await stores.GetMultiAsync("J38-S%", RelatedStore.Registers));
            Assert.Equal(2, foundAsync.Registers.Count);

            read.Name = "Market Square";
            // Update returns 1 here, the count of saved rows the test expects for one store.
            Assert.Equal(1, stores.Update(read));
            Assert.Equal("Market Square", (await stores.GetAsync(id)).Name);

            // A second store with the same StoreCode is rejected.
            Assert.Throws<UniqueConstraintException>(() => stores.Create(new StoreModel { StoreCode = "J38-S1", Name = "Dup" }));
            // The store still has registers and cashiers pointing at it, so deleting by id and by
            // code both fail.
            Assert.Throws<ForeignKeyConstraintException>(() => stores.Delete(id));
            Assert.Throws<ForeignKeyConstraintException>(() => stores.Delete("J38-S1"));
            // A separate service built from the connection string, so the cancelling handler is
            // not attached to the shared proxy's StoreService that the other tests use.
            var cancelling = new MELDADEXStoreEntityFramework(_db.ConnectionString).StoreService;
            cancelling.Event_DeleteBefore = (sender, e) => e.Cancel = true;
            // The handler cancels before deleting, so even a forced delete returns 0 and the store
            // survives.
            Assert.Equal(0, cancelling.Delete("J38-S1", bForce: true));
            Assert.NotNull(stores.Get(id));
            // bForce lets the delete through despite the children that made the unforced deletes
            // above throw.
            Assert.Equal(1, stores.Delete(id, bForce: true));
            Assert.Null(stores.Get(id));
            // With its only child store gone, the head office can be deleted by its code.
            Assert.Equal(1, await stores.DeleteAsync("J38-HQ"));
        }

        // J38: every relation of a store loads through Get and GetMulti (and their Async twins).
        [Fact]
        public async Task J38_EveryRelationLoads()
        {
            var stores = _db.Proxy.StoreService;
            // One child for each relation, so every collection below should hold exactly one item.
            int id = stores.Create(new StoreModel
            {
                StoreCode = "J38-R1", Name = "Relations",
                Serials = new List<SerialModel> { new SerialModel { SerialNumber = "J38-SN" } },
                Cashiers = new List<CashierModel> { new CashierModel { Number = "J38-RC", Name = "Cy" } },
                Customers = new List<CustomerModel> { new CustomerModel { AccountNumber = "J38-CU", FirstName = "Di" } },
                Receipts = new List<ReceiptModel> { new ReceiptModel { Title = "J38-RT" } },
                Registers = new List<RegisterModel> { new RegisterModel { Number = 3811 } },
                SalesReps = new List<SalesRepModel> { new SalesRepModel { Number = "J38-SR", Name = "Ed" } },
                Shippings = new List<ShippingModel> { new ShippingModel { TrackingNumber = "J38-TN" } },
                ShipTos = new List<ShipToModel> { new ShipToModel { Name = "J38-ST" } },
                TimeCards = new List<TimeCardModel> { new TimeCardModel() },
                Vouchers = new List<VoucherModel> { new VoucherModel { Number = "J38-VO" } },
            });
            // Coupons, messages and tax entries are written with SQL straight to their tables,
            // each keyed to the new store id.
            _db.Scalar($"INSERT INTO Coupon (CouponNumber, IssuedAtStoreID) VALUES ('J38-CP', {id})");
            _db.Scalar($"INSERT INTO Message (Title, StoreID) VALUES ('J38-MS', {id})");
            _db.Scalar($"INSERT INTO TaxEntry (StoreID) VALUES ({id})");
            // The configuration is created with StoreId, and loads as the single Configuration
            // rather than a collection.
            _db.Proxy.ConfigurationService.Create(new ConfigurationModel { StoreId = id, StoreName = "J38-CF" });

            // Every RelatedStore value is requested, so a relation added to the enum is covered
            // here as well.
            var all = Enum.GetValues(typeof(RelatedStore)).Cast<RelatedStore>().ToArray();
            // The same assertions run over all four read paths: Get, GetAsync, GetMulti and
            // GetMultiAsync.
            foreach (var store in new[] { stores.Get(id, all), await stores.GetAsync(id, all),
                Assert.Single(stores.GetMulti("J38-R1", all)), Assert.Single(await stores.GetMultiAsync("J38-R1", all)) })
            {
                Assert.Single(store.Serials);
                Assert.Single(store.Cashiers);
                Assert.Single(store.Coupons);
                Assert.Single(store.Customers);
                Assert.Single(store.Messages);
                Assert.Single(store.Receipts);
                Assert.Single(store.Registers);
                Assert.Single(store.SalesReps);
                Assert.Single(store.Shippings);
                Assert.Single(store.ShipTos);
                Assert.Single(store.TaxEntries);
                Assert.Single(store.TimeCards);
                Assert.Single(store.Vouchers);
                // The null-conditional makes a missing configuration fail as a wrong value rather
                // than throw.
                Assert.Equal("J38-CF", store.Configuration?.StoreName);
            }

            // Saving the store read with every relation saves each of them back in update mode.
            var loaded = stores.Get(id, all);
            loaded.Configuration.StoreName = "J38-CF2";
            loaded.Vouchers.Single().Number = "J38-VO2";
            // The count is 1 although a voucher and the configuration changed too, and both
            // changes are checked by reading again below.
            Assert.Equal(1, await stores.UpdateAsync(loaded));
            // Each check reloads with just the one relation it needs.
            Assert.Equal("J38-VO2", stores.Get(id, RelatedStore.Vouchers).Vouchers.Single().Number);
            Assert.Equal("J38-CF2", stores.Get(id, RelatedStore.Configurations).Configuration.StoreName);
        }

        // J39: a store configuration is created with options, read back with its OptionsDictionary, its extended
        // properties are edited and saved back to the ConfigurationExt XML, and it is deleted.
        [Fact]
        public async Task J39_ConfigurationOptionsAndExtendedProperties()
        {
            var configurations = _db.Proxy.ConfigurationService;
            var model = new ConfigurationModel { StoreName = "J39-CF" };
            // Options are set through typed flags and read back below through OptionsDictionary.
            model.ConfigurationOptions.POS_EnableBackOrders = true;
            int id = configurations.Create(model);
            Assert.True(id > 0);

            // The ConfigurationExt row is written with SQL, holding a Color element that
            // GetExtendedProperty is expected to return.
            _db.Scalar("INSERT INTO ConfigurationExt (XmlData) VALUES ('<Configuration><Color>red</Color></Configuration>')");
            var read = configurations.Get(id, RelatedConfiguration.ConfigurationExt);
            // The flag set at creation reads true, and an option never set reads false.
            Assert.True(read.OptionsDictionary[ConfigurationOptions.POS_EnableBackOrders]);
            Assert.False(read.OptionsDictionary[ConfigurationOptions.POS_ForceLogonEachSale]);
            Assert.Equal("red", read.GetExtendedProperty("Color"));

            // One property is overwritten and one is new; Update must write both into the XML.
            read.SetExtendedProperty("Color", "blue");
            read.SetExtendedProperty("Size", "L");
            read.StoreName = "J39-CF2";
            Assert.Equal(1, configurations.Update(read));

            var again = await configurations.GetAsync(id, RelatedConfiguration.ConfigurationExt);
            Assert.Equal("J39-CF2", again.StoreName);
            Assert.Equal("blue", again.GetExtendedProperty("Color"));
            Assert.Equal("L", again.GetExtendedProperty("Size"));
            // A second change goes through UpdateAsync, proving the async path also saves the
            // extended XML.
            again.SetExtendedProperty("Color", "green");
            Assert.Equal(1, await configurations.UpdateAsync(again));
            Assert.Equal("green", configurations.Get(id, RelatedConfiguration.ConfigurationExt).GetExtendedProperty("Color"));

            _db.Proxy.StoreService.Create(new StoreModel { StoreCode = "J39-S1" });
            // The nested store repeats a StoreCode that already exists, so this create fails with
            // UniqueConstraintException.
            Assert.Throws<UniqueConstraintException>(() => configurations.Create(new ConfigurationModel { Store = new StoreModel { StoreCode = "J39-S1" } }));
            Assert.Equal(1, await configurations.DeleteAsync(id));
            Assert.Null(configurations.Get(id));
        }

        // J40: a POS profile and a register with its store and extended data are created, read back, found,
        // updated and deleted; the register's extended row is kept through RegisterExtService.
        [Fact]
        public async Task J40_RegisterWithExtendedDataAndPOSProfile()
        {
            var profiles = _db.Proxy.POSProfileService;
            var registers = _db.Proxy.RegisterService;
            int profileId = profiles.Create(new POSProfileModel { Code = "J40-P1", Description = "Fast lane" });
            // POS profile codes are unique.
            Assert.Throws<UniqueConstraintException>(() => profiles.Create(new POSProfileModel { Code = "J40-P1" }));

            // The register is created with a new store and one extended row that points at the
            // profile and holds its XML.
            int registerId = registers.Create(new RegisterModel
            {
                Number = 4001, Description = "J40 till",
                Store = new StoreModel { StoreCode = "J40-S1", Name = "Quay" },
                RegisterExts = new List<RegisterExtModel> { new RegisterExtModel { POSProfileId = profileId, XmlData = "<ExtendedData><Lane>4</Lane></ExtendedData>" } },
            });

            var read = registers.Get(registerId, RelatedRegister.Store, RelatedRegister.RegisterExts);
            Assert.Equal("J40-S1", read.Store.StoreCode);
            Assert.Equal(profileId, Assert.Single(read.RegisterExts).POSProfileId);
            // GetExtendedProperty reads the Lane element out of the extended row's XmlData.
            Assert.Equal("4", read.GetExtendedProperty("Lane"));
            Assert.Equal("4", (await registers.GetAsync(registerId, RelatedRegister.RegisterExts)).GetExtendedProperty("Lane"));
            // The pattern J40 t% matches the Description "J40 till", and the loaded extended row
            // points back at this register.
            Assert.Equal(registerId, Assert.Single(await registers.GetMultiAsync("J40 t%", RelatedRegister.RegisterExts)).RegisterExts.Single().RegisterId);

            read.Description = "J40 till renamed";
            read.Store.Name = "Quay Side";
            Assert.Equal(1, registers.Update(read));
            // Saving the same model a second time still reports one row.
            Assert.Equal(1, await registers.UpdateAsync(read));
            Assert.Equal("J40 till renamed", registers.Get(registerId).Description);
            // Register numbers are unique.
            Assert.Throws<UniqueConstraintException>(() => registers.Create(new RegisterModel { Number = 4001 }));

            var exts = _db.Proxy.RegisterExtService;
            // The extended row's Id was filled in by the earlier read.
            int extId = read.RegisterExts.Single().Id;
            var ext = exts.Get(extId, RelatedRegisterExt.Register, RelatedRegisterExt.POSProfile);
            Assert.Equal("J40-P1", ext.POSProfile.Code);
            Assert.Equal(4001, ext.Register.Number);
            ext.XmlData = "<ExtendedData><Lane>5</Lane></ExtendedData>";
            // The extended row is changed through its own service, and the register then reads the
            // new value.
            Assert.Equal(1, exts.Update(ext));
            Assert.Equal("5", registers.Get(registerId, RelatedRegister.RegisterExts).GetExtendedProperty("Lane"));

            var profile = profiles.Get(profileId, RelatedPOSProfile.RegisterExts);
            Assert.Equal(extId, Assert.Single(profile.RegisterExts).Id);
            profile.Description = "Slow lane";
            Assert.Equal(1, profiles.Update(profile));
            Assert.Equal("Slow lane", Assert.Single(profiles.GetMulti("J40-P%")).Description);

            // The extended row still references both the profile and the register, so neither can
            // be deleted yet.
            Assert.Throws<ForeignKeyConstraintException>(() => profiles.Delete("J40-P1"));
            Assert.Throws<ForeignKeyConstraintException>(() => registers.Delete(registerId));
            // Deleting the extended row first lets the profile and the register be deleted after
            // it.
            Assert.Equal(1, await exts.DeleteAsync(extId));
            Assert.Equal(1, profiles.Delete("J40-P1"));
            // The short cast picks the overload that deletes by register Number instead of by id.
            Assert.Equal(1, registers.Delete((short)4001));
            Assert.Null(registers.Get(registerId));
        }

        // J33: a cashier is created with its store, given login data through CashierExtService, read back with
        // both, found, updated and deleted.
        [Fact]
        public async Task J33_CashierWithLoginData()
        {
            var cashiers = _db.Proxy.CashierService;
            var logins = _db.Proxy.CashierExtService;
            // The cashier is created with a new store nested inside it.
            int cashierId = cashiers.Create(new CashierModel { Number = "J33-C1", Name = "Ann", Store = new StoreModel { StoreCode = "J33-S1" } });
            // Cashier numbers are unique.
            Assert.Throws<UniqueConstraintException>(() => cashiers.Create(new CashierModel { Number = "J33-C1", Name = "Other" }));

            // Passwords are stored encrypted, and the read below decrypts the stored value to
            // compare it.
            int loginId = await logins.CreateAsync(new CashierExtModel
            {
                CashierId = cashierId, Password = Cryptographer.Encrypt("secret"), FailedLoginCounter = 2,
                XmlData = "<ExtendedProperties><Property Name=\"Theme\">dark</Property></ExtendedProperties>",
            });

            var read = cashiers.Get(cashierId, RelatedCashier.Store, RelatedCashier.CashierExts);
            Assert.Equal("J33-S1", read.Store.StoreCode);
            Assert.Equal("secret", Cryptographer.Decrypt(Assert.Single(read.CashierExts).Password));
            // Cashier XML holds Property elements with a Name attribute; GetExtendedProperty reads
            // the one named Theme.
            Assert.Equal("dark", read.GetExtendedProperty("Theme"));
            Assert.Equal("dark", (await cashiers.GetAsync(cashierId, RelatedCashier.CashierExts)).GetExtendedProperty("Theme"));
            Assert.Equal(loginId, Assert.Single(cashiers.GetMulti("J33-C%", RelatedCashier.CashierExts)).CashierExts.Single().Id);

            read.Name = "Anne";
            Assert.Equal(1, cashiers.Update(read));
            // Loading the login with its Cashier shows the renamed cashier saved just before.
            var login = logins.Get(loginId, RelatedCashierExt.Cashier);
            Assert.Equal("Anne", login.Cashier.Name);
            login.FailedLoginCounter = 0;
            login.Lockout = true;
            Assert.Equal(1, logins.Update(login));
            // GetAll may return logins from other tests, so the row is picked by its Id.
            Assert.True(Assert.Single(logins.GetAll(), l => l.Id == loginId).Lockout);

            // The login row still references the cashier, so deleting it first is required.
            Assert.Throws<ForeignKeyConstraintException>(() => cashiers.Delete("J33-C1"));
            Assert.Equal(1, logins.Delete(loginId));
            Assert.Equal(1, await cashiers.DeleteAsync("J33-C1"));
            Assert.Null(cashiers.Get(cashierId));
        }

        // J34: password history rows are written by the three history services, read back, and a new password
        // is checked against the last n of them.
        [Fact]
        public void J34_PasswordHistoryChecks()
        {
            var history = _db.Proxy.PasswordHistoryService;
            // A fixed base time, so the second entry is exactly one day newer than the first.
            var earlier = new DateTime(2024, 1, 1, 8, 0, 0);
            history.Create(new PasswordHistoryModel { ID = 3401, Password = Cryptographer.Encrypt("first"), LastUpdated = earlier });
            // Both rows share ID 3401, and Create returns that shared ID; each ID keeps a history
            // of rows.
            Assert.Equal(3401, history.Create(new PasswordHistoryModel { ID = 3401, Password = Cryptographer.Encrypt("second"), LastUpdated = earlier.AddDays(1) }));
            Assert.Equal(2, history.Get(3401).Count);
            // The check asks whether the password is among the newest n entries: with n of 2 both
            // passwords count; with n of 1 only the newer second one does, so first fails; third
            // was never stored.
            Assert.True(history.CheckPasswordHistoryByCashierIDAndPassword(3401, "first", 2));
            Assert.False(history.CheckPasswordHistoryByCashierIDAndPassword(3401, "first", 1));
            Assert.True(history.CheckPasswordHistoryByCashierIDAndPassword(3401, "second", 1));
            Assert.False(history.CheckPasswordHistoryByCashierIDAndPassword(3401, "third", 2));

            var store = _db.Proxy.StoreUserPasswordHistoryService;
            // Store history is encrypted with CryptographerCentral, and Create returns the row's
            // own id, which is distinct from CashierAutoID.
            int storeRowId = store.Create(new StoreUserPasswordHistoryModel { CashierAutoID = 3402, Password = CryptographerCentral.Encrypt("first"), LastUpdated = earlier });
            store.Create(new StoreUserPasswordHistoryModel { CashierAutoID = 3402, Password = CryptographerCentral.Encrypt("second"), LastUpdated = earlier.AddDays(1) });
            // GetByID looks up by row id and returns a list, which holds one row here.
            Assert.Equal(3402, Assert.Single(store.GetByID(storeRowId)).CashierAutoID);
            Assert.Equal(2, store.GetByAutoID(3402).Count);
            Assert.True(store.CheckPasswordHistoryByCashierAutoIDAndPassword(3402, "first", 2));
            Assert.False(store.CheckPasswordHistoryByCashierAutoIDAndPassword(3402, "first", 1));

            var central = _db.Proxy.MELDADEXCentralUserPasswordHistoryService;
            // Central history is keyed by HQUserID, and its check follows the same newest-n rule
            // as the other two services.
            int centralRowId = central.Create(new MELDADEXCentralUserPasswordHistoryModel { HQUserID = 3403, Password = CryptographerCentral.Encrypt("first"), LastUpdated = earlier });
            central.Create(new MELDADEXCentralUserPasswordHistoryModel { HQUserID = 3403, Password = CryptographerCentral.Encrypt("second"), LastUpdated = earlier.AddDays(1) });
            Assert.Equal(3403, Assert.Single(central.GetByID(centralRowId)).HQUserID);
            Assert.Equal(2, central.GetByHQUserID(3403).Count);
            Assert.True(central.CheckPasswordHistoryByCashierIDAndPassword(3403, "first", 2));
            Assert.False(central.CheckPasswordHistoryByCashierIDAndPassword(3403, "first", 1));
        }
    }
}

/*
 * Exercises the customer service and the services around it: aliases, ext data, ship-tos, coupons
 * and sales reps. Each test creates rows, often with new related rows nested in the model, and
 * reads them back with the related data chosen by Related* flags. It then updates and deletes them
 * and checks the exceptions raised for duplicate keys and for rows that others still refer to.
 * Each test's codes carry its own J-number prefix, so rows another test leaves in the shared
 * database do not clash with its unique keys.
 */
using System.Collections.Generic;
using System.Linq;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using Xunit;

#pragma warning disable CS0618 // CustomerExtModel and CustomerModel.CustomerExts are marked obsolete but still in use.

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    /// <summary>
    /// Joins the xUnit collection whose fixture is StoreDatabase. One database instance is injected
    /// into every constructor, and the collection's tests run one after another, not in parallel.
    /// </summary>
    [Collection("store database")]
    public class CustomerTests
    {
        /// <summary>
        /// Shared by every test in the collection; any row a test does not delete stays in place
        /// for the tests that run after it.
        /// </summary>
        private readonly StoreDatabase _db;

        public CustomerTests(StoreDatabase db)
        {
            _db = db;
        }

        // J25: a customer is created with its cashier, sales rep, store, alias and ship-to, read back with
        // them (and its ext data and the policy), found, updated both ways, refused as a duplicate, deleted.
        [Fact]
        public void CustomerIsCreatedWithItsRelatedRowsReadBackUpdatedAndDeleted()
        {
            var proxy = _db.Proxy;
            var customers = proxy.CustomerService;
            // Cashier, sales rep, store, alias and ship-to are all new rows nested in the model.
            // Create must insert them with the customer and return the new customer's ID, which
            // every later call in this test uses.
            int id = customers.Create(new CustomerModel
            {
                AccountNumber = "J25-C1", FirstName = "Ann",
                Cashier = new CashierModel { Number = "J25-CA1", Name = "Till" },
                SalesRep = new SalesRepModel { Number = "J25-SR1", Name = "Rep" },
                Store = new StoreModel { StoreCode = "J25-ST1", Name = "Main" },
                CustomerAliases = new List<CustomerModel.CustomerAliasModel> { new CustomerModel.CustomerAliasModel { AccountNumber = "J25-C1", AccountAlias = "J25-AL1" } },
                ShipTos = new List<ShipToModel> { new ShipToModel { Name = "J25-SH1" } }
            });
            // The ext row is tied to the customer only by CustomerID, so it can be created only
            // after Create has returned that ID.
            proxy.CustomerExtService.Create(new CustomerExtModel { CustomerID = id, XmlData = "<ExtendedProperties><P Name=\"Tier\">Gold</P></ExtendedProperties>" });
            // No service call adds a policy row here, so one is inserted with raw SQL. The read
            // below expects PolicyModel to be filled once RelatedCustomer.CustomerPolicy is asked
            // for.
            _db.Scalar("INSERT INTO CustomerPolicy (XmlData) VALUES ('<ExtendedProperties/>')");

            var read = customers.Get(id, RelatedCustomer.Cashier, RelatedCustomer.SalesRep, RelatedCustomer.Store,
                RelatedCustomer.CustomerAlias, RelatedCustomer.CustomerExts, RelatedCustomer.CustomerPolicy);
            Assert.Equal("J25-CA1", read.Cashier.Number);
            Assert.Equal("J25-SR1", read.SalesRep.Number);
            Assert.Equal("J25-ST1", read.Store.StoreCode);
            Assert.Equal("J25-AL1", Assert.Single(read.CustomerAliases).AccountAlias);
            Assert.Single(read.CustomerExts);
            // The value comes from the ext XML created above: the element named Tier holds Gold.
            Assert.Equal("Gold", read.GetExtendedProperty("Tier"));
            Assert.NotNull(read.PolicyModel);
            // The ship-to was created nested in the customer, so searching by its name J25-SH1
            // must find one row whose CustomerId is the new customer's ID.
            Assert.Equal(id, Assert.Single(proxy.ShipToService.GetMulti("J25-SH1")).CustomerId);
            Assert.Equal("J25-CA1", Assert.Single(customers.GetMulti("J25-C%", RelatedCustomer.Cashier)).Cashier.Number);

            read.FirstName = "Bea";
            read.Cashier.Name = "Till 2";
            // Update returns 1 for the one customer written. It also saves the attached cashier's
            // new name, which the read after the async update confirms as Till 2.
            Assert.Equal(1, customers.Update(read));
            // UpdateAsync checks the attached cashier, sales rep and store against the other rows, not themselves.
            read.FirstName = "Cleo";
            // .Result blocks until the async update is done; like the sync form, it returns 1.
            Assert.Equal(1, customers.UpdateAsync(read).Result);
            var updated = customers.Get(id, RelatedCustomer.Cashier);
            Assert.Equal("Cleo", updated.FirstName);
            Assert.Equal("Till 2", updated.Cashier.Name);

            // j25-c1 differs from J25-C1 only in case and is still refused, so account numbers
            // clash regardless of case.
            Assert.Throws<UniqueConstraintException>(() => customers.Create(new CustomerModel { AccountNumber = "j25-c1" }));

            // bForce: true lets the delete go through even though alias, ext and ship-to rows
            // still refer to the customer. The next delete test shows that without it such
            // references make Delete throw.
            Assert.Equal(1, customers.Delete(id, bForce: true));
            // A missing ID gives null from Get, not an exception.
            Assert.Null(customers.Get(id));
        }

        // J25: a related row that is taken by another record is still refused on an async update.
        [Fact]
        public void CustomerUpdateAsyncRefusesACashierNumberOfAnotherCashier()
        {
            var customers = _db.Proxy.CustomerService;
            // The first customer's cashier takes number J25-CA2, and the second customer's cashier
            // is then renamed to that number to force the clash.
            customers.Create(new CustomerModel { AccountNumber = "J25-C2", Cashier = new CashierModel { Number = "J25-CA2" } });
            int id = customers.Create(new CustomerModel { AccountNumber = "J25-C3", Cashier = new CashierModel { Number = "J25-CA3" } });

            var model = customers.Get(id, RelatedCustomer.Cashier);
            model.Cashier.Number = "J25-CA2";
            // ThrowsAsync returns a task. .Result waits for it and gives back the caught
            // exception, so its message can be checked.
            var error = Assert.ThrowsAsync<UniqueConstraintException>(() => customers.UpdateAsync(model)).Result;
            // The message names the model type whose unique value clashed; here it is the cashier,
            // not the customer.
            Assert.Contains("CashierModel", error.Message);
        }

        // J25: a customer is not deleted, by id or by account number, while ext data, a ship-to, a coupon or
        // an alias refers to it; a cancelling handler stops the delete.
        [Fact]
        public void CustomerDeleteIsRefusedWhileOtherRowsReferToIt()
        {
            var proxy = _db.Proxy;
            var customers = proxy.CustomerService;
            // Each customer gets exactly one kind of referring row, so each refused delete below
            // has a single cause.
            int withExt = customers.Create(new CustomerModel { AccountNumber = "J25-D1" });
            // Empty XmlData is enough, since only the row's CustomerID reference matters here.
            proxy.CustomerExtService.Create(new CustomerExtModel { CustomerID = withExt, XmlData = "" });
            int withShipTo = customers.Create(new CustomerModel { AccountNumber = "J25-D2", ShipTos = new List<ShipToModel> { new ShipToModel { Name = "J25-SH2" } } });
            int withCoupon = customers.Create(new CustomerModel { AccountNumber = "J25-D3" });
            // The coupon refers to its customer by account number J25-D3, not by ID.
            proxy.CouponService.Create(new CouponModel { CouponNumber = "J25-K1", AccountNumber = "J25-D3" });
            int withAlias = customers.Create(new CustomerModel { AccountNumber = "J25-D4", CustomerAliases = new List<CustomerModel.CustomerAliasModel> { new CustomerModel.CustomerAliasModel { AccountNumber = "J25-D4", AccountAlias = "J25-AL4" } } });

            Assert.Throws<ForeignKeyConstraintException>(() => customers.Delete(withExt));
            Assert.Throws<ForeignKeyConstraintException>(() => customers.Delete(withShipTo));
            Assert.Throws<ForeignKeyConstraintException>(() => customers.Delete(withCoupon));
            Assert.Throws<ForeignKeyConstraintException>(() => customers.Delete(withAlias));
            // Deleting by account number is refused the same way: J25-D3 still has its coupon.
            Assert.Throws<ForeignKeyConstraintException>(() => customers.Delete("J25-D3"));
            // J25-D% matches all four referenced customers, so the async pattern delete must
            // throw. Wait rethrows any assertion failure inside an AggregateException.
            Assert.ThrowsAsync<ForeignKeyConstraintException>(() => customers.DeleteAsync("J25-D%")).Wait();
            // The customer with the coupon must still exist after every refused delete above.
            Assert.NotNull(customers.Get(withCoupon));

            int plain = customers.Create(new CustomerModel { AccountNumber = "J25-D5" });
            // A handler that sets Cancel stops the delete, so Delete returns 0 and J25-D5 stays.
            customers.Event_DeleteBefore = (sender, e) => e.Cancel = true;
            try
            {
                Assert.Equal(0, customers.Delete("J25-D5"));
            }
            finally
            {
                // The handler sits on the shared service instance, so it is cleared in finally. If
                // it were left set, it would cancel deletes in every later test that uses the same
                // proxy.
                customers.Event_DeleteBefore = null;
            }
            // With the handler gone, the same account number is deleted and the count is 1.
            Assert.Equal(1, customers.DeleteAsync("J25-D5").Result);
            Assert.Null(customers.Get(plain));
        }

        // J26: an alias is created for a customer, read back with it, found, updated, refused a second time
        // for the same account number, and deleted by account number.
        [Fact]
        public void CustomerAliasIsCreatedReadBackWithItsCustomerAndDeleted()
        {
            var proxy = _db.Proxy;
            var aliases = proxy.CustomerAliasService;
            // The nested customer has the alias's account number J26-C1, so creating the alias
            // creates that customer too.
            int aliasId = aliases.Create(new CustomerModel.CustomerAliasModel { AccountNumber = "J26-C1", AccountAlias = "J26-AL1", Customer = new CustomerModel { AccountNumber = "J26-C1" } });

            // The alias reaches its customer through the account number, by id and by search alike.
            Assert.Equal("J26-C1", aliases.Get(aliasId, RelatedCustomerAlias.Customers).Customer.AccountNumber);
            Assert.Equal("J26-C1", aliases.GetAsync(aliasId, RelatedCustomerAlias.Customers).Result.Customer.AccountNumber);
            // GetMulti finds the alias by account number and loads its customer in the same call.
            Assert.Equal("J26-C1", Assert.Single(aliases.GetMulti("J26-C1", RelatedCustomerAlias.Customers)).Customer.AccountNumber);

            var alias = aliases.Get(aliasId);
            alias.AccountAlias = "J26-AL2";
            // UpdateAsync returns 1 once the alias text has changed to J26-AL2.
            Assert.Equal(1, aliases.UpdateAsync(alias).Result);
            Assert.Equal("J26-AL2", aliases.Get(aliasId).AccountAlias);

            // A second alias for J26-C1 is refused even though J26-AL3 is a new alias text.
            Assert.Throws<UniqueConstraintException>(() => aliases.Create(new CustomerModel.CustomerAliasModel { AccountNumber = "J26-C1", AccountAlias = "J26-AL3" }));

            // Delete takes the account number, not the alias ID, and removes the one alias row
            // found above.
            Assert.Equal(1, aliases.Delete("J26-C1"));
            Assert.Null(aliases.Get(aliasId));
        }

        // J27: ext data is created with a new customer, read back with it, updated and deleted.
        [Fact]
        public void CustomerExtIsCreatedWithItsCustomerReadBackUpdatedAndDeleted()
        {
            var exts = _db.Proxy.CustomerExtService;
            // No CustomerID is given. The nested customer is created, and the read below expects
            // the ext row to point to it.
            int extId = exts.Create(new CustomerExtModel { XmlData = "<ExtendedProperties/>", Customer = new CustomerModel { AccountNumber = "J27-C1" } });

            var ext = exts.Get(extId, RelatedCustomerExt.Customer);
            Assert.Equal("J27-C1", ext.Customer.AccountNumber);
            // GetAll returns ext rows from other tests too, so the check looks for this row's ID
            // together with its customer.
            Assert.Contains(exts.GetAll(RelatedCustomerExt.Customer), e => e.ID == extId && e.Customer.AccountNumber == "J27-C1");

            ext.XmlData = "<ExtendedProperties><P Name=\"Tier\">Silver</P></ExtendedProperties>";
            Assert.Equal(1, exts.Update(ext));
            Assert.Equal(ext.XmlData, exts.GetAsync(extId).Result.XmlData);

            // The nested customer repeats account number J27-C1, so this create is refused with a
            // unique-constraint error.
            Assert.Throws<UniqueConstraintException>(() => exts.Create(new CustomerExtModel { XmlData = "", Customer = new CustomerModel { AccountNumber = "J27-C1" } }));

            Assert.Equal(1, exts.DeleteAsync(extId).Result);
            Assert.Null(exts.Get(extId));
        }

        // J28: a ship-to is created with a new customer and store, read back with them, found, updated,
        // refused while it is a customer's primary ship-to, then deleted.
        [Fact]
        public void ShipToIsCreatedReadBackUpdatedAndDeletedOnceNoCustomerUsesIt()
        {
            var shipTos = _db.Proxy.ShipToService;
            // Both the customer and the store are new and nested; each must come back linked when
            // read with RelatedShipTo.Customer and RelatedShipTo.Store.
            int id = shipTos.Create(new ShipToModel { Name = "J28-SH1", Customer = new CustomerModel { AccountNumber = "J28-C1" }, Store = new StoreModel { StoreCode = "J28-ST1" } });

            var shipTo = shipTos.Get(id, RelatedShipTo.Customer, RelatedShipTo.Store);
            Assert.Equal("J28-C1", shipTo.Customer.AccountNumber);
            Assert.Equal("J28-ST1", shipTo.Store.StoreCode);
            // J28-SH% matches only this test's ship-to, J28-SH1, and the store must be loaded with
            // it.
            Assert.Equal("J28-ST1", Assert.Single(shipTos.GetMulti("J28-SH%", RelatedShipTo.Store)).Store.StoreCode);

            shipTo.City = "Oslo";
            Assert.Equal(1, shipTos.UpdateAsync(shipTo).Result);
            Assert.Equal("Oslo", shipTos.Get(id).City);

            // An EmailAddress that is not an address is rejected with ArgumentException, not with
            // a database error.
            Assert.Throws<System.ArgumentException>(() => shipTos.Create(new ShipToModel { Name = "J28-SH2", EmailAddress = "not an address" }));

            // Raw SQL makes this ship-to its customer's primary one, and that link must make the
            // service refuse the delete.
            _db.Scalar("UPDATE Customer SET PrimaryShipToID = " + id + " WHERE ID = " + shipTo.CustomerId);
            Assert.Throws<ForeignKeyConstraintException>(() => shipTos.Delete(id));
            // Setting PrimaryShipToID back to 0 removes the link, so the same delete now succeeds.
            _db.Scalar("UPDATE Customer SET PrimaryShipToID = 0 WHERE ID = " + shipTo.CustomerId);
            Assert.Equal(1, shipTos.Delete(id));
            Assert.Null(shipTos.Get(id));
        }

        // J29: a coupon is created for an account, read back with its customer, found, updated and deleted.
        [Fact]
        public void CouponIsCreatedReadBackWithItsCustomerUpdatedAndDeleted()
        {
            var coupons = _db.Proxy.CouponService;
            // AccountNumber and the nested customer both name J29-C1, so the coupon links to the
            // customer created with it.
            int id = coupons.Create(new CouponModel { CouponNumber = "J29-K1", AccountNumber = "J29-C1", CouponValue = 5m, Customer = new CustomerModel { AccountNumber = "J29-C1" } });

            var coupon = coupons.Get(id, RelatedCoupon.Customer);
            Assert.Equal(5m, coupon.CouponValue);
            Assert.Equal("J29-C1", coupon.Customer.AccountNumber);
            // J29-K% matches only J29-K1; the refused J29-K2 below is never saved.
            Assert.Equal("J29-C1", Assert.Single(coupons.GetMulti("J29-K%", RelatedCoupon.Customer)).Customer.AccountNumber);

            coupon.CouponValue = 7.5m;
            // The decimal 7.5 must survive the update unchanged, as the async read checks.
            Assert.Equal(1, coupons.Update(coupon));
            Assert.Equal(7.5m, coupons.GetAsync(id).Result.CouponValue);

            // The coupon number J29-K2 is new, but the nested customer repeats J29-C1, so the
            // create is refused.
            Assert.Throws<UniqueConstraintException>(() => coupons.Create(new CouponModel { CouponNumber = "J29-K2", Customer = new CustomerModel { AccountNumber = "J29-C1" } }));

            Assert.Equal(1, coupons.Delete(id));
            Assert.Null(coupons.Get(id));
        }

        // J35: a sales rep is created with a new store, read back with it, found, updated, refused as a
        // duplicate, refused deletion while a customer uses it, then deleted.
        [Fact]
        public void SalesRepIsCreatedWithItsStoreReadBackUpdatedAndDeleted()
        {
            var proxy = _db.Proxy;
            var reps = proxy.SalesRepService;
            int id = reps.Create(new SalesRepModel { Number = "J35-R1", Name = "J35 Rep", Store = new StoreModel { StoreCode = "J35-ST1", Name = "North" } });

            // The store created with the rep is the one the rep points to.
            Assert.Equal("J35-ST1", reps.Get(id, RelatedSalesRep.Store).Store.StoreCode);
            // CreateAsync also creates the nested store, and .Result gives the new rep's ID.
            int id2 = reps.CreateAsync(new SalesRepModel { Number = "J35-R2", Name = "J35 Rep 2", Store = new StoreModel { StoreCode = "J35-ST2" } }).Result;
            Assert.Equal("J35-ST2", reps.Get(id2, RelatedSalesRep.Store).Store.StoreCode);
            // The pattern J35 Rep% matches both names, J35 Rep and J35 Rep 2, and both reps must
            // come back with their stores loaded.
            Assert.Equal(2, reps.GetMulti("J35 Rep%", RelatedSalesRep.Store).Count(r => r.Store != null));

            var rep = reps.Get(id);
            rep.Name = "J35 Rep One";
            Assert.Equal(1, reps.Update(rep));
            Assert.Equal("J35 Rep One", reps.GetAsync(id).Result.Name);

            // j35-r1 clashes with J35-R1 regardless of case.
            Assert.Throws<UniqueConstraintException>(() => reps.Create(new SalesRepModel { Number = "j35-r1", Name = "Other" }));

            // The customer links to the rep by SalesRepId alone, and that is enough to block the
            // rep's delete until the customer is removed.
            int customerId = proxy.CustomerService.Create(new CustomerModel { AccountNumber = "J35-C1", SalesRepId = id });
            Assert.Throws<ForeignKeyConstraintException>(() => reps.Delete(id));
            proxy.CustomerService.Delete(customerId);
            Assert.Equal(1, reps.Delete(id));
            Assert.Null(reps.Get(id));
            // A repeat delete of the same ID finds nothing and returns 0 instead of throwing.
            Assert.Equal(0, reps.Delete(id));
        }
    }
}

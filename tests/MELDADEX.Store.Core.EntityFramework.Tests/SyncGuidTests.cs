/*
 * Tests the SyncGuid look-up helpers against a live store database shared through the "store
 * database" test collection. The constructor keeps the fixture and builds a
 * MELDADEXStoreEntityFramework on the fixture's connection string before any helper runs. One test
 * creates an item through the proxy, reads its SyncGuid with raw SQL, and checks that two helper
 * routes return that value. The other test checks that every helper returns Guid.Empty for a key
 * that matches no row.
 */
using System;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Utils;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    [Collection("store database")]
    public class SyncGuidTests
    {
        /// <summary>
        /// Shared fixture that provides the proxy, the connection string and raw scalar SQL reads.
        /// </summary>
        private readonly StoreDatabase _db;

        public SyncGuidTests(StoreDatabase db)
        {
            _db = db;
            // The helpers bind to the proxy of the library's current connection string when first used.
            new MELDADEXStoreEntityFramework(db.ConnectionString);
        }

        // J8: the SyncGuid the database gave a new item is found by the item's id.
        [Fact]
        public void ItemSyncGuidIsFoundByItsId()
        {
            int id = _db.Proxy.ItemService.Create(new ItemModel { ItemLookupCode = "J8-ITEM", Description = "Tray" });
            // Reading the column with plain SQL gives an expected value that does not come from
            // the helpers under test.
            var stored = (Guid)_db.Scalar("SELECT SyncGuid FROM Item WHERE ID = " + id);

            // A non-empty value keeps the equality checks below from passing when both sides are
            // Guid.Empty, which the helpers return for unknown keys.
            Assert.NotEqual(Guid.Empty, stored);
            Assert.Equal(stored, SyncGuidHelpers.GetItemSyncGuidById(id));
            // Generic route that takes a table, a key column and a value, so the same row is found
            // by its lookup code instead of its id.
            Assert.Equal(stored, SyncGuidHelpers.GetSyncGuidFromId("Item", "ItemLookupCode", "J8-ITEM"));
        }

        // J8: every look-up reads a table of the schema that has the column it filters on and a SyncGuid;
        // an unknown key gives Guid.Empty.
        [Fact]
        public void EveryLookUpAnswersGuidEmptyForAnUnknownKey()
        {
            // Each method group converts to Func<int, Guid>, so a helper added here must take one
            // int and return a Guid, or the test will not compile.
            var lookUps = new Func<int, Guid>[]
            {
                SyncGuidHelpers.GetStoreSyncGuidFromId,
                SyncGuidHelpers.GetTaxSyncGuidFromId,
                SyncGuidHelpers.GetTaxTotalsSyncGuidFromId,
                SyncGuidHelpers.GetTenderSyncGuidFromId,
                SyncGuidHelpers.GetTenderTotalsSyncGuidFromId,
                SyncGuidHelpers.GetBatchSyncGuidFromBatchNumber,
                SyncGuidHelpers.GetTransactionSyncGuidFromTransactionNumber,
                SyncGuidHelpers.GetItemSyncGuidById,
                SyncGuidHelpers.GetTransactionSyncGuidByTransactionNumber,
                SyncGuidHelpers.GetCustomerSyncGuidById,
                SyncGuidHelpers.GetAccountSyncGuidById,
                SyncGuidHelpers.GetAccountTypeSyncGuidById,
                SyncGuidHelpers.GetShipToSyncGuidById,
                SyncGuidHelpers.GetTransactionEntrySyncGuidById,
                SyncGuidHelpers.GetCashierSyncGuidById,
                SyncGuidHelpers.GetSalesRepSyncGuidById,
                SyncGuidHelpers.GetTenderEntrySyncGuidFromId,
                SyncGuidHelpers.GetOrderHistorySyncGuidById,
                SyncGuidHelpers.GetPaymentSyncGuidById,
                SyncGuidHelpers.GetDropPayoutSyncGuidById,
                SyncGuidHelpers.GetTaxEntrySyncGuidById,
                SyncGuidHelpers.GetSerialSyncGuidById,
                SyncGuidHelpers.GetVoucherSyncGuidFromId,
                SyncGuidHelpers.GetVoucherEntrySyncGuidFromId,
                SyncGuidHelpers.GetTaxSyncGuidById
            };

            foreach (var lookUp in lookUps)
            {
                // The loop stops at the first helper that fails, and the assertion does not name
                // that helper.
                Assert.Equal(Guid.Empty, lookUp(-8));
            }
        }
    }
}

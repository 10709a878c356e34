using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Utils
{
    /// <summary>
    /// Maps an integer key in a store table to that row's SyncGuid. Each helper fixes the table and
    /// the key column. All lookups go through the ARService of one shared instance created when the
    /// class is first used.
    /// </summary>
    public static class SyncGuidHelpers
    {
        #region Private Fields

        // Store the instance of the MELDADEXStoreEntityFramework class
        private static MELDADEXStoreEntityFramework _storeEntityFramework = MELDADEXStoreEntityFramework.Initialize();
        #endregion

        #region Public methods - Generic methods


        /// <summary>
        /// Converts a store ID to a sync GUID by querying the Store table.
        /// </summary>
        /// <param name="storeId">The store ID.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetStoreSyncGuidFromId(int storeId)
        {
            return GetSyncGuidFromId("Store", "ID", storeId);
        }

        /// <summary>
        /// Converts a tax ID to a Tax sync GUID by querying the tax table.
        /// </summary>
        /// <param name="taxId">The tax ID.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetTaxSyncGuidFromId(int taxId)
        {
            // GetTaxSyncGuidById runs the same query.
            return GetSyncGuidFromId("Tax", "ID", taxId);
        }

        /// <summary>
        /// Converts a tax ID to a tax totals sync GUID by querying the [TaxTotals] table.
        /// </summary>
        /// <param name="taxId">The TaxTotals ID.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetTaxTotalsSyncGuidFromId(int taxId)
        {
            return GetSyncGuidFromId("TaxTotals", "ID", taxId);
        }

        /// <summary>
        /// Converts a tender ID to a tender sync GUID by querying the [Tender] table.
        /// </summary>
        /// <param name="tenderId">The tender ID.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetTenderSyncGuidFromId(int tenderId)
        {
            return GetSyncGuidFromId("Tender", "ID", tenderId);
        }

        /// <summary>
        /// Converts a tender totals ID to a sync GUID by querying the [TenderTotals] table.
        /// </summary>
        /// <param name="tenderTotalsId">The tender totals ID.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetTenderTotalsSyncGuidFromId(int tenderTotalsId)
        {
            return GetSyncGuidFromId("TenderTotals", "ID", tenderTotalsId);
        }

        /// <summary>
        /// Converts a batch number to a sync GUID by querying the [Batch] table.
        /// </summary>
        /// <param name="batchNumber">The batch number.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetBatchSyncGuidFromBatchNumber(int batchNumber)
        {
            // Batch rows are matched on BatchNumber, not on ID.
            return GetSyncGuidFromId("Batch", "BatchNumber", batchNumber);
        }

        /// <summary>
        /// Converts a transaction number to a sync GUID by querying the [Transaction] table.
        /// </summary>
        /// <param name="transactionNumber">The transaction number.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetTransactionSyncGuidFromTransactionNumber(int transactionNumber)
        {
            // GetTransactionSyncGuidByTransactionNumber runs the same query. Transaction rows are
            // matched on TransactionNumber.
            return GetSyncGuidFromId("Transaction", "TransactionNumber", transactionNumber);
        }

        /// <summary>
        /// Converts a transaction item ID to a sync GUID by querying the [Item] table.
        /// </summary>
        /// <param name="transactionItemId">The transaction item ID.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetItemSyncGuidById(int transactionItemId)
        {
            return GetSyncGuidFromId("Item", "ID", transactionItemId);
        }

        /// <summary>
        /// Converts a transaction number to a sync GUID by querying the [Transaction] table.
        /// </summary>
        /// <param name="transactionTransactionNumber">The transaction number.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetTransactionSyncGuidByTransactionNumber(int transactionTransactionNumber)
        {
            return GetSyncGuidFromId("Transaction", "TransactionNumber", transactionTransactionNumber);
        }

        /// <summary>
        /// Converts a customer number to a sync GUID by querying the [Customer] table.
        /// </summary>
        /// <param name="customerId">The customer id.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetCustomerSyncGuidById(int customerId)
        {
            return GetSyncGuidFromId("Customer", "ID", customerId);
        }

        /// <summary>
        /// Converts a account number to a sync GUID by querying the [AR_Account] table.
        /// </summary>
        /// <param name="accountId">The account id.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetAccountSyncGuidById(int accountId)
        {
            // The table name is AR_Account, with an underscore.
            return GetSyncGuidFromId("AR_Account", "ID", accountId);
        }

        /// <summary>
        /// Converts a account type number to a sync GUID by querying the [AccountType] table.
        /// </summary>
        /// <param name="accountTypeId">The account type id.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetAccountTypeSyncGuidById(int accountTypeId)
        {
            return GetSyncGuidFromId("AccountType", "ID", accountTypeId);
        }

        /// <summary>
        /// Converts a shipTo number to a sync GUID by querying the [ShipTo] table.
        /// </summary>
        /// <param name="shipToId">The shipTo id.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetShipToSyncGuidById(int shipToId)
        {
            return GetSyncGuidFromId("ShipTo", "ID", shipToId);
        }

        /// <summary>
        /// Converts a TransactionEntry number to a sync GUID by querying the [TransactionEntry] table.
        /// </summary>
        /// <param name="transactionItemId">The TransactionEntry id.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetTransactionEntrySyncGuidById(int transactionItemId)
        {
            return GetSyncGuidFromId("TransactionEntry", "ID", transactionItemId);
        }

        /// <summary>
        /// Converts a cashier number to a sync GUID by querying the [Cashier] table.
        /// </summary>
        /// <param name="cashierId">The cashier id.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetCashierSyncGuidById(int cashierId)
        {
            return GetSyncGuidFromId("Cashier", "ID", cashierId);
        }

        /// <summary>
        /// Converts a sales rep number to a sync GUID by querying the [SalesRep] table.
        /// </summary>
        /// <param name="salesRepId">The sales rep id.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetSalesRepSyncGuidById(int salesRepId)
        {
            return GetSyncGuidFromId("SalesRep", "ID", salesRepId);
        }

        /// <summary>
        /// Retrieves the tender entry sync guid from its tender entry ID.
        /// </summary>
        /// <param name="tenderEntryId">The tender entry ID.</param>
        /// <returns>The sync guid of the tender entry or an empty GUID if not found.</returns>
        public static Guid GetTenderEntrySyncGuidFromId(int tenderEntryId)
        {
            return GetSyncGuidFromId("TenderEntry", "ID", tenderEntryId);
        }

        /// <summary>
        /// Retrieves the order history sync guid from its tender entry order history ID.
        /// </summary>
        /// <param name="tenderEntryOrderHistoryId">The tender entry order history ID.</param>
        /// <returns>The sync guid of the order history or an empty GUID if not found.</returns>
        public static Guid GetOrderHistorySyncGuidById(int tenderEntryOrderHistoryId)
        {
            return GetSyncGuidFromId("OrderHistory", "ID", tenderEntryOrderHistoryId);
        }

        /// <summary>
        /// Retrieves the payment  sync guid from its tender entry payment ID.
        /// </summary>
        /// <param name="tenderEntryPaymentId">The tender entry payment ID.</param>
        /// <returns>The sync guid of the payment  or an empty GUID if not found.</returns>
        public static Guid GetPaymentSyncGuidById(int tenderEntryPaymentId)
        {
            return GetSyncGuidFromId("Payment", "ID", tenderEntryPaymentId);
        }

        /// <summary>
        /// Retrieves the drop payout sync guid from its tender entry drop ID.
        /// </summary>
        /// <param name="tenderEntryDropPayoutId">The tender entry drop ID.</param>
        /// <returns>The sync guid of the drop payout or an empty GUID if not found.</returns>
        public static Guid GetDropPayoutSyncGuidById(int tenderEntryDropPayoutId)
        {
            return GetSyncGuidFromId("DropPayout", "ID", tenderEntryDropPayoutId);
        }

        /// <summary>
        /// Retrieves the tax entry sync guid from its tax entry ID.
        /// </summary>
        /// <param name="taxEntryId">The tax entry ID.</param>
        /// <returns>The sync guid of the tax entry or an empty GUID if not found.</returns>
        public static Guid GetTaxEntrySyncGuidById(int taxEntryId)
        {
            return GetSyncGuidFromId("TaxEntry", "ID", taxEntryId);
        }

        /// <summary>
        /// Retrieves the serial sync guid from its serial ID.
        /// </summary>
        /// <param name="serialId">The serial ID.</param>
        /// <returns>The sync guid of the serial or an empty GUID if not found.</returns>
        public static Guid GetSerialSyncGuidById(int serialId)
        {
            return GetSyncGuidFromId("Serial", "ID", serialId);
        }

        /// <summary>
        /// Converts a voucher ID to a voucher sync GUID by querying the [Voucher] table.
        /// </summary>
        /// <param name="voucherId">The voucher ID.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetVoucherSyncGuidFromId(int voucherId)
        {
            return GetSyncGuidFromId("Voucher", "ID", voucherId);
        }

        /// <summary>
        /// Converts a voucher entry ID to a voucher entry sync GUID by querying the [VoucherEntry] table.
        /// </summary>
        /// <param name="voucherEntryId">The voucher entry ID.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetVoucherEntrySyncGuidFromId(int voucherEntryId)
        {
            return GetSyncGuidFromId("VoucherEntry", "ID", voucherEntryId);
        }

        /// <summary>
        /// Converts a tax ID to a Tax sync GUID by querying the [Tax] table.
        /// </summary>
        /// <param name="taxEntryId">The tax ID.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        public static Guid GetTaxSyncGuidById(int taxEntryId)
        {
            return GetSyncGuidFromId("Tax", "ID", taxEntryId);
        }

        #endregion

        #region Private methods - Generic methods

        /// <summary>
        /// Executes a query to retrieve the sync GUID for a given table, column, and ID.
        /// </summary>
        /// <param name="tableName">The name of the table to query.</param>
        /// <param name="column">The column name to filter by.</param>
        /// <param name="id">The ID or value to search for.</param>
        /// <returns>A sync GUID, or Guid.Empty if not found.</returns>
        /// <remarks>This is a generic method that helps avoid repetitive code. Should only be called when the other helper methods do not work.</remarks>
        public static Guid GetSyncGuidFromId(string tableName, string column, object id)
        {
            // Only the key value is a parameter. The table and column names are placed into the
            // SQL text inside brackets, so they must be fixed names from code. Only tables in the
            // dbo schema are searched.
            string query = $"SELECT [SyncGuid] FROM [dbo].[{tableName}] WHERE [{column}]=@Id";
            object result = _storeEntityFramework.ARService.ExecuteScalar(query, CommandType.Text, new[] { new SqlParameter("@Id", id) });
            
            // A null result means no row matched, which maps to Guid.Empty.
            if (result == null) 
                return Guid.Empty;

            // The value is turned into its string form and parsed back into a Guid.
            return new Guid(result.ToString());
        }
        #endregion
    }
}

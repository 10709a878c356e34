/*
 * Reads and writes accounts-receivable data for a store database. This covers accounts built from
 * customer records and linked back to them, open ledger entries and their details, transactions,
 * audit entries, payments, and customer balances. Work goes through two routes: the sub-services
 * of the storeEntityFramework instance (ARAccountService, ARAccountLinkService,
 * ARTransactionService), and inherited helpers (ExecuteScalar, Add, Modify, GetById, FindBy,
 * Query) that run the SQL constants declared at the top of the class. A new account must be saved
 * before its customer link, because the link takes the ID that saving assigns. The save methods
 * treat an ID of 0 as an insert and check for -1 as the failure value.
 */
using MELDADEX.Store.Core.EntityFramework.Contracts;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Each instance holds its own storeEntityFramework object, so the sub-service calls and the
    /// inherited helper calls of one instance are made side by side rather than through one shared
    /// path.
    /// </summary>
    public class ARService : BaseService, IARService
    {
        /// <summary>
        /// Returns the single TEXT column of one fixed RR_APPDATA row; GetPaymentTermExtend parses
        /// it as an integer closing setting.
        /// </summary>
        private const string GetRRAppData_AccountBillingSettings_Query = @"SELECT [TEXT] FROM RR_APPDATA WHERE ID = 101100002";
        /// <summary>
        /// Same shape as the query above but for a different fixed row; it is read as raw text by
        /// GetRR_AppData.
        /// </summary>
        private const string GetRRAppData_AccountSettings_Query = @"SELECT [TEXT] FROM RR_APPDATA WHERE ID = 101100001";
        /// <summary>
        /// Picks the open ledger entry (ClosingDate NULL) most recently updated for the account
        /// with the given number, and returns only its DueDate.
        /// </summary>
        private const string SQL_SELECT_DUE_DATE_BY_ACCOUNT_NUMBER = @"
            SELECT top 1 A.DueDate FROM AR_LedgerEntry AS A 
            left outer join AR_Account C on A.AccountID = C.ID
            WHERE((A.[ClosingDate] IS NULL) AND(C.Number =@Number)) 
            ORDER BY A.[LastUpdated] desc";
        /// <summary>
        /// Maps a linked object to its A/R account; LinkType distinguishes what LinkID refers to,
        /// and ARAccount_Save writes links with type 1.
        /// </summary>
        private const string GetAccountIdQuery =
            "SELECT AccountID FROM AR_AccountLink " +
            "WHERE (LinkID = @ID) AND (LinkType = @LT)";
        /// <summary>
        /// Self-joins AR_Account so the billing account's number and name come back beside the
        /// account's own columns, and adds the account and customer balance amounts. The LEFT joins
        /// keep the row even when there is no billing account or balance row, leaving those columns
        /// NULL.
        /// </summary>
        private const string GetAccountByIdQuery =
            @"
            SELECT A.ID, A.LastUpdated, A.Number, A.Name, A.ExtCode, A.Title, A.FirstName, A.MiddleName, A.LastName, A.Suffix, A.JobTitle, A.Company, A.Type, A.Status, A.GroupID,
            A.PayTermsID, A.FinChargeID, A.ManagerID, A.CurrencyID, A.CreditLimit, A.CreditLimitCheck, A.BillingAccount, A.Address1, A.Address2, A.City, A.State, A.Zip, 
            A.Country, A.PhoneNumber, A.MobileNumber, A.EMail, A.FaxNumber, A.HomePage, A.IMAddress, A.CountryID, A.RegionID, A.LocationID, A.StatementType, A.StatementDelivery, 
            A.StatementAddress, A.ApplicationMethod, A.ClosingDate, A.ClosingBalance, A.LastStatement, A.Notes, A.ExtData, A.DateOpened, A.LastActivity, A.CustomCode1, 
            A.CustomCode2, A.CustomCode3, A.CustomCode4, A.CustomCode5, A.CustomText1, A.CustomText2, A.CustomText3, A.CustomText4, A.CustomText5, A.CustomNumber1, 
            A.CustomNumber2, A.CustomNumber3, A.CustomNumber4, A.CustomNumber5, A.CustomDate1, A.CustomDate2, A.CustomDate3, A.CustomDate4, A.CustomDate5,A.StoreID, 
            AR_Account.Number AS BillingAccountCode, AR_Account.Name AS BillingAccountName, AR_AccountBalance.Amount AS Balance, AR_CustomerBalance.Amount AS CustomerBalance 
            FROM AR_Account AS A 
            LEFT OUTER JOIN AR_Account ON A.BillingAccount = AR_Account.ID 
            LEFT OUTER JOIN AR_AccountBalance ON A.ID = AR_AccountBalance.ID 
            LEFT OUTER JOIN AR_CustomerBalance ON A.ID = AR_CustomerBalance.ID 
            WHERE (A.ID = @ID)";

        /// <summary>
        /// Same text as SQL_SELECT_DUE_DATE_BY_ACCOUNT_NUMBER; both due-date lookup methods below
        /// run this constant.
        /// </summary>
        private const string GetLastUpdatedLedgerEntryByAccountNumber =
            @"
            SELECT top 1 A.DueDate FROM AR_LedgerEntry AS A 
            left outer join AR_Account C on A.AccountID = C.ID
            WHERE((A.[ClosingDate] IS NULL) AND(C.Number =@Number)) 
            ORDER BY A.[LastUpdated] desc";

        /// <summary>
        /// Lists only open entries (ClosingDate NULL) of one account, ordered by due date and then
        /// by ID so entries with equal dates keep a stable order. For each entry, the two table
        /// functions, called with a NULL second argument, supply the amount and balance triples in
        /// base, LCY and ACY form.
        /// </summary>
        private const string GetAccountBySpecificConditionQuery =
            @"
            SELECT A.ID AS ID, A.LastUpdated, A.AccountID, A.CustomerID, A.StoreID, A.DocumentType, A.DocumentID, A.PostingDate, A.DueDate, A.LedgerType, A.Reference, 
            A.Description, A.CurrencyID, A.CurrencyFactor, A.Positive, A.ClosingDate, A.ReasonID, A.HoldReasonID, A.UndoReasonID, A.AuditEntryID, A.PayMethodID, 
            A.TransactionID, A.ExtReference, B.Amount AS Amount, B.AmountLCY AS AmountLCY, B.AmountACY AS AmountACY, C.Amount AS Balance, C.AmountLCY AS BalanceLCY, 
            C.AmountACY AS BalanceACY, AR_Account.Number AS CustomerCode, AR_Account.Name AS CustomerName, A.LinkType, A.LinkID
            FROM AR_LedgerEntry AS A 
            LEFT OUTER JOIN AR_Account ON A.CustomerID = AR_Account.ID 
            CROSS APPLY fnAR_LedgerAmount(A.ID, NULL) AS B 
            CROSS APPLY fnAR_LedgerBalance(A.ID, NULL) AS C 
            WHERE ((A.[AccountID] = @f1) 
AND (A.[ClosingDate] IS NULL)) ORDER BY A.[DueDate], A.[ID]";

        /// <summary>
        /// The payment ID is formatted straight into the command text instead of being passed as a
        /// parameter.
        /// </summary>
        private const string UpdatePaymentCommentCmd = "UPDATE Payment SET Comment = 'A/R' WHERE (ID = {0})";

        /// <summary>
        /// Runs three updates in one batch. DocumentID is always overwritten on the transaction and
        /// on all of its ledger entries, but Reference is only filled where it is NULL or empty, so
        /// an existing reference is kept. Details are updated only for the single ledger entry ID
        /// that the TOP 1 subquery returns.
        /// </summary>
        private const string UpdateTransactionCmd = @"
            UPDATE [AR_Transaction] SET [Reference]=CASE WHEN ISNULL([Reference],'')='' THEN @Reference ELSE [Reference] END ,[DocumentID]=@DocumentID
            WHERE ID=@TransactionID;
            UPDATE [AR_LedgerEntry] SET [DocumentID]=@DocumentID, [Reference]=CASE WHEN ISNULL([Reference],'')='' THEN @Reference ELSE [Reference] END 
            WHERE [TransactionID]=@TransactionID;
            UPDATE [AR_LedgerEntryDetail] SET [Reference]=CASE WHEN ISNULL([Reference],'')='' THEN @Reference ELSE [Reference] END 
            WHERE [LedgerEntryID] = (SELECT TOP 1 [ID] FROM [AR_LedgerEntry] WHERE [TransactionID]=@TransactionID )";

        /// <summary>
        /// Dates are cut to their day with CONVERT(DATE, ...), so the time parts are ignored. For
        /// example, from 2000-01-01 18:00 to 2000-01-31 00:00 includes an entry due 2000-01-31
        /// 14:00, as long as its posting day is not after the 31st.
        /// </summary>
        private const string GetAccountBalanceTotalAmountByDateCmd =
            @"
            SELECT SUM(Amount) AS Amount 
            FROM AR_AccountBalanceDue 
            WHERE (ID = @ID) AND (CONVERT(DATE,DueDate) BETWEEN CONVERT(DATE, @From) AND CONVERT(DATE, @To)) AND (CONVERT(DATE,PostingDate) <= CONVERT(DATE,@To))";

        /// <summary>
        /// Takes the number of the latest transaction by time, not the highest number, and adds 1;
        /// if the newest row holds 500, the result is 501.
        /// </summary>
        private const string GetNewTransactionNumberQuery =
            "SELECT TOP 1 [TransactionNumber] + 1 FROM [Transaction] ORDER BY [time] DESC";

        /// <summary>
        /// Works the same way as the transaction number query: the ID of the newest Payment row by
        /// Time, plus 1.
        /// </summary>
        private const string GetNewPaymentIdQuery =
            "SELECT TOP 1 [ID] + 1 FROM [Payment] ORDER BY [Time] DESC";

        private const string UpdateCustomerBalanceCmd =
            @"
            UPDATE Customer 
            SET LastClosingBalance = LastClosingBalance + (CASE WHEN @PostingDate <= LastClosingDate THEN @Amount ELSE 0 END), AccountBalance = AccountBalance + @Amount 
            WHERE (ID = @ID)";
        private const string UpdateARAccountLastActivity =
            "UPDATE AR_Account SET LastActivity = @LastActivity WHERE (ID = @ID)";

        /// <summary>
        /// The constant 0 AS Split column marks where the account columns end and the link columns
        /// begin, for the multi-map in GetAccount(string, int). The join condition only matches
        /// links of the given customer, so the row still comes back when no such link exists.
        /// </summary>
        private const string GetARAccountWithLinkByNumberAndCustomerID =
            @"
            SELECT AR_Account.*, 0 AS Split, AR_AccountLink.* FROM AR_Account 
            LEFT JOIN AR_AccountLink ON AR_AccountLink.AccountID = AR_Account.ID AND AR_AccountLink.LinkID = @CustomerID
            WHERE Number = @Number";

        /// <summary>
        /// Resets the due date of every detail of one ledger entry to that detail's own posting
        /// date.
        /// </summary>
        private const string UpdateLedgerEntryDetailDueDateCmd =
            @"
            UPDATE AR_LedgerEntryDetail 
            SET DueDate = PostingDate 
            WHERE LedgerEntryID = @LedgerEntryID";

        /// <summary>
        /// Created once per service instance; every sub-service call below goes through this
        /// object.
        /// </summary>
        private readonly MELDADEXStoreEntityFramework storeEntityFramework = MELDADEXStoreEntityFramework.Initialize();

        public ARService()
        {

        }

        public ARService(string connectionString) : base(connectionString)
        {

        }

        /// <summary>
        /// Builds an unsaved account from a customer; ARAccount_Save(customer, arConfigToken)
        /// builds the same account and then persists it with its link. Token index 0 is read as the
        /// group ID; int.TryParse leaves 0 when the value is missing or not numeric. Null names
        /// concatenate as empty, so FirstName "Ana" with a null LastName gives "Ana ".
        /// </summary>
        public ARAccountModel ARAccount_Get(CustomerModel customer, string[] arConfigToken)
        {
            int groupId = 0;
            int billingAccount = 0;
            if (arConfigToken != null)
            {
                if (arConfigToken.Length > 0)
                {
                    int.TryParse(arConfigToken[0], out groupId); //Group
                }

                if (arConfigToken.Length > 5)
                {
                    int.TryParse(arConfigToken[5], out billingAccount); //Billing Account
                }

            }

            var account = new ARAccountModel();
            account.CopyFrom(customer);
            {
                // ID 0 makes AccountSave take its create path when this model is saved later.
                account.ID = 0;
                account.Number = customer.AccountNumber;
                account.DateOpened = DateTime.Now;
                account.CustomDate1 = DateTime.Now;
                account.CustomDate2 = DateTime.Now;
                account.CustomDate3 = DateTime.Now;
                account.CustomDate4 = DateTime.Now;
                account.CustomDate5 = DateTime.Now;

                account.Name = customer.FirstName + " " + customer.LastName; //customer.Firstname + " " + Customer.Lastname
                account.Address1 = customer.Address; //Customer.Address
                account.Address2 = customer.Address2; //Customer.Address2
                account.City = customer.City; //Customer.City
                account.State = customer.State; //Customer.State
                account.Zip = customer.Zip; //Customer.Zip
                account.Country = customer.Country; //Customer.Country
                account.PhoneNumber = customer.PhoneNumber; //Customer.Phone
                account.FaxNumber = customer.FaxNumber; //Customer.Faxnumber
                account.EMail = customer.EmailAddress; //Customer.Email
                account.GroupID = groupId;//global.AR_Config [Group]
                // With group ID 0 or an unknown ID the lookup yields null, and the credit, terms
                // and statement fields keep whatever CopyFrom set.
                var accountGroup = GetAccountGroup(groupId);
                //Lấy từ loại khách hàng
                if (accountGroup != null)
                {
                    account.CreditLimit = accountGroup.CreditLimit;
                    account.PayTermsID = accountGroup.PayTermsID;
                    account.FinChargeID = accountGroup.FinChargeID;
                    account.ManagerID = accountGroup.ManagerID;
                    account.ApplicationMethod = (byte)accountGroup.ApplicationMethod;
                    account.StatementType = accountGroup.StatementType;
                    account.StatementDelivery = 0;
                    account.Type = 0;
                    account.BillingAccount = 0;
                    account.CreditLimitCheck = AccountCreditLimitCheck.Account;
                }
            }
            return account;
        }


        /// <summary>
        /// Saves the given account first so that a new one gets its ID, then creates or updates the
        /// customer link with that ID. The result of AccountSave is not checked before the link is
        /// written.
        /// </summary>
        public ARAccountModel ARAccount_Save(CustomerModel customer, ARAccountModel aRAccountModel)
        {
            AccountSave(aRAccountModel);

            //Khi tạo account thì update link
            var accountLink = new ARAccountLinkModel();
            accountLink.AccountID = aRAccountModel.ID;
            accountLink.LinkID = customer.Id;
            accountLink.LinkType = 1; //AR_Account.SetAccountLink(ID,Customer.id,AR_AccountLink.LinkType (Customer=1, User=3))
            AccountLinkSave(accountLink);  //Create link account

            return aRAccountModel;
        }

        /// <summary>
        /// Builds the account exactly as ARAccount_Get does, then saves it and its type-1 customer
        /// link in that order. The returned model carries the ID that AccountSave assigned.
        /// </summary>
        public ARAccountModel ARAccount_Save(CustomerModel customer, string[] arConfigToken)
        {
            int groupId = 0;
            int billingAccount = 0;
            if (arConfigToken != null)
            {
                if (arConfigToken.Length > 0)
                {
                    int.TryParse(arConfigToken[0], out groupId); //Group
                }

                if (arConfigToken.Length > 5)
                {
                    int.TryParse(arConfigToken[5], out billingAccount); //Billing Account
                }

            }

            var account = new ARAccountModel();
            account.CopyFrom(customer);
            {
                account.ID = 0;
                account.Number = customer.AccountNumber;
                account.DateOpened = DateTime.Now;
                account.CustomDate1 = DateTime.Now;
                account.CustomDate2 = DateTime.Now;
                account.CustomDate3 = DateTime.Now;
                account.CustomDate4 = DateTime.Now;
                account.CustomDate5 = DateTime.Now;

                account.Name = customer.FirstName + " " + customer.LastName; //customer.Firstname + " " + Customer.Lastname
                account.Address1 = customer.Address; //Customer.Address
                account.Address2 = customer.Address2; //Customer.Address2
                account.City = customer.City; //Customer.City
                account.State = customer.State; //Customer.State
                account.Zip = customer.Zip; //Customer.Zip
                account.Country = customer.Country; //Customer.Country
                account.PhoneNumber = customer.PhoneNumber; //Customer.Phone
                account.FaxNumber = customer.FaxNumber; //Customer.Faxnumber
                account.EMail = customer.EmailAddress; //Customer.Email
                account.GroupID = groupId;//global.AR_Config [Group]
                var accountGroup = GetAccountGroup(groupId);
                //Lấy từ loại khách hàng
                if (accountGroup != null)
                {
                    account.CreditLimit = accountGroup.CreditLimit;
                    account.PayTermsID = accountGroup.PayTermsID;
                    account.FinChargeID = accountGroup.FinChargeID;
                    account.ManagerID = accountGroup.ManagerID;
                    account.ApplicationMethod = (byte)accountGroup.ApplicationMethod;
                    account.StatementType = accountGroup.StatementType;
                    account.StatementDelivery = 0;
                    account.Type = 0;
                    account.BillingAccount = 0;
                    account.CreditLimitCheck = AccountCreditLimitCheck.Account;
                }
            }

            // Must run before the link is built, because for a new account this is where
            // account.ID changes from 0 to the created ID.
            AccountSave(account);

            //Khi tạo account thì update link
            var accountLink = new ARAccountLinkModel();
            accountLink.AccountID = account.ID;
            accountLink.LinkID = customer.Id;
            accountLink.LinkType = 1; //AR_Account.SetAccountLink(ID,Customer.id,AR_AccountLink.LinkType (Customer=1, User=3))
            AccountLinkSave(accountLink);  //Create link account

            return account;
        }

        /// <summary>
        /// Runs the due-date query through ARTransactionService and returns null when the account
        /// has no open ledger entry.
        /// </summary>
        public DateTime? GetLastDueDateByAccountNumber(string accountNumber)
        {
            var lastDueDate = storeEntityFramework.ARTransactionService.QueryBy<ARLedgerEntryModel>(
                GetLastUpdatedLedgerEntryByAccountNumber,
                new { Number = accountNumber }
            ).FirstOrDefault();

            return lastDueDate?.DueDate;
        }

        /// <summary>
        /// An ID of 0 means a new account. Create's return value is written back into the model,
        /// and -1 counts as failure. For an existing ID, success means the update touched at least
        /// one row.
        /// </summary>
        public bool AccountSave(ARAccountModel arAccount)
        {
            if (arAccount.ID == 0)
            {
                arAccount.ID = this.storeEntityFramework.ARAccountService.Create(arAccount);
                return (arAccount.ID != -1);
            }
            else
            {
                return this.storeEntityFramework.ARAccountService.Update(arAccount) > 0;
            }
        }

        public bool IsCreatedARAccount(string accountNumber)
        {
            // Matches on account number only, so true means some account already uses this number,
            // whatever customer it is linked to.
            var ARAccount = this.storeEntityFramework.ARAccountService.FindBy<ARAccountModel>("Number = @Number", new
            {
                Number = accountNumber
            }).FirstOrDefault();

            return ARAccount != null;
        }

        /// <summary>
        /// Tries an update first and creates the link only when no row was affected. On create, the
        /// value Create returns is stored in LinkID, and the method reports false only when LinkID
        /// ends up -1.
        /// </summary>
        public bool AccountLinkSave(ARAccountLinkModel arAccountLink)
        {
            if (this.storeEntityFramework.ARAccountLinkService.Update(arAccountLink) <= 0)
            {
                arAccountLink.LinkID = this.storeEntityFramework.ARAccountLinkService.Create(arAccountLink);
            }

            return (arAccountLink.LinkID != -1);
        }

        /// <summary>
        /// Returns the stored text, or an empty string when the scalar result is null.
        /// </summary>
        public string GetRR_AppData()
        {
            object appDataText = ExecuteScalar(GetRRAppData_AccountSettings_Query, CommandType.Text, null);
            if (appDataText != null)
            {
                return appDataText.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Used by GetPaymentTermExtend. An empty result there leaves the payment term's own
        /// closing value untouched.
        /// </summary>
        public string GetRRAppData_AccountBillingSettings()
        {
            object appDataText = ExecuteScalar(GetRRAppData_AccountBillingSettings_Query, CommandType.Text, null);
            if (appDataText != null)
            {
                return appDataText.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Goes through ARAccountService with ARAccountGroupModel as the result type; returns null
        /// when no group has this ID.
        /// </summary>
        public ARAccountGroupModel GetAccountGroup(int accountGroupID)
        {
            return this.storeEntityFramework.ARAccountService.FindBy<ARAccountGroupModel>(
                "ID = @ID",
                new
                {
                    ID = accountGroupID
                }
                ).FirstOrDefault();
        }

        /// <summary>
        /// Returns null when the object has no link of this type; if several links match, the first
        /// row wins.
        /// </summary>
        public int? GetAccountID(int customerID, int linkType)
        {
            var accountLink = storeEntityFramework.ARAccountLinkService.QueryBy<ARAccountLinkModel>(
                GetAccountIdQuery,
                new
                {
                    ID = customerID,
                    LT = linkType
                }).FirstOrDefault();
            return accountLink?.AccountID;
        }

        /// <summary>
        /// Loads the account with billing and balance columns, then attaches the full billing
        /// account record by its BillingAccount ID. When the framework is central-aware, it also
        /// fills SyncGuid. A missing account returns null and skips both steps.
        /// </summary>
        public ARAccountModel GetAccount(int id)
        {
            var account = storeEntityFramework.ARAccountService.QueryBy<ARAccountModel>(
                GetAccountByIdQuery,
                new
                {
                    ID = id
                }
            ).FirstOrDefault();

            if (account != null)
            {
                account.ARBillingAccount = storeEntityFramework.ARAccountService.Get(account.BillingAccount);
            }

            if (account != null && storeEntityFramework.IsCentralAware)
            {
                account.SyncGuid = SyncGuidHelpers.GetAccountSyncGuidById(account.ID);
            }

            return account;
        }

        /// <summary>
        /// The query is split at the Split column into an account and a link per row. A link is
        /// attached only when its LinkID is positive, so a row with no matching customer link
        /// yields an account with no links. Only the first row is returned.
        /// </summary>
        public ARAccountModel GetAccount(string number, int customerID)
        {
            return Query<ARAccountModel, ARAccountLinkModel, ARAccountModel>(
                GetARAccountWithLinkByNumberAndCustomerID,
                (account, link) =>
                {
                    if (link.LinkID > 0)
                    {
                        account.AccountLinks.Add(link);
                    }
                    return account;
                },
                new
                {
                    Number = number,
                    CustomerID = customerID
                },
                "Split"
            ).FirstOrDefault();
        }

        /// <summary>
        /// Same query and result as GetLastDueDateByAccountNumber, but run through
        /// ARAccountService.
        /// </summary>
        public DateTime? GetLastUpdatedLedgerEntryDueDate(string number)
        {
            var lastDueDate = storeEntityFramework.ARAccountService.QueryBy<ARLedgerEntryModel>(
                GetLastUpdatedLedgerEntryByAccountNumber,
                new { Number = number }
            ).FirstOrDefault();

            return lastDueDate?.DueDate;
        }

        /// <summary>
        /// Returns the account's open entries, earliest due date first, each with its computed
        /// amounts and balances.
        /// </summary>
        public IList<ARLedgerEntryModel> GetLedgerEntries(int accountId)
        {
            return storeEntityFramework.ARAccountService.QueryBy<ARLedgerEntryModel>(
                GetAccountBySpecificConditionQuery,
                new { f1 = accountId }
            );
        }

        /// <summary>
        /// Filters in memory after loading all of the account's open entries, so the database query
        /// is the same as in the unfiltered overload.
        /// </summary>
        public IList<ARLedgerEntryModel> GetLedgerEntries(int accountId, int holdReasonId, bool positive)
        {
            return GetLedgerEntries(accountId)
                .Where(f => f.HoldReasonID == holdReasonId && f.Positive == positive)
                .ToList();
        }

        /// <summary>
        /// Runs the same query with the same parameter as GetLedgerEntries(int).
        /// </summary>
        public IList<ARLedgerEntryModel> GetLedgerEntriesOnCentral(int accountId)
        {
            return storeEntityFramework.ARAccountService.QueryBy<ARLedgerEntryModel>(
                GetAccountBySpecificConditionQuery,
                new { f1 = accountId }
            );
        }

        public void UpdatePaymentComment(int id)
        {
            ExecuteScalar(string.Format(UpdatePaymentCommentCmd, id), CommandType.Text, null);
        }

        /// <summary>
        /// Inserts when ID is 0 and returns the ID from Create. Otherwise it updates and returns
        /// the existing ID, or -1 when no row was affected.
        /// </summary>
        public int SaveTransaction(ARTransactionModel transaction)
        {
            if (transaction.ID == 0)
            {
                transaction.ID = storeEntityFramework.ARTransactionService.Create(transaction);
                return transaction.ID;
            }

            var result = storeEntityFramework.ARTransactionService.Update(transaction);
            return result > 0 ? transaction.ID : -1;
        }

        public int SaveAuditEntry(ARAuditEntryModel auditEntry)
        {
            // Add's result is converted with ToInt, so the caller gets the new key as an int.
            return Add<ARAuditEntryModel>(auditEntry).ToInt();
        }

        public ARAuditEntryModel GetAuditEntry(int id)
        {
            return GetById<ARAuditEntryModel>(id);
        }

        public int SaveLedgerEntry(ARLedgerEntryModel ledgerEntry)
        {
            return Add<ARLedgerEntryModel>(ledgerEntry).ToInt();
        }

        public int UpdateLedgerEntry(ARLedgerEntryModel ledgerEntry)
        {
            return Modify<ARLedgerEntryModel>(ledgerEntry);
        }

        /// <summary>
        /// Also loads the owning account by AccountID; the account stays unset when the entry
        /// itself is not found.
        /// </summary>
        public ARLedgerEntryModel GetLedgerEntry(int id)
        {
            var ledgerEntry = GetById<ARLedgerEntryModel>(id);
            if (ledgerEntry != null)
            {
                ledgerEntry.ARAccount = GetById<ARAccountModel>(ledgerEntry.AccountID);
            }
            return ledgerEntry;
        }

        public int SaveLedgerEntryDetail(ARLedgerEntryDetailModel ledgerEntryDetail)
        {
            return Add<ARLedgerEntryDetailModel>(ledgerEntryDetail).ToInt();
        }

        public int UpdateLedgerEntryDetail(ARLedgerEntryDetailModel ledgerEntryDetail)
        {
            return Modify<ARLedgerEntryDetailModel>(ledgerEntryDetail);
        }

        /// <summary>
        /// Applies UpdateLedgerEntryDetailDueDateCmd to all details of the entry and converts the
        /// scalar result with ToInt.
        /// </summary>
        public int UpdateLedgerEntryDetailDueDate(int ledgerEntryID)
        {
            var parameters = new[]
            {
                new SqlParameter("@LedgerEntryID", ledgerEntryID)
            };

            return ConvertExtension.ToInt(ExecuteScalar(UpdateLedgerEntryDetailDueDateCmd, CommandType.Text, parameters));
        }

        public ARLedgerEntryDetailModel GetLedgerEntryDetail(int id)
        {
            return GetById<ARLedgerEntryDetailModel>(id);
        }

        /// <summary>
        /// Returns only the first matching detail; GetLedgerEntryDetailsByEntryID returns all of
        /// them.
        /// </summary>
        public ARLedgerEntryDetailModel GetLedgerEntryDetailByLedgerEntryID(int ledgerEntryId)
        {
            return FindBy<ARLedgerEntryDetailModel>("LedgerEntryID = @LedgerEntryID", new { LedgerEntryID = ledgerEntryId }).FirstOrDefault();
        }

        public IList<ARLedgerEntryDetailModel> GetLedgerEntryDetailsByEntryID(int ledgerEntryId)
        {
            return FindBy<ARLedgerEntryDetailModel>("LedgerEntryID = @LedgerEntryID", new { LedgerEntryID = ledgerEntryId });
        }

        /// <summary>
        /// Stamps a document ID and a fallback reference on a transaction and its ledger rows in
        /// one batch; existing references are kept.
        /// </summary>
        public int UpdateTransactionReferenceAndDocumentID(int transactionID, string reference, int documentID)
        {
            var parameters = new[]
            {
                new SqlParameter("@Reference", reference),
                new SqlParameter("@DocumentID", documentID),
                new SqlParameter("@TransactionID", transactionID)
            };

            return ConvertExtension.ToInt(ExecuteScalar(UpdateTransactionCmd, CommandType.Text, parameters));
        }

        public decimal GetAccountBalanceTotalAmountByDate(int accountID, DateTime fromDate, DateTime toDate)
        {
            var parameters = new[]
            {
                new SqlParameter("@ID", accountID),
                new SqlParameter("@From", fromDate),
                new SqlParameter("@To", toDate)
            };

            // SUM gives NULL when no rows match. The as decimal? cast then yields null, and the
            // method returns 0 instead.
            var result = ExecuteScalar(GetAccountBalanceTotalAmountByDateCmd, CommandType.Text, parameters) as decimal?;
            return result ?? 0;
        }

        /// <summary>
        /// Same insert-or-update rule as SaveTransaction: the new ID on insert, the existing ID on
        /// a successful update, and -1 when the update changes nothing.
        /// </summary>
        public int SavePayment(PaymentModel payment)
        {
            if (payment.ID == 0)
            {
                payment.ID = Add<PaymentModel>(payment).ToInt();
                return payment.ID;
            }
            else
            {
                return Modify<PaymentModel>(payment) > 0 ? payment.ID : -1;
            }
        }

        /// <summary>
        /// Adds a signed amount to the customer's balances by the posting-date rule in
        /// UpdateCustomerBalanceCmd; a negative amount lowers them.
        /// </summary>
        public int UpdateCustomerBalance(int customerID, decimal amount, DateTime postingDate)
        {
            var parameters = new[]
            {
                new SqlParameter("@ID", customerID),
                new SqlParameter("@Amount", amount),
                new SqlParameter("@PostingDate", postingDate)
            };

            return ConvertExtension.ToInt(ExecuteScalar(UpdateCustomerBalanceCmd, CommandType.Text, parameters));
        }

        /// <summary>
        /// Returns the next number as text, computed from the newest row by time.
        /// </summary>
        public string GenerateNewTransactionNumber()
        {
            return ExecuteScalar(GetNewTransactionNumberQuery, CommandType.Text, null).ToString();
        }

        public string GenerateNewPaymentId()
        {
            return ExecuteScalar(GetNewPaymentIdQuery, CommandType.Text, null).ToString();
        }

        /// <summary>
        /// Loads the account together with its payment term and copies the term into the extended
        /// model. If the billing-settings text parses as an integer, that value replaces
        /// ClosingDayOfMonth. Returns null when the account or its payment term is missing.
        /// </summary>
        public ARPaymentTermExtendModel GetPaymentTermExtend(int accountId)
        {
            var arAccount = storeEntityFramework.ARAccountService.Get(accountId,
                 new[] { RelatedARAccount.PaymentTerm }); //Auto -Closing Day of Menth

            if (arAccount != null && arAccount.ARPaymentTerm != null)
            {
                var paymentTermModel = arAccount.ARPaymentTerm.MapTo<ARPaymentTermExtendModel>();
                var closingApplyMethodValue = GetRRAppData_AccountBillingSettings();
                if (!string.IsNullOrEmpty(closingApplyMethodValue))
                {
                    int i = 0;
                    //1:In this month, 2: In previous month, 3: In next month
                    if (int.TryParse(closingApplyMethodValue, out i))
                    {
                        // A non-numeric setting skips this line, so the mapped value from the
                        // payment term is kept.
                        paymentTermModel.ClosingDayOfMonth = i;
                    }
                }

                return paymentTermModel;
            }

            return null;
        }
    }
}

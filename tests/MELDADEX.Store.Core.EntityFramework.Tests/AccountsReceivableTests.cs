/*
 * Drives the accounts receivable services of the store data layer against a live database,
 * checking results both through the services and by raw SQL. Each test seeds customers, payment
 * terms, groups and application-data rows with SQL through the fixture, then builds a new proxy
 * and calls ARService for the combined operations and the per-table services (account, link,
 * transaction) for create, get and delete. Codes and account numbers carry a per-test prefix so
 * lookups by code or number match that test's rows. Deletes follow the order the foreign keys
 * require: links before accounts, and a transaction with its entries only when forced.
 */
using System;
using System.Linq;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Models;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel, so the seeded rows and
    /// application-data settings below are not changed by another test partway through.
    /// </summary>
    [Collection("store database")]
    public class AccountsReceivableTests
    {
        /// <summary>
        /// Database fixture: supplies the connection string for new proxies and Scalar for seeding
        /// and checking rows with raw SQL.
        /// </summary>
        private readonly StoreDatabase _db;

        public AccountsReceivableTests(StoreDatabase db)
        {
            _db = db;
        }

        /// <summary>
        /// ARService reaches the A/R services through MELDADEXStoreEntityFramework.Initialize(), which takes
        /// the connection string of the proxy constructed last; so each test constructs its proxy first.
        /// </summary>
        private MELDADEXStoreEntityFramework NewProxy() => new MELDADEXStoreEntityFramework(_db.ConnectionString);

        /// <summary>
        /// Inserts a customer with fixed name and address values, reads back its identity by
        /// account number, and returns a model with the same values, so it can be passed to the A/R
        /// services as if it had been loaded. The account number must be unique to the test, or the
        /// ID lookup may return another customer's row.
        /// </summary>
        private CustomerModel NewCustomer(string number)
        {
            _db.Scalar($"INSERT INTO Customer (AccountNumber, FirstName, LastName, Address, City, EmailAddress) VALUES ('{number}', 'Ann', 'Lee', '1 Main St', 'Springfield', 'ann@example.com')");
            int id = Convert.ToInt32(_db.Scalar($"SELECT ID FROM Customer WHERE AccountNumber = '{number}'"));
            return new CustomerModel { Id = id, AccountNumber = number, FirstName = "Ann", LastName = "Lee", Address = "1 Main St", City = "Springfield", EmailAddress = "ann@example.com" };
        }

        /// <summary>
        /// Adds a payment term with a grace period of 30 and returns its ID, looked up by the given
        /// code; the last J31 test expects that 30 back from GetPaymentTermExtend.
        /// </summary>
        private int NewPaymentTerm(string code)
        {
            _db.Scalar($"INSERT INTO AR_PaymentTerms (Code, Name, GracePeriod) VALUES ('{code}', 'Net 30', 30)");
            return Convert.ToInt32(_db.Scalar($"SELECT ID FROM AR_PaymentTerms WHERE Code = '{code}'"));
        }

        /// <summary>
        /// Deleting first keeps a value from an earlier test from staying beside the new one, so
        /// readers of this ID see exactly the text given.
        /// </summary>
        private void SetAppData(int id, string text)
        {
            _db.Scalar($"DELETE FROM RR_APPDATA WHERE ID = {id}");
            _db.Scalar($"INSERT INTO RR_APPDATA (ID, TEXT) VALUES ({id}, '{text}')");
        }

        // J30: open an A/R account for a customer from the A/R settings and its group, link it, find, update, delete.
        [Fact]
        public void J30_OpensLinksFindsAndRemovesACustomersAccount()
        {
            // The term exists before the group because the group row stores its ID in PayTermsID.
            int term = NewPaymentTerm("J30-PT");
            _db.Scalar($"INSERT INTO AR_AccountGroup (Code, Name, CreditLimit, PayTermsID, ApplicationMethod, StatementType) VALUES ('J30-GRP', 'Retail', 500, {term}, 2, 1)");
            int group = Convert.ToInt32(_db.Scalar("SELECT ID FROM AR_AccountGroup WHERE Code = 'J30-GRP'"));
            // The first token of this setting is the group ID; the assertions below expect
            // ARAccount_Get to copy that group's credit limit (500), payment term and application
            // method (2) into the new account.
            SetAppData(101100001, $"{group};0;0;0;0;0");
            var customer = NewCustomer("J30-C1");
            var proxy = NewProxy();
            var ar = proxy.ARService;

            // ARAccount_Get takes the setting as tokens, so it is split on semicolons here; the
            // same array is reused for the duplicate save at the end.
            string[] tokens = ar.GetRR_AppData().Split(';');
            var account = ar.ARAccount_Get(customer, tokens);
            // Before saving, the account has ID 0, takes its number from the customer's account
            // number and its address from the customer, and its name from first and last name
            // joined by a space.
            Assert.Equal((0, "J30-C1", "Ann Lee", "1 Main St"), (account.ID, account.Number, account.Name, account.Address1));
            Assert.Equal((group, 500m, term, (byte)2), (account.GroupID, account.CreditLimit, account.PayTermsID, account.ApplicationMethod));
            Assert.Equal("J30-GRP", ar.GetAccountGroup(group).Code);

            // Saving creates the account row and its customer link; link type 1 is the type
            // GetAccountID finds, while type 3 has no row and gives null.
            ar.ARAccount_Save(customer, account);
            Assert.True(account.ID > 0);
            Assert.True(ar.IsCreatedARAccount("J30-C1"));
            Assert.Equal(account.ID, ar.GetAccountID(customer.Id, 1));
            Assert.Null(ar.GetAccountID(customer.Id, 3));
            var link = proxy.ARAccountLinkService.Get(customer.Id, RelatedARAccountLink.Customer, RelatedARAccountLink.ARAccount);
            Assert.Equal(("J30-C1", "J30-C1"), (link.Customer.AccountNumber, link.ARAccount.Number));
            // GetAccount by number fills AccountLinks only with links for the given link ID, so a
            // different customer ID yields an empty list.
            Assert.Equal(customer.Id, ar.GetAccount("J30-C1", customer.Id).AccountLinks.Single().LinkID);
            Assert.Empty(ar.GetAccount("J30-C1", customer.Id + 1000).AccountLinks);

            account.Notes = "Pays on Fridays";
            Assert.True(ar.AccountSave(account));
            var read = proxy.ARAccountService.Get(account.ID, RelatedARAccount.AccountGroup, RelatedARAccount.PaymentTerm);
            Assert.Equal(("Pays on Fridays", "J30-GRP", "J30-PT"), (read.Notes, read.ARAccountGroup.Code, read.ARPaymentTerm.Code));

            // A second save for the same customer is refused because an account with that number
            // already exists.
            Assert.Throws<UniqueConstraintException>(() => ar.ARAccount_Save(customer, tokens));
            // The account cannot go while its link row refers to it; deleting the link first (one
            // row) lets the account delete return 1.
            Assert.Throws<ForeignKeyConstraintException>(() => proxy.ARAccountService.Delete(account.ID));
            Assert.Equal(1, proxy.ARAccountLinkService.Delete(customer.Id));
            Assert.Equal(1, proxy.ARAccountService.Delete(account.ID));
            Assert.False(ar.IsCreatedARAccount("J30-C1"));
        }

        // J30: saving a link for an already linked customer moves it to the other account; a second link row is refused.
        [Fact]
        public void J30_AccountLinkSaveMovesTheCustomersLinkAndCreateRefusesASecond()
        {
            var customer = NewCustomer("J30-C2");
            var proxy = NewProxy();
            var ar = proxy.ARService;
            // A null token array still creates and links an account, numbered after the customer.
            var first = ar.ARAccount_Save(customer, (string[])null);
            var second = new ARAccountModel { Number = "J30-C2-B", Name = "Second" };
            // AccountSave writes the new ID into the model, which the link below uses.
            Assert.True(ar.AccountSave(second));

            Assert.True(ar.AccountLinkSave(new ARAccountLinkModel { LinkID = customer.Id, LinkType = 1, AccountID = second.ID }));

            Assert.NotEqual(first.ID, second.ID);
            // After the move the customer has a single type-1 link, and GetAccountID now returns
            // the second account.
            Assert.Equal(second.ID, ar.GetAccountID(customer.Id, 1));
            // Create does not move an existing link, so a second row for the same customer and
            // link type breaks the unique constraint.
            Assert.Throws<UniqueConstraintException>(() => proxy.ARAccountLinkService.Create(new ARAccountLinkModel { LinkID = customer.Id, LinkType = 1, AccountID = first.ID }));
        }

        // J31: read an account with an invoice of 100 and a payment of 40 applied to it.
        [Fact]
        public void J31_ReadsBalancesLedgerEntriesAndDueAmountsFromTheDetailRows()
        {
            int term = NewPaymentTerm("J31-PT");
            var customer = NewCustomer("J31-C1");
            var proxy = NewProxy();
            var ar = proxy.ARService;
            // With no setting tokens the account is built without group data, so the payment term
            // is set by hand before saving.
            var account = ar.ARAccount_Get(customer, null);
            account.PayTermsID = term;
            ar.ARAccount_Save(customer, account);
            int audit = ar.SaveAuditEntry(new ARAuditEntryModel { UserID = 31, StoreID = 1 });
            var invoice = new ARLedgerEntryModel { AccountID = account.ID, CustomerID = account.ID, LedgerType = AccountLedgerType.Invoice, Positive = true, PostingDate = new DateTime(2024, 1, 10), DueDate = new DateTime(2024, 2, 10), AuditEntryID = audit };
            invoice.ID = ar.SaveLedgerEntry(invoice);
            var payment = new ARLedgerEntryModel { AccountID = account.ID, CustomerID = account.ID, LedgerType = AccountLedgerType.Payment, PostingDate = new DateTime(2024, 1, 20), DueDate = new DateTime(2024, 1, 20), AuditEntryID = audit };
            payment.ID = ar.SaveLedgerEntry(payment);
            // Adds one detail row to an entry: appliedTo 0 marks the entry's own amount, posted on
            // the entry's date; a non-zero value applies the amount against that other entry and
            // posts it on the payment's date.
            void Detail(ARLedgerEntryModel entry, decimal amount, int appliedTo) => ar.SaveLedgerEntryDetail(new ARLedgerEntryDetailModel
            {
                LedgerEntryID = entry.ID, AccountID = account.ID, LedgerType = entry.LedgerType, Amount = amount, AmountLCY = amount, AmountACY = amount,
                AppliedEntryID = appliedTo, PostingDate = appliedTo == 0 ? entry.PostingDate : payment.PostingDate, DueDate = entry.DueDate, AuditEntryID = audit
            });
            // Worked amounts: the invoice's 100 plus the -40 applied from the payment leaves 60;
            // the payment's -40 plus the 40 applied to the invoice leaves 0.
            Detail(invoice, 100, 0);
            Detail(payment, -40, 0);
            Detail(invoice, -40, payment.ID);
            Detail(payment, 40, invoice.ID);

            var entries = ar.GetLedgerEntries(account.ID);
            // Amount is the entry's own detail amount and Balance the sum of all its details, as
            // the 100/60 and -40/0 pairs show; the LCY pair follows the same sums.
            Assert.Equal(new[] { (payment.ID, -40m, 0m), (invoice.ID, 100m, 60m) }, entries.Select(e => (e.ID, e.Amount, e.Balance)));
            Assert.Equal((100m, 60m), (entries[1].AmountLCY, entries[1].BalanceLCY));
            var read = ar.GetAccount(account.ID);
            // The account balance sums all four details, 100 - 40 - 40 + 40 = 60, and
            // CustomerBalance matches because the account incurred the entries itself.
            Assert.Equal(("J31-C1", 60m, 60m), (read.Number, read.Balance, read.CustomerBalance));
            // The expected totals fit selection by due date with time of day ignored: the range
            // over the posting month holds only the payment's due date, whose balance is 0, a
            // range at midday on the invoice's due date gives its 60, and a range a year later
            // gives 0.
            Assert.Equal(0m, ar.GetAccountBalanceTotalAmountByDate(account.ID, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)));
            Assert.Equal(60m, ar.GetAccountBalanceTotalAmountByDate(account.ID, new DateTime(2024, 2, 10, 12, 0, 0), new DateTime(2024, 2, 10, 12, 0, 0)));
            Assert.Equal(0m, ar.GetAccountBalanceTotalAmountByDate(account.ID, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31)));

            // Once the payment has a closing date, the default GetLedgerEntries lists only the
            // invoice.
            payment.ClosingDate = new DateTime(2024, 1, 20);
            ar.UpdateLedgerEntry(payment);
            Assert.Equal(invoice.ID, ar.GetLedgerEntries(account.ID).Single().ID);
            Assert.Single(ar.GetLedgerEntries(account.ID, 0, true));
            Assert.Empty(ar.GetLedgerEntries(account.ID, 0, false));
            // Both lookups by account number give the invoice's due date, the later of the two
            // entries; an unknown number gives null.
            Assert.Equal(new DateTime(2024, 2, 10), ar.GetLastDueDateByAccountNumber("J31-C1"));
            Assert.Equal(new DateTime(2024, 2, 10), ar.GetLastUpdatedLedgerEntryDueDate("J31-C1"));
            Assert.Null(ar.GetLastDueDateByAccountNumber("J31-NONE"));

            Assert.Equal("J31-C1", ar.GetLedgerEntry(invoice.ID).ARAccount.Number);
            var details = ar.GetLedgerEntryDetailsByEntryID(invoice.ID);
            // Details come back in the order written: the invoice's own 100, then the -40 applied
            // from the payment.
            Assert.Equal(new[] { 100m, -40m }, details.Select(d => d.Amount));
            Assert.Equal(payment.ID, ar.GetLedgerEntryDetail(details[1].ID).AppliedEntryID);
            Assert.Equal(invoice.ID, ar.GetLedgerEntryDetailByLedgerEntryID(invoice.ID).LedgerEntryID);
            Assert.Equal(31, ar.GetAuditEntry(audit).UserID);

            // GetPaymentTermExtend puts the billing setting (row 101100002) into ClosingDayOfMonth.
            SetAppData(101100002, "2");
            // Code and grace period come from the term row made by NewPaymentTerm and linked to
            // the account above.
            var paymentTerm = ar.GetPaymentTermExtend(account.ID);
            Assert.Equal(("J31-PT", 30, 2), (paymentTerm.Code, paymentTerm.GracePeriod, paymentTerm.ClosingDayOfMonth));
        }

        // J31: an entry billed to a billing account counts in its balance, and in the customer balance of the account that incurred it.
        [Fact]
        public void J31_BillingAccountCarriesTheBalanceAndTheSubAccountTheCustomerBalance()
        {
            var proxy = NewProxy();
            // Create also inserts the nested group and billing account and stores their IDs on the
            // sub account; the Get with both relations reads them back, with Role as 1 though the
            // model never set it.
            var sub = new ARAccountModel
            {
                Number = "J31-SUB", Name = "Sub",
                ARAccountGroup = new ARAccountGroupModel { Code = "J31-GRP", Name = "Branches" },
                ARBillingAccount = new ARAccountModel { Number = "J31-BILL", Name = "Head office" }
            };
            sub.ID = proxy.ARAccountService.Create(sub);
            sub = proxy.ARAccountService.Get(sub.ID, RelatedARAccount.AccountGroup, RelatedARAccount.BillingAccount);
            Assert.Equal(("J31-GRP", "J31-BILL", 1), (sub.ARAccountGroup.Code, sub.ARBillingAccount.Number, sub.Role));
            var ar = proxy.ARService;
            // The entry is billed to the billing account but records the sub account as the
            // customer.
            var entry = new ARLedgerEntryModel { AccountID = sub.BillingAccount, CustomerID = sub.ID, LedgerType = AccountLedgerType.Invoice };
            entry.ID = ar.SaveLedgerEntry(entry);
            ar.SaveLedgerEntryDetail(new ARLedgerEntryDetailModel { LedgerEntryID = entry.ID, AccountID = sub.BillingAccount, Amount = 25, AmountLCY = 25 });

            var readSub = ar.GetAccount(sub.ID);
            var readBilling = ar.GetAccount(sub.BillingAccount);

            // The 25 lands in the billing account's Balance and in the sub account's
            // CustomerBalance; each account reads 0 for the other figure.
            Assert.Equal(("J31-BILL", 0m, 25m), (readSub.ARBillingAccount.Number, readSub.Balance, readSub.CustomerBalance));
            Assert.Equal((25m, 0m), (readBilling.Balance, readBilling.CustomerBalance));
            // The sub account still refers to the billing account, so deleting the billing account
            // is refused.
            Assert.Throws<ForeignKeyConstraintException>(() => proxy.ARAccountService.Delete(sub.BillingAccount));
        }

        // J32: post a transaction with its ledger entry, detail and audit entry, a payment, and the customer balance.
        [Fact]
        public void J32_PostsATransactionAndAPaymentAndKeepsTheCustomerBalance()
        {
            var customer = NewCustomer("J32-C1");
            // The closing date sets up the split checked near the end: a balance change dated
            // before it also goes into LastClosingBalance, while a later one goes only into
            // AccountBalance.
            _db.Scalar($"UPDATE Customer SET LastClosingDate = '2024-01-31' WHERE ID = {customer.Id}");
            var proxy = NewProxy();
            var ar = proxy.ARService;
            var account = ar.ARAccount_Save(customer, (string[])null);
            var transaction = new ARTransactionModel { CustomerID = customer.Id, DocumentType = AccountDocumentType.Order, Amount = 100, Balance = 100, Reference = "" };
            // The ledger entry added to the transaction is saved with it and read back below
            // through the ARLedgerEnties relation.
            transaction.ARLedgerEntries.Add(new ARLedgerEntryModel { AccountID = account.ID, CustomerID = account.ID, LedgerType = AccountLedgerType.Invoice, PostingDate = new DateTime(2024, 1, 10), DueDate = new DateTime(2024, 2, 10) });
            // SaveTransaction inserts when ID is 0 and returns the new ID, updates and returns the
            // same ID when the row exists, and returns -1 for an ID with no row.
            Assert.True(ar.SaveTransaction(transaction) > 0);
            transaction.Status = 1;
            Assert.Equal(transaction.ID, ar.SaveTransaction(transaction));
            Assert.Equal(-1, ar.SaveTransaction(new ARTransactionModel { ID = transaction.ID + 100000, Reference = "" }));

            var entry = proxy.ARTransactionService.Get(transaction.ID, RelatedARTransaction.ARLedgerEnties).ARLedgerEntries.Single();
            int audit = ar.SaveAuditEntry(new ARAuditEntryModel { UserID = 32 });
            entry.AuditEntryID = audit;
            // Returns the number of rows updated, so 1 confirms the audit ID was written.
            Assert.Equal(1, ar.UpdateLedgerEntry(entry));
            var detail = new ARLedgerEntryDetailModel { LedgerEntryID = entry.ID, AccountID = account.ID, Amount = 100, PostingDate = entry.PostingDate, DueDate = entry.DueDate, AuditEntryID = audit };
            detail.ID = ar.SaveLedgerEntryDetail(detail);
            detail.DetailType = 1;
            Assert.Equal(1, ar.UpdateLedgerEntryDetail(detail));
            // Resetting due dates by entry ID gives the detail the entry's posting date as its due
            // date, while the DetailType just updated stays 1.
            ar.UpdateLedgerEntryDetailDueDate(entry.ID);
            Assert.Equal((1, new DateTime(2024, 1, 10)), (ar.GetLedgerEntryDetail(detail.ID).DetailType, ar.GetLedgerEntryDetail(detail.ID).DueDate));

            // The second call changes the document ID to 321 but the reference keeps its first
            // value, and the ledger entry and detail receive the same reference and ID, as the
            // reads below expect.
            ar.UpdateTransactionReferenceAndDocumentID(transaction.ID, "INV-32", 320);
            ar.UpdateTransactionReferenceAndDocumentID(transaction.ID, "INV-OTHER", 321);
            var read = proxy.ARTransactionService.Get(transaction.ID, RelatedARTransaction.Customer, RelatedARTransaction.Account, RelatedARTransaction.ARAuditEnties);
            Assert.Equal(("INV-32", 321, 1), (read.Reference, read.DocumentID, read.Status));
            Assert.Equal(("J32-C1", "J32-C1"), (read.Customer.AccountNumber, read.ARAccount.Number));
            Assert.Equal(("INV-32", 321, "INV-32"), (read.ARLedgerEntries.Single().Reference, read.ARLedgerEntries.Single().DocumentID, read.ARLedgerEntryDetails.Single().Reference));
            Assert.Equal(32, read.ARAuditEntries.Single().UserID);

            // The expectations below take the next payment ID as one past this payment's ID and
            // the next transaction number as one past 9032041, the number of the row inserted with
            // the same time.
            var payment = new PaymentModel { CustomerID = customer.Id, Amount = 40, Time = new DateTime(2999, 12, 31, 23, 0, 0) };
            Assert.True(ar.SavePayment(payment) > 0);
            payment.Amount = 45;
            Assert.Equal(payment.ID, ar.SavePayment(payment));
            ar.UpdatePaymentComment(payment.ID);
            // The comment set by UpdatePaymentComment and the amount of 45 show that the second
            // SavePayment updated the row instead of adding one.
            Assert.Equal("A/R", _db.Scalar($"SELECT Comment FROM Payment WHERE ID = {payment.ID}"));
            Assert.Equal(45m, _db.Scalar($"SELECT Amount FROM Payment WHERE ID = {payment.ID}"));
            Assert.Equal((payment.ID + 1).ToString(), ar.GenerateNewPaymentId());
            _db.Scalar("INSERT INTO [Transaction] (TransactionNumber, Time) VALUES (9032041, '2999-12-31 23:00:00')");
            Assert.Equal("9032042", ar.GenerateNewTransactionNumber());

            // Worked case: 50 dated before the closing date and 20 after it give AccountBalance 70
            // and LastClosingBalance 50.
            ar.UpdateCustomerBalance(customer.Id, 50, new DateTime(2024, 1, 15));
            ar.UpdateCustomerBalance(customer.Id, 20, new DateTime(2024, 2, 10));
            Assert.Equal(70m, _db.Scalar($"SELECT AccountBalance FROM Customer WHERE ID = {customer.Id}"));
            Assert.Equal(50m, _db.Scalar($"SELECT LastClosingBalance FROM Customer WHERE ID = {customer.Id}"));

            // A plain delete is refused while ledger rows refer to the transaction; the forced
            // delete removes it together with its entry and detail.
            Assert.Throws<ForeignKeyConstraintException>(() => proxy.ARTransactionService.Delete(transaction.ID));
            Assert.Equal(1, proxy.ARTransactionService.Delete(transaction.ID, true));
            Assert.Null(ar.GetLedgerEntry(entry.ID));
            Assert.Null(ar.GetLedgerEntryDetail(detail.ID));

            var other = NewCustomer("J32-C2");
            // Create with a nested account inserts that account as well and links it to the
            // transaction.
            int withAccount = proxy.ARTransactionService.Create(new ARTransactionModel { CustomerID = other.Id, Reference = "", ARAccount = new ARAccountModel { Number = "J32-A2", Name = "Ann Lee" } });
            Assert.Equal("J32-A2", proxy.ARTransactionService.Get(withAccount, RelatedARTransaction.Account).ARAccount.Number);
        }
    }
}

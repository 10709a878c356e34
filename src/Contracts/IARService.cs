/*
 * Declares accounts receivable operations: getting and saving a customer's AR account, account
 * links and groups, ledger entries with their detail rows, audit entries, transactions and
 * payments, balance queries, and generation of new transaction numbers and payment ids. Save
 * methods take a model and return an int, while Update variants take either a model or an id. The
 * interface itself sets no order between calls.
 */
using System;
using System.Collections.Generic;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Contracts
{
    public interface IARService
    {
        ARAccountModel ARAccount_Get(CustomerModel customer, string[] arConfigToken);
        /// <summary>
        /// There are two ARAccount_Save overloads: one takes a prepared ARAccountModel, the other
        /// takes the same string-array token that ARAccount_Get takes.
        /// </summary>
        ARAccountModel ARAccount_Save(CustomerModel customer, ARAccountModel aRAccountModel);
        ARAccountModel ARAccount_Save(CustomerModel customer, string[] arConfigToken);
        DateTime? GetLastDueDateByAccountNumber(string accountNumber);
        bool IsCreatedARAccount(string accountNumber);

        bool AccountSave(ARAccountModel arAccount);
        bool AccountLinkSave(ARAccountLinkModel arAccountLink);
        string GetRR_AppData();
        ARAccountGroupModel GetAccountGroup(int accountGroupID);
        int? GetAccountID(int customerID, int linkType);
        ARAccountModel GetAccount(int id);
        DateTime? GetLastUpdatedLedgerEntryDueDate(string number);
        /// <summary>
        /// All three filters, account id, hold reason id and the positive flag, are required values
        /// with no nullable option.
        /// </summary>
        IList<ARLedgerEntryModel> GetLedgerEntries(int accountId, int holdReasonId, bool positive);
        void UpdatePaymentComment(int id);

        int SaveTransaction(ARTransactionModel transaction);

        //audit
        int SaveAuditEntry(ARAuditEntryModel auditEntry);
        ARAuditEntryModel GetAuditEntry(int id);

        //Ledger
        int SaveLedgerEntry(ARLedgerEntryModel ledgerEntry);
        int UpdateLedgerEntry(ARLedgerEntryModel ledgerEntry);
        ARLedgerEntryModel GetLedgerEntry(int id);

        int SaveLedgerEntryDetail(ARLedgerEntryDetailModel ledgerEntryDetail);
        int UpdateLedgerEntryDetail(ARLedgerEntryDetailModel ledgerEntryDetail);
        int UpdateLedgerEntryDetailDueDate(int ledgerEntryID);
        ARLedgerEntryDetailModel GetLedgerEntryDetail(int id);
        ARLedgerEntryDetailModel GetLedgerEntryDetailByLedgerEntryID(int ledgerEntryId);
        IList<ARLedgerEntryDetailModel> GetLedgerEntryDetailsByEntryID(int ledgerEntryId);
        int UpdateTransactionReferenceAndDocumentID(int transactionID, string reference, int documentID);
        /// <summary>
        /// Both date bounds are non-nullable DateTime, so every call must give a full range.
        /// </summary>
        decimal GetAccountBalanceTotalAmountByDate(int accountID, DateTime fromDate, DateTime toDate);
        int SavePayment(PaymentModel payment);
        /// <summary>
        /// Takes the amount as a decimal together with its own posting date, as a call of its own
        /// apart from SavePayment.
        /// </summary>
        int UpdateCustomerBalance(int customerID, decimal amount, DateTime postingDate);
        string GenerateNewTransactionNumber();
        string GenerateNewPaymentId();
        ARPaymentTermExtendModel GetPaymentTermExtend(int accountId);
    }
}

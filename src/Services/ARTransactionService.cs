/*
 * Reads, creates, updates and deletes accounts-receivable transactions along with their customer,
 * cashier, tender, account link and ledger rows, using helpers inherited from BaseService. Each
 * write runs the same steps: a cancelable before-event, IsValid, unique-constraint checks, adds,
 * modifies or removes queued in one unit of work, a single SaveChanges, then the after-event.
 * Create stores related objects first so their returned keys can be copied onto the transaction,
 * and Delete reuses Get to load the ledger rows it removes.
 */
using System.ComponentModel;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System.Linq;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
	public class ARTransactionService : BaseService
	{
		public ARTransactionService()
		{
		}

		public ARTransactionService(string connectionString)
			: base(connectionString)
		{
		}
			
		/// <summary>
		/// Loads the transaction by id, then fills only the related members named in
		/// includedObjects, in the order given; if no transaction is found it returns null and
		/// loads nothing.
		/// </summary>
		public ARTransactionModel Get(int id, params RelatedARTransaction[] includedObjects)
		{
			ARTransactionModel model = GetById<ARTransactionModel>(id);
			if(model != null)
			{
				foreach (RelatedARTransaction related in includedObjects)
				{
					switch (related)
					{
						case RelatedARTransaction.Customer:
							model.Customer = GetById<CustomerModel>(model.CustomerID);
							break;
						case RelatedARTransaction.Cashier:
							model.Cashier = GetById<CashierModel>(model.CashierID);
							break;
						case RelatedARTransaction.Tender:
							model.Tender = GetById<TenderModel>(model.TenderID);
							break;
						case RelatedARTransaction.Account:
							// The account is reached through a link row whose LinkID equals the
							// customer's ID; only the first match is used, and with no match
							// ARAccount is left unchanged.
							ARAccountLinkModel auxARAccountLink = GetBy<ARAccountLinkModel, int>(new[] { model.CustomerID }, "LinkID").FirstOrDefault();
							if (auxARAccountLink == null) break;
							model.ARAccount = GetById<ARAccountModel>(auxARAccountLink.AccountID);
							break;
						// All three options load the same chain: entries by TransactionID, their
						// details by LedgerEntryID, then audit entries by the details'
						// AuditEntryID.
						case RelatedARTransaction.ARLedgerEnties:
						case RelatedARTransaction.ARLedgerEntryDetails:
						case RelatedARTransaction.ARAuditEnties:
							model.ARLedgerEntries = GetBy<ARLedgerEntryModel, int>(new[] { model.ID }, "TransactionID");
							if (model.ARLedgerEntries.Count > 0)
							{
								model.ARLedgerEntryDetails = GetBy<ARLedgerEntryDetailModel, int>(model.ARLedgerEntries.Select(x => x.ID).ToArray(), "LedgerEntryID");
							}
							if (model.ARLedgerEntryDetails.Count > 0)
							{
								model.ARAuditEntries = GetBy<ARAuditEntryModel, int>(model.ARLedgerEntryDetails.Select(x => x.AuditEntryID).ToArray(), "ID");
							}
							break;
					}
				}
			}
			return model;
		}
		
		/// <summary>
		/// Returns the int from Add for the transaction, or 0 when a before-event handler cancels
		/// or validation fails.
		/// </summary>
		public int Create(ARTransactionModel model)
		{
			if (Event_CreateBefore != null)
			{
				var args = new CancelEventArgs();
				Event_CreateBefore(model, args);

				if (args.Cancel)
					return 0;
			}

			if (!IsValid(model))
				return 0;

			if (model.NotNull())
				CheckUniqueConstraint<ARTransactionModel>(model, true);

			if (model.Customer.NotNull())
				CheckUniqueConstraint<CustomerModel>(model.Customer, true);

			if (model.ARAccount.NotNull())
				CheckUniqueConstraint<ARAccountModel>(model.ARAccount, true);

			if (model.Tender.NotNull())
				CheckUniqueConstraint<TenderModel>(model.Tender, true);

			if (model.Cashier.NotNull())
				CheckUniqueConstraint<CashierModel>(model.Cashier, true);
			
			IUnitOfWork uow = _dataContext.CreateUnitOfWork();
			
			// Related objects are added before the transaction, and the int each Add returns
			// replaces the matching CustomerID, TenderID or CashierID.
			if (model.Customer.NotNull())
				model.CustomerID = Add(model.Customer).ToInt();

			if (model.ARAccount.NotNull())
			{
				int accountID = Add(model.ARAccount).ToInt();
				// The link takes CustomerID as it stands at this point, so a customer added in
				// this call is linked by its new key.
				Add(new ARAccountLinkModel { LinkID = model.CustomerID, LinkType = 1, AccountID = accountID });
			}

			if (model.Tender.NotNull())
				model.TenderID = Add(model.Tender).ToInt();

			if (model.Cashier.NotNull())
				model.CashierID = Add(model.Cashier).ToInt();

			var retValue = Add(model).ToInt();

			if (model.ARLedgerEntries != null && model.ARLedgerEntries.Count > 0)
			{
				// Each ledger entry gets the transaction's returned key before being added,
				// whatever TransactionID it held.
				model.ARLedgerEntries.Each(f => f.TransactionID = retValue);
				AddRange(model.ARLedgerEntries);
			}

			uow.SaveChanges();
			
			Event_Created?.Invoke(model, null);

			return retValue;
		}
		
		/// <summary>
		/// Modifies each related object that is present, then the ledger entries, then the
		/// transaction, and returns what Modify returns for the transaction; unlike Create, no keys
		/// are reassigned.
		/// </summary>
		public int Update(ARTransactionModel model)
		{
			if (Event_UpdateBefore != null)
			{
				var args = new CancelEventArgs();
				Event_UpdateBefore(model, args);
				
				if (args.Cancel)
					return 0;
			}

			if (!IsValid(model))
				return 0;

			if (model.NotNull())
				CheckUniqueConstraint<ARTransactionModel>(model, false);

			if (model.Customer.NotNull())
				CheckUniqueConstraint<CustomerModel>(model.Customer, false);
			
			if (model.Cashier.NotNull())
				CheckUniqueConstraint<CashierModel>(model.Cashier, false);
			
			if (model.Tender.NotNull())
				CheckUniqueConstraint<TenderModel>(model.Tender, false);

			IUnitOfWork uow = _dataContext.CreateUnitOfWork();

			if (model.Customer.NotNull())
				Modify(model.Customer);

			if (model.ARAccount.NotNull())
				Modify(model.ARAccount);

			if (model.Cashier.NotNull())
				Modify(model.Cashier);

			if (model.Tender.NotNull())
				Modify(model.Tender);

			if (model.ARLedgerEntries.NotNull())
				ModifyRange(model.ARLedgerEntries);

			var retValue = Modify(model);

			uow.SaveChanges();
			
			Event_Updated?.Invoke(model, null);

			return retValue;
		}
		
		public int Delete(int id, bool bForce = false)
		{
			// Loading with ARLedgerEntryDetails brings in the entries and details removed below;
			// CheckForeignKeyConstraint runs only when bForce is false, and it runs before
			// anything is removed.
			ARTransactionModel model = Get(id, RelatedARTransaction.ARLedgerEntryDetails);
			if (model != null)
			{
				if (Event_DeleteBefore != null)
				{
					var args = new CancelEventArgs();
					Event_DeleteBefore(model, args);

					if (args.Cancel)
						return 0;
				}

				if (!bForce)
					CheckForeignKeyConstraint<ARLedgerEntryModel>("TransactionID", model.ID);

				IUnitOfWork uow = _dataContext.CreateUnitOfWork();

				// Entries and details are queued for removal before the transaction, and all three
				// are committed by the one SaveChanges.
				if (model.ARLedgerEntries != null && model.ARLedgerEntries.Count > 0)
					RemoveRange(model.ARLedgerEntries);

				if (model.ARLedgerEntryDetails != null && model.ARLedgerEntryDetails.Count > 0)
					RemoveRange(model.ARLedgerEntryDetails);

				var retValue = Remove(model);

				uow.SaveChanges();
				
				Event_Deleted?.Invoke(model, null);

				return retValue;
			}
			return 0;
		}
			
		/// <summary>
		/// False for a null or empty model, or when the ModelState of the transaction, customer,
		/// cashier, tender, entries or details reports it invalid.
		/// </summary>
		private bool IsValid(ARTransactionModel model)
		{
			if (model.IsNullOrEmpty())
				return false;
			
			if (!this.ModelState(model).IsValidIfNoThrowException)
				return false;
			
			if (!this.ModelState(model.Customer).IsValidIfNoThrowException)
				return false;
			
			if (!this.ModelState(model.Cashier).IsValidIfNoThrowException)
				return false;
			
			if (!this.ModelState(model.Tender).IsValidIfNoThrowException)
				return false;

			if (!this.ModelState(model.ARLedgerEntries).IsValidIfNoThrowException)
				return false;
			
			if (!this.ModelState(model.ARLedgerEntryDetails).IsValidIfNoThrowException)
				return false;
			
			return true;
		}
	}
}

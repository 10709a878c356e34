/*
 * Stores audit log records and their optional cashier, with synchronous and asynchronous forms of
 * reading, creating, updating and deleting that follow the same steps. Each write raises a
 * cancelable before-event, validates through IsValid, runs its unique-constraint checks (Delete
 * has none), queues its work in a unit of work, commits with one SaveChanges, and then raises the
 * after-event. CreateAndSaveAuditLog builds a record from an operation value and an optional
 * cashier and passes it to Create.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
	public class AuditLogService : BaseService
	{
		public AuditLogService()
		{
		}

		public AuditLogService(string connectionString)
			: base(connectionString)
		{
		}
			
		/// <summary>
		/// The cashier is looked up by the log's UserId; values other than Cashier in
		/// includedObjects load nothing.
		/// </summary>
		public AuditLogModel Get(int id, params RelatedAuditLog[] includedObjects)
		{
			AuditLogModel model = GetById<AuditLogModel>(id);
			if(model != null)
			{
				foreach (RelatedAuditLog related in includedObjects)
				{
					switch (related)
					{
						case RelatedAuditLog.Cashier:
							model.Cashier = GetById<CashierModel>(model.UserId);
							break;
					}
				}
			}
			return model;
		}

		/// <summary>
		/// Same steps as Get, with each lookup awaited in turn.
		/// </summary>
		public async Task<AuditLogModel> GetAsync(int id, params RelatedAuditLog[] includedObjects)
		{
			AuditLogModel model = await GetByIdAsync<AuditLogModel>(id);
			if (model != null)
			{
				foreach (RelatedAuditLog related in includedObjects)
				{
					switch (related)
					{
						case RelatedAuditLog.Cashier:
							model.Cashier = await GetByIdAsync<CashierModel>(model.UserId);
							break;
					}
				}
			}
			return model;
		}
		
		/// <summary>
		/// Returns 0 when a handler cancels or validation fails; otherwise a cashier carried by the
		/// model is added first, and the int that Add returns for it becomes UserId before the log
		/// is added.
		/// </summary>
		public int Create(AuditLogModel model)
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

			if (model.Cashier.NotNull())
				CheckUniqueConstraint<CashierModel>(model.Cashier, true);
			
			IUnitOfWork uow = _dataContext.CreateUnitOfWork();
			
			if (model.Cashier.NotNull())
				model.UserId = Add(model.Cashier).ToInt();

			var retValue = Add(model).ToInt();

			uow.SaveChanges();
			
			Event_Created?.Invoke(model, null);

			return retValue;
		}

		/// <summary>
		/// Follows Create; the unique check and the adds are awaited, while the events and
		/// SaveChanges are called synchronously.
		/// </summary>
		public async Task<int> CreateAsync(AuditLogModel model)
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

			if (model.Cashier.NotNull())
				await CheckUniqueConstraintAsync<CashierModel>(model.Cashier, true);

			IUnitOfWork uow = _dataContext.CreateUnitOfWork();

			if (model.Cashier.NotNull())
				model.UserId = (await AddAsync(model.Cashier)).ToInt();

			var retValue = (await AddAsync(model)).ToInt();

			uow.SaveChanges();

			Event_Created?.Invoke(model, null);

			return retValue;
		}

		/// <summary>
		/// Only the log row is modified; an attached cashier is checked for uniqueness but not
		/// written.
		/// </summary>
		public int Update(AuditLogModel model)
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
				CheckUniqueConstraint<AuditLogModel>(model, false);

			if (model.Cashier.NotNull())
				CheckUniqueConstraint<CashierModel>(model.Cashier, false);
			
			IUnitOfWork uow = _dataContext.CreateUnitOfWork();
			
			var retValue = Modify(model);

			uow.SaveChanges();
			
			Event_Updated?.Invoke(model, null);

			return retValue;
		}

		/// <summary>
		/// Follows Update, awaiting the unique checks and ModifyAsync.
		/// </summary>
		public async Task<int> UpdateAsync(AuditLogModel model)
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
				await CheckUniqueConstraintAsync<AuditLogModel>(model, false);

			if (model.Cashier.NotNull())
				await CheckUniqueConstraintAsync<CashierModel>(model.Cashier, false);

			IUnitOfWork uow = _dataContext.CreateUnitOfWork();

			var retValue = await ModifyAsync(model);

			uow.SaveChanges();

			Event_Updated?.Invoke(model, null);

			return retValue;
		}

		/// <summary>
		/// Returns 0 when no log has this id or a handler cancels; otherwise it returns what Remove
		/// returns for the log row.
		/// </summary>
		public  int Delete(int id, bool bForce = false)
		{
			AuditLogModel model = GetById<AuditLogModel>(id);
			if (model != null)
			{
				if (Event_DeleteBefore != null)
				{
					var args = new CancelEventArgs();
					Event_DeleteBefore(model, args);

					if (args.Cancel)
						return 0;
				}

				IUnitOfWork uow = _dataContext.CreateUnitOfWork();
				var retValue = Remove(model);

				uow.SaveChanges();
				
				Event_Deleted?.Invoke(model, null);

				return retValue;
			}
			return 0;
		}

		public async Task<int> DeleteAsync(int id, bool bForce = false)
		{
			AuditLogModel model = await GetByIdAsync<AuditLogModel>(id);
			if (model != null)
			{
				if (Event_DeleteBefore != null)
				{
					var args = new CancelEventArgs();
					Event_DeleteBefore(model, args);

					if (args.Cancel)
						return 0;
				}

				IUnitOfWork uow = _dataContext.CreateUnitOfWork();
				var retValue = await RemoveAsync(model);

				uow.SaveChanges();

				Event_Deleted?.Invoke(model, null);

				return retValue;
			}
			return 0;
		}

		/// <summary>
		/// Builds an entry stamped with local time from DateTime.Now, with UserId 0 when no cashier
		/// is given. For example, ItemChanged with recordId 42 stores RecordId 42, Operation 163
		/// and the text "Item changed", and drops any additionalInfo passed in.
		/// </summary>
		public int CreateAndSaveAuditLog(AuditLogOperationExtended operation, int recordId = 0, string additionalInfo = "0", CashierModel cashier = null)
		{
			AuditLogModel item = new AuditLogModel();

			item.UserId = cashier == null ? 0 : cashier.Id;
			item.Operation = (int)operation;
			item.DBDateTime = DateTime.Now;
			item.RecordId = recordId;
			item.AdditionalInfo = additionalInfo;
			// These four operations replace the cast enum value with fixed stored codes and set
			// fixed text. Any other operation keeps the enum's own value and the given text.
			switch (operation)
			{
				case AuditLogOperationExtended.ItemChanged:
					item.AdditionalInfo = "Item changed";
					item.Operation = 163;
					break;
				case AuditLogOperationExtended.AliasChanged:
					item.AdditionalInfo = "Alias changed";
					item.Operation = 164;
					break;
				case AuditLogOperationExtended.CustomerChanged:
					item.AdditionalInfo = "Customer changed";
					item.Operation = 165;
					break;
				case AuditLogOperationExtended.CustomerAliasChanged:
					item.AdditionalInfo = "Customer alias changed";
					item.Operation = 166;
					break;
			}
			// The result is whatever Create returns, so it is 0 when a handler cancels or
			// validation fails.
			return Create(item);
		}
			
		/// <summary>
		/// False for a null or empty model, or when the ModelState of the log or of its cashier
		/// reports it invalid.
		/// </summary>
		private bool IsValid(AuditLogModel model)
		{
			if (model.IsNullOrEmpty())
				return false;
			
			if (!this.ModelState(model).IsValidIfNoThrowException)
				return false;
			
			if (!this.ModelState(model.Cashier).IsValidIfNoThrowException)
				return false;

			return true;
		}
	}
}

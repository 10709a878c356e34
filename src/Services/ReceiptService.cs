/*
 * Reads, creates, updates and deletes receipt records through the inherited BaseService helpers,
 * and can attach each receipt's store. Every operation has a synchronous and an asynchronous form
 * that follow the same steps. Writes run in a fixed order: the before-event may cancel, then
 * IsValid runs, then the unique-constraint checks. After that, a unit of work from _dataContext
 * wraps the store and receipt changes, SaveChanges runs, and finally the after-event fires.
 * Deletes first load the receipt, by id or by title, so both delete events receive the loaded
 * entity.
 */
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Common;
using System.Collections.Generic;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using System.ComponentModel;
using System.Dynamic;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
	public class ReceiptService : BaseService
	{
		#region Constructors 

		public ReceiptService() { }
		/// <summary>
		/// The connection string is handed to BaseService unchanged.
		/// </summary>
		public ReceiptService(string connectionString) : base(connectionString) { }

		#endregion


		#region Get Methods

		/// <summary>
		/// Returns null when no receipt has the id. The store is looked up by StoreId only if
		/// RelatedReceipt.Store is in includedObjects, and a repeated Store entry repeats the
		/// lookup.
		/// </summary>
		public ReceiptModel Get(int id, params RelatedReceipt[] includedObjects)
		{
			ReceiptModel model = GetById<ReceiptModel>(id);
			if(model != null)
			{
				foreach (RelatedReceipt item in includedObjects)
				{
					if(item == RelatedReceipt.Store)
					{
						model.Store = GetById<StoreModel>(model.StoreId);
					}
				}
			}
			return model;
		}

		/// <summary>
		/// Same steps as Get, awaiting the receipt lookup and then each store lookup in turn.
		/// </summary>
		public async Task<ReceiptModel> GetAsync(int id, params RelatedReceipt[] includedObjects)
		{
			ReceiptModel model = await GetByIdAsync<ReceiptModel>(id);

			if(model != null)
			{
				foreach (RelatedReceipt item in includedObjects)
				{
					if(item == RelatedReceipt.Store)
					{
						model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
					}
				}
			}

			return model;
		}
		

		/// <summary>
		/// criteriaSearch is bound unchanged to both parameters, so LIKE adds no wildcards of its
		/// own. For example, "abc" matches only an exact title or description, while "%abc%"
		/// matches any that contains it. A row matching either column is returned.
		/// </summary>
		public IList<ReceiptModel> GetMulti(string criteriaSearch, params RelatedReceipt[] includedObjects)
		{
			string commandText = SqlBuilder.SelectCommand<ReceiptModel>("Title LIKE @Title OR Description LIKE @Description");
			IList<ReceiptModel> models = GetBy<ReceiptModel>(commandText, new { Title = criteriaSearch, Description = criteriaSearch }, CommandType.Text);
			
			if(models != null && models.Count > 0)
			{
				foreach (RelatedReceipt item in includedObjects)
				{
					if(item == RelatedReceipt.Store)
					{
						// Collects the distinct store ids so all stores load in a single call; for
						// receipts with StoreIds 3, 3 and 7, the lookup receives [3, 7].
						IList<StoreModel> stores = GetById<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
						foreach (ReceiptModel model in models)
						{
							// A receipt whose store is not in the returned list keeps a null
							// Store.
							model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
						}
					}
				}
			}

			return models;
		}

		/// <summary>
		/// Async form of GetMulti, with the same search parameters and the same batched store
		/// lookup.
		/// </summary>
		public async Task<IList<ReceiptModel>> GetMultiAsync(string criteriaSearch, params RelatedReceipt[] includedObjects)
		{
			string commandText = SqlBuilder.SelectCommand<ReceiptModel>("Title LIKE @Title OR Description LIKE @Description");
			IList<ReceiptModel> models = await GetByAsync<ReceiptModel>(commandText, new { Title = criteriaSearch, Description = criteriaSearch }, CommandType.Text);
			
			if(models != null && models.Count > 0)
			{
				foreach (RelatedReceipt item in includedObjects)
				{
					if(item == RelatedReceipt.Store)
					{
						IList<StoreModel> stores = await GetByIdAsync<StoreModel>(models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
						foreach (ReceiptModel model in models)
						{
							model.Store = stores.FirstOrDefault(f => f.Id == model.StoreId);
						}
					}
				}
			}

			return models;
		}

		#endregion

		#region Create Methods

		/// <summary>
		/// Returns the new receipt's id, converted from Add's result. It returns 0 when a
		/// before-handler cancels or when IsValid rejects the model, so callers cannot tell those
		/// two cases apart from the value.
		/// </summary>
		public int Create(ReceiptModel model)
		{
			if(Event_CreateBefore != null) 
            {
                CancelEventArgs args = new CancelEventArgs();
                Event_CreateBefore(model, args);
                if(args.Cancel)
                {
					return 0;
                }
            }

			if(!IsValid(model))
			{
				return 0;
			}

			// The create path passes true to the unique-constraint checks, while the update path
			// passes false.
			if(model.NotNull()) CheckUniqueConstraint(model, true);
			if(model.Store.NotNull()) CheckUniqueConstraint(model.Store, true);

			IUnitOfWork uow = _dataContext.CreateUnitOfWork();
			// The store is added first so that its returned key can be written into StoreId before
			// the receipt itself is added.
			if (model.Store != null) model.StoreId = Add(model.Store).ToInt();
			object obj = Add(model);
			uow.SaveChanges();
			// Handlers receive the model as sender and null event args.
			Event_Created?.Invoke(model, null);
			return obj.ToInt();
		}

		/// <summary>
		/// Mirrors Create, awaiting the constraint checks and both adds in the same order.
		/// </summary>
		public async Task<int> CreateAsync(ReceiptModel model)
		{
			if(Event_CreateBefore != null) 
            {
                CancelEventArgs args = new CancelEventArgs();
                Event_CreateBefore(model, args);
                if(args.Cancel)
                {
					return 0;
                }
            }

			if(!IsValid(model))
			{
				return 0;
			}

			if(model.NotNull()) await CheckUniqueConstraintAsync(model, true);
			if(model.Store.NotNull()) await CheckUniqueConstraintAsync(model.Store, true);

			IUnitOfWork uow = _dataContext.CreateUnitOfWork();
			if (model.Store != null) model.StoreId = (await AddAsync(model.Store)).ToInt();
			object obj = await AddAsync(model);
			uow.SaveChanges();
			Event_Created?.Invoke(model, null);
			return obj.ToInt();
		}

		#endregion

		#region Update Methods

		/// <summary>
		/// Returns Modify's result for the receipt only; the store's Modify result is discarded.
		/// Returns 0 when a handler cancels or the model is invalid.
		/// </summary>
		public int Update(ReceiptModel model)
		{
			if(Event_UpdateBefore != null)
			{
				CancelEventArgs args = new CancelEventArgs();
				Event_UpdateBefore(model, args);
				if(args.Cancel)
				{
					return 0;
				}
			}

			if(!IsValid(model))
			{
				return 0;
			}
			
			if(model.NotNull()) CheckUniqueConstraint(model, false);
			if(model.Store.NotNull()) CheckUniqueConstraint(model.Store, false);

			IUnitOfWork uow = _dataContext.CreateUnitOfWork();
			// The related store is modified before the receipt, and both changes sit in the same
			// unit of work that SaveChanges ends.
			if (model.Store != null) { Modify(model.Store); }
			int result = Modify(model);
			uow.SaveChanges();
			Event_Updated?.Invoke(model, null);
			return result;
		}

		public async Task<int> UpdateAsync(ReceiptModel model)
		{
			if(Event_UpdateBefore != null)
			{
				CancelEventArgs args = new CancelEventArgs();
				Event_UpdateBefore(model, args);
				if(args.Cancel)
				{
					return 0;
				}
			}

			if(!IsValid(model))
			{
				return 0;
			}

			if(model.NotNull()) await CheckUniqueConstraintAsync(model, false);
			if(model.Store.NotNull()) await CheckUniqueConstraintAsync(model.Store, false);

			IUnitOfWork uow = _dataContext.CreateUnitOfWork();
			if (model.Store != null) { await ModifyAsync(model.Store); }
			int result = await ModifyAsync(model);
			uow.SaveChanges();
			Event_Updated?.Invoke(model, null);
			return result;
		}

		#endregion

		#region Delete Methods
		
		/// <summary>
		/// Returns 0 without raising any event when no receipt has the id.
		/// </summary>
		public int Delete(int id)
		{
			ReceiptModel entity = GetById<ReceiptModel>(id);
			int result = 0;
			if(entity != null)
			{

				if(Event_DeleteBefore != null)
				{
					CancelEventArgs args = new CancelEventArgs();
					// The handler sees the loaded entity rather than just the id, and it can stop
					// the removal by setting Cancel.
					Event_DeleteBefore(entity, args);
					if(args.Cancel)
					{
						return 0;
					}
				}
				
				IUnitOfWork uow = _dataContext.CreateUnitOfWork();
				result = Remove(entity);
				uow.SaveChanges();
				Event_Deleted?.Invoke(entity, null);
			}
			return result;
		}

		public async Task<int> DeleteAsync(int id)
		{
			ReceiptModel entity = await GetByIdAsync<ReceiptModel>(id);
			int result = 0;
			if(entity != null)
			{

				if(Event_DeleteBefore != null)
				{
					CancelEventArgs args = new CancelEventArgs();
					Event_DeleteBefore(entity, args);
					if(args.Cancel)
					{
						return 0;
					}
				}
				
				IUnitOfWork uow = _dataContext.CreateUnitOfWork();
				result = await RemoveAsync(entity);
				uow.SaveChanges();
				Event_Deleted?.Invoke(entity, null);
			}
			return result;
		}

		/// <summary>
		/// Only the first receipt whose title matches exactly is deleted; any other receipts with
		/// the same title stay.
		/// </summary>
		public int Delete(string title)
		{
			string commandText = SqlBuilder.SelectCommand<ReceiptModel>("Title = @__p1");
			ReceiptModel entity = GetBy<ReceiptModel>(commandText, new { __p1 = title }, CommandType.Text).FirstOrDefault();
			if(entity == null)
			{
				return 0;
			}

			int result = 0;
			
			if(Event_DeleteBefore != null)
			{
				CancelEventArgs args = new CancelEventArgs();
				Event_DeleteBefore(entity, args);
				if(args.Cancel)
				{
					return 0;
				}
			}
			
			IUnitOfWork uow = _dataContext.CreateUnitOfWork();
			result = Remove(entity);
			uow.SaveChanges();
			Event_Deleted?.Invoke(entity, null);
			return result;
			
		}

		/// <summary>
		/// Same steps as Delete(string), with the lookup and removal awaited.
		/// </summary>
		public async Task<int> DeleteAsync(string title)
		{
			string commandText = SqlBuilder.SelectCommand<ReceiptModel>("Title = @__p1");
			IList<ReceiptModel> entities = await GetByAsync<ReceiptModel>(commandText, new { __p1 = title }, CommandType.Text);
			ReceiptModel entity = entities.FirstOrDefault();
			if(entity == null)
			{
				return 0;
			}
			
			if(Event_DeleteBefore != null)
			{
				CancelEventArgs args = new CancelEventArgs();
				Event_DeleteBefore(entity, args);
				if(args.Cancel)
				{
					return 0;
				}
			}
			
			IUnitOfWork uow = _dataContext.CreateUnitOfWork();
			int result = await RemoveAsync(entity);
			uow.SaveChanges();
			Event_Deleted?.Invoke(entity, null);
			return result;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Rejects a model that IsNullOrEmpty flags, then requires both the receipt and its Store
		/// to pass the ModelState check. Any failing check yields false, which Create and Update
		/// turn into a 0 result.
		/// </summary>
		private bool IsValid(ReceiptModel model)
		{
			if(model.IsNullOrEmpty())
			{
				return false;
			}
			if(!ModelState<ReceiptModel>(model).IsValidIfNoThrowException)
			{
				return false;
			}
			if(!ModelState<StoreModel>(model.Store).IsValidIfNoThrowException)
			{
				return false;
			}

			return true;
		}

		#endregion
	}
}

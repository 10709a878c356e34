/*
 * Provides create, read, update and delete operations for ItemExtModel records on top of
 * BaseService, with each synchronous method paired with an async twin that follows the same steps.
 * Reads can attach the related ItemModel when RelatedItemExt.Item is passed. Writes follow a fixed
 * sequence: a cancellable "before" event, validation of the model and any attached Item, a
 * uniqueness check on the Item, grouped changes saved once through a unit of work, and then an
 * "after" event. Cancellation or failed validation returns 0 instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
	public class ItemExtService : BaseService
	{
		#region Constructors

		public ItemExtService() { }
		
		public ItemExtService(string connectionString)
			: base(connectionString) { }

		#endregion
		
		#region GetOne

		public ItemExtModel Get(
			int id,
			params RelatedItemExt[] includedObjects)
		{
			var model = GetById<ItemExtModel>(id);

			if (model != null)
			{
				// Only RelatedItemExt.Item is acted on, and each repeat of it in the array fetches
				// the Item again.
				foreach (var includedObject in includedObjects)
				{
					if (includedObject == RelatedItemExt.Item)
					{
						model.Item = GetById<ItemModel>(model.ItemID);
					}
				}
			}

			return model;
		}
		
		public async Task<ItemExtModel> GetAsync(
			int id,
			params RelatedItemExt[] includedObjects)
		{
			var model = await GetByIdAsync<ItemExtModel>(id);

			if (model != null)
			{
				foreach (var includedObject in includedObjects)
				{
					if (includedObject == RelatedItemExt.Item)
					{
						model.Item = await GetByIdAsync<ItemModel>(model.ItemID);
					}
				}
			}

			return model;
		}
		
		#endregion
		
		#region GetAll

		public IList<ItemExtModel> GetAll(
			params RelatedItemExt[] includedObjects)
		{
			var models = GetAll<ItemExtModel>();

			if (models.Any())
			{
				foreach (var includedObject in includedObjects)
				{
					if (includedObject == RelatedItemExt.Item)
					{
						// GroupBy collapses repeated ItemIDs so the related Items come back in one
						// lookup; for ItemIDs 5, 5, 7 it asks for [5, 7] once.
						var relatedModels = GetById<ItemModel>(models.GroupBy(i => i.ItemID).Select(i => i.Key).ToArray());

						foreach (var model in models)
						{
							// A model whose ItemID matched no returned Item gets a null Item.
							model.Item = relatedModels.FirstOrDefault(i => i.Id == model.ItemID);
						}
					}
				}
			}
			
			return models;
		}
		
		public async Task<IList<ItemExtModel>> GetAllAsync(
			params RelatedItemExt[] includedObjects)
		{
			var models = await GetAllAsync<ItemExtModel>();

			// Unlike GetAll, only a null result is guarded here, so an empty list still reaches
			// the lookup.
			if (models != null)
			{
				foreach (var includedObject in includedObjects)
				{
					if (includedObject == RelatedItemExt.Item)
					{
						var relatedModels = await GetByIdAsync<ItemModel>(
							models
								.GroupBy(i => i.ItemID)
								.Select(i => i.Key)
								.ToArray());

						foreach (var model in models)
						{
							model.Item = relatedModels.FirstOrDefault(i => i.Id == model.ItemID);
						}
					}
				}
			}
			
			return models;
		}
		
		#endregion
		
		#region Create

		public int Create(ItemExtModel model)
		{
			// Handlers receive the model and a CancelEventArgs; setting Cancel stops creation and
			// returns 0 before validation runs.
			if (Event_CreateBefore != null)
			{
				var args = new CancelEventArgs();
				Event_CreateBefore(model, args);

				if (args.Cancel)
				{
					return 0;
				}
			}

			if (!IsValid(model))
			{
				return 0;
			}

			if (model.Item.NotNull())
			{
				// The uniqueness check runs before any unit of work exists, so whatever it raises
				// happens before anything is added.
				CheckUniqueConstraint(model.Item, insertCase: true);
			}
			
			// Both adds happen between creating the unit of work and its single SaveChanges, so
			// the Item and the extension are saved together.
			var uow = _dataContext.CreateUnitOfWork();
			
			if (model.Item != null)
			{
				// The Item is added first because the value Add returns for it is converted to int
				// and copied into ItemID before the extension itself is added.
				model.ItemID = Add(model.Item).ToInt();
			}
			
			var result = Add(model);
			
			uow.SaveChanges();
			
			if (Event_Created != null)
			{
				// The after-create event is raised with null arguments, only once the save has
				// run.
				Event_Created(model, null);
			}

			return result.ToInt();
		}
		
		public async Task<int> CreateAsync(ItemExtModel model)
		{
			if (Event_CreateBefore != null)
			{
				var args = new CancelEventArgs();
				Event_CreateBefore(model, args);

				if (args.Cancel)
				{
					return 0;
				}
			}

			if (!IsValid(model))
			{
				return 0;
			}

			if (model.Item.NotNull())
			{
				await CheckUniqueConstraintAsync(model.Item, insertCase: true);
			}
			
			var uow = _dataContext.CreateUnitOfWork();

			if (model.Item != null)
			{
				model.ItemID = (await AddAsync(model.Item)).ToInt();
			}
			
			var result = await AddAsync(model);

			uow.SaveChanges();
            
			if (Event_Created != null)
			{
				Event_Created(model, null);
			}
			
			return result.ToInt();
		}
		
		#endregion
		
		#region Update

		public int Update(ItemExtModel model)
		{
			if (Event_UpdateBefore != null)
			{
				var args = new CancelEventArgs();

				Event_UpdateBefore(model, args);

				if (args.Cancel)
				{
					return 0;
				}
			}

			if (!IsValid(model))
			{
				return 0;
			}

			if (model.Item.NotNull())
			{
				CheckUniqueConstraint(model.Item, insertCase: false);
			}
			
			var uow = _dataContext.CreateUnitOfWork();

			if (model.Item != null)
			{
				// The Item's Modify result is discarded, so the returned count comes only from
				// modifying the extension.
				Modify(model.Item);
			}
			
			var result = Modify(model);
			
			uow.SaveChanges();

			Event_Updated?.Invoke(model, null);
				
			return result;
		}
		
		public async Task<int> UpdateAsync(ItemExtModel model)
		{
			if (Event_UpdateBefore != null)
			{
				var args = new CancelEventArgs();

				Event_UpdateBefore(model, args);

				if (args.Cancel)
				{
					return 0;
				}
			}

			if (!IsValid(model))
			{
				return 0;
			}

			if (model.Item.NotNull())
			{
				await CheckUniqueConstraintAsync(model.Item, insertCase: false);
			}
			
			var uow = _dataContext.CreateUnitOfWork();

			if (model.Item != null)
			{
				await ModifyAsync(model.Item);
			}
			
			var result = await ModifyAsync(model);
			
			uow.SaveChanges();
			
			if (Event_Updated != null)
			{
				Event_Updated(model, null);
			}
			
			return result;
		}
		
		#endregion
		
		#region Delete

		public int Delete(int id)
		{
			// An unknown id returns 0 without raising either delete event.
			var model = GetById<ItemExtModel>(id);
			var result = 0;

			if (model != null)
			{
				if (Event_DeleteBefore != null)
				{
					var args = new CancelEventArgs();

					Event_DeleteBefore(model, args);

					if (args.Cancel)
					{
						return 0;
					}
				}

				var uow = _dataContext.CreateUnitOfWork();
				
				// Only the extension record is passed to Remove, and any linked Item is not
				// removed here.
				result = Remove(model);
				
				uow.SaveChanges();
				
				Event_Deleted?.Invoke(model, null);
			}

			return result;
		}
		
		public async Task<int> DeleteAsync(int id)
		{
			var entity = await GetByIdAsync<ItemExtModel>(id);
			var result = 0;

			if (entity != null)
			{
				if (Event_DeleteBefore != null)
				{
					var args = new CancelEventArgs();

					Event_DeleteBefore(entity, args);

					if (args.Cancel)
					{
						return 0;
					}
				}

				var uow = _dataContext.CreateUnitOfWork();

				result = await RemoveAsync(entity);

				uow.SaveChanges();

				Event_Deleted?.Invoke(entity, null);
			}

			return result;
		}
				
		#endregion
		
		#region Helpers

		/// <summary>
		/// Returns false instead of throwing, so callers treat an invalid model the same way as a
		/// cancelled one and return 0.
		/// </summary>
		private bool IsValid(ItemExtModel model)
		{
			if (model.IsNullOrEmpty())
			{
				return false;
			}

			if (!ModelState<ItemExtModel>(model).IsValidIfNoThrowException)
			{
				return false;
			}

			// The attached Item is validated only when it is present, so an extension without an
			// Item can still pass.
			if (!model.Item.IsNullOrEmpty() && (!ModelState<ItemModel>(model.Item).IsValidIfNoThrowException))
			{
				return false;
			}

			return true;
		}

		#endregion
	}
}

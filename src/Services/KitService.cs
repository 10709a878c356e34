/*
 * Loads, creates, updates and deletes kit records through the shared BaseService helpers, with
 * each operation in a sync and an async form that follow the same steps. Reads can attach the
 * kit's item and component records, chosen by RelatedKit values. List reads fetch each related set
 * in one batch by distinct ids and match the results back to the kits in memory. Writes run in a
 * fixed order: a cancellable before-event, validation, an item uniqueness check, then the related
 * records and the kit under one unit of work saved once, then an after-event. A cancelled or
 * invalid write returns 0.
 */
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Enums;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
	public class KitService : BaseService
	{
		public KitService() : base() { }
		public KitService(string connectionString) : base(connectionString) { }

		public KitModel Get(int id, params RelatedKit[] includedObjects)
		{
			// A null result means no kit has this id, and the requested includes are then skipped.
			var model = GetById<KitModel>(id);
			if (model != null)
			{
				// Each requested relation is loaded by its own lookup. Values with no case are
				// ignored, and a repeated value loads the same relation again.
				foreach (var includedObject in includedObjects)
				{
					switch (includedObject)
					{
						case RelatedKit.Item:
							model.Item = GetById<ItemModel>(model.KitItemId);
							break;
						case RelatedKit.ItemClassComponent:
							model.ItemClassComponent = GetById<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(model.ComponentItemId);
							break;
					}
				}
			}

			return model;
		}

		public async Task<KitModel> GetAsync(int id, params RelatedKit[] includedObjects)
		{
			var model = await GetByIdAsync<KitModel>(id);
			if (model != null)
			{
				foreach (var includedObject in includedObjects)
				{
					switch (includedObject)
					{
						case RelatedKit.Item:
							model.Item = await GetByIdAsync<ItemModel>(model.KitItemId);
							break;
						case RelatedKit.ItemClassComponent:
							model.ItemClassComponent = await GetByIdAsync<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(model.ComponentItemId);
							break;
					}
				}
			}

			return model;
		}

		public IList<KitModel> GetAll(params RelatedKit[] includedObjects)
		{
			var models = GetAll<KitModel>();
			if (models != null)
			{
				foreach (var includedObject in includedObjects)
				{
					switch (includedObject)
					{
						case RelatedKit.Item:
							// GroupBy with Select gives the distinct KitItemIds, so five kits
							// sharing two items need one lookup for two ids.
							var items = GetById<ItemModel>(models.GroupBy(f => f.KitItemId).Select(f => f.Key).ToArray());
							foreach (var model in models)
							{
								// A kit whose item is not in the batch gets null from
								// FirstOrDefault.
								model.Item = items.FirstOrDefault(f => f.Id == model.KitItemId);
							}
							break;
						case RelatedKit.ItemClassComponent:
							// Works the same way as the item batch, keyed by ComponentItemId.
							var itemClassComponents = GetById<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(models.GroupBy(f => f.ComponentItemId).Select(f => f.Key).ToArray());
							foreach (var model in models)
							{
								model.ItemClassComponent = itemClassComponents.FirstOrDefault(f => f.Id == model.ComponentItemId);
							}
							break;
					}
				}
			}

			return models;
		}

		public async Task<IList<KitModel>> GetAllAsync(params RelatedKit[] includedObjects)
		{
			var models = await GetAllAsync<KitModel>();
			if (models != null)
			{
				foreach (var includedObject in includedObjects)
				{
					switch (includedObject)
					{
						case RelatedKit.Item:
							// Awaits one batched lookup, as GetAll does, rather than one lookup
							// per kit.
							var items = await GetByIdAsync<ItemModel>(models.GroupBy(f => f.KitItemId).Select(f => f.Key).ToArray());
							foreach (var model in models)
							{
								model.Item = items.FirstOrDefault(f => f.Id == model.KitItemId);
							}
							break;
						case RelatedKit.ItemClassComponent:
							var itemClassComponents = await GetByIdAsync<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(models.GroupBy(f => f.ComponentItemId).Select(f => f.Key).ToArray());
							foreach (var model in models)
							{
								model.ItemClassComponent = itemClassComponents.FirstOrDefault(f => f.Id == model.ComponentItemId);
							}
							break;
					}
				}
			}

			return models;
		}

		public int Create(KitModel model)
		{
			// Handlers receive the model and a CancelEventArgs. Setting Cancel stops the create
			// before validation. The method then returns 0, the same value an invalid model gives,
			// so callers cannot tell the two cases apart.
			if (Event_CreateBefore != null)
			{
				var ce = new CancelEventArgs();
				Event_CreateBefore(model, ce);
				if (ce.Cancel)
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
				// The second argument is true for creates here and false in Update.
				CheckUniqueConstraint(model.Item, true);
			}

			IUnitOfWork unitOfWork = _dataContext.CreateUnitOfWork();

			// The related records are added first because the ids that Add returns are written
			// into KitItemId and ComponentItemId before the kit itself is added.
			if (model.Item != null)
			{
				model.KitItemId = Add(model.Item).ToInt();
			}

			if (model.ItemClassComponent != null)
			{
				model.ComponentItemId = Add(model.ItemClassComponent).ToInt();
			}

			var id = Add(model);
			// One SaveChanges call, made after all three Add calls, commits this unit of work.
			unitOfWork.SaveChanges();

			// Created fires only after saving, and handlers receive null event args.
			Event_Created?.Invoke(model, null);

			return id.ToInt();
		}

		public async Task<int> CreateAsync(KitModel model)
		{
			if (Event_CreateBefore != null)
			{
				var ce = new CancelEventArgs();
				Event_CreateBefore(model, ce);
				if (ce.Cancel)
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
				await CheckUniqueConstraintAsync(model.Item, true);
			}

			IUnitOfWork unitOfWork = _dataContext.CreateUnitOfWork();

			if (model.Item != null)
			{
				// As in Create, the item's new id must be set on the kit before AddAsync(model)
				// runs.
				model.KitItemId = (await AddAsync(model.Item)).ToInt();
			}

			if (model.ItemClassComponent != null)
			{
				model.ComponentItemId = (await AddAsync(model.ItemClassComponent)).ToInt();
			}

			var id = await AddAsync(model);
			unitOfWork.SaveChanges();

			Event_Created?.Invoke(model, null);

			return id.ToInt();
		}

		public int Update(KitModel model)
		{
			if (Event_UpdateBefore != null)
			{
				var ce = new CancelEventArgs();
				// A cancelled update returns 0 before validation runs and before anything is
				// modified.
				Event_UpdateBefore(model, ce);
				if (ce.Cancel)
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
				CheckUniqueConstraint(model.Item, false);
			}

			IUnitOfWork unitOfWork = _dataContext.CreateUnitOfWork();

			if (model.Item != null)
			{
				// Item and component are modified with the kit. Their results are not added to the
				// returned count.
				Modify(model.Item);
			}

			if (model.ItemClassComponent != null)
			{
				Modify(model.ItemClassComponent);
			}

			// The count comes from Modify on the kit alone.
			var count = Modify(model);
			unitOfWork.SaveChanges();

			Event_Updated?.Invoke(model, null);

			return count;
		}

		public async Task<int> UpdateAsync(KitModel model)
		{
			if (Event_UpdateBefore != null)
			{
				var ce = new CancelEventArgs();
				Event_UpdateBefore(model, ce);
				if (ce.Cancel)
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
				await CheckUniqueConstraintAsync(model.Item, false);
			}

			IUnitOfWork unitOfWork = _dataContext.CreateUnitOfWork();

			if (model.Item != null)
			{
				await ModifyAsync(model.Item);
			}

			if (model.ItemClassComponent != null)
			{
				await ModifyAsync(model.ItemClassComponent);
			}

			var count = await ModifyAsync(model);
			unitOfWork.SaveChanges();

			Event_Updated?.Invoke(model, null);

			return count;
		}

		public int Delete(int id)
		{
			// The kit is looked up first. For a missing id the method returns 0 and raises no
			// events.
			var model = GetById<KitModel>(id);
			int count = 0;
			if (model.NotNull())
			{
				if (Event_DeleteBefore != null)
				{
					var ce = new CancelEventArgs();
					Event_DeleteBefore(model, ce);
					if (ce.Cancel)
					{
						return 0;
					}
				}

				IUnitOfWork unitOfWork = _dataContext.CreateUnitOfWork();

				// Only the kit is removed. Its item and component records are left in place by
				// this method.
				count = Remove(model);
				unitOfWork.SaveChanges();

				Event_Deleted?.Invoke(model, null);
			}

			return count;
		}

		public async Task<int> DeleteAsync(int id)
		{
			// Follows Delete: a missing kit skips the events and returns a count of 0.
			var model = await GetByIdAsync<KitModel>(id);
			int count = 0;
			if (model.NotNull())
			{
				if (Event_DeleteBefore != null)
				{
					var ce = new CancelEventArgs();
					Event_DeleteBefore(model, ce);
					if (ce.Cancel)
					{
						return 0;
					}
				}

				IUnitOfWork unitOfWork = _dataContext.CreateUnitOfWork();

				count = await RemoveAsync(model);
				unitOfWork.SaveChanges();

				Event_Deleted?.Invoke(model, null);
			}

			return count;
		}

		/// <summary>
		/// Validation fails at the first failing check: a null-or-empty kit, then the kit's model
		/// state, then the states of Item and ItemClassComponent. The last two are passed to
		/// ModelState whether or not they are set.
		/// </summary>
		private bool IsValid(KitModel model)
		{
			if (model.IsNullOrEmpty())
			{
				return false;
			}

			if (!ModelState(model).IsValidIfNoThrowException)
			{
				return false;
			}

			if (!ModelState(model.Item).IsValidIfNoThrowException)
			{
				return false;
			}

			if (!ModelState(model.ItemClassComponent).IsValidIfNoThrowException)
			{
				return false;
			}

			return true;
		}
	}
}

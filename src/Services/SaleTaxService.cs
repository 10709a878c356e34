/*
 * Reads, creates, updates and deletes sale tax records through helpers inherited from BaseService,
 * and each operation comes as a synchronous method and an awaitable twin with the same steps.
 * Reads load a tax by id or by a Code pattern, then attach its items and composite item classes
 * when the caller asks for them. Writes first raise a cancellable before-event and validate the
 * model. They then check unique constraints, stage changes in a unit of work created from
 * _dataContext, commit with SaveChanges and raise the after-event. Deletes also check dependent
 * tables unless the caller forces them.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data.Common;
using System.Data;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Service for SaleTaxModel rows and their two child collections, Items and ItemClasses. The
    /// Event_* handlers, _dataContext, SqlBuilder and the Get/Add/Modify/Remove helpers all come
    /// from BaseService and are shared by every method here.
    /// </summary>
    public class SaleTaxService : BaseService
    {
        #region Constructors

        public SaleTaxService()
            : base() { }

        /// <summary>
        /// The connection string is handed straight to BaseService, which decides what the data
        /// context connects to.
        /// </summary>
        public SaleTaxService(string connectionString)
			: base(connectionString) { }

        #endregion

        #region Get<...>

        /// <summary>
        /// Returns null when no tax has this id, and in that case no children are loaded. Each
        /// value in includedObjects triggers one extra query, so passing the same value twice loads
        /// that collection twice and the second result replaces the first.
        /// </summary>
        public SaleTaxModel Get(int id, params RelatedSaleTax[] includedObjects)
        {
            var model = GetById<SaleTaxModel>(id);

            if (model != null)
            {
                foreach (var includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        case RelatedSaleTax.Items:
                            // Looks up the child rows by this tax's Id in their TaxID column,
                            // passed as a one-element array, and overwrites whatever Items held
                            // before.
                            model.Items = GetBy<ItemModel, int>(new[] { model.Id }, "TaxID");
                            break;
                        case RelatedSaleTax.ItemClasses:
                            model.ItemClasses = GetBy<CompositeItemModel, int>(new[] { model.Id }, "TaxID");
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Async twin of Get: same null handling and the same one query per requested child
        /// collection, each awaited in turn.
        /// </summary>
        public async Task<SaleTaxModel> GetAsync(int id, params RelatedSaleTax[] includedObjects)
        {
            var model = await GetByIdAsync<SaleTaxModel>(id);

            if (model != null)
            {
                foreach (var includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        case RelatedSaleTax.Items:
                            model.Items = await GetByAsync<ItemModel, int>(new[] { model.Id }, "TaxID");
                            break;
                        case RelatedSaleTax.ItemClasses:
                            model.ItemClasses = await GetByAsync<CompositeItemModel, int>(new[] { model.Id }, "TaxID");
                            break;
                    }
                }
            }

            return model;
        }

        public IList<SaleTaxModel> GetMulti(string criteriaSearch, params RelatedSaleTax[] includedObjects)
        {
            var sql = SqlBuilder.SelectCommand<SaleTaxModel>("Code LIKE @Code");
			var models = GetBy<SaleTaxModel>(sql, new { Code = criteriaSearch });

            // With no matches the child queries are skipped entirely, so an empty search costs a
            // single query.
            if (models != null && models.Count > 0)
            {
                foreach (var includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        case RelatedSaleTax.Items:
                            // All matched ids go into one query rather than one query per tax; for
                            // three taxes with ids 4, 7 and 9 this is a single lookup on { 4, 7, 9
                            // }. The rows are then split among the taxes in memory.
                            var tempItems = GetBy<ItemModel, int>(models.Select(f => f.Id).ToArray(), "TaxId");

                            foreach (var model in models)
                            {
                                // Items link to their tax through ItemTaxID; a tax with no
                                // matching items gets an empty list, not null.
                                model.Items = tempItems.Where(f => f.ItemTaxID == model.Id).ToList();
                            }

                            break;
                        case RelatedSaleTax.ItemClasses:
                            var tempItemClasses = GetBy<CompositeItemModel, int>(models.Select(f => f.Id).ToArray(), "TaxId");

                            foreach (var model in models)
                            {
                                // Composite item classes link to their tax through TaxId, a
                                // different property name from the one items use.
                                model.ItemClasses = tempItemClasses.Where(f => f.TaxId == model.Id).ToList();
                            }

                            break;
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Async twin of GetMulti, with the same single batched query per requested collection and
        /// the same in-memory grouping.
        /// </summary>
        public async Task<IList<SaleTaxModel>> GetMultiAsync(string criteriaSearch, params RelatedSaleTax[] includedObjects)
        {
            var sql = SqlBuilder.SelectCommand<SaleTaxModel>("Code LIKE @Code");
            var models = await GetByAsync<SaleTaxModel>(sql, new { Code = criteriaSearch });

            if (models != null && models.Count > 0)
            {
                foreach (var includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        case RelatedSaleTax.Items:
                            var tempItems = await GetByAsync<ItemModel, int>(models.Select(f => f.Id).ToArray(), "TaxId");

                            foreach (var model in models)
                            {
                                model.Items = tempItems.Where(f => f.ItemTaxID == model.Id).ToList();
                            }

                            break;
                        case RelatedSaleTax.ItemClasses:
                            var tempItemClasses = await GetByAsync<CompositeItemModel, int>(models.Select(f => f.Id).ToArray(), "TaxId");

                            foreach (var model in models)
                            {
                                model.ItemClasses = tempItemClasses.Where(f => f.TaxId == model.Id).ToList();
                            }

                            break;
                    }
                }
            }

            return models;
        }

        #endregion
        #region Create<...>

        /// <summary>
        /// Returns 0 when a handler cancels or validation fails, otherwise the key Add produced,
        /// converted with ToInt. A 0 result therefore cannot tell cancellation apart from invalid
        /// input.
        /// </summary>
        public int Create(SaleTaxModel model)
        {
            // Handlers receive the model and can set Cancel to veto the insert before anything is
            // validated or written.
            if (Event_CreateBefore != null)
            {
                var cancelEventArgs = new CancelEventArgs();
                Event_CreateBefore(model, cancelEventArgs);

                if (cancelEventArgs.Cancel)
                    return 0;
            }

			if (!IsValid(model))
				return 0;

            // Verify the unique constraint
            if (model.NotNull()) CheckUniqueConstraint(model);
            // Child collections are checked only when present, so a tax created without children
            // skips these lookups.
            if (model.ItemClasses.NotNull()) CheckUniqueConstraint(model.ItemClasses);
            if (model.Items.NotNull()) CheckUniqueConstraint(model.Items);

            // Add and AddRange only stage work inside this unit of work; nothing is committed
            // until SaveChanges below.
            var uow = _dataContext.CreateUnitOfWork();

			var result = Add(model);

			// Add child collections...
			if (model.Items.NotNull()) { model.Items.Each(f => f.ItemTaxID = result.ToInt()); AddRange(model.Items); }
			// Each child must carry the parent's new key before it is staged, which is why the
			// parent Add has to run first. If Add returned 12, every item gets ItemTaxID 12 and
			// every item class gets TaxId 12.
			if (model.ItemClasses.NotNull()) { model.ItemClasses.Each(f => f.TaxId = result.ToInt()); AddRange(model.ItemClasses); }

            uow.SaveChanges();

            // Raised only after the commit, with null event arguments, so handlers see the model
            // after the save.
            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Async twin of Create: the unique checks and the adds are awaited, and the commit and
        /// event order are the same.
        /// </summary>
        public async Task<int> CreateAsync(SaleTaxModel model)
        {
            if (Event_CreateBefore != null)
            {
                var cancelEventArgs = new CancelEventArgs();
                Event_CreateBefore(model, cancelEventArgs);

                if (cancelEventArgs.Cancel)
                    return 0;
            }

			if (!IsValid(model))
				return 0;

            // Verify the unique constraint
            if (model.NotNull()) await CheckUniqueConstraintAsync(model);
            if (model.ItemClasses.NotNull()) await CheckUniqueConstraintAsync(model.ItemClasses);
            if (model.Items.NotNull()) await CheckUniqueConstraintAsync(model.Items);

            var uow = _dataContext.CreateUnitOfWork();

			var result = await AddAsync(model);

			// Add child collections...
			if (model.Items.NotNull()) { model.Items.Each(f => f.ItemTaxID = result.ToInt()); await AddRangeAsync(model.Items); }
			if (model.ItemClasses.NotNull()) { model.ItemClasses.Each(f => f.TaxId = result.ToInt()); await AddRangeAsync(model.ItemClasses); }

            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }

        #endregion
        #region Update<...>

        /// <summary>
        /// Returns 0 on cancel or failed validation, otherwise the value Modify returns for the
        /// parent row.
        /// </summary>
        public int Update(SaleTaxModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var cancelEventArgs = new CancelEventArgs();
                Event_UpdateBefore(model, cancelEventArgs);

                if (cancelEventArgs.Cancel)
                    return 0;
            }

            if (!IsValid(model))
				return 0;

            // Verify the unique constraint
            if (model.NotNull()) CheckUniqueConstraint(model, false);
            // These unique checks pass false as a second argument, unlike the ones in Create.
            if (model.ItemClasses.NotNull()) CheckUniqueConstraint(model.ItemClasses, false);
            if (model.Items.NotNull()) CheckUniqueConstraint(model.Items, false);

            var uow = _dataContext.CreateUnitOfWork();

			//Modify child collections...
			if (model.ItemClasses.NotNull()) ModifyRange(model.ItemClasses);
			// Children are staged before the parent. Only rows already in the collections are
			// modified; nothing here adds or removes child rows.
			if (model.Items.NotNull()) ModifyRange(model.Items);

			// The returned result comes from the parent Modify alone, not from the child
			// modifications.
			var result = Modify(model);

            uow.SaveChanges();
			Event_Updated?.Invoke(model, null);

			return result;
        }

        /// <summary>
        /// Async twin of Update. Only the unique constraint checks are awaited; the ModifyRange and
        /// Modify calls run synchronously, as in Update.
        /// </summary>
        public async Task<int> UpdateAsync(SaleTaxModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var cancelEventArgs = new CancelEventArgs();
                Event_UpdateBefore(model, cancelEventArgs);

                if (cancelEventArgs.Cancel)
                    return 0;
            }

            if (!IsValid(model))
				return 0;

            // Verify the unique constraint
            if (model.NotNull()) await CheckUniqueConstraintAsync(model, false);
            if (model.ItemClasses.NotNull()) await CheckUniqueConstraintAsync(model.ItemClasses, false);
            if (model.Items.NotNull()) await CheckUniqueConstraintAsync(model.Items, false);

            var uow = _dataContext.CreateUnitOfWork();

			//Modify child collections...
			if (model.ItemClasses.NotNull()) ModifyRange(model.ItemClasses);
			if (model.Items.NotNull()) ModifyRange(model.Items);

			var result = Modify(model);

            uow.SaveChanges();
			Event_Updated?.Invoke(model, null);

			return result;
        }

        #endregion
        #region Delete<...>

        /// <summary>
        /// Loads the tax first, so an unknown id returns 0 without raising any event. bForce set to
        /// true skips the dependency checks below.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var model = GetById<SaleTaxModel>(id);
            var result = 0;

            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var cancelEventArgs = new CancelEventArgs();
                    Event_DeleteBefore(model, cancelEventArgs);

                    if (cancelEventArgs.Cancel)
                        return 0;
                }

				// Every table or column that can reference a tax is checked: composite items,
				// items, each of the ten TaxID columns on ItemTaxModel, and tax entries. These
				// checks run before the unit of work exists, so an exception from any of them
				// leaves nothing staged.
				if (!bForce)
				{
					// Verify the foreign key constraint...
					this.CheckForeignKeyConstraint<CompositeItemModel>("TaxId", model.Id);
					this.CheckForeignKeyConstraint<ItemModel>("TaxId", model.Id);
					this.CheckForeignKeyConstraint<ItemTaxModel>("TaxID01", model.Id);
					this.CheckForeignKeyConstraint<ItemTaxModel>("TaxID02", model.Id);
					this.CheckForeignKeyConstraint<ItemTaxModel>("TaxID03", model.Id);
					this.CheckForeignKeyConstraint<ItemTaxModel>("TaxID04", model.Id);
					this.CheckForeignKeyConstraint<ItemTaxModel>("TaxID05", model.Id);
					this.CheckForeignKeyConstraint<ItemTaxModel>("TaxID06", model.Id);
					this.CheckForeignKeyConstraint<ItemTaxModel>("TaxID07", model.Id);
					this.CheckForeignKeyConstraint<ItemTaxModel>("TaxID08", model.Id);
					this.CheckForeignKeyConstraint<ItemTaxModel>("TaxID09", model.Id);
					this.CheckForeignKeyConstraint<ItemTaxModel>("TaxID10", model.Id);
					this.CheckForeignKeyConstraint<TaxEntryModel>("TaxId", model.Id);
				}

				var uow = _dataContext.CreateUnitOfWork();

				// The value Remove returns becomes the method's result.
				result = Remove(model);

                uow.SaveChanges();
				// Like the other after-events, this one fires after SaveChanges, with null
				// arguments.
				Event_Deleted?.Invoke(model, null);
			}

            return result;
        }

        /// <summary>
        /// Async twin of Delete by id, with the same lookup, event, check and commit order.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var model = await GetByIdAsync<SaleTaxModel>(id);
            var result = 0;

            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var cancelEventArgs = new CancelEventArgs();
                    Event_DeleteBefore(model, cancelEventArgs);

                    if (cancelEventArgs.Cancel)
                        return 0;
                }

				if (!bForce)
				{
					// Verify the foreign key constraint...
					await this.CheckForeignKeyConstraintAsync<CompositeItemModel>("TaxId", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemModel>("TaxId", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemTaxModel>("TaxID01", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemTaxModel>("TaxID02", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemTaxModel>("TaxID03", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemTaxModel>("TaxID04", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemTaxModel>("TaxID05", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemTaxModel>("TaxID06", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemTaxModel>("TaxID07", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemTaxModel>("TaxID08", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemTaxModel>("TaxID09", model.Id);
					await this.CheckForeignKeyConstraintAsync<ItemTaxModel>("TaxID10", model.Id);
					await this.CheckForeignKeyConstraintAsync<TaxEntryModel>("TaxId", model.Id);
				}

				var uow = _dataContext.CreateUnitOfWork();

				result = await RemoveAsync(model);

                uow.SaveChanges();
				Event_Deleted?.Invoke(model, null);
			}

            return result;
        }

        /// <summary>
        /// Uses an exact Code match instead of LIKE, and every row it matches is deleted together
        /// through one RemoveRange in a single unit of work.
        /// </summary>
        public int Delete(string code, bool bForce = false)
        {
			var sql = SqlBuilder.SelectCommand<SaleTaxModel>("Code = @Code");
			var models = GetBy<SaleTaxModel>(sql, new { Code = code });

			// Only a null result returns early; an empty list continues down to RemoveRange.
			if (models == null)
			    return 0;

			var result = 0;

            if (Event_DeleteBefore != null)
            {
                var cancelEventArgs = new CancelEventArgs();
                // Handlers here receive the whole list of matched models rather than a single
                // model, unlike the delete by id.
                Event_DeleteBefore(models, cancelEventArgs);

                if (cancelEventArgs.Cancel)
                    return 0;
            }

			if (!bForce)
				{
                    // Verify the foreign key constraint...
                    this.CheckForeignKeyConstraint<CompositeItemModel, int>("TaxId", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemModel, int>("TaxId", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemTaxModel, int>("TaxID01", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemTaxModel, int>("TaxID02", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemTaxModel, int>("TaxID03", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemTaxModel, int>("TaxID04", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemTaxModel, int>("TaxID05", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemTaxModel, int>("TaxID06", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemTaxModel, int>("TaxID07", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemTaxModel, int>("TaxID08", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemTaxModel, int>("TaxID09", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<ItemTaxModel, int>("TaxID10", models.Select(f => f.Id).ToList());
                    this.CheckForeignKeyConstraint<TaxEntryModel, int>("TaxId", models.Select(f => f.Id).ToList());
                }

			var uow = _dataContext.CreateUnitOfWork();

			// The count or status that RemoveRange returns is what the method returns.
			result = RemoveRange(models);

            uow.SaveChanges();
			Event_Deleted?.Invoke(models, null);

			return result;
        }

        /// <summary>
        /// Async twin of Delete by code: same exact match, same list passed to the events, and
        /// awaited dependency checks.
        /// </summary>
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
			var sql = SqlBuilder.SelectCommand<SaleTaxModel>("Code = @Code");

			var models = await GetByAsync<SaleTaxModel>(sql, new { Code = code });
			if (models == null)
			    return 0;

            if (Event_DeleteBefore != null)
            {
                var cancelEventArgs = new CancelEventArgs();
                Event_DeleteBefore(models, cancelEventArgs);

                if (cancelEventArgs.Cancel)
                    return 0;
            }

			if (!bForce)
			{
                // Verify the foreign key constraint...
                await this.CheckForeignKeyConstraintAsync<CompositeItemModel, int>("TaxId", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemModel, int>("TaxId", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemTaxModel, int>("TaxID01", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemTaxModel, int>("TaxID02", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemTaxModel, int>("TaxID03", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemTaxModel, int>("TaxID04", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemTaxModel, int>("TaxID05", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemTaxModel, int>("TaxID06", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemTaxModel, int>("TaxID07", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemTaxModel, int>("TaxID08", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemTaxModel, int>("TaxID09", models.Select(f => f.Id).ToList());
			    await this.CheckForeignKeyConstraintAsync<ItemTaxModel, int>("TaxID10", models.Select(f => f.Id).ToList());
				await this.CheckForeignKeyConstraintAsync<TaxEntryModel, int>("TaxId", models.Select(f => f.Id).ToList());
            }

			// The unit of work is created only after all checks have passed, as in the synchronous
			// version.
			var uow = _dataContext.CreateUnitOfWork();
			var result = await RemoveRangeAsync(models);

            uow.SaveChanges();
			Event_Deleted?.Invoke(models, null);

			return result;
        }

        #endregion
        #region Validation

        /// <summary>
        /// Checks run in order (the model itself, then ItemClasses, then Items), and the first
        /// failure returns false without touching the data store.
        /// </summary>
        private bool IsValid(SaleTaxModel model)
        {
            // Rejects a null or empty model before ModelState reads its child collections.
            if (model.IsNullOrEmpty())
                return false;
			if (!ModelState(model).IsValidIfNoThrowException)
				return false;
			if (!ModelState(model.ItemClasses).IsValidIfNoThrowException)
				return false;
			if (!ModelState(model.Items).IsValidIfNoThrowException)
				return false;

            return true;
        }

        #endregion
    }
}

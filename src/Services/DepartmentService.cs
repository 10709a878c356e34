/*
 * Reads, creates, updates and deletes departments, together with their child categories, items and
 * composite items, using the generic data helpers inherited from BaseService. Reads load the
 * department rows first and then run one extra query keyed by DepartmentID for each related kind
 * the caller asks for. Writes go in a fixed order: a cancellable "before" event, validation,
 * unique-constraint checks, changes staged on a unit of work from _dataContext and committed by
 * its SaveChanges, and then an "after" event. Deletes also check for referencing rows in the child
 * tables unless forced. Each public method has an async counterpart with the same name plus Async.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Data;

using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// The query, persistence, constraint-check and event members used below (GetById, GetBy, Add,
    /// Modify, Remove, the Event_ fields, _dataContext) all come from BaseService.
    /// </summary>
    public class DepartmentService : BaseService
    {
        /// <summary>
        /// Leaves the choice of connection to the BaseService default constructor.
        /// </summary>
        public DepartmentService()
            : base()
        { }

        /// <summary>
        /// Hands the connection string straight to BaseService.
        /// </summary>
        public DepartmentService(string connectionString)
            : base(connectionString)
        { }

        /// <summary>
        /// Returns null when no department has this id, and then no related query runs. Otherwise
        /// each flag in includedObjects costs one more query, run in the order given. For example,
        /// Get(5, Categories, Items) runs three queries in total. A repeated flag runs its query
        /// again and overwrites the property.
        /// </summary>
        public DepartmentModel Get(int id
            , params RelatedDepartment[] includedObjects)
        {
            var model = this.GetById<DepartmentModel>(id);

            if (model != null)
            {
                foreach (RelatedDepartment item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedDepartment.Categories:
                            // A one-element key array with the column name DepartmentID selects
                            // the categories whose DepartmentID equals this department's id.
                            model.Categories = this.GetBy<CategoryModel, int>(new int[] { model.Id }, "DepartmentID");
                            break;

                        case RelatedDepartment.Items:
                            model.Items = this.GetBy<ItemModel, int>(new int[] { model.Id }, "DepartmentID");
                            break;

                        // The ItemClasses flag is the one that fills the CompositeItems property.
                        case RelatedDepartment.ItemClasses:
                            model.CompositeItems = this.GetBy<CompositeItemModel, int>(new int[] { model.Id }, "DepartmentID");
                            break;

                        // Any other flag, including CompositeItems, loads nothing and leaves its
                        // property as the department query returned it.
                        default:
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Follows the same steps as Get, awaiting each related query in turn, so the queries never
        /// overlap.
        /// </summary>
        public async Task<DepartmentModel> GetAsync(int id
            , params RelatedDepartment[] includedObjects)
        {
            var model = await this.GetByIdAsync<DepartmentModel>(id);

            if (model != null)
            {
                foreach (RelatedDepartment item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedDepartment.Categories:
                            model.Categories = await this.GetByAsync<CategoryModel, int>(new int[] { model.Id }, "DepartmentID");
                            break;

                        case RelatedDepartment.Items:
                            model.Items = await this.GetByAsync<ItemModel, int>(new int[] { model.Id }, "DepartmentID");
                            break;

                        case RelatedDepartment.ItemClasses:
                            model.CompositeItems = await this.GetByAsync<CompositeItemModel, int>(new int[] { model.Id }, "DepartmentID");
                            break;

                        default:
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Matches departments whose Code or Name is LIKE the criteria. The criteria goes in
        /// unchanged as both parameters, so SQL LIKE wildcards in it apply. Without % or _, LIKE
        /// only matches the whole value, so "AB%" finds codes starting with AB but "AB" does not.
        /// </summary>
        public IList<DepartmentModel> GetMulti(
            string criteriaSearch
            , params RelatedDepartment[] includedObjects)
        {
            // The criteria is bound by name from the anonymous object below rather than joined
            // into the SQL text.
            string commandSearch = SqlBuilder.SelectCommand<DepartmentModel>("Code LIKE @Code OR Name LIKE @Name");

            var models = this.GetBy<DepartmentModel>(commandSearch
                , new { Code = criteriaSearch, Name = criteriaSearch }
                , CommandType.Text);

            // Related data is loaded only when at least one department matched, so no child query
            // ever runs with an empty key list.
            if (models != null
                && models.Count > 0)
            {
                foreach (RelatedDepartment item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedDepartment.Categories:
                            // Fetches the categories for all matched departments in one query
                            // instead of one per department. GroupBy/Select removes duplicate ids
                            // from the key array. The rows are then split in memory by
                            // DepartmentId. For example, with departments 1 and 2 the query gets
                            // [1, 2], and a category with DepartmentId 2 lands only in department
                            // 2's list. A department with no categories gets an empty list, not
                            // null.
                            var categories = this.GetBy<CategoryModel, int>(models.GroupBy(f => f.Id).Select(f => f.Key).ToArray(), "DepartmentID");
                            foreach (var model in models)
                            {
                                model.Categories = categories.Where(f => f.DepartmentId == model.Id).ToList();
                            }
                            break;

                        case RelatedDepartment.Items:
                            // Same one-query-then-split pattern as categories, but the ids are
                            // passed without the GroupBy step.
                            var items = this.GetBy<ItemModel, int>(models.Select(f => f.Id).ToArray(), "DepartmentID");
                            foreach (var model in models)
                            {
                                model.Items = items.Where(f => f.DepartmentId == model.Id).ToList();
                            }

                            break;

                        case RelatedDepartment.ItemClasses:
                            // ItemClasses fills CompositeItems, matching the mapping used in Get.
                            var compositeItems = this.GetBy<CompositeItemModel, int>(models.GroupBy(f => f.Id).Select(f => f.Key).ToArray(), "DepartmentID");
                            foreach (var model in models)
                            {
                                model.CompositeItems = compositeItems.Where(f => f.DepartmentId == model.Id).ToList();
                            }
                            break;

                        // The CompositeItems flag is accepted but loads nothing; callers must use
                        // ItemClasses to fill CompositeItems.
                        case RelatedDepartment.CompositeItems:
                            break;
                        default:
                            break;
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Async counterpart of GetMulti with the same search and loading steps; each related query
        /// is awaited before the next flag is handled.
        /// </summary>
        public async Task<IList<DepartmentModel>> GetMultiAsync(
            string criteriaSearch
            , params RelatedDepartment[] includedObjects)
        {
            string commandSearch = SqlBuilder.SelectCommand<DepartmentModel>("Code LIKE @Code OR Name LIKE @Name");

            var models = await this.GetByAsync<DepartmentModel>(commandSearch
                , new { Code = criteriaSearch, Name = criteriaSearch }
                , CommandType.Text);

            if (models != null
                && models.Count > 0)
            {
                foreach (RelatedDepartment item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedDepartment.Categories:
                            var categories = await this.GetByAsync<CategoryModel, int>(models.GroupBy(f => f.Id).Select(f => f.Key).ToArray(), "DepartmentID");
                            foreach (var model in models)
                            {
                                model.Categories = categories.Where(f => f.DepartmentId == model.Id).ToList();
                            }
                            break;

                        case RelatedDepartment.Items:
                            var items = await this.GetByAsync<ItemModel, int>(models.Select(f => f.Id).ToArray(), "DepartmentID");
                            foreach (var model in models)
                            {
                                model.Items = items.Where(f => f.DepartmentId == model.Id).ToList();
                            }

                            break;

                        case RelatedDepartment.ItemClasses:
                            var compositeItems = await this.GetByAsync<CompositeItemModel, int>(models.GroupBy(f => f.Id).Select(f => f.Key).ToArray(), "DepartmentID");
                            foreach (var model in models)
                            {
                                model.CompositeItems = compositeItems.Where(f => f.DepartmentId == model.Id).ToList();
                            }
                            break;

                        case RelatedDepartment.CompositeItems:
                            break;

                        default:
                            break;
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Returns the new department id, or 0 when a before-handler cancels or validation fails.
        /// The department is added first because its id becomes the DepartmentId of every child
        /// passed in the model's lists.
        /// </summary>
        public int Create(DepartmentModel model)
        {
            // Handlers get the model as sender and can set Cancel to stop the create before
            // anything is checked or staged.
            if (Event_CreateBefore != null)
            {
                var @event = new CancelEventArgs();
                Event_CreateBefore(model, @event);

                if (@event.Cancel)
                    return 0;
            }

            // IsValid covers the department and all three child lists, so invalid children also
            // stop the whole create.
            if (!IsValid(model))
                return 0;

            // The unique checks run on the department and on each non-null child list before any
            // change is staged.
            if (model.NotNull())
                this.CheckUniqueConstraint<DepartmentModel>(model);
            if (model.Categories.NotNull())
                this.CheckUniqueConstraint<CategoryModel>(model.Categories);
            if (model.Items.NotNull())
                this.CheckUniqueConstraint<ItemModel>(model.Items);
            if (model.CompositeItems.NotNull())
                this.CheckUniqueConstraint<CompositeItemModel>(model.CompositeItems);

            // Changes are staged between creating this unit of work and the SaveChanges call at
            // the end of the method.
            var uow = _dataContext.CreateUnitOfWork();

            // Add returns the key as an object, and ToInt turns it into the id written into each
            // child. For example, if Add yields 42, every category, item and composite item in the
            // model gets DepartmentId 42 before its AddRange.
            object result = this.Add<DepartmentModel>(model);
            if (model.Categories != null)
            {
                foreach (CategoryModel item in model.Categories)
                {
                    item.DepartmentId = result.ToInt();
                }
                this.AddRange(model.Categories);
            }
            if (model.Items.NotNull())
            {
                foreach (var item in model.Items)
                {
                    item.DepartmentId = result.ToInt();
                }
                this.AddRange(model.Items);
            }
            if (model.CompositeItems.NotNull())
            {
                foreach (var item in model.CompositeItems)
                {
                    item.DepartmentId = result.ToInt();
                }
                this.AddRange(model.CompositeItems);
            }
            // Commits the department and children staged above.
            uow.SaveChanges();

            // Event_Created fires only after SaveChanges has returned, with null event args.
            if (Event_Created != null)
                Event_Created(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Same order as Create: the department Add stays synchronous so its id is ready before the
        /// child AddRangeAsync calls are awaited.
        /// </summary>
        public async Task<int> CreateAsync(DepartmentModel model)
        {
            if (Event_CreateBefore != null)
            {
                var @event = new CancelEventArgs();
                Event_CreateBefore(model, @event);

                if (@event.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            if (model.NotNull())
                await this.CheckUniqueConstraintAsync<DepartmentModel>(model);
            if (model.Categories.NotNull())
                await this.CheckUniqueConstraintAsync<CategoryModel>(model.Categories);
            if (model.Items.NotNull())
                await this.CheckUniqueConstraintAsync<ItemModel>(model.Items);
            if (model.CompositeItems.NotNull())
                await this.CheckUniqueConstraintAsync<CompositeItemModel>(model.CompositeItems);

            var uow = _dataContext.CreateUnitOfWork();

            object result = this.Add<DepartmentModel>(model);
            if (model.Categories != null)
            {
                foreach (CategoryModel item in model.Categories)
                {
                    item.DepartmentId = result.ToInt();
                }
                await this.AddRangeAsync(model.Categories);
            }
            if (model.Items.NotNull())
            {
                foreach (var item in model.Items)
                {
                    item.DepartmentId = result.ToInt();
                }
                await this.AddRangeAsync(model.Items);
            }
            if (model.CompositeItems.NotNull())
            {
                foreach (var item in model.CompositeItems)
                {
                    item.DepartmentId = result.ToInt();
                }
                await this.AddRangeAsync(model.CompositeItems);
            }
            uow.SaveChanges();

            if (Event_Created != null)
                Event_Created(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Returns what Modify reports for the department row, or 0 when cancelled or invalid.
        /// Child rows are modified as they stand; their DepartmentId is not reassigned here.
        /// </summary>
        public int Update(DepartmentModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var @event = new CancelEventArgs();
                Event_UpdateBefore(model, @event);

                if (@event.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            // These unique checks pass false as a second argument, while Create uses the default.
            if (model.NotNull())
                this.CheckUniqueConstraint<DepartmentModel>(model, false);
            if (model.Categories.NotNull())
                this.CheckUniqueConstraint<CategoryModel>(model.Categories, false);
            if (model.Items.NotNull())
                this.CheckUniqueConstraint<ItemModel>(model.Items, false);
            if (model.CompositeItems.NotNull())
                this.CheckUniqueConstraint<CompositeItemModel>(model.CompositeItems, false);

            var uow = _dataContext.CreateUnitOfWork();

            // Categories are modified here only when the list is non-empty, while composite items
            // and items only need to be non-null.
            if (!model.Categories.IsNullOrEmpty())
                this.ModifyRange(model.Categories);

            if (model.CompositeItems.NotNull())
                this.ModifyRange(model.CompositeItems);

            if (model.Items.NotNull())
                this.ModifyRange(model.Items);

            // The department is modified after its children, and this result is the method's
            // return value.
            var result = this.Modify<DepartmentModel>(model);

            // Commits the staged child and department modifications together with one SaveChanges
            // call.
            uow.SaveChanges();

            if (Event_Updated != null)
                Event_Updated(model, null);

            return result;
        }

        /// <summary>
        /// Follows Update's order, but here categories are modified whenever the list is non-null.
        /// </summary>
        public async Task<int> UpdateAsync(DepartmentModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var @event = new CancelEventArgs();
                Event_UpdateBefore(model, @event);

                if (@event.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            if (model.NotNull())
                await this.CheckUniqueConstraintAsync<DepartmentModel>(model, false);
            if (model.Categories.NotNull())
                await this.CheckUniqueConstraintAsync<CategoryModel>(model.Categories, false);
            if (model.Items.NotNull())
                await this.CheckUniqueConstraintAsync<ItemModel>(model.Items, false);
            if (model.CompositeItems.NotNull())
                await this.CheckUniqueConstraintAsync<CompositeItemModel>(model.CompositeItems, false);

            var uow = _dataContext.CreateUnitOfWork();

            if (model.Categories.NotNull())
                await this.ModifyRangeAsync(model.Categories);

            if (model.CompositeItems.NotNull())
                await this.ModifyRangeAsync(model.CompositeItems);

            if (model.Items.NotNull())
                await this.ModifyRangeAsync(model.Items);

            var result = await this.ModifyAsync<DepartmentModel>(model);

            uow.SaveChanges();

            if (Event_Updated != null)
                Event_Updated(model, null);

            return result;
        }

        /// <summary>
        /// Loads the department with its categories so they can be removed with it. Returns 0 when
        /// the id is not found or a before-handler cancels.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var model = this.Get(id, RelatedDepartment.Categories);

            if (model == null)
                return 0;

            if (Event_DeleteBefore != null)
            {
                var @event = new CancelEventArgs();
                Event_DeleteBefore(model, @event);

                if (@event.Cancel)
                    return 0;
            }

            // Unless bForce is set, checks in turn for categories, composite items and items that
            // still reference this department id.
            if (!bForce)
            {
                this.CheckForeignKeyConstraint<CategoryModel>("DepartmentId", model.Id);
                this.CheckForeignKeyConstraint<CompositeItemModel>("DepartmentId", model.Id);
                this.CheckForeignKeyConstraint<ItemModel>("DepartmentId", model.Id);
            }

            var uow = _dataContext.CreateUnitOfWork();

            // Only categories are removed explicitly; items and composite items referencing the
            // department are not removed by this method.
            if (model.Categories != null
                && model.Categories.Count > 0)
            {
                this.RemoveRange<CategoryModel>(model.Categories);
            }
            // The department is removed after its categories, and this result is what the caller
            // gets back.
            var result = this.Remove<DepartmentModel>(model);

            uow.SaveChanges();

            if (Event_Deleted != null)
                Event_Deleted(model, null);

            return result;
        }

        /// <summary>
        /// Async counterpart of Delete(int id) with the same load, event, check and removal order.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var model = await this.GetAsync(id, RelatedDepartment.Categories);

            if (model == null)
                return 0;

            if (Event_DeleteBefore != null)
            {
                var @event = new CancelEventArgs();
                Event_DeleteBefore(model, @event);

                if (@event.Cancel)
                    return 0;
            }

            if (!bForce)
            {
                await this.CheckForeignKeyConstraintAsync<CategoryModel>("DepartmentId", model.Id);
                await this.CheckForeignKeyConstraintAsync<CompositeItemModel>("DepartmentId", model.Id);
                await this.CheckForeignKeyConstraintAsync<ItemModel>("DepartmentId", model.Id);
            }

            var uow = _dataContext.CreateUnitOfWork();

            if (model.Categories != null
                && model.Categories.Count > 0)
            {
                await this.RemoveRangeAsync(model.Categories);
            }
            var result = await this.RemoveAsync<DepartmentModel>(model);

            uow.SaveChanges();

            if (Event_Deleted != null)
                Event_Deleted(model, null);

            return result;
        }

        /// <summary>
        /// Finds targets through GetMulti, so the code is matched LIKE against both Code and Name
        /// and may select several departments. No related lists are loaded, so only department rows
        /// are removed. Only a null result stops here; an empty list continues through the events
        /// and RemoveRange.
        /// </summary>
        public int Delete(string code, bool bForce = false)
        {
            var model = this.GetMulti(code);

            if (model == null)
                return 0;

            if (Event_DeleteBefore != null)
            {
                var @event = new CancelEventArgs();
                // Handlers receive the whole list of matched departments as sender, not a single
                // model.
                Event_DeleteBefore(model, @event);

                if (@event.Cancel)
                    return 0;
            }

            if (!bForce)
            {
                // Each foreign-key check gets every matched department id, so one referencing row
                // under any match is enough to be caught.
                this.CheckForeignKeyConstraint<CategoryModel, int>("DepartmentId"
                    , model.Select(f => f.Id).ToList());
                this.CheckForeignKeyConstraint<CompositeItemModel, int>("DepartmentId"
                    , model.Select(f => f.Id).ToList());
                this.CheckForeignKeyConstraint<ItemModel, int>("DepartmentId"
                    , model.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();

            // Returns the RemoveRange result for the matched departments.
            var result = this.RemoveRange<DepartmentModel>(model);

            uow.SaveChanges();

            if (Event_Deleted != null)
                Event_Deleted(model, null);

            return result;
        }

        /// <summary>
        /// Async counterpart of Delete(string code); it uses GetMultiAsync with the same matching
        /// rules.
        /// </summary>
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
            var model = await this.GetMultiAsync(code);

            if (model == null)
                return 0;

            if (Event_DeleteBefore != null)
            {
                var @event = new CancelEventArgs();
                Event_DeleteBefore(model, @event);

                if (@event.Cancel)
                    return 0;
            }

            if (!bForce)
            {
                await this.CheckForeignKeyConstraintAsync<CategoryModel, int>("DepartmentId", model.Select(f => f.Id).ToList());
                await this.CheckForeignKeyConstraintAsync<CompositeItemModel, int>("DepartmentId", model.Select(f => f.Id).ToList());
                await this.CheckForeignKeyConstraintAsync<ItemModel, int>("DepartmentId", model.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();

            var result = await this.RemoveRangeAsync<DepartmentModel>(model);

            uow.SaveChanges();

            if (Event_Deleted != null)
                Event_Deleted(model, null);

            return result;
        }

        /// <summary>
        /// Returns false for a null or empty model. Otherwise it checks the model state of the
        /// department, then its Categories, CompositeItems and Items, stopping at the first one
        /// that is not valid. Create and Update rely on this before any unique check or staged
        /// change.
        /// </summary>
        private bool IsValid(DepartmentModel model)
        {
            if (model.IsNullOrEmpty())
            {
                return false;
            }

            if (!this.ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!this.ModelState(model.Categories).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!this.ModelState(model.CompositeItems).IsValidIfNoThrowException)
            {
                return false;
            }

            if (!this.ModelState(model.Items).IsValidIfNoThrowException)
            {
                return false;
            }

            return true;
        }
    }
}

/*
 * Reads, searches, creates, updates and deletes category records through helpers inherited from
 * BaseService, and can also attach a category's department, items and composite items. Reads fetch
 * the category first, then load one related set for each requested RelatedCategory value. The
 * multi-row search loads each related set once for all matched categories and splits it in memory
 * by key. Every write runs in the same order: raise the cancellable "before" event, validate with
 * IsValid, run the unique or foreign-key checks, open a unit of work from _dataContext, write,
 * call SaveChanges, then raise the "after" event. Each synchronous method has an async twin that
 * follows the same steps.
 */
using System;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Enums;
using System.Linq;
using System.Collections.Generic;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.ComponentModel;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// A cancelled event or a failed validation is reported as a return value of 0, not as an
    /// exception. The event fields, _dataContext and the data helpers are inherited from
    /// BaseService, because this class declares none of them.
    /// </summary>
    public class CategoryService : BaseService
    {
        // Defining some constructor contain parameterless or connectionstring
        public CategoryService() : base()
        {
        }

        /// <summary>
        /// Hands the connection string to BaseService, so every helper call below runs against that
        /// connection instead of the one the parameterless constructor sets up.
        /// </summary>
        public CategoryService(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Returns the category with the given id and fills only the related properties named in
        /// includedObjects. For example, Get(5, RelatedCategory.Department, RelatedCategory.Items)
        /// makes three reads: the category, the department found by its DepartmentId, and the rows
        /// matched on CategoryID with the value 5.
        /// </summary>
        public CategoryModel Get(int id, params RelatedCategory[] includedObjects)
        {
            var result = this.GetById<CategoryModel>(id);

            // A missing or empty category is returned as it is, before any related load could
            // dereference it, so callers must check the result themselves.
            if (result.IsNullOrEmpty())
            {
                return result;
            }
            // Each value triggers its own query. A value given twice repeats the query and
            // overwrites the same property, and values outside the three cases are ignored.
            foreach (var _enum in includedObjects)
            {
                switch (_enum)
                {
                    case RelatedCategory.Department:
                        result.Department = this.GetById<DepartmentModel>(result.DepartmentId);
                        break;
                    case RelatedCategory.Items:
                        result.Items = this.GetBy<ItemModel, int>(new[] { result.Id }, "CategoryID");
                        break;
                    // The ItemClasses value fills the CompositeItems property, not a property
                    // named after the value.
                    case RelatedCategory.ItemClasses:
                        result.CompositeItems = this.GetBy<CompositeItemModel, int>(new[] { result.Id }, "CategoryID");
                        break;
                }
            }
            return result;
        }

		/// <summary>
		/// Same steps as Get. Each related load is awaited before the next one starts, so the reads
		/// run one after another, not in parallel.
		/// </summary>
		public async Task<CategoryModel> GetAsync(int id, params RelatedCategory[]  includedObjects)
        {
            var model = await this.GetByIdAsync<CategoryModel>(id);

            if (model.IsNullOrEmpty())
            {
                return model;
            }
            foreach (var _enum in includedObjects)
            {
                switch (_enum)
                {
                    case RelatedCategory.Department:
                        model.Department = await this.GetByIdAsync<DepartmentModel>(model.DepartmentId);
                        break;
                    case RelatedCategory.Items:
                        model.Items = await this.GetByAsync<ItemModel, int>(new[] { model.Id }, "CategoryID");
                        break;
                    case RelatedCategory.ItemClasses:
                        model.CompositeItems = await this.GetByAsync<CompositeItemModel, int>(new[] { model.Id }, "CategoryID");
                        break;
                }
            }
            return model;
        }

        /// <summary>
        /// Searches categories whose Code or Name matches criteriaSearch with SQL LIKE. No
        /// wildcards are added here, so the caller's string is the whole pattern: "BEV%" matches
        /// codes or names that start with BEV, and "BEV" alone needs an exact match. Related sets
        /// are fetched in one batch per requested value, not once per category.
        /// </summary>
        public IList<CategoryModel> GetMulti(string criteriaSearch, params RelatedCategory[] includedObjects)
        {
            //Parse the single parameter to multi parameters for SQL Server's parameter for the filter clause
            var filterClause  = "Code LIKE @Code OR Name LIKE @Name";
            // Only the WHERE text is written here. Both placeholders come from the anonymous
            // object below, and both receive the same search value.
            string cmdText  = SqlBuilder.SelectCommand<CategoryModel>(filterClause);
            
            var models = this.GetBy<CategoryModel>(cmdText, new {
                Code = criteriaSearch, 
                Name = criteriaSearch
            });
            // Return emmpty if one records is not found
            if (models == null || models.Count == 0)
            {
                // A null or empty result goes back unchanged, so callers may get either one when
                // nothing matches, and no related queries are made.
                return models;
            }

            if (models != null && models.Count > 0)
            {
                foreach (var _enum in includedObjects)
                {
                    switch (_enum)
                    {
                        case RelatedCategory.Department:
                            // Department ids are made unique with GroupBy before the lookup, so
                            // categories in departments 2, 2 and 7 request only [2, 7]. A category
                            // whose department is not returned gets null from FirstOrDefault.
                            var relatedDepartments = this.GetById<DepartmentModel>(models.Select(f => f.DepartmentId).GroupBy(f => f).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                // This is a linear search per category, so the work grows with the
                                // number of categories times the number of departments returned.
                                model.Department = relatedDepartments.FirstOrDefault(f => f.Id == model.DepartmentId);
                            }
                            break;
                        case RelatedCategory.Items:
                            // A single query covers every matched category id, and each category
                            // then keeps only the rows whose CategoryId equals its own Id. For
                            // categories 4 and 9 with items keyed 4, 4, 9, category 4 gets two
                            // items and category 9 gets one. A category with no items gets an
                            // empty list, not null.
                            var relatedItems = this.GetBy<ItemModel, int>(models.Select(f => f.Id).ToArray(), "CategoryID");
                            foreach (var model in models)
                            {
                                model.Items = relatedItems.Where(f => f.CategoryId == model.Id).ToList<ItemModel>();
                            }
                            break;
                        case RelatedCategory.ItemClasses:
                            // Same batching as the items: one query for all ids, then the rows are
                            // split by CategoryId, and categories without matches get an empty
                            // list.
                            var relatedCompositeItems = this.GetBy<CompositeItemModel, int>(models.Select(f => f.Id).ToArray(), "CategoryID");
                            foreach (var model in models)
                            {
                                model.CompositeItems = relatedCompositeItems.Where(f => f.CategoryId == model.Id).ToList<CompositeItemModel>();
                            }
                            break;
                    }
                }
            }
            return models;
        }

        /// <summary>
        /// Same steps as GetMulti. Each batch is awaited in turn, in the order the values appear in
        /// includedObjects.
        /// </summary>
        public async Task<IList<CategoryModel>> GetMultiAsync(string criteriaSearch, params RelatedCategory[] includedObjects)
        {
            //Parse the single parameter to multi parameters for SQL Server's parameter for the filter clause
            var filterClause  = "Code LIKE @Code OR Name LIKE @Name";
            string cmdText  = SqlBuilder.SelectCommand<CategoryModel>(filterClause);
            
            var models = await this.GetByAsync<CategoryModel>(cmdText, new {
                Code = criteriaSearch, 
                Name = criteriaSearch
            });
            // Return emmpty if one records is not found
            if (models == null || models.Count == 0)
            {
                return models;
            }

            if (models != null && models.Count > 0)
            {
                foreach (var _enum in includedObjects)
                {
                    switch (_enum)
                    {
                        case RelatedCategory.Department:
                            // Department ids are made unique before the awaited lookup, exactly as
                            // in the synchronous search.
                            var relatedDepartments = await this.GetByIdAsync<DepartmentModel>(models.Select(f => f.DepartmentId).GroupBy(f => f).Select(f => f.Key).ToArray());
                            foreach (var model in models)
                            {
                                model.Department = relatedDepartments.FirstOrDefault(f => f.Id == model.DepartmentId);
                            }
                            break;
                        case RelatedCategory.Items:
                            var relatedItems = await this.GetByAsync<ItemModel, int>(models.Select(f => f.Id).ToArray(), "CategoryID");
                            foreach (var model in models)
                            {
                                model.Items = relatedItems.Where(f => f.CategoryId == model.Id).ToList<ItemModel>();
                            }
                            break;
                        case RelatedCategory.ItemClasses:
                            var relatedCompositeItems = await this.GetByAsync<CompositeItemModel, int>(models.Select(f => f.Id).ToArray(), "CategoryID");
                            foreach (var model in models)
                            {
                                model.CompositeItems = relatedCompositeItems.Where(f => f.CategoryId == model.Id).ToList<CompositeItemModel>();
                            }
                            break;
                    }
                }
            }
            return models;
        }

        /// <summary>
        /// Inserts the category together with any attached department and children, and returns the
        /// new category id, or 0 when a handler cancels or validation fails. The department is
        /// written before the category so its key can go into DepartmentId. The children are
        /// written after the category so they can carry its new id.
        /// </summary>
        public int Create(CategoryModel model)
        {
            // Handlers receive the model and a CancelEventArgs. Setting Cancel to true stops the
            // method before validation, so nothing is written.
            if (Event_CreateBefore != null) {
                var args = new CancelEventArgs();
                Event_CreateBefore(model, args);
                // Return 0 if the process is cancelled via events
                if (args.Cancel) return 0;
            }

            // Validating  model. If inValid, we break and return 0;
            if(!this.IsValid(model)) return 0;

            // Check unique constrain
            if (model.NotNull()) {
                // The true flag is passed on every create path and false on every update path. No
                // return value is read here, so any rejection has to come out of the call itself.
                this.CheckUniqueConstraint<CategoryModel>(model, true);
            }
            if (model.Department.NotNull()) {
                this.CheckUniqueConstraint<DepartmentModel>(model.Department, true);
            }
            if (model.Items.NotNull()) {
                this.CheckUniqueConstraint<ItemModel>(model.Items, true);
            }
            if (model.CompositeItems.NotNull()) {
                this.CheckUniqueConstraint<CompositeItemModel>(model.CompositeItems, true);
            }


            // The unit of work is opened only after validation and every uniqueness check, so a
            // rejected model never reaches the write steps. Nothing below is committed until
            // SaveChanges.
            var uow = _dataContext.CreateUnitOfWork();
            
            
            if (model.Department != null)
            {
                // The key returned by Add is converted with ToInt and becomes the category's
                // foreign key. When no Department is attached, the DepartmentId already on the
                // model is kept.
                model.DepartmentId = this.Add<DepartmentModel>(model.Department).ToInt();
            }

            //add category .
            var categoryId = this.Add<CategoryModel>(model).ToInt();

            // Insert relationship
            if (model.Items.NotNull()) {
                // Need to supply relationship key for child models . default is 0 , that mean it does not exit in relational database
                model.Items.Each(f => { f.CategoryId = categoryId; });
                // The children are stamped with categoryId just above and only then added as a
                // batch. Adding them before the category insert would leave them with the default
                // 0.
                this.AddRange<ItemModel>(model.Items);
            }
            // Insert relationship
            if (model.CompositeItems.NotNull()) {
                // Need to supply relationship key for child models . default is 0 , that mean it does not exit in relational database
                model.CompositeItems.Each(f => { f.CategoryId = categoryId; });
                this.AddRange<CompositeItemModel>(model.CompositeItems);
            }
            // This one SaveChanges commits the department, category and child inserts made through
            // this unit of work.
            uow.SaveChanges();

            // The "after" event gets null instead of event args, so handlers must not read the
            // second argument.
            if (Event_Created != null)
                Event_Created(model, null);

            // This is the key returned by the category insert, not a count of affected rows.
            return categoryId;
        }

        /// <summary>
        /// Same order as Create with awaited checks and inserts. The final SaveChanges on the unit
        /// of work is still a synchronous call.
        /// </summary>
        public async Task<int> CreateAsync(CategoryModel model)
        {
            // raise event
            if (Event_CreateBefore != null) {
                CancelEventArgs args = new CancelEventArgs();
                Event_CreateBefore(model, args);
                // Return 0 if the process is cancelled via events
                if (args.Cancel) return 0;
            }

            // Validating  model. If inValid, we break and return 0;
            if(!this.IsValid(model)) return 0;

            // Check unique constrain
            if (model.NotNull()) {
                await this.CheckUniqueConstraintAsync<CategoryModel>(model, true);
            }
            if (model.Department.NotNull()) {
                await this.CheckUniqueConstraintAsync<DepartmentModel>(model.Department, true);
            }
            if (model.Items.NotNull()) {
                await this.CheckUniqueConstraintAsync<ItemModel>(model.Items, true);
            }
            if (model.CompositeItems.NotNull()) {
                await this.CheckUniqueConstraintAsync<CompositeItemModel>(model.CompositeItems, true);
            }


            var uow = _dataContext.CreateUnitOfWork();
            
                
            if (model.Department != null)
            {
                // The department is awaited first because its key has to be on the model before
                // the category insert that follows.
                model.DepartmentId = (await this.AddAsync<DepartmentModel>(model.Department)).ToInt();
            }

            //add category .
            var categoryId = (await this.AddAsync<CategoryModel>(model)).ToInt();

            // Insert relationship
            if (model.Items.NotNull()) {
                // Need to supply relationship key for child models . default is 0 , that mean it does not exit in relational database
                model.Items.Each(f => { f.CategoryId = categoryId; });
                await this.AddRangeAsync<ItemModel>(model.Items);
            }
            // Insert relationship
            if (model.CompositeItems.NotNull()) {
                // Need to supply relationship key for child models . default is 0 , that mean it does not exit in relational database
                model.CompositeItems.Each(f => { f.CategoryId = categoryId; });
                await this.AddRangeAsync<CompositeItemModel>(model.CompositeItems);
            }
            uow.SaveChanges();

            if (Event_Created != null)
                Event_Created(model, null);

            return categoryId;
        }

        /// <summary>
        /// Writes the attached department and children, then the category, and returns what Modify
        /// returns for the category. An empty model returns 0 before any event fires. Unlike
        /// Create, the department's key is not copied into DepartmentId and the children's
        /// CategoryId is not set, so the caller must supply both.
        /// </summary>
        public int Update(CategoryModel model)
        {
            if (model.IsNullOrEmpty()) return 0;
            // raise event
            if (Event_UpdateBefore != null) {
                CancelEventArgs args = new CancelEventArgs();
                Event_UpdateBefore(model, args);
                // Return 0 if the process is cancelled via events
                if (args.Cancel) return 0;
            }

            // Validating  model. If inValid, we break and return 0;
            if(!this.IsValid(model)) return 0;

            // Check unique constrain
            if (model.NotNull()) {
                // False selects the update form of the uniqueness check, the counterpart of the
                // true passed in Create.
                this.CheckUniqueConstraint<CategoryModel>(model, false);
            }
            if (model.Department.NotNull()) {
                this.CheckUniqueConstraint<DepartmentModel>(model.Department, false);
            }
            if (model.Items.NotNull()) {
                this.CheckUniqueConstraint<ItemModel>(model.Items, false);
            }
            if (model.CompositeItems.NotNull()) {
                this.CheckUniqueConstraint<CompositeItemModel>(model.CompositeItems, false);
            }

            var uow = _dataContext.CreateUnitOfWork();
            
            
            // An attached department is modified in place, never inserted, so it must already
            // exist for this to have any effect.
            if (model.Department.NotNull()) {
                this.Modify<DepartmentModel>(model.Department);
            }
            if (model.Items.NotNull())
            {
                this.ModifyRange<ItemModel>(model.Items);
            }
            if (model.CompositeItems.NotNull())
            {
                this.ModifyRange<CompositeItemModel>(model.CompositeItems);
            }

            // The category is modified last, after its related rows, and only its result is
            // returned. The counts from the department and child modifications are not added in.
            var result = this.Modify<CategoryModel>(model);
            
            uow.SaveChanges();

            if (Event_Updated != null)
                Event_Updated(model, null);

            return result;
        }

        /// <summary>
        /// Same steps as Update, with each uniqueness check and modification awaited in turn before
        /// the synchronous SaveChanges.
        /// </summary>
        public async Task<int> UpdateAsync(CategoryModel model)
        {
            if (model.IsNullOrEmpty()) return 0;
            // raise event
            if (Event_UpdateBefore != null) {
                CancelEventArgs args = new CancelEventArgs();
                Event_UpdateBefore(model, args);
                // Return 0 if the process is cancelled via events
                if (args.Cancel) return 0;
            }

            // Validating  model. If inValid, we break and return 0;
            if(!this.IsValid(model)) return 0;

            // Check unique constrain
            if (model.NotNull()) {
                await this.CheckUniqueConstraintAsync<CategoryModel>(model, false);
            }
            if (model.Department.NotNull()) {
                await this.CheckUniqueConstraintAsync<DepartmentModel>(model.Department, false);
            }
            if (model.Items.NotNull()) {
                await this.CheckUniqueConstraintAsync<ItemModel>(model.Items, false);
            }
            if (model.CompositeItems.NotNull()) {
                await this.CheckUniqueConstraintAsync<CompositeItemModel>(model.CompositeItems, false);
            }

            var uow = _dataContext.CreateUnitOfWork();
            
            
            if (model.Department.NotNull()) {
                await this.ModifyAsync<DepartmentModel>(model.Department);
            }
            if (model.Items.NotNull())
            {
                await this.ModifyRangeAsync<ItemModel>(model.Items);
            }
            if (model.CompositeItems.NotNull())
            {
                await this.ModifyRangeAsync<CompositeItemModel>(model.CompositeItems);
            }

            var result = await this.ModifyAsync<CategoryModel>(model);

            uow.SaveChanges();

            if (Event_Updated != null)
                Event_Updated(model, null);

            return result;
        }

        /// <summary>
        /// Loads the category first so the events receive the full model. Returns 0 when the id is
        /// unknown or a handler cancels, and otherwise returns what Remove returns.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var model = this.GetById<CategoryModel>(id);

           
            int result = 0;
            if (model != null)
            {
                // raise event
                if (Event_DeleteBefore != null) {
                    var args = new CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    // Return 0 if the process is cancelled via events
                    if (args.Cancel) return 0;
                }

                // When bForce is false, the category id is checked against the CategoryId column
                // of composite items and then of items before anything is removed. When bForce is
                // true, both checks are skipped.
                if (!bForce) {
                    this.CheckForeignKeyConstraint<CompositeItemModel>("CategoryId", model.Id);
                    this.CheckForeignKeyConstraint<ItemModel>("CategoryId", model.Id);
                }
                // The unit of work is opened only after the event and the foreign-key checks, so a
                // cancelled or blocked delete writes nothing.
                var uow = _dataContext.CreateUnitOfWork();
                result = this.Remove<CategoryModel>(model);
                uow.SaveChanges();

                if (Event_Deleted != null)
                    Event_Deleted(model, null);
            }
            return result;
        }

        /// <summary>
        /// Async twin of Delete by id. The lookup, the foreign-key checks and Remove are awaited in
        /// that order.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var model = await this.GetByIdAsync<CategoryModel>(id);

           
            int result = 0;
            if (model != null)
            {
                // raise event
                if (Event_DeleteBefore != null) {
                    var args = new CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    // Return 0 if the process is cancelled via events
                    if (args.Cancel) return 0;
                }

                if (!bForce) {
                    await this.CheckForeignKeyConstraintAsync<CompositeItemModel>("CategoryId", model.Id);
                    await this.CheckForeignKeyConstraintAsync<ItemModel>("CategoryId", model.Id);
                }
                var uow = _dataContext.CreateUnitOfWork();
                result = await this.RemoveAsync<CategoryModel>(model);
                uow.SaveChanges();

                if (Event_Deleted != null)
                    Event_Deleted(model, null);
            }
            return result;
        }


        /// <summary>
        /// Finds the category by its Code and deletes it. If several rows share the code, only the
        /// first one returned is deleted. A code with no match returns 0 before any event is
        /// raised.
        /// </summary>
        public int Delete(string code, bool bForce = false)
        {
            var cmdText = SqlBuilder.SelectCommand<CategoryModel>(parameters: "Code=@Code");
            // FirstOrDefault is taken right away, so an empty result becomes null and is caught by
            // the check below.
            var model = this.GetBy<CategoryModel>(cmdText, new { Code = code }).FirstOrDefault();
         
            // Return 0 if category do not exits to delete
            if (model == null)
            {
                return 0;
            }
            int result = 0;
            if (model != null)
            {
                // raise event
                if (Event_DeleteBefore != null) {
                    System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    // Return 0 if the process is cancelled via events
                    if (args.Cancel) return 0;
                }

                // Same foreign-key checks as the id-based Delete, run against the id of the row
                // that was found.
                if (!bForce) {
                    this.CheckForeignKeyConstraint<CompositeItemModel>("CategoryId", model.Id);
                    this.CheckForeignKeyConstraint<ItemModel>("CategoryId", model.Id);
                }
                var uow = _dataContext.CreateUnitOfWork();
                result = this.Remove<CategoryModel>(model);
                uow.SaveChanges();

                if (Event_Deleted != null)
                    Event_Deleted(model, null);
            }
            return result;
        }

        /// <summary>
        /// Async twin of Delete by code. After the null check it runs the event, checks and removal
        /// without an extra nesting level.
        /// </summary>
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
            var cmdText = SqlBuilder.SelectCommand<CategoryModel>(parameters: "Code=@Code");
            var models = await this.GetByAsync<CategoryModel>(cmdText, new { Code = code });

            var model = models.FirstOrDefault();
         
            // Return 0 if category do not exits to delete
            if (model == null)
            {
                return 0;
            }
            
            // raise event
            if (Event_DeleteBefore != null) {
                System.ComponentModel.CancelEventArgs  args = new System.ComponentModel.CancelEventArgs();
                Event_DeleteBefore(model, args);
                // Return 0 if the process is cancelled via events
                if (args.Cancel) return 0;
            }

            if (!bForce) {
                await this.CheckForeignKeyConstraintAsync<CompositeItemModel>("CategoryId", model.Id);
                await this.CheckForeignKeyConstraintAsync<ItemModel>("CategoryId", model.Id);
            }
            
            var uow = _dataContext.CreateUnitOfWork();
            var result = await this.RemoveAsync<CategoryModel>(model);
            uow.SaveChanges();

            if (Event_Deleted != null)
                Event_Deleted(model, null);
            return result;
        }
        
        /// <summary>
        /// Validates the category, then its Department, CompositeItems and Items, in that order,
        /// and stops at the first failure. The related parts are passed even when null, so
        /// ModelState decides how a missing department or list is treated.
        /// </summary>
        private bool IsValid(CategoryModel model)
        {
            // Validating  model. If inValid, we break and return false;
            dynamic state = this.ModelState<CategoryModel>(model);
            // invalid whenver model has at least one violation
            if (!state.IsValidIfNoThrowException) return false;
            // The dynamic state variable is reused for each part. IsValidIfNoThrowException is
            // resolved at run time, so each returned object must expose that property.
            state = this.ModelState<DepartmentModel>(model.Department);
            // invalid whenver model has at least one violation
            if (!state.IsValidIfNoThrowException) return false;

            state = this.ModelState<CompositeItemModel>(model.CompositeItems);
            // invalid whenver model has at least one violation
            if (!state.IsValidIfNoThrowException) return false;

            state = this.ModelState<ItemModel>(model.Items);
            // invalid whenver model has at least one violation
            if (!state.IsValidIfNoThrowException) return false;
         

            // True is reached only after all four parts have passed.
            return true;
        }
    }
}

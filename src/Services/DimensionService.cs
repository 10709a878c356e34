/*
 * Persists dimension records and their related item classes and dimension attributes through the
 * data-access helpers inherited from BaseService. The read methods load a dimension by id or by a
 * text search, then attach the related rows the caller asks for. Create, Update and Delete each
 * follow the same sequence. First a cancellable "before" event runs, then validation and
 * constraint checks. Next a unit of work is opened, the changes are staged, SaveChanges is called,
 * and finally the matching "after" event fires. Each synchronous method has an async twin with the
 * same order of steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using System.ComponentModel;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using static MELDADEX.Store.Core.EntityFramework.Models.CompositeItemModel;
using MELDADEX.Store.Core.EntityFramework.DataContext;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Every operation here works on CompositeItemDimensionModel; its item classes and attributes
    /// are loaded or written only as children of a dimension.
    /// </summary>
    public class DimensionService : BaseService
    {
        public DimensionService() : base() { }
        /// <summary>
        /// The connection string goes unchanged to the base class, which owns the data context used
        /// by every method below.
        /// </summary>
        public DimensionService(string connectionString) : base(connectionString) { }

        #region Retrieve
        /// <summary>
        /// Returns null when no dimension has this id, and then nothing else is queried. Otherwise
        /// each requested relation costs one extra query keyed on the dimension's id.
        /// </summary>
        public CompositeItemDimensionModel Get(int id, params RelatedDimension[] includedObjects)
        {
            var model = GetById<CompositeItemDimensionModel>(id);

            if (model != null)
            {
                // Each entry is handled on its own, so listing a relation twice runs its query
                // twice, and the second result replaces the first. An empty list returns the bare
                // dimension.
                foreach (var i in includedObjects)
                {
                    if (i == RelatedDimension.ItemClasses)
                        model.ItemClasses = GetBy<CompositeItemModel, int>(paramName: "Dimensions", values: new int[] { model.Id });

                    if (i == RelatedDimension.DimensionAttributes)
                        model.DimensionAttributes = GetBy<CompositeItemDimensionModel.CompositeItemDimensionAttributeModel, int>(paramName: "DimensionId", values: new int[] { model.Id });
                }
            }
            return model;
        }

        /// <summary>
        /// Follows the same steps as Get, awaiting the lookup and then each relation query in turn,
        /// in the order the caller listed them.
        /// </summary>
        public async Task<CompositeItemDimensionModel> GetAsync(int id, params RelatedDimension[] includedObjects)
        {
            var model = await GetByIdAsync<CompositeItemDimensionModel>(id);

            if (model != null)
            {
                foreach (var i in includedObjects)
                {
                    if (i == RelatedDimension.ItemClasses)
                        model.ItemClasses = await GetByAsync<CompositeItemModel, int>(paramName: "Dimensions", values: new int[] { model.Id });

                    if (i == RelatedDimension.DimensionAttributes)
                        model.DimensionAttributes = await GetByAsync<CompositeItemDimensionModel.CompositeItemDimensionAttributeModel, int>(paramName: "DimensionId", values: new int[] { model.Id });
                }
            }
            return model;
        }

        /// <summary>
        /// Searches dimensions whose name or description matches the criteria, then loads the
        /// requested relations for all matches at once.
        /// </summary>
        public IList<CompositeItemDimensionModel> GetMulti(string criteriaSearch, params RelatedDimension[] includedObjects)
        {
            // No wildcards are added here, so the caller must put % into criteriaSearch for
            // partial matches. For example "Size" on its own matches only values equal to "Size",
            // while "%Size%" also matches "Shoe Size".
            string sql = SqlBuilder.SelectCommand<CompositeItemDimensionModel>
                                   (
                                    "DimensionName LIKE @DimensionName OR Description LIKE @Description");

            // The same search text is bound to both parameters, so a row qualifies if either
            // column matches it.
            var models = GetBy<CompositeItemDimensionModel>(sql, new {
                                                                       DimensionName = criteriaSearch,
                                                                       Description = criteriaSearch
                                                                     },
                                                                     CommandType.Text);
            // With no matches, the relation queries are skipped and the null or empty result is
            // returned as is.
            if (models != null && models.Count > 0)
            {
                foreach (var i in includedObjects)
                {
                    if (i == RelatedDimension.ItemClasses)
                    {
                        // Grouping by Id yields the distinct keys, so models with Ids 3, 3 and 7
                        // send [3, 7]. One query then serves all models rather than one query per
                        // model.
                        var itemClasses = GetBy<CompositeItemModel, int>(paramName: "Dimensions", values: models.GroupBy(f => f.Id).Select(f => f.Key).ToArray());

                        foreach(var model in models)
                        {
                            // The combined result is split in memory. Each model keeps only the
                            // rows whose DimensionId equals its own Id, and a model with no rows
                            // gets an empty list.
                            model.ItemClasses = itemClasses.Where(f => f.DimensionId == model.Id).ToList();
                        }
                    }

                    if (i == RelatedDimension.DimensionAttributes)
                    {
                        // Attributes are fetched by the same distinct keys and are split the same
                        // way as the item classes above.
                        var dimensionAttributes = GetBy<CompositeItemDimensionModel.CompositeItemDimensionAttributeModel, int>(paramName: "DimensionId", values: models.GroupBy(f => f.Id).Select(f => f.Key).ToArray());

                        foreach (var model in models)
                        {
                            model.DimensionAttributes = dimensionAttributes.Where(f => f.DimensionId == model.Id).ToList();
                        }
                    }
                }
            }
            return models;
        }

        /// <summary>
        /// Mirrors GetMulti step for step. The search and each relation query are awaited one after
        /// another.
        /// </summary>
        public async Task<IList<CompositeItemDimensionModel>> GetMultiAsync(string criteriaSearch, params RelatedDimension[] includedObjects)
        {
            string sql = SqlBuilder.SelectCommand<CompositeItemDimensionModel>
                                   (
                                    "DimensionName LIKE @DimensionName OR Description LIKE @Description");

            var models = await GetByAsync<CompositeItemDimensionModel>(sql, new
            {
                DimensionName = criteriaSearch,
                Description = criteriaSearch
            }, CommandType.Text);
            if (models != null && models.Count > 0)
            {
                foreach (var i in includedObjects)
                {
                    if (i == RelatedDimension.ItemClasses)
                    {
                        var itemClasses = await GetByAsync<CompositeItemModel, int>(paramName: "Dimensions", values: models.GroupBy(f => f.Id).Select(f => f.Key).ToArray());

                        foreach (var model in models)
                        {
                            model.ItemClasses = itemClasses.Where(f => f.DimensionId == model.Id).ToList();
                        }
                    }

                    if (i == RelatedDimension.DimensionAttributes)
                    {
                        var dimensionAttributes = await GetByAsync<CompositeItemDimensionModel.CompositeItemDimensionAttributeModel, int>(paramName: "DimensionId", values: models.GroupBy(f => f.Id).Select(f => f.Key).ToArray());

                        foreach (var model in models)
                        {
                            model.DimensionAttributes = dimensionAttributes.Where(f => f.DimensionId == model.Id).ToList();
                        }
                    }
                }
            }
            return models;
        }

        #endregion Retrieve

        #region Create
        /// <summary>
        /// Returns 0 when a handler cancels or validation fails. Otherwise it returns the new
        /// dimension's key as an int.
        /// </summary>
        public int Create(CompositeItemDimensionModel model)
        {
            // A handler cancels by setting Cancel to true. The check comes before validation, so a
            // cancelled create does no further work.
            if (Event_CreateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();

                Event_CreateBefore(model, e);
                if (e.Cancel)
                    return 0;
            }

            // Validation covers the dimension, its item classes and its attributes. Any one
            // failing aborts the create before anything is staged.
            if (!IsValid(model))
                return 0;

            // Uniqueness is checked for the dimension and its item classes in insert mode; the
            // attribute list is not checked here.
            if (Check.NotNull(model))
                CheckUniqueConstraint(model, insertCase: true);

            if (Check.NotNull(model.ItemClasses))
                CheckUniqueConstraint(model.ItemClasses, insertCase: true);

            // The unit of work is opened before Add so the dimension and its children are saved
            // together by the single SaveChanges call below.
            var uow = _dataContext.CreateUnitOfWork();
            // The children below need the key returned here as their DimensionId, so Add must run
            // before they are staged.
            var result = Add(model);

            if (Check.NotNull(model.ItemClasses))
            {
                // Item classes take the key converted with ToShort, while the attributes below use
                // ToInt.
                model.ItemClasses.Each(f => f.DimensionId = result.ToShort());
                AddRange(model.ItemClasses);
            }

            if (Check.NotNull(model.DimensionAttributes))
            {
                model.DimensionAttributes.Each(f => f.DimensionId = result.ToInt());
                AddRange(model.DimensionAttributes);
            }

            // All staged adds are saved in this one call. The Created event fires only after it
            // returns, with null as its event arguments.
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }

        /// <summary>
        /// Mirrors Create, awaiting the unique checks and the adds in the same order.
        /// </summary>
        public async Task<int> CreateAsync(CompositeItemDimensionModel model)
        {
            if (Event_CreateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();

                Event_CreateBefore(model, e);
                if (e.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            if (Check.NotNull(model))
                await CheckUniqueConstraintAsync(model, insertCase: true);

            if (Check.NotNull(model.ItemClasses))
                await CheckUniqueConstraintAsync(model.ItemClasses, insertCase: true);

            var uow = _dataContext.CreateUnitOfWork();
            var result = await AddAsync(model);

            if (Check.NotNull(model.ItemClasses))
            {
                model.ItemClasses.Each(f => f.DimensionId = result.ToShort());
                await AddRangeAsync(model.ItemClasses);
            }

            if (Check.NotNull(model.DimensionAttributes))
            {
                model.DimensionAttributes.Each(f => f.DimensionId = result.ToInt());
                await AddRangeAsync(model.DimensionAttributes);

            }
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }
        #endregion Create

        #region Update
        /// <summary>
        /// Returns 0 on cancellation or failed validation. Otherwise it returns whatever Modify
        /// reports for the dimension itself.
        /// </summary>
        public int Update(CompositeItemDimensionModel model)
        {
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();

                Event_UpdateBefore(model, e);
                if (e.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            // insertCase: false runs the uniqueness check in update mode for the dimension and its
            // item classes.
            if (Check.NotNull(model))
                CheckUniqueConstraint(model, insertCase: false);

            if (Check.NotNull(model.ItemClasses))
                CheckUniqueConstraint(model.ItemClasses, insertCase: false);

            var uow = _dataContext.CreateUnitOfWork();

            // The children are staged before the parent. Null lists are skipped, so leaving a
            // collection null leaves those rows untouched.
            if (Check.NotNull(model.ItemClasses))
                ModifyRange(model.ItemClasses);

            if (Check.NotNull(model.DimensionAttributes))
                ModifyRange(model.DimensionAttributes);

            var result = Modify(model);
            // Children and parent are saved together here, and Updated fires only after the save.
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }

        /// <summary>
        /// Mirrors Update, awaiting each check and modification in the same order.
        /// </summary>
        public async Task<int> UpdateAsync(CompositeItemDimensionModel model)
        {
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();

                Event_UpdateBefore(model, e);
                if (e.Cancel)
                    return 0;
            }

            if (!IsValid(model))
                return 0;

            if (Check.NotNull(model))
                await CheckUniqueConstraintAsync(model, insertCase: false);

            if (Check.NotNull(model.ItemClasses))
                await CheckUniqueConstraintAsync(model.ItemClasses, insertCase: false);

            var uow = _dataContext.CreateUnitOfWork();

            if (Check.NotNull(model.ItemClasses))
                await ModifyRangeAsync(model.ItemClasses);

            if (Check.NotNull(model.DimensionAttributes))
                await ModifyRangeAsync(model.DimensionAttributes);

            var result = await ModifyAsync(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }
        #endregion Update

        #region Delete
        /// <summary>
        /// Returns 0 when no dimension has this id. In that case no event fires and nothing is
        /// removed.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var data = GetById<CompositeItemDimensionModel>(id);
            int result = 0;

            if (data != null)
            {
                // The handler receives the loaded entity rather than the id, so it can inspect the
                // record before deciding to cancel.
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs e = new CancelEventArgs();

                    Event_DeleteBefore(data, e);
                    if (e.Cancel)
                        return 0;
                }

                // Unless bForce is true, the related item classes and attributes are checked
                // against this id before removal.
                if (!bForce)
                {
                    CheckForeignKeyConstraint<CompositeItemModel>(columnName: "Dimensions", paramValue: data.Id);

                    CheckForeignKeyConstraint<CompositeItemDimensionModel.CompositeItemDimensionAttributeModel>(columnName: "DimensionId", paramValue: data.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();
                // The returned value is taken from Remove and passed back to the caller once
                // SaveChanges has run.
                result = Remove(data);
                uow.SaveChanges();
                Event_Deleted?.Invoke(data, null);
            }
            return result;
        }

        /// <summary>
        /// Mirrors Delete by id, awaiting the lookup, checks and removal.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var data = await GetByIdAsync<CompositeItemDimensionModel>(id);
            int result = 0;

            if (data != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs e = new CancelEventArgs();

                    Event_DeleteBefore(data, e);
                    if (e.Cancel)
                        return 0;
                }

                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<CompositeItemModel>(columnName: "Dimensions", paramValue: data.Id);

                    await CheckForeignKeyConstraintAsync<CompositeItemDimensionModel.CompositeItemDimensionAttributeModel>(columnName: "DimensionId", paramValue: data.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();
                result = await RemoveAsync(data);
                uow.SaveChanges();
                Event_Deleted?.Invoke(data, null);
            }
            return result;
        }

        /// <summary>
        /// Deletes every dimension whose name equals dimensionName exactly; no LIKE pattern is used
        /// here.
        /// </summary>
        public int Delete(string dimensionName, bool bForce = false)
        {
            string sql = SqlBuilder.SelectCommand<CompositeItemDimensionModel>("DimensionName = @__p1");

            var models = GetBy<CompositeItemDimensionModel>(sql, new { __p1 = dimensionName }, CommandType.Text);
            // Only a null result returns early. An empty list continues to the event, the checks
            // and RemoveRange.
            if (models == null)
                return 0;

            int result = 0;
            if (Event_DeleteBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();

                // Unlike the id overload, both events receive the whole list of matched models
                // instead of a single entity.
                Event_DeleteBefore(models, e);
                if (e.Cancel)
                    return 0;
            }

            if (!bForce)
            {
                // The ids of all matches are checked in one call per related table rather than
                // once per dimension.
                CheckForeignKeyConstraint<CompositeItemModel, int>(columnName: "Dimensions", paramValueList: models.Select(f => f.Id).ToList());

                CheckForeignKeyConstraint<CompositeItemDimensionModel.CompositeItemDimensionAttributeModel, int>(columnName: "DimensionId", paramValueList: models.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();
            result = RemoveRange(models);
            uow.SaveChanges();
            Event_Deleted?.Invoke(models, null);
            return result;
        }

        /// <summary>
        /// Mirrors the name-based Delete. The same null-only guard applies, so an empty match still
        /// reaches RemoveRangeAsync.
        /// </summary>
        public async Task<int> DeleteAsync(string dimensionName, bool bForce = false)
        {
            string sql = SqlBuilder.SelectCommand<CompositeItemDimensionModel>("DimensionName = @__p1");

            var models = await GetByAsync<CompositeItemDimensionModel>(sql, new { __p1 = dimensionName }, CommandType.Text);
            if (models == null)
                return 0;

            if (Event_DeleteBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();

                Event_DeleteBefore(models, e);
                if (e.Cancel)
                    return 0;
            }

            if (!bForce)
            {
                await CheckForeignKeyConstraintAsync<CompositeItemModel, int>(columnName: "Dimensions", paramValueList: models.Select(f => f.Id).ToList());

                await CheckForeignKeyConstraintAsync<CompositeItemDimensionModel.CompositeItemDimensionAttributeModel, int>(columnName: "DimensionId", paramValueList: models.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();
            var result = await RemoveRangeAsync(models);
            uow.SaveChanges();
            Event_Deleted?.Invoke(models, null);
            return result;
        }

        #endregion Delete

        /// <summary>
        /// Returns false at the first failure, in this order: a null or empty model, then the
        /// dimension's state, then its item classes, then its attributes. Both Create and Update
        /// depend on this order.
        /// </summary>
        private bool IsValid(CompositeItemDimensionModel model)
        {
            if (model.IsNullOrEmpty())
                return false;

            if (!ModelState(model).IsValidIfNoThrowException)
                return false;

            if (!ModelState(model.ItemClasses).IsValidIfNoThrowException)
                return false;

            if (!ModelState(model.DimensionAttributes).IsValidIfNoThrowException)
                return false;
           
            return true;
        }
    }
}

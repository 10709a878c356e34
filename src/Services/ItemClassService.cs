/*
 * Loads, creates, updates and deletes composite item records together with their sale tax,
 * category, supplier, department, dimension and component rows, using helpers inherited from
 * BaseService. Reads fetch the item or items first, then fill each requested RelatedItemClass
 * relation: one lookup per relation for a single item, and one batched lookup per relation for a
 * list. Create and update follow a fixed order: the before-event may cancel and return 0, then
 * IsValid and the unique-constraint checks run, then a unit of work is opened from _dataContext,
 * tax, category, supplier, department and dimension rows are written before the item, and
 * SaveChanges runs before the after-event fires. Deletes load the rows, raise the before-event,
 * check component references unless forced, then remove the rows and save. Each public operation
 * has a synchronous and an async form that mirror each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Enums;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Lop cung cap cac Database service cho doi tuong CompositeItem
    /// </summary>
    public class ItemClassService : BaseService
    {
        #region constructors
        /// <summary>
        /// Constructor mac dinh
        /// </summary>
        public ItemClassService()
        {
        }

        /// <summary>
        /// Constructor mặc định có tham đối <see cref="ConnectionString" />
        /// </summary>
        /// <param name="connectionString">Chuỗi hiển thị thông tin kết nối</param>
        public ItemClassService(string connectionString)
            : base( connectionString)
        {
        }
        #endregion

        #region Get methods
        /// <summary>
        /// Lấy thông tin theo id
        /// </summary>
        /// <param name="id">Giá trị Id của đối tượng</param>
        /// <param name="includedObjects">Các quan hệ của dữ liệu truy vấn<see cref="RelatedItemClass"/></param>
        /// <returns><see cref="CompositeItemModel"/></returns>
        public CompositeItemModel Get(Int32 id, params RelatedItemClass[] includedObjects)
        {
            // The item is loaded on its own first, because its TaxId, CategoryId and other key
            // fields are needed to find the related rows.
            var model = GetById<CompositeItemModel>(id);
            if (model != null)
            {
                // Each requested relation is filled in turn with a separate lookup, so passing Tax
                // and Category costs two extra lookups after the item. When no relations are
                // passed, only the bare item is returned. When the item is not found, null is
                // returned and no relation is looked up.
                foreach (var obj in includedObjects)
                    GetRelatedModel(model, obj);
            }
            return model;
        }

        /// <summary>
        /// Async counterpart of Get with the same steps. Relations are loaded one after another,
        /// because each call is awaited before the next starts.
        /// </summary>
        public async Task<CompositeItemModel> GetAsync(Int32 id, params RelatedItemClass[] includedObjects)
        {
            var model = await GetByIdAsync<CompositeItemModel>(id);
            if (model != null)
            {
                foreach (var obj in includedObjects)
                    await GetRelatedModelAsync(model, obj);
            }
            return model;
        }


        /// <summary>
        /// Lấy nhiều danh sách theo code
        /// </summary>
        /// <param name="criteriaSearch">Nhiều danh sách code search</param>
        /// <param name="includedObjects">Các quan hệ của dữ liệu truy vấn</param>
        /// <returns>Danh sách <see cref="CompositeItemModel"/></returns>
        public IList<CompositeItemModel> GetMulti(String criteriaSearch, params RelatedItemClass[] includedObjects)
        {
            // LIKE compares against criteriaSearch exactly as the caller passes it, so any
            // wildcards must already be in the string. For example "AB%" matches every
            // ItemLookupCode that starts with AB, while "AB" with no wildcard matches only the
            // code AB.
            var sqlCommand = SqlBuilder.SelectCommand<CompositeItemModel>("ItemLookupCode LIKE @ItemLookupCode");
            var models = GetBy<CompositeItemModel>(sqlCommand, new
            {
                ItemLookupCode = criteriaSearch
            });
            // Relations are filled only when at least one item came back. A null or empty result
            // is returned unchanged, and no relation lookups are made.
            if (models != null && models.Count > 0)
            {
                foreach (var obj in includedObjects)
                    GetRelatedModelMuti(models, obj);
            }
            return models;
        }

        /// <summary>
        /// Async form of GetMulti. Here the relation switch is written inline instead of calling
        /// GetRelatedModelMuti, so a change to how relations load must be made in both places.
        /// </summary>
        public async Task<IList<CompositeItemModel>> GetMultiAsync(String criteriaSearch, params RelatedItemClass[] includedObjects)
        {
            var sqlCommand = SqlBuilder.SelectCommand<CompositeItemModel>("ItemLookupCode LIKE @ItemLookupCode");
            var models = await GetByAsync<CompositeItemModel>(sqlCommand, new
            {
                ItemLookupCode = criteriaSearch
            });
            if (models != null && models.Count > 0)
            {
                // Each relation is loaded with one batched call for the whole list, and the
                // results are then matched back to each item by key. An item whose key has no
                // matching row gets null.
                foreach (var obj in includedObjects)
                {
                    switch (obj)
                    {
                        case RelatedItemClass.Tax:
                            // The key array holds one entry per item, taken as it is. For example,
                            // three items with TaxId 5, 5 and 7 pass [5, 5, 7].
                            var taxs = await GetByIdAsync<SaleTaxModel>(models.Select(f => f.TaxId).ToArray());
                            foreach (var item in models)
                                item.SaleTax = taxs.FirstOrDefault(f => f.Id == item.TaxId);
                            break;
                        case RelatedItemClass.Category:
                            var cats = await GetByIdAsync<CategoryModel>(models.Select(f => f.CategoryId).ToArray());
                            foreach (var item in models)
                                item.Category = cats.FirstOrDefault(f => f.Id == item.CategoryId);
                            break;
                        case RelatedItemClass.Supplier:
                            var sups = await GetByIdAsync<SupplierModel>(models.Select(f => f.SupplierId).ToArray());
                            foreach (var item in models)
                                item.Supplier = sups.FirstOrDefault(f => f.Id == item.SupplierId);
                            break;
                        case RelatedItemClass.Department:
                            var deps = await GetByIdAsync<DepartmentModel>(models.Select(f => f.DepartmentId).ToArray());
                            foreach (var item in models)
                                item.Department = deps.FirstOrDefault(f => f.Id == item.DepartmentId);
                            break;
                        case RelatedItemClass.Dimension:
                            // Dimensions are looked up by their "Id" column with Int16 keys,
                            // matching the short DimensionId stored on each item.
                            var dims = await GetByAsync<CompositeItemModel.CompositeItemDimensionModel, Int16>(models.Select(f => f.DimensionId).ToArray(), "Id");
                            foreach (var item in models)
                                item.Dimension = dims.FirstOrDefault(f => f.Id == item.DimensionId);
                            break;
                        case RelatedItemClass.ItemClassComponents:
                            if (models != null)
                            {
                                // Components are fetched in a single call by their ItemClassID
                                // column for all item ids. Each item then receives a list of only
                                // the components whose CompositeItemId equals its own Id. An item
                                // with no components gets an empty list, not null.
                                var comps = await GetByAsync<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, Int32>(models.Select(f => f.Id), "ItemClassID");
                                foreach (var item in models)
                                    item.ItemClassComponents = comps.Where(f => f.CompositeItemId == item.Id).ToList();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return models;
        }
        #endregion

        #region Create methods
        /// <summary>
        /// Tạo mới một đối tượng <see cref="CompositeItemModel"/>
        /// </summary>
        /// <param name="model">Đối tượng tạo mới<see cref="CompositeItemModel"/></param>
        /// <returns>Trả về id đối tượng tạo mới<see cref="CompositeItemModel"/></returns>
        public int Create(CompositeItemModel model)
        {
            #region Check event CreateBefore is exists
            // The before-event runs ahead of validation and any database work. A handler that sets
            // Cancel makes Create return 0, and nothing is written.
            if (Event_CreateBefore != null)
            {
                var eCancel = new CancelEventArgs();
                this.Event_CreateBefore(model, eCancel);
                if (eCancel.Cancel)
                {
                    return 0;
                }
            }
            #endregion

            // A return of 0 means either a cancel or a failed validation. Callers cannot tell the
            // two apart from the result alone.
            if (!IsValid(model))
                return 0;

            // The unique checks cover the item and each attached tax, supplier, category and
            // department object. They run before the unit of work is opened. The dimension and the
            // components are not part of these checks.
            if (Check.NotNull(model))
                CheckUniqueConstraint(model);
            if (Check.NotNull(model.SaleTax))
                CheckUniqueConstraint(model.SaleTax);
            if (Check.NotNull(model.Supplier))
                CheckUniqueConstraint(model.Supplier);
            if (Check.NotNull(model.Category))
                CheckUniqueConstraint(model.Category);
            if (Check.NotNull(model.Department))
                CheckUniqueConstraint(model.Department);

            // Every Add below runs inside this unit of work. The rows are committed together by
            // the SaveChanges call at the end of the method.
            var uow = _dataContext.CreateUnitOfWork();
            // Each related object is added first, and the key it returns is copied onto the item's
            // foreign-key field, so the item row refers to the newly created rows. Any relation
            // left null keeps the key value already on the item.
            if(model.SaleTax != null)
                model.TaxId = Add(model.SaleTax).ToInt();
            if (model.Category != null)
                model.CategoryId = Add(model.Category).ToInt();
            if (model.Supplier != null)
                model.SupplierId = Add(model.Supplier).ToInt();
            if (model.Department != null)
                model.DepartmentId = Add(model.Department).ToInt();
            // DimensionId is a short, so the returned key is converted with ToShort, unlike the
            // int keys above.
            if (model.Dimension != null)
                model.DimensionId = Add(model.Dimension).ToShort();

            // The item has to be added after its related rows, because its foreign-key fields are
            // only set once those rows have been added.
            var result = Add(model);
            if (Check.NotNull<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(model.ItemClassComponents))
            {
                // Each component takes the new item's key before it is added. For example, if Add
                // returns 42, every component gets CompositeItemId 42.
                model.ItemClassComponents.Each(f => f.CompositeItemId = result.ToInt());
                AddRange(model.ItemClassComponents);
            }
            // Nothing is committed until this point. The after-event therefore fires only once the
            // save has run.
            uow.SaveChanges();
            // The after-event receives the item, which now holds the keys assigned during the
            // adds, and null for the event arguments.
            Event_Created?.Invoke(model, null);
            #region Result return
            return result.ToInt();
            #endregion
        }

        /// <summary>
        /// Tạo mới một đối tượng <see cref="CompositeItemModel"/>
        /// </summary>
        /// <param name="model">Đối tượng tạo mới<see cref="CompositeItemModel"/></param>
        /// <returns>Trả về id đối tượng tạo mới<see cref="CompositeItemModel"/></returns>
        public async Task<int> CreateAsync(CompositeItemModel model)
        {
            #region Check event CreateBefore is exists
            // Same cancel rule as in Create: a cancelling handler makes the method return 0 before
            // any validation or writes.
            if (Event_CreateBefore != null)
            {
                var eCancel = new CancelEventArgs();
                this.Event_CreateBefore(model, eCancel);
                if (eCancel.Cancel)
                {
                    return 0;
                }
            }
            #endregion

            // Validation here is synchronous, the same as in Create. Only the unique checks and
            // the writes that follow are awaited.
            if (!IsValid(model))
                return 0;

            if (Check.NotNull(model))
                await CheckUniqueConstraintAsync(model);
            if (Check.NotNull(model.SaleTax))
                await CheckUniqueConstraintAsync(model.SaleTax);
            if (Check.NotNull(model.Supplier))
                await CheckUniqueConstraintAsync(model.Supplier);
            if (Check.NotNull(model.Category))
                await CheckUniqueConstraintAsync(model.Category);
            if (Check.NotNull(model.Department))
                await CheckUniqueConstraintAsync(model.Department);

            // The same order as Create applies: related rows are added first, their keys are
            // copied onto the item, then the item is added, then the components, all inside one
            // unit of work.
            var uow = _dataContext.CreateUnitOfWork();
            if (model.SaleTax != null)
                model.TaxId = (await AddAsync(model.SaleTax)).ToInt();
            if (model.Category != null)
                model.CategoryId = (await AddAsync(model.Category)).ToInt();
            if (model.Supplier != null)
                model.SupplierId = (await AddAsync(model.Supplier)).ToInt();
            if (model.Department != null)
                model.DepartmentId = (await AddAsync(model.Department)).ToInt();
            if (model.Dimension != null)
                model.DimensionId = (await AddAsync(model.Dimension)).ToShort();

            // The item is added only after the awaited adds of its related rows, so its
            // foreign-key fields already hold the new keys.
            var result = await AddAsync(model);
            if (Check.NotNull<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(model.ItemClassComponents))
            {
                // Components receive the key returned for the item before they are added, just as
                // in Create.
                model.ItemClassComponents.Each(f => f.CompositeItemId = result.ToInt());
                await AddRangeAsync(model.ItemClassComponents);
            }
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);
            #region Result return
            return result.ToInt();
            #endregion
        }
        #endregion

        #region Modify methods
        /// <summary>
        /// Sửa đổi một đối tượng <see cref="CompositeItemModel"/>
        /// </summary>
        /// <param name="model">Đối tượng sửa đổi<see cref="CompositeItemModel"/></param>
        /// <returns>Trả về 1<see cref="CompositeItemModel"/></returns>
        public int Update(CompositeItemModel model)
        {
            #region Check event UpdateBefore is exists
            // A cancelling before-update handler makes the method return 0, and nothing is
            // modified.
            if (Event_UpdateBefore != null)
            {
                var eCancel = new CancelEventArgs();
                this.Event_UpdateBefore(model, eCancel);
                if (eCancel.Cancel)
                {
                    return 0;
                }
            }
            #endregion

            if (!IsValid(model))
                return 0;

            // The false argument is passed to every unique check here, unlike in Create. The
            // checks run before any modification.
            if (Check.NotNull(model))
                CheckUniqueConstraint(model, false);
            if (Check.NotNull(model.SaleTax))
                CheckUniqueConstraint(model.SaleTax, false);
            if (Check.NotNull(model.Supplier))
                CheckUniqueConstraint(model.Supplier, false);
            if (Check.NotNull(model.Category))
                CheckUniqueConstraint(model.Category, false);
            if (Check.NotNull(model.Department))
                CheckUniqueConstraint(model.Department, false);

            // Related rows are modified inside the same unit of work as the item and saved
            // together at the end. Foreign-key fields on the item are not changed here, so the
            // related objects must already carry their existing keys.
            var uow = _dataContext.CreateUnitOfWork();
            if(model.SaleTax != null)
                Modify(model.SaleTax);
            if (model.Category != null)
                Modify(model.Category);
            if (model.Supplier != null)
                Modify(model.Supplier);
            if (model.Department != null)
                Modify(model.Department);
            if (model.Dimension != null)
                Modify(model.Dimension);
            // Components are modified as a group, in the state the caller supplies. Only the rows
            // passed in are written.
            if(Check.NotNull<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(model.ItemClassComponents))
                ModifyRange(model.ItemClassComponents);

            // The item is modified last. Its return value becomes the method's result.
            var result = Modify(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            #region Result return
            return result;
            #endregion
        }

        /// <summary>
        /// Sửa đổi một đối tượng <see cref="CompositeItemModel"/>
        /// </summary>
        /// <param name="model">Đối tượng sửa đổi<see cref="CompositeItemModel"/></param>
        /// <returns>Trả về 1<see cref="CompositeItemModel"/></returns>
        public async Task<int> UpdateAsync(CompositeItemModel model)
        {
            #region Check event UpdateBefore is exists
            // Async form of Update: it follows the same cancel, validation, unique-check and write
            // order, with each step awaited.
            if (Event_UpdateBefore != null)
            {
                var eCancel = new CancelEventArgs();
                this.Event_UpdateBefore(model, eCancel);
                if (eCancel.Cancel)
                {
                    return 0;
                }
            }
            #endregion

            if (!IsValid(model))
                return 0;

            if (Check.NotNull(model))
                await CheckUniqueConstraintAsync(model, false);
            if (Check.NotNull(model.SaleTax))
                await CheckUniqueConstraintAsync(model.SaleTax, false);
            if (Check.NotNull(model.Supplier))
                await CheckUniqueConstraintAsync(model.Supplier, false);
            if (Check.NotNull(model.Category))
                await CheckUniqueConstraintAsync(model.Category, false);
            if (Check.NotNull(model.Department))
                await CheckUniqueConstraintAsync(model.Department, false);

            var uow = _dataContext.CreateUnitOfWork();
            if (model.SaleTax != null)
                await ModifyAsync(model.SaleTax);
            if (model.Category != null)
                await ModifyAsync(model.Category);
            if (model.Supplier != null)
                await ModifyAsync(model.Supplier);
            if (model.Department != null)
                await ModifyAsync(model.Department);
            if (model.Dimension != null)
                await ModifyAsync(model.Dimension);
            if (Check.NotNull<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(model.ItemClassComponents))
                await ModifyRangeAsync(model.ItemClassComponents);

            // The item is modified after all related rows and components, and the result comes
            // from ModifyAsync for the item.
            var result = await ModifyAsync(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            #region Result return
            return result;
            #endregion
        }
        #endregion

        #region Delete methods
        /// <summary>
        /// Xóa một đối tượng <see cref="CompositeItemModel"/>
        /// </summary>
        /// <param name="id">Giá trị Id của đối tượng<see cref="CompositeItemModel"/></param>
        /// <param name="bForce">Trạng thái xóa bắt chặt hay không. Mặc định bằng false</param>
        /// <returns>Trả về 1<see cref="CompositeItemModel"/></returns>
        public int Delete(int id, bool bForce = false)
        {
            // The row is loaded first so that the event handlers receive the full item, not only
            // its id. When no row has this id, the method returns 0 and raises no events.
            var model = GetById<CompositeItemModel>(id);
            if (model != null)
            {
                #region Check event DeleteBefore is exists
                if (Event_DeleteBefore != null)
                {
                    var eCancel = new CancelEventArgs();
                    this.Event_DeleteBefore(model, eCancel);
                    if (eCancel.Cancel)
                    {
                        return 0;
                    }
                }
                #endregion
                // Unless bForce is true, component rows that still point to this item through
                // their ItemClassId column are checked before removal. With bForce the check is
                // skipped.
                if (!bForce)
                    CheckForeignKeyConstraint<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>("ItemClassId", model.Id);
                var uow = _dataContext.CreateUnitOfWork();
                // Only the item row is removed here. No call in this method removes its component
                // rows.
                var result = Remove<CompositeItemModel>(model);
                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
                #region Result return
                return result;
                #endregion
            }
            // A return of 0 here means no row had the given id.
            return 0;
        }

        /// <summary>
        /// Async form of Delete by id, with the same load, event, reference-check and remove order.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var model = await GetByIdAsync<CompositeItemModel>(id);
            if (model != null)
            {
                #region Check event DeleteBefore is exists
                if (Event_DeleteBefore != null)
                {
                    var eCancel = new CancelEventArgs();
                    this.Event_DeleteBefore(model, eCancel);
                    if (eCancel.Cancel)
                    {
                        return 0;
                    }
                }
                #endregion
                if (!bForce)
                    await CheckForeignKeyConstraintAsync<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>("ItemClassId", model.Id);
                var uow = _dataContext.CreateUnitOfWork();
                var result = await RemoveAsync(model);
                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
                #region Result return
                return result;
                #endregion
            }
            return 0;
        }

        /// <summary>
        /// Xóa một đối tượng <see cref="CompositeItemModel"/>
        /// </summary>
        /// <param name="code">Giá trị Code của đối tượng<see cref="CompositeItemModel"/></param>
        /// <param name="bForce">Trạng thái xóa bắt chặt hay không. Mặc định bằng false</param>
        /// <returns>Trả về 1<see cref="CompositeItemModel"/></returns>
        public int Delete(string code, bool bForce = false)
        {
            // This uses an exact match on ItemLookupCode, unlike the LIKE in GetMulti. A code
            // shared by several rows selects all of them.
            var sqlCommand = SqlBuilder.SelectCommand<CompositeItemModel>("ItemLookupCode=@ItemLookupCode");
            var models = GetBy<CompositeItemModel>(sqlCommand, new
            {
                ItemLookupCode = code
            });
            // Only a null result skips deletion. The event handlers and the removal then work on
            // the whole list of matched items.
            if (models != null)
            {
                #region Check event DeleteBefore is exists
                if (Event_DeleteBefore != null)
                {
                    var eCancel = new CancelEventArgs();
                    // Here the handlers receive the list of items, not a single item as in the
                    // delete by id, so a handler that serves both overloads must handle both kinds
                    // of object.
                    this.Event_DeleteBefore(models, eCancel);
                    if (eCancel.Cancel)
                    {
                        return 0;
                    }
                }
                #endregion
                // The reference check is given every matched id in one call, for example [3, 8]
                // when two rows share the code.
                if (!bForce)
                    CheckForeignKeyConstraint<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, Int32>("ItemClassId", models.Select(f => f.Id).ToList());
                var uow = _dataContext.CreateUnitOfWork();
                // All matched rows are removed in one range call within the unit of work, and the
                // range result is returned.
                var result = RemoveRange(models);
                uow.SaveChanges();
                Event_Deleted?.Invoke(models, null);
                #region Result return
                return result;
                #endregion
            }
            return 0;
        }

        /// <summary>
        /// Async form of Delete by code, with the same exact-match lookup and list-based events.
        /// </summary>
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
            var sqlCommand = SqlBuilder.SelectCommand<CompositeItemModel>("ItemLookupCode=@ItemLookupCode");
            var models = await GetByAsync<CompositeItemModel>(sqlCommand, new
            {
                ItemLookupCode = code
            });
            if (models != null)
            {
                #region Check event DeleteBefore is exists
                if (Event_DeleteBefore != null)
                {
                    var eCancel = new CancelEventArgs();
                    this.Event_DeleteBefore(models, eCancel);
                    if (eCancel.Cancel)
                    {
                        return 0;
                    }
                }
                #endregion
                if (!bForce)
                    await CheckForeignKeyConstraintAsync<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, Int32>("ItemClassId", models.Select(f => f.Id).ToList());
                var uow = _dataContext.CreateUnitOfWork();
                var result = await RemoveRangeAsync(models);
                uow.SaveChanges();
                Event_Deleted?.Invoke(models, null);
                #region Result return
                return result;
                #endregion
            }
            return 0;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Fills one relation on a single item, using the key field stored on that item. The
        /// relation property is replaced by the lookup's result.
        /// </summary>
        private void GetRelatedModel(CompositeItemModel model, RelatedItemClass obj)
        {
            switch (obj)
            {
                case RelatedItemClass.Tax:
                    model.SaleTax = GetById<SaleTaxModel>(model.TaxId);
                    break;
                case RelatedItemClass.Category:
                    model.Category = GetById<CategoryModel>(model.CategoryId);
                    break;
                case RelatedItemClass.Supplier:
                    model.Supplier = GetById<SupplierModel>(model.SupplierId);
                    break;
                case RelatedItemClass.Department:
                    model.Department = GetById<DepartmentModel>(model.DepartmentId);
                    break;
                case RelatedItemClass.Dimension:
                    model.Dimension = GetById<CompositeItemModel.CompositeItemDimensionModel>(model.DimensionId);
                    break;
                // Components are looked up by ItemClassID equal to the item's Id, and the result
                // becomes the item's component list.
                case RelatedItemClass.ItemClassComponents:
                    if (model != null)
                    {
                        var sqlCommand = SqlBuilder.SelectCommand<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>("ItemClassID=@ItemClassID");
                        model.ItemClassComponents = GetBy<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(sqlCommand, new
                        {
                            ItemClassID = model.Id
                        });
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Async counterpart of GetRelatedModel, with the same cases and keys, each lookup awaited.
        /// </summary>
        private async Task GetRelatedModelAsync(CompositeItemModel model, RelatedItemClass obj)
        {
            switch (obj)
            {
                case RelatedItemClass.Tax:
                    model.SaleTax = await GetByIdAsync<SaleTaxModel>(model.TaxId);
                    break;
                case RelatedItemClass.Category:
                    model.Category = await GetByIdAsync<CategoryModel>(model.CategoryId);
                    break;
                case RelatedItemClass.Supplier:
                    model.Supplier = await GetByIdAsync<SupplierModel>(model.SupplierId);
                    break;
                case RelatedItemClass.Department:
                    model.Department = await GetByIdAsync<DepartmentModel>(model.DepartmentId);
                    break;
                case RelatedItemClass.Dimension:
                    model.Dimension = await GetByIdAsync<CompositeItemModel.CompositeItemDimensionModel>(model.DimensionId);
                    break;
                case RelatedItemClass.ItemClassComponents:
                    if (model != null)
                    {
                        var sqlCommand = SqlBuilder.SelectCommand<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>("ItemClassID=@ItemClassID");
                        model.ItemClassComponents = await GetByAsync<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(sqlCommand, new
                        {
                            ItemClassID = model.Id
                        });
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills one relation for a whole list of items with a single batched lookup, then matches
        /// the rows back to the items by key.
        /// </summary>
        private void GetRelatedModelMuti(IList<CompositeItemModel> models, RelatedItemClass obj)
        {
            switch (obj)
            {
                case RelatedItemClass.Tax:
                    // GroupBy reduces the keys to distinct values before the lookup. For example,
                    // TaxId values 5, 5 and 7 become [5, 7], and both items with 5 then receive
                    // the same tax object.
                    var taxs = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxId).Select(f => f.Key).ToArray());
                    foreach (var item in models)
                        item.SaleTax = taxs.FirstOrDefault(f => f.Id == item.TaxId);
                    break;
                case RelatedItemClass.Category:
                    var cats = GetById<CategoryModel>(models.GroupBy(f => f.CategoryId).Select(f => f.Key).ToArray());
                    foreach (var item in models)
                        item.Category = cats.FirstOrDefault(f => f.Id == item.CategoryId);
                    break;
                case RelatedItemClass.Supplier:
                    var sups = GetById<SupplierModel>(models.GroupBy(f => f.SupplierId).Select(f => f.Key).ToArray());
                    foreach (var item in models)
                        item.Supplier = sups.FirstOrDefault(f => f.Id == item.SupplierId);
                    break;
                case RelatedItemClass.Department:
                    var deps = GetById<DepartmentModel>(models.GroupBy(f => f.DepartmentId).Select(f => f.Key).ToArray());
                    foreach (var item in models)
                        item.Department = deps.FirstOrDefault(f => f.Id == item.DepartmentId);
                    break;
                case RelatedItemClass.Dimension:
                    // Dimensions are fetched by their "Id" column using distinct Int16 keys, then
                    // matched to each item's DimensionId.
                    var dims = GetBy<CompositeItemModel.CompositeItemDimensionModel, Int16>(models.GroupBy(f => f.DimensionId).Select(f => f.Key).ToArray(), "Id");
                    foreach (var item in models)
                        item.Dimension = dims.FirstOrDefault(f => f.Id == item.DimensionId);
                    break;
                case RelatedItemClass.ItemClassComponents:
                    if (models != null)
                    {
                        // One call fetches the components for every item id. Each item's list is
                        // then filtered by CompositeItemId, so an item with no components gets an
                        // empty list.
                        var comps = GetBy<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, Int32>(models.Select(f => f.Id), "ItemClassID");
                        foreach (var item in models)
                            item.ItemClassComponents = comps.Where(f => f.CompositeItemId == item.Id).ToList();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks the item and its attached objects one by one and returns false at the first one
        /// whose IsValidIfNoThrowException is false.
        /// </summary>
        private Boolean IsValid(CompositeItemModel model)
        {
            // An item for which IsNullOrEmpty is true is rejected before any of its attached
            // objects are checked.
            if (model.IsNullOrEmpty())
                return false;

            if (!ModelState(model).IsValidIfNoThrowException)
                return false;

            // The tax, supplier, category, department, components and dimension are each passed to
            // ModelState even when they are not set. Create and Update rely on this method passing
            // before any write starts.
            if (!ModelState(model.SaleTax).IsValidIfNoThrowException)
                return false;

            if (!ModelState(model.Supplier).IsValidIfNoThrowException)
                return false;

            if (!ModelState(model.Category).IsValidIfNoThrowException)
                return false;

            if (!ModelState(model.Department).IsValidIfNoThrowException)
                return false;

            if (!ModelState<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>(model.ItemClassComponents).IsValidIfNoThrowException)
                return false;

            if (!ModelState(model.Dimension).IsValidIfNoThrowException)
                return false;

            // True is returned only after every check above has passed.
            return true;
        }
        #endregion
    }
}

/*
 * Reads, creates, updates and deletes dimension attribute records, and can also load or write each
 * attribute's parent dimension. Reads fetch the attribute rows first. Only when the caller asks
 * for the Dimension relation do they fetch the matching dimension rows and attach them to each
 * attribute. Writes run in a fixed order: a before-event that can cancel, validation, a uniqueness
 * check on any attached dimension, the inserts or updates inside one unit of work, a single save,
 * and finally an after-event. Each synchronous method has an async twin that follows the same
 * steps.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using static MELDADEX.Store.Core.EntityFramework.Models.CompositeItemModel;
using CompositeItemDimensionAttributeModel = MELDADEX.Store.Core.EntityFramework.Models.CompositeItemModel.CompositeItemDimensionModel.CompositeItemDimensionAttributeModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Relies on BaseService for the data context, the generic get, add, modify and remove helpers,
    /// and the before and after event fields that the write methods raise.
    /// </summary>
    public class DimensionAttributeService : BaseService
    {
        public DimensionAttributeService() : base() { }
        public DimensionAttributeService(string connectionString) : base(connectionString) { }

        /// <summary>
        /// Returns null when no row has this id, and then no related data is fetched. Each
        /// Dimension entry in includedObjects triggers its own lookup by DimensionId, so repeating
        /// the value repeats the query. An empty list returns the attribute alone.
        /// </summary>
        public CompositeItemDimensionAttributeModel Get(int id, params RelatedDimensionAttribute[] includedObjects)
        {
            CompositeItemDimensionAttributeModel model = this.GetById<CompositeItemDimensionAttributeModel>(id);

            if (model != null)
            {
                foreach (RelatedDimensionAttribute item in includedObjects)
                {
                    if (item == RelatedDimensionAttribute.Dimension)
                    {
                        model.Dimension = this.GetById<CompositeItemDimensionModel>(model.DimensionId);
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Follows the same steps as Get, awaiting each lookup in turn.
        /// </summary>
        public async Task<CompositeItemDimensionAttributeModel> GetAsync(int id, params RelatedDimensionAttribute[] includedObjects)
        {
            CompositeItemDimensionAttributeModel model = await this.GetByIdAsync<CompositeItemDimensionAttributeModel>(id);

            if (model != null)
            {
                foreach (RelatedDimensionAttribute item in includedObjects)
                {
                    if (item == RelatedDimensionAttribute.Dimension)
                    {
                        model.Dimension = await this.GetByIdAsync<CompositeItemDimensionModel>(model.DimensionId);
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// The same criteria string is bound to both the Attribute and Code parameters, so a row
        /// matches when either column is LIKE it. Any wildcards must already be in criteriaSearch.
        /// </summary>
        public IList<CompositeItemDimensionAttributeModel> GetMulti(string criteriaSearch, params RelatedDimensionAttribute[] includedObjects)
        {
            string sqlCommand = SqlBuilder.SelectCommand<CompositeItemDimensionAttributeModel>("Attribute LIKE @Attribute OR Code LIKE @Code");
            IList<CompositeItemDimensionAttributeModel> models = this.GetBy<CompositeItemDimensionAttributeModel>(sqlCommand, new
            {
                Attribute = criteriaSearch,
                Code = criteriaSearch
            }, CommandType.Text);

            // Skipped for a null or empty result, so no dimension query runs with an empty id
            // list.
            if (models != null && models.Count > 0)
            {
                foreach (RelatedDimensionAttribute item in includedObjects)
                {
                    if (item == RelatedDimensionAttribute.Dimension)
                    {
                        // Distinct dimension ids are fetched in one batch. For example, attributes
                        // with DimensionId 3, 3 and 7 produce one query for ids 3 and 7.
                        IList<CompositeItemDimensionModel> dimensions = this.GetById<CompositeItemDimensionModel>(models.GroupBy(f => f.DimensionId).Select(f => f.Key).ToArray());
                        foreach (CompositeItemDimensionAttributeModel model in models)
                        {
                            // An attribute whose dimension was not returned by the batch gets
                            // Dimension set to null.
                            model.Dimension = dimensions.FirstOrDefault(f => f.Id == model.DimensionId);
                        }
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Async twin of GetMulti, with the same search and batch-loading steps.
        /// </summary>
        public async Task<IList<CompositeItemDimensionAttributeModel>> GetMultiAsync(string criteriaSearch, params RelatedDimensionAttribute[] includedObjects)
        {
            string sqlCommand = SqlBuilder.SelectCommand<CompositeItemDimensionAttributeModel>("Attribute LIKE @Attribute OR Code LIKE @Code");
            IList<CompositeItemDimensionAttributeModel> models = await this.GetByAsync<CompositeItemDimensionAttributeModel>(sqlCommand, new
            {
                Attribute = criteriaSearch,
                Code = criteriaSearch
            }, CommandType.Text);

            if (models != null && models.Count > 0)
            {
                foreach (RelatedDimensionAttribute item in includedObjects)
                {
                    if (item == RelatedDimensionAttribute.Dimension)
                    {
                        IList<CompositeItemDimensionModel> dimensions = await this.GetByIdAsync<CompositeItemDimensionModel>(models.GroupBy(f => f.DimensionId).Select(f => f.Key).ToArray());
                        foreach (CompositeItemDimensionAttributeModel model in models)
                        {
                            model.Dimension = dimensions.FirstOrDefault(f => f.Id == model.DimensionId);
                        }
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Returns the new attribute's key as an int, or 0 when a CreateBefore handler cancels or
        /// validation fails. The after-event receives the model but gets null event args.
        /// </summary>
        public Int32 Create(CompositeItemDimensionAttributeModel model)
        {
            if (Event_CreateBefore != null) {
                CancelEventArgs eCancel = new CancelEventArgs();
                Event_CreateBefore(model, eCancel);
                if (eCancel.Cancel == true) return 0;
            }

            // Validation runs after the before-event, so any change a handler makes to the model
            // is what gets checked.
            if (IsValid(model) == false) return 0;

            if (Check.NotNull(model.Dimension))
            {
                // The attached dimension is checked before any write starts; the second argument
                // is true here and false in Update.
                CheckUniqueConstraint(model.Dimension, true);
            }

            var uow = _dataContext.CreateUnitOfWork();
            if (model.Dimension != null)
            {
                // The dimension is added first so that its generated key can be copied into
                // DimensionId before the attribute itself is added.
                model.DimensionId = Add(model.Dimension).ToInt();
            }

            var result = Add(model);
            // This one save commits both inserts together.
            uow.SaveChanges();

            if (Event_Created != null) Event_Created(model, null);
            return result.ToInt();
        }

        /// <summary>
        /// Async twin of Create. The dimension insert is awaited before the attribute insert, so
        /// DimensionId is set before the attribute is added.
        /// </summary>
        public async Task<Int32> CreateAsync(CompositeItemDimensionAttributeModel model)
        {
            if (Event_CreateBefore != null) {
                CancelEventArgs eCancel = new CancelEventArgs();
                Event_CreateBefore(model, eCancel);
                if (eCancel.Cancel == true) return 0;
            }

            if (IsValid(model) == false) return 0;

            if (Check.NotNull(model.Dimension))
            {
                await CheckUniqueConstraintAsync(model.Dimension, true);
            }

            var uow = _dataContext.CreateUnitOfWork();
            if (model.Dimension != null)
            {
                model.DimensionId = (await AddAsync(model.Dimension)).ToInt();
            }

            var result = await AddAsync(model);
            uow.SaveChanges();

            if (Event_Created != null) Event_Created(model, null);
            return result.ToInt();
        }

        /// <summary>
        /// Returns the value from Modify for the attribute, or 0 when the before-event cancels or
        /// validation fails.
        /// </summary>
        public Int32 Update(CompositeItemDimensionAttributeModel model)
        {
            if (Event_UpdateBefore != null) {
                CancelEventArgs eCancel = new CancelEventArgs();
                Event_UpdateBefore(model, eCancel);
                if (eCancel.Cancel == true) return 0;
            }

            if (IsValid(model) == false) return 0;

            if (Check.NotNull(model.Dimension))
            {
                CheckUniqueConstraint(model.Dimension, false);
            }

            var uow = _dataContext.CreateUnitOfWork();
            if (model.Dimension != null)
            {
                // The attached dimension is modified in the same unit of work as the attribute,
                // but its returned value is not part of the result.
                Modify(model.Dimension);
            }

            var result = Modify(model);
            uow.SaveChanges();

            if (Event_Updated != null) Event_Updated(model, null);
            return result;
        }

        /// <summary>
        /// Async twin of Update, with the same order of steps.
        /// </summary>
        public async Task<Int32> UpdateAsync(CompositeItemDimensionAttributeModel model)
        {
            if (Event_UpdateBefore != null) {
                CancelEventArgs eCancel = new CancelEventArgs();
                Event_UpdateBefore(model, eCancel);
                if (eCancel.Cancel == true) return 0;
            }

            if (IsValid(model) == false) return 0;

            if (Check.NotNull(model.Dimension))
            {
                await CheckUniqueConstraintAsync(model.Dimension, false);
            }

            var uow = _dataContext.CreateUnitOfWork();
            if (model.Dimension != null)
            {
                await ModifyAsync(model.Dimension);
            }

            var result = await ModifyAsync(model);
            uow.SaveChanges();

            if (Event_Updated != null) Event_Updated(model, null);
            return result;
        }

        /// <summary>
        /// Loads the entity first, so the events receive the stored record rather than only the id.
        /// Returns 0 when no row has this id or a DeleteBefore handler cancels.
        /// </summary>
        public Int32 Delete(int id)
        {
            CompositeItemDimensionAttributeModel entity = GetById<CompositeItemDimensionAttributeModel>(id);
            Int32 result = 0;

            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs eCancel = new CancelEventArgs();
                    Event_DeleteBefore(entity, eCancel);
                    if (eCancel.Cancel == true) return 0;
                }

                var uow = _dataContext.CreateUnitOfWork();
                // Only the attribute is removed here; its dimension row is left in place.
                result = Remove(entity);
                uow.SaveChanges();

                if (Event_Deleted != null) Event_Deleted(entity, null);
            }

            return result;
        }

        /// <summary>
        /// Async twin of Delete, with the same lookup, event and removal order.
        /// </summary>
        public async Task<Int32> DeleteAsync(int id)
        {
            CompositeItemDimensionAttributeModel entity = await GetByIdAsync<CompositeItemDimensionAttributeModel>(id);
            Int32 result = 0;

            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs eCancel = new CancelEventArgs();
                    Event_DeleteBefore(entity, eCancel);
                    if (eCancel.Cancel == true) return 0;
                }

                var uow = _dataContext.CreateUnitOfWork();
                result = await RemoveAsync(entity);
                uow.SaveChanges();

                if (Event_Deleted != null) Event_Deleted(entity, null);
            }

            return result;
        }

        /// <summary>
        /// Checks in order for an empty model, then the attribute's own model state, then the
        /// attached dimension's state, and stops at the first failure. Create and Update both
        /// return 0 when this is false.
        /// </summary>
        private bool IsValid(CompositeItemDimensionAttributeModel model)
        {
            if (model.IsNullOrEmpty()) return false;
            if (ModelState(model).IsValidIfNoThrowException == false) return false;
            if (ModelState(model.Dimension).IsValidIfNoThrowException == false) return false;
            return true;
        }
    }
}

/*
 * Reads, creates, updates and deletes currency records through data-access helpers inherited from
 * BaseService, and can load or write each currency's tenders alongside it. The read methods fetch
 * currencies by id or by a LIKE search on Code and Description, then fill Tenders with a second
 * query keyed on the currency ids. Each write follows the same sequence: raise a cancellable
 * before-event, validate, run the unique or foreign key checks, open a unit of work from
 * _dataContext, stage the changes, call SaveChanges, then raise the after-event. Every synchronous
 * method has an async twin with the same steps. A return value of 0 means the operation was
 * cancelled, failed validation, or found no record.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Members used here but not declared here, such as GetById, GetBy, Add, Modify, Remove,
    /// ModelState, the constraint checks, the Event_ fields and _dataContext, are inherited from
    /// BaseService.
    /// </summary>
    public class CurrencyService : BaseService
    {
        #region Constructors

        public CurrencyService() : base() { }

        /// <summary>
        /// Passes the connection string unchanged to BaseService; the parameterless overload relies
        /// on whatever default the base constructor uses.
        /// </summary>
        public CurrencyService(string connectionString) : base(connectionString) { }

        #endregion

        #region Get methods

        /// <summary>
        /// Only RelatedCurrency.Tenders has an effect here and other flags are skipped. Passing
        /// Tenders twice runs the tender query twice, and the second list replaces the first.
        /// </summary>
        public CurrencyModel Get(int id, params RelatedCurrency[] includedObjects)
        {
            CurrencyModel model = GetById<CurrencyModel>(id);

            // A missing currency returns null without any tender query.
            if (model != null)
            {
                foreach (var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCurrency.Tenders)
                        model.Tenders = GetBy<TenderModel, int>(new[] { model.Id }, nameof(TenderModel.CurrencyId));
                }
            }

            return model;
        }

        public async Task<CurrencyModel> GetAsync(int id, params RelatedCurrency[] includedObjects)
        {
            CurrencyModel model = await GetByIdAsync<CurrencyModel>(id);

            if (model != null)
            {
                foreach (var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCurrency.Tenders)
                        model.Tenders = await GetByAsync<TenderModel, int>(new[] { model.Id }, nameof(TenderModel.CurrencyId));
                }
            }

            return model;
        }

        /// <summary>
        /// criteriaSearch is bound unchanged to both LIKE parameters, so wildcards are the caller's
        /// job. For example, "E%" matches codes or descriptions starting with E, while "EUR" only
        /// matches values equal to EUR under the database's collation.
        /// </summary>
        public IList<CurrencyModel> GetMulti(string criteriaSearch, params RelatedCurrency[] includedObjects)
        {
            string sqlCommand = SqlBuilder.SelectCommand<CurrencyModel>("Code LIKE @Code OR Description LIKE @Description");
            IList<CurrencyModel> models = GetBy<CurrencyModel>(sqlCommand, new { Code = criteriaSearch, Description = criteriaSearch }, CommandType.Text);
            // An empty or null result is returned as is and skips the tender query.
            if (models != null && models.Count > 0)
            {
                foreach (var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCurrency.Tenders)
                    {
                        // One query loads the tenders for every matched currency at once, using
                        // the array of their ids against the CurrencyId column, instead of one
                        // query per currency.
                        var tenders = GetBy<TenderModel, int>(models.Select(f => f.Id).ToArray(), nameof(TenderModel.CurrencyId));
                        foreach (var model in models)
                        {
                            // The shared list is split per currency in memory, so a currency with
                            // no tenders gets an empty list rather than null. The cost grows as
                            // currencies times tenders.
                            model.Tenders = tenders.Where(f => f.CurrencyId == model.Id).ToList();
                        }
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Same steps as GetMulti, awaiting the currency query and the single batched tender query.
        /// </summary>
        public async Task<IList<CurrencyModel>> GetMultiAsync(string criteriaSearch, params RelatedCurrency[] includedObjects)
        {
            string sqlCommand = SqlBuilder.SelectCommand<CurrencyModel>("Code LIKE @Code OR Description LIKE @Description");
            IList<CurrencyModel> models = await GetByAsync<CurrencyModel>(sqlCommand, new { Code = criteriaSearch, Description = criteriaSearch }, CommandType.Text);
            if (models != null && models.Count > 0)
            {
                foreach (var includedObject in includedObjects)
                {
                    if (includedObject == RelatedCurrency.Tenders)
                    {
                        var tenders = await GetByAsync<TenderModel, int>(models.Select(f => f.Id).ToArray(), nameof(TenderModel.CurrencyId));
                        foreach (var model in models)
                        {
                            model.Tenders = tenders.Where(f => f.CurrencyId == model.Id).ToList();
                        }
                    }
                }
            }

            return models;
        }

        #endregion


        #region Create methods
        /// <summary>
        /// Create new Currency
        /// </summary>
        /// <param name="model">model to create Currency</param>
        /// <returns>created Currency's Id</returns>
        public int Create(CurrencyModel model)
        {
            // The handler can veto creation by setting Cancel. The method then returns 0 before
            // validation or any database work.
            if (Event_CreateBefore != null)
            {
                var ConfirmArgs = new CancelEventArgs();
                Event_CreateBefore(model, ConfirmArgs);
                if (ConfirmArgs.Cancel == true)
                {
                    return 0;
                }
            }

            // Validation covers the currency and, when present, its tenders (see IsValid). A
            // failure returns 0 and nothing is written.
            if (!IsValid(model))
            {
                return 0;
            }

            if (model.NotNull())
            {
                // The second argument is true for create and false in Update. The tenders are
                // checked as a collection in the same way.
                CheckUniqueConstraint(model, true);
            }
            if (model.Tenders.NotNull())
            {
                CheckUniqueConstraint(model.Tenders, true);
            }

            var unitOfWork = _dataContext.CreateUnitOfWork();
            // Add returns the new currency's key. It is converted with ToInt and stamped on each
            // tender's CurrencyId before AddRange, so the tenders point at the currency just
            // added. Adding the tenders first would leave them without that id.
            var result = Add(model);
            if (model.Tenders.NotNull())
            {
                model.Tenders.Each(f => f.CurrencyId = result.ToInt());
                AddRange(model.Tenders);
            }
            // Both the currency and its tenders were staged after the unit of work was created,
            // and this single call saves them.
            unitOfWork.SaveChanges();

            // The after-event fires only once SaveChanges has returned, with null event args.
            Event_Created?.Invoke(model, null);

            // The returned id is the same converted value that was written into the tenders.
            return result.ToInt();
        }

        /// <summary>
        /// Create new Currency, asynchronously 
        /// </summary>
        /// <param name="model">model to create Currency</param>
        /// <returns>Created Currency's Id, asynchronously</returns>
        public async Task<int> CreateAsync(CurrencyModel model)
        {
            // The before-event handlers are invoked synchronously even in this async path, so a
            // handler's Cancel is seen before any await.
            if (Event_CreateBefore != null)
            {
                var ConfirmArgs = new CancelEventArgs();
                Event_CreateBefore(model, ConfirmArgs);
                if (ConfirmArgs.Cancel == true)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (model.NotNull())
            {
                // Same order as Create: unique checks with true for the currency and then its
                // tenders, each awaited in turn.
                await CheckUniqueConstraintAsync(model, true);
            }
            if (model.Tenders.NotNull())
            {
                await CheckUniqueConstraintAsync(model.Tenders, true);
            }

            var uow = _dataContext.CreateUnitOfWork();
            var result = await AddAsync(model);
            if (model.Tenders.NotNull())
            {
                model.Tenders.Each(f => f.CurrencyId = result.ToInt());
                await AddRangeAsync(model.Tenders);
            }
            // SaveChanges on the unit of work is the synchronous call here too, after the async
            // adds have been staged.
            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return result.ToInt();
        }
        #endregion

        #region Update methods
        /// <summary>
        /// Update existing Currency
        /// </summary>
        /// <param name="model">An instance of Currency model. Must contain Currency's keys.</param>
        ///<returns>updated Currency's Id if it has its own primary key. Otherwise zero</returns>
        public int Update(CurrencyModel model)
        {
            // A cancelled update returns 0, which is the same value the doc comment gives for a
            // model without its own primary key.
            if (Event_UpdateBefore != null)
            {
                var ConfirmArgs = new CancelEventArgs();
                Event_UpdateBefore(model, ConfirmArgs);
                if (ConfirmArgs.Cancel == true)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (model.NotNull())
            {
                // false marks these as update-time checks, in contrast to the true passed by
                // Create.
                CheckUniqueConstraint(model, false);
            }
            if (model.Tenders.NotNull())
            {
                CheckUniqueConstraint(model.Tenders, false);
            }

            var uow = _dataContext.CreateUnitOfWork();
            // The tenders are handed to ModifyRange before the currency is modified, and both are
            // saved by the one SaveChanges below.
            if (model.Tenders.NotNull())
            {
                ModifyRange(model.Tenders);
            }
            // The value returned to the caller is whatever Modify reports for the currency.
            var result = Modify(model);
            uow.SaveChanges();

            // Raised only after a successful save, with null event args.
            Event_Updated?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Update existing Currency, asynchronously
        /// </summary>
        /// <param name="model">An instance of Currency model. Must contain Currency's keys.</param>
        ///<returns>updated Currency's Id if it has its own primary key, asynchronously. Otherwise zero</returns>
        public async Task<int> UpdateAsync(CurrencyModel model)
        {
            // Async twin of Update with the same cancel, validate, check, tenders-then-currency
            // order.
            if (Event_UpdateBefore != null)
            {
                var ConfirmArgs = new CancelEventArgs();
                Event_UpdateBefore(model, ConfirmArgs);
                if (ConfirmArgs.Cancel == true)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }

            if (model.NotNull())
            {
                await CheckUniqueConstraintAsync(model, false);
            }
            if (model.Tenders.NotNull())
            {
                await CheckUniqueConstraintAsync(model.Tenders, false);
            }

            var uow = _dataContext.CreateUnitOfWork();
            if (model.Tenders.NotNull())
            {
                await ModifyRangeAsync(model.Tenders);
            }
            var result = await ModifyAsync(model);
            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }

        #endregion

        #region Delete methods
        /// <summary>
        /// Delete model by Id
        /// </summary>
        /// <param name="id">Model Id</param>
        /// <param name="bForce">True to ignore foreign key constraint</param>
        /// <returns>Deleted item's Id</returns>
        public int Delete(int id, bool bForce = false)
        {
            // The lookup comes first, so an unknown id returns 0 without raising any event or
            // constraint check.
            var model = GetById<CurrencyModel>(id);
            int result = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var ConfirmArgs = new CancelEventArgs();
                    Event_DeleteBefore(model, ConfirmArgs);
                    if (ConfirmArgs.Cancel == true)
                    {
                        return 0;
                    }
                }

                // Unless bForce is true, constraint checks run for SupplierModel and TenderModel
                // rows whose CurrencyId equals this currency's id. This method does not remove the
                // tenders themselves.
                if (!bForce)
                {
                    CheckForeignKeyConstraint<SupplierModel>("CurrencyId", model.Id);
                    CheckForeignKeyConstraint<TenderModel>("CurrencyId", model.Id);
                }

                var unitOfWork = _dataContext.CreateUnitOfWork();
                // result takes Remove's return value, so it stays 0 if the currency was not found.
                result = Remove(model);
                unitOfWork.SaveChanges();

                // The after-event receives the model that was loaded before removal.
                Event_Deleted?.Invoke(model, null);
            }

            return result;
        }

        /// <summary>
        /// Delete model by id, asynchronously
        /// </summary>
        /// <param name="id">Model id</param>
        /// <param name="bForce">True to ignore foreign key constraint</param>
        /// <returns>Deleted item's Id, asynchronously</returns>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            // Async twin of Delete by id, awaiting the lookup, the two constraint checks and the
            // removal.
            var model = await GetByIdAsync<CurrencyModel>(id);
            int result = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var ConfirmArgs = new CancelEventArgs();
                    Event_DeleteBefore(model, ConfirmArgs);
                    if (ConfirmArgs.Cancel == true)
                    {
                        return 0;
                    }
                }

                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<SupplierModel>("CurrencyId", model.Id);
                    await CheckForeignKeyConstraintAsync<TenderModel>("CurrencyId", model.Id);
                }

                var unitOfWork = _dataContext.CreateUnitOfWork();
                result = await RemoveAsync(model);
                unitOfWork.SaveChanges();

                Event_Deleted?.Invoke(model, null);
            }

            return result;
        }

        /// <summary>
        /// Delete model by Code
        /// </summary>
        /// <param name="code">Model Code</param>
        /// <param name="bForce">True to ignore foreign key constraint</param>
        /// <returns>Deleted item's Id</returns>
        public int Delete(string code, bool bForce = false)
        {
            // Matches Code exactly through the @__p1 parameter, unlike the LIKE search in
            // GetMulti. If several rows share a code, FirstOrDefault picks one and only that row
            // is deleted.
            var sqlCommand = SqlBuilder.SelectCommand<CurrencyModel>("Code = @__p1");
            var model = GetBy<CurrencyModel>(sqlCommand, new { __p1 = code }, CommandType.Text).FirstOrDefault();
            // No matching code returns 0 before any event is raised.
            if (model == null)
                return 0;

            int result = 0;
            if (Event_DeleteBefore != null)
            {
                var ConfirmArgs = new CancelEventArgs();
                Event_DeleteBefore(model, ConfirmArgs);
                if (ConfirmArgs.Cancel == true)
                {
                    return 0;
                }
            }

            // Same supplier and tender reference checks as the delete by id, skipped when bForce
            // is true.
            if (!bForce)
            {
                CheckForeignKeyConstraint<SupplierModel>("CurrencyId", model.Id);
                CheckForeignKeyConstraint<TenderModel>("CurrencyId", model.Id);
            }

            var unitOfWork = _dataContext.CreateUnitOfWork();
            result = Remove(model);
            unitOfWork.SaveChanges();

            Event_Deleted?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Delete model by Code, asynchronously
        /// </summary>
        /// <param name="code">Model Code</param>
        /// <param name="bForce">True to ignore foreign key constraint</param>
        /// <returns>Deleted item's Id, asynchronously</returns>
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
            // Async twin of the delete by code: exact Code match, first row only, then the same
            // event, check and remove sequence.
            var sqlCommand = SqlBuilder.SelectCommand<CurrencyModel>("Code = @__p1");
            var models = await GetByAsync<CurrencyModel>(sqlCommand, new { __p1 = code }, CommandType.Text);
            var model = models.FirstOrDefault();
            if (model == null)
                return 0;

            if (Event_DeleteBefore != null)
            {
                var ConfirmArgs = new CancelEventArgs();
                Event_DeleteBefore(model, ConfirmArgs);
                if (ConfirmArgs.Cancel == true)
                {
                    return 0;
                }
            }

            if (!bForce)
            {
                await CheckForeignKeyConstraintAsync<SupplierModel>("CurrencyId", model.Id);
                await CheckForeignKeyConstraintAsync<TenderModel>("CurrencyId", model.Id);
            }

            var unitOfWork = _dataContext.CreateUnitOfWork();
            int result = await RemoveAsync(model);
            unitOfWork.SaveChanges();

            Event_Deleted?.Invoke(model, null);

            return result;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Validation stops at the first failure, so the tenders are not validated when the
        /// currency itself is invalid.
        /// </summary>
        private bool IsValid(CurrencyModel model)
        {
            var result = ModelState(model);
            // Only IsValidIfNoThrowException decides the outcome here; ModelState's other results
            // are not read.
            if (!result.IsValidIfNoThrowException)
            {
                return false;
            }

            // A null or empty Tenders collection skips tender validation, so a currency with no
            // tenders passes on its own state alone.
            if (!model.Tenders.IsNullOrEmpty())
            {
                var resultTenders = ModelState(model.Tenders);
                if (!resultTenders.IsValidIfNoThrowException)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}

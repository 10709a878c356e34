/*
 * Loads, creates, updates and deletes tender records through data-access helpers inherited from
 * BaseService, and each public operation comes in a synchronous and an asynchronous form that
 * follow the same steps. Reads fetch tenders by id or by a Code LIKE pattern, then fill in related
 * denominations, items and currency for each RelatedTender flag the caller passes. Writes raise a
 * cancellable "before" event, validate through IsValid, check unique constraints, and then insert,
 * modify or remove inside a unit of work taken from _dataContext. The "after" event is raised only
 * once SaveChanges has run. Deletes first check for references from configurations, items and
 * denominations, unless the caller forces them.
 */
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Uses GetById, GetBy, Add, Modify, Remove, the constraint checks, the Event_* hooks and
    /// _dataContext, all from BaseService, and adds tender-specific loading of related objects and
    /// tender-specific delete checks.
    /// </summary>
    public class TenderService : BaseService
    {
        public TenderService() { }
        /// <summary>
        /// Passes the connection string to the base class; the parameterless form relies on
        /// whatever the base parameterless constructor sets up.
        /// </summary>
        public TenderService(string connectionString) : base(connectionString) { }

        /// <summary>
        /// Returns null when no tender has the id, and then no related query runs. Each flag in
        /// includedObjects causes one extra query, so a repeated flag queries again and overwrites
        /// the same property, and an unlisted enum value falls to default and is ignored.
        /// </summary>
        public TenderModel Get(int id, params RelatedTender[] includedObjects)
        {
            var tenderModel = GetById<TenderModel>(id);

            if (tenderModel != null)
            {
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedTender.TenderDenominationsList:
                            // Denominations and items are looked up by a one-element id array
                            // against a column named as a string; note the case differs
                            // ("TenderId" here, "TenderID" for items), so the names must match
                            // what GetBy expects.
                            tenderModel.TenderDenominationsList = GetBy<TenderDenominationsModel, int>(new[] { tenderModel.Id }, "TenderId");
                            break;
                        case RelatedTender.Items:
                            tenderModel.Items = GetBy<ItemModel, int>(new[] { tenderModel.Id }, "TenderID");
                            break;
                        case RelatedTender.Currency:
                            // Uses the CurrencyId already stored on the tender, so Currency is
                            // left null if no currency row has that id, as with the tender lookup
                            // above.
                            tenderModel.Currency = GetById<CurrencyModel>(tenderModel.CurrencyId);
                            break;
                        default:
                            break;
                    }
                }
            }

            return tenderModel;
        }

        /// <summary>
        /// Same steps as Get, but each related query is awaited in turn, so they run one after
        /// another rather than concurrently.
        /// </summary>
        public async Task<TenderModel> GetAsync(int id, params RelatedTender[] includedObjects)
        {
            var tenderModel = await GetByIdAsync<TenderModel>(id);

            if (tenderModel != null)
            {
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedTender.TenderDenominationsList:
                            tenderModel.TenderDenominationsList = await GetByAsync<TenderDenominationsModel, int>(new[] { tenderModel.Id }, "TenderId");
                            break;
                        case RelatedTender.Items:
                            tenderModel.Items = await GetByAsync<ItemModel, int>(new[] { tenderModel.Id }, "TenderID");
                            break;
                        case RelatedTender.Currency:
                            tenderModel.Currency = await GetByIdAsync<CurrencyModel>(tenderModel.CurrencyId);
                            break;
                        default:
                            break;
                    }                    
                }
            }            

            return tenderModel;
        }

        public IList<TenderModel> GetMulti(string criteriaSearch, params RelatedTender[] includedObjects)
        {
            var sql = Common.SqlBuilder.SelectCommand<TenderModel>($"Code LIKE @Code");
            var models = GetBy<TenderModel>(sql, new
            {
                Code = criteriaSearch
            });

            // A null or empty result is returned as is, with no related queries.
            if (models != null && models.Count > 0)
            {
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedTender.TenderDenominationsList:
                            
                            // For tenders with ids 3 and 7, one query fetches denominations for
                            // TenderId in {3, 7}; each tender then gets only the rows with its own
                            // id, or an empty list if none match.
                            var tenderDenominationsModels = GetBy<TenderDenominationsModel, int>(models.Select(f => f.Id).ToArray(), "TenderId");

                            foreach (var model in models)
                            {
                                model.TenderDenominationsList = tenderDenominationsModels.Where(f => f.TenderId == model.Id).ToList();
                            }

                            break;
                        case RelatedTender.Items:

                            var itemModels = GetBy<ItemModel, int>(models.Select(f => f.Id).ToArray(), "TenderID");

                            foreach (var model in models)
                            {
                                model.Items = itemModels.Where(f => f.TenderId == model.Id).ToList();
                            }

                            break;
                        case RelatedTender.Currency:
                            // GroupBy removes repeated CurrencyId values, so a currency shared by
                            // several tenders is fetched once; ids 1, 1, 2 give one query for {1,
                            // 2}. FirstOrDefault leaves Currency null where no row matched.
                            var currencies = GetById<CurrencyModel>(models.GroupBy(f => f.CurrencyId).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                            {
                                model.Currency = currencies.FirstOrDefault(f => f.Id == model.CurrencyId);
                            }

                            break;
                    }                    
                }
            }

            return models;
        }

        /// <summary>
        /// Mirrors GetMulti, but returns early on a null or empty result instead of wrapping the
        /// loop in a condition.
        /// </summary>
        public async Task<IList<TenderModel>> GetMultiAsync(string criteriaSearch, params RelatedTender[] includedObjects)
        {
            var sql = Common.SqlBuilder.SelectCommand<TenderModel>($"Code LIKE @Code");
            var models = await GetByAsync<TenderModel>(sql, new
            {
                Code = criteriaSearch
            });

            if(models == null || models.Count == 0)
            {
                return models;
            }

            foreach (var item in includedObjects)
            {
                switch (item)
                {
                    case RelatedTender.TenderDenominationsList:

                        var tenderDenominationsModels = await GetByAsync<TenderDenominationsModel, int>(models.Select(f => f.Id).ToArray(), "TenderId");

                        foreach (var model in models)
                        {
                            model.TenderDenominationsList = tenderDenominationsModels.Where(f => f.TenderId == model.Id).ToList();
                        }

                        break;
                    case RelatedTender.Items:

                        var itemModels = await GetByAsync<ItemModel, int>(models.Select(f => f.Id).ToArray(), "TenderID");

                        foreach (var model in models)
                        {
                            model.Items = itemModels.Where(f => f.TenderId == model.Id).ToList();
                        }

                        break;
                    case RelatedTender.Currency:
                        var currencies = await GetByIdAsync<CurrencyModel>(models.GroupBy(f => f.CurrencyId).Select(f => f.Key).ToArray());

                        foreach (var model in models)
                        {
                            model.Currency = currencies.FirstOrDefault(f => f.Id == model.CurrencyId);
                        }

                        break;
                }
            }

            return models;
        }

        /// <summary>
        /// Returns 0 when a before-handler cancels or validation fails; otherwise it returns the id
        /// that Add gives for the tender, converted with ToInt. The event runs before validation,
        /// so handlers see the model even if it is later rejected.
        /// </summary>
        public int Create(TenderModel model)
        {
            if (Event_CreateBefore != null)
            {
                var cancle = new CancelEventArgs();
                Event_CreateBefore(model, cancle);
                if (cancle.Cancel) { return 0; }
            }

            if (!IsValid(model)) { return 0; }

            if (model.NotNull())
            {
                CheckUniqueConstraint(model);
            }

            // The attached currency is checked in the same way as the tender, since it is inserted
            // alongside it below.
            if (model.Currency.NotNull())
            {
                CheckUniqueConstraint(model.Currency);
            }

            // Both inserts go into this unit of work, so the currency and the tender are committed
            // together by the SaveChanges below, and Event_Created fires only after that.
            var uow = _dataContext.CreateUnitOfWork();

            if(model.Currency != null)
            {
                // An attached Currency is always inserted as a new row here, not looked up. It is
                // added before the tender so that its new key can be written into CurrencyId
                // first; adding the tender first would store the old CurrencyId.
                model.CurrencyId = Add(model.Currency).ToInt();
            }
            

            var id = Add(model);

            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return id.ToInt();
        }

        /// <summary>
        /// Mirrors Create. The before-handler is still invoked synchronously, and the currency and
        /// tender inserts are awaited one after the other.
        /// </summary>
        public async Task<int> CreateAsync(TenderModel model)
        {
            if (Event_CreateBefore != null)
            {
                var cancle = new CancelEventArgs();
                Event_CreateBefore(model, cancle);
                if (cancle.Cancel) { return 0; }
            }

            if (!IsValid(model)) { return 0; }

            if (model.NotNull())
            {
                await CheckUniqueConstraintAsync(model);
            }

            if (model.Currency.NotNull())
            {
                await CheckUniqueConstraintAsync(model.Currency);
            }

            var uow = _dataContext.CreateUnitOfWork();

            if (model.Currency != null)
            {
                model.CurrencyId = (await AddAsync(model.Currency)).ToInt();
            }


            var id = await AddAsync(model);

            uow.SaveChanges();

            Event_Created?.Invoke(model, null);

            return id.ToInt();
        }




        /// <summary>
        /// Returns 0 when a before-handler cancels or validation fails; otherwise it returns what
        /// Modify gives for the tender. The unique checks pass false where Create uses the default
        /// argument.
        /// </summary>
        public int Update(TenderModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var cancle = new CancelEventArgs();
                Event_UpdateBefore(model, cancle);
                if (cancle.Cancel) { return 0; }
            }

            if (!IsValid(model)) { return 0; }

            if (model.NotNull())
            {
                CheckUniqueConstraint(model, false);
            }

            if (model.Currency.NotNull())
            {
                CheckUniqueConstraint(model.Currency, false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            if (model.Currency != null)
            {
                // The currency is modified before the tender within the same unit of work.
                // CurrencyId is not reassigned here, so the tender keeps whatever id it already
                // holds.
                Modify(model.Currency);
            }

            var result = Modify(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            // Only the tender's Modify result is returned; the currency's result is discarded.
            return result;
        }

        /// <summary>
        /// Mirrors Update with awaited constraint checks and modifications.
        /// </summary>
        public async Task<int> UpdateAsync(TenderModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var cancle = new CancelEventArgs();
                Event_UpdateBefore(model, cancle);
                if (cancle.Cancel) { return 0; }
            }

            if (!IsValid(model)) { return 0; }

            if (model.NotNull())
            {
                await CheckUniqueConstraintAsync(model, false);
            }

            if (model.Currency.NotNull())
            {
                await CheckUniqueConstraintAsync(model.Currency, false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            if (model.Currency != null)
            {
                await ModifyAsync(model.Currency);
            }

            var result = await ModifyAsync(model);

            uow.SaveChanges();

            Event_Updated?.Invoke(model, null);

            return result;
        }



        /// <summary>
        /// Returns 0 when no tender has the id or a handler cancels. Unless bForce is set,
        /// references through ConfigurationModel.DefaultTenderId, ItemModel.TenderId and
        /// TenderDenominationsModel.TenderId are checked before removal; what a found reference
        /// leads to is decided by CheckForeignKeyConstraint.
        /// </summary>
        public int Delete(int id, bool bForce = false)
        {
            var tenderModel = GetById<TenderModel>(id);
            var result = 0;

            if (tenderModel != null)
            {
                // The before-handler receives the loaded tender, not the id, so it can inspect the
                // record before cancelling.
                if (Event_DeleteBefore != null)
                {
                    var cancel = new CancelEventArgs();
                    Event_DeleteBefore(tenderModel, cancel);
                    if (cancel.Cancel) { return 0; }
                }

                // With bForce set, all three reference checks are skipped and the removal is
                // attempted directly.
                if (!bForce)
                {
                    CheckForeignKeyConstraint<ConfigurationModel>("DefaultTenderId", tenderModel.Id);
                    CheckForeignKeyConstraint<ItemModel>("TenderId", tenderModel.Id);
                    CheckForeignKeyConstraint<TenderDenominationsModel>("TenderId", tenderModel.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();

                result = Remove(tenderModel);

                uow.SaveChanges();

                Event_Deleted?.Invoke(tenderModel, null);
            }
            return result;
        }

        /// <summary>
        /// Mirrors Delete(int), awaiting the lookup, the three reference checks and RemoveAsync.
        /// </summary>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            var tenderModel = await GetByIdAsync<TenderModel>(id);
            var result = 0;

            if (tenderModel != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var cancel = new CancelEventArgs();
                    Event_DeleteBefore(tenderModel, cancel);
                    if (cancel.Cancel) { return 0; }
                }

                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<ConfigurationModel>("DefaultTenderId", tenderModel.Id);
                    await CheckForeignKeyConstraintAsync<ItemModel>("TenderId", tenderModel.Id);
                    await CheckForeignKeyConstraintAsync<TenderDenominationsModel>("TenderId", tenderModel.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();

                result = await RemoveAsync(tenderModel);

                uow.SaveChanges();

                Event_Deleted?.Invoke(tenderModel, null);
            }
            return result;
        }


        /// <summary>
        /// Matches Code exactly, unlike the LIKE in GetMulti, yet it can still match several
        /// tenders, and all of them are removed in one RemoveRange. Both delete events receive the
        /// whole list here rather than a single model, so handlers must cope with either shape.
        /// </summary>
        public int Delete(string tenderCode, bool bForce = false)
        {
            var sql = Common.SqlBuilder.SelectCommand<TenderModel>("Code = @Code");
            var tenderModels = GetBy<TenderModel>(sql, new { Code = tenderCode });

            // Only null stops here; an empty list still goes through the event, the checks and
            // RemoveRange.
            if (tenderModels == null)
            {
                return 0;
            }

            var result = 0;

            if (Event_DeleteBefore != null)
            {
                var cancel = new CancelEventArgs();
                Event_DeleteBefore(tenderModels, cancel);
                if (cancel.Cancel) { return 0; }
            }

            if (!bForce)
            {
                // Each check receives every matched id at once, so one call covers all tenders
                // with that code.
                CheckForeignKeyConstraint<ConfigurationModel, int>("DefaultTenderId", tenderModels.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<ItemModel, int>("TenderId", tenderModels.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<TenderDenominationsModel, int>("TenderId", tenderModels.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();

            result = RemoveRange(tenderModels);

            uow.SaveChanges();

            Event_Deleted?.Invoke(tenderModels, null);

            return result;
        }

        /// <summary>
        /// Mirrors Delete(string), with the same exact-code match and list-shaped event arguments.
        /// </summary>
        public async Task<int> DeleteAsync(string tenderCode, bool bForce = false)
        {
            var sql = Common.SqlBuilder.SelectCommand<TenderModel>("Code = @Code");
            var models = await GetByAsync<TenderModel>(sql, new { Code = tenderCode });

            if (models == null)
            {
                return 0;
            }

            if (Event_DeleteBefore != null)
            {
                var cancel = new CancelEventArgs();
                Event_DeleteBefore(models, cancel);
                if (cancel.Cancel) { return 0; }
            }

            if (!bForce)
            {
                await CheckForeignKeyConstraintAsync<ConfigurationModel, int>("DefaultTenderId", models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<ItemModel, int>("TenderId", models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<TenderDenominationsModel, int>("TenderId", models.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();

            var result = await RemoveRangeAsync(models);

            uow.SaveChanges();

            Event_Deleted?.Invoke(models, null);

            return result;
        }


        /// <summary>
        /// Returns false if the model is null or empty, or if the tender, its denomination list,
        /// its items or its currency fails ModelState. The model is tested first so that the later
        /// lines never read properties from a null tender.
        /// </summary>
        bool IsValid(TenderModel model)
        {
            if (model.IsNullOrEmpty()) { return false; }
            if (!ModelState(model).IsValidIfNoThrowException) { return false; }
            if (!ModelState(model.TenderDenominationsList).IsValidIfNoThrowException) { return false; }
            if (!ModelState(model.Items).IsValidIfNoThrowException) { return false; }
            if (!ModelState(model.Currency).IsValidIfNoThrowException) { return false; }
            return true;
        }
    }
}

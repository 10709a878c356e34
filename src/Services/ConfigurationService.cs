/*
 * Reads, creates, updates and deletes configuration records through the generic helpers of the
 * base service, and can attach the related item tax, store, tender and extended-properties record.
 * Each read runs PopulateOptions on the models it returns, then loads the related objects the
 * caller asks for. The list reads gather the distinct foreign keys and fetch each related type in
 * one call. The writes follow one sequence: a before-event that can cancel, validation, uniqueness
 * checks, a unit of work from _dataContext, related rows written before the configuration row,
 * then SaveChanges and an after-event. Extended properties travel as XML under a root
 * Configuration element, written by SaveExtendedPropertiesToExtModel and parsed by
 * LoadExtendedProperties.
 */
namespace MELDADEX.Store.Core.EntityFramework.Services
{
    #region USING DIRECTIVES
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml;
    using DataContext;
    using Enums;
    using Extensions;
    using Models;
    using Models.ExtModels;
    #endregion

    /// <summary>
    /// The base class supplies the data access used here (GetById, Add, Modify, Remove, their async
    /// forms), the events, _dataContext and the uniqueness and model-state checks.
    /// </summary>
    public class ConfigurationService : BaseService<ConfigurationModel>
    {
        #region CONSTRUCTORS

        public ConfigurationService()
            : base()
        {
        }

        /// <summary>
        /// The connection string goes straight to the base constructor; nothing else is set up
        /// here.
        /// </summary>
        public ConfigurationService(string connectionString)
            : base(connectionString)
        {
        }
        #endregion

        #region METHODS
        #region READ
        /// <summary>
        /// Returns null when no record has this id. Otherwise it fills the options and then each
        /// requested related object in the order given; a repeated entry in includedObjects repeats
        /// the lookup and reassigns the property.
        /// </summary>
        public ConfigurationModel Get(int id, params RelatedConfiguration[] includedObjects)
        {
            var model = GetById<ConfigurationModel>(id);

            if (model != null)
            {
                PopulateOptions(model);

                // With no includedObjects the model comes back with options filled but no related
                // objects loaded.
                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedConfiguration.ItemTax:
                            model.ItemTax = GetById<ItemTaxModel>(model.ItemTaxId);
                            break;
                        case RelatedConfiguration.Store:
                            model.Store = GetById<StoreModel>(model.StoreId);
                            break;
                        case RelatedConfiguration.Tender:
                            model.Tender = GetById<TenderModel>(model.DefaultTenderId);
                            break;
                        case RelatedConfiguration.ConfigurationExt:
                            // GetExtModel takes the first extended record in the whole table, not
                            // one keyed by this configuration's id.
                            GetExtModel(model);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Mirrors Get, but awaits the record and the related lookups; the extended-record branch
        /// still runs the synchronous GetExtModel.
        /// </summary>
        public async Task<ConfigurationModel> GetAsync(int id, params RelatedConfiguration[] includedObjects)
        {
            var model = await GetByIdAsync<ConfigurationModel>(id);

            if (model != null)
            {
                PopulateOptions(model);

                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedConfiguration.ItemTax:
                            model.ItemTax = await GetByIdAsync<ItemTaxModel>(model.ItemTaxId);
                            break;
                        case RelatedConfiguration.Store:
                            model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
                            break;
                        case RelatedConfiguration.Tender:
                            model.Tender = await GetByIdAsync<TenderModel>(model.DefaultTenderId);
                            break;
                        case RelatedConfiguration.ConfigurationExt:
                            GetExtModel(model);
                            break;
                        default:
                            break;
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Returns the list as it came from the base call when it is null or empty, so callers can
        /// get null back. Related objects are fetched once per type for the whole list rather than
        /// once per model.
        /// </summary>
        public IList<ConfigurationModel> GetAll(params RelatedConfiguration[] includedObjects)
        {
            var models = GetAll<ConfigurationModel>();

            if (models != null && models.Count > 0)
            {
                models.Each(m => PopulateOptions(m));

                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedConfiguration.ItemTax:
                            // GroupBy on the key removes duplicate ids before the batched lookup.
                            // For ItemTaxIds [3, 3, 5] the query asks for [3, 5], and each model
                            // then picks its match by Id; a model whose id was not returned gets
                            // null.
                            var itemTax = GetById<ItemTaxModel>(models.Select(f => f.ItemTaxId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                            {
                                model.ItemTax = itemTax.FirstOrDefault(f => f.Id == model.ItemTaxId);
                            }

                            break;

                        case RelatedConfiguration.Store:
                            var store = GetById<StoreModel>(models.Select(f => f.StoreId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                            {
                                model.Store = store.FirstOrDefault(f => f.Id == model.StoreId);
                            }

                            break;

                        case RelatedConfiguration.Tender:
                            var tender = GetById<TenderModel>(models.Select(f => f.DefaultTenderId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                            {
                                model.Tender = tender.FirstOrDefault(f => f.Id == model.DefaultTenderId);
                            }

                            break;
                        // RelatedConfiguration.ConfigurationExt has no case in the list reads, so
                        // it lands here and loads nothing.
                        default:
                            break;
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Same flow as GetAll with each lookup awaited; the same distinct-id batching and
        /// null-on-no-match rules apply.
        /// </summary>
        public async Task<IList<ConfigurationModel>> GetAllAsync(params RelatedConfiguration[] includedObjects)
        {
            var models = await GetAllAsync<ConfigurationModel>();

            if (models != null && models.Count > 0)
            {
                models.Each(m => PopulateOptions(m));

                foreach (var item in includedObjects)
                {
                    switch (item)
                    {
                        case RelatedConfiguration.ItemTax:
                            var itemTax = await GetByIdAsync<ItemTaxModel>(models.Select(f => f.ItemTaxId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                            {
                                model.ItemTax = itemTax.FirstOrDefault(f => f.Id == model.ItemTaxId);
                            }

                            break;

                        case RelatedConfiguration.Store:
                            var store = await GetByIdAsync<StoreModel>(models.Select(f => f.StoreId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                            {
                                model.Store = store.FirstOrDefault(f => f.Id == model.StoreId);
                            }

                            break;

                        case RelatedConfiguration.Tender:
                            var tender = await GetByIdAsync<TenderModel>(models.Select(f => f.DefaultTenderId).GroupBy(f => f).Select(f => f.Key).ToArray());

                            foreach (var model in models)
                            {
                                model.Tender = tender.FirstOrDefault(f => f.Id == model.DefaultTenderId);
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

        #region WRITE
        /// <summary>
        /// Returns 0 when a before-create handler cancels or validation fails; otherwise it returns
        /// the new configuration id.
        /// </summary>
        public int Create(ConfigurationModel model)
        {
            if (Event_CreateBefore != null)
            {
                var cancelEvent = new CancelEventArgs();
                // Handlers receive the model itself, so they can change it before validation and
                // saving.
                Event_CreateBefore(model, cancelEvent);

                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
                return 0;

            // The uniqueness checks for every attached related object run before anything is
            // added, with insertCase true to mark them as new records.
            if (model.ItemTax.NotNull())
            {
                CheckUniqueConstraint<ItemTaxModel>(model.ItemTax, insertCase: true);
            }

            if (model.Store.NotNull())
            {
                CheckUniqueConstraint<StoreModel>(model.Store, insertCase: true);
            }

            if (model.Tender.NotNull())
            {
                CheckUniqueConstraint<TenderModel>(model.Tender, insertCase: true);
            }

            var uow = _dataContext.CreateUnitOfWork();

            if (model.ItemTax != null)
            {
                // Related rows are added first, and the ids they return are written into the
                // configuration's foreign keys, so the configuration row points at them. If Add
                // returns 12 for the item tax, ItemTaxId becomes 12 before the configuration is
                // added.
                model.ItemTaxId = Add<ItemTaxModel>(model.ItemTax).ToInt();
            }

            if (model.Store != null)
            {
                model.StoreId = Add<StoreModel>(model.Store).ToInt();
            }

            if (model.Tender != null)
            {
                model.DefaultTenderId = Add<TenderModel>(model.Tender).ToInt();
            }

            // The configuration is added last because its foreign keys depend on the ids assigned
            // just above.
            var id = Add<ConfigurationModel>(model);
            // One SaveChanges commits the related rows and the configuration together;
            // Event_Created fires only after it returns.
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);

            return id.ToInt();
        }

        /// <summary>
        /// Async twin of Create with the same cancel, validate, check and add order, each data call
        /// awaited.
        /// </summary>
        public async Task<int> CreateAsync(ConfigurationModel model)
        {
            if (Event_CreateBefore != null)
            {
                var cancelEvent = new CancelEventArgs();
                // The before-create handler is called synchronously even on this async path.
                Event_CreateBefore(model, cancelEvent);

                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
                return 0;

            if (model.ItemTax.NotNull())
            {
                await CheckUniqueConstraintAsync<ItemTaxModel>(model.ItemTax, insertCase: true);
            }

            if (model.Store.NotNull())
            {
                await CheckUniqueConstraintAsync<StoreModel>(model.Store, insertCase: true);
            }

            if (model.Tender.NotNull())
            {
                await CheckUniqueConstraintAsync<TenderModel>(model.Tender, insertCase: true);
            }

            var uow = _dataContext.CreateUnitOfWork();

            if (model.ItemTax != null)
            {
                model.ItemTaxId = (await AddAsync<ItemTaxModel>(model.ItemTax)).ToInt();
            }

            if (model.Store != null)
            {
                model.StoreId = (await AddAsync<StoreModel>(model.Store)).ToInt();
            }

            if (model.Tender != null)
            {
                model.DefaultTenderId = (await AddAsync<TenderModel>(model.Tender)).ToInt();
            }

            var id = await AddAsync<ConfigurationModel>(model);
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);

            return id.ToInt();
        }

        /// <summary>
        /// Returns 0 when cancelled or invalid; otherwise it returns the value from Modify on the
        /// configuration. Related objects are modified in place, not added, so their ids stay as
        /// they are.
        /// </summary>
        public int Update(ConfigurationModel model)
        {
            if (Event_UpdateBefore != null)
            {
                var cancelEvent = new CancelEventArgs();
                Event_UpdateBefore(model, cancelEvent);

                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
                return 0;

            // insertCase is false here so the uniqueness check treats these as existing records.
            if (model.ItemTax.NotNull())
            {
                CheckUniqueConstraint<ItemTaxModel>(model.ItemTax, insertCase: false);
            }

            if (model.Store.NotNull())
            {
                CheckUniqueConstraint<StoreModel>(model.Store, insertCase: false);
            }

            if (model.Tender.NotNull())
            {
                CheckUniqueConstraint<TenderModel>(model.Tender, insertCase: false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            // The XML is rebuilt from ExtendedPropertyCollection before the extended record is
            // modified, so edits made to the collection reach storage.
            if (model.ExtModel != null)
            {
                SaveExtendedPropertiesToExtModel(model);
                Modify<ConfigurationExtModel>((ConfigurationExtModel)model.ExtModel);
            }

            if (model.ItemTax != null)
            {
                Modify<ItemTaxModel>(model.ItemTax);
            }

            if (model.Store != null)
            {
                Modify<StoreModel>(model.Store);
            }

            if (model.Tender != null)
            {
                Modify<TenderModel>(model.Tender);
            }

            // The configuration row is modified after its related rows and the extended record,
            // all inside the same unit of work.
            var result = Modify<ConfigurationModel>(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Differs from Update in two ways: it first returns 0 when IsNullOrEmpty is true, and it
        /// runs all three uniqueness checks whether or not each related object is set.
        /// </summary>
        public async Task<int> UpdateAsync(ConfigurationModel model)
        {
            if (model.IsNullOrEmpty())
                return 0;

            if (Event_UpdateBefore != null)
            {
                var cancelEvent = new CancelEventArgs();
                Event_UpdateBefore(model, cancelEvent);

                if (cancelEvent.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
                return 0;

            // insertCase false marks these as existing records, as in Update.
            await CheckUniqueConstraintAsync<ItemTaxModel>(model.ItemTax, insertCase: false);
            await CheckUniqueConstraintAsync<StoreModel>(model.Store, insertCase: false);
            await CheckUniqueConstraintAsync<TenderModel>(model.Tender, insertCase: false);

            var uow = _dataContext.CreateUnitOfWork();

            // Same ordering as Update: extended record, then item tax, store and tender, then the
            // configuration, then one SaveChanges.
            if (model.ExtModel != null)
            {
                SaveExtendedPropertiesToExtModel(model);
                await ModifyAsync<ConfigurationExtModel>((ConfigurationExtModel)model.ExtModel);
            }

            if (model.ItemTax != null)
            {
                await ModifyAsync<ItemTaxModel>(model.ItemTax);
            }

            if (model.Store != null)
            {
                await ModifyAsync<StoreModel>(model.Store);
            }

            if (model.Tender != null)
            {
                await ModifyAsync<TenderModel>(model.Tender);
            }

            var result = await ModifyAsync<ConfigurationModel>(model);
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);

            return result;
        }

        /// <summary>
        /// Looks the record up first, so an unknown id returns 0 and raises no events. Only the
        /// configuration row is removed; the related item tax, store and tender rows are not
        /// touched here.
        /// </summary>
        public int Delete(int id)
        {
            var model = GetById<ConfigurationModel>(id);
            int result = 0;

            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var cancelEvent = new CancelEventArgs();
                    // The before-delete handler gets the loaded entity, not just the id, and can
                    // cancel by setting Cancel.
                    Event_DeleteBefore(model, cancelEvent);

                    if (cancelEvent.Cancel)
                    {
                        return 0;
                    }
                }

                var uow = _dataContext.CreateUnitOfWork();
                result = Remove<ConfigurationModel>(model);
                uow.SaveChanges();
                // Event_Deleted still gets the entity object after it has been removed and saved.
                Event_Deleted?.Invoke(model, null);
            }

            return result;
        }

        /// <summary>
        /// Async form of Delete with the same lookup, cancel and single-row removal.
        /// </summary>
        public async Task<int> DeleteAsync(int id)
        {
            var entity = await GetByIdAsync<ConfigurationModel>(id);
            int result = 0;

            if (entity != null)
            {
                if (Event_DeleteBefore != null)
                {
                    var cancelEvent = new CancelEventArgs();
                    Event_DeleteBefore(entity, cancelEvent);

                    if (cancelEvent.Cancel)
                    {
                        return 0;
                    }
                }

                var uow = _dataContext.CreateUnitOfWork();
                result = await RemoveAsync<ConfigurationModel>(entity);
                uow.SaveChanges();
                Event_Deleted?.Invoke(entity, null);
            }

            return result;
        }
        #endregion

        #region UTILITY
        #region EXTENDED PROPERTIES

        /// <summary>
        /// Writes the extended property collection back into the extended record's XML, one child
        /// element of the root Configuration element per property, the form LoadExtendedProperties
        /// reads. For {A: "1"} the XML is &lt;Configuration&gt;&lt;A&gt;1&lt;/A&gt;&lt;/Configuration&gt;.
        /// </summary>
        protected void SaveExtendedPropertiesToExtModel(ConfigurationModel model)
        {
            var doc = new XmlDocument();
            var root = doc.AppendChild(doc.CreateElement("Configuration"));

            foreach (var property in model.ExtendedPropertyCollection)
            {
                // Each key becomes an element name, so a key that is not a valid XML name makes
                // CreateElement throw. Values go in through InnerText, which escapes characters
                // such as < and &.
                root.AppendChild(doc.CreateElement(property.Key)).InnerText = property.Value;
            }

            // XmlData is replaced as a whole, so a property removed from the collection is gone
            // from the stored XML.
            model.ExtModel.XmlData = doc.OuterXml;
        }

        /// <summary>
        /// When an extended record exists it is attached and its XML parsed into
        /// ExtendedPropertyCollection. Modify runs in both branches, with whatever ExtModel the
        /// model already held if none was found.
        /// </summary>
        protected override void GetExtModel(ConfigurationModel model)
        {
            var extModel = GetAll<ConfigurationExtModel>().FirstOrDefault();

            if (extModel != null)
            {
                model.ExtModel = extModel;
                model.ExtendedPropertyCollection = LoadExtendedProperties(extModel.XmlData);
            }

            Modify<ConfigurationExtModel>((ConfigurationExtModel)model.ExtModel);
        }

        /// <summary>
        /// Reverses SaveExtendedPropertiesToExtModel. Any exception from parsing is swallowed, so
        /// null, empty or malformed XML yields an empty dictionary rather than an error.
        /// </summary>
        protected override Dictionary<string, string> LoadExtendedProperties(string xml)
        {
            var dic = new Dictionary<string, string>();

            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);

                // The XPath selects only the direct children of a root element named
                // Configuration; a document with any other root name gives no entries.
                foreach (XmlNode item in doc.SelectNodes("Configuration/*"))
                {
                    var propName = item.Name;
                    // The indexer overwrites on repeated names, so <A>1</A><A>2</A> ends as A =
                    // "2".
                    dic[propName] = item.InnerText;
                }
            }
            catch
            {
            }

            return dic;
        }

        #endregion

        /// <summary>
        /// Walks every ConfigurationOptions enum value and reads the property of the same name from
        /// the ConfigurationOptions object through GetPropValue. Only bool values go into
        /// OptionsDictionary; values of any other type are skipped. An option X whose property
        /// holds true ends as OptionsDictionary[X] = true.
        /// </summary>
        private void PopulateOptions(ConfigurationModel configuration)
        {
            foreach (ConfigurationOptions option in Enum.GetValues(typeof(ConfigurationOptions)).Cast<ConfigurationOptions>())
            {
                var value = configuration.ConfigurationOptions.GetPropValue(option.ToString());

                if (value.GetType() == typeof(bool))
                {
                    configuration.OptionsDictionary.Add(option, (bool)value);
                }
            }
        }

        /// <summary>
        /// Checks the configuration first, then item tax, store and tender in that order, and stops
        /// at the first that fails. The related models are passed even when they are null.
        /// </summary>
        private bool IsValid(ConfigurationModel model)
        {
            if (!ModelState<ConfigurationModel>(model).IsValidIfNoThrowException)
                return false;

            if (!ModelState<ItemTaxModel>(model.ItemTax).IsValidIfNoThrowException)
                return false;

            if (!ModelState<StoreModel>(model.Store).IsValidIfNoThrowException)
                return false;

            if (!ModelState<TenderModel>(model.Tender).IsValidIfNoThrowException)
                return false;

            return true;
        }

        #endregion

        #endregion
    }
}

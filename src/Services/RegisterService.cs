using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public class RegisterService : BaseService<RegisterModel>
    {
        /// <summary>
        /// DataServices - Parameterless Contructor
        /// </summary>
        public RegisterService()
        {
        }

        /// <summary>
        /// DataServices - Contructor Parameters
        /// </summary>
        public RegisterService(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// Get Register model data.
        /// </summary>
        /// <param name="id">Current id to get</param>
        /// <param name="includedObjects">List of connected parent data needs to be included.</param>
        /// <returns>A register model.</returns>
        public RegisterModel Get(Int32 id, params RelatedRegister[] includedObjects)
        {
            var registerModel = GetById<RegisterModel>(id);
            if (registerModel != null)
            {
                // Each requested relation is loaded with its own query. An empty array returns the
                // bare register, and a repeated entry repeats the query.
                foreach (var objIncluded in includedObjects)
                {
                    switch (objIncluded)
                    {
                        case RelatedRegister.Store:
                            {
                                registerModel.Store = GetById<StoreModel>(registerModel.StoreId);
                                break;
                            }
                        case RelatedRegister.RegisterExts:
                            {
                                // GetExtModel reads the extended rows again to fill ExtModel and
                                // ExtendedPropertyCollection from the first row's XML.
                                registerModel.RegisterExts = GetBy<RegisterExtModel, Int32>(new[] { registerModel.Id }, nameof(RegisterExtModel.RegisterId));
                                // Set Register Extended Model
                                GetExtModel(registerModel);
                                break;
                            }
                    }
                }
            }
            return registerModel;
        }

        /// <summary>
        /// Get Register model data.
        /// </summary>
        /// <param name="id">Current id to get</param>
        /// <param name="includedObjects">List of connected parent data needs to be included.</param>
        /// <returns>A register model.</returns>
        public async Task<RegisterModel> GetAsync(Int32 id, params RelatedRegister[] includedObjects)
        {
            var model = await GetByIdAsync<RegisterModel>(id);
            if (model != null)
            {
                foreach (var objIncluded in includedObjects)
                {
                    switch (objIncluded)
                    {
                        case RelatedRegister.Store:
                            {
                                model.Store = await GetByIdAsync<StoreModel>(model.StoreId);
                                break;
                            }
                        case RelatedRegister.RegisterExts:
                            {
                                model.RegisterExts = await GetByAsync<RegisterExtModel, Int32>(new[] { model.Id },
                                    nameof(RegisterExtModel.RegisterId));
                                GetExtModel(model);
                                break;
                            }
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Get multi Register.
        /// </summary>
        /// <param name="criteriaSearch">Criteria for search.</param>
        /// <param name="includedObjects">List of connected parent data needs to be included.</param>
        /// <returns>A list of Register model.</returns>
        public IList<RegisterModel> GetMulti(String criteriaSearch, params RelatedRegister[] includedObjects)
        {
            // The same text is bound to both LIKE parameters and used as given. The caller must
            // supply any wildcards: "12%" matches numbers or descriptions starting with 12, while
            // text without wildcards matches whole values only.
            var strSqlQuery = SqlBuilder.SelectCommand<RegisterModel>("Number LIKE @Number OR Description LIKE @Description");
            var models = GetBy<RegisterModel>(strSqlQuery,
                new
                {
                    Number = criteriaSearch,
                    Description = criteriaSearch
                });

            // An empty result skips all related loading and is returned as is.
            if (models != null && models.Count > 0)
            {
                // Load children data models 
                foreach (var objIncluded in includedObjects)
                {
                    switch (objIncluded)
                    {
                        case RelatedRegister.Store:
                            {
                                // GroupBy reduces the store ids to distinct keys, so each store is
                                // fetched once even when many registers share it. A register whose
                                // store is not found gets null.
                                var connectedModels = GetById<StoreModel>(
                                    models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
                                foreach (var model in models)
                                {
                                    model.Store = connectedModels.FirstOrDefault(f => f.Id == model.StoreId);
                                }
                                break;
                            }
                        case RelatedRegister.RegisterExts:
                            {
                                // One query fetches extended rows for every found register, and
                                // they are split in memory. A register with no rows gets an empty
                                // list, not null.
                                var connectedModels = GetBy<RegisterExtModel, Int32>(
                                    models.Select(f => f.Id).ToArray(),
                                    nameof(RegisterExtModel.RegisterId));
                                foreach (var model in models)
                                {
                                    model.RegisterExts = connectedModels.Where(f => f.RegisterId == model.Id).ToList();
                                }
                                break;
                            }

                    }
                }
            }
            return models;
        }

        /// <summary>
        /// Get multi Register
        /// </summary>
        /// <param name="criteriaSearch">Criteria for search.</param>
        /// <param name="includedObjects">List of connected parent data needs to be included.</param>
        /// <returns>A list of Register model.</returns>
        public async Task<IList<RegisterModel>> GetMultiAsync(String criteriaSearch, params RelatedRegister[] includedObjects)
        {
            // The search text goes unchanged into both LIKE parameters, so wildcards must come
            // from the caller.
            var strSqlQuery = SqlBuilder.SelectCommand<RegisterModel>("Number LIKE @Number OR Description LIKE @Description");
            var models = await GetByAsync<RegisterModel>(strSqlQuery,
                new
                {
                    Number = criteriaSearch,
                    Description = criteriaSearch
                });

            if (models != null && models.Count > 0)
            {
                // Load children data models 
                foreach (var objIncluded in includedObjects)
                {
                    switch (objIncluded)
                    {
                        case RelatedRegister.Store:
                            {
                                // Distinct store ids give one fetch per store. Registers without a
                                // matching store get null.
                                var connectedModels = await GetByIdAsync<StoreModel>(
                                    models.GroupBy(f => f.StoreId).Select(f => f.Key).ToArray());
                                foreach (var model in models)
                                {
                                    model.Store = connectedModels.FirstOrDefault(f => f.Id == model.StoreId);
                                }
                                break;
                            }
                        case RelatedRegister.RegisterExts:
                            {
                                // All extended rows are read in one query and then grouped per
                                // register. Registers without rows get an empty list.
                                var connectedModels = await GetByAsync<RegisterExtModel, Int32>(
                                    models.Select(f => f.Id).ToArray(),
                                    nameof(RegisterExtModel.RegisterId));
                                foreach (var model in models)
                                {
                                    model.RegisterExts = connectedModels.Where(f => f.RegisterId == model.Id).ToList();
                                }
                                break;
                            }

                    }
                }
            }
            return models;
        }

        /// <summary>
        /// Create Register.
        /// </summary>
        /// <param name="model">register model</param>
        /// <returns>New created register id</returns>
        public Int32 Create(RegisterModel model)
        {
            // Raise before event
            if (Event_CreateBefore != null)
            {
                var cancelEvent = new System.ComponentModel.CancelEventArgs();
                // Fired Event_CreateBefore event.
                Event_CreateBefore(model, cancelEvent);
                // A cancelling handler stops the create before validation or any write, and
                // Event_Created is not raised.
                if (cancelEvent.Cancel)
                {
                    // Client code in event handler denies task, just return zero.
                    return 0;
                }
            }

            // Check for validation
            if (!IsValid(model)) { return 0; }

            if (model.NotNull())
            {
                _ = CheckUniqueConstraint(model, insertCase: true);
            }

            if (model.Store.NotNull())
            {
                _ = CheckUniqueConstraint(model.Store, insertCase: true);
            }

            var uow = _dataContext.CreateUnitOfWork();
            if (model.Store != null)
            {
                // The store is added first so its new key can be written into StoreId before the
                // register row that points to it is added.
                model.StoreId = Add(model.Store).ToInt();
            }

            var result = Add(model);
            if (!model.RegisterExts.IsNullOrEmpty())
            {
                // Extended rows get the key returned by Add for the register, so they must be
                // added after it, never before.
                model.RegisterExts.Each(f => f.RegisterId = result.ToInt());
                AddRange(model.RegisterExts);
            }

            // Store, register and extended rows are saved together through this one unit of work.
            uow.SaveChanges();

            // Fired Event_Created event.
            Event_Created?.Invoke(model, null);
            // Zero means nothing was created: a before-handler cancelled or validation failed.
            return result.ToInt();
        }

        /// <summary>
        /// Create Register
        /// </summary>
        public async Task<Int32> CreateAsync(RegisterModel model)
        {
            // Raise before event
            if (Event_CreateBefore != null)
            {
                var cancelEvent = new System.ComponentModel.CancelEventArgs();
                // Fired Event_CreateBefore event.
                Event_CreateBefore(model, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    // Client code in event handler denies task, just return zero.
                    return 0;
                }
            }

            // Check for validation
            if (!IsValid(model)) { return 0; }

            if (model.NotNull())
            {
                _ = await CheckUniqueConstraintAsync(model, insertCase: true);
            }

            if (model.Store.NotNull())
            {
                _ = await CheckUniqueConstraintAsync(model.Store, insertCase: true);
            }

            var uow = _dataContext.CreateUnitOfWork();
            if (model.Store != null)
            {
                // The store is added before the register so that StoreId holds its key when the
                // register row is added.
                model.StoreId = (await AddAsync(model.Store)).ToInt();
            }

            var result = await AddAsync(model);
            if (!model.RegisterExts.IsNullOrEmpty())
            {
                // Extended rows take the key returned for the register, so this must follow
                // AddAsync(model).
                model.RegisterExts.Each(f => f.RegisterId = result.ToInt());
                await AddRangeAsync(model.RegisterExts);
            }

            uow.SaveChanges();

            // Fired Event_Created event.
            Event_Created?.Invoke(model, null);
            return result.ToInt();
        }

        /// <summary>
        /// Update Register.
        /// </summary>
        /// <param name="model">register model</param>
        /// <returns>Affected the number of register.</returns>
        public Int32 Update(RegisterModel model)
        {
            // Raise before event
            if (Event_UpdateBefore != null)
            {
                var cancelEvent = new System.ComponentModel.CancelEventArgs();
                // Fired Event_UpdateBefore event.
                Event_UpdateBefore(model, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    // Client code in event handler denies task, just return zero.
                    return 0;
                }
            }

            // Check for validation
            if (!IsValid(model)) { return 0; }

            if (model.NotNull())
            {
                _ = CheckUniqueConstraint(model, insertCase: false);
            }

            if (model.Store.NotNull())
            {
                _ = CheckUniqueConstraint(model.Store, insertCase: false);
            }

            var uow = _dataContext.CreateUnitOfWork();

            // Store and extended rows are modified before the register and saved in the same unit
            // of work. The returned count comes from the register's Modify alone.
            if (!model.Store.IsNullOrEmpty())
            {
                _ = Modify(model.Store);
            }
            if (!model.RegisterExts.IsNullOrEmpty())
            {
                _ = ModifyRange(model.RegisterExts);
            }

            var result = Modify(model);
            uow.SaveChanges();

            // Fired Event_Updated event.
            Event_Updated?.Invoke(model, null);
            return result;
        }

        /// <summary>
        /// Update Register
        /// </summary>
        /// <param name="model">register model</param>
        /// <returns>Affected the number of register.</returns>
        public async Task<Int32> UpdateAsync(RegisterModel model)
        {
            // Raise before event
            if (Event_UpdateBefore != null)
            {
                var cancelEvent = new System.ComponentModel.CancelEventArgs();
                // Fired Event_UpdateBefore event.
                Event_UpdateBefore(model, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    // Client code in event handler denies task, just return zero.
                    return 0;
                }
            }

            // Check for validation
            if (!IsValid(model))
            {
                return 0;
            }

            _ = await CheckUniqueConstraintAsync(model, insertCase: false);
            _ = await CheckUniqueConstraintAsync(model.Store, insertCase: false);

            var uow = _dataContext.CreateUnitOfWork();
            // Children are modified first, then the register, and everything is committed by the
            // single SaveChanges below.
            if (!model.Store.IsNullOrEmpty())
            {
                _ = await ModifyAsync(model.Store);
            }

            if (!model.RegisterExts.IsNullOrEmpty())
            {
                _ = await ModifyRangeAsync(model.RegisterExts);
            }

            // Only this result is returned, so changes to the store or extended rows are not
            // counted.
            var result = await ModifyAsync(model);
            uow.SaveChanges();

            // Fired Event_Updated event.
            Event_Updated?.Invoke(model, null);
            return result;
        }

        /// <summary>
        /// Delete Register.
        /// </summary>
        /// <param name="id">Current id register</param>
        /// <param name="bForce">Skip foreign key checks when true.</param>
        /// <returns>Affected the number of register.</returns>
        public Int32 Delete(Int32 id, bool bForce = false)
        {
            var model = GetById<RegisterModel>(id);

            Int32 result = 0;
            // An unknown id returns 0 without raising any event.
            if (model != null)
            {
                // Raise before event
                if (Event_DeleteBefore != null)
                {
                    var cancelEvent = new System.ComponentModel.CancelEventArgs();
                    // Fired Event_DeleteBefore event.
                    Event_DeleteBefore(model, cancelEvent);
                    if (cancelEvent.Cancel)
                    {
                        // Client code in event handler denies task, just return zero.
                        return 0;
                    }
                }

                // Foreign Key checked when not forced deleted
                if (!bForce)
                {
                    // These checks run only when not forced. The register is still the only row
                    // passed to Remove.
                    CheckForeignKeyConstraint<RegisterExtModel>(nameof(RegisterExtModel.RegisterId), model.Id);
                    CheckForeignKeyConstraint<TimeCardModel>(nameof(TimeCardModel.RegisterId), model.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();
                result = Remove(model);
                uow.SaveChanges();

                // Fired Event_Deleted event.
                Event_Deleted?.Invoke(model, null);
            }

            return result;
        }

        /// <summary>
        /// Delete Register
        /// </summary>
        /// <param name="id">Current id register</param>
        /// <param name="bForce">Skip foreign key checks when true.</param>
        /// <returns>Affected the number of register</returns>
        public async Task<Int32> DeleteAsync(Int32 id, bool bForce = false)
        {
            var model = await GetByIdAsync<RegisterModel>(id);

            Int32 result = 0;
            // An unknown id returns 0 and no delete events fire.
            if (model != null)
            {
                // Raise before event
                if (Event_DeleteBefore != null)
                {
                    var cancelEvent = new System.ComponentModel.CancelEventArgs();
                    // Fired Event_DeleteBefore event.
                    Event_DeleteBefore(model, cancelEvent);
                    if (cancelEvent.Cancel)
                    {
                        // Client code in event handler denies task, just return zero.
                        return 0;
                    }
                }

                // Foreign Key checked when not forced deleted
                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<RegisterExtModel>(nameof(RegisterExtModel.RegisterId), model.Id);
                    await CheckForeignKeyConstraintAsync<TimeCardModel>(nameof(TimeCardModel.RegisterId), model.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();
                result = await RemoveAsync(model);
                uow.SaveChanges();

                // Fired Event_Deleted event.
                Event_Deleted?.Invoke(model, null);
            }

            return result;
        }

        /// <summary>
        /// Delete Register.
        /// </summary>
        /// <param name="number">current number of register.</param>
        /// <param name="bForce">Skip foreign key checks when true.</param>
        /// <returns>Affected the number of register.</returns>
        public Int32 Delete(Int16 number, bool bForce = false)
        {
            // Number is not assumed unique here. Every register with this number is selected and
            // removed together, and the result counts them all.
            var strSqlQuery = SqlBuilder.SelectCommand<RegisterModel>($"{nameof(RegisterModel.Number)} = @{nameof(RegisterModel.Number)}");
            var models = GetBy<RegisterModel>(strSqlQuery,
                new
                {
                    Number = number
                });

            if (models == null)
            {
                return 0;
            }

            Int32 result = 0;
            // Raise before event
            if (Event_DeleteBefore != null)
            {
                var cancelEvent = new System.ComponentModel.CancelEventArgs();
                // Fired Event_DeleteBefore event.
                Event_DeleteBefore(models, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    // Client code in event handler denies task, just return zero.
                    return 0;
                }
            }

            // Foreign Key checked when not forced deleted
            if (!bForce)
            {
                CheckForeignKeyConstraint<RegisterExtModel, Int32>(nameof(RegisterExtModel.RegisterId),
                    models.Select(f => f.Id).ToList());
                CheckForeignKeyConstraint<TimeCardModel, Int32>(nameof(TimeCardModel.RegisterId),
                   models.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();
            // All matched registers are removed in one unit of work, so either all are saved or
            // none are.
            result = RemoveRange(models);
            uow.SaveChanges();

            // Fired Event_Deleted event.
            Event_Deleted?.Invoke(models, null);
            return result;
        }

        /// <summary>
        /// Delete Register
        /// </summary>
        /// <param name="number">current number of register</param>
        /// <param name="bForce">Skip foreign key checks when true.</param>
        /// <returns>Affected the number of register</returns>
        public async Task<Int32> DeleteAsync(Int16 number, bool bForce = false)
        {
            var strSqlQuery = SqlBuilder.SelectCommand<RegisterModel>($"{nameof(RegisterModel.Number)} = @{nameof(RegisterModel.Number)}");
            var models = await GetByAsync<RegisterModel>(strSqlQuery,
                new
                {
                    Number = number
                });

            if (models == null)
            {
                return 0;
            }

            // Raise before event
            if (Event_DeleteBefore != null)
            {
                var cancelEvent = new System.ComponentModel.CancelEventArgs();
                // Fired Event_DeleteBefore event.
                Event_DeleteBefore(models, cancelEvent);
                if (cancelEvent.Cancel)
                {
                    // Client code in event handler denies task, just return zero.
                    return 0;
                }
            }

            // Foreign Key checked when not forced deleted
            if (!bForce)
            {
                await CheckForeignKeyConstraintAsync<RegisterExtModel, Int32>(nameof(RegisterExtModel.RegisterId),
                   models.Select(f => f.Id).ToList());
                await CheckForeignKeyConstraintAsync<TimeCardModel, Int32>(nameof(TimeCardModel.RegisterId),
                   models.Select(f => f.Id).ToList());
            }

            var uow = _dataContext.CreateUnitOfWork();
            // Removes every register sharing the number and returns their count.
            var result = await RemoveRangeAsync(models);
            uow.SaveChanges();

            // Fired Event_Deleted event.
            Event_Deleted?.Invoke(models, null);
            return result;
        }

        /// <summary>
        /// Retrieves and loads register extended model.
        /// </summary>
        /// <param name="model">register model.</param>
        protected override void GetExtModel(RegisterModel model)
        {
            // Only the first extended row for the register is used for ExtModel and the property
            // collection, even when several rows share the RegisterId.
            var extModel = GetBy<RegisterExtModel, Int32>(
                    new[] { model.Id }, "RegisterID").FirstOrDefault();
            if (extModel != null)
            {
                model.ExtModel = extModel;
                model.ExtendedPropertyCollection = LoadExtendedProperties(extModel.XmlData);
            }
        }

        /// <summary>
        /// Retrieves and parses extended register to dictionary.
        /// </summary>
        /// <param name="xml">Extended data in xml format.</param>
        /// <returns>A key and pair dictionary.</returns>
        protected override Dictionary<string, string> LoadExtendedProperties(string xml)
        {
            var dictionary = new Dictionary<string, string>();
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                // Only direct children of the ExtendedData root become entries, keyed by element
                // name. A document with another root yields an empty dictionary. For example,
                // <ExtendedData><A>1</A><A>2</A></ExtendedData> gives A = "2", because a repeated
                // name overwrites the earlier value.
                foreach (XmlNode node in doc.SelectNodes("/ExtendedData/*"))
                {
                    var key = node.Name;
                    // InnerText joins the text of all nested elements, so a child with
                    // sub-elements is stored as one flattened string.
                    dictionary[key] = node.InnerText;
                }
                return dictionary;
            }
            catch
            {
                return dictionary;
            }
        }

        /// <summary>
        /// Determines whether the specified model is valid.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>True when the model and its related data are valid.</returns>
        private bool IsValid(RegisterModel model)
        {
            // Check for null parent model
            if (model.IsNullOrEmpty()) { return false; }

            // Check for register model is valid
            if (!ModelState(model).IsValidIfNoThrowException) { return false; }

            // Check for store model is valid
            if (!ModelState(model.Store).IsValidIfNoThrowException) { return false; }

            // Check for register extended models is valid
            if (!ModelState(model.RegisterExts).IsValidIfNoThrowException) { return false; }

            return true;
        }
    }
}

/*
 * Provides create, read, update and delete operations for item tax records, each in a synchronous
 * and an asynchronous form that follow the same steps. Reads can fill up to ten sale tax
 * properties from the TaxID01 to TaxID10 foreign keys. A single record does this with one lookup
 * per requested slot, and a search result with one batched lookup per slot. Writes run in a fixed
 * order: the matching before-event may cancel, IsValid checks the item tax and its sale taxes,
 * unique constraints are checked, then a unit of work is created, the change is applied,
 * SaveChanges is called and the after-event fires. Deletes check references from configuration
 * records unless forced.
 */
namespace MELDADEX.Store.Core.EntityFramework.Services
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Linq;
    using MELDADEX.Store.Core.EntityFramework.Extensions;
    using MELDADEX.Store.Core.EntityFramework.Models;
    using MELDADEX.Store.Core.EntityFramework.Common;
    using MELDADEX.Store.Core.EntityFramework.Enums;

    #endregion

    /// <summary>
    /// The service class for the <see cref="ItemTaxModel"/> model.
    /// </summary>
    public class ItemTaxService : BaseService
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemTaxService"/> class.
        /// </summary>
        public ItemTaxService()
        {	
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemTaxService"/> class.
        /// </summary>
        /// <param name="connectionString">Specify the connection string.</param>
        public ItemTaxService(string connectionString) : base (connectionString)
        {
        }

        #endregion

        #region Methods
		
		/// <summary>
        /// Returns the item tax model.
        /// </summary>
        /// <param name="id">The id.</param>
		/// <param name="includedObjects">Included objects in query.</param>
        /// <returns>The item tax model.</returns>
        public ItemTaxModel Get(int id, params RelatedItemTax[] includedObjects)
        {
            // The item tax is loaded first. If it is null, the include list is ignored and null is
            // returned, so callers must null-check before reading any SaleTax property.
            ItemTaxModel model = GetById<ItemTaxModel>(id);
            // Calling the method with only an id gives an empty params array, so Count() is zero
            // and the sale tax properties are left as loaded.
            if (model != null && includedObjects != null && includedObjects.Count() > 0)
            {
                // Each requested include issues its own lookup. Listing the same value twice loads
                // that sale tax twice, and the second result overwrites the first. Enum values
                // without a case here are skipped.
                foreach (RelatedItemTax includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        // Each case reads the foreign key with the same slot number, so SaleTax03
                        // uses TaxID03. It assigns whatever GetById returns, which is null when no
                        // sale tax has that id.
                        case RelatedItemTax.SaleTax01: model.SaleTax01 = GetById<SaleTaxModel>(model.TaxID01); break;
                        case RelatedItemTax.SaleTax02: model.SaleTax02 = GetById<SaleTaxModel>(model.TaxID02); break;
                        case RelatedItemTax.SaleTax03: model.SaleTax03 = GetById<SaleTaxModel>(model.TaxID03); break;
						case RelatedItemTax.SaleTax04: model.SaleTax04 = GetById<SaleTaxModel>(model.TaxID04); break;
						case RelatedItemTax.SaleTax05: model.SaleTax05 = GetById<SaleTaxModel>(model.TaxID05); break;
						case RelatedItemTax.SaleTax06: model.SaleTax06 = GetById<SaleTaxModel>(model.TaxID06); break;
						case RelatedItemTax.SaleTax07: model.SaleTax07 = GetById<SaleTaxModel>(model.TaxID07); break;
						case RelatedItemTax.SaleTax08: model.SaleTax08 = GetById<SaleTaxModel>(model.TaxID08); break;
						case RelatedItemTax.SaleTax09: model.SaleTax09 = GetById<SaleTaxModel>(model.TaxID09); break;
						case RelatedItemTax.SaleTax10: model.SaleTax10 = GetById<SaleTaxModel>(model.TaxID10); break;
					}
                }
            }
            // The same instance is returned with only the requested slots filled; the other
            // SaleTax properties keep the values the load gave them.
            return model;
        }

        /// <summary>
        /// Returns the item tax model.
        /// </summary>
        /// <param name="id">The id.</param>
		/// <param name="includedObjects">Included objects in query.</param>
        /// <returns>The item tax model.</returns>
        public async Task<ItemTaxModel> GetAsync(int id, params RelatedItemTax[] includedObjects)
        {
            // Follows the same steps as Get. Each lookup is awaited in turn, so the includes load
            // one after another, not concurrently.
            ItemTaxModel model = await GetByIdAsync<ItemTaxModel>(id);
            // The include list is skipped on a null model, as in Get.
            if (model != null && includedObjects != null && includedObjects.Count() > 0)
            {
                foreach (RelatedItemTax includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        // The slot numbers of the property and the key must match, as in Get. A
                        // mismatch here would attach the wrong sale tax without any error.
                        case RelatedItemTax.SaleTax01: model.SaleTax01 = await GetByIdAsync<SaleTaxModel>(model.TaxID01); break;
                        case RelatedItemTax.SaleTax02: model.SaleTax02 = await GetByIdAsync<SaleTaxModel>(model.TaxID02); break;
                        case RelatedItemTax.SaleTax03: model.SaleTax03 = await GetByIdAsync<SaleTaxModel>(model.TaxID03); break;
						case RelatedItemTax.SaleTax04: model.SaleTax04 = await GetByIdAsync<SaleTaxModel>(model.TaxID04); break;
						case RelatedItemTax.SaleTax05: model.SaleTax05 = await GetByIdAsync<SaleTaxModel>(model.TaxID05); break;
						case RelatedItemTax.SaleTax06: model.SaleTax06 = await GetByIdAsync<SaleTaxModel>(model.TaxID06); break;
						case RelatedItemTax.SaleTax07: model.SaleTax07 = await GetByIdAsync<SaleTaxModel>(model.TaxID07); break;
						case RelatedItemTax.SaleTax08: model.SaleTax08 = await GetByIdAsync<SaleTaxModel>(model.TaxID08); break;
						case RelatedItemTax.SaleTax09: model.SaleTax09 = await GetByIdAsync<SaleTaxModel>(model.TaxID09); break;
						case RelatedItemTax.SaleTax10: model.SaleTax10 = await GetByIdAsync<SaleTaxModel>(model.TaxID10); break;
					}
                }
            }
            return model;
        }

        /// <summary>
        /// Returns a list of item tax models.
        /// </summary>
        /// <param name="criteriaSearch">The criteria search.</param>
		/// <param name="includedObjects">Included objects in query.</param>
        /// <returns>A list of item tax models.</returns>
        public IList<ItemTaxModel> GetMulti(string criteriaSearch, params RelatedItemTax[] includedObjects)
        {
            // Code and Description are both bound to the same search text, and a row matches if
            // either column does. The text goes to LIKE unchanged, so the caller supplies any % or
            // _ wildcards. Without them, only whole column values match.
            string sqlCommand = SqlBuilder.SelectCommand<ItemTaxModel>("Code LIKE @Code OR Description LIKE @Description");
            // The search text is not concatenated into the command; it travels as the @Code and
            // @Description values named by the anonymous object.
            IList<ItemTaxModel> models = GetBy<ItemTaxModel>(sqlCommand, new { Code = criteriaSearch, Description = criteriaSearch }, System.Data.CommandType.Text);
            // Includes are resolved only for a non-null, non-empty result with at least one
            // include requested. In every other case the list is returned as the query produced
            // it.
            if (models != null && models.Count() > 0 && includedObjects != null && includedObjects.Count() > 0)
            {
                // Each requested slot costs one batched lookup for the whole result instead of one
                // lookup per row.
                foreach (RelatedItemTax includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        // The local list in each case has its own name because all sections of a
                        // switch share one declaration scope. Reusing saleTaxes01 in another case
                        // would not compile.
                        case RelatedItemTax.SaleTax01:
                            // GroupBy followed by Select of the key yields the distinct TaxID01
                            // values. For example, rows with TaxID01 of 3, 3 and 7 give the array
                            // [3, 7], and one GetById call fetches both sale taxes.
                            IList<SaleTaxModel> saleTaxes01 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID01).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                // Each row is matched back by Id with a linear FirstOrDefault
                                // search, so a row whose key has no loaded sale tax gets null.
                                // Rows that share a key receive the same SaleTaxModel instance, so
                                // changing it through one row changes it for all of them.
                                model.SaleTax01 = saleTaxes01.FirstOrDefault(f => f.Id == model.TaxID01);
                            }
                            break;
                        // Slots 02 to 10 repeat the slot 01 pattern with their own key and
                        // property. A change to one case needs the same change in the others and
                        // in GetMultiAsync.
                        case RelatedItemTax.SaleTax02:
                            IList<SaleTaxModel> saleTaxes02 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID02).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax02 = saleTaxes02.FirstOrDefault(f => f.Id == model.TaxID02);
                            }
                            break;
                        case RelatedItemTax.SaleTax03:
                            IList<SaleTaxModel> saleTaxes03 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID03).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax03 = saleTaxes03.FirstOrDefault(f => f.Id == model.TaxID03);
                            }
                            break;
						// Slot 04 onward follows the same distinct-key, single-lookup, match-by-Id
						// steps as slot 01.
						case RelatedItemTax.SaleTax04:
                            IList<SaleTaxModel> saleTaxes04 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID04).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax04 = saleTaxes04.FirstOrDefault(f => f.Id == model.TaxID04);
                            }
                            break;
						case RelatedItemTax.SaleTax05:
                            IList<SaleTaxModel> saleTaxes05 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID05).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax05 = saleTaxes05.FirstOrDefault(f => f.Id == model.TaxID05);
                            }
                            break;
						case RelatedItemTax.SaleTax06:
                            IList<SaleTaxModel> saleTaxes06 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID06).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax06 = saleTaxes06.FirstOrDefault(f => f.Id == model.TaxID06);
                            }
                            break;
						case RelatedItemTax.SaleTax07:
                            IList<SaleTaxModel> saleTaxes07 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID07).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax07 = saleTaxes07.FirstOrDefault(f => f.Id == model.TaxID07);
                            }
                            break;
						case RelatedItemTax.SaleTax08:
                            IList<SaleTaxModel> saleTaxes08 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID08).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax08 = saleTaxes08.FirstOrDefault(f => f.Id == model.TaxID08);
                            }
                            break;
						case RelatedItemTax.SaleTax09:
                            IList<SaleTaxModel> saleTaxes09 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID09).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax09 = saleTaxes09.FirstOrDefault(f => f.Id == model.TaxID09);
                            }
                            break;
						// The last slot; a new slot would need an enum value, a case here and
						// matching cases in Get, GetAsync, GetMultiAsync, Create, Update and
						// IsValid.
						case RelatedItemTax.SaleTax10:
                            IList<SaleTaxModel> saleTaxes10 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID10).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax10 = saleTaxes10.FirstOrDefault(f => f.Id == model.TaxID10);
                            }
                            break;
					}
                }
            }
            // Rows come back in the order the query returned them; including sale taxes only sets
            // properties and never filters or reorders rows.
            return models;
        }

        /// <summary>
        /// Returns a list of item tax models.
        /// </summary>
        /// <param name="criteriaSearch">The criteria search.</param>
		/// <param name="includedObjects">Included objects in query.</param>
        /// <returns>A list of item tax models.</returns>
        public async Task<IList<ItemTaxModel>> GetMultiAsync(string criteriaSearch, params RelatedItemTax[] includedObjects)
        {
            // Builds the same command as GetMulti, so the search text has the same LIKE behaviour.
            string sqlCommand = SqlBuilder.SelectCommand<ItemTaxModel>("Code LIKE @Code OR Description LIKE @Description");
            // The search is awaited. The batched sale tax lookups in the cases below follow
            // GetMulti case for case.
            IList<ItemTaxModel> models = await GetByAsync<ItemTaxModel>(sqlCommand, new { Code = criteriaSearch, Description = criteriaSearch }, System.Data.CommandType.Text);
            if (models != null && models.Count() > 0 && includedObjects != null && includedObjects.Count() > 0)
            {
                foreach (RelatedItemTax includedObject in includedObjects)
                {
                    switch (includedObject)
                    {
                        case RelatedItemTax.SaleTax01:
                            // Distinct TaxID01 keys are fetched in one call and matched back to
                            // each row by Id; for example, 3, 3 and 7 give [3, 7].
                            IList<SaleTaxModel> saleTaxes01 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID01).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax01 = saleTaxes01.FirstOrDefault(f => f.Id == model.TaxID01);
                            }
                            break;
                        case RelatedItemTax.SaleTax02:
                            // Each remaining slot uses its own key and property, mirroring the
                            // cases in GetMulti.
                            IList<SaleTaxModel> saleTaxes02 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID02).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax02 = saleTaxes02.FirstOrDefault(f => f.Id == model.TaxID02);
                            }
                            break;
                        case RelatedItemTax.SaleTax03:
                            IList<SaleTaxModel> saleTaxes03 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID03).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax03 = saleTaxes03.FirstOrDefault(f => f.Id == model.TaxID03);
                            }
                            break;
						case RelatedItemTax.SaleTax04:
                            IList<SaleTaxModel> saleTaxes04 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID04).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax04 = saleTaxes04.FirstOrDefault(f => f.Id == model.TaxID04);
                            }
                            break;
						case RelatedItemTax.SaleTax05:
                            IList<SaleTaxModel> saleTaxes05 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID05).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax05 = saleTaxes05.FirstOrDefault(f => f.Id == model.TaxID05);
                            }
                            break;
						case RelatedItemTax.SaleTax06:
                            IList<SaleTaxModel> saleTaxes06 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID06).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax06 = saleTaxes06.FirstOrDefault(f => f.Id == model.TaxID06);
                            }
                            break;
						case RelatedItemTax.SaleTax07:
                            IList<SaleTaxModel> saleTaxes07 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID07).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax07 = saleTaxes07.FirstOrDefault(f => f.Id == model.TaxID07);
                            }
                            break;
						case RelatedItemTax.SaleTax08:
                            IList<SaleTaxModel> saleTaxes08 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID08).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax08 = saleTaxes08.FirstOrDefault(f => f.Id == model.TaxID08);
                            }
                            break;
						case RelatedItemTax.SaleTax09:
                            IList<SaleTaxModel> saleTaxes09 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID09).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax09 = saleTaxes09.FirstOrDefault(f => f.Id == model.TaxID09);
                            }
                            break;
						case RelatedItemTax.SaleTax10:
                            IList<SaleTaxModel> saleTaxes10 = GetById<SaleTaxModel>(models.GroupBy(f => f.TaxID10).Select(f => f.Key).ToArray());
                            foreach (ItemTaxModel model in models)
                            {
                                model.SaleTax10 = saleTaxes10.FirstOrDefault(f => f.Id == model.TaxID10);
                            }
                            break;
					}
                }
            }
            return models;
        }

        /// <summary>
        /// Creates a new item tax.
        /// </summary>
        /// <param name="model">The item tax model.</param>
        /// <returns>The id of the new item tax if it is created successfully; otherwise, 0.</returns>
        public int Create(ItemTaxModel model)
        {
            // Handlers get the model as sender and can set Cancel. A cancelled create returns 0,
            // the same value as failed validation, so the result cannot tell the two apart.
            if (Event_CreateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel) return 0;
            }    
            // Validation runs after the before-event, so a handler can change the model before it
            // is checked.
            if(!IsValid(model)) return 0;	
			
			// Unique constraints are checked with true here and false in Update. Their results are
			// not read, so these checks affect the flow only through what the calls themselves do.
			if(Check.NotNull<ItemTaxModel>(model)) CheckUniqueConstraint<ItemTaxModel>(model, true);			
			// Only sale taxes attached to the model are checked for uniqueness, matching the set
			// that is inserted further down.
			if(Check.NotNull<SaleTaxModel>(model.SaleTax01)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax01, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax02)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax02, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax03)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax03, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax04)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax04, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax05)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax05, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax06)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax06, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax07)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax07, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax08)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax08, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax09)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax09, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax10)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax10, true);
            
            // The unit of work is created before the sale tax and item tax adds. SaveChanges is
            // called only after all of them.
            DataContext.IUnitOfWork uow = this._dataContext.CreateUnitOfWork();
			
			// Each attached sale tax is added before the item tax so its new id can fill the
			// matching foreign key. If SaleTax02 is set and Add returns 15, TaxID02 becomes 15,
			// overwriting any value the caller set. A slot with a null sale tax keeps its existing
			// TaxIDxx.
			if(model.SaleTax01 != null) model.TaxID01 = Add<SaleTaxModel>(model.SaleTax01).ToInt();
			if(model.SaleTax02 != null) model.TaxID02 = Add<SaleTaxModel>(model.SaleTax02).ToInt();
			if(model.SaleTax03 != null) model.TaxID03 = Add<SaleTaxModel>(model.SaleTax03).ToInt();
			if(model.SaleTax04 != null) model.TaxID04 = Add<SaleTaxModel>(model.SaleTax04).ToInt();
			if(model.SaleTax05 != null) model.TaxID05 = Add<SaleTaxModel>(model.SaleTax05).ToInt();
			if(model.SaleTax06 != null) model.TaxID06 = Add<SaleTaxModel>(model.SaleTax06).ToInt();
			if(model.SaleTax07 != null) model.TaxID07 = Add<SaleTaxModel>(model.SaleTax07).ToInt();
			if(model.SaleTax08 != null) model.TaxID08 = Add<SaleTaxModel>(model.SaleTax08).ToInt();
			if(model.SaleTax09 != null) model.TaxID09 = Add<SaleTaxModel>(model.SaleTax09).ToInt();
			if(model.SaleTax10 != null) model.TaxID10 = Add<SaleTaxModel>(model.SaleTax10).ToInt();
			
			// The item tax is added last, after every attached sale tax has written its id into
			// the foreign key.
			object id = Add<ItemTaxModel>(model);
            uow.SaveChanges();
            // The after-event receives the model, now carrying the assigned foreign keys, with
            // null event args.
            if (Event_Created != null) Event_Created(model, null);
            // The object id returned by Add is converted with ToInt for the result.
            return id.ToInt();
        }
        
        /// <summary>
        /// Creates a new item tax.
        /// </summary>
        /// <param name="model">The item tax model.</param>
        /// <returns>The id of the new item tax if it is created successfully; otherwise, 0.</returns>
        public async Task<int> CreateAsync(ItemTaxModel model)
        {
            // Follows the same sequence as Create; a cancelled create returns 0.
            if (Event_CreateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_CreateBefore(model, e);
                if (e.Cancel) return 0;
            }    
            // Invalid models return 0 before any uniqueness check or insert.
            if(!IsValid(model)) return 0;	
			
			// Uniqueness checks are awaited one at a time, in the same slot order as Create.
			if(Check.NotNull<ItemTaxModel>(model)) await CheckUniqueConstraintAsync<ItemTaxModel>(model, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax01)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax01, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax02)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax02, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax03)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax03, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax04)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax04, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax05)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax05, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax06)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax06, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax07)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax07, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax08)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax08, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax09)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax09, true);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax10)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax10, true);
            
            // The unit of work spans the awaited adds below and is saved only after the item tax
            // add.
            DataContext.IUnitOfWork uow = this._dataContext.CreateUnitOfWork();
			
			// AddAsync is awaited inside the parentheses so that ToInt applies to the returned id
			// rather than to the task.
			if(model.SaleTax01 != null) model.TaxID01 = (await AddAsync<SaleTaxModel>(model.SaleTax01)).ToInt();
			if(model.SaleTax02 != null) model.TaxID02 = (await AddAsync<SaleTaxModel>(model.SaleTax02)).ToInt();
			if(model.SaleTax03 != null) model.TaxID03 = (await AddAsync<SaleTaxModel>(model.SaleTax03)).ToInt();
			if(model.SaleTax04 != null) model.TaxID04 = (await AddAsync<SaleTaxModel>(model.SaleTax04)).ToInt();
			if(model.SaleTax05 != null) model.TaxID05 = (await AddAsync<SaleTaxModel>(model.SaleTax05)).ToInt();
			if(model.SaleTax06 != null) model.TaxID06 = (await AddAsync<SaleTaxModel>(model.SaleTax06)).ToInt();
			if(model.SaleTax07 != null) model.TaxID07 = (await AddAsync<SaleTaxModel>(model.SaleTax07)).ToInt();
			if(model.SaleTax08 != null) model.TaxID08 = (await AddAsync<SaleTaxModel>(model.SaleTax08)).ToInt();
			if(model.SaleTax09 != null) model.TaxID09 = (await AddAsync<SaleTaxModel>(model.SaleTax09)).ToInt();
			if(model.SaleTax10 != null) model.TaxID10 = (await AddAsync<SaleTaxModel>(model.SaleTax10)).ToInt();
			
			// The item tax is added only after every attached sale tax has filled its foreign key,
			// as in Create.
			object id = await AddAsync<ItemTaxModel>(model);
            uow.SaveChanges();
            // The after-event gets the model with its assigned keys and null event args.
            if (Event_Created != null) Event_Created(model, null);
            return id.ToInt();
        }

        /// <summary>
        /// Updates an existing item tax.
        /// </summary>
        /// <param name="model">The item tax model.</param>
        /// <returns>1 if the item tax is updated successfully; otherwise, 0.</returns>
        public int Update(ItemTaxModel model)
        {
            // A cancelled or invalid update returns 0, the documented failure value.
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel) return 0;
            }         
            // Validation also covers the attached sale taxes, even though Update does not write
            // them.
            if(!IsValid(model)) return 0;
			
			// Uniqueness is checked with false here, in contrast to true on create.
			if(Check.NotNull<ItemTaxModel>(model)) CheckUniqueConstraint<ItemTaxModel>(model, false);
            // Attached sale taxes are checked but, unlike in Create, not written. Only the item
            // tax goes to Modify, and its TaxIDxx values are saved as they stand on the model.
            if(Check.NotNull<SaleTaxModel>(model.SaleTax01)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax01, false);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax02)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax02, false);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax03)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax03, false);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax04)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax04, false);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax05)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax05, false);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax06)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax06, false);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax07)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax07, false);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax08)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax08, false);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax09)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax09, false);
            if(Check.NotNull<SaleTaxModel>(model.SaleTax10)) CheckUniqueConstraint<SaleTaxModel>(model.SaleTax10, false);
            
            // The unit of work wraps only the single Modify call and is saved right after it.
            DataContext.IUnitOfWork uow = this._dataContext.CreateUnitOfWork();
            // The result of Modify is returned unchanged.
            int result = Modify<ItemTaxModel>(model);
            uow.SaveChanges();
            if (Event_Updated != null) Event_Updated(model, null);
            return result;
        }

        /// <summary>
        /// Updates an existing item tax.
        /// </summary>
        /// <param name="model">The item tax model.</param>
        /// <returns>1 if the item tax is updated successfully; otherwise, 0.</returns>
        public async Task<int> UpdateAsync(ItemTaxModel model)
        {
            // The same cancel, validate, check and modify order as Update, with each check
            // awaited.
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_UpdateBefore(model, e);
                if (e.Cancel) return 0;
            }         
            if(!IsValid(model)) return 0;
			
            // Uses the false flag, matching Update.
            if (Check.NotNull<ItemTaxModel>(model)) await CheckUniqueConstraintAsync<ItemTaxModel>(model, false);
            if (Check.NotNull<SaleTaxModel>(model.SaleTax01)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax01, false);
            if (Check.NotNull<SaleTaxModel>(model.SaleTax02)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax02, false);
            if (Check.NotNull<SaleTaxModel>(model.SaleTax03)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax03, false);
            if (Check.NotNull<SaleTaxModel>(model.SaleTax04)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax04, false);
            if (Check.NotNull<SaleTaxModel>(model.SaleTax05)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax05, false);
            if (Check.NotNull<SaleTaxModel>(model.SaleTax06)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax06, false);
            if (Check.NotNull<SaleTaxModel>(model.SaleTax07)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax07, false);
            if (Check.NotNull<SaleTaxModel>(model.SaleTax08)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax08, false);
            if (Check.NotNull<SaleTaxModel>(model.SaleTax09)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax09, false);
            if (Check.NotNull<SaleTaxModel>(model.SaleTax10)) await CheckUniqueConstraintAsync<SaleTaxModel>(model.SaleTax10, false);
            
            DataContext.IUnitOfWork uow = this._dataContext.CreateUnitOfWork();
            // Only the item tax is modified; attached sale taxes stay as they are in the store.
            int result = await ModifyAsync<ItemTaxModel>(model);
            uow.SaveChanges();
            if (Event_Updated != null) Event_Updated(model, null);
            return result;
        }

        /// <summary>
        /// Deletes an existing item tax.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="bForce">Specify whether to force the system to delete this model regardless of the foreign key constraints.</param>
        /// <returns>1 if the item tax is deleted successfully; otherwise, 0.</returns>
        public int Delete(int id, bool bForce = false)
        {
            // The record is loaded first. A missing id returns 0 before any event fires.
            ItemTaxModel model = GetById<ItemTaxModel>(id);
            int result = 0;
            if (model != null)
            {
                // The before-event is raised only after the record is found, with the loaded model
                // as sender.
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel) return 0;
                }
                // Unless forced, configuration records that reference this item tax through their
                // ItemTaxId column are checked before removal. Passing bForce as true skips that
                // check.
                if(!bForce) CheckForeignKeyConstraint<ConfigurationModel>("ItemTaxId", model.Id);
                DataContext.IUnitOfWork uow = this._dataContext.CreateUnitOfWork();
                // Only the item tax row is removed. The sale taxes named by its TaxIDxx keys are
                // left in place.
                result = Remove<ItemTaxModel>(model);
                uow.SaveChanges();
                // The after-event receives the removed model with null event args.
                if (Event_Deleted != null) Event_Deleted(model, null);
            }
            return result;
        }

        /// <summary>
        /// Deletes an existing item tax.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="bForce">Specify whether to force the system to delete this model regardless of the foreign key constraints.</param>
        /// <returns>1 if the item tax is deleted successfully; otherwise, 0.</returns>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            // Same flow as Delete by id, with each data call awaited.
            ItemTaxModel model = await GetByIdAsync<ItemTaxModel>(id);
            int result = 0;
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    Event_DeleteBefore(model, e);
                    if (e.Cancel) return 0;
                }
                // The configuration reference check is skipped when forced, as in Delete.
                if (!bForce) await CheckForeignKeyConstraintAsync<ConfigurationModel>("ItemTaxId", model.Id);
                DataContext.IUnitOfWork uow = this._dataContext.CreateUnitOfWork();
                // The result of RemoveAsync is returned.
                result = await RemoveAsync<ItemTaxModel>(model);
                uow.SaveChanges();
                if (Event_Deleted != null) Event_Deleted(model, null);
            }
            return result;
        }
        
        /// <summary>
        /// Deletes the item taxs in group.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="bForce">Specify whether to force the system to delete this model regardless of the foreign key constraints.</param>
        /// <returns>row count if the item taxs are deleted successfully; otherwise, 0.</returns>
        public int Delete(string code, bool bForce = false)
        {
            // Code is matched with equality, not LIKE, so only rows whose Code equals the argument
            // exactly are selected.
            string sqlCommand = SqlBuilder.SelectCommand<ItemTaxModel>("Code = @Code");
            IList<ItemTaxModel> models = GetBy<ItemTaxModel>(sqlCommand, new {Code = code}, System.Data.CommandType.Text);
            // A null list returns 0. An empty list continues, so both events fire with an empty
            // list and RemoveRange receives no rows.
            if (models == null) return 0;
            int result = 0;
            if (Event_DeleteBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                // Here the sender is the whole list rather than a single model. Handlers shared
                // with the id overload must accept both shapes.
                Event_DeleteBefore(models, e);
                if (e.Cancel) return 0;
            }
            // All selected ids are checked in one call against the ItemTaxId column of
            // configuration records.
            if (!bForce) CheckForeignKeyConstraint<ConfigurationModel, int>("ItemTaxId", models.Select(f => f.Id).ToList());
            DataContext.IUnitOfWork uow = this._dataContext.CreateUnitOfWork();
            // The returned count comes from RemoveRange; the after-event again gets the whole
            // list.
            result = RemoveRange<ItemTaxModel>(models);
            uow.SaveChanges();
            if (Event_Deleted != null) Event_Deleted(models, null);
            return result;
        }
        
        /// <summary>
        /// Deletes the item taxs in group.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="bForce">Specify whether to force the system to delete this model regardless of the foreign key constraints.</param>
        /// <returns>row count if the item taxs are deleted successfully; otherwise, 0.</returns>
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
            // Uses the same equality match on Code as the synchronous overload.
            string sqlCommand = SqlBuilder.SelectCommand<ItemTaxModel>("Code = @Code");
            IList<ItemTaxModel> models = await GetByAsync<ItemTaxModel>(sqlCommand, new {Code = code}, System.Data.CommandType.Text);
            // A null list returns 0, while an empty list proceeds, as in Delete by code.
            if (models == null) return 0;
            if (Event_DeleteBefore != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                Event_DeleteBefore(models, e);
                if (e.Cancel) return 0;
            }
            // All ids are checked together unless forced.
            if (!bForce) await CheckForeignKeyConstraintAsync<ConfigurationModel, int>("ItemTaxId", models.Select(f => f.Id).ToList());        
            DataContext.IUnitOfWork uow = this._dataContext.CreateUnitOfWork();
            // The result of RemoveRangeAsync is the value returned.
            int result = await RemoveRangeAsync<ItemTaxModel>(models);
            uow.SaveChanges();
            if (Event_Deleted != null) Event_Deleted(models, null);
            return result;
        }

        /// <summary>
        /// Returns false at the first failing check, in the order item tax first, then slots 01 to
        /// 10.
        /// </summary>
        private bool IsValid(ItemTaxModel model)
        {
            // The model must pass IsNullOrEmpty before ModelState is consulted for it or its sale
            // taxes.
            if (ValidationExtension.IsNullOrEmpty<ItemTaxModel>(model)) return false;
            
			// A false IsValidIfNoThrowException stops validation, so later slots are not examined.
			if (!ModelState<ItemTaxModel>(model).IsValidIfNoThrowException) return false;			
			// ModelState is called for every slot, including slots whose SaleTax property is null.
			// Its handling of null therefore decides whether an item tax without attached sale
			// taxes passes.
			if (!ModelState<SaleTaxModel>(model.SaleTax01).IsValidIfNoThrowException) return false;
			if (!ModelState<SaleTaxModel>(model.SaleTax02).IsValidIfNoThrowException) return false;
			if (!ModelState<SaleTaxModel>(model.SaleTax03).IsValidIfNoThrowException) return false;
			if (!ModelState<SaleTaxModel>(model.SaleTax04).IsValidIfNoThrowException) return false;
			if (!ModelState<SaleTaxModel>(model.SaleTax05).IsValidIfNoThrowException) return false;
			if (!ModelState<SaleTaxModel>(model.SaleTax06).IsValidIfNoThrowException) return false;
			if (!ModelState<SaleTaxModel>(model.SaleTax07).IsValidIfNoThrowException) return false;
			if (!ModelState<SaleTaxModel>(model.SaleTax08).IsValidIfNoThrowException) return false;
			if (!ModelState<SaleTaxModel>(model.SaleTax09).IsValidIfNoThrowException) return false;
			if (!ModelState<SaleTaxModel>(model.SaleTax10).IsValidIfNoThrowException) return false;		
            return true;
        }

        #endregion		
    }
}

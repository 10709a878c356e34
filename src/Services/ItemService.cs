/*
 * Loads, creates, updates and deletes item records together with the records they reference and
 * the rows that point back at them, in blocking and task-based forms. Reads fetch the item first
 * and then, for each requested RelatedItem value, run one more query per relation. In the list
 * methods that query covers every found item and its rows are matched back by id. Writes run in a
 * fixed order: a cancellable before-event, then IsValid, then uniqueness or foreign-key checks,
 * then a unit of work from _dataContext. Inside it come the adds, modifies or removes, then
 * SaveChanges, then the after-event.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using MELDADEX.Store.Core.EntityFramework.Models.ExtModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Handles item related business logic
    /// </summary>
    public class ItemService : BaseService<ItemModel>
    {
        #region Constructor
        /// <summary>
        /// Implicit constructor.
        /// </summary>
        public ItemService()
        {
        }

        /// <summary>
        /// Expicit contructor by passing connection to database.
        /// </summary>
        /// <param name="connectionString">Database connection's string.</param>
        public ItemService(string connectionString)
            : base(connectionString)
        {
        }
        #endregion

        #region Functions

        #region Normal sychronous methods
        /// <summary>
        /// Gets record by id from database.
        /// </summary>
        /// <param name="id">Id of wanted record.</param>
        /// <param name="includedObjects">Related models which want to include to gets.</param>
        /// <returns>Record object.</returns>
        public ItemModel Get(int id, params RelatedItem[] includedObjects)
        {
            // Loads the item alone first. Every include below reads a key or the Id already on
            // this model, so the item has to be loaded before any related object can be fetched.
            ItemModel model = GetById<ItemModel>(id);

            // When no item comes back, null is returned and includedObjects is ignored, so callers
            // must check for null before reading related properties.
            if (model != null)
            {
                // Each value in includedObjects is handled in the order given. A value listed
                // twice is fetched twice, and the second result replaces the first. Values without
                // a case below are passed over, since the switch has no default. With no values
                // passed, only the bare item is returned.
                foreach (RelatedItem relatedItem in includedObjects)
                {
                    switch (relatedItem)
                    {
                        case RelatedItem.Tax:
                            {
                                // Reference relations use the foreign key stored on the item, one
                                // call each. This covers tax, category, supplier, quantity
                                // discount, tender, message and department. The result replaces
                                // whatever the property held before, even if the lookup finds
                                // nothing.
                                model.ItemTax = GetById<ItemTaxModel>(model.ItemTaxID);
                                break;
                            }
                        case RelatedItem.Category:
                            {
                                model.Category = GetById<CategoryModel>(model.CategoryId);
                                break;
                            }
                        case RelatedItem.Supplier:
                            {
                                model.Supplier = GetById<SupplierModel>(model.SupplierId);
                                break;
                            }
                        case RelatedItem.QuantityDiscount:
                            {
                                model.QuantityDiscount = GetById<QuantityDiscountModel>(model.QuantityDiscountId);
                                break;
                            }
                        case RelatedItem.Tender:
                            {
                                model.Tender = GetById<TenderModel>(model.TenderId);
                                break;
                            }
                        case RelatedItem.Message:
                            {
                                model.Message = GetById<MessageModel>(model.MessageId);
                                break;
                            }
                        case RelatedItem.Department:
                            {
                                model.Department = GetById<DepartmentModel>(model.DepartmentId);
                                break;
                            }
                        case RelatedItem.ItemClassComponents:
                            {
                                // Child collections go the other way. The item's own Id is wrapped
                                // in a one-element array and matched against the named column of
                                // the child rows, here ItemID. The list methods pass many ids
                                // through the same GetBy call instead.
                                model.CompositeItemComponents = GetBy<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, int>(new[] { model.Id }, "ItemID");
                                break;
                            }
                        case RelatedItem.Aliases:
                            {
                                // Aliases come back as a list for this one item and replace any
                                // aliases already attached to the model.
                                model.Aliases = GetBy<ItemModel.AliasModel, int>(new[] { model.Id }, "ItemID");
                                break;
                            }
                        case RelatedItem.Kits:
                            {
                                // Kit rows hold the item in their KitItemID column, not ItemID, so
                                // that column name is passed instead.
                                model.Kits = GetBy<KitModel, int>(new[] { model.Id }, "KitItemID");
                                break;
                            }
                        case RelatedItem.Substitutes:
                            {
                                // Substitute rows are loaded first because SubstituteItems is
                                // built from them on the next line.
                                model.Substitutes = GetBy<ItemModel.SubstituteModel, int>(new[] { model.Id }, "ItemID");
                                // SubstituteItems takes each loaded row's Item, so it has one
                                // entry per substitute row, in the same order as Substitutes. It
                                // holds whatever Item carries as returned by GetBy.
                                model.SubstituteItems = model.Substitutes.Select(f => f.Item).ToList();
                                break;
                            }
                        case RelatedItem.SupplierLists:
                            {
                                // Supplied-item rows are matched on the ItemId column. Each row is
                                // then projected to its Supplier into Suppliers, one entry per
                                // row, so the two lists line up index for index.
                                model.SupplierLists = GetBy<SuppliedItemModel, int>(new[] { model.Id }, "ItemId");
                                model.Suppliers = model.SupplierLists.Select(f => f.Supplier).ToList();
                                break;
                            }
                        case RelatedItem.ItemExt:
                            // GetExtModel fills ExtModel and the parsed extended properties
                            // directly on this same object rather than returning a value.
                            GetExtModel(model);
                            break;
                        case RelatedItem.ItemValueLogList:
                            // Value log rows are matched on ItemID and replace ItemValueLogList as
                            // a whole.
                            model.ItemValueLogList = GetBy<ItemValueLogModel, int>(new[] { model.Id }, "ItemID");
                            break;
                    }
                }
            }

            // The same object loaded at the start is returned, now carrying the requested
            // relations.
            return model;
        }

        /// <summary>
        /// Gets record set by search condition.
        /// </summary>
        /// <param name="criteriaSearch">Serach condition.</param>
        /// <param name="includedObjects">Related models which want to include to gets.</param>
        /// <returns>Record set.</returns>
        public IList<ItemModel> GetMulti(string criteriaSearch, params RelatedItem[] includedObjects)
        {
            // Builds a select over the item records that matches either the lookup code or the
            // description against the same text. Both placeholders are bound to criteriaSearch
            // unchanged, so any wildcard must come from the caller. For example, "AB%" matches
            // codes or descriptions starting with AB, while "AB" alone matches only an exact AB.
            string strSql = SqlBuilder.SelectCommand<ItemModel>($"ItemLookupCode LIKE @ItemLookupCode OR Description LIKE @Description");
            // The SQL runs as plain text. The anonymous object's property names match the
            // @ItemLookupCode and @Description placeholders, which is how the two values are
            // bound.
            IList<ItemModel> models = GetBy<ItemModel>(strSql, new { ItemLookupCode = criteriaSearch, Description = criteriaSearch }, CommandType.Text);
            // When the search returns null or no rows, no related data is requested and that same
            // null or empty result is returned.
            if (models != null && models.Count > 0)
            {
                // Unlike Get, each include here runs a single query for the whole result set and
                // then hands the rows out in memory. There are no ItemExt or ItemValueLogList
                // cases, so asking for them leaves those properties unset.
                foreach (RelatedItem relatedItem in includedObjects)
                {
                    switch (relatedItem)
                    {
                        case RelatedItem.Tax:
                            {
                                // Grouping by ItemTaxID and taking the keys yields each distinct
                                // tax id once. Items with tax ids 3, 3 and 5 produce the array [3,
                                // 5], so both taxes arrive in one call.
                                IList<ItemTaxModel> itemTaxs = GetById<ItemTaxModel>(models.GroupBy(f => f.ItemTaxID).Select(f => f.Key).ToArray());
                                // If the batch call returns null, every item keeps the ItemTax it
                                // already had. Otherwise every item is assigned, and an item whose
                                // tax id is not among the returned rows gets null from
                                // FirstOrDefault.
                                if (itemTaxs != null)
                                {
                                    foreach (var item in models)
                                    {
                                        // FirstOrDefault scans the loaded list once per item. With
                                        // 200 items and 10 taxes that is at most 2,000 in-memory
                                        // comparisons, still only one database call.
                                        item.ItemTax = itemTaxs.FirstOrDefault(f => f.Id == item.ItemTaxID);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Category:
                            {
                                // Category, supplier, quantity discount, tender, message and
                                // department repeat the tax pattern. Each gets distinct foreign
                                // keys, one batched call, a null guard on the result, then a
                                // per-item match on the related record's Id.
                                IList<CategoryModel> categorys = GetById<CategoryModel>(models.GroupBy(f => f.CategoryId).Select(f => f.Key).ToArray());
                                if (categorys != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Category = categorys.FirstOrDefault(f => f.Id == item.CategoryId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Supplier:
                            {
                                // Items sharing a supplier all receive the same SupplierModel
                                // instance from the loaded list, not separate copies.
                                IList<SupplierModel> suppliers = GetById<SupplierModel>(models.GroupBy(f => f.SupplierId).Select(f => f.Key).ToArray());
                                if (suppliers != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Supplier = suppliers.FirstOrDefault(f => f.Id == item.SupplierId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.QuantityDiscount:
                            {
                                IList<QuantityDiscountModel> quantityDiscounts = GetById<QuantityDiscountModel>(models.GroupBy(f => f.QuantityDiscountId).Select(f => f.Key).ToArray());
                                if (quantityDiscounts != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.QuantityDiscount = quantityDiscounts.FirstOrDefault(f => f.Id == item.QuantityDiscountId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Tender:
                            {
                                // Tender ids are collected from all items, so items pointing at
                                // the same tender share one loaded object.
                                IList<TenderModel> tenders = GetById<TenderModel>(models.GroupBy(f => f.TenderId).Select(f => f.Key).ToArray());
                                if (tenders != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Tender = tenders.FirstOrDefault(f => f.Id == item.TenderId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Message:
                            {
                                IList<MessageModel> messages = GetById<MessageModel>(models.GroupBy(f => f.MessageId).Select(f => f.Key).ToArray());
                                if (messages != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Message = messages.FirstOrDefault(f => f.Id == item.MessageId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Department:
                            {
                                IList<DepartmentModel> departments = GetById<DepartmentModel>(models.GroupBy(f => f.DepartmentId).Select(f => f.Key).ToArray());
                                if (departments != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Department = departments.FirstOrDefault(f => f.Id == item.DepartmentId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.ItemClassComponents:
                            {
                                // All item ids go into one query on ItemID, and the rows are then
                                // split by ItemId so each item gets only its own components. An
                                // item with no component rows receives an empty list rather than
                                // null, since Where followed by ToList builds a new list.
                                var data = GetBy<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.CompositeItemComponents = data.Where(f => f.ItemId == model.Id).ToList();
                                }
                                break;
                            }
                        case RelatedItem.Aliases:
                            {
                                // Aliases for every found item come back together and are divided
                                // per item on ItemId.
                                var data = GetBy<ItemModel.AliasModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.Aliases = data.Where(f => f.ItemId == model.Id).ToList();
                                }
                                break;
                            }
                        case RelatedItem.Kits:
                            {
                                // Kit rows are fetched on KitItemID and divided on KitItemId, the
                                // same column the single-item Get uses.
                                var data = GetBy<KitModel, int>(models.Select(f => f.Id).ToArray(), "KitItemID");
                                foreach (var model in models)
                                {
                                    model.Kits = data.Where(f => f.KitItemId == model.Id).ToList();
                                }
                                break;
                            }
                        case RelatedItem.Substitutes:
                            {
                                // Each item's substitute rows are split out first and then
                                // projected to SubstituteItems, keeping the two lists in the same
                                // order.
                                var data = GetBy<ItemModel.SubstituteModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.Substitutes = data.Where(f => f.ItemId == model.Id).ToList();
                                    model.SubstituteItems = model.Substitutes.Select(f => f.Item).ToList();
                                }
                                break;
                            }
                        case RelatedItem.SupplierLists:
                            {
                                // Supplier lists are divided per item on ItemId. Each item's own
                                // rows are then projected to their Supplier objects, one per row.
                                var data = GetBy<SuppliedItemModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.SupplierLists = data.Where(f => f.ItemId == model.Id).ToList();
                                    model.Suppliers = model.SupplierLists.Select(f => f.Supplier).ToList();
                                }
                                break;
                            }

                    }
                }
            }
            // The list instance returned by GetBy is returned itself, with related data set on its
            // items.
            return models;
        }

        /// <summary>
        /// Loads related dependencies for model set.
        /// </summary>
        /// <param name="models">Record object set.</param>
        /// <param name="includedObjects">Related models which want to include to gets.</param>
        public void LoadRelatedData(ref IList<ItemModel> models, params RelatedItem[] includedObjects)
        {
            // Fills relations on a list the caller already holds, using the same batched pattern
            // as GetMulti. This method also handles ItemValueLogList but has no ItemExt case. Only
            // the items' properties change; the ref parameter is never reassigned, so the caller
            // keeps the same list instance. A null or empty list is left as it is.
            if (models != null && models.Count > 0)
            {
                // Each include issues one query no matter how many items the list holds. Three
                // includes on 500 items cost three queries, not 1,500.
                foreach (RelatedItem relatedItem in includedObjects)
                {
                    switch (relatedItem)
                    {
                        case RelatedItem.Tax:
                            {
                                // Duplicate tax ids are removed before the call, so the id array
                                // is as long as the number of different taxes the items use.
                                IList<ItemTaxModel> itemTaxs = GetById<ItemTaxModel>(models.GroupBy(f => f.ItemTaxID).Select(f => f.Key).ToArray());
                                if (itemTaxs != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.ItemTax = itemTaxs.FirstOrDefault(f => f.Id == item.ItemTaxID);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Category:
                            {
                                // A null result skips the assignment loop entirely, leaving
                                // existing Category values on the items untouched.
                                IList<CategoryModel> categorys = GetById<CategoryModel>(models.GroupBy(f => f.CategoryId).Select(f => f.Key).ToArray());
                                if (categorys != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Category = categorys.FirstOrDefault(f => f.Id == item.CategoryId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Supplier:
                            {
                                IList<SupplierModel> suppliers = GetById<SupplierModel>(models.GroupBy(f => f.SupplierId).Select(f => f.Key).ToArray());
                                if (suppliers != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Supplier = suppliers.FirstOrDefault(f => f.Id == item.SupplierId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.QuantityDiscount:
                            {
                                IList<QuantityDiscountModel> quantityDiscounts = GetById<QuantityDiscountModel>(models.GroupBy(f => f.QuantityDiscountId).Select(f => f.Key).ToArray());
                                if (quantityDiscounts != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.QuantityDiscount = quantityDiscounts.FirstOrDefault(f => f.Id == item.QuantityDiscountId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Tender:
                            {
                                IList<TenderModel> tenders = GetById<TenderModel>(models.GroupBy(f => f.TenderId).Select(f => f.Key).ToArray());
                                if (tenders != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Tender = tenders.FirstOrDefault(f => f.Id == item.TenderId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Message:
                            {
                                IList<MessageModel> messages = GetById<MessageModel>(models.GroupBy(f => f.MessageId).Select(f => f.Key).ToArray());
                                if (messages != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Message = messages.FirstOrDefault(f => f.Id == item.MessageId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Department:
                            {
                                IList<DepartmentModel> departments = GetById<DepartmentModel>(models.GroupBy(f => f.DepartmentId).Select(f => f.Key).ToArray());
                                if (departments != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Department = departments.FirstOrDefault(f => f.Id == item.DepartmentId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.ItemClassComponents:
                            {
                                // Component rows for every item in the list are fetched together
                                // and split per item on ItemId.
                                var data = GetBy<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.CompositeItemComponents = data.Where(f => f.ItemId == model.Id).ToList();
                                }
                                break;
                            }
                        case RelatedItem.Aliases:
                            {
                                var data = GetBy<ItemModel.AliasModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.Aliases = data.Where(f => f.ItemId == model.Id).ToList();
                                }
                                break;
                            }
                        case RelatedItem.Kits:
                            {
                                // Kits are matched through KitItemID in the query and KitItemId in
                                // memory, as in GetMulti.
                                var data = GetBy<KitModel, int>(models.Select(f => f.Id).ToArray(), "KitItemID");
                                foreach (var model in models)
                                {
                                    model.Kits = data.Where(f => f.KitItemId == model.Id).ToList();
                                }
                                break;
                            }
                        case RelatedItem.Substitutes:
                            {
                                // Substitutes and SubstituteItems are rebuilt together so they
                                // stay aligned for each item.
                                var data = GetBy<ItemModel.SubstituteModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.Substitutes = data.Where(f => f.ItemId == model.Id).ToList();
                                    model.SubstituteItems = model.Substitutes.Select(f => f.Item).ToList();
                                }
                                break;
                            }
                        case RelatedItem.SupplierLists:
                            {
                                // Supplied-item rows are split per item, then projected into
                                // Suppliers in the same order.
                                var data = GetBy<SuppliedItemModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.SupplierLists = data.Where(f => f.ItemId == model.Id).ToList();
                                    model.Suppliers = model.SupplierLists.Select(f => f.Supplier).ToList();
                                }
                                break;
                            }
                        case RelatedItem.ItemValueLogList:
                            {
                                // Value log rows are split on the ItemID property of the log model
                                // and replace each item's list.
                                var data = GetBy<ItemValueLogModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.ItemValueLogList = data.Where(f => f.ItemID == model.Id).ToList();
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// creates record to database.
        /// </summary>
        /// <param name="model">Record object to be created.</param>
        /// <returns>Count of effected records.</returns>
        public int Create(ItemModel model)
        {
            // The before-event receives the model and a fresh CancelEventArgs. A handler that sets
            // Cancel stops the whole create with 0, before validation or any database call. With
            // no handler attached, this step is skipped.
            if (Event_CreateBefore != null)
            {
                CancelEventArgs args = new CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel)
                {
                    return 0;
                }
            }

            // IsValid also returns false for a null or empty model. The result is 0 both here and
            // on cancellation, so callers cannot tell the two apart from the return value.
            if (!IsValid(model))
            {
                return 0;
            }

            // Uniqueness is checked for the item, its category, supplier, tender, department and
            // aliases, each with true as the second argument; Update passes false. The results are
            // not read here, so any effect on the flow comes from inside CheckUniqueConstraint.
            // Tax, quantity discount, message, kits and substitutes are not passed to it.
            if (model.NotNull())
                this.CheckUniqueConstraint(model, true);
            if (model.Category.NotNull())
                this.CheckUniqueConstraint(model.Category, true);
            if (model.Supplier.NotNull())
                this.CheckUniqueConstraint(model.Supplier, true);
            if (model.Tender.NotNull())
                this.CheckUniqueConstraint(model.Tender, true);
            if (model.Department.NotNull())
                this.CheckUniqueConstraint(model.Department, true);
            if (model.Aliases.NotNull())
                this.CheckUniqueConstraint(model.Aliases, true);

            // The unit of work is opened only after every check has passed, so nothing has been
            // issued if the method returned early.
            var uow = _dataContext.CreateUnitOfWork();
            // Holds the value Add returns for the item. It is converted with ToInt each time it is
            // used below.
            object result;

            // Referenced records are added before the item so the value each Add returns can be
            // written into the item's foreign key field. If adding the category returns 12, for
            // example, CategoryId becomes 12 before the item row is added. A reference left null
            // keeps whatever foreign key the model already carries.
            if (model.ItemTax.NotNull())
                model.ItemTaxID = this.Add<ItemTaxModel>(model.ItemTax).ToInt();
            if (model.Category.NotNull())
                model.CategoryId = this.Add<CategoryModel>(model.Category).ToInt();
            if (model.Supplier.NotNull())
                model.SupplierId = this.Add<SupplierModel>(model.Supplier).ToInt();
            if (model.QuantityDiscount.NotNull())
                model.QuantityDiscountId = this.Add<QuantityDiscountModel>(model.QuantityDiscount).ToInt();
            if (model.Tender.NotNull())
                model.TenderId = this.Add<TenderModel>(model.Tender).ToInt();
            if (model.Message.NotNull())
                model.MessageId = this.Add<MessageModel>(model.Message).ToInt();
            if (model.Department.NotNull())
                model.DepartmentId = this.Add<DepartmentModel>(model.Department).ToInt();

            // The item is added only after all its foreign keys are set. The value returned here
            // is what the child rows below take as their item id.
            result = this.Add(model);

            // Aliases, kits and substitutes point back at the item, so they can only be added
            // after it. Every row's item field is overwritten with the new item's value, replacing
            // anything the caller set. Null or empty lists are skipped.
            if (model.Aliases != null && model.Aliases.Count > 0)
            {
                model.Aliases.Each(f =>
                {
                    f.ItemId = result.ToInt();
                });
                this.AddRange(model.Aliases);
            }
            if (model.Kits != null && model.Kits.Count > 0)
            {
                model.Kits.Each(f =>
                {
                    // Kits carry the item in KitItemId rather than ItemId, matching the KitItemID
                    // column used when they are read back.
                    f.KitItemId = result.ToInt();
                });
                this.AddRange(model.Kits);
            }
            if (model.Substitutes != null && model.Substitutes.Count > 0)
            {
                model.Substitutes.Each(f =>
                {
                    f.ItemId = result.ToInt();
                });
                this.AddRange(model.Substitutes);
            }
            // SaveChanges is called once, after every add has been issued. Composite item
            // components, supplier lists and value logs on the model pass through IsValid but are
            // not added by this method.
            uow.SaveChanges();
            // The after-event fires only once SaveChanges has returned, and it passes null as the
            // event arguments.
            Event_Created?.Invoke(model, null);
            // Returns the converted result of adding the item, the same number written into the
            // child rows.
            return result.ToInt();
        }

        /// <summary>
        /// Updates record to database.
        /// </summary>
        /// <param name="model">Record object to be updated.</param>
        /// <returns>Count of effected records.</returns>
        public int Update(ItemModel model)
        {
            // Same cancel rule as Create: a handler that sets Cancel ends the update with 0 and no
            // database work.
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs args = new CancelEventArgs();
                Event_UpdateBefore(model, args);
                if (args.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }
            // Uniqueness is checked for the same objects as in Create, but with false as the
            // second argument.
            if (model.NotNull())
                this.CheckUniqueConstraint(model, false);
            if (model.Category.NotNull())
                this.CheckUniqueConstraint(model.Category, false);
            if (model.Supplier.NotNull())
                this.CheckUniqueConstraint(model.Supplier, false);
            if (model.Tender.NotNull())
                this.CheckUniqueConstraint(model.Tender, false);
            if (model.Department.NotNull())
                this.CheckUniqueConstraint(model.Department, false);
            if (model.Aliases.NotNull())
                this.CheckUniqueConstraint(model.Aliases, false);

            // Opened only after validation and the uniqueness checks, so an early return leaves
            // nothing pending.
            var uow = _dataContext.CreateUnitOfWork();

            // Every non-null reference is modified using the key it already holds. Unlike Create,
            // nothing is added and the item's foreign key fields are not rewritten from these
            // objects; they are saved exactly as set on the model.
            if (model.ItemTax != null)
                this.Modify(model.ItemTax);
            if (model.Category != null)
                this.Modify(model.Category);
            if (model.Supplier != null)
                this.Modify(model.Supplier);
            if (model.QuantityDiscount != null)
                this.Modify(model.QuantityDiscount);
            if (model.Tender != null)
                this.Modify(model.Tender);
            if (model.Message != null)
                this.Modify(model.Message);
            if (model.Department != null)
                this.Modify(model.Department);
            // Child lists are modified as whole ranges, and only when they hold at least one row.
            // Rows the caller dropped from a list are not removed by this method.
            if (model.Aliases != null && model.Aliases.Count > 0)
                this.ModifyRange(model.Aliases);
            if (model.Kits != null && model.Kits.Count > 0)
                this.ModifyRange(model.Kits);
            if (model.Substitutes != null && model.Substitutes.Count > 0)
                this.ModifyRange(model.Substitutes);
            // The item is modified last, after its references and child rows, and its result
            // becomes the method's return value.
            int result = this.Modify(model);

            // One SaveChanges covers every modify issued above.
            uow.SaveChanges();
            // Raised after SaveChanges with null arguments, as in Create.
            Event_Updated?.Invoke(model, null);
            return result;
        }

        /// <summary>
        /// Deletes record to database.
        /// </summary>
        /// <param name="id">Id of record.</param>
        /// <returns>Count of effected records.</returns>
        public int Delete(int id, bool bForce = false)
        {
            // The item is loaded first so the before- and after-events receive the full model. An
            // id with no record returns 0 without raising any event.
            ItemModel model = GetById<ItemModel>(id);
            if (model != null)
            {
                // A handler that sets Cancel stops the delete with 0 before any constraint check
                // runs.
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs args = new CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    if (args.Cancel)
                    {
                        return 0;
                    }
                }
                // Unless bForce is true, each table that stores this item's id is checked before
                // removal. Aliases and composite components are checked on ItemId, kits on
                // KitItemID, and serials, substitutes, supplied items and vouchers on ItemID. The
                // results are not read here, so how a found reference is reported is up to
                // CheckForeignKeyConstraint. With bForce set, the item goes straight to removal.
                if (!bForce)
                {
                    CheckForeignKeyConstraint<ItemModel.AliasModel>("ItemId", model.Id);
                    CheckForeignKeyConstraint<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>("ItemId", model.Id);
                    CheckForeignKeyConstraint<KitModel>("KitItemID", model.Id);
                    CheckForeignKeyConstraint<SerialModel>("ItemID", model.Id);
                    CheckForeignKeyConstraint<ItemModel.SubstituteModel>("ItemID", model.Id);
                    CheckForeignKeyConstraint<SuppliedItemModel>("ItemID", model.Id);
                    CheckForeignKeyConstraint<VoucherModel>("ItemID", model.Id);
                }

                // The unit of work opens only after every check has run.
                var uow = _dataContext.CreateUnitOfWork();
                // Only the item is passed to Remove; rows in the checked tables are not deleted by
                // this method.
                int result = this.Remove(model);

                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
                // Returns the value Remove gave, after SaveChanges and the after-event.
                return result;
            }
            return 0;
        }

        /// <summary>
        /// Deletes record by code to database.
        /// </summary>
        /// <param name="code">Id of group.</param>
        /// <returns>Count of effected records.</returns>
        public int Delete(string code, bool bForce = false)
        {
            // Passes code as a one-element array against ItemLookupCode. The result is a list, so
            // every item it returns is handled together.
            IList<ItemModel> models = GetBy<ItemModel, string>(new[] { code }, "ItemLookupCode");
            // Only a null result returns 0 straight away. An empty list still goes through the
            // events, the checks and RemoveRange.
            if (models != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs args = new CancelEventArgs();
                    // Handlers here receive the whole list as the first argument rather than a
                    // single ItemModel, so a handler shared with the id overload must accept both.
                    Event_DeleteBefore(models, args);
                    if (args.Cancel)
                    {
                        return 0;
                    }
                }
                if (!bForce)
                {
                    // Checks the same seven tables as the id overload, but each call takes the ids
                    // of all matched items at once. The id list is rebuilt for each call.
                    CheckForeignKeyConstraint<ItemModel.AliasModel, int>("ItemId", models.Select(f => f.Id).ToList());
                    CheckForeignKeyConstraint<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, int>("ItemId", models.Select(f => f.Id).ToList());
                    CheckForeignKeyConstraint<KitModel, int>("KitItemID", models.Select(f => f.Id).ToList());
                    CheckForeignKeyConstraint<SerialModel, int>("ItemID", models.Select(f => f.Id).ToList());
                    CheckForeignKeyConstraint<ItemModel.SubstituteModel, int>("ItemID", models.Select(f => f.Id).ToList());
                    CheckForeignKeyConstraint<SuppliedItemModel, int>("ItemID", models.Select(f => f.Id).ToList());
                    CheckForeignKeyConstraint<VoucherModel, int>("ItemID", models.Select(f => f.Id).ToList());
                }
                // Opened only after every check, as in the id overload.
                var uow = _dataContext.CreateUnitOfWork();
                // All matched items are removed in one call, and the returned count comes from
                // RemoveRange.
                int result = this.RemoveRange(models);

                uow.SaveChanges();
                // The after-event also receives the list rather than a single model.
                Event_Deleted?.Invoke(models, null);
                return result;
            }
            return 0;
        }
        #endregion

        #region Asychronous methods
        /// <summary>
        /// Gets record by id from database.
        /// </summary>
        /// <param name="id">Id of wanted record.</param>
        /// <param name="includedObjects">Related models which want to include to gets.</param>
        /// <returns>Record object.</returns>
        public async Task<ItemModel> GetAsync(int id, params RelatedItem[] includedObjects)
        {
            // Mirrors Get, awaiting each fetch in turn. Includes run one after another in the
            // order given, never in parallel.
            ItemModel model = await GetByIdAsync<ItemModel>(id);

            // A missing item returns null with no related fetches, as in Get.
            if (model != null)
            {
                foreach (RelatedItem relatedItem in includedObjects)
                {
                    switch (relatedItem)
                    {
                        case RelatedItem.Tax:
                            {
                                // Each reference lookup is awaited before the next include starts,
                                // so the number of round trips equals the number of includes.
                                model.ItemTax = await GetByIdAsync<ItemTaxModel>(model.ItemTaxID);
                                break;
                            }
                        case RelatedItem.Category:
                            {
                                model.Category = await GetByIdAsync<CategoryModel>(model.CategoryId);
                                break;
                            }
                        case RelatedItem.Supplier:
                            {
                                model.Supplier = await GetByIdAsync<SupplierModel>(model.SupplierId);
                                break;
                            }
                        case RelatedItem.QuantityDiscount:
                            {
                                model.QuantityDiscount = await GetByIdAsync<QuantityDiscountModel>(model.QuantityDiscountId);
                                break;
                            }
                        case RelatedItem.Tender:
                            {
                                model.Tender = await GetByIdAsync<TenderModel>(model.TenderId);
                                break;
                            }
                        case RelatedItem.Message:
                            {
                                model.Message = await GetByIdAsync<MessageModel>(model.MessageId);
                                break;
                            }
                        case RelatedItem.Department:
                            {
                                model.Department = await GetByIdAsync<DepartmentModel>(model.DepartmentId);
                                break;
                            }
                        case RelatedItem.ItemClassComponents:
                            {
                                // Components for this item are fetched on ItemID and replace the
                                // whole list.
                                model.CompositeItemComponents = await GetByAsync<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, int>(new[] { model.Id }, "ItemID");
                                break;
                            }
                        case RelatedItem.Aliases:
                            {
                                model.Aliases = await GetByAsync<ItemModel.AliasModel, int>(new[] { model.Id }, "ItemID");
                                break;
                            }
                        case RelatedItem.Kits:
                            {
                                // Kits are looked up on KitItemID, as in Get.
                                model.Kits = await GetByAsync<KitModel, int>(new[] { model.Id }, "KitItemID");
                                break;
                            }
                        case RelatedItem.Substitutes:
                            {
                                // The substitute rows must be awaited before SubstituteItems can
                                // be projected from them.
                                model.Substitutes = await GetByAsync<ItemModel.SubstituteModel, int>(new[] { model.Id }, "ItemID");
                                model.SubstituteItems = model.Substitutes.Select(f => f.Item).ToList();
                                break;
                            }
                        case RelatedItem.SupplierLists:
                            {
                                // Supplied-item rows are matched on ItemId and then projected to
                                // Suppliers in order.
                                model.SupplierLists = await GetByAsync<SuppliedItemModel, int>(new[] { model.Id }, "ItemId");
                                model.Suppliers = model.SupplierLists.Select(f => f.Supplier).ToList();
                                break;
                            }
                        case RelatedItem.ItemExt:
                            // Unlike Get, which goes through GetExtModel, this case reads
                            // extension rows on ItemId and stores the first one in ItemExt.
                            // ExtModel and the extended property collection are not set here.
                            var itemExts = await GetByAsync<ItemExtModel, int>(new[] { model.Id }, "ItemId");
                            // With no extension row, ItemExt keeps whatever value it had.
                            if (itemExts != null && itemExts.Count > 0)
                                model.ItemExt = itemExts[0];
                            break;
                        case RelatedItem.ItemValueLogList:
                            // Value log rows replace ItemValueLogList, as in Get.
                            model.ItemValueLogList = await GetByAsync<ItemValueLogModel, int>(new[] { model.Id }, "ItemID");
                            break;

                    }
                }
            }

            // Returns null when the item was not found, as in Get.
            return model;
        }

        /// <summary>
        /// Gets record set by search condition.
        /// </summary>
        /// <param name="criteriaSearch">Serach condition.</param>
        /// <param name="includedObjects">Related models which want to include to gets.</param>
        /// <returns>Record set.</returns>
        public async Task<IList<ItemModel>> GetMultiAsync(string criteriaSearch, params RelatedItem[] includedObjects)
        {
            // Same LIKE search as GetMulti, with criteriaSearch bound unchanged to both
            // placeholders, so wildcards must come from the caller.
            string strSql = SqlBuilder.SelectCommand<ItemModel>($"ItemLookupCode LIKE @ItemLookupCode OR Description LIKE @Description");
            IList<ItemModel> models = await GetByAsync<ItemModel>(strSql, new { ItemLookupCode = criteriaSearch, Description = criteriaSearch }, CommandType.Text);
            // A null or empty result is returned as is, without any related fetches.
            if (models != null && models.Count > 0)
            {
                // Follows GetMulti case for case, awaiting each batch query before the next
                // include starts. ItemExt and ItemValueLogList are not handled here either.
                foreach (RelatedItem relatedItem in includedObjects)
                {
                    switch (relatedItem)
                    {
                        case RelatedItem.Tax:
                            {
                                // Distinct tax ids go out in one awaited call. Items with ids 4,
                                // 7, 4 and 4 ask only for [4, 7].
                                IList<ItemTaxModel> itemTaxs = await GetByIdAsync<ItemTaxModel>(models.GroupBy(f => f.ItemTaxID).Select(f => f.Key).ToArray());
                                if (itemTaxs != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.ItemTax = itemTaxs.FirstOrDefault(f => f.Id == item.ItemTaxID);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Category:
                            {
                                // Categories are matched back per item on Id; an item whose
                                // category is not returned gets null.
                                IList<CategoryModel> categorys = await GetByIdAsync<CategoryModel>(models.GroupBy(f => f.CategoryId).Select(f => f.Key).ToArray());
                                if (categorys != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Category = categorys.FirstOrDefault(f => f.Id == item.CategoryId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Supplier:
                            {
                                IList<SupplierModel> suppliers = await GetByIdAsync<SupplierModel>(models.GroupBy(f => f.SupplierId).Select(f => f.Key).ToArray());
                                if (suppliers != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Supplier = suppliers.FirstOrDefault(f => f.Id == item.SupplierId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.QuantityDiscount:
                            {
                                IList<QuantityDiscountModel> quantityDiscounts = await GetByIdAsync<QuantityDiscountModel>(models.GroupBy(f => f.QuantityDiscountId).Select(f => f.Key).ToArray());
                                if (quantityDiscounts != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.QuantityDiscount = quantityDiscounts.FirstOrDefault(f => f.Id == item.QuantityDiscountId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Tender:
                            {
                                IList<TenderModel> tenders = await GetByIdAsync<TenderModel>(models.GroupBy(f => f.TenderId).Select(f => f.Key).ToArray());
                                if (tenders != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Tender = tenders.FirstOrDefault(f => f.Id == item.TenderId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Message:
                            {
                                IList<MessageModel> messages = await GetByIdAsync<MessageModel>(models.GroupBy(f => f.MessageId).Select(f => f.Key).ToArray());
                                if (messages != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Message = messages.FirstOrDefault(f => f.Id == item.MessageId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.Department:
                            {
                                IList<DepartmentModel> departments = await GetByIdAsync<DepartmentModel>(models.GroupBy(f => f.DepartmentId).Select(f => f.Key).ToArray());
                                if (departments != null)
                                {
                                    foreach (var item in models)
                                    {
                                        item.Department = departments.FirstOrDefault(f => f.Id == item.DepartmentId);
                                    }
                                }
                                break;
                            }
                        case RelatedItem.ItemClassComponents:
                            {
                                // One awaited query for all item ids, then an in-memory split on
                                // ItemId per item.
                                var data = await GetByAsync<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.CompositeItemComponents = data.Where(f => f.ItemId == model.Id).ToList();
                                }
                                break;
                            }
                        case RelatedItem.Aliases:
                            {
                                var data = await GetByAsync<ItemModel.AliasModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.Aliases = data.Where(f => f.ItemId == model.Id).ToList();
                                }
                                break;
                            }
                        case RelatedItem.Kits:
                            {
                                // Kits are fetched on KitItemID and split on KitItemId.
                                var data = await GetByAsync<KitModel, int>(models.Select(f => f.Id).ToArray(), "KitItemID");
                                foreach (var model in models)
                                {
                                    model.Kits = data.Where(f => f.KitItemId == model.Id).ToList();
                                }
                                break;
                            }
                        case RelatedItem.Substitutes:
                            {
                                // Substitutes are split per item before SubstituteItems is
                                // projected, keeping both aligned.
                                var data = await GetByAsync<ItemModel.SubstituteModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.Substitutes = data.Where(f => f.ItemId == model.Id).ToList();
                                    model.SubstituteItems = model.Substitutes.Select(f => f.Item).ToList();
                                }
                                break;
                            }
                        case RelatedItem.SupplierLists:
                            {
                                // Supplied-item rows for all items are split per item, then
                                // projected into Suppliers.
                                var data = await GetByAsync<SuppliedItemModel, int>(models.Select(f => f.Id).ToArray(), "ItemID");
                                foreach (var model in models)
                                {
                                    model.SupplierLists = data.Where(f => f.ItemId == model.Id).ToList();
                                    model.Suppliers = model.SupplierLists.Select(f => f.Supplier).ToList();
                                }
                                break;
                            }
                    }
                }
            }
            // Returns the same list the search produced, with related data set on its items.
            return models;
        }

        /// <summary>
        /// Creates record to database.
        /// </summary>
        /// <param name="model">Record object to be created.</param>
        /// <returns>Count of effected records.</returns>
        public async Task<int> CreateAsync(ItemModel model)
        {
            // Same sequence as Create. A cancellable before-event comes first, then IsValid and
            // the awaited uniqueness checks, then the adds inside one unit of work.
            if (Event_CreateBefore != null)
            {
                CancelEventArgs args = new CancelEventArgs();
                Event_CreateBefore(model, args);
                if (args.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }
            // Each uniqueness check is awaited before the next, in the same order and with the
            // same true argument as Create.
            if (model.NotNull())
                await CheckUniqueConstraintAsync(model, true);
            if (model.Category.NotNull())
                await CheckUniqueConstraintAsync(model.Category, true);
            if (model.Supplier.NotNull())
                await CheckUniqueConstraintAsync(model.Supplier, true);
            if (model.Tender.NotNull())
                await CheckUniqueConstraintAsync(model.Tender, true);
            if (model.Department.NotNull())
                await CheckUniqueConstraintAsync(model.Department, true);
            if (model.Aliases.NotNull())
                await CheckUniqueConstraintAsync(model.Aliases, true);

            // Opened only after all checks have completed.
            var uow = _dataContext.CreateUnitOfWork();
            object result;
            // Each referenced object is awaited and its returned value written into the foreign
            // key before the next add. The item is therefore added with every key already set.
            if (model.ItemTax.NotNull())
                model.ItemTaxID = (await this.AddAsync(model.ItemTax)).ToInt();
            if (model.Category.NotNull())
                model.CategoryId = (await this.AddAsync(model.Category)).ToInt();
            if (model.Supplier.NotNull())
                model.SupplierId = (await this.AddAsync(model.Supplier)).ToInt();
            if (model.QuantityDiscount.NotNull())
                model.QuantityDiscountId = (await this.AddAsync(model.QuantityDiscount)).ToInt();
            if (model.Tender.NotNull())
                model.TenderId = (await this.AddAsync(model.Tender)).ToInt();
            if (model.Message.NotNull())
                model.MessageId = (await this.AddAsync(model.Message)).ToInt();
            if (model.Department.NotNull())
                model.DepartmentId = (await this.AddAsync(model.Department)).ToInt();

            // The item's result must be awaited before the child rows, which copy its converted
            // value into ItemId or KitItemId.
            result = await this.AddAsync(model);
            // Null or empty child lists are skipped; otherwise every row's item field is
            // overwritten before AddRangeAsync.
            if (model.Aliases != null && model.Aliases.Count > 0)
            {
                model.Aliases.Each(f =>
                {
                    f.ItemId = result.ToInt();
                });
                await this.AddRangeAsync(model.Aliases);
            }
            if (model.Kits != null && model.Kits.Count > 0)
            {
                model.Kits.Each(f =>
                {
                    f.KitItemId = result.ToInt();
                });
                await this.AddRangeAsync(model.Kits);
            }
            if (model.Substitutes != null && model.Substitutes.Count > 0)
            {
                model.Substitutes.Each(f =>
                {
                    f.ItemId = result.ToInt();
                });
                await this.AddRangeAsync(model.Substitutes);
            }
            // SaveChanges is called synchronously once all awaited adds have completed.
            uow.SaveChanges();
            Event_Created?.Invoke(model, null);
            // Returns the converted item result, the same value written into the child rows.
            return result.ToInt();
        }

        /// <summary>
        /// Updates record to database.
        /// </summary>
        /// <param name="model">Record object to be updated.</param>
        /// <returns>Count of effected records.</returns>
        public async Task<int> UpdateAsync(ItemModel model)
        {
            // Same cancel rule as Update: a handler that sets Cancel ends the call with 0 and no
            // database work.
            if (Event_UpdateBefore != null)
            {
                CancelEventArgs args = new CancelEventArgs();
                Event_UpdateBefore(model, args);
                if (args.Cancel)
                {
                    return 0;
                }
            }

            if (!IsValid(model))
            {
                return 0;
            }
            // Uniqueness checks run one at a time with false, matching Update.
            if (model.NotNull())
                await CheckUniqueConstraintAsync(model, false);
            if (model.Category.NotNull())
                await CheckUniqueConstraintAsync(model.Category, false);
            if (model.Supplier.NotNull())
                await CheckUniqueConstraintAsync(model.Supplier, false);
            if (model.Tender.NotNull())
                await CheckUniqueConstraintAsync(model.Tender, false);
            if (model.Department.NotNull())
                await CheckUniqueConstraintAsync(model.Department, false);
            if (model.Aliases.NotNull())
                await CheckUniqueConstraintAsync(model.Aliases, false);

            var uow = _dataContext.CreateUnitOfWork();
            // References are modified with their own keys, and the item's foreign keys are left as
            // set on the model, as in Update.
            if (model.ItemTax != null)
                await this.ModifyAsync(model.ItemTax);
            if (model.Category != null)
                await this.ModifyAsync(model.Category);
            if (model.Supplier != null)
                await this.ModifyAsync(model.Supplier);
            if (model.QuantityDiscount != null)
                await this.ModifyAsync(model.QuantityDiscount);
            if (model.Tender != null)
                await this.ModifyAsync(model.Tender);
            if (model.Message != null)
                await this.ModifyAsync(model.Message);
            if (model.Department != null)
                await this.ModifyAsync(model.Department);
            // Only non-empty child lists are modified, and rows dropped from them are not removed.
            if (model.Aliases != null && model.Aliases.Count > 0)
                await this.ModifyRangeAsync(model.Aliases);
            if (model.Kits != null && model.Kits.Count > 0)
                await this.ModifyRangeAsync(model.Kits);
            if (model.Substitutes != null && model.Substitutes.Count > 0)
                await this.ModifyRangeAsync(model.Substitutes);
            // The item is modified last, and its result is returned after SaveChanges.
            int result = await this.ModifyAsync(model);

            // A single synchronous SaveChanges covers every awaited modify above.
            uow.SaveChanges();
            Event_Updated?.Invoke(model, null);
            return result;
        }

        /// <summary>
        /// Deletes record to database.
        /// </summary>
        /// <param name="id">Id of record.</param>
        /// <returns>Count of effected records.</returns>
        public async Task<int> DeleteAsync(int id, bool bForce = false)
        {
            // The item is loaded first so events receive the full model. A missing id returns 0
            // with no events.
            ItemModel model = await GetByIdAsync<ItemModel>(id);
            if (model != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs args = new CancelEventArgs();
                    Event_DeleteBefore(model, args);
                    if (args.Cancel)
                    {
                        return 0;
                    }
                }
                // Unless bForce is true, the same seven tables as in Delete are checked, each
                // awaited in turn.
                if (!bForce)
                {
                    await CheckForeignKeyConstraintAsync<ItemModel.AliasModel>("ItemId", model.Id);
                    await CheckForeignKeyConstraintAsync<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel>("ItemId", model.Id);
                    await CheckForeignKeyConstraintAsync<KitModel>("KitItemID", model.Id);
                    await CheckForeignKeyConstraintAsync<SerialModel>("ItemID", model.Id);
                    await CheckForeignKeyConstraintAsync<ItemModel.SubstituteModel>("ItemID", model.Id);
                    await CheckForeignKeyConstraintAsync<SuppliedItemModel>("ItemID", model.Id);
                    await CheckForeignKeyConstraintAsync<VoucherModel>("ItemID", model.Id);
                }

                var uow = _dataContext.CreateUnitOfWork();
                // Only the item is removed; rows in the checked tables are left as they are.
                int result = await this.RemoveAsync(model);
                uow.SaveChanges();
                Event_Deleted?.Invoke(model, null);
                return result;
            }
            return 0;
        }

        /// <summary>
        /// Deletes record by code to database.
        /// </summary>
        /// <param name="code">Id of group.</param>
        /// <returns>Count of effected records.</returns>
        public async Task<int> DeleteAsync(string code, bool bForce = false)
        {
            // Passes code as a one-element array against ItemLookupCode, so every returned item is
            // removed together.
            IList<ItemModel> models = await GetByAsync<ItemModel, string>(new[] { code }, "ItemLookupCode");
            // Only a null result returns 0 at once; an empty list still runs the events, the
            // checks and RemoveRangeAsync.
            if (models != null)
            {
                if (Event_DeleteBefore != null)
                {
                    CancelEventArgs args = new CancelEventArgs();
                    // As in Delete by code, handlers receive the list rather than a single model.
                    Event_DeleteBefore(models, args);
                    if (args.Cancel)
                    {
                        return 0;
                    }
                }
                if (!bForce)
                {
                    // Each check takes the ids of all matched items, and the id list is rebuilt
                    // for every call.
                    await CheckForeignKeyConstraintAsync<ItemModel.AliasModel, int>("ItemId", models.Select(f => f.Id).ToList());
                    await CheckForeignKeyConstraintAsync<CompositeItemModel.CompositeItemDimensionModel.CompositeItemComponentModel, int>("ItemId", models.Select(f => f.Id).ToList());
                    await CheckForeignKeyConstraintAsync<KitModel, int>("KitItemID", models.Select(f => f.Id).ToList());
                    await CheckForeignKeyConstraintAsync<SerialModel, int>("ItemID", models.Select(f => f.Id).ToList());
                    await CheckForeignKeyConstraintAsync<ItemModel.SubstituteModel, int>("ItemID", models.Select(f => f.Id).ToList());
                    await CheckForeignKeyConstraintAsync<SuppliedItemModel, int>("ItemID", models.Select(f => f.Id).ToList());
                    await CheckForeignKeyConstraintAsync<VoucherModel, int>("ItemID", models.Select(f => f.Id).ToList());
                }
                var uow = _dataContext.CreateUnitOfWork();
                // All matched items are removed together, and the count comes from
                // RemoveRangeAsync.
                int result = await this.RemoveRangeAsync(models);

                uow.SaveChanges();
                Event_Deleted?.Invoke(models, null);
                return result;
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Overrides the base hook that Get uses for the ItemExt include. It reads extension rows
        /// on ItemID and takes the first one. When there is one, ExtModel is set to it and its
        /// XmlData is passed to LoadExtendedProperties to build ExtendedPropertyCollection. With no
        /// row, the model is left untouched, so both properties keep their earlier values.
        /// </summary>
        protected override void GetExtModel(ItemModel model)
        {
            // FirstOrDefault keeps only one row even if several exist for the item.
            var item = GetBy<ItemExtModel, int>(new[] { model.Id }, "ItemID").FirstOrDefault();
            if (item != null)
            {
                model.ExtModel = item;
                model.ExtendedPropertyCollection = LoadExtendedProperties(item.XmlData);
            }
        }

        /// <summary>
        /// Called by Create, Update and their async forms before any uniqueness check or write. It
        /// returns false at the first failed check in the order shown, and true only if the item
        /// and all thirteen related objects and lists pass. Related properties are passed to
        /// ModelState even when null; how a null is judged is decided inside ModelState.
        /// </summary>
        private bool IsValid(ItemModel model)
        {
            // A null or empty model fails here, before ModelState is ever given it.
            if (model.IsNullOrEmpty())
            {
                return false;
            }
            // The item's own state is checked before its parts, so an invalid item fails without
            // looking at related data.
            if (!ModelState(model).IsValidIfNoThrowException)
            {
                return false;
            }
            // Each reference object is checked in turn, starting with tax. Any single failure
            // makes the whole create or update return 0.
            if (!ModelState(model.ItemTax).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Category).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Supplier).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.QuantityDiscount).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Tender).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Message).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Department).IsValidIfNoThrowException)
            {
                return false;
            }
            // Lists are checked as whole collections, including components, supplier lists and
            // value logs, which Create and Update do not write.
            if (!ModelState(model.CompositeItemComponents).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Aliases).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Kits).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.Substitutes).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.SupplierLists).IsValidIfNoThrowException)
            {
                return false;
            }
            if (!ModelState(model.ItemValueLogList).IsValidIfNoThrowException)
            {
                return false;
            }
            // Reached only when every check above has passed.
            return true;
        }

        #endregion
    }
}

/*
 * Turns a collection of models into a list of id-and-value pairs plus the name of the column that
 * holds each model's unique value. The single method picks its mapping from the simple type name
 * of TModel and reads one key property from each model. It returns both results through out
 * parameters. Every listed branch assigns both outputs before leaving, while an unlisted type ends
 * in an exception, so a caller gets either both results or none.
 */
namespace MELDADEX.Store.Core.EntityFramework.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;

    using MELDADEX.Store.Core.EntityFramework.Common;
    using MELDADEX.Store.Core.EntityFramework.Models;

    /// <summary>
    /// The base service.
    /// </summary>
    public partial class BaseService
    {
        /// <summary>
        /// The get value by model.
        /// </summary>
        /// <param name="values">
        /// The values.
        /// </param>
        /// <param name="paramsListValues">
        /// The params list values.
        /// </param>
        /// <param name="columnName">
        /// The column name.
        /// </param>
        /// <typeparam name="TModel">
        /// The model
        /// </typeparam>
        private static void GetValueByModel<TModel>(ICollection<TModel> values, out List<UniqueConstraintModel> paramsListValues, out string columnName)
           where TModel : new()
        {
            // Dispatch uses Type.Name, which is the bare class name without namespace or declaring
            // type. Nested classes such as ItemModel.AliasModel therefore match as "AliasModel",
            // and two classes with the same simple name in different namespaces would reach the
            // same branch.
            switch (typeof(TModel).Name)
            {
                case "ItemModel":
                    // When this branch runs for ItemModel, the as cast succeeds on the same
                    // collection instance. If values is null, the cast yields null and Select
                    // throws ArgumentNullException. An empty collection simply yields an empty
                    // list.
                    var itemValues = values as ICollection<ItemModel>;
                    columnName = "ItemLookupCode";
                    // Each entry pairs the model's Id with its unique value. For example, an item
                    // with Id 5 and lookup code "A1" becomes { Id = 5, Code = "A1" }. ToList keeps
                    // the input order and does not remove duplicate codes.
                    paramsListValues =
                        itemValues.Select(
                            f => new UniqueConstraintModel { Id = f.Id, Code = f.ItemLookupCode }).ToList();
                    break;
                case "CategoryModel":
                    var categoryValues = values as ICollection<CategoryModel>;
                    columnName = "Code";
                    paramsListValues =
                        categoryValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Code })
                            .ToList();
                    break;
                case "SupplierModel":
                    var supplierValues = values as ICollection<SupplierModel>;
                    columnName = "Code";
                    paramsListValues =
                        supplierValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Code })
                            .ToList();
                    break;
                case "TenderModel":
                    var tenderValues = values as ICollection<TenderModel>;
                    columnName = "Code";
                    paramsListValues =
                        tenderValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Code }).ToList();
                    break;
                case "DepartmentModel":
                    var departmentValues = values as ICollection<DepartmentModel>;
                    columnName = "Code";
                    paramsListValues =
                        departmentValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Code })
                            .ToList();
                    break;
                case "AliasModel":
                    // AliasModel is nested inside ItemModel, and its alias text is the unique
                    // value, reported under the Alias column.
                    var aliasValues = values as ICollection<ItemModel.AliasModel>;
                    columnName = "Alias";
                    paramsListValues =
                        aliasValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Alias }).ToList();
                    break;
                case "CashierModel":
                    var cashierValues = values as ICollection<CashierModel>;
                    // Cashiers, registers, sales reps and vouchers all report a column named
                    // Number. Only the register branch converts that value to text first.
                    columnName = "Number";
                    paramsListValues =
                        cashierValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Number })
                            .ToList();
                    break;
                case "StoreModel":
                    var storeValues = values as ICollection<StoreModel>;
                    columnName = "StoreCode";
                    paramsListValues =
                        storeValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.StoreCode })
                            .ToList();
                    break;
                case "RegisterModel":
                    var registerValues = values as ICollection<RegisterModel>;
                    columnName = "Number";
                    paramsListValues =
                        registerValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Number.ToString() })
                            .ToList();
                    break;
                case "SalesRepModel":
                    var salesRepValues = values as ICollection<SalesRepModel>;
                    columnName = "Number";
                    paramsListValues =
                        salesRepValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Number })
                            .ToList();
                    break;
                case "CurrencyModel":
                    var currencyValues = values as ICollection<CurrencyModel>;
                    columnName = "Code";
                    paramsListValues =
                        currencyValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Code })
                            .ToList();
                    break;
                // Composite items report the same ItemLookupCode column as plain items, read from
                // their own ItemLookupCode property.
                case "CompositeItemModel":
                    var compositeItemValues = values as ICollection<CompositeItemModel>;
                    columnName = "ItemLookupCode";
                    paramsListValues =
                        compositeItemValues.Select(
                            f => new UniqueConstraintModel { Id = f.Id, Code = f.ItemLookupCode }).ToList();
                    break;
                case "SaleTaxModel":
                    var saleTaxValues = values as ICollection<SaleTaxModel>;
                    columnName = "Code";
                    paramsListValues =
                        saleTaxValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Code })
                            .ToList();
                    break;
                case "CustomerModel":
                    var customerValues = values as ICollection<CustomerModel>;
                    columnName = "AccountNumber";
                    paramsListValues =
                        customerValues.Select(
                            f => new UniqueConstraintModel { Id = f.Id, Code = f.AccountNumber }).ToList();
                    break;
                case "ReceiptModel":
                    var receiptValues = values as ICollection<ReceiptModel>;
                    // Receipts are keyed on Title, and shipments below on TrackingNumber, instead
                    // of a property named Code.
                    columnName = "Title";
                    paramsListValues =
                        receiptValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Title })
                            .ToList();
                    break;
                case "ShippingModel":
                    var shippingValues = values as ICollection<ShippingModel>;
                    columnName = "TrackingNumber";
                    paramsListValues =
                        shippingValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.TrackingNumber })
                            .ToList();
                    break;
                case "VoucherModel":
                    var voucherValues = values as ICollection<VoucherModel>;
                    columnName = "Number";
                    paramsListValues =
                        voucherValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Number })
                            .ToList();
                    break;
                case "POSProfileModel":
                    var POSProfileValues = values as ICollection<POSProfileModel>;
                    columnName = "Code";
                    paramsListValues =
                        POSProfileValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Code })
                            .ToList();
                    break;
                case "CompositeItemDimensionModel":
                    // The dimension model nested in CompositeItemModel is matched by its bare name
                    // and keyed on DimensionName.
                    var compositeItemDimensionValues = values as ICollection<CompositeItemModel.CompositeItemDimensionModel>;
                    columnName = "DimensionName";
                    paramsListValues =
                        compositeItemDimensionValues.Select(
                            f => new UniqueConstraintModel { Id = f.Id, Code = f.DimensionName }).ToList();
                    break;
                case "CustomerAliasModel":
                    // Customer aliases report the same AccountNumber column name as CustomerModel,
                    // but the values are read from the alias objects themselves.
                    var customerAliasValues = values as ICollection<CustomerModel.CustomerAliasModel>;
                    columnName = "AccountNumber";
                    paramsListValues =
                        customerAliasValues.Select(
                            f => new UniqueConstraintModel { Id = f.Id, Code = f.AccountNumber }).ToList();
                    break;
                case "ItemTaxModel":
                    // Item taxes and reason codes follow the same Id-and-Code mapping as
                    // categories, suppliers and currencies.
                    var itemTaxValues = values as ICollection<ItemTaxModel>;
                    columnName = "Code";
                    paramsListValues = itemTaxValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Code }).ToList();
                    break;
                case "ReasonCodeModel":
                    var reasonValues = values as ICollection<ReasonCodeModel>;
                    columnName = "Code";
                    paramsListValues = reasonValues.Select(f => new UniqueConstraintModel { Id = f.Id, Code = f.Code }).ToList();
                    break;
                // Any type not listed above reaches here, so the caller receives neither a column
                // name nor a list. The message names the type, as in "The FooModel does not
                // supported. Please check!" for a model named FooModel.
                default:
                    throw new NotSupportedException("The " + typeof(TModel).Name + " does not supported. Please check!");
            }
        }
    }
}

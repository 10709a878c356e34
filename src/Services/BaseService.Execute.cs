/*
 * Runs raw SQL through commands made by _dataContext, maps the results to model lists, and checks
 * a model's business value for duplicates before it is written. Each execution helper creates a
 * command, sets its text and type, and adds parameters only when some are given. It then runs the
 * command and disposes it once the result is complete. The query-by helpers only choose the SQL
 * text and parameters, then pass them to GetByAsync or ExecuteReaderAsync. The unique-constraint
 * checks get a column name, value and key from GetValueByModel, build an existence filter through
 * SqlBuilder, and throw UniqueConstraintException when another row matches.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using MELDADEX.Store.Core.EntityFramework.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public partial class BaseService
    {
        /// <summary>
        /// Runs query as plain text. A non-null parameters object is turned into SqlParameters by
        /// SqlBuilder.GetSqlParameters, and null adds none. The type arguments, map and splitOn go
        /// unchanged to DataReaderExtension.MultiMapAsync, which builds the results from the
        /// reader.
        /// </summary>
        public async Task<IEnumerable<TReturn>> MultiMapAsync<T1, T2, T3, TReturn>(string query, Delegate map, dynamic parameters = null, string splitOn = "Id")
        {
            using (var cmd = _dataContext.CreateCommand())
            {
                cmd.CommandText = query;
                cmd.CommandType = CommandType.Text;
                if (parameters != null)
                    cmd.Parameters.AddRange(SqlBuilder.GetSqlParameters(parameters));
                // CloseConnection ties the connection to the reader, so closing the reader also
                // closes the connection. Both awaits sit inside the using block, so the command is
                // disposed only after the mapping has finished.
                return await DataReaderExtension.MultiMapAsync<T1, T2, T3, TReturn>(await cmd.ExecuteReaderAsync(CommandBehavior.CloseConnection), map, splitOn);
            }
        }

        /// <summary>
        /// filterCommand is only the filter part. SqlBuilder.SelectCommand builds the full statement
        /// for TModel around it.
        /// </summary>
        public virtual async Task<IList<TModel>> FindByAsync<TModel>(string filterCommand, dynamic prarameterValues) where TModel : new()
        {
            // prarameterValues is dynamic, so the GetByAsync call is bound at run time; its
            // public properties become the parameters, as in FindBy.
            return await this.GetByAsync<TModel>(SqlBuilder.SelectCommand<TModel>(filterCommand), prarameterValues);
        }

        /// <summary>
        /// Runs sqlCommand exactly as written, where FindByAsync instead wraps a filter in a SELECT
        /// generated for TModel. Parameters come from prarameterValues through GetByAsync, as in
        /// FindByAsync.
        /// </summary>
        public virtual async Task<IList<TModel>> QueryByAsync<TModel>(string sqlCommand, dynamic prarameterValues) where TModel : new()
        {
            return await this.GetByAsync<TModel>(sqlCommand, prarameterValues);
        }

        /// <summary>
        /// Takes ready-made SqlParameters and a command type, so it can also run stored procedures.
        /// A call that passes only the command string binds to this overload, because the dynamic
        /// overload has no default for its second argument.
        /// </summary>
        public virtual async Task<IList<TModel>> QueryByAsync<TModel>(string sqlCommand, CommandType commandType = CommandType.Text, SqlParameter[] sqlParams = null) where TModel : new()
        {
            return await this.ExecuteReaderAsync<TModel>(sqlCommand, commandType, sqlParams);
        }

        /// <summary>
        /// Returns the count that ADO.NET's ExecuteNonQuery reports for the statement: rows
        /// affected for INSERT, UPDATE and DELETE, and -1 for statements that report no count.
        /// </summary>
        public int ExecuteNonQuery(string commandText, CommandType commandType = CommandType.Text, SqlParameter[] sqlParams = null)
        {
            using (var cmd = _dataContext.CreateCommand())
            {
                cmd.CommandText = commandText;
                cmd.CommandType = commandType;
                // A null array and an empty array both skip AddRange, so callers may pass either
                // when the statement takes no parameters.
                if (sqlParams != null && sqlParams.Count() > 0)
                {
                    cmd.Parameters.AddRange(sqlParams);
                }
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Async twin of ExecuteNonQuery with the same parameter rule. The await sits inside the
        /// using block, so the command stays alive until the statement completes.
        /// </summary>
        public async Task<int> ExecuteNonQueryAsync(string commandText, CommandType commandType = CommandType.Text, SqlParameter[] sqlParams = null)
        {
            using (var cmd = _dataContext.CreateCommand())
            {
                cmd.CommandText = commandText;
                cmd.CommandType = commandType;
                if (sqlParams != null && sqlParams.Count() > 0)
                {
                    cmd.Parameters.AddRange(sqlParams);
                }
                return await cmd.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Returns the first column of the first row. The result is null when the query yields no
        /// rows and DBNull.Value when that cell is SQL NULL, so callers must handle both before
        /// casting.
        /// </summary>
        public object ExecuteScalar(string commandText, CommandType commandType = CommandType.Text, SqlParameter[] sqlParams = null)
        {
            using (var cmd = _dataContext.CreateCommand())
            {
                cmd.CommandText = commandText;
                cmd.CommandType = commandType;
                if (sqlParams != null && sqlParams.Count() > 0)
                {
                    cmd.Parameters.AddRange(sqlParams);
                }
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Async twin of ExecuteScalar. It has the same null and DBNull results, and the command is
        /// disposed only after the awaited result arrives.
        /// </summary>
        public async Task<object> ExecuteScalarAsync(string commandText, CommandType commandType = CommandType.Text, SqlParameter[] sqlParams = null)
        {
            using (var cmd = _dataContext.CreateCommand())
            {
                cmd.CommandText = commandText;
                cmd.CommandType = commandType;
                if (sqlParams != null && sqlParams.Count() > 0)
                {
                    cmd.Parameters.AddRange(sqlParams);
                }
                return await cmd.ExecuteScalarAsync();
            }
        }

        /// <summary>
        /// Reads every row into a list of new TModel objects through MapToList. TModel must have a
        /// public parameterless constructor to meet the new() constraint.
        /// </summary>
        public IList<TModel> ExecuteReader<TModel>(string commandText, CommandType commandType = CommandType.Text, SqlParameter[] sqlParams = null) where TModel : new()
        {
            using (var cmd = _dataContext.CreateCommand())
            {
                cmd.CommandText = commandText;
                cmd.CommandType = commandType;
                if (sqlParams != null && sqlParams.Count() > 0)
                {
                    cmd.Parameters.AddRange(sqlParams);
                }
                // The list is fully built before the return leaves the using block, so every row
                // has been read before the command is disposed. CloseConnection closes the
                // connection together with the reader.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection).MapToList<TModel>();
            }
        }

        /// <summary>
        /// Async twin of ExecuteReader, which QueryByAsync uses for its typed-parameter overload.
        /// </summary>
        public async Task<IList<TModel>> ExecuteReaderAsync<TModel>(string commandText, CommandType commandType = CommandType.Text, SqlParameter[] sqlParams = null) where TModel : new()
        {
            using (var cmd = _dataContext.CreateCommand())
            {
                cmd.CommandText = commandText;
                cmd.CommandType = commandType;
                if (sqlParams != null && sqlParams.Count() > 0)
                {
                    cmd.Parameters.AddRange(sqlParams);
                }
                // The inner await opens the reader, and the outer await waits until MapToListAsync
                // has built the whole list. Both happen before the using block disposes the
                // command.
                return await (await cmd.ExecuteReaderAsync()).MapToListAsync<TModel>();
            }
        }

        protected bool CheckUniqueConstraint<TModel>(TModel value, bool insertCase = true) where TModel : new()
        {
            if (value.IsNull())
                return true;

            var columnName = string.Empty;
            var columnValue = string.Empty;
            var keyColumnName = string.Empty;

            // Only the update filter reads keyColumnName. On insert it stays empty and goes
            // unused.
            if (!insertCase)
            {
                keyColumnName = "ID";
            }

            // This override also runs on insert, where it has no effect. On update it makes
            // ARAccountLinkModel exclude its own row by LinkID instead of ID.
            if (typeof(TModel).Name == "ARAccountLinkModel")
            {
                keyColumnName = "LinkID";
            }

            var columnKeyValue = 0;

            // Throws NotSupportedException for any model type that GetValueByModel does not list,
            // so a new model type needs a case there before it can be checked.
            BaseService.GetValueByModel<TModel>(value, out columnName, out columnValue, out columnKeyValue);

            string existCommand = "";
            bool exist = false;

            // The column names written into the SQL text come only from fixed literals in
            // GetValueByModel and the key names set above. The value and key always travel as the
            // parameters @__p1 and @__p2.
            if (insertCase)
            {
                existCommand = SqlBuilder.ExistCommand<TModel>($"{columnName} = @__p1");
                exist = this.Exist<TModel>(existCommand, parameters: new { __p1 = columnValue });
            }
            else
            {
                existCommand = SqlBuilder.ExistCommand<TModel>($"{columnName} = @__p1 AND {keyColumnName} != @__p2");
                exist = this.Exist<TModel>(existCommand, parameters: new { __p1 = columnValue, __p2 = columnKeyValue });
            }

            // The exception carries the model type name and the clashing value, for example
            // ("ItemModel", "A1").
            if (exist)
            {
                throw new UniqueConstraintException(typeof(TModel).Name, columnValue);
            }
            return true;
        }

        /// <summary>
        /// Follows the same steps and rules as CheckUniqueConstraint but awaits ExistAsync instead
        /// of calling Exist. Any key-column override added to one method must also be added to the
        /// other for the two to agree.
        /// </summary>
        protected async Task<bool> CheckUniqueConstraintAsync<TModel>(TModel value, bool insertCase = true) where TModel : new()
        {
            if (value.IsNull())
                return true;

            var columnName = string.Empty;
            var columnValue = string.Empty;
            var keyColumnName = string.Empty;

            if (!insertCase)
            {
                keyColumnName = "ID";
            }

            if (typeof(TModel).Name == "ARAccountLinkModel")
            {
                keyColumnName = "LinkID";
            }

            var columnKeyValue = 0;

            BaseService.GetValueByModel<TModel>(value, out columnName, out columnValue, out columnKeyValue);

            string existCommand = "";
            bool exist = false;

            if (insertCase)
            {
                existCommand = SqlBuilder.ExistCommand<TModel>($"{columnName} = @__p1");
                exist = await this.ExistAsync<TModel>(existCommand, parameters: new { __p1 = columnValue });
            }
            else
            {
                existCommand = SqlBuilder.ExistCommand<TModel>($"{columnName} = @__p1 AND {keyColumnName} != @__p2");
                exist = await this.ExistAsync<TModel>(existCommand, parameters: new { __p1 = columnValue, __p2 = columnKeyValue });
            }

            if (exist)
            {
                throw new UniqueConstraintException(typeof(TModel).Name, columnValue);
            }
            return true;
        }

        /// <summary>
        /// Maps a model to three things: the column holding its business value, that value as a
        /// string, and its integer key. It picks the case by comparing typeof(TModel).Name with
        /// nameof of each supported type. Every case assigns all three out values, and the default
        /// throws instead.
        /// </summary>
        private static void GetValueByModel<TModel>(TModel value, out string columnName, out string columnValue, out int columnKeyValue) where TModel : new()
        {
            switch (typeof(TModel).Name)
            {
                case nameof(ItemModel):
                    var itemModel = (value as ItemModel);
                    // columnKeyValue feeds @__p2 on update, while columnName and columnValue form
                    // the "{columnName} = @__p1" condition.
                    columnKeyValue = itemModel.Id;
                    columnName = "ItemLookupCode";
                    columnValue = itemModel.ItemLookupCode;
                    break;

                case nameof(CategoryModel):
                    var categoryModel = (value as CategoryModel);
                    columnKeyValue = categoryModel.Id;
                    columnName = "Code";
                    columnValue = categoryModel.Code;
                    break;

                case nameof(SupplierModel):
                    var supplierModel = (value as SupplierModel);
                    columnKeyValue = supplierModel.Id;
                    columnName = "Code";
                    columnValue = supplierModel.Code;
                    break;

                case nameof(TenderModel):
                    var tenderModel = (value as TenderModel);
                    columnKeyValue = tenderModel.Id;
                    columnName = "Code";
                    columnValue = tenderModel.Code;
                    break;

                case nameof(DepartmentModel):
                    var departmentModel = (value as DepartmentModel);
                    columnKeyValue = departmentModel.Id;
                    columnName = "Code";
                    columnValue = departmentModel.Code;
                    break;

                // nameof yields only the last segment of a nested type's name, so this case
                // compares against "AliasModel" alone. The nested cases for
                // CompositeItemDimensionModel and CustomerAliasModel match the same way.
                case nameof(ItemModel.AliasModel):
                    var aliasModel = (value as ItemModel.AliasModel);
                    columnKeyValue = aliasModel.Id;
                    columnName = "Alias";
                    columnValue = aliasModel.Alias;
                    break;

                case nameof(CashierModel):
                    var cashierModel = (value as CashierModel);
                    columnKeyValue = cashierModel.Id;
                    columnName = "Number";
                    columnValue = cashierModel.Number;
                    break;

                case nameof(StoreModel):
                    var storeModel = (value as StoreModel);
                    columnKeyValue = storeModel.Id;
                    columnName = "StoreCode";
                    columnValue = storeModel.StoreCode;
                    break;

                case nameof(RegisterModel):
                    var registerModel = (value as RegisterModel);
                    columnKeyValue = registerModel.Id;
                    columnName = "Number";
                    // ToString makes Number fit the string out value whatever its type, so the
                    // check compares against that text form in @__p1.
                    columnValue = registerModel.Number.ToString();
                    break;

                case nameof(SalesRepModel):
                    var salesRepModel = (value as SalesRepModel);
                    columnKeyValue = salesRepModel.Id;
                    columnName = "Number";
                    columnValue = salesRepModel.Number;
                    break;

                case nameof(CurrencyModel):
                    var currencyModel = (value as CurrencyModel);
                    columnKeyValue = currencyModel.Id;
                    columnName = "Code";
                    columnValue = currencyModel.Code;
                    break;

                case nameof(CompositeItemModel):
                    var compositeItemModel = (value as CompositeItemModel);
                    columnKeyValue = compositeItemModel.Id;
                    columnName = "ItemLookupCode";
                    columnValue = compositeItemModel.ItemLookupCode;
                    break;

                case nameof(SaleTaxModel):
                    var saleTaxModel = (value as SaleTaxModel);
                    columnKeyValue = saleTaxModel.Id;
                    columnName = "Code";
                    columnValue = saleTaxModel.Code;
                    break;

                case nameof(CustomerModel):
                    var customerModel = (value as CustomerModel);
                    columnKeyValue = customerModel.Id;
                    columnName = "AccountNumber";
                    columnValue = customerModel.AccountNumber;
                    break;

                case nameof(ReceiptModel):
                    var receiptModel = (value as ReceiptModel);
                    columnKeyValue = receiptModel.Id;
                    columnName = "Title";
                    columnValue = receiptModel.Title;
                    break;

                case nameof(ShippingModel):
                    var shippingModel = (value as ShippingModel);
                    columnKeyValue = shippingModel.Id;
                    columnName = "TrackingNumber";
                    columnValue = shippingModel.TrackingNumber;
                    break;

                case nameof(VoucherModel):
                    var voucherModel = (value as VoucherModel);
                    columnKeyValue = voucherModel.Id;
                    columnName = "Number";
                    columnValue = voucherModel.Number;
                    break;

                case nameof(POSProfileModel):
                    var posProfileModel = (value as POSProfileModel);
                    columnKeyValue = posProfileModel.Id;
                    columnName = "Code";
                    columnValue = posProfileModel.Code;
                    break;

                case nameof(CompositeItemModel.CompositeItemDimensionModel):
                    var compositeItemDimensionModel = (value as CompositeItemModel.CompositeItemDimensionModel);
                    columnKeyValue = compositeItemDimensionModel.Id;
                    columnName = "DimensionName";
                    columnValue = compositeItemDimensionModel.DimensionName;
                    break;

                case nameof(CustomerModel.CustomerAliasModel):
                    var customerAliasModel = (value as CustomerModel.CustomerAliasModel);
                    columnKeyValue = customerAliasModel.Id;
                    columnName = "AccountNumber";
                    columnValue = customerAliasModel.AccountNumber;
                    break;

                case nameof(ItemTaxModel):
                    var itemTaxModel = (value as ItemTaxModel);
                    columnKeyValue = itemTaxModel.Id;
                    columnName = "Code";
                    columnValue = itemTaxModel.Code;
                    break;

                case nameof(ReasonCodeModel):
                    var reasonCodeModel = (value as ReasonCodeModel);
                    columnKeyValue = reasonCodeModel.Id;
                    columnName = "Code";
                    columnValue = reasonCodeModel.Code;
                    break;

                case nameof(PhysicalInventoryModel):
                    var physicalInventoryModel = (value as PhysicalInventoryModel);
                    columnKeyValue = physicalInventoryModel.Id;
                    columnName = "Code";
                    columnValue = physicalInventoryModel.Code;
                    break;

                // The key serves as the checked column here. On insert, Id 7 gives the filter "Id
                // = @__p1" with "7", which matches only when a row already has that key.
                case nameof(PhysicalInventoryEntryModel):
                    var physicalEntryModel = (value as PhysicalInventoryEntryModel);
                    columnKeyValue = physicalEntryModel.Id;
                    columnName = "Id";
                    columnValue = physicalEntryModel.Id.ToString();
                    break;

                case nameof(InventoryTransferLogModel):
                    var inventoryTransferLogModel = (value as InventoryTransferLogModel);
                    columnKeyValue = inventoryTransferLogModel.Id;
                    columnName = "Id";
                    columnValue = inventoryTransferLogModel.Id.ToString();
                    break;

                case nameof(PurchaseOrderModel):
                    var purchaseOrderModel = (value as PurchaseOrderModel);
                    columnKeyValue = purchaseOrderModel.Id;
                    columnName = "PONumber";
                    columnValue = purchaseOrderModel.PONumber.ToString();
                    break;

                case nameof(TransferOrderModel):
                    var transferOrderModel = (value as TransferOrderModel);
                    columnKeyValue = transferOrderModel.Id;
                    columnName = "PONumber";
                    columnValue = transferOrderModel.PONumber.ToString();
                    break;

                // PODOrderModel, the entry and log models and the AR models expose their key as ID
                // rather than Id, so each case reads whichever property its model has.
                case nameof(PODOrderModel):
                    var poDOrderModel = (value as PODOrderModel);
                    columnKeyValue = poDOrderModel.ID;
                    columnName = "Number";
                    columnValue = poDOrderModel.Number.ToString();
                    break;

                // With both columns named ID, an update with ID 9 gives "ID = @__p1 AND ID !=
                // @__p2" with "9" and 9. No row can meet both conditions, so the update check
                // passes. An insert only finds a row that already has ID 9.
                case nameof(PurchaseOrderEntryModel):
                    var purchaseOrderEntryModel = (value as PurchaseOrderEntryModel);
                    columnKeyValue = purchaseOrderEntryModel.ID;
                    columnName = "ID";
                    columnValue = purchaseOrderEntryModel.ID.ToString();
                    break;

                case nameof(PODOrderEntryModel):
                    var poDOrderEntryModel = (value as PODOrderEntryModel);
                    columnKeyValue = poDOrderEntryModel.ID;
                    columnName = "ID";
                    columnValue = poDOrderEntryModel.ID.ToString();
                    break;

                case nameof(ItemValueLogModel):
                    var itemValueLogModel = (value as ItemValueLogModel);
                    columnKeyValue = itemValueLogModel.ID;
                    columnName = "ID";
                    columnValue = itemValueLogModel.ID.ToString();
                    break;

                case nameof(ShipViaModel):
                    var shipViaModel = (value as ShipViaModel);
                    columnKeyValue = shipViaModel.ID;
                    columnName = "Code";
                    columnValue = shipViaModel.Code.ToString();
                    break;

                case nameof(PurchaserModel):
                    var purchaserModel = (value as PurchaserModel);
                    columnKeyValue = purchaserModel.Id;
                    columnName = "Code";
                    columnValue = purchaserModel.Code.ToString();
                    break;

                case nameof(PaymentTermModel):
                    var paymentTermModel = (value as PaymentTermModel);
                    columnKeyValue = paymentTermModel.Id;
                    columnName = "Code";
                    columnValue = paymentTermModel.Code.ToString();
                    break;

                case nameof(ChargeModel):
                    var chargeModel = (value as ChargeModel);
                    columnKeyValue = chargeModel.Id;
                    columnName = "Code";
                    columnValue = chargeModel.Code.ToString();
                    break;

                case nameof(ARTransactionModel):
                    var arTransactionModel = (value as ARTransactionModel);
                    columnKeyValue = arTransactionModel.ID;
                    columnName = "ID";
                    columnValue = arTransactionModel.ID.ToString();
                    break;

                case nameof(ARAccountModel):
                    var arAccountModel = (value as ARAccountModel);
                    columnKeyValue = arAccountModel.ID;
                    columnName = "Number";
                    columnValue = arAccountModel.Number.ToString();
                    break;

                case nameof(ARAccountGroupModel):
                    var arAccountGroupModel = (value as ARAccountGroupModel);
                    columnKeyValue = arAccountGroupModel.ID;
                    columnName = "Code";
                    columnValue = arAccountGroupModel.Code.ToString();
                    break;

                case nameof(ARPaymentTermModel):
                    var arPaymentTermModel = (value as ARPaymentTermModel);
                    columnKeyValue = arPaymentTermModel.ID;
                    columnName = "Code";
                    columnValue = arPaymentTermModel.Code.ToString();
                    break;

                case nameof(ARFinanceChargeModel):
                    var arFinanceChargeModel = (value as ARFinanceChargeModel);
                    columnKeyValue = arFinanceChargeModel.ID;
                    columnName = "Code";
                    columnValue = arFinanceChargeModel.Code.ToString();
                    break;

                case nameof(ARAccountManagerModel):
                    var arAccountManagerModel = (value as ARAccountManagerModel);
                    columnKeyValue = arAccountManagerModel.ID;
                    columnName = "Code";
                    columnValue = arAccountManagerModel.Code.ToString();
                    break;

                // The column and the key column are both LinkID here, given the override in the
                // two checks. An insert with LinkID 3 runs "LinkID = @__p1" with "3", and an
                // update can never match, as in the ID cases.
                case nameof(ARAccountLinkModel):
                    var arAccountLinkModel = (value as ARAccountLinkModel);
                    columnKeyValue = arAccountLinkModel.LinkID;
                    columnName = "LinkID";
                    columnValue = arAccountLinkModel.LinkID.ToString();
                    break;

                // An audit entry has no unique column: like PhysicalInventoryEntryModel, the key
                // stands in, so the check passes on update.
                case nameof(AuditLogModel):
                    var auditLogModel = (value as AuditLogModel);
                    columnKeyValue = auditLogModel.Id;
                    columnName = "ID";
                    columnValue = auditLogModel.Id.ToString();
                    break;

                // Any type not listed ends here, so the checks fail with NotSupportedException
                // rather than silently skipping the duplicate test. A null value never reaches
                // this point, because both checks return before calling in.
                default:
                    throw new NotSupportedException("The value does not supported. Please check!");
            }
        }
    }
}

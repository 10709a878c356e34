/*
 * Provides BaseService's guards that run before writes, plus a helper that reads rows matching a
 * list of values. The unique check gets code/ID pairs and a column name from GetValueByModel. It
 * rejects repeated codes within the batch. It then asks the database whether any code is already
 * taken, excluding each pair's own ID when updating. The foreign-key checks throw when rows in
 * TModel's table hold the given value or values. The validation helpers run Validator and turn
 * errors into ArgumentException. Every check either returns true or throws, so callers use the
 * exception to stop the write.
 */
using MELDADEX.Store.Core.EntityFramework.Common;
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Exceptions;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    public partial class BaseService
    {
        protected bool CheckUniqueConstraint<TModel>(ICollection<TModel> values, bool insertCase = true) where TModel : new()
        {
            // Nothing is checked for a collection that IsNull reports as null, and the result is
            // true.
            if (values.IsNull())
            {
                return true;
            }

            var paramsListValues = new List<UniqueConstraintModel>();
            var columnName = string.Empty;
            // Key column name used only in the update branch, so that the row being updated is not
            // counted as a conflicting holder of its own code.
            var columnKeyName = $"ID";

            // The out arguments replace the initial values: paramsListValues gets one Code/Id pair
            // per model, and columnName gets the column those codes are compared against.
            GetValueByModel(values, out paramsListValues, out columnName);

            // Duplicates inside the batch are caught before any database query. For codes A, B, A
            // the group A has two members, so this throws. The message joins every code, here
            // "A,B,A", not only the repeated one.
            if (paramsListValues.GroupBy(f => f.Code).Any(g => g.Count() > 1))
            {
                throw new UniqueConstraintException(typeof(TModel).Name, string.Join(",", paramsListValues.Select(f => f.Code).ToList()));
            }

            var sqlQuery = "";
            var exist = false;

            if (insertCase)
            {
                // Insert case: one existence query over all codes in columnName; any existing row
                // with one of them counts as a conflict.
                exist = this.Exist<TModel, string>(paramsListValues.Select(f => f.Code).ToList(), columnName);
            }
            else
            {
                foreach (var valuePair in paramsListValues)
                {
                    // Update case: one query per pair. For Code "X" and Id 5, a row with X and ID
                    // 5 is the model itself and is not matched, while a row with X and ID 7 is.
                    // The loop stops at the first match.
                    sqlQuery = SqlBuilder.ExistCommand<TModel>($"{columnName} = @__p1 AND {columnKeyName} != @__p2");
                    exist = this.Exist<TModel>(sqlQuery, new { @__p1 = valuePair.Code, @__p2 = valuePair.Id }, CommandType.Text);

                    if (exist)
                    {
                        break;
                    }
                }
            }

            if (exist)
            {
                // Thrown for both branches when a conflict was found; the message again lists all
                // codes of the batch.
                throw new UniqueConstraintException(typeof(TModel).Name, string.Join(",", paramsListValues.Select(f => f.Code).ToList()));
            }

            return true;
        }

        /// <summary>
        /// Same steps as CheckUniqueConstraint, but awaits ExistAsync, so the per-pair queries of
        /// the update case run one after another, not in parallel.
        /// </summary>
        protected async Task<bool> CheckUniqueConstraintAsync<TModel>(ICollection<TModel> values, bool insertCase = true) where TModel : new()
        {
            if (values.IsNull())
            {
                return true;
            }

            var paramsListValues = new List<UniqueConstraintModel>();
            var columnName = string.Empty;
            var columnKeyName = $"ID";

            GetValueByModel(values, out paramsListValues, out columnName);

            if (paramsListValues.GroupBy(f => f.Code).Any(g => g.Count() > 1))
            {
                throw new UniqueConstraintException(typeof(TModel).Name, string.Join(",", paramsListValues.Select(f => f.Code).ToList()));
            }

            var sqlQuery = "";
            var exist = false;

            if (insertCase)
            {
                exist = await this.ExistAsync<TModel, string>(paramsListValues.Select(f => f.Code).ToList(), columnName);
            }
            else
            {
                foreach (var valuePair in paramsListValues)
                {
                    sqlQuery = SqlBuilder.ExistCommand<TModel>($"{columnName} = @__p1 AND {columnKeyName} != @__p2");
                    exist = await this.ExistAsync<TModel>(sqlQuery, new { @__p1 = valuePair.Code, @__p2 = valuePair.Id }, CommandType.Text);

                    if (exist)
                    {
                        break;
                    }
                }
            }

            if (exist)
            {
                throw new UniqueConstraintException(typeof(TModel).Name, string.Join(",", paramsListValues.Select(f => f.Code).ToList()));
            }

            return true;
        }

        protected bool CheckForeignKeyConstraint<TModel>(string columnName, dynamic paramValue) where TModel : new()
        {
            if (paramValue == null) // FK Null olarak verildiyse ilgili satir ist.bos oldugundan null olmali denildigi icin kontrol gerekmez
            {
                return true;
            }

            // Builds an existence query on TModel filtered by columnName equal to the bound value.
            // When any such row exists, the method throws, with the table name from GetTableName
            // in the message; otherwise it returns true.
            var sqlQuery = SqlBuilder.ExistCommand<TModel>($"{columnName} = @__p1");

            if (this.Exist<TModel>(sqlQuery, new { @__p1 = paramValue }, CommandType.Text))
            {
                throw new ForeignKeyConstraintException(typeof(TModel).GetTableName(), paramValue);
            }

            return true;
        }

        protected async Task<bool> CheckForeignKeyConstraintAsync<TModel>(string columnName, dynamic paramValue) where TModel : new()
        {
            if (paramValue == null) // FK Null olarak verildiyse ilgili satir ist.bos oldugundan null olmali denildigi icin kontrol gerekmez
            {
                return true;
            }

            // Same as the synchronous overload, awaiting ExistAsync.
            var sqlQuery = SqlBuilder.ExistCommand<TModel>($"{columnName} = @__p1");

            if (await this.ExistAsync<TModel>(sqlQuery, new { @__p1 = paramValue }, CommandType.Text))
            {
                throw new ForeignKeyConstraintException(typeof(TModel).GetTableName(), paramValue);
            }

            return true;
        }

        /// <summary>
        /// list uzerindeki foreign key kontrolu icin
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <param name="columnName">kontrol edilecek sutunun adi</param>
        /// <param name="paramValueList">kontrol edilecek deger</param>
        /// <returns></returns>
        protected async Task<bool> CheckForeignKeyConstraintAsync<TModel, TValue>(string columnName, IList<TValue> paramValueList) where TModel : new()
        {
            // The conditions short-circuit left to right, so a null or empty list returns true
            // without a query. Otherwise one ExistAsync call covers the whole list.
            if (paramValueList == null || paramValueList.Count == 0 || await this.ExistAsync<TModel, TValue>(paramValueList, columnName) == false) // FK Null olarak verildiyse ilgili satir ist.bos oldugundan null olmali denildigi icin kontrol gerekmez
            {
                return true;
            }

            // Values are joined into the message, so a list of 3 and 8 gives "3,8". Unlike the
            // single-value overload, this message uses the type name rather than the table name.
            throw new ForeignKeyConstraintException(typeof(TModel).Name, string.Join(",", paramValueList));
        }

        /// <summary>
        /// list uzerindeki foreign key kontrolu icin
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <param name="columnName">kontrol edilecek sutunun adi</param>
        /// <param name="paramValueList">kontrol edilecek deger</param>
        /// <returns></returns>
        protected bool CheckForeignKeyConstraint<TModel, TValue>(string columnName, IList<TValue> paramValueList) where TModel : new()
        {
            // Synchronous twin of the list overload above, with the same short-circuit order and
            // the same exception text.
            if (paramValueList == null || paramValueList.Count == 0 || this.Exist<TModel, TValue>(paramValueList, columnName) == false) // FK Null olarak verildiyse ilgili satir ist.bos oldugundan null olmali denildigi icin kontrol gerekmez
            {
                return true;
            }

            throw new ForeignKeyConstraintException(typeof(TModel).Name, string.Join(",", paramValueList));
        }

        protected bool ValidateBy<TModel>(ICollection<TModel> models)
        {
            var validator = new Validator<TModel>();
            var errors = new NotificationCollection();

            foreach (var model in models)
            {
                // One error collection is reused for all models, so it is cleared first. Without
                // this, an invalid model would make every later model fail too.
                errors.Clear();
                validator.Validate(model, errors);

                if (errors.ContainsErrors)
                {
                    // Stops at the first invalid model, with only that model's errors. Models
                    // after it are not validated, and an empty collection returns true.
                    throw new ArgumentException(errors.GetErrors());
                }
            }

            return true;
        }

        public NotificationCollection ValidateBy<TModel>(TModel model)
        {
            var validator = new Validator<TModel>();
            var errors = new NotificationCollection();

            validator.Validate(model, errors);

            // Because errors throw here, the collection returned below never contains errors.
            if (errors.ContainsErrors)
            {
                throw new ArgumentException(errors.GetErrors());
            }

            return errors;
        }

        public ModelStateValidation<TModel> ModelState<TModel>(TModel model) where TModel : new()
        {
            return new ModelStateValidation<TModel>(model);
        }

        /// <summary>
        /// Returns the state of the first invalid model, or of the last model when all are valid.
        /// A null or empty collection returns the state created below, which has no model.
        /// </summary>
        protected ModelStateValidation<TModel> ModelState<TModel>(ICollection<TModel> models) where TModel : new()
        {
            var modelState = new ModelStateValidation<TModel>();

            if (models == null)
            {
                return modelState;
            }

            foreach (var model in models)
            {
                modelState = ModelState(model);

                // IsValidIfNoThrowException false ends the loop, which keeps the state of that
                // first invalid model.
                if (modelState.IsValidIfNoThrowException == false)
                {
                    break;
                }
            }

            return modelState;
        }

        private async Task<IList<TModel>> GetByInternalAsync<TModel, T>(IEnumerable<T> values, string paramName) where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // With more than 20 values, the values are written into the SQL text as an IN list
                // rather than bound one parameter per value.
                if (values.Count() > 20)
                {
                    // Numeric and DateTime values go unquoted through FormatInValue, which adds
                    // quotes itself only for DateTime.
                    if (typeof(T) == typeof(int) || typeof(T) == typeof(short) || typeof(T) == typeof(double) || typeof(T) == typeof(decimal) || typeof(T) == typeof(DateTime))
                    {
                        command.CommandText = SqlBuilder.SelectCommand<TModel>($"{paramName} IN ({string.Join(",", values.Select(v => FormatInValue(v)))})");
                    }
                    else
                    {
                        // Other types are turned into strings, each wrapped in single quotes with
                        // inner quotes doubled. For example, O'Neil and Ann give IN
                        // ('O''Neil','Ann').
                        command.CommandText = SqlBuilder.SelectCommand<TModel>($"{paramName} IN ('{string.Join("','", values.Select(v => Convert.ToString(v).Replace("'", "''")))}')");
                    }
                }
                else
                {
                    // With 20 or fewer values, the filter built by SelectBy gets the values bound
                    // through AddArrayParameters under paramName.
                    command.CommandText = SqlBuilder.SelectBy<TModel>(paramName);
                    command.AddArrayParameters(paramName, values);
                }

                // The first await opens the reader, and the second maps its rows into TModel
                // instances.
                return await (await command.ExecuteReaderAsync()).MapToListAsync<TModel>();
            }
        }

        private IList<TModel> GetByInternal<TModel, T>(IEnumerable<T> values, string paramName) where TModel : new()
        {
            using (var command = _dataContext.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                if (values.Count() > 20)
                {
                    if (typeof(T) == typeof(int) || typeof(T) == typeof(short) || typeof(T) == typeof(double) || typeof(T) == typeof(decimal) || typeof(T) == typeof(DateTime))
                    {
                        command.CommandText = SqlBuilder.SelectCommand<TModel>($"{paramName} IN ({string.Join(",", values.Select(v => FormatInValue(v)))})");
                    }
                    else
                    {
                        command.CommandText = SqlBuilder.SelectCommand<TModel>($"{paramName} IN ('{string.Join("','", values.Select(v => Convert.ToString(v).Replace("'", "''")))}')");
                    }
                }
                else
                {
                    command.CommandText = SqlBuilder.SelectBy<TModel>(paramName);
                    command.AddArrayParameters(paramName, values);
                }

                // CommandBehavior.CloseConnection closes the connection when the reader is closed.
                return command.ExecuteReader(CommandBehavior.CloseConnection).MapToList<TModel>();
            }
        }

        private static string FormatInValue<T>(T value)
        {
            // The value is boxed through object because a generic T cannot be cast straight to
            // DateTime. The fixed pattern with milliseconds and the invariant culture give a text
            // that does not depend on the server's culture.
            if (value is DateTime)
            {
                return "'" + ((DateTime)(object)value).ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            }

            // The invariant culture keeps a point as decimal separator, so 1.5 renders as "1.5"
            // even under cultures that would write "1,5" and break the comma-separated IN list.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Builds SQL Server command text and SqlParameter lists for entity types from their Table, Column
 * and Key attributes. Get<T> reflects a type into a Schema holding a table name and columns, and
 * every builder below starts from that schema. The select and exist builders return plain strings,
 * with caller-supplied WHERE text appended as is. Insert, Update and Delete on an entity return a
 * Clause that pairs the SQL with parameters named after column names. Null values in inserts and
 * updates are replaced by the table's default constraints, which are read through the app setting
 * singleton.
 */
using MELDADEX.Store.Core.EntityFramework.DataContext;
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public static class SqlBuilder
    {
        /// <summary>
        /// Schemas built by Get&lt;T&gt;, stored under the table name and shared by all callers
        /// across threads.
        /// </summary>
        static ConcurrentDictionary<string, Schema> _dicSchemas = new ConcurrentDictionary<string, Schema>();
        /// <summary>
        /// Column TypeName values that mark database-generated columns. Insert and Update leave
        /// these columns out of their field lists and parameters.
        /// </summary>
        static List<string> _ignoreFields = new List<string> { "identity", "timestamp" };

        // Determine if central aware (cached to prevent multiple calls to Initialize)
        static bool? _isCentralAware;

        /// <summary>
        /// Returns an empty string rather than throwing when T has no [Table] attribute.
        /// Get&lt;T&gt; turns that empty string into an exception.
        /// </summary>
        internal static string GetTableName<T>()
        {
            Attribute tableAttribute = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute));
            if (tableAttribute == null)
                return string.Empty;

            return (tableAttribute as TableAttribute).Name;
    }

        private static Schema Get<T>()
        {
            // Determine if central aware
            if (!_isCentralAware.HasValue)
            {
                // Initialize is called here only to read IsCentralAware. The result is kept in
                // _isCentralAware, so later calls skip it.
                var instance = MELDADEXStoreEntityFramework.Initialize();
                _isCentralAware = instance.IsCentralAware;
            }

            var key = typeof(T).FullName;

            if (_dicSchemas.ContainsKey(key))
            {
                var keyValue = _dicSchemas.FirstOrDefault(f => f.Key.Contains(key));
                return keyValue.Value;
            }

            var tableName = GetTableName<T>();

            if (string.IsNullOrEmpty(tableName))
                throw new Exception("Table name is not exist.");

            var columns = new List<Column>();

            // In a store that is not central aware, "SyncGuid" is appended once to the shared
            // ignore list. The Any check prevents duplicates, and the change affects every schema
            // built afterwards, not only T's.
            if (_isCentralAware.HasValue && !_isCentralAware.Value
                && !MELDADEXStoreEntityFramework.IgnoredFieldList.Any(f => f.Equals("SyncGuid", StringComparison.OrdinalIgnoreCase)))
            {
                MELDADEXStoreEntityFramework.IgnoredFieldList.Add("SyncGuid");
            }

            // Retrieve the properties ignoring properties (i.e. SyncGuid)
            PropertyInfo[] propertyInfos = (from p in typeof(T).GetProperties()
                                            where !MELDADEXStoreEntityFramework.IgnoredFieldList.Any(f => f.Equals(p.Name, StringComparison.OrdinalIgnoreCase))
                                            select p).ToArray();

            // Throws when every public property is on the ignore list, as well as when T has no
            // public properties at all.
            if (propertyInfos.Length < 1)
                throw new Exception("Model does not have any properties.");

            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                // Only properties with a [Column] attribute become columns, so a property without
                // one is invisible to every builder. The column name comes from the attribute, not
                // from the property name.
                ColumnAttribute[] columnAttributes = (ColumnAttribute[])propertyInfo.GetCustomAttributes(typeof(ColumnAttribute), false);
                if (columnAttributes.Length > 0)
                {
                    // A column is marked as a key when its property carries [Key]. Update, Delete
                    // and the insert-id fallback select on this flag.
                    Attribute key_attribute = propertyInfo.GetCustomAttribute(typeof(KeyAttribute));
                    columns.Add(new Column()
                    {
                        Name = columnAttributes[0].Name,
                        TypeName = columnAttributes[0].TypeName,
                        Key = key_attribute != null,
                        Type = propertyInfo.PropertyType,
                        PropertyName = propertyInfo.Name
                    });
                }
            }

            var schema = new Schema()
            {
                TableName = tableName,
                Columns = columns
            };

            // The schema is stored under the table name. Two types mapped to the same table share
            // a single entry, and whichever is added first stays.
            if (!_dicSchemas.ContainsKey(tableName))
                _dicSchemas.TryAdd(tableName, schema);

            return schema;
        }


        /// <summary>
        /// Turns each public property of an object, typically an anonymous one, into a parameter
        /// named after the property. For new { Code = "A", Qty = (int?)null }, it yields Code = "A"
        /// and Qty = DBNull.Value, because a null value is sent as DBNull.
        /// </summary>
        public static SqlParameter[] GetSqlParameters(dynamic parameters)
        {
            IList<SqlParameter> sqlParameters = new List<SqlParameter>();
            foreach (var item in parameters.GetType().GetProperties())
            {
                var propValue = parameters.GetType().GetProperty(item.Name).GetValue(parameters, null);
                sqlParameters.Add(new SqlParameter(item.Name, propValue == null ? DBNull.Value : propValue));
            }
            return sqlParameters.ToArray();
        }

        public static SqlParameter[] AddArrayParameters<T>(this SqlCommand cmd, string paramNameRoot, IEnumerable<T> values)
        {
            /* An array cannot be simply added as a parameter to a SqlCommand so we need to loop through things and add it manually. 
             * Each item in the array will end up being it's own SqlParameter so the return value for this must be used as part of the
             * IN statement in the CommandText.
             */
            List<SqlParameter> parameters = new List<SqlParameter>();
            List<string> parameterName = new List<string>();
            int i = 1;
            foreach (T value in values)
            {
                string paramName = string.Format("@{0}{1}", paramNameRoot, i++);
                parameterName.Add(paramName);

                SqlParameter param = new SqlParameter(paramName, value);

                cmd.Parameters.Add(param);
                parameters.Add(param);
            }

            cmd.CommandText = cmd.CommandText.Replace("{" + paramNameRoot + "}", String.Join(",", parameterName));

            return parameters.ToArray();
        }

        public static string SelectCommand<T>()
        {
            Schema schema = Get<T>();
            // Each column is aliased to its property name, so result columns line up with the
            // entity's properties when read back.
            return "SELECT " + string.Join(", ", schema.Columns.Select(f => "[" + f.Name + "] AS [" + f.PropertyName + "]")) + " FROM " + schema.TableName + " ";
        }

        public static string SelectCommand<T>(string parameters)
        {
            Schema schema = Get<T>();
            // The parameters string is placed after WHERE verbatim, so any values in it must
            // already be parameter references supplied by the caller.
            return "SELECT " + string.Join(", ", schema.Columns.Select(f => "[" + f.Name + "] AS [" + f.PropertyName + "]")) + " FROM " + schema.TableName + " WHERE " + parameters + " ";
        }

        public static string SelectBy<T>(string paramName)
        {
            Schema schema = Get<T>();
            // Produces "X IN({X})" for paramName X. The {X} token is meant to be expanded by
            // AddArrayParameters on the command with the same root.
            var clause = paramName + " IN({" + paramName + "})";
            return "SELECT " + string.Join(", ", schema.Columns.Select(f => "[" + f.Name + "] AS [" + f.PropertyName + "]")) + " FROM " + schema.TableName + " WHERE " + clause + " ";
        }

        public static string ExistBy<T>(string paramName)
        {
            Schema schema = Get<T>();
            var clause = paramName + " IN({" + paramName + "})";
            // "SELECT TOP 1 1" returns a single row when a match exists and no rows otherwise, so
            // callers test for the presence of a result.
            return "SELECT TOP 1 1 FROM " + schema.TableName + " WHERE " + clause + " ";
        }

        public static string ExistCommand<T>(string parameters)
        {
            Schema schema = Get<T>();
            return "SELECT TOP 1 1 FROM " + schema.TableName + " WHERE " + parameters + " ";
        }

        /// <summary>
        /// Builds an INSERT followed by a SELECT that returns the new row's id. Property values, or
        /// their defaults when null, become parameters named after their column names.
        /// </summary>
        public static Clause Insert<T>(T entity)
        {
            Schema schema = Get<T>();
            IList<PropertyInfo> properties = new List<PropertyInfo>(entity.GetType().GetProperties());
            // Retrieve the table name of the model
            var tableName = schema.TableName;
            // Get the default constraint settings
            var constraintSetting = MELDADEXStoreAppSetting.Instance.GetDefaultConstrains(tableName);
            // Initialize the fields and value fields
            var fields = "";
            var values = "";
            var listParams = new List<SqlParameter>();
            var isIdentity = false;

            // Retrieve the actual schema columns of the model
            foreach (var prop in properties)
            {
                // Properties are matched to columns by property name. Properties that are ignored
                // or have no [Column] attribute get no match and are skipped.
                var column = schema.Columns.FirstOrDefault(f => f.PropertyName == prop.Name);
                // If the property has a matching column
                if (column != null)
                {
                    // Get the type name of the column
                    var type = column.TypeName;
                    // Determine if is the column is identity (auto-inc)
                    if (type != null && "identity".Contains(type))
                    {
                        isIdentity = true;
                    }

                    // If column is allowed to modify
                    if (type == null || !_ignoreFields.Contains(type))
                    {
                        if (string.IsNullOrEmpty(fields))
                        {
                            fields = column.Name ?? "";
                            // Placeholders come from the ToSqlParam extension, and the parameter
                            // added below uses the bare column name to match it.
                            values = column.Name.ToSqlParam() ?? "";
                        }
                        else
                        {
                            fields += ", [" + column.Name + "]";
                            values += ", " + column.Name.ToSqlParam();
                        }

                        object value = prop.GetValue(entity, null);
                        value = AssignDefaultValue(constraintSetting, column, value);

                        listParams.Add(new SqlParameter(column.Name, value));
                    }
                }
            }

            // The statement to fetch last insert id value
            var fetchLastInsertIdStatement = "SELECT CAST(@@IDENTITY AS BIGINT)";

            // Without an identity column, the "last insert id" is the entity's own key value,
            // echoed back through the __LastInsertId parameter. DBNull is sent when the key value
            // is null.
            if (!isIdentity)
            {
                var columnKey = schema.Columns.FirstOrDefault(f => f.Key == true);
                if(columnKey!= null)
                {
                    var idValue = properties.FirstOrDefault(f => f.Name == columnKey.PropertyName).GetValue(entity, null);
                    fetchLastInsertIdStatement = "SELECT @__LastInsertId";
                    listParams.Add(new SqlParameter("__LastInsertId", idValue ?? DBNull.Value));
                }
            }

            return new Clause
            {
                Sql = "INSERT INTO " + schema.TableName + "( " + fields + " ) VALUES (" + values + ") ; " + fetchLastInsertIdStatement + " ",
                Parameters = listParams
            };
        }

        /// <summary>
        /// Builds an UPDATE whose SET list covers the writable columns. Its WHERE clause ANDs every
        /// [Key] property, and key values use "__"-prefixed parameters so they don't clash with the
        /// SET parameters of the same column.
        /// </summary>
        public static Clause Update<T>(T entity)
        {
            Schema schema = Get<T>();
            List<PropertyInfo> properties = new List<PropertyInfo>(entity.GetType().GetProperties());
            var fields = "";
            var criteria = "";

            // retrieve the table name or model
            var tableName = schema.TableName;
            // Get the default constraints settings
            var constraintSetting = MELDADEXStoreAppSetting.Instance.GetDefaultConstrains(tableName);

            IList<SqlParameter> parameters = new List<SqlParameter>();

            // Get all the properties of the model and compare will the actual schema columns
            foreach (PropertyInfo prop in properties)
            {
                // Here the key flag is read from the property's own [Key] attribute, not from the
                // schema's Column.Key, although both come from the same attribute.
                Attribute key = prop.GetCustomAttribute(typeof(KeyAttribute));
                Column column = schema.Columns.FirstOrDefault(f => f.PropertyName == prop.Name);
                if (column != null)
                {
                    string fieldName = column.Name;
                    if (key != null)
                    {
                        var param = "__" + fieldName;
                        if (string.IsNullOrEmpty(criteria))
                        {
                            criteria = fieldName + "=@" + param;
                        }
                        else
                        {
                            criteria += " AND " + fieldName + "=@" + param;
                        }
                        parameters.Add(new SqlParameter(param, prop.GetValue(entity, null)));
                    }

                    // if column is allowed to modify
                    if (_ignoreFields.Contains(column.TypeName) == false)
                    {
                        if (string.IsNullOrEmpty(fields))
                        {
                            fields = "[" + fieldName + "]=" + fieldName.ToSqlParam();
                        }
                        else
                        {
                            fields += ", [" + fieldName + "]=" + fieldName.ToSqlParam();
                        }
                        object value = prop.GetValue(entity, null);
                        value = AssignDefaultValue(constraintSetting, column, value);

                        parameters.Add(new SqlParameter(column.Name, value));
                    }
                }
            }
            return new Clause
            {
                Sql = "UPDATE " + schema.TableName + " SET " + fields + " WHERE " + criteria,
                Parameters = parameters
            };
        }

        /// <summary>
        /// Leaves non-null values untouched. A null value gets the column's default constraint when
        /// one is defined, and otherwise becomes DBNull.
        /// </summary>
        private static object AssignDefaultValue(IList<DefaultConstraintsModel> defaultConstraintsModels, Column column, object value)
        {
            if (value == null)
            {
                var constraintValue = defaultConstraintsModels.FirstOrDefault(f => f.ColumnName == column.Name);
                if (constraintValue == null || constraintValue.Definition.IsNullOrEmpty())
                {
                    value = DBNull.Value;
                }
                else
                {
                    // Strips the parentheses SQL Server wraps around default definitions. For
                    // example, "((0))" becomes "0", which is passed on as a string.
                    var val = constraintValue.Definition.TrimEnd(')').TrimStart('(');
                    // A default whose trimmed text equals getdate, ignoring case, is evaluated on
                    // the client as the local current time.
                    if (val.Equals("getdate", StringComparison.CurrentCultureIgnoreCase))
                    {
                        value = DateTime.Now;
                    }
                    else
                    {
                        value = val.Replace("''", "");
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Deletes by the schema's key columns only. When no key column has a matching property,
        /// the criteria stay empty and the statement ends in a bare WHERE.
        /// </summary>
        public static Clause Delete<T>(T entity)
        {
            Schema schema = Get<T>();
            IList<PropertyInfo> properties = new List<PropertyInfo>(entity.GetType().GetProperties());
            var criteria = "";
            IList<SqlParameter> parameters = new List<SqlParameter>();

            var keys = schema.Columns.Where(f => f.Key == true).Select(f => f).ToList();

            foreach (var column in keys)
            {
                string fieldname = column.Name;
                PropertyInfo prop = properties.FirstOrDefault(f => f.Name == column.PropertyName);

                if (prop != null)
                {
                    if (string.IsNullOrEmpty(criteria))
                    {
                        criteria = fieldname + "=" + fieldname.ToSqlParam();
                    }
                    else
                    {
                        criteria += " AND " + fieldname + "=" + fieldname.ToSqlParam();
                    }

                    parameters.Add(new SqlParameter(fieldname, prop.GetValue(entity, null)));
                }
            }

            return new Clause
            {
                Sql = "DELETE " + schema.TableName + " WHERE " + criteria,
                Parameters = parameters
            };
        }

        /// <summary>
        /// The ids are inlined rather than parameterized, and TOP caps the delete at their count.
        /// For ids {3, 8}, this gives "DELETE TOP(2) Table WHERE ID IN (3,8)".
        /// </summary>
        public static string Delete<T>(params int[] ids)
        {
            Schema schema = Get<T>();
            var strIds = string.Join(",", ids);
            var count = ids.Count();
            return string.Format("DELETE TOP({0}) {1} WHERE ID IN ({2}) ", count, schema.TableName, strIds);
        }

        /// <summary>
        /// The criteria are appended verbatim after WHERE, in the same way as ExistCommand.
        /// </summary>
        public static string Delete<T>(string deleteCriteria)
        {
            Schema schema = Get<T>();
            return "DELETE " + schema.TableName + " WHERE " + deleteCriteria + " ";
        }
    }
}

/*
 * Reflection helpers that move values between objects and turn object lists into DataTables. MapTo
 * and CopyFrom pair properties by case-insensitive name: MapTo converts each value through
 * ChangeType, while CopyFrom copies only type-compatible values. Both swallow per-property
 * exceptions, so a failed property keeps its previous value. ToDataTable and its required-fields
 * variant build columns from properties carrying a ColumnAttribute and skip names in the shared
 * MELDADEXStoreEntityFramework.IgnoredFieldList. Both may add SyncGuid to that list, which then
 * affects every later call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;
using System.Xml.Serialization;
using MELDADEX.Store.Core.EntityFramework;
using MELDADEX.Store.Core.EntityFramework.Attributes;

namespace MELDADEX.Store.Core.EntityFramework.Extensions
{
    public static class DataMapperExtension
    {
        /// <summary>
        /// Type names, of the property or of the ColumnAttribute TypeName, that stop a property
        /// from becoming a column; List.Contains compares them case-sensitively.
        /// </summary>
        static List<string> _ignoreFields = new List<string>() { 
            "identity"
            , "timestamp"
        };

        //Map To another object (clone)
        public static T MapTo<T>(this object sourceObject) where T: new()
        {
            // Creates a fresh T and fills each public writable instance property whose name
            // matches a source property, ignoring case; the value goes through ChangeType, so a
            // source string "5" fills an int or int? target with 5.
            T toObj = new T();
            Type toType = typeof(T);
            Type fromType = sourceObject.GetType();
            PropertyInfo[] toPropertyArray = toType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            Dictionary<string, PropertyInfo> fromPropDic = new Dictionary<string, PropertyInfo>();

            // Keys are upper-cased names; two source properties differing only in case make
            // ToDictionary throw here, before the loop and outside its try.
            fromPropDic = fromType.GetProperties(BindingFlags.Instance | BindingFlags.Public).ToDictionary(
                  p => p.Name.ToUpper()
                , p => p);

            foreach (PropertyInfo topro in toPropertyArray)
            {
                // Any failure for one property, such as a value Convert.ChangeType cannot convert,
                // is swallowed, and that property keeps the default set by new T().
                try
                {
                    if (fromPropDic.ContainsKey(topro.Name.ToUpper()))
                    {
                        var fromValue = fromPropDic[topro.Name.ToUpper()].GetValue(sourceObject, null);

                        if (topro.CanWrite)
                        {
                            topro.SetValue(toObj, ChangeType(fromValue, topro.PropertyType), null);
                        }
                    }
                }
                catch
                {

                }
            }

            return toObj;
        }

        /// <summary>
        /// Copies onto an existing object in place without any conversion. A value is copied only
        /// when the target's underlying type can hold the source's underlying type, so int? copies
        /// to int and a derived type copies to its base, but int never copies to long.
        /// </summary>
        public static void CopyFrom<T>(this T toObject, object fromObject)
        {
            Type objFromType = fromObject.GetType();

            foreach (var toPro in toObject.GetType().GetProperties())
            {
                try
                {
                    // The IgnoreCase lookup pairs Name with NAME; if two source properties match,
                    // GetProperty throws and the catch skips this target property.
                    PropertyInfo fromPro = objFromType.GetProperty(toPro.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

                    if (fromPro != null)
                    {
                        // The test asks whether the target can hold the source value.
                        Type sourceType = (Nullable.GetUnderlyingType(fromPro.PropertyType) ?? fromPro.PropertyType);
                        Type targetType = (Nullable.GetUnderlyingType(toPro.PropertyType) ?? toPro.PropertyType);

                        // Properties marked with IgnoreCopyAttribute keep their current value, as
                        // do read-only ones.
                        if (targetType.IsAssignableFrom(sourceType)
                            && toPro.CanWrite
                            && !IsIgnoreCopy(toPro))
                        {
                            toPro.SetValue(toObject, fromPro.GetValue(fromObject, null), null);
                        }

                        // This is checked independently of the copy above: a target property named
                        // exactly SyncGuid that has a same-named source property always gets a new
                        // Guid, replacing any copied value.
                        if (toPro.Name == "SyncGuid")
                        {
                            toPro.SetValue(toObject, Guid.NewGuid(), null);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Unwraps Nullable&lt;T&gt; before Convert.ChangeType: ChangeType&lt;int?&gt;(null)
        /// returns null, and ChangeType&lt;int?&gt;("7") converts to int 7 and then casts that to
        /// int?.
        /// </summary>
        public static T ChangeType<T>(object value)
        {
            Type conversionType = typeof(T);

            if (conversionType.IsGenericType && conversionType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (value == null)
                {
                    return default(T);
                }

                conversionType = Nullable.GetUnderlyingType(conversionType);
            }

            return (T)Convert.ChangeType(value, conversionType);
        }

        /// <summary>
        /// Same as the generic version, but the target type is passed at run time; MapTo needs this
        /// form because it knows property types only through reflection.
        /// </summary>
        public static object ChangeType(object value, Type conversion)
        {
            Type conversionType = conversion;

            if (conversionType.IsGenericType && conversionType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (value == null)
                {
                    return null;
                }

                conversionType = Nullable.GetUnderlyingType(conversionType);
            }

            return Convert.ChangeType(value, conversionType);
        }

        public static DataTable ToDataTable<T>(this IEnumerable<T> items)
        {
			// The table takes T's short type name.
			var tb = new DataTable(typeof(T).Name);

            // Initialize() is called on every invocation. When the configuration is not
            // central-aware, SyncGuid is appended once to the shared ignore list and stays there
            // for all later tables.
            if (!MELDADEXStoreEntityFramework.Initialize().IsCentralAware
                && !MELDADEXStoreEntityFramework.IgnoredFieldList.Any(f => f.Equals("SyncGuid", StringComparison.OrdinalIgnoreCase)))
            {
                MELDADEXStoreEntityFramework.IgnoredFieldList.Add("SyncGuid");
            }


            // Names in the ignore list drop properties case-insensitively; if none remain, the
            // method throws.
            var props = typeof(T).GetProperties().Where(p => !MELDADEXStoreEntityFramework.IgnoredFieldList.Any(f => f.Equals(p.Name, StringComparison.OrdinalIgnoreCase))).ToList();

            if (props.Count < 1)
            {
                throw new Exception("Model does not have any properties.");
            }

			// The list is walked by index because entries are removed in place; after a removal,
			// i-- makes the next pass look at the element that slid into slot i.
			for (int i = 0; i < props.Count; i++)
			{
                var prop = props[i];

                // A property whose type name is identity or timestamp gets no column.
                if (prop.PropertyType != null && _ignoreFields.Contains(prop.PropertyType.Name))
                {
                    continue;
                }

			    var attrs = (ColumnAttribute[])prop.GetCustomAttributes(typeof(ColumnAttribute), false);

			    // Only properties with a ColumnAttribute become columns, named by the attribute's
			    // Name rather than the property name. Properties without one, or whose TypeName is
			    // identity or timestamp, are removed from props.
			    if (attrs.Length != 0 && !_ignoreFields.Contains(attrs[0].TypeName))
			    {
			        // Enum properties become int columns. A nullable enum's base type is
			        // ValueType, so it takes the other branch, and its column uses the enum type
			        // after Nullable unwrapping.
			        if (prop.PropertyType.BaseType.FullName == "System.Enum")
			        {
			            tb.Columns.Add(attrs[0].Name, typeof(int));
			        }
			        else
			        {
			            tb.Columns.Add(attrs[0].Name, (Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
			        }
			    }
			    else
			    {
			        props.Remove(prop);
			        i--;
			    }
			}

            // Each item yields one row, with values read from props in list order.
            foreach (T item in items)
			{
				var values = new object[props.Count];

                for (var i = 0; i < props.Count; i++)
				{
					values[i] = props[i].GetValue(item, null);
				}

				tb.Rows.Add(values);
			}

			return tb;
		}

        /// <summary>
        /// Same pipeline as ToDataTable, except that names in requiredFields, compared
        /// case-insensitively, bring back properties the ignore list would drop and let identity or
        /// timestamp typed properties through.
        /// </summary>
        public static DataTable ToDataTableWithRequiredFields<T>(this IEnumerable<T> items, List<string> requiredFields)
        {
            var tb = new DataTable(typeof(T).Name);

            if (!MELDADEXStoreEntityFramework.Initialize().IsCentralAware
                && !MELDADEXStoreEntityFramework.IgnoredFieldList.Any(f => f.Equals("SyncGuid", StringComparison.OrdinalIgnoreCase)))
            {
                MELDADEXStoreEntityFramework.IgnoredFieldList.Add("SyncGuid");
            }

            var props = typeof(T).GetProperties().Where(p => !MELDADEXStoreEntityFramework.IgnoredFieldList.Any(f => f.Equals(p.Name, StringComparison.OrdinalIgnoreCase)) || requiredFields.Any(f => f.Equals(p.Name, StringComparison.OrdinalIgnoreCase))).ToList();

            if (props.Count < 1)
            {
                throw new Exception("Model does not have any properties.");
            }

            for (int i = 0; i < props.Count; i++)
            {
                var prop = props[i];

                // requiredFields is matched against the property name here but against the
                // ColumnAttribute's Name below. A required property whose column name differs from
                // its property name is therefore still removed if its TypeName is identity or
                // timestamp.
                if (prop.PropertyType == null || !_ignoreFields.Contains(prop.PropertyType.Name) ||
                    requiredFields.Any(f => f.Equals(prop.Name, StringComparison.OrdinalIgnoreCase)))
                {
					var attrs = (ColumnAttribute[])prop.GetCustomAttributes(typeof(ColumnAttribute), false);

                    if (attrs.Length != 0 &&
                        (!_ignoreFields.Contains(attrs[0].TypeName) ||
                         requiredFields.Any(f => f.Equals(attrs[0].Name, StringComparison.OrdinalIgnoreCase))))
                    {
                        if (prop.PropertyType.BaseType.FullName == "System.Enum")
                        {
                            tb.Columns.Add(attrs[0].Name, typeof(int));
                        }
                        else
                        {
                            tb.Columns.Add(attrs[0].Name, (Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
                        }
                    }
                    else
                    {
                        props.Remove(prop);
                        i--;
                    }
                }
            }

            foreach (T item in items)
            {
                var values = new object[props.Count];

                for (var i = 0; i < props.Count; i++)
                {
                    values[i] = props[i].GetValue(item, null);
                }

                tb.Rows.Add(values);
            }

            return tb;
        }

        /// <summary>
        /// True when any custom attribute on the property is an IgnoreCopyAttribute; CopyFrom uses
        /// this to leave such properties untouched.
        /// </summary>
        static bool IsIgnoreCopy(PropertyInfo prop)
        {
            object[] atts = prop.GetCustomAttributes(true);

            if (atts.Any())
            {
                if (atts.Any(x => x is IgnoreCopyAttribute))
                {
                    return true;
                }
            }

            return false;
        }
        
    }
}

/*
 * Materializes rows from ADO.NET readers into objects by matching column names to public property
 * names, ignoring case. MapToList, MapToListAsync and MapToSingleAsync map every column of each
 * row and close the reader afterwards; MapType and HasColumn work on a single IDataRecord.
 * MultiMap and MultiMapAsync split each row into consecutive column ranges, one per type argument,
 * at positions found by GetSplitIndexes. They fill one object per range through the private
 * MapToSingle helpers and pass those objects to a caller-supplied delegate. Only those helpers use
 * propertyCacheDictionary, a lock-guarded per-type cache shared across threads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace MELDADEX.Store.Core.EntityFramework.Extensions
{
    public static class DataReaderExtension
    {
        /// <summary>
        /// Keyed by type; each value maps upper-cased property names to PropertyInfo. Entries are
        /// added once and never removed.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, PropertyInfo>> propertyCacheDictionary = new Dictionary<Type, Dictionary<string, PropertyInfo>>();

        /// <summary>
        /// Returns an empty list for a null reader. DBNull becomes null, and values are assigned
        /// without conversion, so a column whose type differs from the property type makes SetValue
        /// throw.
        /// </summary>
        public static IList<T> MapToList<T>(this DbDataReader dr) where T : new()
        {
            if (dr == null)
            {
                return new List<T>();
            }

            var type = typeof(T);

            var entities = new List<T>();

            Dictionary<string, PropertyInfo> proDic = new Dictionary<string, PropertyInfo>();
            // Built on every call rather than taken from the cache; two properties whose names
            // differ only in case make ToDictionary throw.
            proDic = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).ToDictionary(
                  p => p.Name.ToUpper()
                , p => p);

            try
            {
                while (dr.Read())
                {
                    var t = new T();
                    //这个循环将列名和字典的key比较，然后获取列值赋给字典值对应的对象。
                    for (int inx = 0; inx < dr.FieldCount; inx++)
                    {
                        // When several columns share a name, later columns overwrite earlier ones
                        // on the same object.
                        if (proDic.ContainsKey(dr.GetName(inx).ToUpper()))
                        {
                            PropertyInfo info = proDic[dr.GetName(inx).ToUpper()];
                            if ((info != null) && info.CanWrite)
                            {
                                object val = dr.GetValue(inx);
                                info.SetValue(t, (val == DBNull.Value) ? null : val, null);
                            }
                        }
                    }
                    entities.Add(t);
                }
            }
            finally
            {
                // The reader is closed even when mapping throws, so the caller cannot read further
                // result sets from it afterwards.
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }
            return entities;
        }

        /// <summary>
        /// Asynchronous counterpart of MapToList, with one difference: a null reader yields null
        /// rather than an empty list.
        /// </summary>
        public static async Task<IList<T>> MapToListAsync<T>(this DbDataReader dr) where T : new()
        {
            if (dr == null)
            {
                return null;
            }

            var type = typeof(T);

            var entities = new List<T>();

            var proDic = new Dictionary<string, PropertyInfo>();
            var prosInType = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            proDic = prosInType.ToDictionary(
                  p => p.Name.ToUpper()
                , p => p);

            try
            {
                while (await dr.ReadAsync())
                {
                    var t = new T();
                    //这个循环将列名和字典的key比较，然后获取列值赋给字典值对应的对象。
                    for (int inx = 0; inx < dr.FieldCount; inx++)
                    {
                        if (proDic.ContainsKey(dr.GetName(inx).ToUpper()))
                        {
                            PropertyInfo info = proDic[dr.GetName(inx).ToUpper()];
                            if ((info != null) && info.CanWrite)
                            {
                                object val = dr.GetValue(inx);
                                info.SetValue(t, (val == DBNull.Value) ? null : val, null);
                            }
                        }
                    }
                    entities.Add(t);
                }
            }
            finally
            {
                if (!dr.IsClosed)
                {
                    dr.Close();
                }
            }
            return entities;
        }

        /// <summary>
        /// Reads and maps every row but returns only the first, or default(T) when the reader is
        /// null or has no rows. The null check sits inside the try, so finally must test for null
        /// again.
        /// </summary>
        public static async Task<T> MapToSingleAsync<T>(this DbDataReader dr) where T : new()
        {
            var type = typeof(T);

            var entities = new List<T>();

            var proDic = new Dictionary<string, PropertyInfo>();
            var prosInType = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            proDic = prosInType.ToDictionary(
                  p => p.Name.ToUpper()
                , p => p);

            try
            {
                if (dr != null)
                {
                    while (await dr.ReadAsync())
                    {
                        var t = new T();
                        //这个循环将列名和字典的key比较，然后获取列值赋给字典值对应的对象。
                        for (int inx = 0; inx < dr.FieldCount; inx++)
                        {
                            if (proDic.ContainsKey(dr.GetName(inx).ToUpper()))
                            {
                                PropertyInfo info = proDic[dr.GetName(inx).ToUpper()];
                                if ((info != null) && info.CanWrite)
                                {
                                    object val = dr.GetValue(inx);
                                    info.SetValue(t, (val == DBNull.Value) ? null : val, null);
                                }
                            }
                        }
                        entities.Add(t);
                    }
                }
            }
            finally
            {
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }
            }
            return entities.FirstOrDefault();
        }

        /// <summary>
        /// Only creates and fills the parameter; the caller still has to add it to
        /// command.Parameters.
        /// </summary>
        public static IDbDataParameter CreateParameter(this IDbCommand command, string name, object value)
        {
            var p = command.CreateParameter();
            p.ParameterName = name;
            p.Value = value;
            return p;
        }

        /// <summary>
        /// Linear, culture-invariant, case-insensitive scan over all column names.
        /// </summary>
        public static bool HasColumn(this IDataRecord dr, string columnName)
        {
            for (int i = 0; i < dr.FieldCount; i++)
            {
                if (dr.GetName(i).Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Fills properties that have a same-named column and a non-DBNull value; the others keep
        /// the values set by new T(). Values are assigned without conversion.
        /// </summary>
        public static T MapType<T>(this IDataRecord record) where T : class, new()
        {
            var item = new T();
            var properties = typeof(T).GetProperties();

            foreach (var property in properties)
            {
                if (!HasColumn(record, property.Name))
                    continue;

                if (!record.IsDBNull(record.GetOrdinal(property.Name)))
                    property.SetValue(item, record[property.Name]);
            }

            return item;
        }

        /// <summary>
        /// Returns every position of columnName, ignoring case, except position 0. The first object
        /// always starts at column 0, so a match there is never a split point.
        /// </summary>
        private static IEnumerable<int> GetAllIndexesOfColumnName(this IDataReader reader, string columnName)
        {
            var indexes = new List<int>();

            for (var i = 0; i < reader.FieldCount; i++)
            {
                if (reader.GetName(i).Equals(columnName, StringComparison.OrdinalIgnoreCase) && i > 0)
                {
                    indexes.Add(i);
                }
            }

            return indexes;
        }

        /// <summary>
        /// The lock covers both lookup and insertion, so concurrent callers build each type's
        /// dictionary at most once and never see a half-filled cache.
        /// </summary>
        private static Dictionary<string, PropertyInfo> GetPropertiesFromCache(Type type)
        {
            Dictionary<string, PropertyInfo> dic;

            lock (propertyCacheDictionary)
            {
                if (!propertyCacheDictionary.TryGetValue(type, out dic))
                {
                    dic = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).ToDictionary(
                      p => p.Name.ToUpper()
                    , p => p);

                    propertyCacheDictionary[type] = dic;
                }
            }

            return dic;
        }

        internal class DontMap { }

        /// <summary>
        /// Take columns Id, Name, Id, Title, Id, Total with splitOn "Id" and a three-parameter map:
        /// GetSplitIndexes returns [2, 4, 6], so in every row T1 reads columns 0-1, T2 reads 2-3
        /// and T3 reads 4-5.
        /// </summary>
        public static IEnumerable<TReturn> MultiMap<T1, T2, T3, T4, T5, T6, TReturn>(this DbDataReader reader, Delegate map, string splitOn)
        {
            if (reader == null)
            {
                return new List<TReturn>();
            }

            var parameters = map.Method.GetParameters().Where(p => p.GetType() != typeof(DontMap)).ToArray();
            var results = new List<TReturn>();
            // splitIndexes holds one end position per map parameter, the last being FieldCount.
            // Range i runs from the previous end (0 for the first) up to splitIndexes[i].
            var splitIndexes = reader.GetSplitIndexes(splitOn, parameters).ToList();

            // Activator.CreateInstance<T> needs a public parameterless constructor for all six
            // types, including any the map does not take; instances beyond the split count are
            // never replaced.
            var firstObj = Activator.CreateInstance<T1>();
            var secondObj = Activator.CreateInstance<T2>();
            var thirdObj = Activator.CreateInstance<T3>();
            var fourthObj = Activator.CreateInstance<T4>();
            var fifthObj = Activator.CreateInstance<T5>();
            var sixthObj = Activator.CreateInstance<T6>();


            // Each row replaces the mapped objects with newly created ones, so the map receives
            // distinct instances per row.
            while (reader.Read())
            {
                for (var i = 0; i < splitIndexes.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            firstObj = reader.MapToSingle<T1>(0, splitIndexes[i]);
                            break;
                        case 1:
                            secondObj = reader.MapToSingle<T2>(splitIndexes[i - 1], splitIndexes[i]);
                            break;
                        case 2:
                            thirdObj = reader.MapToSingle<T3>(splitIndexes[i - 1], splitIndexes[i]);
                            break;
                        case 3:
                            fourthObj = reader.MapToSingle<T4>(splitIndexes[i - 1], splitIndexes[i]);
                            break;
                        case 4:
                            fifthObj = reader.MapToSingle<T5>(splitIndexes[i - 1], splitIndexes[i]);
                            break;
                        case 5:
                            sixthObj = reader.MapToSingle<T6>(splitIndexes[i - 1], splitIndexes[i]);
                            break;
                    }
                }

                // map is cast to the Func type matching its parameter count, so a delegate of any
                // other type makes the cast throw. Counts outside 2-6 add nothing to results.
                switch (parameters.Length)
                {
                    case 2:
                        results.Add(((Func<T1, T2, TReturn>)map)(firstObj, secondObj));
                        break;
                    case 3:
                        results.Add(((Func<T1, T2, T3, TReturn>)map)(firstObj, secondObj, thirdObj));
                        break;
                    case 4:
                        results.Add(((Func<T1, T2, T3, T4, TReturn>)map)(firstObj, secondObj, thirdObj, fourthObj));
                        break;
                    case 5:
                        results.Add(((Func<T1, T2, T3, T4, T5, TReturn>)map)(firstObj, secondObj, thirdObj, fourthObj, fifthObj));
                        break;
                    case 6:
                        results.Add(((Func<T1, T2, T3, T4, T5, T6, TReturn>)map)(firstObj, secondObj, thirdObj, fourthObj, fifthObj, sixthObj));
                        break;
                }
            }

            return results;
        }

        /// <summary>
        /// Asynchronous three-type version of MultiMap; only maps taking two or three parameters
        /// produce results.
        /// </summary>
        public static async Task<IEnumerable<TReturn>> MultiMapAsync<T1, T2, T3, TReturn>(this DbDataReader reader, Delegate map, string splitOn)
        {
            if (reader == null)
            {
                return new List<TReturn>();
            }

            var mapperInfo = map.Method;
            var parameters = mapperInfo.GetParameters().Where(p => p.GetType() != typeof(DontMap)).ToArray();
            var results = new List<TReturn>();

            var splitIndexes = reader.GetSplitIndexes(splitOn, parameters).ToList();


            var firstObj = Activator.CreateInstance<T1>();
            var secondObj = Activator.CreateInstance<T2>();
            var thirdObj = Activator.CreateInstance<T3>();

            while (await reader.ReadAsync())
            {
                for (var i = 0; i < splitIndexes.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            firstObj = await reader.MapToSingleAsync<T1>(0, splitIndexes[i]);
                            break;
                        case 1:
                            secondObj = await reader.MapToSingleAsync<T2>(splitIndexes[i - 1], splitIndexes[i]);
                            break;
                        case 2:
                            thirdObj = await reader.MapToSingleAsync<T3>(splitIndexes[i - 1], splitIndexes[i]);
                            break;

                    }
                }

                switch (parameters.Length)
                {
                    case 2:
                        results.Add(((Func<T1, T2, TReturn>)map)(firstObj, secondObj));
                        break;
                    case 3:
                        results.Add(((Func<T1, T2, T3, TReturn>)map)(firstObj, secondObj, thirdObj));
                        break;
                }
            }

            return results;
        }

        /// <summary>
        /// Maps columns from startIndex up to, but not including, endIndex onto a new T. An empty
        /// or reversed range, a negative start or a null reader returns the blank instance; a
        /// reversed range occurs when split columns are listed out of order.
        /// </summary>
        private static T MapToSingle<T>(this DbDataReader reader, int startIndex, int endIndex)
        {
            var t = Activator.CreateInstance<T>();

            if (reader == null || startIndex >= endIndex || startIndex < 0)
            {
                return t;
            }

            // Uses the shared cache because this runs once per range for every row.
            var proDic = GetPropertiesFromCache(typeof(T));

            //This for loop compares the column name with the key of the dictionary, and then gets the column value and assigns it to the object corresponding to the dictionary value.
            for (var i = startIndex; i < endIndex; i++)
            {
                if (proDic.ContainsKey(reader.GetName(i).ToUpper()))
                {
                    PropertyInfo info = proDic[reader.GetName(i).ToUpper()];
                    if ((info != null) && info.CanWrite)
                    {
                        object val = reader.GetValue(i);
                        info.SetValue(t, (val == DBNull.Value) ? null : val, null);
                    }
                }
            }
            
            return t;
        }

        /// <summary>
        /// Same range mapping as MapToSingle, returned as a Task for MultiMapAsync.
        /// </summary>
        private static async Task<T> MapToSingleAsync<T>(this DbDataReader reader, int startIndex, int endIndex)
        {
            var t = Activator.CreateInstance<T>();

            if (reader == null || startIndex >= endIndex || startIndex < 0)
            {
                return t;
            }

            var proDic = GetPropertiesFromCache(typeof(T));

            //This for loop compares the column name with the key of the dictionary, and then gets the column value and assigns it to the object corresponding to the dictionary value.
            for (var i = startIndex; i < endIndex; i++)
            {
                if (proDic.ContainsKey(reader.GetName(i).ToUpper()))
                {
                    PropertyInfo info = proDic[reader.GetName(i).ToUpper()];
                    if ((info != null) && info.CanWrite)
                    {
                        object val = reader.GetValue(i);
                        info.SetValue(t, (val == DBNull.Value) ? null : val, null);
                    }
                }
            }

            return t;
        }

        /// <summary>
        /// Takes at most parameters.Length - 1 trimmed names from the comma-separated splitOn.
        /// Split always yields at least one piece, so the empty case is reached only when map has
        /// fewer than two parameters.
        /// </summary>
        private static IList<int> GetSplitIndexes(this IDataReader reader, string splitOn, ParameterInfo[] parameters)
        {
            var splits = splitOn.Split(',').Select(s => s.Trim()).Take(parameters.Length - 1).ToArray();

            if (splits.Length == 0)
            {
                throw new ArgumentException(
                    "When using the multi-mapping APIs ensure you set the splitOn param if you have keys other than Id");
            }

            var splitIndexes = new List<int>();

            // A single name is reused for every boundary: it must occur after column 0 at least
            // parameters.Length - 1 times, and the first that many occurrences become the
            // boundaries.
            if (splits.Length == 1)
            {
                var indexes = reader.GetAllIndexesOfColumnName(splits[0]);

                if (indexes.Count() > 0
                    && indexes.Count() >= parameters.Length - 1)
                {
                    splitIndexes.AddRange(indexes.Take(parameters.Length - 1));
                }
                else
                {
                    throw new ArgumentException("Multi-map error: splitOn column '" + splits[0] +
                                                "' was not found - please ensure your splitOn parameter is set and in the correct order");
                }
            }
            else
            {
                // With several names, each contributes its first occurrence after column 0; they
                // must be listed in column order, or later ranges come out empty.
                foreach (var split in splits)
                {
                    var indexes = reader.GetAllIndexesOfColumnName(split);
                    if (indexes.Count() > 0)
                    {
                        splitIndexes.Add(indexes.First());
                    }
                    else
                    {
                        throw new ArgumentException("Multi-map error: splitOn column '" + split +
                                                    "' was not found - please ensure your splitOn parameter is set and in the correct order");
                    }
                }
            }

            // FieldCount closes the last range, so the final type reads through to the end of the
            // row.
            splitIndexes.Add(reader.FieldCount);
            return splitIndexes;
        }
    }
}

/*
 * Extension predicates that report whether a value is missing: the generic overloads compare with
 * null, the collection overloads also treat zero elements as missing, and the string overloads
 * treat the empty string as missing. Each IsNull is the exact negation of the matching NotNull.
 */
using System.Collections.Generic;

namespace MELDADEX.Store.Core.EntityFramework.Extensions
{
    internal static class Check
    {
        /// <summary>
        /// For a non-nullable value type T the comparison with null is never true, so this returns
        /// true for any such value.
        /// </summary>
        public static bool NotNull<T>(this T value)
        {
            if (value == null)
            {
                return false;
            }
            return true;
        }

        public static bool NotNull<T>(this ICollection<T> values)
        {
            if (values == null || values.Count == 0)
            {
                return false;
            }
            return true;
        }

        public static bool IsNull<T>(this T value)
        {
            if (value == null)
            {
                return true;
            }
            return false;
        }

        public static bool IsNull<T>(this ICollection<T> values)
        {
            if (values == null || values.Count == 0)
            {
                return true;
            }
            return false;
        }


        public static bool NotNull(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            return true;
        }

        public static bool IsNull(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }

            return false;
        }
    }
}

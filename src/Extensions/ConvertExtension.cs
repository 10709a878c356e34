/*
 * Small conversion helpers: parsing an object's text into int or short, prefixing a name with @ to
 * form a SQL parameter name, and formatting a DateTime as a compact timestamp.
 */
using System;

namespace MELDADEX.Store.Core.EntityFramework.Extensions
{
    public static class ConvertExtension
    {
        public static int ToInt(this object value)
        {
            if (value.IsNullOrEmpty())
            {
                return 0;
            }

            // Int32.Parse uses the current culture and throws on text that is not an integer in
            // range.
            return Int32.Parse(value.ToString());
        }

        public static short ToShort(this object value)
        {
            return Int16.Parse(value.ToString());
        }

        public static string ToSqlParam(this string value)
        {
            return string.Format("@{0}", value);
        }

        public static String ConvertToString(this DateTime value)
        {
            // Yields fourteen digits with no separators, using a 24-hour clock.
            return value.ToString("yyyyMMddHHmmss");
        }
    }
}

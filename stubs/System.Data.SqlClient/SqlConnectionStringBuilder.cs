// Part of the SQL Server stand-in over SQLite (stubs/System.Data.SqlClient), not the real SqlClient.
// SqlConnectionStringBuilder: the keys the library sets and reads. For the stand-in, Data Source names
// the SQLite database file; the other keys are kept in the string and otherwise ignored.
using System.Data.Common;
using System.Globalization;

namespace System.Data.SqlClient
{
    public sealed class SqlConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SqlConnectionStringBuilder() { }
        /// <summary>
        /// Any keyword is accepted and kept, unlike SqlClient, whose builder throws
        /// ArgumentException for a keyword it does not support.
        /// </summary>
        public SqlConnectionStringBuilder(string connectionString) { ConnectionString = connectionString ?? ""; }

        public string DataSource { get => Get("", "Data Source", "Server", "Address", "Addr", "Network Address"); set => Set(value, "Data Source", "Server", "Address", "Addr", "Network Address"); }
        public string InitialCatalog { get => Get("", "Initial Catalog", "Database"); set => Set(value, "Initial Catalog", "Database"); }
        public string UserID { get => Get("", "User ID", "UID", "User"); set => Set(value, "User ID", "UID", "User"); }
        public string Password { get => Get("", "Password", "PWD"); set => Set(value, "Password", "PWD"); }
        public int ConnectTimeout
        {
            get => int.Parse(Get("15", "Connect Timeout", "Connection Timeout", "Timeout"), CultureInfo.InvariantCulture);
            set => Set(value.ToString(CultureInfo.InvariantCulture), "Connect Timeout", "Connection Timeout", "Timeout");
        }
        public bool IntegratedSecurity { get => Bool(Get("False", "Integrated Security", "Trusted_Connection")); set => Set(value.ToString(), "Integrated Security", "Trusted_Connection"); }
        public bool MultipleActiveResultSets { get => Bool(Get("False", "MultipleActiveResultSets", "Multiple Active Result Sets")); set => Set(value.ToString(), "MultipleActiveResultSets", "Multiple Active Result Sets"); }

        static bool Bool(string v) => v.Equals("true", StringComparison.OrdinalIgnoreCase) || v.Equals("yes", StringComparison.OrdinalIgnoreCase) || v.Equals("sspi", StringComparison.OrdinalIgnoreCase);

        string Get(string fallback, params string[] keys)
        {
            foreach (var k in keys) if (TryGetValue(k, out var v) && v != null) return Convert.ToString(v, CultureInfo.InvariantCulture);
            return fallback;
        }

        void Set(string value, string key, params string[] synonyms)
        {
            foreach (var k in synonyms) Remove(k);
            this[key] = value;
        }
    }
}

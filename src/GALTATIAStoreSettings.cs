/*
 * Keeps application settings as attributes on elements under a single configuration root in an XML
 * file, and builds a SQL Server connection string from some of them. GetValue and SetValue load
 * the file into the shared static _configDoc on first use through GetConfiguration, then look up
 * the element at /configuration/<section>. SetValue writes the whole document back to
 * ConfigFilePath after each change. The database element holds server and name as plain
 * attributes, while user, password, timeout and the trusted flag live inside one connection string
 * that is stored through Encrypt in its value attribute. The typed getters wrap GetValue with
 * TryParse and a fallback default.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Xml;



namespace MELDADEX.Store.Core.EntityFramework
{
    /// <summary>
    /// Every member is static, so all settings are process-wide and there is no instance state.
    /// </summary>
    public class GALTATIAStoreSettings
    {
        public const string CONFIG_FILE_REL_PATH = "SelneRia";
        public const string CONFIG_FILE_NAME = "RMHPOS.config";
        private const string ENCRYPTION_KEY = "ENCRYPTION_KEY_PLACEHOLDER";
        private const string CONFIG_ROOT = "configuration";
        private const string CONFIG_SECTION_PATH_SEPARATOR = "/";

        public const string PRODUCT = "RH POS";
        public const string PRODUCT_VERSION = "1.0";


        private const string CONNECTION_STRING_TAG = "database";
        private const string CONNECTION_STRING_SERVER = "server";
        private const string CONNECTION_STRING_DATABASE = "name";
        private const string CONNECTION_STRING_USER = "user";
        private const string CONNECTION_STRING_PASSWORD = "password";
        private const string CONNECTION_STRING_TIMEOUT = "timeout";
        private const string CONNECTION_USE_TRUSTED = "useTrusted";


        /// <summary>
        /// The in-memory document shared by every reader and writer. It stays null until the first
        /// GetValue or SetValue, and each GetConfiguration call replaces it with a newly loaded
        /// document.
        /// </summary>
        private static XmlDocument _configDoc = null;
        private static byte[] key;
        private static byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

        /// <summary>
        /// When this is null or whitespace, GetConfiguration fills it with ConfigFolderName plus
        /// CONFIG_FILE_NAME, so it must be set before the first read to use a different file.
        /// </summary>
        public static string ConfigFilePath { get; set; }
        public static string ConfigFileName { get { return Path.GetFileName(ConfigFilePath); } }
        public static string ConfigFolderName
        {
            get
            {
                // Computed again on every call under CommonApplicationData; it does not look at
                // ConfigFilePath.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CONFIG_FILE_REL_PATH);
            }
        }

        /// <summary>
        /// Builds the string purely from the arguments and never touches the file.
        /// </summary>
        public static string GetConnectionString(string sServer, string sDatabase, int iTimeout, string sUser, string sPassword, bool bUseTrusted)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = sServer;
            builder.InitialCatalog = sDatabase;
            builder.ConnectTimeout = iTimeout;
            // Multiple active result sets are always enabled, whatever the other arguments are.
            builder.MultipleActiveResultSets = true;

            // With trusted security on, sUser and sPassword are ignored and no credentials are put
            // in the string.
            if (bUseTrusted)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.IntegratedSecurity = false;
                builder.UserID = sUser;
                builder.Password = sPassword;
            }

            return builder.ConnectionString;
        }


        public static string ConnectionString
        {
            // Each read goes back to the document: server and database come from plain attributes,
            // while the other four values each decrypt and parse the stored connection string
            // separately. UseTrustedConnection never returns null, so .Value does not throw here.
            get { return GetConnectionString(ServerName, DatabaseName, Timeout, UserName, Password, UseTrustedConnection.Value); }
        }

        public static string ServerName
        {
            // Stored unencrypted as the server attribute of the database element.
            get { return GetValue(CONNECTION_STRING_TAG, CONNECTION_STRING_SERVER); }
            set { SetValue(CONNECTION_STRING_TAG, CONNECTION_STRING_SERVER, value); }
        }
        public static string DatabaseName
        {
            get { return GetValue(CONNECTION_STRING_TAG, CONNECTION_STRING_DATABASE); }
            set { SetValue(CONNECTION_STRING_TAG, CONNECTION_STRING_DATABASE, value); }
        }
        public static string UserName
        {
            // Kept inside the encrypted connection string, so setting it rewrites, re-encrypts and
            // saves that whole string.
            get { return GetValueForConnectionString(CONNECTION_STRING_USER); }
            set { SetValueForConnectionString(CONNECTION_STRING_USER, value); }
        }
        public static string Password
        {
            get { return GetValueForConnectionString(CONNECTION_STRING_PASSWORD); }
            set { SetValueForConnectionString(CONNECTION_STRING_PASSWORD, value); }
        }
        public static int Timeout
        {
            get
            {
                int iTimeOut;
                // Returns 15 when no connection string is stored, because the empty result fails
                // to parse. When a string is stored, the builder reports its ConnectTimeout, which
                // SqlConnectionStringBuilder also defaults to 15.
                if (!Int32.TryParse(GetValueForConnectionString(CONNECTION_STRING_TIMEOUT), out iTimeOut))
                    return 15;
                else
                    return iTimeOut;
            }
            set { SetValueForConnectionString(CONNECTION_STRING_TIMEOUT, value.ToString()); }
        }
        /// <summary>
        /// Despite the nullable type, the getter only returns true or false. Setting null stores
        /// value.ToString(), which is "", and SetValueForConnectionString turns that into false.
        /// </summary>
        public static bool? UseTrustedConnection
        {
            get
            {
                bool bVal;
                if (!Boolean.TryParse(GetValueForConnectionString(CONNECTION_USE_TRUSTED), out bVal))
                    return false;
                else
                    return bVal;
            }
            set { SetValueForConnectionString(CONNECTION_USE_TRUSTED, value.ToString()); }
        }




        /// <summary>
        /// Decrypts the database element's value attribute and reads one part of it through
        /// SqlConnectionStringBuilder. It returns "" when nothing is stored, and also for a type
        /// that matches none of the four keys.
        /// </summary>
        private static string GetValueForConnectionString(string type)
        {
            string value = string.Empty;
            string sConnStr = GetValue(CONNECTION_STRING_TAG, "value", true);
            if (!string.IsNullOrWhiteSpace(sConnStr))
            {
                SqlConnectionStringBuilder Builder = new SqlConnectionStringBuilder(sConnStr);
                if (type == CONNECTION_STRING_PASSWORD)
                    value = Builder.Password;
                else if (type == CONNECTION_STRING_USER)
                    value = Builder.UserID;
                else if (type == CONNECTION_USE_TRUSTED)
                    value = Builder.IntegratedSecurity.ToString();
                else if (type == CONNECTION_STRING_TIMEOUT)
                    value = Builder.ConnectTimeout.ToString();

            }
            return value ?? string.Empty;
        }

        /// <summary>
        /// Read-modify-write: it loads the current decrypted connection string, replaces only the
        /// requested part, then encrypts and saves the whole string. When nothing is stored yet,
        /// GetValue gives "" and the builder starts empty.
        /// </summary>
        private static void SetValueForConnectionString(string type, string value)
        {
            string sConnStr = GetValue(CONNECTION_STRING_TAG, "value", true);
            SqlConnectionStringBuilder Builder = new SqlConnectionStringBuilder(sConnStr);

            if (type == CONNECTION_STRING_PASSWORD)
                Builder.Password = value;
            else if (type == CONNECTION_STRING_USER)
                Builder.UserID = value;
            else if (type == CONNECTION_USE_TRUSTED)
            {
                bool bVal;
                if (!Boolean.TryParse(value, out bVal))
                    Builder.IntegratedSecurity = false;
                else
                    Builder.IntegratedSecurity = bVal;
            }
            else if (type == CONNECTION_STRING_TIMEOUT)
            {
                int iVal;
                // An unparseable value such as "abc" stores 15 instead of failing.
                if (!Int32.TryParse(value, out iVal))
                    Builder.ConnectTimeout = 15; //use our default for the system
                else
                    Builder.ConnectTimeout = iVal;
            }

            // Saving with encryption on means the stored attribute never holds the plain
            // connection string.
            SetValue(CONNECTION_STRING_TAG, "value", Builder.ConnectionString, true);
        }

        /// <summary>
        /// Example: ("srv", "db", "x=1") gives "server=srv;Initial Catalog=db;x=1".
        /// </summary>
        private static string ConnectionStringSettings(string server, string database, string other)
        {
            return string.Format("server={0};Initial Catalog={1};{2}", server, database, other);
        }

        /// <summary>
        /// Returns null both when the section element is missing and when the element lacks the
        /// attribute.
        /// </summary>
        private static XmlAttribute GetAttributeValue(XmlDocument configDoc, string section, string attributeName)
        {
            XmlAttribute xmlAttr = null;
            XmlNode tempNode = GetNodeBySection(configDoc, section, attributeName);
            if (tempNode != null)
                xmlAttr = tempNode.Attributes[attributeName];

            return xmlAttr;
        }

        private static XmlNode GetNodeBySection(XmlDocument configDoc, string section, string attributeName)
        {
            if (configDoc == null)
                return GetConfiguration(true);

            // Example: section "database" gives "/configuration/database". A nested section such
            // as "a/b" gives "/configuration/a/b".
            string sectionPath = String.Format("{0}{1}{0}{2}", CONFIG_SECTION_PATH_SEPARATOR, CONFIG_ROOT, section);
            return configDoc.SelectSingleNode(sectionPath);
        }

        /// <summary>
        /// Walks each segment of sectionPath below /configuration and creates any missing element
        /// under the previous one. For "a/b" it checks /configuration/a, then /configuration/a/b.
        /// It needs the root element to exist and saves the document even when nothing was added.
        /// </summary>
        private static XmlNode InsertMissingNode(XmlDocument configDoc, string sectionPath)
        {
            string[] sections = sectionPath.Split(new string[] { CONFIG_SECTION_PATH_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);

            string tempPath = string.Format("{0}{1}", CONFIG_SECTION_PATH_SEPARATOR, CONFIG_ROOT);
            XmlNode parentNode = configDoc.SelectSingleNode(string.Format("{0}{1}", CONFIG_SECTION_PATH_SEPARATOR, CONFIG_ROOT));
            XmlNode tempNode = null;
            foreach (string section in sections)
            {
                tempPath += (CONFIG_SECTION_PATH_SEPARATOR + section);
                tempNode = configDoc.SelectSingleNode(tempPath);
                if (tempNode == null)
                {
                    tempNode = configDoc.CreateElement(section);
                    parentNode.AppendChild(tempNode);
                }

                parentNode = tempNode;
            }

            // This save happens before the caller appends its attribute, so the new attribute only
            // reaches disk on SetValue's later save.
            SaveConfiguration();

            return tempNode;
        }

        /// <summary>
        /// Creates a new attribute holding the plain value. SetValue overwrites that value, with
        /// encryption when asked, before it saves.
        /// </summary>
        private static XmlAttribute InsertMissingAttribute(XmlDocument configDoc, string sectionPath, string attributeName, string value)
        {
            XmlAttribute xmlAttr = null;
            XmlNode parentNode = InsertMissingNode(configDoc, sectionPath);
            if (parentNode != null)
            {
                xmlAttr = configDoc.CreateAttribute(attributeName);
                xmlAttr.Value = value;

                parentNode.Attributes.Append(xmlAttr);
            }

            return xmlAttr;
        }

        /// <summary>
        /// Refuses to overwrite an existing file, creates the folder if needed, and returns an open
        /// stream positioned at the start of a minimal document.
        /// </summary>
        private static FileStream CreateConfigFile()
        {
            FileStream fs = null;
            string sFilePath = ConfigFilePath;

            if (File.Exists(sFilePath))
                throw new Exception("Creating configuration file when one already exists");

            string sFolderPath = ConfigFolderName;
            if (!Directory.Exists(sFolderPath))
                Directory.CreateDirectory(sFolderPath);

            fs = File.Create(sFilePath);

            // On Windows only, adds an allow rule that gives the world SID full control of the new
            // file.
            if (OperatingSystem.IsWindows())
            {
                FileSecurity fileSecurity = new FileInfo(sFilePath).GetAccessControl();
                SecurityIdentifier localUsers = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                fileSecurity.AddAccessRule(new FileSystemAccessRule(localUsers, FileSystemRights.FullControl, AccessControlType.Allow));
                new FileInfo(sFilePath).SetAccessControl(fileSecurity);
            }



            // The empty root element makes SelectSingleNode("/configuration") succeed, which
            // InsertMissingNode relies on.
            string temp = string.Format("<?xml version=\"1.0\" encoding=\"utf-8\" ?><{0} />", CONFIG_ROOT);
            byte[] info = new UTF8Encoding(true).GetBytes(temp);
            fs.Write(info, 0, info.Length);

            fs.Flush();
            // Rewinds the stream so the caller's Load reads the bytes just written.
            fs.Position = 0;

            return fs;
        }

        /// <summary>
        /// Adds the same world-SID full-control rule to an existing file each time it is loaded.
        /// </summary>
        private static void UpdateConfigSecurity()
        {
            string sFilePath = ConfigFilePath;
                                   
            if (File.Exists(sFilePath))
            {
                if (OperatingSystem.IsWindows())
                {
                    FileSecurity fileSecurity = new FileInfo(sFilePath).GetAccessControl();
                    SecurityIdentifier localUsers = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                    fileSecurity.GetAccessRules(true, true, typeof(NTAccount));
                    // Any failure to change the file's access rules is ignored, so loading still
                    // goes ahead.
                    try
                    {
                        fileSecurity.AddAccessRule(new FileSystemAccessRule(localUsers, FileSystemRights.FullControl, AccessControlType.Allow));
                        new FileInfo(sFilePath).SetAccessControl(fileSecurity);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Reloads from disk on every call and replaces _configDoc. A missing file is created when
        /// createIfMissing is true; otherwise it throws FileNotFoundException.
        /// </summary>
        public static XmlDocument GetConfiguration(bool createIfMissing)
        {
            if (string.IsNullOrWhiteSpace(ConfigFilePath))
                ConfigFilePath = Path.Combine(ConfigFolderName, CONFIG_FILE_NAME);


            string sFilePath = ConfigFilePath;

            _configDoc = new XmlDocument();

            FileStream fs = null;
            try
            {
                if (File.Exists(ConfigFilePath))
                {
                    UpdateConfigSecurity();

                    fs = File.Open(sFilePath, FileMode.Open);
                }
                else if (createIfMissing)
                {
                    fs = CreateConfigFile();

                }
                else
                {
                    throw new FileNotFoundException("Can not locate configuration file", sFilePath);
                }


                // The stream is closed in the finally block whether or not Load throws, so the
                // file is not left locked.
                _configDoc.Load(fs);
            }

            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            return _configDoc;
        }

        /// <summary>
        /// Writes the whole in-memory document over the file. It relies on _configDoc already being
        /// loaded, which GetValue and SetValue ensure.
        /// </summary>
        private static void SaveConfiguration()
        {
            string sFilePath = ConfigFilePath;
            _configDoc.Save(sFilePath);
        }

        public static string GetValue(string sectionPath, string attributeName, bool isEncrypted)
        {
            string sValue = string.Empty;

            // The document is loaded lazily, and with createIfMissing set, so a first read on a
            // new machine creates the file.
            if (_configDoc == null)
                GetConfiguration(true);

            XmlAttribute xmlAttr = GetAttributeValue(_configDoc, sectionPath, attributeName);
            if (xmlAttr != null)
            {
                // An empty encrypted attribute decrypts to "" without calling Cryptographer.
                sValue =
                           isEncrypted ?
                           Decrypt(xmlAttr.Value, ENCRYPTION_KEY) :
                            xmlAttr.Value;
            }
            return sValue ?? string.Empty;
        }

        public static string GetValue(string sectionPath, string attributeName)
        {
            return GetValue(sectionPath, attributeName, false);
        }

        /// <summary>
        /// Creates the section path and attribute when either is missing, then writes the value and
        /// saves the file. A null value throws at ToString; SetValueIfNotNull avoids this by
        /// skipping nulls.
        /// </summary>
        public static void SetValue(string sectionPath, string attributeName, object value, bool makeEncrypted)
        {
            if (_configDoc == null)
                GetConfiguration(true);

            XmlAttribute xmlAttr = GetAttributeValue(_configDoc, sectionPath, attributeName);
            if (xmlAttr == null)
                xmlAttr = InsertMissingAttribute(_configDoc, sectionPath, attributeName, value.ToString());

            if (xmlAttr == null)
                return;

            xmlAttr.Value = makeEncrypted ? Encrypt(value.ToString(), ENCRYPTION_KEY) : value.ToString();

            SaveConfiguration();
        }

        public static void SetValue(string sectionPath, string attributeName, object value)
        {
            SetValue(sectionPath, attributeName, value, false);
        }

        /// <summary>
        /// A null value leaves any existing attribute unchanged instead of clearing it.
        /// </summary>
        public static void SetValueIfNotNull(string sectionPath, string attributeName, object value)
        {
            if (value == null)
                return;

            SetValue(sectionPath, attributeName, value, false);
        }

        public static bool GetValueBool(string sectionPath, string attributeName)
        {
            return GetValueBool(sectionPath, attributeName, false);
        }

        /// <summary>
        /// A missing attribute reads as "", fails to parse, and yields defaultValue. Only "true" or
        /// "false" in any letter case parse.
        /// </summary>
        public static bool GetValueBool(string sectionPath, string attributeName, bool defaultValue)
        {
            bool value;
            if (!bool.TryParse(GetValue(sectionPath, attributeName, false), out value))
                value = defaultValue;
            return value;
        }

        public static int GetValueInt(string sectionPath, string attributeName)
        {
            return GetValueInt(sectionPath, attributeName, 0);
        }

        /// <summary>
        /// Example: "12" gives 12, while "" or "1.5" gives defaultValue.
        /// </summary>
        public static int GetValueInt(string sectionPath, string attributeName, int defaultValue)
        {
            int num;
            if (!int.TryParse(GALTATIAStoreSettings.GetValue(sectionPath, attributeName, false), out num))
                num = defaultValue;
            return num;
        }

        public static int? GetValueNullableInt(string sectionPath, string attributeName)
        {
            return GetValueNullableInt(sectionPath, attributeName, null);
        }

        /// <summary>
        /// Unlike GetValueInt, this lets the caller tell a missing or unparseable value (null by
        /// default) apart from a stored 0.
        /// </summary>
        public static int? GetValueNullableInt(string sectionPath, string attributeName, int? defaultValue)
        {
            int num;
            if (!int.TryParse(GALTATIAStoreSettings.GetValue(sectionPath, attributeName, false), out num))
                return defaultValue;
            return num;
        }

        public static double GetValueDouble(string sectionPath, string attributeName)
        {
            return GetValueDouble(sectionPath, attributeName, 0);
        }

        /// <summary>
        /// The int default widens to double. Parsing uses the current culture, so the decimal
        /// separator depends on the machine's culture settings.
        /// </summary>
        public static double GetValueDouble(string sectionPath, string attributeName, int defaultValue)
        {
            double num;
            if (!double.TryParse(GALTATIAStoreSettings.GetValue(sectionPath, attributeName, false), out num))
                num = defaultValue;
            return num;
        }


        /// <summary>
        /// vsEncKey is not used; the work is done by Cryptographer.Unprotect.
        /// </summary>
        private static string Decrypt(string vsTextToDecrypt, string vsEncKey)
        {
            if (vsTextToDecrypt == "")
                return "";

            return Cryptographer.Unprotect(vsTextToDecrypt);
        }

        /// <summary>
        /// There is no empty-string shortcut here, so "" is still passed to Cryptographer.Protect.
        /// </summary>
        private static string Encrypt(string vsTextToExcrypt, string vsEncKey)
        {
            return Cryptographer.Protect(vsTextToExcrypt);
        }


    }



}

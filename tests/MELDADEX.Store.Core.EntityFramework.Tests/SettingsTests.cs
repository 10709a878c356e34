/*
 * Writes database settings through the static GALTATIAStoreSettings properties into a config file
 * in a temporary folder. It then reloads them and checks that they survive the reload, that the
 * password is not stored as plain text, and that all of them reach the connection string.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    // J6: database settings in the XML config file. GALTATIAStoreSettings keeps static state (ConfigFilePath,
    // the cached document), so its tests stay in this one collection.
    [Collection("GALTATIAStoreSettings")]
    public class SettingsTests
    {
        [Fact]
        public void SettingsWrittenToTheConfigFileReadBackAfterAFreshLoad()
        {
            // A new folder for each run keeps the test away from any real config file and from
            // files left by earlier runs.
            string folder = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // ConfigFilePath is static, so every later settings call in this process reads and
                // writes the temp file.
                GALTATIAStoreSettings.ConfigFilePath = Path.Combine(folder, GALTATIAStoreSettings.CONFIG_FILE_NAME);
                // Loads the configuration for the new path before any property is set.
                GALTATIAStoreSettings.GetConfiguration(true);

                GALTATIAStoreSettings.ServerName = "store-sql";
                GALTATIAStoreSettings.DatabaseName = "StoreDb";
                GALTATIAStoreSettings.UserName = "clerk";
                GALTATIAStoreSettings.Password = "Pa55-word";
                GALTATIAStoreSettings.Timeout = 42;

                AssertSettings();

                // Loading again after the writes must give the same values, which shows they were
                // kept in the file and not only in memory.
                GALTATIAStoreSettings.GetConfiguration(false);

                AssertSettings();
                // The property returns the password, but the file's text must not contain it.
                Assert.DoesNotContain("Pa55-word", File.ReadAllText(GALTATIAStoreSettings.ConfigFilePath));

                // Each setting must reach its own key in the connection string, including the
                // timeout of 42 seconds.
                var builder = new SqlConnectionStringBuilder(GALTATIAStoreSettings.ConnectionString);
                Assert.Equal("store-sql", builder.DataSource);
                Assert.Equal("StoreDb", builder.InitialCatalog);
                Assert.Equal("clerk", builder.UserID);
                Assert.Equal("Pa55-word", builder.Password);
                Assert.Equal(42, builder.ConnectTimeout);
            }
            finally
            {
                // Recursive delete removes the config file even when an assertion has failed.
                Directory.Delete(folder, true);
            }
        }

        private static void AssertSettings()
        {
            Assert.Equal("store-sql", GALTATIAStoreSettings.ServerName);
            Assert.Equal("StoreDb", GALTATIAStoreSettings.DatabaseName);
            Assert.Equal("clerk", GALTATIAStoreSettings.UserName);
            Assert.Equal("Pa55-word", GALTATIAStoreSettings.Password);
            Assert.Equal(42, GALTATIAStoreSettings.Timeout);
        }
    }
}

/*
 * Deletes and rebuilds the database file named on the command line from the schema script beside
 * the program, then writes and reads back one item with an alias and one customer through the
 * store proxy, printing each step. CreateDatabase runs before the proxy is built, and both use the
 * same connection string. The program returns 2 when no file is given and 0 when every step
 * succeeds; a failing step ends it with an unhandled exception.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MELDADEX.Store.Core.EntityFramework;
using MELDADEX.Store.Core.EntityFramework.Enums;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Example
{
    /// <summary>
    /// Creates a fresh store database from the schema that ships with the library, then runs a few
    /// jobs through the proxy: an item with an alias, found by code and by alias, and a customer.
    /// Usage: dotnet run --project example -- path/to/store.db
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Example <database file>");
                return 2;
            }

            string connectionString = "Data Source=" + Path.GetFullPath(args[0]);
            // Any file already at that path is deleted first, so each run starts from an empty
            // database.
            CreateDatabase(args[0], connectionString);
            var store = new MELDADEXStoreEntityFramework(connectionString);

            var item = new ItemModel { ItemLookupCode = "MUG-01", Description = "Coffee mug", Price = 4.5m };
            item.Aliases.Add(new ItemModel.AliasModel { Alias = "0012345678905" });
            int itemId = store.ItemService.Create(item);
            Console.WriteLine($"wrote item {itemId}: {item.ItemLookupCode} '{item.Description}' with alias 0012345678905");

            // Single throws if the code matches no item or more than one. RelatedItem.Aliases asks
            // for the Aliases collection to be filled, and the join on the next line relies on
            // that.
            var byCode = store.ItemService.GetMulti("MUG-01", RelatedItem.Aliases).Single();
            Console.WriteLine($"read item by code: {byCode.Id} {byCode.ItemLookupCode} '{byCode.Description}' {byCode.Price} aliases: {string.Join(", ", byCode.Aliases.Select(a => a.Alias))}");

            var alias = store.AliasService.GetMulti("0012345678905", RelatedAlias.Item).Single();
            Console.WriteLine($"read item by alias {alias.Alias}: {alias.Item.Id} {alias.Item.ItemLookupCode} '{alias.Item.Description}'");

            var customer = new CustomerModel { AccountNumber = "C-1001", FirstName = "Ada", LastName = "Lovelace", City = "London" };
            int customerId = store.CustomerService.Create(customer);
            Console.WriteLine($"wrote customer {customerId}: {customer.AccountNumber} {customer.FirstName} {customer.LastName}");

            var readBack = store.CustomerService.Get(customerId);
            Console.WriteLine($"read customer {readBack.Id}: {readBack.AccountNumber} {readBack.FirstName} {readBack.LastName}, {readBack.City}");
            return 0;
        }

        /// <summary>Runs the schema script batch by batch (batches end at lines holding only GO).</summary>
        private static void CreateDatabase(string file, string connectionString)
        {
            if (File.Exists(file))
            {
                File.Delete(file);
            }

            string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema", "StoreDatabase.sql"));
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // With Multiline, ^ and $ match at every line break, so only a line holding
                // nothing but GO (in any case) ends a batch. GO inside other text, as in GOTO,
                // does not.
                foreach (var batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    // Skips empty pieces, such as the one after a final GO.
                    if (batch.Trim().Length > 0)
                    {
                        new SqlCommand(batch, connection).ExecuteNonQuery();
                    }
                }
            }
        }
    }
}

/*
 * Tests model validation through the proxy's ItemService in two forms: ValidateBy, which throws
 * ArgumentException naming the missing field or else returns a result, and ModelState, which
 * reports validity and per-field notifications.
 */
using System;
using System.Linq;
using MELDADEX.Store.Core.EntityFramework.Models;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    // J4: validate a model through a service of the proxy.
    [Collection("store database")]
    public class ValidationTests
    {
        private readonly StoreDatabase _db;

        public ValidationTests(StoreDatabase db)
        {
            _db = db;
        }

        private MELDADEXStoreEntityFramework Proxy()
        {
            return _db.Proxy;
        }

        [Fact]
        public void MissingRequiredValueFailsValidateByAndModelStateWithItsFieldNamed()
        {
            var service = Proxy().ItemService;
            var item = new ItemModel { ItemLookupCode = null };

            // For an invalid model, ValidateBy throws instead of returning a result, and the
            // message must name the offending field.
            var error = Assert.Throws<ArgumentException>(() => service.ValidateBy(item));
            Assert.Contains("ItemLookupCode", error.Message);

            var state = service.ModelState(item);
            Assert.False(state.IsValid);
            Assert.Single(state.GetNotificationsBy("ItemLookupCode"));
            // The property getter itself throws when the state is invalid, so it is read inside a
            // lambda.
            Assert.Throws<ArgumentException>(() => state.IsValidIfNoThrowException);
        }

        [Fact]
        public void ValidModelPassesValidateByAndModelState()
        {
            var service = Proxy().ItemService;
            var item = new ItemModel { ItemLookupCode = "A-100", Description = "Mug" };

            // For a valid model, ValidateBy returns a result instead of throwing.
            Assert.False(service.ValidateBy(item).ContainsErrors);
            Assert.True(service.ModelState(item).IsValid);
        }
    }
}

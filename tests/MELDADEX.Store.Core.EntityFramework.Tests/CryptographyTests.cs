using MELDADEX.Central.Models.Cryptographer;
using Xunit;

namespace MELDADEX.Store.Core.EntityFramework.Tests
{
    // J7: encrypt, decrypt and hash.
    public class CryptographyTests
    {
        [Fact]
        public void CryptographerEncryptDecryptRoundTrip()
        {
            var cipher = Cryptographer.Encrypt("sa-password");

            Assert.NotEqual("sa-password", cipher);
            Assert.Equal("sa-password", Cryptographer.Decrypt(cipher));
        }

        [Fact]
        public void CryptographerCentralEncryptDecryptRoundTrip()
        {
            var cipher = CryptographerCentral.Encrypt("central-secret");

            Assert.NotEqual("central-secret", cipher);
            Assert.Equal("central-secret", CryptographerCentral.Decrypt(cipher));
        }

        [Fact]
        public void CompareHashAcceptsTheRightTextAndRefusesAWrongOne()
        {
            var hash = CryptographerCentral.CreateHash("1234");

            Assert.True(CryptographerCentral.CompareHash("1234", hash));
            Assert.False(CryptographerCentral.CompareHash("1235", hash));
        }
    }
}

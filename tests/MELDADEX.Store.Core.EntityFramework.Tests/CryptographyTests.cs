/*
 * Checks the two cryptographer classes without touching the database. Encrypt and Decrypt must
 * round-trip on both classes. Protect and Unprotect must round-trip, and Unprotect must reject
 * protected bytes that have had one bit changed. A hash must match its own text and no other.
 */
using System;
using System.Security.Cryptography;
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
        public void CryptographerCentralProtectUnprotectRoundTrip()
        {
            var cipher = CryptographerCentral.Protect("central-secret");

            Assert.NotEqual("central-secret", cipher);
            Assert.Equal("central-secret", CryptographerCentral.Unprotect(cipher));

            // Protect's output is read as Base64, so this line throws FormatException if it is
            // not. Flipping the lowest bit of the last byte (0x41 would become 0x40) must make
            // Unprotect throw CryptographicException or one of its subclasses, which ThrowsAny
            // allows.
            var altered = Convert.FromBase64String(cipher);
            altered[altered.Length - 1] ^= 1;
            Assert.ThrowsAny<CryptographicException>(() => CryptographerCentral.Unprotect(Convert.ToBase64String(altered)));
        }

        [Fact]
        public void CompareHashAcceptsTheRightTextAndRefusesAWrongOne()
        {
            var hash = CryptographerCentral.CreateHash("1234");

            Assert.True(CryptographerCentral.CompareHash("1234", hash));
            // The two texts differ by one character, so CompareHash must recompute the hash, not
            // accept any text of the same length.
            Assert.False(CryptographerCentral.CompareHash("1235", hash));
        }
    }
}

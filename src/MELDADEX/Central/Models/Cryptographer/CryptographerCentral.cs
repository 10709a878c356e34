/*
 * Offers the central side's text protection, encryption and salted hashing as public static
 * methods. Protect and Unprotect use Windows DPAPI with machine scope. Encrypt and Decrypt convert
 * text to UTF-16, fit the key to 16 characters and rely on SymmetricCryptographer to put a random
 * IV before each ciphertext. The one-argument overloads supply a key taken from this class's GUID
 * attribute, and the one-argument Decrypt returns its input unchanged when decryption fails.
 * Hashes are Base64 of a 16-byte salt followed by a SHA-256 digest of salt plus text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MELDADEX.Central.Models.Cryptographer
{
    [System.Runtime.InteropServices.Guid("B1B2AA2E-DDEF-4DD1-87AA-3A3660C76EC9")]
    public static class CryptographerCentral
    {
        /// <summary>
        /// Length in bytes of the salt stored at the front of each hash; ExtractSalt splits stored
        /// values at this point.
        /// </summary>
        private const int SALT_LENGTH = 16;
        /// <summary>
        /// Key length in characters; as UTF-16 these 16 characters become a 32-byte cipher key.
        /// </summary>
        private const int SKEY_LENGTH = 16;

        /// <summary>
        /// Machine scope means any process on the same machine can unprotect the result, but a
        /// process on a different machine cannot.
        /// </summary>
        public static string Protect(string plaintext)
        {
            // Create data to protect.
            byte[] plaintextBytes = Encoding.Unicode.GetBytes(plaintext);

            // Unprotect must pass identical entropy bytes, or DPAPI refuses the data.
            byte[] entropy = { 0x00, 0x00, 0x00, 0x00, 0x00 };

            // Encrypt the data in memory.
            return Convert.ToBase64String(
                ProtectedData.Protect(plaintextBytes, entropy, 
                    DataProtectionScope.LocalMachine));
        }

        public static string Unprotect(string ciphertext)
        {
            // Invalid Base64 throws FormatException before DPAPI is reached.
            byte[] ciphertextBytes = Convert.FromBase64String(ciphertext);

            byte[] entropy = { 0x00, 0x00, 0x00, 0x00, 0x00 };

            // Decrypt the data in memory.
            byte[] plaintextBytes = ProtectedData.Unprotect(ciphertextBytes,
                entropy, DataProtectionScope.LocalMachine);
            return Encoding.Unicode.GetString(plaintextBytes);
        }

        private static string DataKey
        {
            get
            {
                // The GUID's 32 hex digits in "N" form, minus the first seven, leave 25
                // characters, which the two-argument methods cut to 16.
                return typeof(CryptographerCentral).GUID.ToString("N").Substring(7);
            }
        }

        public static string Encrypt(string plainText)
        {
            // Values from this overload can be read back only with the same derived key, that is,
            // through the one-argument Decrypt.
            return Encrypt(plainText, DataKey);
        }

        public static string Decrypt(string ciphertext)
        {
            try
            {
                // Any failure, such as text that is not Base64, is too short or fails to decrypt,
                // returns the input as it was, so plain stored values pass through; null or empty
                // input gets null from the inner call.
                return Decrypt(ciphertext, DataKey);
            }
            catch
            {
                return ciphertext;
            }
        }

        /// <summary>
        /// Null plaintext returns null; an empty string returns Base64 of a 16-byte IV and one
        /// 16-byte padding block, 44 characters.
        /// </summary>
        public static string Encrypt(string plaintext, string secretkey)
        {
            if (plaintext == null)
            {
                return null;
            }

            if (secretkey == null)
            {
                throw new ArgumentNullException("secretkey");
            }

            // Short keys are padded with '0' and long ones are cut, e.g. "abc" becomes
            // "abc0000000000000".
            if (secretkey.Length < SKEY_LENGTH)
            {
                secretkey = secretkey.PadRight(SKEY_LENGTH, '0');
            }

            if (secretkey.Length > SKEY_LENGTH)
            {
                secretkey = secretkey.Substring(0, SKEY_LENGTH);
            }

            byte[] buffer = Encoding.Unicode.GetBytes(plaintext);

            byte[] encryptedbytes = null;

            // A fresh IV on each call makes repeated encryption of the same text differ; e.g. 3
            // characters give 6 bytes, padded to 16, plus the 16-byte IV, 32 bytes in all.
            using (SymmetricCryptographer symmetricCryptographer = new SymmetricCryptographer(secretkey))
            {
                encryptedbytes = symmetricCryptographer.Encrypt(buffer);
            }

            return Convert.ToBase64String(encryptedbytes);
        }

        public static string Decrypt(string ciphertext, string secretkey)
        {
            // Empty ciphertext gives null, so Encrypt("") does not round-trip when the empty value
            // itself is passed to Decrypt.
            if (string.IsNullOrEmpty(ciphertext))
            {
                return null;
            }

            if (secretkey == null)
            {
                throw new ArgumentNullException("secretkey");
            }

            if (secretkey.Length < SKEY_LENGTH)
            {
                secretkey = secretkey.PadRight(SKEY_LENGTH, '0');
            }

            if (secretkey.Length > SKEY_LENGTH)
            {
                secretkey = secretkey.Substring(0, SKEY_LENGTH);
            }

            // From here, Base64 errors, input shorter than 17 bytes and cipher failures all throw;
            // only the one-argument overload catches them.
            byte[] buffer = Convert.FromBase64String(ciphertext);

            byte[] decryptedbytes = null;

            using (SymmetricCryptographer symmetricCryptographer = new SymmetricCryptographer(secretkey))
            {
                decryptedbytes = symmetricCryptographer.Decrypt(buffer);
            }

            return Encoding.Unicode.GetString(decryptedbytes);
        }

        public static string CreateHash(string plaintext)
        {
            if (plaintext == null)
            {
                throw new ArgumentNullException("plainText");
            }

            // A null salt makes a fresh random one, so the same text hashes differently each time;
            // check matches with CompareHash.
            return Convert.ToBase64String(CreateHashWithSalt(Encoding.Unicode.GetBytes(plaintext), null));
        }

        public static bool CompareHash(string plaintext, string hashedtext)
        {
            if (plaintext == null)
            {
                throw new ArgumentNullException("plainText");
            }

            if (hashedtext == null)
            {
                throw new ArgumentNullException("hashedText");
            }

            var hashedBytes = Convert.FromBase64String(hashedtext);
            // A stored value of 16 bytes or fewer gives a null salt, so a new random salt is drawn
            // and the 48-byte result cannot equal the shorter value, and false is returned.
            var saltBytes = ExtractSalt(hashedBytes);

            var textHashWithSalt = CreateHashWithSalt(Encoding.Unicode.GetBytes(plaintext), saltBytes);

            // CombineBytes already copied the salt into new arrays, so clearing it does not change
            // the computed value.
            CryptographyUtility.ZeroOutBytes(saltBytes);

            return CryptographyUtility.CompareBytes(textHashWithSalt, hashedBytes);
        }

        private static byte[] CreateHashWithSalt(byte[] plaintext, byte[] salt)
        {
            // Example: 20 bytes of text become 36 bytes to hash; the 32-byte digest is then
            // prefixed with the same salt to give 48 bytes.
            AddSaltToPlainText(ref salt, ref plaintext);
            byte[] hashValue = null;

            using (SHA256Managed sha256 = new SHA256Managed())
            {
                hashValue = sha256.ComputeHash(plaintext);
            }

            AddSaltToHash(salt, ref hashValue);
            return hashValue;
        }

        private static byte[] ExtractSalt(byte[] hashedtext)
        {
            byte[] salt = null;

            // The test is strictly greater, so a value of exactly 16 bytes yields no salt.
            if (hashedtext.Length > SALT_LENGTH)
            {
                salt = new byte[SALT_LENGTH];
                Buffer.BlockCopy(hashedtext, 0, salt, 0, SALT_LENGTH);
            }

            return salt;
        }

        private static void AddSaltToHash(byte[] salt, ref byte[] hash)
        {
            hash = CryptographyUtility.CombineBytes(salt, hash);
        }

        private static void AddSaltToPlainText(ref byte[] salt, ref byte[] plaintext)
        {
            // Generate salt only if salt is null.
            // A given salt is reused, e.g. when comparing hashes.
            if (salt == null)
            {
                salt = CryptographyUtility.GetRandomBytes(SALT_LENGTH);
            }

            // The salt is placed before the text; a comparison reproduces the digest only if the
            // same salt sits in the same place.
            plaintext = CryptographyUtility.CombineBytes(salt, plaintext);
        }
    }
}

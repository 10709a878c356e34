/*
 * Encrypts and decrypts byte arrays with a RijndaelManaged instance keyed from one string. Each
 * Encrypt call makes a new IV, transforms the data through CryptographyUtility.Transform and
 * prepends that IV to the result. Decrypt reads the IV back from the front through ExtractIV and
 * then builds its decryptor. After Dispose the algorithm is null, so further calls throw.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MELDADEX.Store.Core.EntityFramework
{
    internal class SymmetricCryptographer : IDisposable
    {
        private RijndaelManaged algorithm;

        private byte[] key;

        public SymmetricCryptographer(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // UTF-16 doubles the byte count, so the 16-character keys the store cryptographer
            // passes become 32-byte, 256-bit keys.
            this.key = Encoding.Unicode.GetBytes(key);
            this.algorithm = new RijndaelManaged();
        }

        ~SymmetricCryptographer()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Guarded by the null check, so calling Dispose twice is harmless.
            if (this.algorithm != null)
            {
                this.algorithm.Clear();
                this.algorithm = null;
            }
        }

        public byte[] Encrypt(byte[] plaintext)
        {
            byte[] returnbytes = null;
            byte[] encryptedbytes = null;

            this.algorithm.Key = this.key;
            // The key and a new IV are set before CreateEncryptor, which uses whatever values are
            // current when it is called.
            this.algorithm.GenerateIV();

            //create encyptor
            using (ICryptoTransform encryptor = this.algorithm.CreateEncryptor())
            {
                encryptedbytes = Transform(encryptor, plaintext);
            }

            // The buffer holds the IV first and then the ciphertext; e.g. 6 input bytes pad to 16,
            // giving 16 + 16 = 32 bytes.
            returnbytes = new byte[this.IVLength + encryptedbytes.Length];
            Buffer.BlockCopy(this.algorithm.IV, 0, returnbytes, 0, this.IVLength);
            Buffer.BlockCopy(encryptedbytes, 0, returnbytes, this.IVLength, encryptedbytes.Length);

            CryptographyUtility.ZeroOutBytes(this.algorithm.Key);
            return returnbytes;
        }

        public byte[] Decrypt(byte[] encryptedText)
        {
            byte[] plaintext = null;

            // The IV has to be restored from the input before CreateDecryptor, or decryption would
            // use a different IV.
            byte[] cipherText = this.ExtractIV(encryptedText);
            this.algorithm.Key = this.key;

            //create decryptor
            using (ICryptoTransform decryptor = this.algorithm.CreateDecryptor())
            {
                plaintext = Transform(decryptor, cipherText);
            }

            CryptographyUtility.ZeroOutBytes(this.algorithm.Key);
            return plaintext;
        }

        private static byte[] Transform(ICryptoTransform transform, byte[] buffer)
        {
            return CryptographyUtility.Transform(transform, buffer);
        }

        private int IVLength
        {
            get
            {
                // Creates an IV if none exists so its length is always readable; with
                // RijndaelManaged's default 128-bit block the length is 16.
                if (this.algorithm.IV == null)
                {
                    this.algorithm.GenerateIV();
                }

                return this.algorithm.IV.Length;
            }
        }

        private byte[] ExtractIV(byte[] encryptedText)
        {
            byte[] iv = new byte[this.IVLength];

            // Input must hold the IV plus at least one byte, i.e. 17 bytes or more; anything
            // shorter throws.
            if (encryptedText.Length < this.IVLength + 1)
            {
                throw new CryptographicUnexpectedOperationException();
            }

            byte[] returnbytes = new byte[encryptedText.Length - this.IVLength];
            Buffer.BlockCopy(encryptedText, 0, iv, 0, this.IVLength);
            Buffer.BlockCopy(encryptedText, this.IVLength, returnbytes, 0, returnbytes.Length);
            this.algorithm.IV = iv;

            return returnbytes;
        }
    }
}

/*
 * Small byte helpers for the store's cryptographer classes: comparing arrays, joining them,
 * filling them with random bytes, clearing them, and running a whole buffer through an
 * ICryptoTransform in one pass.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace MELDADEX.Store.Core.EntityFramework
{
    internal static class CryptographyUtility
    {
        /// <summary>
        /// Returns false when either array is null or the lengths differ; otherwise it stops at the
        /// first differing byte.
        /// </summary>
        public static bool CompareBytes(byte[] byte1, byte[] byte2)
        {
            if (byte1 == null || byte2 == null)
            {
                return false;
            }

            if (byte1.Length != byte2.Length)
            {
                return false;
            }

            bool content_matches = true;

            for (int i = 0; i < byte1.Length; i++)
            {
                if (byte1[i] != byte2[i])
                {
                    content_matches = false;
                    break;
                }
            }

            return content_matches;
        }

        public static byte[] CombineBytes(byte[] buffer1, byte[] buffer2)
        {
            // The result is buffer1 followed by buffer2, e.g. 16 and 32 bytes give 48; a null
            // argument throws when its Length is read.
            byte[] returnBytes = new byte[buffer1.Length + buffer2.Length];
            Buffer.BlockCopy(buffer1, 0, returnBytes, 0, buffer1.Length);
            Buffer.BlockCopy(buffer2, 0, returnBytes, buffer1.Length, buffer2.Length);

            return returnBytes;
        }

        public static byte[] GetRandomBytes(int size)
        {
            byte[] returnBytes = new byte[size];
            GetRandomBytes(returnBytes);

            return returnBytes;
        }

        public static void GetRandomBytes(byte[] bytes)
        {
            // Uses the platform's cryptographic random generator, so each generated salt differs
            // from the last.
            RandomNumberGenerator.Create().GetBytes(bytes); //Get Salt
        }

        public static void ZeroOutBytes(byte[] bytes)
        {
            if (bytes == null)
            {
                return;
            }

            // Null is ignored, so callers can pass the salt from ExtractSalt, which may be null.
            Array.Clear(bytes, 0, bytes.Length);
        }

        internal static byte[] Transform(ICryptoTransform transform, byte[] buffer)
        {
            byte[] encryptedbytes = null;

            using (MemoryStream ms = new MemoryStream())
            {
                CryptoStream cs = null;

                try
                {
                    cs = new CryptoStream(ms, transform, CryptoStreamMode.Write);
                    cs.Write(buffer, 0, buffer.Length);
                    // FlushFinalBlock writes the last padded block; reading ms before it would
                    // leave that block out of the output.
                    cs.FlushFinalBlock();
                    encryptedbytes = ms.ToArray();
                }
                finally
                {
                    if (cs != null)
                    {
                        // Closing the CryptoStream also closes the MemoryStream, and the outer
                        // using then disposes it again, which has no further effect.
                        cs.Close();
                    }
                }
            }

            return encryptedbytes;
        }
    }
}

// A stand-in for Windows DPAPI (System.Security.Cryptography.ProtectedData) for non-Windows machines,
// not the real package. It has only what the library calls. Data is sealed with AES-GCM under a random
// 256-bit key kept in a file on this machine for the scope, with the entropy as associated data.
using System;
using System.IO;

namespace System.Security.Cryptography
{
    public enum DataProtectionScope
    {
        CurrentUser,
        LocalMachine
    }

    public static class ProtectedData
    {
        private const string FOLDER_NAME = "dpapi-standin";
        private const string KEY_FILE_NAME = "key";
        private const int NONCE_SIZE = 12;
        private const int TAG_SIZE = 16;
        private const int KEY_SIZE = 32;

        public static byte[] Protect(byte[] userData, byte[] optionalEntropy, DataProtectionScope scope)
        {
            ArgumentNullException.ThrowIfNull(userData);

            byte[] result = new byte[NONCE_SIZE + TAG_SIZE + userData.Length];
            Span<byte> nonce = result.AsSpan(0, NONCE_SIZE);
            RandomNumberGenerator.Fill(nonce);

            using (AesGcm aes = new AesGcm(GetKey(scope), TAG_SIZE))
            {
                aes.Encrypt(nonce, userData, result.AsSpan(NONCE_SIZE + TAG_SIZE), result.AsSpan(NONCE_SIZE, TAG_SIZE),
                    optionalEntropy ?? Array.Empty<byte>());
            }

            return result;
        }

        public static byte[] Unprotect(byte[] encryptedData, byte[] optionalEntropy, DataProtectionScope scope)
        {
            ArgumentNullException.ThrowIfNull(encryptedData);

            if (encryptedData.Length < NONCE_SIZE + TAG_SIZE)
                throw new CryptographicException("The data is invalid.");

            byte[] result = new byte[encryptedData.Length - NONCE_SIZE - TAG_SIZE];

            using (AesGcm aes = new AesGcm(GetKey(scope), TAG_SIZE))
            {
                aes.Decrypt(encryptedData.AsSpan(0, NONCE_SIZE), encryptedData.AsSpan(NONCE_SIZE + TAG_SIZE),
                    encryptedData.AsSpan(NONCE_SIZE, TAG_SIZE), result, optionalEntropy ?? Array.Empty<byte>());
            }

            return result;
        }

        private static byte[] GetKey(DataProtectionScope scope)
        {
            string[] folders = scope == DataProtectionScope.LocalMachine
                ? new[] { "/var/lib", SpecialFolder(Environment.SpecialFolder.CommonApplicationData), Path.GetTempPath() }
                : new[] { SpecialFolder(Environment.SpecialFolder.LocalApplicationData) };

            Exception lastError = null;
            foreach (string folder in folders)
            {
                try
                {
                    return ReadOrCreateKey(Path.Combine(folder, FOLDER_NAME));
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    lastError = ex;
                }
            }

            throw new CryptographicException("No key file could be read or created for scope " + scope + ".", lastError);
        }

        private static string SpecialFolder(Environment.SpecialFolder folder)
        {
            // DoNotVerify: the folder may not exist yet for a fresh user; it is created with the key.
            return Environment.GetFolderPath(folder, Environment.SpecialFolderOption.DoNotVerify);
        }

        private static byte[] ReadOrCreateKey(string folder)
        {
            string keyPath = Path.Combine(folder, KEY_FILE_NAME);
            if (!File.Exists(keyPath))
            {
                Directory.CreateDirectory(folder);

                // Write the key to a file of its own, then move it into place, so that a process racing
                // this one never reads a half-written key.
                string tempPath = keyPath + "." + Guid.NewGuid().ToString("N");
                FileStreamOptions options = new FileStreamOptions { Mode = FileMode.CreateNew, Access = FileAccess.Write };
                if (!OperatingSystem.IsWindows())
                    options.UnixCreateMode = UnixFileMode.UserRead | UnixFileMode.UserWrite;

                using (FileStream fs = new FileStream(tempPath, options))
                {
                    fs.Write(RandomNumberGenerator.GetBytes(KEY_SIZE));
                }

                try
                {
                    File.Move(tempPath, keyPath, false);
                }
                catch (IOException) when (File.Exists(keyPath))
                {
                    File.Delete(tempPath);
                }
            }

            byte[] key = File.ReadAllBytes(keyPath);
            if (key.Length != KEY_SIZE)
                throw new CryptographicException("The key file " + keyPath + " is not a 256-bit key.");

            return key;
        }
    }
}

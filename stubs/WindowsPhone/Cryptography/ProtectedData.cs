// Stand-in for System.Security.Cryptography.ProtectedData (Windows Phone 8's data protection): the phone keeps the key
// outside the app's storage; here it is a random key in a file of the host's ("device"), and data is sealed with AES-GCM.
using System;
using System.IO;

namespace System.Security.Cryptography
{
    public static class ProtectedData
    {
        public static string KeyFile = Path.Combine(Path.GetTempPath(), "WindowsPhone", "DataProtection.key");

        public static byte[] Protect(byte[] userData, byte[] optionalEntropy)
        {
            // A null userData gives NullReferenceException here, where the platform class throws
            // ArgumentNullException.
            byte[] sealedData = new byte[12 + 16 + userData.Length];
            RandomNumberGenerator.Fill(sealedData.AsSpan(0, 12));
            using (AesGcm aes = new AesGcm(Key(), 16))
            {
                aes.Encrypt(sealedData.AsSpan(0, 12), userData, sealedData.AsSpan(28), sealedData.AsSpan(12, 16), optionalEntropy);
            }
            return sealedData;
        }

        // throws CryptographicException for data this device did not protect
        public static byte[] Unprotect(byte[] encryptedData, byte[] optionalEntropy)
        {
            if (encryptedData.Length < 28)
            {
                throw new CryptographicException("not protected data");
            }
            byte[] userData = new byte[encryptedData.Length - 28];
            using (AesGcm aes = new AesGcm(Key(), 16))
            {
                aes.Decrypt(encryptedData.AsSpan(0, 12), encryptedData.AsSpan(28), encryptedData.AsSpan(12, 16), userData, optionalEntropy);
            }
            return userData;
        }

        // the device's key, made once
        private static byte[] Key()
        {
            if (!File.Exists(KeyFile))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(KeyFile));
                try
                {
                    using (FileStream f = new FileStream(KeyFile, FileMode.CreateNew, FileAccess.Write))
                    {
                        f.Write(RandomNumberGenerator.GetBytes(32), 0, 32);
                    }
                }
                catch (IOException)
                {
                    // made by another app run meanwhile
                }
            }
            return File.ReadAllBytes(KeyFile);
        }
    }
}

/*
 * Wraps RSACryptoServiceProvider to create key pairs and to encrypt short strings with a public
 * key and decrypt them with a private key. It has two key formats: base64 CSP blobs and base64 of
 * UTF-8 XML key strings. A key only works with the encrypt and decrypt methods of its own format.
 * Each call builds a new provider and imports the key, so nothing is shared between calls.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace TALRORO.Common.Util.Encryption
{
    /// <summary>
    /// 私钥（PrivateKey），公钥（PublicKey）
    /// 
    /// 非对称（RSA）加密、解密
    /// 私钥加密，公钥解密
    /// 公钥加密，私钥解密
    /// </summary>
    public class RSA
    {

        /// <summary>
        /// 生成密钥对（byte格式）
        /// </summary>
        /// <param name="dwKeySize"></param>
        /// <returns></returns>
        public static Tuple<string, string> CreateKeyPair(int dwKeySize)
        {
            var cspParams = new CspParameters { ProviderType = 1 };
            var rsaProvider = new RSACryptoServiceProvider(dwKeySize, cspParams);

            // ExportCspBlob(false) holds only the public parameters; true also includes the
            // private ones.
            var publicKey = Convert.ToBase64String(rsaProvider.ExportCspBlob(false));
            var privateKey = Convert.ToBase64String(rsaProvider.ExportCspBlob(true));

            // 返回Tuple格式，第1个是私钥，第2个是公钥
            return new Tuple<string, string>(privateKey, publicKey);
        }

        /// <summary>
        /// 公钥加密
        /// </summary>
        /// <param name="publicKey"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] Encrypt(string publicKey, string data)
        {
            var cspParams = new CspParameters { ProviderType = 1 };
            var rsaProvider = new RSACryptoServiceProvider(cspParams);

            rsaProvider.ImportCspBlob(Convert.FromBase64String(publicKey));

            var plainBytes = Encoding.UTF8.GetBytes(data);
            // false selects PKCS#1 v1.5 padding. This limits the plaintext to the modulus size
            // minus 11 bytes, for example 117 UTF-8 bytes for a 1024-bit key, and the result is
            // exactly as long as the modulus.
            var encryptedBytes = rsaProvider.Encrypt(plainBytes, false);

            return encryptedBytes;
        }

        /// <summary>
        /// 私钥解密
        /// </summary>
        /// <param name="privateKey"></param>
        /// <param name="encryptedBytes"></param>
        /// <returns></returns>
        public static string Decrypt(string privateKey, byte[] encryptedBytes)
        {
            var cspParams = new CspParameters { ProviderType = 1 };
            var rsaProvider = new RSACryptoServiceProvider(cspParams);

            rsaProvider.ImportCspBlob(Convert.FromBase64String(privateKey));

            // The padding flag must match the one used to encrypt; a wrong key or corrupted bytes
            // throw a CryptographicException.
            var plainBytes = rsaProvider.Decrypt(encryptedBytes, false);
            var plainText = Encoding.UTF8.GetString(plainBytes, 0, plainBytes.Length);

            return plainText;
        }

        /// <summary>
        /// 生成密钥对（XML格式）
        /// </summary>
        /// <param name="dwKeySize"></param>
        /// <returns></returns>
        public static Tuple<string, string> CreateXMLKeyPair(int dwKeySize)
        {
            var cspParams = new CspParameters { ProviderType = 1 };
            var rsaProvider = new RSACryptoServiceProvider(dwKeySize, cspParams);

            // Each key is an XML string turned into UTF-8 bytes and then into base64, so callers
            // store and pass one ASCII-safe string per key.
            var publicKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(rsaProvider.ToXmlString(false)));
            var privateKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(rsaProvider.ToXmlString(true)));

            // 返回Tuple格式，第1个是私钥，第2个是公钥
            return new Tuple<string, string>(privateKey, publicKey);
        }

        /// <summary>
        /// 公钥加密（XML格式）
        /// </summary>
        /// <param name="publicKey"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] EncryptXMLKey(string publicKey, string data)
        {
            var cspParams = new CspParameters { ProviderType = 1 };
            var rsaProvider = new RSACryptoServiceProvider(cspParams);
            // Reverses CreateXMLKeyPair's encoding: base64 to bytes, then bytes to the XML string
            // the provider imports.
            rsaProvider.FromXmlString(Encoding.UTF8.GetString(Convert.FromBase64String(publicKey)));

            var plainBytes = Encoding.UTF8.GetBytes(data);
            // The ciphertext is exactly the modulus size in bytes, which is why FileEncryption's
            // header field is fixed at 128 bytes for a 1024-bit key.
            var encryptedBytes = rsaProvider.Encrypt(plainBytes, false);

            return encryptedBytes;
        }

        /// <summary>
        /// 私钥解密（XML格式）
        /// </summary>
        /// <param name="privateKey"></param>
        /// <param name="encryptedBytes"></param>
        /// <returns></returns>
        public static string DecryptXMLKey(string privateKey, byte[] encryptedBytes)
        {
            var cspParams = new CspParameters { ProviderType = 1 };
            var rsaProvider = new RSACryptoServiceProvider(cspParams);
            rsaProvider.FromXmlString(Encoding.UTF8.GetString(Convert.FromBase64String(privateKey)));

            // Needs the private parameters; a key holding only the public part throws here.
            var plainBytes = rsaProvider.Decrypt(encryptedBytes, false);
            var plainText = Encoding.UTF8.GetString(plainBytes, 0, plainBytes.Length);

            return plainText;

        }
    }
}

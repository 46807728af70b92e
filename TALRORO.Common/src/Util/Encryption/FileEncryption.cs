/*
 * Encrypts and decrypts streams and files in two layers. A key string from
 * StringUtil.GetRandomString(32) encrypts the content through AES, and that key is RSA-encrypted
 * with a base64 XML public key and stored in a header. The output is a 6-byte UTF-8 tag, a 2-byte
 * version, the 128-byte RSA block, then the AES output. Each direction has one stream-to-stream
 * core method; the path and MemoryStream overloads open streams, call it, and on failure dispose
 * the in-memory result or delete the file they wrote.
 */
using System;
using System.Text;
using System.IO;

namespace TALRORO.Common.Util.Encryption
{
    public class FileEncryption
    {
        /// <summary>
        /// Written at the start of every output and compared case-insensitively on decrypt; its 6
        /// ASCII characters are 6 UTF-8 bytes, matching the decryptor's 6-byte read.
        /// </summary>
        private const string TAG = "DH2014";
        private const short VERSION = 1;

        #region Encrypt

        public static bool Encrypt(Stream sourceStream, Stream destFileStream, string publicKey)
        {
            try
            {
                // AES加密密钥
                string AESKey = StringUtil.GetRandomString(32);

                // 设置需要写入的文件的总大小
                if (destFileStream.CanSeek)
                {
                    // Pre-sizes the output to the source length plus the 136-byte header (6 tag +
                    // 2 version + 128 key); a non-seekable destination skips this.
                    destFileStream.SetLength(sourceStream.Length + 8 + 128);
                }

                // 写入文件开头标识
                byte[] bFlag = Encoding.UTF8.GetBytes(TAG);
                destFileStream.Write(bFlag, 0, bFlag.Length);

                // 写入文件版本
                byte[] bVersion = BitConverter.GetBytes(VERSION);
                destFileStream.Write(bVersion, 0, bVersion.Length);

                // 写入AESKey
                byte[] bAESKeyEncrypt = RSA.EncryptXMLKey(publicKey, AESKey);
                // RSA ciphertext is as long as the key modulus, so this block is 128 bytes only
                // for a 1024-bit key, the size Decrypt reads back.
                destFileStream.Write(bAESKeyEncrypt, 0, bAESKeyEncrypt.Length);

                // AES加密文件内容，并写入文件
                bool bAESEncryptFile = AES.EncryptFile(sourceStream, destFileStream, AESKey);

                return bAESEncryptFile;
            }
            catch (Exception err)
            {
                // Any exception, such as a failed RSA key import, is logged and reported as false;
                // bytes already written to the destination stay there.
                LogUtil.LogError(err);
                return false;
            }
            finally
            {
                if (sourceStream != null)
                {
                    // Runs on success and failure alike, so the caller's source stream is closed
                    // after every call.
                    sourceStream.Close();
                    sourceStream.Dispose();
                }
            }
        }

        public static Stream Encrypt(string filePath, string publicKey)
        {
            Stream sourceFile = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            return Encrypt(sourceFile, publicKey);
        }

        public static Stream Encrypt(Stream sourceFile, string publicKey)
        {
            // The caller owns the returned stream; on failure it is disposed here and null is
            // returned instead.
            Stream encryptedFile = new MemoryStream();
            if (Encrypt(sourceFile, encryptedFile, publicKey))
            {
                return encryptedFile;
            }
            else
            {
                if (encryptedFile != null)
                {
                    encryptedFile.Close();
                    encryptedFile.Dispose();
                }

                return null;
            }
        }

        public static bool Encrypt(string filePath, string encryptedFilePath, string publicKey)
        {
            // 源文件流
            Stream sourceFile = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            return Encrypt(sourceFile, encryptedFilePath, publicKey);
        }

        public static bool Encrypt(Stream sourceFile, string encryptedFilePath, string publicKey)
        {
            // 目标文件流
            FileStream encryptedFile = new FileStream(encryptedFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);

            // The destination was opened with OpenOrCreate, which keeps an existing file's old
            // length; the core method's SetLength resizes it to source length plus header.
            bool bSuccess = false;
            try
            {
                if (Encrypt(sourceFile, encryptedFile, publicKey))
                {
                    bSuccess = true;
                }
            }
            catch (Exception err)
            {
                LogUtil.LogError(err);
            }
            finally
            {
                // Closed before any deletion, because the file was opened with FileShare.None and
                // the open handle would block deleting it.
                if (encryptedFile != null)
                {
                    encryptedFile.Close();
                    encryptedFile.Dispose();
                }

                // A failed encryption passes the partly written output to
                // FileSystemUtil.DeleteFile so it is not mistaken for a complete encrypted file.
                if (!bSuccess)
                {
                    // 删除已经Encypt的文件
                    FileSystemUtil.DeleteFile(encryptedFilePath);
                }
            }

            return bSuccess;
        }
        #endregion

        #region Decrypt

        public static bool Decrypt(Stream sourceFileStream, Stream destFileSteam, string privateKey)
        {
            bool bSuccess = false;
            try
            {
                Byte[] bBuffer = null;

                // 文件TAG判断
                bBuffer = new byte[6];
                // A short or foreign file fails this tag check and returns false; the finally
                // block still closes the source on this and the other early returns.
                int iBytesRead = sourceFileStream.Read(bBuffer, 0, bBuffer.Length);
                string sTag = Encoding.UTF8.GetString(bBuffer, 0, bBuffer.Length);
                if (String.Compare(sTag, TAG, StringComparison.OrdinalIgnoreCase) != 0)
                    return false;

                // 文件版本判断
                bBuffer = new byte[2];
                iBytesRead = sourceFileStream.Read(bBuffer, 0, bBuffer.Length);
                // BitConverter uses the machine's byte order, the same order used when the version
                // was written.
                short sVersion = BitConverter.ToInt16(bBuffer, 0);
                if (sVersion != VERSION)
                    return false;

                // 获取AesKey

                bBuffer = new byte[128];
                // Reads exactly the 128-byte RSA block, leaving the stream at the start of the AES
                // content that AES.DecryptFile reads.
                iBytesRead = sourceFileStream.Read(bBuffer, 0, bBuffer.Length);

                // A wrong private key makes the RSA decryption throw, which is caught below and
                // turned into false.
                string sAesKey = RSA.DecryptXMLKey(privateKey, bBuffer);
                if (string.IsNullOrEmpty(sAesKey))
                    return false;

                // AES解密文件
                if (AES.DecryptFile(sourceFileStream, destFileSteam, sAesKey))
                {
                    bSuccess = true;
                }
            }
            catch (Exception err)
            {
                LogUtil.LogError(err);
            }
            finally
            {
                if (sourceFileStream != null)
                {
                    sourceFileStream.Close();
                    sourceFileStream.Dispose();
                }
            }

            return bSuccess;
        }

        public static Stream Decrypt(string srcEncryptedFile, string privateKey)
        {
            Stream sourceEncryptedFile = new FileStream(srcEncryptedFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return Decrypt(sourceEncryptedFile, privateKey);
        }

        public static Stream Decrypt(Stream sourceFileStream, string privateKey)
        {

            Stream decryptedFile = new MemoryStream();
            if (Decrypt(sourceFileStream, decryptedFile, privateKey))
            {
                return decryptedFile;
            }
            else
            {
                if (decryptedFile != null)
                {
                    decryptedFile.Close();
                    decryptedFile.Dispose();
                }

                return null;
            }

        }
        public static bool Decrypt(string srcEncryptedFile, string destDecryptedFile, string privateKey)
        {
            Stream sourceEncryptedFile = new FileStream(srcEncryptedFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return Decrypt(sourceEncryptedFile, destDecryptedFile, privateKey);
        }
        public static bool Decrypt(Stream sourceFileStream, string destDecryptedFile, string privateKey)
        {
            bool bSuccess = false;

            // FileMode.Create truncates any existing file at this path before decryption starts.
            FileStream destDecryptedFileStream = new FileStream(destDecryptedFile, FileMode.Create, FileAccess.Write, FileShare.None);
            try
            {
                if (Decrypt(sourceFileStream, destDecryptedFileStream, privateKey))
                {
                    bSuccess = true;
                }
            }
            catch (Exception err)
            {
                LogUtil.LogError(err);
            }
            finally
            {
                if (destDecryptedFileStream != null)
                {
                    destDecryptedFileStream.Close();
                    destDecryptedFileStream.Dispose();
                }

                // Runs after the stream is closed, so a failed decryption leaves no partial
                // plaintext file behind.
                if (!bSuccess)
                {
                    FileSystemUtil.DeleteFile(destDecryptedFile);
                }
            }

            return bSuccess;
        }
        #endregion
    }
}

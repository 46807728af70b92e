/*
 * Encrypts one stream into another: first a header carrying a CRC32 checksum of the password, then
 * the encrypted data. The data uses Rijndael in CBC mode with zero padding, keyed by the
 * password's UTF-8 bytes. Whole 16-byte blocks are encrypted one at a time, and a shorter tail has
 * each byte inverted before it is encrypted. The result is an EncryptResult value cast to int.
 */
using System.Text;
using System.IO;

using System.Security.Cryptography;


namespace TALRORO.Common.Encryption
{
    public class Triple3DES
    {
        public static int EncryBuffer(Stream fileStream, Stream outputStream,string password)
        {
            HeaderInfo header1 = new HeaderInfo();
            header1.dwCRCPSW = CRC32Util.GetCheckSum(password);
            byte[] headerbuff = header1.ConstructHeader();

            try
            {
                outputStream.Write(headerbuff, 0, headerbuff.Length);
            }
            catch (IOException ioe)
            {
                Util.LogUtil.LogError(ioe);
                // Only a failed header write is reported this way; errors on later reads and
                // writes are not caught here.
                return (int)EncryptResult.FailedToWrite;
            }

            long iFileLength = fileStream.Length;

            // Rounds down to a multiple of 16, so a 40-byte input gives 32 bytes of whole blocks
            // and an 8-byte tail.
            long iEncryLength = iFileLength / 16 * 16;

            long index = 0;

            byte[] bBlock = new byte[16];
            byte[] key = Encoding.UTF8.GetBytes(password);

            using RijndaelManaged myrijdael = new RijndaelManaged();
            myrijdael.Key = key;   
            myrijdael.Mode = CipherMode.CBC;
            myrijdael.Padding = PaddingMode.Zeros;

            using ICryptoTransform myriEncryptor = myrijdael.CreateEncryptor();


            for (; index < iEncryLength; index += 16)
            {
                fileStream.Read(bBlock, 0, bBlock.Length);
                byte[] bTmp = myriEncryptor.TransformFinalBlock(bBlock, 0, bBlock.Length);
                outputStream.Write(bTmp, 0, bTmp.Length);
            }  

            int iRestLen = (int)(iFileLength - iEncryLength);
            if (iRestLen > 0)
            {
                bBlock = new byte[iRestLen];
                fileStream.Read(bBlock, 0, bBlock.Length);
                index = iEncryLength;
                for (; index < iFileLength; index++)
                {
                    // Each tail byte becomes 255 minus itself, so 10 becomes 245.
                    bBlock[index - iEncryLength] = (byte)(255 - bBlock[index - iEncryLength]);
                }
                // Zero padding fills the tail out to 16 bytes, so the 40-byte input yields 48
                // encrypted bytes after the header.
                byte[] bTmp = myriEncryptor.TransformFinalBlock(bBlock, 0, bBlock.Length);
                outputStream.Write(bTmp, 0, bTmp.Length);
            }
			
            myriEncryptor.Dispose();

            return (int)EncryptResult.OK;
        } 
    }
}

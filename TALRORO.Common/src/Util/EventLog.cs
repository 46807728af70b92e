using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace TALRORO.Common.Util
{
    public class EventLog
    {

        public static async Task<string> GetLogTextAsync(string path, int type)
        {
            string logs = "";
            // 16 KB, so only the tail of a large log is returned.
            int maxLogArea = 1024 * 16 ;

            if (File.Exists(path) == true)
            {
                logs = ReadLastChunkFromFile(path, maxLogArea);
            }

            return (logs);
        }

        /// <summary>
        /// 讀取檔案的話，使用從尾端開始讀取，取得要口部的區域大小資料
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="chunkSize"></param>
        /// <returns></returns>
        private static string ReadLastChunkFromFile(string filePath , int chunkSize)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            long fileSize = fileInfo.Length;
            // E.g. a 40,000-byte file starts at 23,616; a 1,000-byte file starts at 0 and yields
            // all 1,000 bytes.
            long startPosition = Math.Max(0, fileSize - chunkSize); // 確保起始位置不為負數

            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Starting mid-file may split a multi-byte UTF-8 character; those bytes decode as
                // replacement characters.
                fs.Seek(startPosition, SeekOrigin.Begin);

                byte[] chunk = new byte[chunkSize];
                int bytesRead = fs.Read(chunk, 0, chunkSize);

                // 把讀到的區塊轉成字串
                return Encoding.UTF8.GetString(chunk, 0, bytesRead);
            }
        }

        /// <summary>
        /// Reads the whole file, or for files over 5 MB the last 5 MB starting after the first CR
        /// LF, so the text begins on a line boundary. Returns null on any error.
        /// </summary>
        private static byte[] getBtyes(string filepath)
        {
            Stream fs = null;
            try
            {
                fs = new FileStream(filepath, FileMode.Open);
                long offset = 0;
                long fileSize = fs.Length;
                if (fileSize > 5 * 1048576)   // big log file
                {
                    // E.g. a 6 MB file starts scanning at byte 1,048,576.
                    offset = fileSize - 5 * 1048576;
                    fs.Seek(offset, SeekOrigin.Begin);
                    while (offset < fileSize)
                    {
                        int ch = fs.ReadByte();
                        offset = offset + 1;
                        if (ch == 13)
                        {
                            ch = fs.ReadByte();
                            offset = offset + 1;
                            if (ch == 10)
                                break;
                        }
                    }

                }
                byte[] data = new byte[fileSize - offset];
                fs.Read(data, 0, data.Length);
                return data;
            }
            catch
            {
                return null;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }
    }
}

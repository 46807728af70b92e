/*
 * Buffers log messages in memory and writes them to files from a background thread. LogInfo,
 * LogPerf and LogError each append, under their own lock, into a fixed 64K-char ring buffer, where
 * end is where the next message goes and start is the oldest unwritten char. OnApplicationStart
 * starts OutputLogMsg, which every second hands each ring to WriteLogFile. WriteLogFile writes the
 * chars between start and end to the file GetLogFile picks, then moves start up to the old end.
 * Messages are dropped when logging is disabled or a ring is full.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Diagnostics;
using TALRORO.Common.DataAccess;
using TALRORO.Common;
using System.Linq;
namespace Zenvivan.Common.Util
{
    public class LogUtil
    {
        /// <summary>
        /// Each ring holds 65536 chars but stores at most 65535, because one slot stays empty to
        /// tell full from empty.
        /// </summary>
        static int bufferLen = 64 * 1024;

        static char[] infomsgBuffer = new char[bufferLen];
        static char[] perfmsgBuffer = new char[bufferLen];
        static char[] errmsgBuffer = new char[bufferLen];
    
        static object infomsgLock = new object();
        static object perfmsgLock = new object();
        static object errmsgLock = new object();

        /// <summary>
        /// Ring indexes: start == end means empty. Only CopyStringToCharArr moves end, and only
        /// WriteLogFile moves start.
        /// </summary>
        static int errStart = 0;
        static int errEnd = 0;
        static int infoStart = 0;
        static int infoEnd = 0;
        static int perfStart = 0;
        static int perfEnd = 0;

        static Object syncRoot = new Object();

        public static Thread thOutputLogMsg = null;

        /// <summary>
        /// Messages over 8192 chars are cut to 8192. When logging is disabled, the ring is full, or
        /// the message is null (which throws at msg.Length and is swallowed), the message is
        /// silently dropped.
        /// </summary>
        public static void LogInfo(string msg)
        {
            if (!WellaNoSystem.Instance.EnableLog)
                return;

            lock (infomsgLock)
            {
                try
                {
                    if (msg.Length > 8192)
                    {
                        msg = msg.Substring(0, 8192);
                    }

                    CopyStringToCharArr(msg, infomsgBuffer, ref infoStart, ref infoEnd);
                }
                catch
                {
                    //do nothing.
                }
            }
        }

        /// <summary>
        /// Same path as LogInfo, into the error ring.
        /// </summary>
        public static void LogError(string msg)
        {
            if (!WellaNoSystem.Instance.EnableLog)
                return;

            lock (errmsgLock)
            {
                try
                {
                    if (msg.Length > 8192)
                    {
                        msg = msg.Substring(0, 8192);
                    }
                    CopyStringToCharArr(msg, errmsgBuffer, ref errStart, ref errEnd);
                }
                catch
                {
                    //do nothing.
                }
            }
        }

        /// <summary>
        /// Logs the message and the stack trace as one entry.
        /// </summary>
        public static void LogError(Exception e)
        {
            LogError(e.Message + " " + e.StackTrace);
        }

        /// <summary>
        /// Same path as LogInfo, into the perf ring.
        /// </summary>
        public static void LogPerf(string msg)
        {
            if (!WellaNoSystem.Instance.EnableLog)
                return;

            lock (perfmsgLock)
            {
                try
                {
                    if (msg.Length > 8192)
                    {
                        msg = msg.Substring(0, 8192);
                    }

                    CopyStringToCharArr(msg, perfmsgBuffer, ref perfStart, ref perfEnd);
                }
                catch
                {
                    //do nothing.
                }
            }
        }

        //copy the message into the ring buffer, followed by a line break
        private static void CopyStringToCharArr(string msg, char[] arr, ref int start, ref int end)
        {
            if (msg == null || msg == "")
            {
                return;
            }

            int copied = 0;
            do
            {
                int localStart = start;
                int localEnd = end;
                // Free space is the distance from end forward to start, wrapped, minus the
                // reserved slot. Example: with start = end = 0, 0 - 0 = 0, plus 65536 gives 65536,
                // minus 1 gives 65535.
                int freeLen = localStart - localEnd;
                if (freeLen <= 0)
                {
                    freeLen += arr.Length;
                }
                freeLen--;
                if (freeLen <= 0)
                {
                    //buffer is full
                    return;
                }

                // count covers the remaining chars plus the trailing '\n', capped at the free
                // space. Example: "abc" into an empty ring gives count 4, with a, b, c at 0..2,
                // '\n' at 3, and end becoming 4.
                int count = msg.Length + 1 - copied;
                if (count > freeLen)
                {
                    count = freeLen;
                }

                int pos = 0;
                int i = 0;
                for (; i < count - 1; i++)
                {
                    pos = (localEnd + i) % arr.Length;
                    if (pos >= arr.Length)
                    {
                        pos = 0;
                    }
                    arr[pos] = msg[copied + i];
                }

                pos = (localEnd + i) % arr.Length;
                if (pos >= arr.Length)
                {
                    pos = 0;
                }
                // When count was capped, the last slot takes a message char instead of '\n'. A
                // message that doesn't fit is therefore kept only up to the free space, with no
                // line break after it.
                if (copied + i < msg.Length)
                {
                    arr[pos] = msg[copied + i];
                }
                else
                {
                    arr[pos] = '\n';
                }

                copied += count;
                // end moves just past the last char written.
                end = (pos + 1) % arr.Length;
            } while (copied < msg.Length);
        }

        /// <summary>
        /// Starts the single background writer; later calls do nothing while isLogStarted is true.
        /// </summary>
        public static void OnApplicationStart()
        {
            //use a thread to output log msg
            if (!isLogStarted)
            {
                isLogStarted = true;
                ThreadStart outputLogMsg = new ThreadStart(OutputLogMsg);
                thOutputLogMsg = new Thread(outputLogMsg);
                thOutputLogMsg.IsBackground = true;
                thOutputLogMsg.Start();
            }
           

        }
        public static bool isLogStarted = false;

        /// <summary>
        /// Runs until shutdown and, every second, flushes the info, perf and error rings in that
        /// order (file IDs 0, 1, 2). The loop also stops when it is not running on the thread
        /// stored in thOutputLogMsg, so replacing that thread retires this one.
        /// </summary>
        public static void OutputLogMsg()
        {
            int flushIntervalInSecond = 1; //1 second

            while (!WellaNoSystem.Instance.IsShuttingDown
                && (thOutputLogMsg.ManagedThreadId == Thread.CurrentThread.ManagedThreadId || thOutputLogMsg == null))
            {
                try
                {
                    // Output logs to output files every second.
                    TimeSpan slpTime = new TimeSpan(0, 0, flushIntervalInSecond);
                    Thread.Sleep(slpTime);

                    WriteLogFile(0, infomsgBuffer, ref infoStart, ref infoEnd);
                    WriteLogFile(1, perfmsgBuffer, ref perfStart, ref perfEnd);
                    WriteLogFile(2, errmsgBuffer, ref errStart, ref errEnd);
                }
                catch (Exception e0)
                {
                    // An error whose message, or any inner exception's message, contains this text
                    // stops the loop. Any other error is ignored and the next cycle runs.
                    if (e0.Message.IndexOf("hread was being aborted") >= 0)
                    {
                        break;
                    }
                    Exception e = e0;
                    bool aborted = false;

                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                        if (e.Message.IndexOf("hread was being aborted") >= 0)
                        {
                            aborted = true;
                            break;
                        }
                    }

                    if (aborted)
                    {
                        break;
                    }
                }
            }
        }

        //log file 0: info
        //log file 1: perf
        //others: err
        public static string GetLogFile(int logFileID)
        {
            // The setting is lowercased first, so off, false and disabled match in any case, and
            // the returned path is lowercase too. Those three values return null, which
            // WriteLogFile treats as discard. An empty setting, or one equal to the key's own
            // name, falls back to the default file under the log root.
            string strLogFile = null;
            if (logFileID == 0)
            {
                //info log file
                strLogFile = DictUtil.GetValue("FileSystemUtil.LogInfoFile", true) ?? "";
                strLogFile = strLogFile.ToLower();
                if (strLogFile == "off" || strLogFile == "false" || strLogFile == "disabled")
                {
                    return null;
                }

                if (strLogFile == "" || strLogFile == null || strLogFile == "loginfofile")
                {
                    strLogFile = GetLogRoot() + "\\info.log";
                }
            }
            else if (logFileID == 1)
            {
                //perf log file
                strLogFile = DictUtil.GetValue("FileSystemUtil.LogPerfFile", true) ?? "";
                strLogFile = strLogFile.ToLower();
                if (strLogFile == "off" || strLogFile == "false" || strLogFile == "disabled")
                {
                    return null;
                }

                if (strLogFile == "" || strLogFile == null || strLogFile == "logperffile")
                {
                    strLogFile = GetLogRoot() + "\\perf.log";
                }
            }
            else
            {
                //err log file
                strLogFile = DictUtil.GetValue("FileSystemUtil.LogErrFile", true) ?? "";
                strLogFile = strLogFile.ToLower();
                if (strLogFile == "off" || strLogFile == "false" || strLogFile == "disabled")
                {
                    return null;
                }

                if (strLogFile == "" || strLogFile == null || strLogFile == "logerrfile")
                {
                    strLogFile = GetLogRoot() + "\\err.log";
                }
            }

            // A name without a backslash is placed under the log root; for example, mylog.txt
            // becomes <root>\mylog.txt.
            if (strLogFile.IndexOf("\\") < 0)
            {
                strLogFile = GetLogRoot() + "\\" + strLogFile;
            }

            return strLogFile;
        }

        /// <summary>
        /// Writes everything between start and a snapshot of end as one timestamped entry, then
        /// moves start to that snapshot. Messages added after the snapshot wait for the next call.
        /// start advances even when the file is disabled or the write fails, so those messages are
        /// dropped rather than retried.
        /// </summary>
        public static void WriteLogFile(int logFileID, char[] arr, ref int start, ref int end)
        {
            int localStart = start;
            int localEnd = end;

            if (localStart == localEnd)
            {
                //no messages need to be written
                return;
            }

            string strLogFile = GetLogFile(logFileID);
            if (strLogFile != null && strLogFile != "")
            {
                //DEFINE ALL THE VARS WE WILL NEED
                FileStream logFile = null;
                StreamWriter StreamWriter = null;

                StringBuilder strb = new StringBuilder();

                // Wrapped data is copied in two pieces. Example: in a 65536-char ring with start
                // 65530 and end 4, chars 65530..65535 are taken first, then 0..3.
                if (localStart < localEnd)
                {
                    strb = strb.Append(arr, localStart, localEnd - localStart);
                }
                else
                {
                    strb = strb.Append(arr, localStart, arr.Length - localStart);
                    if (localEnd > 0)
                    {
                        strb = strb.Append(arr, 0, localEnd);
                    }
                }

                string LogMessage = strb.ToString();

                try
                {
                    //OPEN THE LOG FILE FOR WRITING
                    logFile = new FileStream(strLogFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);

                    //OPEN THE STREAM WRITER AND TELL IT TO ADVANCE TO THE END OF FILE IN PREP FOR WRITING
                    StreamWriter = new StreamWriter(logFile, Encoding.UTF8);

                    string timeStr = "" + DateTime.Now;
                    // Each message already ends in '\n', so only the first message of a batch
                    // carries the time prefix.
                    StreamWriter.WriteLine(timeStr + " - " + LogMessage);

                    if (StreamWriter != null)
                    {
                        StreamWriter.Flush();
                        StreamWriter.Close();
                        StreamWriter = null;
                    }
                    if (logFile != null)
                    {
                        logFile.Close();
                        logFile = null;
                    }
                }
                catch (Exception e)
                {
                    string v1 = e.Message + e.StackTrace;

                    try
                    {
                        if (StreamWriter != null)
                        {
                            StreamWriter.Flush();
                            StreamWriter.Close();
                            StreamWriter = null;
                        }
                        if (logFile != null)
                        {
                            logFile.Close();
                            logFile = null;
                        }
                    }
                    catch
                    {
                    }
                }

                start = localEnd;
            }
            else
            {
                start = localEnd;
            }
        }

        public static bool IsIsAvailableUserName(String UserName)
        {
            // True only for one or more word characters; an empty name fails.
            return Regex.IsMatch(UserName, @"^\w+$");
        }

        public static bool IsIsAvailableEmailAddress(String EmailAddress)
        {
            // Pattern check only: word runs joined by -, + or . before the @, and by - or . after
            // it, ending with a dot and another word run.
            return Regex.IsMatch(EmailAddress, @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
        }

        public static bool IsWellaNoEmail(string EmailAddress)
        {

            // Lowercases the address, then looks for the domain anywhere in it, not only at the
            // end.
            return EmailAddress.ToLower().Contains("@wellano.example");
        }

        public static string GetLogRoot()
        {
            // Returns "" until SetLogRoot is called, so default log paths then become \info.log
            // and the like.
            if (logRoot != null && logRoot != "")
            {
                return logRoot;
            }

            return "";

        }

        static string logRoot;
        public static void SetLogRoot(String _logRoot)
        {
            logRoot = _logRoot;
            // Creates the folder when it is missing, so later log files can be opened in it.
            if (!Directory.Exists(logRoot))
            {
                Directory.CreateDirectory(logRoot);
            }
        }

        public static string GetCallStack()
        {
            StackTrace errTrace = new StackTrace(true);
            StringBuilder sb = new StringBuilder();
            string cr = "";
            // Starts at frame 2, skipping this method and its direct caller. Frames without line
            // numbers, such as those lacking debug symbols, are left out.
            for (int i = 2; i < errTrace.FrameCount; i++)
            {
                StackFrame sf = errTrace.GetFrame(i);

                int line = sf.GetFileLineNumber();
                if (line > 0)
                {
                    sb.Append(cr + " Method: " + sf.GetMethod());
                    sb.Append(cr + " File: " + sf.GetFileName());
                    sb.Append(cr + " Line Number: " + sf.GetFileLineNumber() + "\n");
                }
            }

            return sb.ToString();
        }
    }
}

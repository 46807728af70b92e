/*
 * Serves string lookups from key=value text files, caching each parsed file in resourseContainer
 * under a name or path. Settings come from an embedded application resource loaded once under the
 * name mobilesetting. GetResource first reads the language's resource path from those settings,
 * then loads that resource under resource.<Language>. The three-argument GetValue does every
 * lookup: it loads uncached physical files, serves cached ones for 20 seconds after the last read,
 * then compares modification times and rereads changed files. Missing keys fall back to the text
 * after the id's last dot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Resources;
using TALRORO.Common;
using TALRORO.Common.Util;

namespace Zenvivan.Common.Util
{
    public static class DictUtil
    {
        /// <summary>
        /// Maps a source name or file path to its parsed dictionary; lookups by id go through this
        /// map first.
        /// </summary>
        private static Dictionary<string, ResourceInfo> resourseContainer = new Dictionary<string, ResourceInfo>();

        /// <summary>
        /// Empty until the first settings lookup; it then holds the container key of the settings
        /// dictionary.
        /// </summary>
        private static string m_SvcResPath = string.Empty;

        // This is for WindowsMobile use.
        private static string m_Resourcefile = null;

        /// <summary>
        /// Guards all cache loading. C# lock is re-entrant, so the nested locks taken by the
        /// GetValue overloads on one thread do not block each other.
        /// </summary>
        private static object dictUtilLock = new object();

        public static string GetValue(string filePath, string strID)
        {
            lock (dictUtilLock)
            {
                return GetValue(filePath, strID, false);
            }
        }


        public static string GetValue(string strID)
        {
            return GetValue(strID, false);
        }

        public static string GetResource(string strID)
        {
            // Double-checked: the outer test skips the lock once the name is set, and the inner
            // test stops two threads from loading the file twice.
            if (string.IsNullOrEmpty(m_Resourcefile))
            {
                lock (dictUtilLock)
                {
                    if (string.IsNullOrEmpty(m_Resourcefile))
                    {
                        // With Language en the container key is resource.en, and the settings
                        // entry under that same name gives the resource's path.
                        var silverlightResourceFile = "resource." + WellaNoSystem.Instance.Language;
                        // Get resource file path from the settings
                        var resCommonPath = GetValue(silverlightResourceFile, false);


                        m_Resourcefile = silverlightResourceFile;
                        ReadConfiguration(resCommonPath, m_Resourcefile);
                    }
                }
            }

            return GetValue(m_Resourcefile, strID);
        }

        //this is to get configuration values
        public static string GetValue(string strID, bool isSilent)
        {
            // m_SvcResPath is set before ReadConfiguration runs because ReadConfiguration records
            // it as the key in ResourceFiles.
            if (string.IsNullOrEmpty(m_SvcResPath))
            {
                lock (dictUtilLock)
                {
                    if (string.IsNullOrEmpty(m_SvcResPath))
                    {
                        m_SvcResPath = "mobilesetting";
                        ReadConfiguration("/TALRORO.WindowsMobile;component/Setting.txt", m_SvcResPath);
                    }
                }
            }

            lock (dictUtilLock)
            {
                return GetValue(m_SvcResPath, strID, isSilent);
            }
        }

        /// <summary>
        /// Loads a text file packaged with the application, not one from the file system, and
        /// stores its dictionary under svcResPath. A failure is logged and stores nothing, so later
        /// lookups for that name find no cache entry.
        /// </summary>
        private static void ReadConfiguration(string resourcePath, string svcResPath)
        {
            Uri filePath = new Uri(resourcePath, UriKind.Relative);
            StreamResourceInfo fileStream = Application.GetResourceStream(filePath);
            StreamReader reader = null;

            try
            {
                reader = new StreamReader(fileStream.Stream);

                ResourceInfo resource = null;
                // A date ten years ahead becomes LastReadTime. In the three-argument GetValue,
                // LastReadTime plus 20 seconds therefore stays later than now, and the packaged
                // dictionary is served without any file-time check.
                DateTime fileModifyTime =  DateTime.Now.AddYears(10);
                 resource = new ResourceInfo();
                    resource.DictContainer = new Dictionary<string, string>();
                    ReadDictFromFileStream(reader, fileModifyTime, resource);

                    resource.ResourceFiles = new Dictionary<string, DateTime>();
                    resource.ResourceFiles[m_SvcResPath] = fileModifyTime;

                    resource.LastReadTime = fileModifyTime;

                resourseContainer[svcResPath] = resource;
            }
            catch (Exception ex)
            {
                LogUtil.LogError("Read resouce/configuration file error: filepath:"
                    + resourcePath + " " + ex.Message + " " + ex.StackTrace);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Central lookup. It returns string.Empty when filePath is neither cached nor an existing
        /// file; otherwise it returns the stored value or the fallback built from the id's last
        /// segment.
        /// </summary>
        public static string GetValue(string filePath, string strID, bool silent)
        {
            string originalStrID = strID;
            // ReadDictFromFileStream stores keys lowercased, so lookups ignore case; the original
            // id is kept for logging and for the fallback text.
            strID = strID.ToLower();
            ResourceInfo resource = null;

            string resPath = filePath;
            if (!resourseContainer.TryGetValue(resPath, out resource))
            {
                lock (dictUtilLock)
                {
                    if (!resourseContainer.TryGetValue(resPath, out resource))
                    {
                        // An uncached path that does not exist returns string.Empty, unlike a
                        // missing key, which returns the fallback text.
                        if (!File.Exists(resPath))
                            return string.Empty;

                        resource = new ResourceInfo();
                        resource.LastReadTime = DateTime.Now;
                        resource.DictContainer = new Dictionary<string, string>();

                        resource.ResourceFiles = new Dictionary<string, DateTime>();
                        resource.ResourceFiles[filePath] = DateTime.Now;

                        var fileModifyTime = File.GetLastWriteTime(resPath);

                        // After a fresh load, control falls through to the modification-time check
                        // below.
                        ReadDictFromPhysicalFile(filePath, fileModifyTime, resource);

                        resourseContainer[filePath] = resource;
                    }
                }
            }
            else
            {
                var lastReadTime = resource.LastReadTime;
                // Twenty-second window: after a read at 10:00:00, a lookup at 10:00:15 is served
                // from the cache, while one at 10:00:25 resets LastReadTime and checks file times.
                var checkFreqencyTime = new TimeSpan(0, 0, 0, 20, 0);

                if ((lastReadTime.Add(checkFreqencyTime)) > DateTime.Now)
                {
                    string result;
                    if (!resource.DictContainer.TryGetValue(strID, out result))
                    {
                        if (!silent)
                            LogUtil.LogError("DictUtil -- StrID: " + originalStrID + " not found!");

                        // Fallback for a missing key: API.Successful yields Successful, and an id
                        // without a dot is returned as is. The miss is logged unless silent.
                        var pos = originalStrID.LastIndexOf('.');
                        string tmpStr;
                        if (pos >= 0)
                            tmpStr = originalStrID.Substring(pos + 1);
                        else
                            tmpStr = originalStrID;
                        return tmpStr;
                    }
                    return result;
                }

                resource.LastReadTime = DateTime.Now;


            }

            bool fileExpired = false;
            // First pass without the lock; it stops at the first file whose current write time
            // differs from the recorded one.
            foreach (KeyValuePair<string, DateTime> pair in resource.ResourceFiles)
            {
                DateTime currentModifyTime = File.GetLastWriteTime(pair.Key);
                DateTime previousModifyTime = pair.Value;

                if (currentModifyTime != previousModifyTime)
                {
                    fileExpired = true;
                    break;
                }
            }

            if (!fileExpired)
            {
                string result;
                if (!resource.DictContainer.TryGetValue(strID, out result))
                {
                    if (!silent)
                        LogUtil.LogError("DictUtil -- StrID: " + originalStrID + " not found!");

                    var pos = originalStrID.LastIndexOf('.');
                    string tmpStr;
                    if (pos >= 0)
                        tmpStr = originalStrID.Substring(pos + 1);
                    else
                        tmpStr = originalStrID;
                    return tmpStr;
                }
                return result;
            }
            // Rechecked under the lock because another thread may have reloaded in the meantime.
            // The names are copied first because ReadDictFromPhysicalFile replaces ResourceFiles.
            lock (dictUtilLock)
            {
                fileExpired = false;
                var fileNames = new List<string>();
                foreach (KeyValuePair<string, DateTime> pair in resource.ResourceFiles)
                {
                    DateTime currentModifyTime = File.GetLastWriteTime(pair.Key);
                    DateTime previousModifyTime = pair.Value;

                    if (currentModifyTime != previousModifyTime)
                    {
                        fileExpired = true;
                    }

                    fileNames.Add(pair.Key);
                }

                if (fileExpired)
                {
                    // Each reread installs a fresh dictionary and file map for that one file, so
                    // the rereads replace the old entries rather than merge with them.
                    resource.DictContainer.Clear();

                    foreach (string file in fileNames)
                    {
                        var fileModifyTime = File.GetLastWriteTime(file);

                        ReadDictFromPhysicalFile(file, fileModifyTime, resource);
                    }
                }
            }
            string result1;
            if (!resource.DictContainer.TryGetValue(strID, out result1))
            {
                if (!silent)
                    LogUtil.LogError("DictUtil -- StrID: " + originalStrID + " not found!");

                var pos = originalStrID.LastIndexOf('.');
                string tmpStr;
                if (pos >= 0)
                    tmpStr = originalStrID.Substring(pos + 1);
                else
                    tmpStr = originalStrID;
                return tmpStr;
            }
            return result1;
        }

        /// <summary>
        /// Reads one file into resourceInfo, replacing its DictContainer and ResourceFiles with
        /// ones for this file only and stamping LastReadTime. A missing file returns with nothing
        /// changed; a read error is logged and can leave a partly filled dictionary.
        /// </summary>
        private static void ReadDictFromPhysicalFile(string path, DateTime fileModifyTime, ResourceInfo resourceInfo)
        {
            if (!File.Exists(path))
                return;

            StreamReader reader = null;

            try
            {
                reader = new StreamReader(path);

                resourceInfo.DictContainer = new Dictionary<string, string>();
                ReadDictFromFileStream(reader, fileModifyTime, resourceInfo);

                resourceInfo.ResourceFiles = new Dictionary<string, DateTime>();
                resourceInfo.ResourceFiles[path] = fileModifyTime;

                resourceInfo.LastReadTime = DateTime.Now;
            }
            catch (Exception ex)
            {
                LogUtil.LogError("Read resouce/configuration file error: filepath:"
                    + path + " " + ex.Message + " " + ex.StackTrace);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }

        }

        /// <summary>
        /// Parses key=value lines: leading spaces and keys are trimmed, keys are lowercased, later
        /// duplicates overwrite earlier ones, and keys starting with # are skipped. For example,
        /// the line '  Title = Hello ' stores title with the value Hello. Any exception is logged,
        /// keeping the entries read so far.
        /// </summary>
        private static void ReadDictFromFileStream(StreamReader reader, DateTime fileModifyTime,
            ResourceInfo resourceInfo)
        {
            try
            {
                if (reader == null)
                    return;

                string strID = string.Empty;
                string line = string.Empty;
                int pos = -1;

                bool isMultilineStr = false;
                StringBuilder strBuilder = new StringBuilder();

                // Disposes the reader on exit, so callers cannot read from it afterwards.
                using (reader)
                {
                    while (!reader.EndOfStream)
                    {
                        line = reader.ReadLine();

                        if (!string.IsNullOrEmpty(line))
                        {
                            if (isMultilineStr && !string.IsNullOrEmpty(strID))
                            {
                                var trimedLine = line.Trim();

                                if (string.Compare(trimedLine, "[END]",
                                    StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // Skip comment line
                                    if (!strID.StartsWith("#"))
                                        resourceInfo.DictContainer[strID] = strBuilder.ToString();

                                    isMultilineStr = false;
                                    strID = string.Empty;
                                    strBuilder = new StringBuilder();

                                }
                                else
                                {
                                    strBuilder.AppendLine(line);
                                }
                            }
                            else
                            {
                                // Remove leading SPACE
                                line = line.TrimStart(' ');
                                pos = line.IndexOf('=');

                                // Lines without =, or starting with =, are ignored outside a
                                // multi-line value.
                                if (pos > 0)
                                {
                                    strID = line.Substring(0, pos).Trim().ToLower();

                                    // Check whether it is a multi-line string
                                    if ((line.TrimEnd(' ')).Length == (pos + 1))
                                    {
                                        isMultilineStr = true;
                                    }
                                    else
                                    {
                                        // Skip comment line
                                        if (!strID.StartsWith("#"))
                                            resourceInfo.DictContainer[strID] = line.Substring(pos + 1).Trim();

                                        isMultilineStr = false;
                                        strID = string.Empty;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (isMultilineStr && !string.IsNullOrEmpty(strID))
                            {
                                // Add multi-line resource empty line.
                                strBuilder.AppendLine();
                            }
                        }
                    }

                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                LogUtil.LogError("Read resouce/configuration file error: "
                    + ex.Message + " " + ex.StackTrace);
            }

        }
    }


    /// <summary>
    /// Cache entry: LastReadTime drives the 20-second window, DictContainer holds lowercased keys,
    /// and ResourceFiles maps each source path to the write time recorded when it was read.
    /// </summary>
    class ResourceInfo
    {
        public DateTime LastReadTime { get; set; }
        public Dictionary<string, string> DictContainer { get; set; }
        public Dictionary<string, DateTime> ResourceFiles { get; set; }
    }
}

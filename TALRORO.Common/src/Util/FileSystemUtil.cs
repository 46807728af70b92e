using System;
using System.Linq;
using TALRORO.Common.API;

namespace TALRORO.Common.Util
{
    /// <summary>
    /// File-name kinds, storage paths (\ personal root, \\ share root) and the web URLs that open files.
    /// </summary>
    public static class FileSystemUtil
    {
        // same values as ObjItem.ObjType
        public enum FileType
        {
            Folder = 0,
            File = 1
        }

        /// <summary>
        /// Both separators are rejected, so a name cannot carry a path.
        /// </summary>
        private static readonly char[] InvalidNameChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>The extension with its leading dot ("" if none), case kept.</summary>
        public static string GetFileExtension(string name)
        {
            // E.g. "a.tar.gz" -> ".gz", "README" -> "", "name." -> "."; a dot in a folder part
            // also counts, e.g. "dir.v2\file" -> ".v2\file".
            int dot = string.IsNullOrEmpty(name) ? -1 : name.LastIndexOf('.');
            return dot < 0 ? "" : name.Substring(dot);
        }

        public static string GetFileNameFromPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            // No separator gives -1 + 1 = 0, so the whole string is returned; a trailing separator
            // gives "".
            return path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }

        /// <summary>
        /// \Docs\a.txt -> \Docs, \Docs -> \, \\Family -> \\, \\ -> \\ (the share root), \ -> "" (top).
        /// </summary>
        public static string GetParnetFolderPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path == "\\")
            {
                return "";
            }
            // Trailing backslashes are ignored, so \Docs\ has the same parent as \Docs.
            int slash = path.TrimEnd('\\').LastIndexOf('\\');
            // slash < 2 means only the leading pair remains, so a top-level share folder goes up
            // to the share root.
            if (path.StartsWith(@"\\") && slash < 2)
            {
                return @"\\";
            }
            // slash 0 is the leading backslash of a top-level personal folder, e.g. \Docs; -1 (no
            // backslash) also maps to \.
            return slash <= 0 ? "\\" : path.Substring(0, slash);
        }

        public static bool IsAvailableName(string name)
        {
            // Whitespace-only names are rejected; surrounding spaces in an otherwise valid name
            // are kept.
            return !string.IsNullOrEmpty(name) && name.Trim().Length > 0 && name.IndexOfAny(InvalidNameChars) < 0;
        }

        private static bool HasExtension(string fileName, params string[] extensions)
        {
            // Compared lowercase and without the dot, so "A.JPG" matches "jpg"; an empty extension
            // never matches.
            string ext = GetFileExtension(fileName).TrimStart('.').ToLowerInvariant();
            return ext.Length > 0 && extensions.Contains(ext);
        }

        public static bool IsTxtFormat(string fileName)
        {
            return HasExtension(fileName, "txt", "log", "ini");
        }

        public static bool IsHtmlFormat(string fileName)
        {
            return HasExtension(fileName, "htm", "html");
        }

        public static bool IsImageFormat(string fileName)
        {
            return HasExtension(fileName, "jpg", "jpeg", "png", "bmp", "gif");
        }

        public static bool IsMusicFormatForWindowsPhone(string fileName)
        {
            return HasExtension(fileName, "mp3", "wma", "m4a", "aac", "wav");
        }

        public static bool IsVideoFormat(string fileName)
        {
            return HasExtension(fileName, "mp4", "m4v", "wmv", "3gp", "3g2");
        }

        public static bool IsMultimediaFormatForWindowsPhone(string fileName)
        {
            return IsMusicFormatForWindowsPhone(fileName) || IsVideoFormat(fileName);
        }

        public static bool IsPDFFormat(string fileName)
        {
            return HasExtension(fileName, "pdf");
        }

        public static bool IsWordFormat(string fileName)
        {
            return HasExtension(fileName, "doc", "docx", "dot", "dotx", "rtf");
        }

        public static bool IsExcelFormat(string fileName)
        {
            return HasExtension(fileName, "xls", "xlsx", "xlt", "xltx", "csv");
        }

        public static bool IsPowerPointFormat(string fileName)
        {
            return HasExtension(fileName, "ppt", "pptx", "pps", "ppsx", "pot", "potx");
        }

        public static bool IsOfficeFormat(string fileName)
        {
            return IsWordFormat(fileName) || IsExcelFormat(fileName) || IsPowerPointFormat(fileName);
        }

        public static bool IsMusicFormatUnSupport(string fileName)
        {
            return HasExtension(fileName, "ogg", "flac", "ape", "ra", "mid", "midi", "amr");
        }

        public static bool IsVidioFormatUnSupport(string fileName)
        {
            return HasExtension(fileName, "avi", "mkv", "rm", "rmvb", "flv", "mov", "mpg", "mpeg", "vob");
        }

        public static bool IsEXEFormat(string fileName)
        {
            return HasExtension(fileName, "exe", "msi", "bat", "com");
        }

        public static bool IsRARFormat(string fileName)
        {
            return HasExtension(fileName, "rar");
        }

        public static bool IsZIPFormat(string fileName)
        {
            return HasExtension(fileName, "zip", "7z", "gz", "tar");
        }

        public static bool IsXAPFormat(string fileName)
        {
            return HasExtension(fileName, "xap");
        }

        // the phone decodes jpg and png itself; bmp and gif go through ImageTools
        public static bool IsSupportImageFormatForWindowsPhone7(string fileName)
        {
            return HasExtension(fileName, "jpg", "jpeg", "png");
        }

        public static bool IsUnSupportImageFormatForWindowsPhone7(string fileName)
        {
            return HasExtension(fileName, "bmp", "gif");
        }

        // MediaLibrary.SavePicture takes JPEG only
        public static bool IsUnsupportedFormatToGallary(string fileName)
        {
            // True for every other extension, including none.
            return !HasExtension(fileName, "jpg", "jpeg");
        }

        /// <summary>URL that streams/opens the file in the browser or media player, with the session.</summary>
        public static string GetOpenUrl(string fileId, string fileName, bool isShare, string shareId)
        {
            // fileName is escaped here and null becomes an empty value, e.g. "a b.txt" ->
            // "a%20b.txt".
            return GetFileUrl(fileId, isShare, shareId) + "&forcedDownload=false&fileName=" + Uri.EscapeDataString(fileName ?? "");
        }

        /// <summary>URL that downloads the file, with the session.</summary>
        public static string GetDownLoadUrl(string fileId, bool isShare, string shareId)
        {
            return GetFileUrl(fileId, isShare, shareId) + "&forcedDownload=true";
        }

        private static string GetFileUrl(string fileId, bool isShare, string shareId)
        {
            // Values are escaped here; share is always sent as lowercase true or false.
            return GetWebUrl(APIURLsPool.API_DownLoadFile + "?fileID=" + Uri.EscapeDataString(fileId ?? "")
                + "&share=" + (isShare ? "true" : "false") + "&shareID=" + Uri.EscapeDataString(shareId ?? ""));
        }

        /// <summary>Auto-logon URL of the web site that then goes to escapedRelativeUrl (already escaped).</summary>
        public static string GetParentWebUrlWithAccountInfo(string escapedRelativeUrl)
        {
            // Not escaped here; unescaped & or = in the value would split into separate query
            // parameters.
            return GetWebUrl("/api/secure/autologon.aspx?returnUrl=" + escapedRelativeUrl);
        }

        // https://{Host}{appUrl}&sesID=..&srcID=..&refID=.., as APIBase.GetBaseUrlWithSessionID(appURL, true) builds it
        private static string GetWebUrl(string appUrl)
        {
            WellaNoSystem sys = WellaNoSystem.Instance;
            // Session parameters are appended with "&", so appUrl must already contain "?".
            return "https://" + sys.Host + appUrl + "&sesID=" + sys.SessionID + "&srcID=" + sys.SrcID + "&refID=" + sys.RefID;
        }
    }
}

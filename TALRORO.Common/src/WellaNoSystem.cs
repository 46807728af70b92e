using System;
using System.IO;
using TALRORO.Common.DataAccess;
using Zenvivan.Common.Util;

namespace TALRORO.Common
{
    /// <summary>
    /// The app's global state: server host, session, logged-on customer, language and log switches.
    /// </summary>
    public class WellaNoSystem
    {
        /// <summary>
        /// A single instance is created by the type initializer and shared by the whole app.
        /// </summary>
        private static readonly WellaNoSystem instance = new WellaNoSystem();

        public static WellaNoSystem Instance
        {
            get { return instance; }
        }

        public string Host { get; set; }
        public string SessionID { get; set; }
        // Sent with every call as srcID/refID; saved and restored across tombstoning
        public string SrcID { get; set; }
        public string RefID { get; set; }
        public Customers Customer { get; set; }
        public string Language { get; set; }
        public bool EnableLog { get; private set; }
        public bool IsShuttingDown { get; private set; }

        /// <summary>
        /// Order matters. EnableLog must be true before any Log call, or the call returns early,
        /// and the root must be set before the writer thread builds file paths.
        /// </summary>
        public void StartApp()
        {
            // the client kind, and this run of the app
            SrcID = "WindowsMobile";
            // The "N" format gives 32 hex digits without hyphens.
            RefID = Guid.NewGuid().ToString("N");

            // info/perf/err logs under the temp folder (LogUtil joins names with '\')
            EnableLog = true;
            LogUtil.SetLogRoot(Path.Combine(Path.GetTempPath(), "TALRORO", "log"));
            LogUtil.OnApplicationStart();
        }
    }
}

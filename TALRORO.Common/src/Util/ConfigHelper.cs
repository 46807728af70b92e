/*
 * Provides a string-keyed settings container and the key names used to read and write settings.
 */
namespace TALRORO.Common.Util
{
    /// <summary>
    /// Marked serializable so that instances, along with their dictionary, can go through
    /// formatter-based serialization.
    /// </summary>
    [System.Serializable]
    class Configuration
    {
        /// <summary>
        /// StringDictionary stores keys in lower case, so lookups ignore case.
        /// </summary>
        private System.Collections.Specialized.StringDictionary container = new System.Collections.Specialized.StringDictionary();

        /// <summary>
        /// Reading a missing key gives an empty string rather than null or an exception, and
        /// writing adds the key or overwrites its value. A null key throws from StringDictionary.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value = "";
                if (container.ContainsKey(key))
                {
                    value = container[key];
                }
                return value;
            }
            set
            {
                container[key] = value;
            }
        }
    }

    /// <summary>
    /// Key names for settings. The stored key is each constant's string value, not its field name;
    /// for example, ShellIconOverlay is stored under "SupportShellIconOveraly" and
    /// ISENABLEASYNCHRONIZE under "IsEnableSynchronize".
    /// </summary>
    public class ConfigHelperFields
    {
        public const string ISAUTORUN = "IsAutoRun";
        public const string ISENABLESUBST = "IsSubst";
        public const string ISAUTOLOCKFILE = "IsAutoLockFile";
        public const string ISINSTALLSHELLEXTENSION = "IsInstallShellExtension";
        public const string ISINSTALLSHELLEXTENSIONSUCCESS = "IsInstallShellExtensionSuccess";
        public const string ISAUTOLOGON = "IsAutoLogon";
        public const string ISREMEMBERLOGONINFO = "IsRememberLogonInfo";
        public const string APIHOST = "APIHost";
        public const string ISENABLEEVENTLOG = "IsEnableEventLog";
        public const string ISENABLEASYNCHRONIZE = "IsEnableSynchronize";
        public const string SYNCHRONIZETIME = "SynchronizeTime";
        public const string ISHIDEBALLOON = "IsHideBalloon";
        public const string EnableSyncCacheEngine = "EnableSyncCacheEngine";
        public const string EncryptionKey = "EncryptionKey";
        public const string ProxyRunningNonSvcModel = "ProxyRunningNonSvcModel";

        public const string EnableAutoLockFileType="EnableAutoLockFileType";
        public const string AutoLockFileType = "AutoLockFileType";
        public const string NotifyUnlockCheckBox = "NotifyUnlockCheckBox";
        public const string CustomerID = "CustomerID";
        public const string LoginUserName = "LoginUserName";
        public const string ShellIconOverlay="SupportShellIconOveraly";
        public const string AllowOfflineMode="AllowOfflineMode";

        public const string EnableAutomaticallyCheckForpdates = "EnableAutomaticallyCheckForpdates";

        public const string PCACCOUNTSETTING = "PCAccount";

        public const string EnableVirtualGroupPage = "EnableVirtualGroupPage";
        public const string VirtualGroupPageSize= "VirtualGroupPageSize";
        public const string VirtualGroupMinFileCount = "VirtualGroupMinFileCount";

        /// <summary>
        /// The value is lower case; in the case-insensitive container it matches a key written in
        /// any casing.
        /// </summary>
        public const string SessionID = "sessionid";

        public const string ChunkDownloadSize = "ChunkDownloadSize";
        public const string ChunkDownloadSizeApplied = "ChunkDownloadSizeApplied";

        public const string Language = "Language";
    }
}

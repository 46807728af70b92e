/*
 * Exposes a single shared, read-only object that callers can use as a common lock.
 */
using System.Collections.Concurrent;
using System.ServiceProcess;

namespace TALRORO.Common.Util
{
    public static class ConfigSyncLock
    {
        public static readonly object Instance = new object();
    }
}

using System.Collections.Concurrent;
using System.ServiceProcess;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;

namespace TALRORO.Common.Util
{
    public static class ConfigSyncLock
    {
        public static readonly object Instance = new object();
    }
}

/*
 * Keeps a process-wide cache of IP-to-MAC pairs parsed from the output of the system "arp -a"
 * command, and answers lookups in either direction from it. Lookups read the cache first and
 * rebuild it only on a miss or when a refresh is asked for, optionally confirming a candidate with
 * a ping before returning it. Network scans go to one shared ScanNetWorkUtil, and its ScanFinished
 * event rebuilds the cache. Scans are limited to one per RefreshIntervalMiutes minutes, and
 * MAC-lookup rebuilds to one per 500 ms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.IO;

namespace TALRORO.Common.Util
{
    public class ARPUtil
    {
        /// <summary>
        /// Minimum number of minutes between two scans started through ScanNetWork or
        /// ScanCameraNetWork; both use this value and lastScantime.
        /// </summary>
        public static int RefreshIntervalMiutes = 1;
        /// <summary>
        /// Cached pairs. Each rebuild replaces the whole list rather than editing it, so a reader
        /// holding the old list keeps an unchanged snapshot.
        /// </summary>
        private static List<IPMACPair> lstipmac = new List<IPMACPair>();
        private static ScanNetWorkUtil scanUtil = new ScanNetWorkUtil();
        /// <summary>
        /// Time the last scan was started; it is set before the scan runs.
        /// </summary>
        private static DateTime lastScantime = DateTime.MinValue;
        /// <summary>
        /// Starting at MinValue means the first MAC-lookup rebuild is never held back by the 500 ms
        /// check.
        /// </summary>
        private static DateTime lastRefreshTime = DateTime.MinValue;
        private static object objLockerMac = new object();
        /// <summary>
        /// Subscribes once, before the class is first used, so every completed scan rebuilds the
        /// cache.
        /// </summary>
        static ARPUtil()
        {
            scanUtil.ScanFinished += new EventHandler(scanUtil_ScanFinished);
        }

        /// <summary>
        /// Passes straight through to the shared scanner's Cancel flag.
        /// </summary>
        public static bool Cancel
        {
            get { return scanUtil.Cancel; }
            set { scanUtil.Cancel = value; }
        }
        static void scanUtil_ScanFinished(object sender, EventArgs e)
        {
            lstipmac = ARPUtil.PopulateMACAddresses();
        }

        /// <summary>
        /// Starts a program hidden with its standard output redirected, and returns that output
        /// reader. Returns null instead when the application reports it is shutting down or when
        /// the start throws, so callers must check for null.
        /// </summary>
        public static StreamReader  ExecuteCommandLine(String file, string arguments = "")
        {
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
            startInfo.CreateNoWindow = true;
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.FileName = file;
            startInfo.Arguments = arguments;

            if (WellaNoSystem.Instance.IsShuttingDown)
            {
                return null;
            }

            try
            {
                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo))
                {
                    return process.StandardOutput;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Parses the ARP table into pairs. Any failure is logged and returns whatever was parsed
        /// so far, possibly an empty list, but never null.
        /// </summary>
        public static List<IPMACPair> PopulateMACAddresses()
        {
            List<IPMACPair> retList = new List<IPMACPair>();
            try
            {
                StreamReader sRdr = ExecuteCommandLine("arp", "-a");
                if (sRdr == null)
                {
                    return retList;
                }

                // Skips the first three output lines as the blank line and header lines that come
                // before the entries.
                for (int i = 0; i < 3; i++)
                {
                    sRdr.ReadLine();
                }

                while (!sRdr.EndOfStream)
                {
                    try
                    {
                        string strLine = sRdr.ReadLine();
                        if (strLine != null)
                        {
                            strLine = strLine.Trim();
                            // Collapses every run of spaces to one so that Split(' ') gives one
                            // token per column; for example, "<ip>    <mac>     dynamic" becomes
                            // three tokens.
                            while (strLine.Contains("  "))
                            {
                                strLine = strLine.Replace("  ", " ");
                            }
                            string[] splitString = strLine.Trim().Split(' ');
                            // Only three-column rows (IP, MAC, type) are kept, and lines that
                            // split into any other count are dropped. The type column is not
                            // stored.
                            if (splitString.Length == 3)
                            {
                                IPMACPair pair = new IPMACPair();
                                pair.IP = splitString[0];
                                pair.MACAddress = splitString[1];

                                retList.Add(pair);
                            }
                        }
                    }
                    catch (Exception ex1)
                    {
                        // A bad line is logged and skipped, and parsing continues with the next
                        // line.
                        LogUtil.LogError(ex1);
                    }
                }
                sRdr.Close();
            }
            catch (Exception ex)
            {
                LogUtil.LogError(ex);
            }
            return retList;
        }

        /// <summary>
        /// Returns the MAC for an IP, or an empty string when none is known. The cache lookup is
        /// exact. The search after a rebuild ignores case and returns early only when checkIP is
        /// true and the host answers a ping; otherwise the result comes from an exact lookup in the
        /// rebuilt list.
        /// </summary>
        public static string GetMacAddress(string ipAddr, bool refresh = false,bool checkIP = true)
        {
            string mac = "";

            IPMACPair pair = null;
            pair = lstipmac.FirstOrDefault(x => x.IP == ipAddr);
            if (pair==null || refresh)
            {
                lock (objLockerMac)
                {
                    // Avoid repeat scanning in 500MS
                    if (!(DateTime.Now.Subtract(lastRefreshTime).TotalMilliseconds < 500))
                    {
                        // Example: a second call 300 ms after a rebuild skips rebuilding and only
                        // repeats the lookup below on the current cache.
                        lastRefreshTime = DateTime.Now;

                        lstipmac = ARPUtil.PopulateMACAddresses();
                        foreach (IPMACPair ipmac in lstipmac)
                        {
                            if (string.Compare(ipmac.IP, ipAddr, true) == 0)
                            {
                                if (checkIP && CheckIfIPAvailable(ipmac.IP))
                                {
                                    return ipmac.MACAddress;
                                }
                            }
                        }
                    }
                    pair = lstipmac.FirstOrDefault(x => x.IP == ipAddr);
                }
            }
            if (pair != null)
            {
                mac = pair.MACAddress;
            }
            return mac;
        }

        /// <summary>
        /// Reverse lookup, MAC to IP, without the lock or the 500 ms check used by GetMacAddress.
        /// After a rebuild it returns the first match (ignoring case) that answers a ping. If none
        /// does, it falls back to the pair found before the rebuild, which is null on a cache miss
        /// and so gives an empty string.
        /// </summary>
        public static string GetIPAddress(string macAddr, bool refresh = false)
        {
            string ip = "";

            IPMACPair pair = null;
            pair = lstipmac.FirstOrDefault(x => x.MACAddress == macAddr);
            if (pair==null || refresh)
            {
                lstipmac = ARPUtil.PopulateMACAddresses();
                foreach (IPMACPair ipmac in lstipmac)
                {
                    if (string.Compare(ipmac.MACAddress, macAddr, true) == 0)
                    {
                        if ( CheckIfIPAvailable(ipmac.IP))
                        {
                            return ipmac.IP;
                        }
                    }
                }

            }

            if (pair != null)
            {
                ip = pair.IP;
            }
            return ip;
        }

        /// <summary>
        /// Pings with a 2000 ms timeout and returns true only on a Success reply. Errors are logged
        /// and count as unavailable.
        /// </summary>
        private static bool CheckIfIPAvailable(string ip)
        {

            try
            {
                Ping ping = new Ping();
                PingReply pReply = ping.Send(ip, 2000);
                ping.Dispose();
                if (pReply.Status == IPStatus.Success)
                {
                    return true;
                }
                
            }
            catch (Exception ex)
            {
                LogUtil.LogError(ex);
            }
            return false;
        }

        private static object objLocker = new object();
        /// <summary>
        /// Starts a scan of the given address and mask at most once per interval. The check is
        /// repeated inside the lock, so two callers racing past the first check start only one
        /// scan. lastScantime is set before the scan starts, so a failed scan still waits out the
        /// interval.
        /// </summary>
        public static void ScanNetWork(string ip, TALRORO.Common.Enums.EnumSubnetMask subnetmask = TALRORO.Common.Enums.EnumSubnetMask.One)
        {
            if (DateTimeUtil.TotalMinutesMoreThan(RefreshIntervalMiutes, lastScantime))
            {
                lock (objLocker)
                {
                    if (DateTimeUtil.TotalMinutesMoreThan(RefreshIntervalMiutes, lastScantime))
                    {
                        lastScantime = DateTime.Now;

                        scanUtil.IpAddresses = new List<string>() { ip };
                        scanUtil.SubNetMask = subnetmask;
                        scanUtil.ThreadScanNetWork();
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as ScanNetWork, sharing its lock and timestamp, so a call to either one holds
        /// back the other.
        /// </summary>
        public static void ScanCameraNetWork(string ip, TALRORO.Common.Enums.EnumSubnetMask subnetmask = TALRORO.Common.Enums.EnumSubnetMask.One)
        {
            if (DateTimeUtil.TotalMinutesMoreThan(RefreshIntervalMiutes, lastScantime))
            {
                lock (objLocker)
                {
                    if (DateTimeUtil.TotalMinutesMoreThan(RefreshIntervalMiutes, lastScantime))
                    {
                        lastScantime = DateTime.Now;

                        scanUtil.IpAddresses = new List<string>() { ip };
                        scanUtil.SubNetMask = subnetmask;
                        scanUtil.ThreadScanNetWork();
                    }
                }
            }
        }
    }
}

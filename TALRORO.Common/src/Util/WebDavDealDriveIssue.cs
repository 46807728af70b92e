/*
 * Runs a background loop that checks whether a fixed host name resolves in DNS, then reads the
 * drive letters listed under the current user's Network registry key. For each drive that isn't
 * ready and whose stored RemotePath contains a fixed substring, it starts a hidden process on the
 * drive root. Each pass then waits about ten minutes, or one minute after any exception. Sleeps
 * are in one-second steps, so setting isShoutingdown stops the loop within about a second. The
 * loop runs on a thread-pool thread, so DealDrive returns at once.
 */
using System;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Net;

namespace TALRORO.Common.Util
{
    public class WebDavDealDriveIssue
    {
        /// <summary>
        /// Public stop flag that the worker reads between passes and after each second of sleep;
        /// the shown code never sets it back to false.
        /// </summary>
        public static bool isShoutingdown = false;
        /// <summary>
        /// Chooses the wait length: it is cleared when a pass throws and set again once the DNS
        /// lookup succeeds.
        /// </summary>
        private static bool isNetWorkUp = true;

        /// <summary>
        /// Problem: Sometimes, The Windows Explorer drive "Z:\" didn't connect with WellaNo WebFolder, which don't work as a mapped drive;
        /// </summary>
        public static void DealDrive()
        {
           // Each call queues another independent loop, so calling DealDrive twice runs two loops
           // at once.
           ThreadPool.QueueUserWorkItem((obj) =>
           {
               while (!isShoutingdown)
               {
                   try
                   {
                       // The result is unused, so this is only a reachability check; if the lookup
                       // throws, the catch waits one minute and the whole pass is retried.
                       IPHostEntry ip = Dns.GetHostEntry("www.wellano.com");
                       isNetWorkUp = true;
                       RegistryHelper rh = new RegistryHelper();
                       // Each subkey name is treated as a drive letter, e.g. "Z", which becomes
                       // "Z:" below.
                       string[] drives_in_reg = rh.GetSubEntries(Registry.CurrentUser, "Network");
                       if (drives_in_reg.Length > 0)
                       {
                           foreach (string key in drives_in_reg)
                           {
                               // DriveInfo throws on a name that isn't a valid drive letter, and
                               // that would end this pass in the catch block.
                               DriveInfo drv = new DriveInfo(key + @":");
                               if (!drv.IsReady)
                               {
                                   // the drive can't connect with WellaNo;
                                   string remotepath = rh.GetStringValue(Registry.CurrentUser, @"Network\" + key, "RemotePath");
                                   // Drives with no stored RemotePath are skipped and not
                                   // reconnected.
                                   if (string.IsNullOrEmpty(remotepath))
                                       continue;

                                   // Connect again for remote webdav network drive;
                                   if (remotepath.IndexOf("wellano", StringComparison.OrdinalIgnoreCase) >= 0)
                                   {
                                       Process process1 = new Process();
                                       // The bare drive root, e.g. "Z:", is what gets started; the
                                       // process isn't waited on and is disposed right away.
                                       process1.StartInfo.FileName = key + ":";
                                       process1.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                       process1.Start();
                                       process1.Dispose();
                                       LogUtil.LogInfo("Start to check drive: " + key);

                                   }
                               }
                           }
                       }
                       else
                           LogUtil.LogError("failed to get Registry.CurrentUser");

                       // pause ten minutes before next turn;
                       if (isNetWorkUp)
                       {
                           // 600 one-second sleeps make up the ten-minute wait while still
                           // checking the stop flag every second.
                           for (int i = 0; i < 600; i++) // 600: 10 minutes;
                           {
                               System.Threading.Thread.Sleep(1000);
                               if (isShoutingdown)
                                   break;
                           }
                       }
                       else
                       {
                           for (int i = 0; i < 60; i++)
                           {
                               // one minutes for net work problem.
                               System.Threading.Thread.Sleep(1000);
                               if (isShoutingdown)
                                   break;
                           }
                       }
                   }
                   catch (Exception ex)
                   {
                       isNetWorkUp = false;
                       // Any failure, not only a network one, lands here and leads to the
                       // one-minute retry.
                       LogUtil.LogError(ex.Message + " " + ex.StackTrace);
                       // if network not available, sleep one minutes and try agains;
                       for (int i = 0; i < 60; i++)
                       {
                           System.Threading.Thread.Sleep(1000);
                           if (isShoutingdown)
                               break;
                       }
                   }
               }
           });
        }
    }
}

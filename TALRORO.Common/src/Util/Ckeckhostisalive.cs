/*
 * Tests whether a TCP connection to a host and port can be opened within a given timeout.
 */
using TALRORO.Common;
using TALRORO.Common.Util;
using System;
using System.Net.Sockets;

namespace TALRORO.Common.Util
{
    public class Ckeckhostisalive
    {
        /// <summary>
        /// Returns true only if the connection completes within timeoutMills. A timeout returns
        /// false directly. A refused or failed connect throws from EndConnect, is logged with the
        /// elapsed milliseconds, and returns false, so the logged cost can be far below the
        /// timeout.
        /// </summary>
        public static bool IsHostAlive(string host, int port, int timeoutMills)
        {
            DateTime start = DateTime.Now;
            using (var tcpClient = new TcpClient())
            {
                try
                {
                    var result = tcpClient.BeginConnect(host, port, null, null);
                    var bConnect = result.AsyncWaitHandle.WaitOne(timeoutMills);
                    if (!bConnect)
                    {
                        // NOTE, MUST CLOSE THE SOCKET

                        return false;
                    }
                    tcpClient.EndConnect(result);
                    return true;
                }
                catch (Exception ex)
                {
                    var timespan = DateTime.Now - start;
                    Zenvivan.Common.Util.LogUtil.LogError("Host=" + host + "; port=" + port + "; cost=" + timespan.TotalMilliseconds + "ms " + ex.Message);
                }
                finally
                { try { tcpClient.Close(); } catch { } }
            }
            return false;
        }
    }
}

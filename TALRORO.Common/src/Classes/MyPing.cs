/*
 * Sends asynchronous pings through one Ping instance and resends automatically when a reply comes
 * back timed out or with unknown status. SendAsync stores the host, timeout and token in fields
 * and resets the attempt counter. The completion handler counts each attempt, then either resends
 * with the stored values or passes the result to the public PingCompleted event.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace TALRORO.Common.Classes{
    /// <summary>
    /// PING封装类
    /// </summary>
    public class MyPing{
         int triedtime;
        Ping ping;

        public string ipaddress;
        int timeOut;
        /// <summary>
        /// Counts every send, including the first, not only the resends.
        /// </summary>
        int retrytimes=3;
        Object objtoken;

        /// <summary>
        /// MyPing构造函数
        /// </summary>
        /// <param name="retryTimes">重试次数(默认为3)</param>
        public MyPing(int retryTimes=3){
            retrytimes = retryTimes;
            ping = new Ping();
            ping.PingCompleted += new PingCompletedEventHandler(ping_PingCompleted);
        }
        /// <summary>
        /// PING操作回调事件
        /// </summary>
        public event PingCompletedEventHandler PingCompleted;
        void ping_PingCompleted(object sender, PingCompletedEventArgs e){
            triedtime++;
            // With no subscriber attached, failed attempts are not resent and nothing is reported.
            if (PingCompleted != null){
                // With retrytimes 3, the first and second completions may resend, and the third
                // always raises the event, so there are at most three pings.
                if (triedtime<retrytimes){
                    if (e.Reply != null && (e.Reply.Status == IPStatus.TimedOut || e.Reply.Status == IPStatus.Unknown)){
                        sendAsync();
                        return;
                    }
                }
                PingCompleted(this, e);        
            }
        }
        /// <summary>
        /// 异步发送PING
        /// </summary>
        /// <param name="hostNameOrAddress">IP地址</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="userToken">测速GUID</param>
        public void SendAsync(String hostNameOrAddress, int timeout, Object userToken){
            ipaddress = hostNameOrAddress;
            timeOut = timeout;
            objtoken = userToken;
            // Resetting the counter gives each new target its full retry budget.
            triedtime = 0;
            ping.SendAsync(ipaddress, timeOut, objtoken);
        }
        /// <summary>
        /// 异步发送PING
        /// </summary>
        private void sendAsync(){
            try{
                ping.SendAsync(ipaddress, timeOut, objtoken);
            }
            catch (Exception){
            }
        }
    }
}

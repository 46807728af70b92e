/*
 * Extension methods that give a Socket blocking connect, send and receive calls capped by a
 * 30-second wait. Each asynchronous variant builds a SocketAsyncEventArgs, starts the operation
 * and waits on an AutoResetEvent. Either the Completed handler sets that event, or the method sets
 * it at once when the call finished synchronously. A TimedOut flag, cleared on both paths, shows
 * whether the wait ended by completion or by expiry. On expiry the socket is closed and disposed,
 * so it cannot be reused.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TALRORO.Common.Util
{
    public static class SocketExtensionMethod
    {
        /// <summary>
        /// 按照异步的方式连接Socket
        /// </summary>
        public static void Connect(this Socket socket, EndPoint ep)
        {
            AutoResetEvent autoEvent = new AutoResetEvent(false);
            // Starts true and is cleared only when the operation finishes, so a true value after
            // WaitOne means the 30 seconds ran out.
            bool TimedOut = true;
            SocketAsyncEventArgs InSocketAsyncEvent = new SocketAsyncEventArgs();
            InSocketAsyncEvent.RemoteEndPoint = ep;
            InSocketAsyncEvent.Completed += delegate (object sender, SocketAsyncEventArgs args)
            {
                TimedOut = false;
                autoEvent.Set();
            };
            // A false return means the connect finished synchronously and Completed will not be
            // raised, so the event must be set here or WaitOne would block the full 30 seconds.
            if (!socket.ConnectAsync(InSocketAsyncEvent))
            {
                TimedOut = false;
                autoEvent.Set();
            }
            autoEvent.WaitOne(TimeSpan.FromSeconds(30));
            if (TimedOut)
            {
                // The socket is disposed but nothing is thrown, so the method returns normally
                // after a timeout.
                socket.Close();
                socket.Dispose();
            }
            else if (InSocketAsyncEvent.SocketError != SocketError.Success)
            {
                // Errors from a finished connect surface as a SocketException carrying the
                // SocketError code.
                throw new SocketException((int)InSocketAsyncEvent.SocketError);
            }
        }
        /// <summary>
        /// 按照同步的方式发送数据
        /// </summary>
        public static void Send(this Socket socket, byte[] cmdBytes)
        {
            // Calls the Socket instance overload, since instance methods take precedence over
            // extensions, sending the whole array.
            socket.Send(cmdBytes, cmdBytes.Length, SocketFlags.None);
        }

        /// <summary>
        /// 按照异步的方式发送数据
        /// </summary>
        public static void Send(this Socket socket, byte[] cmdBytes, int length, int offset)
        {
            AutoResetEvent autoEvent = new AutoResetEvent(false);
            bool TimedOut = true;
            SocketAsyncEventArgs InSocketAsyncEvent = new SocketAsyncEventArgs();
            // Parameters arrive as length then offset, but SetBuffer takes offset then length.
            InSocketAsyncEvent.SetBuffer(cmdBytes, offset, length);
            InSocketAsyncEvent.Completed += delegate (object sender, SocketAsyncEventArgs args)
            {
                TimedOut = false;
                autoEvent.Set();
            };
            if (!socket.SendAsync(InSocketAsyncEvent))
            {
                TimedOut = false;
                autoEvent.Set();
            }
            autoEvent.WaitOne(TimeSpan.FromSeconds(30));
            if (TimedOut)
            {
                socket.Close();
                socket.Dispose();
                // Unlike Connect, a timeout here throws with SocketError.TimedOut after the socket
                // is disposed.
                throw new SocketException((int)SocketError.TimedOut);
            }
            else if (InSocketAsyncEvent.SocketError != SocketError.Success)
            {
                throw new SocketException((int)InSocketAsyncEvent.SocketError);
            }
        }

        /// <summary>
        /// 按照异步的方式接收数据
        /// </summary>
        public static int Receive(this Socket socket, byte[] data)
        {
            int i = 0;
            AutoResetEvent autoRe = new AutoResetEvent(false);
            bool TimedOut = true;
            SocketAsyncEventArgs socketAsync = new SocketAsyncEventArgs();
            socketAsync.SetBuffer(data, 0, data.Length);
            socketAsync.Completed += delegate (object sender, SocketAsyncEventArgs seaArgs)
            {
                // The count is captured inside the handler because the method's result must
                // reflect the asynchronous completion.
                i = seaArgs.BytesTransferred;
                TimedOut = false;
                autoRe.Set();
            };
            if(socket != null)
            {
                if (!socket.ReceiveAsync(socketAsync))
                {
                    i = socketAsync.BytesTransferred;
                    TimedOut = false;
                    autoRe.Set();
                }
            }
            autoRe.WaitOne(TimeSpan.FromSeconds(30));
            if (TimedOut)
            {
                socket.Close();
                socket.Dispose();
            }
            // Returns at most data.Length bytes, or 0 when the wait expired because i is never
            // assigned.
            return i;
        }
    }
}

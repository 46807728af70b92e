// Part of the phone's host (not a phone API): the app's WebRequests to the loopback server, counted from their start
// until their callback has returned, so Phone.Settle also waits while a server answer is being read and handled.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace PhoneHost
{
    internal sealed class CountedWebRequest : WebRequest, IWebRequestCreate
    {
        private static int inFlight;
        private readonly WebRequest inner;

        private CountedWebRequest(WebRequest inner)
        {
            this.inner = inner;
        }

        public static bool Busy
        {
            get { return Volatile.Read(ref inFlight) > 0; }
        }

        public static void Register()
        {
            RegisterPrefix("http://127.0.0.1", new CountedWebRequest(null));
        }

        WebRequest IWebRequestCreate.Create(Uri uri)
        {
            return new CountedWebRequest(CreateHttp(uri));
        }

        public override string Method
        {
            get { return inner.Method; }
            set { inner.Method = value; }
        }

        public override string ContentType
        {
            get { return inner.ContentType; }
            set { inner.ContentType = value; }
        }

        public override WebHeaderCollection Headers
        {
            get { return inner.Headers; }
            set { inner.Headers = value; }
        }

        public override Uri RequestUri
        {
            get { return inner.RequestUri; }
        }

        public override IAsyncResult BeginGetRequestStream(AsyncCallback callback, object state)
        {
            return Begin(inner.BeginGetRequestStream, callback, state);
        }

        public override Stream EndGetRequestStream(IAsyncResult asyncResult)
        {
            return inner.EndGetRequestStream(asyncResult);
        }

        public override IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
        {
            return Begin(inner.BeginGetResponse, callback, state);
        }

        public override WebResponse EndGetResponse(IAsyncResult asyncResult)
        {
            return inner.EndGetResponse(asyncResult);
        }

        // counted until the callback returns (a callback that begins the next step is counted again before that)
        private static IAsyncResult Begin(Func<AsyncCallback, object, IAsyncResult> begin, AsyncCallback callback, object state)
        {
            Interlocked.Increment(ref inFlight);
            try
            {
                return begin(r =>
                {
                    try
                    {
                        callback(r);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref inFlight);
                    }
                }, state);
            }
            catch
            {
                Interlocked.Decrement(ref inFlight);
                throw;
            }
        }
    }
}

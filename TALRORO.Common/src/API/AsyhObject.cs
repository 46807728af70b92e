/*
 * Bundles a web request, a wait handle, and a result with a description for one asynchronous call.
 */
using System.Net;
using System.Threading;

namespace TALRORO.Common.API
{
    class AsyhObject
    {
        public WebRequest webRequest { get; set; }
        public EventWaitHandle wait { get; set; }
        public bool Result { get; set; }

        public string Description { get; set; }
    }
}

/*
 * Asks the server where the web app lives and switches the shared host to it. SendRequestToServer
 * issues a bodyless GET to the redirect URL, and EndRequestToServer reads RETURN_WEBAPPURL from
 * the parsed reply before passing the result to ActionCallback.
 */
using System;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using Zenvivan.Common.Util;

namespace TALRORO.Common.API
{
    public class APIRedirect : APIBase<bool>
    {
        public override void SendRequestToServer()
        {
            String URL = GetBaseUrlWithSessionID(APIURLsPool.API_Redirect, false);

            BeginSendRequest(URL, "", null, null, null);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            if (fRet.Result)
            {
                String authServer = "";
                // Without that key, an exchange that succeeded is turned into a failure.
                if (mapResults.TryGetValue("RETURN_WEBAPPURL", out authServer))
                {
                    string newHost = string.Empty;
                    int pos = authServer.IndexOf("://");
                    if (pos > 0)
                    {
                        newHost = authServer.Substring(pos + 3);
                    }
                    else
                    {
                        newHost = authServer;
                    }

                    WellaNoSystem.Instance.Host = newHost;
                }
                else
                {
                    fRet.Result = false;
                    fRet.Description = DictUtil.GetResource("API.ServerUnknowError");
                }
            }

            if (ActionCallback != null)
            {
                ActionCallback(fRet);
            }
        }
    }
}

/*
 * Ends the session by posting Logoff=true to the logon endpoint and reports the outcome as a
 * FuncResult<bool>. Unlike the other requests, it updates and passes on the base result object
 * itself instead of building a new one. On a transport failure it replaces the description with a
 * generic server-error text.
 */
using System;
using TALRORO.Common.DataAccess;

namespace TALRORO.Common.API
{
    public class APILogOff : APIBase<bool>
    {
        public override void SendRequestToServer()
        {
            string logOnUrl = GetBaseUrlWithSessionID(APIURLsPool.API_Logon, false);
            string param = "Logoff=true";
            BeginSendRequest(logOnUrl, param);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            if (fRet.Result)
            {
                string value = "";
                if (this.mapResults.TryGetValue("RETURN_STATUS", out value))
                {
                    fRet.status = int.Parse(value);
                    // Any status other than 0 is treated the same way, with no message for
                    // individual codes.
                    if (!value.Equals("0"))
                    {
                        fRet.Result = false;
                        fRet.Description = (Zenvivan.Common.Util.DictUtil.GetResource("API.Error"));
                    }
                    else
                    {
                        fRet.Result = true;
                        fRet.Description = (Zenvivan.Common.Util.DictUtil.GetResource("API.Successful"));
                    }
                }
                else
                {
                    fRet.Result = false;
                    fRet.Description = (Zenvivan.Common.Util.DictUtil.GetResource("API.ServerUnknowError"));
                }
            }
            else
            {
                fRet.Result = false;
                fRet.Description = (Zenvivan.Common.Util.DictUtil.GetResource("API.ServerUnknowError"));
            }

            if (this.ActionCallback != null)
            {
                this.ActionCallback(fRet);
            }
        }
    }
}

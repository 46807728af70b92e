/*
 * Sends a username and password to the logon endpoint. On status "0" it stores a Customers record
 * and the returned session ID in the shared WellaNoSystem.Instance. Unlike the other requests
 * here, it adjusts the base class's FuncResult<bool> and passes that same object to
 * ActionCallback. ImageDownloadUtil reads WellaNoSystem.Instance.Customer, so it depends on a
 * successful logon having run first.
 */
using System;
using System.Security.Cryptography;

namespace TALRORO.Common.API
{
    using TALRORO.Common.DataAccess;
    using TALRORO.Common.Util;
    using System.IO.IsolatedStorage;

    public class APILogon : APIBase<bool>
    {
        private string mUsername;
        private string mPassword;
        private bool mIsencrypted;
        public APILogon(string username, string password, bool isEncrypted)
            : base()
        {
            mUsername = username;
            mPassword = password;
            mIsencrypted = isEncrypted;
        }

        public override void SendRequestToServer()
        {
            string url = GetBaseUrlWithSessionID(APIURLsPool.API_Logon, false);
            // Null credentials are sent as empty strings instead of reaching EscapeDataString,
            // which throws on null.
            string paramaters = string.Format("username={0}&password={1}", Uri.EscapeDataString(mUsername ?? ""), Uri.EscapeDataString(mPassword ?? ""));

            BeginSendRequest(url, paramaters, null, null, null);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            if (fRet.Result)
            {
                string status = "";
                if (mapResults.TryGetValue("RETURN_STATUS", out status))
                {
                    // The parsed status is kept on fRet. "21" gets the not-activated message, and
                    // every other nonzero code gets the generic logon-failure message.
                    fRet.status = int.Parse(status);
                    if (status != "0")
                    {
                        fRet.Result = false;
                        if (status == "21")
                        {
                            fRet.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.NotActivated");
                        }
                        else
                        {
                            fRet.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.LogonFailed");
                        }
                    }
                    else
                    {
                        // These four keys are read through the indexer, so a success reply must
                        // contain all of them.
                        string sessionid = mapResults["RETURN_SESSIONID"];
                        string parentid = mapResults["RETURN_PARENTID"];
                        string customerid = mapResults["RETURN_CUSTOMERID"];
                        string usertype = mapResults["RETURN_USERTYPE"];
                        Customers cus = new Customers();
                        cus.CustomerID = StringUtil.StrToLong(customerid);
                        cus.ParentID = StringUtil.StrToLong(parentid);
                        cus.Username = mUsername;
                        // The stored credentials are the values given to the constructor, not
                        // values from the reply.
                        cus.Password = mPassword;
                        WellaNoSystem.Instance.Customer = cus;
                        WellaNoSystem.Instance.SessionID = sessionid;
                    }
                }
                else
                {
                    fRet.Result = false;
                    fRet.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.ServerUnknowError");
                }
            }
            // When the transport failed, fRet arrives here untouched and is forwarded as is.
            if (this.ActionCallback != null) this.ActionCallback(fRet);
        }
    }
}

/*
 * Registers a new user with a name, password and email address and reports whether the account was
 * created. On status 0, Result is true and the boolean payload tells the caller whether the
 * account is usable at once (true) or needs confirmation first (false). Non-zero statuses set
 * Result to false with a message chosen by code.
 */
using System;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using Zenvivan.Common.Util;

namespace TALRORO.Common.API
{
    public class APISignup : APIBase<bool>
    {
        private string username;
        private string password;
        private string EmailAddress;

        public APISignup(string name, string pass, string Email)
        {
            this.username = name;
            this.password = pass;
            this.EmailAddress = Email;
        }

        public override void SendRequestToServer()
        {
            string url = GetBaseUrlWithSessionID(APIURLsPool.API_CreatNewUser, false);
            // All three values are escaped, so characters such as & or = inside them are sent as
            // data rather than as form separators. None may be null, because Uri.EscapeDataString
            // throws on null.
            string param = string.Format("username={0}&password={1}&email={2}", Uri.EscapeDataString(username), Uri.EscapeDataString(password), Uri.EscapeDataString(EmailAddress));
            BeginSendRequest(url, param);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            FuncResult<bool> fBoolResult = new FuncResult<bool>();
            if (fRet.Result)
            {
                string value = "";
                if (this.mapResults.TryGetValue("RETURN_STATUS", out value))
                {
                    fBoolResult.status = int.Parse(value);
                    fRet.status = int.Parse(value);
                    // Codes 1 to 3 have their own messages. Any other non-zero code uses the
                    // API.Error entry, read through DictUtil.GetValue instead of GetResource.
                    if (!value.Equals("0"))
                    {
                        fBoolResult.Result = false;
                        if (value.Equals("1"))
                        {
                            fBoolResult.Description = (DictUtil.GetResource("API.SigUp_ExitName"));
                        }
                        else
                            if (value.Equals("2"))
                            {
                                fBoolResult.Description = (DictUtil.GetResource("API.Edit_UpdataFailed"));
                            }
                            else
                                if (value.Equals("3"))
                                {
                                    fBoolResult.Description = (DictUtil.GetResource("API.SigUp_FailedSetEmail"));
                                }
                                else
                                {
                                    fBoolResult.Description = (DictUtil.GetValue("API.Error", false));
                                }
                    }
                    else
                    {
                        // RETURN_NEEDCONFIRM is read with the indexer only on success, so it is
                        // expected in every status-0 reply. A true value yields ObjValue false
                        // with the confirmation message. Otherwise ObjValue is true and the
                        // description is the not-logged-on text.
                        bool bFlag = StringUtil.StrToBool(this.mapResults["RETURN_NEEDCONFIRM"]);
                        if (bFlag)
                        {
                            fBoolResult.Description = (DictUtil.GetResource("API.NeedConfirm"));
                            fBoolResult.Result = true;
                            fBoolResult.ObjValue = false;
                        }
                        else
                        {
                            fBoolResult.Description = (DictUtil.GetResource("API.NotLogOn"));
                            fBoolResult.Result = true;
                            fBoolResult.ObjValue = true;
                        }
                    }
                }
                else
                {
                    fBoolResult.Description = fRet.Description;
                    fBoolResult.Result = false;
                }
            }
            else
            {
                fBoolResult.Description = fRet.Description;
                fBoolResult.Result = false;
            }
            if (this.ActionCallback != null)
            {
                this.ActionCallback(fBoolResult);
            }
        }
    }
}

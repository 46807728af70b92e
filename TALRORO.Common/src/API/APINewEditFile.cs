/*
 * Renames an existing file on the server and updates its caption and description. The target file
 * is found by editObj.ObjPath and the new name is passed separately. Caption and description are
 * sent from editObj, so a caller sets them on the object before sending. The outcome goes to
 * ActionCallback as a FuncResult<bool>, with a localized message for success or for each known
 * failure code.
 */
using System;

namespace TALRORO.Common.API
{
    using TALRORO.Common.DataAccess;

    public class APINewEditFile : APIBase<bool>
    {
        private ObjItem editObj;
        private string NewName;
        public APINewEditFile(ObjItem obj, string Name)
            : base()
        {
            editObj = obj;
            NewName = Name;
        }

        public override void SendRequestToServer()
        {
            string url = GetBaseUrlWithSessionID(APIURLsPool.API_NewEditFile, false);
            // ObjPath and NewName must be non-null because EscapeDataString throws on null; a null
            // caption or description is sent as an empty string.
            string paramaters = string.Format("filePath={0}&fileName={1}&fileDescr={2}&fileCaption={3}", Uri.EscapeDataString(editObj.ObjPath), Uri.EscapeDataString(NewName), Uri.EscapeDataString(editObj.ObjDescr ?? ""), Uri.EscapeDataString(editObj.ObjCaption ?? ""));

            BeginSendRequest(url, paramaters, null, null, null);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            FuncResult<bool> _FunRes = new FuncResult<bool>();
            if (fRet.Result)
            {
                string status = "";
                if (mapResults.TryGetValue("RETURN_STATUS", out status))
                {
                    _FunRes.status = int.Parse(status);
                    fRet.status = int.Parse(status);
                    // Nonzero codes map as follows: "4" not found, "8" permission, "11" duplicate
                    // name, "9" update failure, and any other code the generic error. These
                    // numbers differ from the ones the detail requests use for similar meanings.
                    if (status != "0")
                    {
                        _FunRes.Result = false;
                        if (status == "4")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.File_NotFind");
                        }
                        else if (status == "8")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Permission");
                        }
                        else if (status == "11")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.EditFile_Duplicate");
                        }
                        else if (status == "9")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Edit_UpdataFailed");
                        }
                        else
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Error");
                        }
                    }
                    else
                    {
                        _FunRes.Result = true;
                        _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Successful");
                    }
                }
                else
                {
                    // Without RETURN_STATUS, the transport's Description is reused with Result
                    // false.
                    _FunRes.Description = fRet.Description;
                    _FunRes.Result = false;
                }
            }
            else
            {
                _FunRes.Description = fRet.Description;
                _FunRes.Result = false;
            }
            // Sent on every outcome when a callback is set.
            if (this.ActionCallback != null) this.ActionCallback(_FunRes);
        }
    }
}

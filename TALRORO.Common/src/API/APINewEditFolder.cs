/*
 * Creates a folder or updates an existing one, depending on whether a new name is supplied, and
 * maps the server's status code to a localized message. With a non-empty name, the request targets
 * a path built from editObj.ObjPath plus that name. With a null or empty name, it sends editObj's
 * own path and sends ObjName as newFolderName. In both forms the description and caption come from
 * editObj, with null sent as empty. The outcome reaches ActionCallback as a fresh
 * FuncResult<bool>.
 */
using System;
using TALRORO.Common.DataAccess;
using Zenvivan.Common.Util;

namespace TALRORO.Common.API
{
    public class APINewEditFolder : APIBase<bool>
    {
        /// <summary>
        /// The object is held by reference, so its path, name, caption and description are read
        /// when SendRequestToServer runs, not when this request is constructed.
        /// </summary>
        private ObjItem editObj;
        private string NewName;

        public APINewEditFolder(ObjItem obj, string Name)
        {
            this.editObj = obj;
            this.NewName = Name;
        }

        public override void SendRequestToServer()
        {
            string url = GetBaseUrlWithSessionID(APIURLsPool.API_NewEditFolder, false);
            string param;
            // A non-empty name selects the create form. ObjPath must not be null in either form,
            // since it is passed to Uri.EscapeDataString.
            if (!string.IsNullOrEmpty(this.NewName))
            {
                // The backslash separator is added only when ObjPath lacks a trailing one. ObjPath
                // "Docs" with name "New" joins as "Docs", "\", "New", while "Docs\" gets no second
                // separator.
                if (editObj.ObjPath.EndsWith("\\"))
                {
                    param = string.Format("folderPath={0}&folderDescr={1}&folderCaption={2}",
                            Uri.EscapeDataString(editObj.ObjPath) + Uri.EscapeDataString(this.NewName),
                            Uri.EscapeDataString(editObj.ObjDescr ?? ""), Uri.EscapeDataString(editObj.ObjCaption ?? ""));
                }
                else
                {
                    param = string.Format("folderPath={0}&folderDescr={1}&folderCaption={2}",
                            Uri.EscapeDataString(editObj.ObjPath) + "\\" + Uri.EscapeDataString(this.NewName),
                            Uri.EscapeDataString(editObj.ObjDescr ?? ""), Uri.EscapeDataString(editObj.ObjCaption ?? ""));
                }
            }
            else
            {

                // A null or empty name selects the edit form: ObjPath identifies the folder and
                // ObjName is sent as newFolderName, so ObjName must also be non-null here.
                param = string.Format("folderPath={0}&newFolderName={1}&folderDescr={2}&folderCaption={3}",
                    Uri.EscapeDataString(editObj.ObjPath), Uri.EscapeDataString(editObj.ObjName), Uri.EscapeDataString(editObj.ObjDescr ?? ""), Uri.EscapeDataString(editObj.ObjCaption ?? ""));
            }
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
                    // 0 is the only success. Codes 1 to 5 and 7 to 11 have their own messages,
                    // with 7 and 8 sharing the permission text. Code 6 and any unlisted value fall
                    // through to the generic error.
                    if (value.Equals("0"))
                    {
                        fBoolResult.Result = true;
                        fBoolResult.Description = (DictUtil.GetResource("API.Successful"));
                    }
                    else
                    {
                        fBoolResult.Result = false;
                        if (value.Equals("1"))
                        {
                            fBoolResult.Description = (DictUtil.GetResource("API.NotLogOn"));
                        }
                        else
                            if (value.Equals("2"))
                            {
                                fBoolResult.Description = (DictUtil.GetResource("API.EditFolder_Parent"));
                            }
                            else
                                if (value.Equals("3"))
                                {
                                    fBoolResult.Description = (DictUtil.GetResource("API.EditFolder_CreatFailed"));
                                }
                                else
                                    if (value.Equals("4"))
                                    {
                                        fBoolResult.Description = (DictUtil.GetResource("API.EditFolder_NameIssue"));
                                    }
                                    else
                                        if (value.Equals("5"))
                                        {
                                            fBoolResult.Description = (DictUtil.GetResource("API.EditFolder_ItHaveFile"));
                                        }
                                        else
                                            if (value.Equals("7"))
                                            {
                                                fBoolResult.Description = (DictUtil.GetResource("API.Permission"));
                                            }
                                            else
                                                if (value.Equals("8"))
                                                {
                                                    fBoolResult.Description = (DictUtil.GetResource("API.Permission"));
                                                }
                                                else
                                                    if (value.Equals("9"))
                                                    {
                                                        fBoolResult.Description = (DictUtil.GetResource("API.Edit_UpdataFailed"));
                                                    }
                                                    else
                                                        if (value.Equals("10"))
                                                        {
                                                            fBoolResult.Description = (DictUtil.GetResource("API.NoSpace"));
                                                        }
                                                        else
                                                            if (value.Equals("11"))
                                                            {
                                                                fBoolResult.Description = (DictUtil.GetResource("API.EditFolder_Duplicate"));
                                                            }
                                                            else
                                                            {
                                                                fBoolResult.Description = (DictUtil.GetResource("API.Error"));
                                                            }
                    }
                }
                else
                {
                    // Without RETURN_STATUS, the base result's description is passed on as is.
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

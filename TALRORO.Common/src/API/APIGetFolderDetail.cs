/*
 * Follows the same flow as the file-detail request, but for a folder. It posts an escaped
 * folderPath, reads the reply from mapResults, and passes a FuncResult<ObjItem> describing the
 * folder to ActionCallback. On success the item gets ObjType 0 plus counts of sub-files and
 * sub-folders. On failure Result is false and Description holds a localized message chosen by the
 * status code. The constructor's path becomes the item's ObjPath.
 */
using System;
namespace TALRORO.Common.API
{
    using TALRORO.Common.DataAccess;
    using TALRORO.Common.Util;
    public class APIGetFolderDetail : APIBase<ObjItem>
    {
        /// <summary>
        /// Sent to the server and reused as ObjPath; EscapeDataString throws if it is null.
        /// </summary>
        private string FolderPath;
        public APIGetFolderDetail(string Path)
            : base()
        {
            FolderPath = Path;
        }

        public override void SendRequestToServer()
        {
            string url = GetBaseUrlWithSessionID(APIURLsPool.API_GetFolderDetail, false);
            string paramaters = string.Format("folderPath={0}", Uri.EscapeDataString(FolderPath));

            BeginSendRequest(url, paramaters, null, null, null);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            FuncResult<ObjItem> _FunRes = new FuncResult<ObjItem>();
            if (fRet.Result)
            {
                string status = "";
                if (mapResults.TryGetValue("RETURN_STATUS", out status))
                {
                    // A non-numeric status makes int.Parse throw; the parsed number goes to both
                    // the returned result and the transport result.
                    _FunRes.status = int.Parse(status);
                    fRet.status = int.Parse(status);

                    // Any nonzero status fails. Unlike the file variant, "7" has its own message
                    // and every unlisted code falls back to API.Error, so Description is always
                    // set here.
                    if (status != "0")
                    {
                        _FunRes.Result = false;
                        if (status == "1")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.NotLogOn");
                        }
                        else if (status == "2")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Folder_NotFind");
                        }
                        else if (status == "4")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Folder_Denied");
                        }
                        else if (status == "5")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Folder_LoadFailed");
                        }
                        else if (status == "7")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Folder_NullInfo");
                        }
                        else
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Error");
                        }
                    }
                    else
                    {
                        // All RETURN_ keys are read through the indexer, so a success reply must
                        // include each one. Name, caption, description and size come from
                        // folder-specific keys, and both times go through ToLocalTime.
                        ObjItem objFile = new ObjItem();
                        objFile.ObjID = StringUtil.StrToLong(mapResults["RETURN_FOLDERID"]);
                        objFile.CustomerID = StringUtil.StrToLong(mapResults["RETURN_CUSTOMERID"]);
                        objFile.ParentID = StringUtil.StrToLong(mapResults["RETURN_PARENTID"]);
                        objFile.ObjName = mapResults["RETURN_FOLDERNAME"];
                        objFile.ObjCaption = mapResults["RETURN_FOLDERCAPTION"];
                        objFile.ObjDescr = mapResults["RETURN_FOLDERDESCR"];
                        objFile.CreateTime = StringUtil.StrToDate(mapResults["RETURN_CREATETIME"]).ToLocalTime();
                        objFile.ModifyTime = StringUtil.StrToDate(mapResults["RETURN_MODIFYTIME"]).ToLocalTime();
                        objFile.ObjSize = StringUtil.StrToLong(mapResults["RETURN_FOLDERSIZE"]);
                        objFile.ObjPath = FolderPath;
                        // ObjType 0 is the value NewEditCtrl and UIUtil treat as a folder.
                        objFile.ObjType = 0;
                        objFile.CreatorID = StringUtil.StrToLong(mapResults["RETURN_CREATORID"]);
                        // Child counts are parsed with StrToInt, unlike the long fields above.
                        objFile.SubFilesCount = StringUtil.StrToInt(mapResults["RETURN_SUBFILESCOUNT"]);
                        objFile.SubFolderCount = StringUtil.StrToInt(mapResults["RETURN_SUBFOLDERSCOUNT"]);

                        _FunRes.Result = true;
                        _FunRes.ObjValue = objFile;
                    }
                }
                else
                {
                    // A reply with no RETURN_STATUS counts as a generic error.
                    _FunRes.Result = false;
                    _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Error");
                }
            }
            else
            {
                // When the transport failed, the base class's Description is passed through
                // unchanged.
                _FunRes.Description = fRet.Description;
                _FunRes.Result = false;
            }
            // Called on every outcome when a callback is registered.
            if (this.ActionCallback != null) this.ActionCallback(_FunRes);
        }
    }
}

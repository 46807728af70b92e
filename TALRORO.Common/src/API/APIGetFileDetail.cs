/*
 * Asks the server for one file's details by path and turns the reply into an ObjItem for the
 * caller. SendRequestToServer builds the session URL and an escaped filePath form body, then
 * starts the request. The base class later calls EndRequestToServer, which reads the parsed reply
 * from mapResults and passes a FuncResult<ObjItem> to ActionCallback. The path given to the
 * constructor is reused as the item's ObjPath, so it should be the same path the server resolved.
 */
using System;
namespace TALRORO.Common.API
{
    using TALRORO.Common.DataAccess;
    using TALRORO.Common.Util;
    public class APIGetFileDetail : APIBase<ObjItem>
    {
        /// <summary>
        /// Sent to the server and copied unchanged into ObjPath on success.
        /// </summary>
        private string FilePath;
        public APIGetFileDetail(string Path)
            : base()
        {
            FilePath = Path;
        }

        public override void SendRequestToServer()
        {
            string url = GetBaseUrlWithSessionID(APIURLsPool.API_GetFileDetail, false);
            // Escaping stops characters such as '&', '=' or spaces in the path from breaking the
            // form encoding. FilePath must be non-null, because Uri.EscapeDataString throws
            // ArgumentNullException on null.
            string paramaters = string.Format("filePath={0}", Uri.EscapeDataString(FilePath));

            BeginSendRequest(url, paramaters, null, null, null);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            // A fresh result is built here; only the Description of the transport result is
            // carried over, and only when the request itself failed.
            FuncResult<ObjItem> _FunRes = new FuncResult<ObjItem>();
            if (fRet.Result)
            {
                string status = "";
                if (mapResults.TryGetValue("RETURN_STATUS", out status))
                {
                    // The status is copied into both results, and a non-numeric status makes
                    // int.Parse throw. Status "0" is success and "1", "2", "4" and "5" get
                    // localized messages; any other nonzero code gives Result false with no
                    // Description.
                    _FunRes.status = int.Parse(status);
                    fRet.status = int.Parse(status);

                    if (status != "0")
                    {
                        _FunRes.Result = false;
                        if (status == "1")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.NotLogOn");
                        }
                        else if (status == "2")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.File_NotFind");
                        }
                        else if (status == "4")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.File_Denied");
                        }
                        else if (status == "5")
                        {
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.File_LoadFailed");
                        }
                    }
                    else
                    {
                        // Every RETURN_ key below is read through the indexer, so a success reply
                        // must carry all of them. The times are parsed and passed through
                        // ToLocalTime, and ObjType 1 marks the item as a file.
                        ObjItem objFile = new ObjItem();
                        objFile.ObjID = StringUtil.StrToLong(mapResults["RETURN_FILEID"]);
                        objFile.CustomerID = StringUtil.StrToLong(mapResults["RETURN_CUSTOMERID"]);
                        objFile.ParentID = StringUtil.StrToLong(mapResults["RETURN_PARENTID"]);
                        objFile.ObjName = mapResults["RETURN_FILENAME"];
                        objFile.ObjCaption = mapResults["RETURN_FILECAPTION"];
                        objFile.ObjDescr = mapResults["RETURN_FILEDESCR"];
                        objFile.CreateTime = StringUtil.StrToDate(mapResults["RETURN_CREATETIME"]).ToLocalTime();
                        objFile.ModifyTime = StringUtil.StrToDate(mapResults["RETURN_MODIFYTIME"]).ToLocalTime();
                        objFile.ObjSize = StringUtil.StrToLong(mapResults["RETURN_FILESIZE"]);
                        objFile.ObjPath = FilePath;
                        objFile.ObjType = 1;
                        objFile.PhotoWidth = StringUtil.StrToLong(mapResults["RETURN_PHOTOWIDTH"]);
                        objFile.PhotoHeight = StringUtil.StrToLong(mapResults["RETURN_PHOTOHEIGHT"]);
                        objFile.CreatorID = StringUtil.StrToLong(mapResults["RETURN_CREATORID"]);
                        objFile.Md5Code = mapResults["RETURN_MD5CODE"];

                        _FunRes.Result = true;
                        _FunRes.ObjValue = objFile;
                    }
                }
                else
                {
                    // A reply without RETURN_STATUS is reported as a generic error.
                    _FunRes.Result = false;
                    _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Error");
                }
            }
            else
            {
                _FunRes.Description = fRet.Description;
                _FunRes.Result = false;
            }
            // Runs on every outcome, success or failure, whenever a callback is registered.
            if (this.ActionCallback != null) this.ActionCallback(_FunRes);
        }
    }
}

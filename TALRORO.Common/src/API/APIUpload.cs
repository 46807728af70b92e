/*
 * Uploads a list of files into a server folder and reports a numeric outcome. The folder path and
 * overwrite flag travel in the query string. The files and a progress callback go to
 * BeginSendRequest. EndRequestToServer then turns RETURN_STATUS into a FuncResult<long>. On
 * success ObjValue ends as 0; on a known failure it holds the status number itself, and -1 marks
 * an unknown code or a transport failure.
 */
using System;
using System.Collections.Generic;

namespace TALRORO.Common.API
{
    using TALRORO.Common.DataAccess;
    using TALRORO.Common.Util;
    public class APIUpload : APIBase<long>
    {
        private string mParentPath;
        /// <summary>
        /// Handed to BeginSendRequest to receive ProgressInfo updates during the transfer.
        /// </summary>
        private Action<ProgressInfo> mFuncUpdateProgress;
        private List<UploadFileInfo> mFiles;
        private bool overwrite;
        public APIUpload(string parentpath, List<UploadFileInfo> files, Action<ProgressInfo> funcProgress, bool isOverwrite)
            : base()
        {
            mParentPath = parentpath;
            mFiles = files;
            mFuncUpdateProgress = funcProgress;
            this.overwrite = isOverwrite;
        }
        public override void SendRequestToServer()
        {
            // Boolean.ToString gives "True" or "False", and ToLower turns that into "true" or
            // "false". Escaping keeps a folder path containing '&' or '?' from splitting the query
            // string.
            string url = GetBaseUrlWithSessionID(APIURLsPool.API_Upload + "?folderpath=" + Uri.EscapeDataString(mParentPath) + "&overwrite=" + overwrite.ToString().ToLower(), false);
            // The parameter string is empty because the payload is the file list.
            BeginSendRequest(url, "", mFiles, null, mFuncUpdateProgress);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            FuncResult<long> _FunRes = new FuncResult<long>();
            if (fRet.Result)
            {
                string status = "";
                if (mapResults.TryGetValue("RETURN_STATUS", out status))
                {
                    _FunRes.status = int.Parse(status);
                    fRet.status = int.Parse(status);
                    // "24" is accepted as success alongside "0".
                    if (status == "0" || status == "24")
                    {
                        // RETURN_FILEID is read through the indexer, so a success reply must
                        // contain it; ObjValue is then set to 0 a few lines below.
                        _FunRes.ObjValue = StringUtil.StrToLong(mapResults["RETURN_FILEID"]);

                        _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Successful");
                        _FunRes.Result = true;
                        _FunRes.ObjValue = 0;
                    }
                    else
                    {
                        _FunRes.Result = false;
                        // Each known code is copied into ObjValue so callers can branch on the
                        // number; for example, status "8" gives ObjValue 8 with the duplicate-name
                        // message.
                        if (status == "1")
                        {
                            _FunRes.ObjValue = 1;
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.NotLogOn");
                        }
                        else if (status == "2")
                        {
                            _FunRes.ObjValue = 2;
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Upload_InputError");
                        }
                        else if (status == "4")
                        {
                            _FunRes.ObjValue = 4;
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Upload_FileIssue");
                        }
                        else if (status == "5")
                        {
                            _FunRes.ObjValue = 5;
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Upload_ImgTooBig");
                        }
                        else if (status == "7")
                        {
                            _FunRes.ObjValue = 7;
                            // This is the same two-backslash prefix test that ImageDownloadUtil
                            // uses to pick its storage folder; it selects which out-of-space
                            // message is shown.
                            if (mParentPath.StartsWith(@"\\"))
                            {
                                _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.ShareNoSpace");
                            }
                            else
                            {
                                _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.NoSpace");
                            }
                        }
                        else if (status == "8")
                        {
                            _FunRes.ObjValue = 8;
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.EditFile_Duplicate");
                        }
                        else if (status == "9")
                        {
                            _FunRes.ObjValue = 9;
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Upload_FileModify");
                        }
                        else if (status == "10")
                        {
                            _FunRes.ObjValue = 10;
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Permission");
                        }
                        else if (status == "13")
                        {
                            _FunRes.ObjValue = 13;
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Upload_NoPath");
                        }
                        else
                        {
                            _FunRes.ObjValue = -1;
                            _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Error");
                        }
                    }
                }
                else if (mapResults.TryGetValue("RETURN_STATUSDESCR", out status))
                {
                    // Only RETURN_STATUSDESCR present means an unknown server error. If neither
                    // key exists, _FunRes keeps its defaults: Result false, ObjValue 0 and no
                    // Description.
                    _FunRes.Result = false;
                    _FunRes.ObjValue = -1;
                    _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.ServerUnknowError");
                }
            }
            else
            {
                // On transport failure fRet.Description is not forwarded; a generic message and -1
                // are used instead.
                _FunRes.Result = false;
                _FunRes.ObjValue = -1;
                _FunRes.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.Error");
            }

            if (this.ActionCallback != null) this.ActionCallback(_FunRes);
        }
    }
}

/*
 * Builds and sends a download request for one ObjItem, streaming the reply into the caller's
 * isolated-storage stream and reporting progress through the given callback. It then turns the
 * server's status fields into a FuncResult<ObjItem> that is handed to ActionCallback. The
 * constructor captures everything SendRequestToServer needs, so it must run first.
 * EndRequestToServer reads mapResults once the request ends. APIDownLoadTh sends the same request
 * but reads the reply differently: a missing status counts as success and returns the filled
 * stream.
 */
using System;
using System.Windows.Threading;
using System.Windows.Controls;
using TALRORO.Common.DataAccess;
using System.Windows;
using System.Windows.Controls.Primitives;
using TALRORO.Common.Util;
using Zenvivan.Common.Util;
using System.IO.IsolatedStorage;

namespace TALRORO.Common.API
{
    public class APIDownloadFile : APIBase<ObjItem>
    {
        protected Action<ProgressInfo> mFuncUpdateProgress;
        protected string DownFilePath;
        protected IsolatedStorageFileStream mFileStream;
        protected bool IsforcedDownload;
        protected string MadditQuery;
        protected ObjItem reulstObj;
        /// <summary>
        /// Appended directly after the escaped path; the constructor switches it to share=true when
        /// the path starts with two backslashes.
        /// </summary>
        protected string isShare="&share=false";

        public APIDownloadFile(ObjItem objItem,
            IsolatedStorageFileStream fileStream,
            string DownoadType,
            Action<ProgressInfo> funcProgress)
        {
            DownFilePath = objItem.ObjPath;
            if (DownFilePath.IndexOf("\\\\") == 0)
                isShare = "&share=true";
            reulstObj=objItem;
            IsforcedDownload = true;
            this.MadditQuery = DownoadType;
            this.mFuncUpdateProgress = funcProgress;
            mFileStream = fileStream;
        }

        public override void SendRequestToServer()
        {
            string baseUrl = GetBaseUrlWithSessionID(APIURLsPool.API_DownLoadFile);
            // For ObjPath \\srv\a b the query starts
            // filePath=%5C%5Csrv%5Ca%20b&share=true&forcedDownload=true& and ends with the
            // DownoadType text, which is added without escaping.
            string query = string.Format("filePath={0}{1}&forcedDownload=true&{2}",
                    Uri.EscapeDataString(this.DownFilePath),
                    isShare,
                    this.MadditQuery
                );
            BeginSendRequest(baseUrl, query, null, mFileStream, mFuncUpdateProgress);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            // The result carries the requested item whether or not the download succeeded.
            var mRetResult = new FuncResult<ObjItem>() { ObjValue = reulstObj };
            if (fRet.Result == true)
            {
                string strstatus = "";
                if (mapResults.TryGetValue("RETURN_STATUS", out strstatus))
                {
                    // int.Parse throws on non-numeric text, so the status must be a plain integer.
                    mRetResult.status = int.Parse(strstatus);
                    fRet.status = int.Parse(strstatus);
                }
                // Only status 0 counts as success; any other value takes its description from
                // RETURN_STATUSDESCR.
                mRetResult.Result = mRetResult.status == 0;
                mRetResult.Description = mRetResult.Result ? Zenvivan.Common.Util.DictUtil.GetResource("API.Successful") : mapResults["RETURN_STATUSDESCR"];
            }
            else
            {
                mRetResult.Result = false;
                mRetResult.Description = fRet.Description;
            }

            if (ActionCallback != null)
                ActionCallback(mRetResult);
        }

    }
    //to get thumpNails Constant
    public class APIDownLoadTh : APIDownloadFile
    {
        public APIDownLoadTh(ObjItem objItem,
            IsolatedStorageFileStream fileStream,
            string DownoadType,
            Action<ProgressInfo> funcProgress)
            : base(objItem, fileStream, DownoadType,funcProgress)
        { }
        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            var mRetResult = new FuncResult<ObjItem>() { ObjValue = reulstObj };

            if (fRet.Result == true)
            {
                string strstatus = "";
                if (mapResults.TryGetValue("RETURN_STATUS", out strstatus))
                {
                    // An empty status leaves the result untouched. Any non-empty status, 0
                    // included, is handled as a failure here, because Result is never set true on
                    // this path.
                    if(strstatus!="")
                    {
                        mRetResult.status = int.Parse(strstatus);
                        fRet.status = int.Parse(strstatus);
                        // Status 6 gets the localized API.DownLoad_ShareNoMoreByte text in place
                        // of the server's description.
                        if (strstatus == "6")
                        {
                            fRet.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.DownLoad_ShareNoMoreByte");
                            mRetResult.Description = Zenvivan.Common.Util.DictUtil.GetResource("API.DownLoad_ShareNoMoreByte");
                        }
                        else
                        {
                            fRet.Description = mapResults["RETURN_STATUSDESCR"];
                            mRetResult.Description = mapResults["RETURN_STATUSDESCR"];
                        }
                        
                        fRet.Result = false;
                    }
                   
                }
                else
                {
                    // With no RETURN_STATUS the download counts as successful and hands back
                    // mFileStream, with the literal thisisservicecall as its description.
                    mRetResult.Result = true;
                    mRetResult.GotDataToServer = mFileStream;
                    mRetResult.Description = "thisisservicecall";
                }
            }
            else
            {
                mRetResult.Result = false;
                mRetResult.Description = fRet.Description;
            }
            
            if (ActionCallback != null)
                ActionCallback(mRetResult);


        }

    }
}

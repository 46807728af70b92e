/*
 * Requests deletion of one server path, sent either as the folder path or as the file path, and
 * turns the numeric RETURN_STATUS in the reply into a boolean result with a localized message. The
 * constructor fills exactly one of the two path fields. SendRequestToServer posts both, so the
 * unused one goes as an empty value. EndRequestToServer builds a fresh FuncResult<bool> from the
 * reply and hands it to ActionCallback when one is set.
 */
using System;
using TALRORO.Common.DataAccess;
using Zenvivan.Common.Util;

namespace TALRORO.Common.API
{
    public class APIDelete : APIBase<bool>
    {
        /// <summary>
        /// Both paths start as empty strings rather than null, so Uri.EscapeDataString, which
        /// throws on null, still gets a string for the side that is not used.
        /// </summary>
        private string FolderPath = "";
        private string FilePath = "";

        public APIDelete(string Path, bool IsFolder)
        {
            if (IsFolder)
            {
                FolderPath = Path;
            }
            else
            {
                FilePath = Path;
            }
        }

        public override void SendRequestToServer()
        {
            string url = GetBaseUrlWithSessionID(APIURLsPool.API_Delete, false);
            // The separator=| pair is sent with every delete. With IsFolder true and Path "Docs",
            // the body is folderPath=Docs&filePath=&separator=|.
            string param = string.Format("folderPath={0}&filePath={1}&separator=|",
                Uri.EscapeDataString(FolderPath), Uri.EscapeDataString(FilePath));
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
                    // int.Parse throws on a non-numeric status, so such a reply leaves this method
                    // before the callback runs. The parsed status is copied to both results.
                    fBoolResult.status = int.Parse(value);
                    fRet.status = int.Parse(value);
                    // Status 0 is the only success. Codes 1 to 4 pick a specific message; any
                    // other value keeps Result false with the Description the new FuncResult
                    // started with.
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
                                fBoolResult.Description = (DictUtil.GetResource("API.Delete_NotFind"));
                            }
                            else
                                if (value.Equals("3"))
                                {
                                    fBoolResult.Description = (DictUtil.GetResource("API.Delete_Failed"));
                                }
                                else
                                    if (value.Equals("4"))
                                    {
                                        fBoolResult.Description = (DictUtil.GetResource("API.Permission"));
                                    }
                    }
                }
                else
                {
                    // A reply without RETURN_STATUS counts as a failure and gets the generic error
                    // text.
                    fBoolResult.Result = false;
                    fBoolResult.Description = DictUtil.GetResource("API.Error");
                }
            }
            else
            {
                // Transport or parse failure: the base result's description is passed through
                // unchanged.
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

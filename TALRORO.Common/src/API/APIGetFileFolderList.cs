/*
 * Fetches the children of one folder path and turns the server's flat, suffix-indexed RETURN_*
 * fields into a List<ObjItem> delivered to ActionCallback. The constructor stores the parent path,
 * and SendRequestToServer sends it escaped together with fetchMethod=2. EndRequestToServer parses
 * the reply, using the same parent path again to drop entries that name the folder itself.
 */
using System;
using System.Collections.Generic;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using Zenvivan.Common.Util;

namespace TALRORO.Common.API
{
    /// <summary>
    /// Get file folder list by parent folder
    /// </summary>
    public class APIGetFileFolderList : APIBase<List<ObjItem>>
    {
        /// <summary>
        /// Sent in the query and compared with each returned path while parsing.
        /// </summary>
        private string mParentpath;
        private bool mIsFresh;

        /// <param name="parentpath">parent path</param>
        /// <param name="isRefresh">refresh flag</param>
        public APIGetFileFolderList(string parentpath, bool isRefresh)
        {
            mParentpath = parentpath;
            mIsFresh = isRefresh;
        }

        public override void SendRequestToServer()
        {
            string baseUrl = GetBaseUrlWithSessionID(APIURLsPool.API_GetFileFolderList, false);
            // For a parent path C:\Docs the query becomes parentpath=C%3A%5CDocs&fetchMethod=2.
            string query = string.Format("parentpath={0}&fetchMethod=2",
                Uri.EscapeDataString(mParentpath));
            BeginSendRequest(baseUrl, query, null, null, null);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            // ObjValue is assigned only on the success path.
            var mRetResult = new FuncResult<List<ObjItem>>();

            if (fRet.Result == true)
            {
                string strStatus = "";
                if (mapResults.TryGetValue("RETURN_STATUS", out strStatus))
                {
                    mRetResult.status = int.Parse(strStatus);
                    fRet.status = int.Parse(strStatus);

                    if (strStatus != "0")
                    {
                        mRetResult.Result = false;
                        // Statuses 1 and 3 get localized texts; any other non-zero status leaves
                        // Description unset.
                        if (strStatus == "1")
                            mRetResult.Description = DictUtil.GetResource("API.NotLogOn");
                        else if (strStatus == "3")
                            mRetResult.Description = DictUtil.GetResource("API.FolderList_NullParent");
                    }
                    else
                    {
                        // RETURN_OBJNAME_NUM is the highest suffix, not a count: with the value 2
                        // the loop reads indexes 0, 1 and 2. When the key is absent, index 0 is
                        // still read.
                        int numObject = 0;
                        string numStr = "RETURN_OBJNAME_NUM";
                        if (mapResults.ContainsKey(numStr))
                            numObject = StringUtil.StrToInt(mapResults[numStr]);

                        string strIndexat = "";
                        string strReturn = "RETURN_";
                        List<ObjItem> lstItems = new List<ObjItem>();
                        for (int i = 0; i <= numObject; i++)
                        {
                            // Index 0 uses bare keys such as RETURN_OBJPATH; index 3 uses
                            // RETURN_OBJPATH_3.
                            if (i == 0)
                                strIndexat = "";
                            else
                                strIndexat = "_" + i.ToString();

                            string strPath = mapResults[strReturn + "OBJPATH" + strIndexat];
                            // Skips empty paths and the parent folder itself, with or without a
                            // trailing backslash. string.CompareTo is culture-sensitive, not
                            // ordinal.
                            if (strPath == "" ||
                                strPath.CompareTo(mParentpath) == 0 ||
                                strPath.CompareTo(mParentpath + "\\") == 0)
                                continue;

                            ObjItem newItem = new ObjItem();

                            newItem.ObjID = StringUtil.StrToLong(mapResults[strReturn + "OBJID" + strIndexat]);
                            newItem.ObjName = mapResults[strReturn + "OBJNAME" + strIndexat];
                            newItem.ObjPath = strPath;
                            newItem.ObjType = StringUtil.StrToInt(mapResults[strReturn + "OBJTYPE" + strIndexat]);
                            newItem.ObjSize = StringUtil.StrToLong(mapResults[strReturn + "OBJSIZE" + strIndexat]);
                            newItem.SubFilesCount = StringUtil.StrToInt(
                                mapResults[strReturn + "SUBFILESCOUNT" + strIndexat]);
                            newItem.SubFolderCount = StringUtil.StrToInt(
                                mapResults[strReturn + "SUBFOLDERSCOUNT" + strIndexat]);
                            // Parsed by StringUtil.StrToDate and converted to local time;
                            // CreateTime below is handled the same way.
                            newItem.ModifyTime = StringUtil.StrToDate(
                                mapResults[strReturn + "MODIFYTIME" + strIndexat]).ToLocalTime();
                            newItem.ShareID = StringUtil.StrToLong(mapResults[strReturn + "SHAREID" + strIndexat]);
                            newItem.Permission = StringUtil.StrToInt(
                                mapResults[strReturn + "PERMISSIONID" + strIndexat]);
                            // A null MD5 value is stored as an empty string.
                            newItem.Md5Code = mapResults[strReturn + "MD5CODE" + strIndexat] ?? "";
                            newItem.CreatorID = StringUtil.StrToLong(mapResults[strReturn + "CREATEID" + strIndexat]);
                            newItem.CreateTime = StringUtil.StrToDate(
                                mapResults[strReturn + "CREATETIME" + strIndexat]).ToLocalTime();
                            lstItems.Add(newItem);
                        }

                        mRetResult.Result = true;
                        mRetResult.ObjValue = lstItems;
                    }
                }
                else
                {
                    // A reply without RETURN_STATUS is reported with the API.ServerUnknowError
                    // text.
                    mRetResult.Result = false;
                    mRetResult.Description = DictUtil.GetResource("API.ServerUnknowError");
                }
            }
            else
            {
                mRetResult.Description = fRet.Description;
                mRetResult.Result = false;
            }

            if (ActionCallback != null)
                ActionCallback(mRetResult);
        }
    }
}

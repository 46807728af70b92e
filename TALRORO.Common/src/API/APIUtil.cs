/*
 * Offers one entry point per server operation. Each method builds the matching request object,
 * stores the caller's callback in ActionCallback, and then calls SendRequestToServer. The result
 * is handed to that callback by the request's response handler, which in the request classes shown
 * here calls it only when it is non-null. Assigning it before sending is therefore what lets the
 * outcome reach the caller. The class keeps no state between calls, so one instance can issue any
 * number of requests.
 */
using System;
using System.Collections.Generic;
using TALRORO.Common.DataAccess;
using System.IO.IsolatedStorage;

namespace TALRORO.Common.API
{
    public class APIUtil
    {
        public void APIRedirect(Action<FuncResult<bool>> completeCallBack)
        {
            APIBase<bool> redirect = new APIRedirect();
            redirect.ActionCallback = completeCallBack;
            redirect.SendRequestToServer();
        }
        public void APILogOff(Action<FuncResult<bool>> completeCallBack)
        {
            APIBase<bool> Logoff = new APILogOff();
            Logoff.ActionCallback = completeCallBack;
            Logoff.SendRequestToServer();
        }
        /// <summary>
        /// isEncrypted is handed to APILogon unchanged; this method does not transform the
        /// password.
        /// </summary>
        public void APILogon(string username, string password,bool isEncrypted, Action<FuncResult<bool>> completeCallBack)
        {
            APIBase<bool> Logon = new APILogon(username, password,isEncrypted);
            Logon.ActionCallback = completeCallBack;
            Logon.SendRequestToServer();
        }
        public void APIGetCustomerInfo(Action<FuncResult<bool>> completeCallBack)
        {
            APIBase<bool> GetCustomer = new APIGetCustomerInfo();
            GetCustomer.ActionCallback = completeCallBack;
            GetCustomer.SendRequestToServer();
        }
        /// <summary>
        /// The quick flag is forwarded into the request body as quick=True or quick=False.
        /// </summary>
        public void APIGetAccountBalanceInfo(bool quick, Action<FuncResult<AccountBalance>> completeCallBack)
        {
            APIBase<AccountBalance> GetBalance = new APIGetAccountBalance(quick);
            GetBalance.ActionCallback = completeCallBack;
            GetBalance.SendRequestToServer();
        }
        /// <summary>
        /// The caller supplies fileStream and it is passed straight to the request object; this
        /// method neither opens nor closes it.
        /// </summary>
        public void APIDownLoadFile(ObjItem FileID, IsolatedStorageFileStream fileStream, string DownoadType, Action<ProgressInfo> funcProgress, Action<FuncResult<ObjItem>> completeCallBack)
        {
            APIBase<ObjItem> download = new APIDownloadFile(FileID, fileStream, DownoadType, funcProgress);
            download.ActionCallback = completeCallBack;
            download.SendRequestToServer();
        }
        public void APIDownloadImg(ObjItem FileID, IsolatedStorageFileStream fileStream, string DownoadType, Action<ProgressInfo> funcProgress, Action<FuncResult<ObjItem>> completeCallBack)
        {
            APIBase<ObjItem> download = new APIDownLoadTh(FileID, fileStream, DownoadType, funcProgress);
            download.ActionCallback = completeCallBack;
            download.SendRequestToServer();
        }
        public void APIGetFileDetail(string Path, Action<FuncResult<ObjItem>> completeCallBack)
        {
            APIBase<ObjItem> GetDetailFile = new APIGetFileDetail(Path);
            GetDetailFile.ActionCallback = completeCallBack;
            GetDetailFile.SendRequestToServer();
        }
        public void APIGetFolderDetail(string Path, Action<FuncResult<ObjItem>> completeCallBack)
        {
            APIBase<ObjItem> GetDetail = new APIGetFolderDetail(Path);
            GetDetail.ActionCallback = completeCallBack;
            GetDetail.SendRequestToServer();
        }
        /// <summary>
        /// IsFolder decides whether Path is sent as the folder path or as the file path; the other
        /// one is sent empty.
        /// </summary>
        public void APIDelete(string Path, bool IsFolder, Action<FuncResult<bool>> completeCallBack)
        {
            APIBase<bool> Delete = new APIDelete(Path, IsFolder);
            Delete.ActionCallback = completeCallBack;
            Delete.SendRequestToServer();
        }
        public void APISignUpNewUser(string username, string password, string EmailAddress, Action<FuncResult<bool>> completeCallBack)
        {
            APIBase<bool> SignUp = new APISignup(username, password, EmailAddress);
            SignUp.ActionCallback = completeCallBack;
            SignUp.SendRequestToServer();
        }
        public void APIGetFileFolderList(string parentpath, bool isRefresh, Action<FuncResult<List<ObjItem>>> completeCallBack)
        {
            APIBase<List<ObjItem>> getFileOrFolderList = new APIGetFileFolderList(parentpath, isRefresh);
            getFileOrFolderList.ActionCallback = completeCallBack;
            getFileOrFolderList.SendRequestToServer();
        }
        /// <summary>
        /// Wraps a local path in an UploadFileInfo with only FilePath set; every other field keeps
        /// its default.
        /// </summary>
        public void APIUpload(string parentpath, string filePath, Action<ProgressInfo> funcProgress, Action<FuncResult<long>> completeCallBack, bool isOverwrite)
        {
            this.APIUpload(parentpath, new UploadFileInfo() { FilePath = filePath }, funcProgress, completeCallBack, isOverwrite);
        }
        public void APIUpload(string parentpath, UploadFileInfo file, Action<ProgressInfo> funcProgress, Action<FuncResult<long>> completeCallBack, bool isOverwrite)
        {
            // The single file is placed in a one-item list, because the upload request takes a
            // list.
            List<UploadFileInfo> files = new List<UploadFileInfo>();
            files.Add(file);
            APIBase<long> upload = new APIUpload(parentpath, files, funcProgress, isOverwrite);
            upload.ActionCallback = completeCallBack;
            upload.SendRequestToServer();
        }
        public void APIEditFile(ObjItem obj, string NewName, Action<FuncResult<bool>> completeCallBack)
        {
            APIBase<bool> EditFile = new APINewEditFile(obj, NewName);
            EditFile.ActionCallback = completeCallBack;
            EditFile.SendRequestToServer();
        }
        /// <summary>
        /// A null or empty NewName makes this an edit of obj. A non-empty NewName creates a folder
        /// with that name under obj's path.
        /// </summary>
        public void APIEditFolder(ObjItem obj, string NewName, Action<FuncResult<bool>> completeCallBack)
        {
            APIBase<bool> NewEditFolder = new APINewEditFolder(obj, NewName);
            NewEditFolder.ActionCallback = completeCallBack;
            NewEditFolder.SendRequestToServer();
        }
    }
}

/*
 * Holds the server-relative paths of the endpoints that the request classes pass to
 * GetBaseUrlWithSessionID. The fields are static and not readonly, so any code can reassign one,
 * which changes the path used by every later request of that kind.
 */
namespace TALRORO.Common.API
{
    public class APIURLsPool
    {
        public APIURLsPool() { }


        public static string API_Redirect = "/API/redirect.aspx";
        public static string API_Logon = "/API/Secure/APILogon.aspx";
        public static string API_Upload = "/API/file/Upload.aspx";
        public static string API_GetFileFolderList = "/API/file/GetFolderFileList.aspx";
        public static string API_Delete = "/API/file/deletepaths.aspx";
        public static string API_NewEditFolder = "/API/file/neweditfolder.aspx";
        public static string API_GetCustomerInfo = "/API/secure/CustomerInfo.aspx";
        public static string API_GetAccountBalance = "/API/secure/AccountBalance.aspx";
        public static string API_CreatNewUser = "/API/secure/createuser.aspx";
        public static string API_NewEditFile = "/API/file/EditFile.aspx";
        public static string API_GetFileDetail = "/API/file/getfiledetail.aspx";
        public static string API_GetFolderDetail = "/API/file/getfolderdetail.aspx";
        public static string API_DownLoadFile = "/file/df.aspx";
    }
}

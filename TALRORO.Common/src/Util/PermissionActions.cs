namespace TALRORO.Common.Util
{
    public enum PermissionActions
    {
        View = 0,
        NewUpload = 1,
        Edit = 2,
        HoldOn = 3,
        MyStorageMain = 4,
        Download = 5,
        // names the pages use, joined to the rules UIUtil.CheckPermission has
        READ = NewUpload,
        DELETE = Edit,
        EDIT = Edit,
        OPEN = Download
    }
}

namespace TALRORO.Common.Util
{
    public enum PermissionActions
    {
        View = 0,
        NewUpload = 1,
        Edit = 2,
        HoldOn = 3,
        MyStorageMain = 4
    }
}

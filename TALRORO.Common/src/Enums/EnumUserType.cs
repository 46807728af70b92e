/*
 * UserName is pinned to 0, so Email follows as 1.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumUserType
    {
        UserName =0,
        Email
    }
}

/*
 * Five directory entry kinds, implicitly numbered 0 to 4 in declared order.
 */
namespace TALRORO.Common.ActiveDirectory
{
    public enum ADTypeEnum
    {
        Server,
        OU,
        SubOU,
        Group,
        USER
    }
}

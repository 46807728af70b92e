/*
 * Mapping scopes numbered 0 to 3: AllUser, SpecifiedUser, SubGroup, then History.
 */
namespace TALRORO.Common.WebDAV
{
    public enum DriveMappingSettingUser
    {
        AllUser,
        SpecifiedUser,
        SubGroup,
        History
    }
}

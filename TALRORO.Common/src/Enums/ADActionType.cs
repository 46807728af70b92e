/*
 * Actions are pinned to 0 through 5, and Import and ImportNoSSO are separate values.
 */
namespace TALRORO.Common.Enums
{
    public enum ADActionType
    {
        Import = 0,
        ImportNoSSO =1,
        Allocate = 2,
        EnableSSO = 3,
        DisableSSO = 4,
        Delete =5
    }
}

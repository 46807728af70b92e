/*
 * Two window states, with Normal as the default 0 and Max as 1.
 */
namespace TALRORO.Common.Enums
{
    public enum WindowsBaseState
    {
        Normal,
        Max
    }
}

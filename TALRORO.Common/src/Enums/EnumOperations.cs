/*
 * Set is pinned to 0, so Update takes the next value, 1.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumOperations
    {
        Set=0,
        Update
    }
}

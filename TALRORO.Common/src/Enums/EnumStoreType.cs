/*
 * Two store targets, with Win8 as 0 and WindowsPhone as 1.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumStoreType
    {
        Win8,
        WindowsPhone
    }
}

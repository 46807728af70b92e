/*
 * Underscores lead the size names because C# names cannot start with a digit, and the values run 0
 * to 6.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumLayout
    {
        Current = 0,
        _160x120 = 1,
        _320x240 = 2,
        _640x480 = 3,
        Optimised = 4,
        Native =5,
        Predefined=6
    }
}

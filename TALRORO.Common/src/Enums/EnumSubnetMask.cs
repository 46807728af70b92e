/*
 * Three options with implicit values, so One is 0, Two is 1 and Three is 2.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumSubnetMask
    {
        One,
        Two,
        Three
    }
}

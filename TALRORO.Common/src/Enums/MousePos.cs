/*
 * Pointer positions numbered 0 to 8, where NoWhere is 0, so the default value means none.
 */
namespace TALRORO.Common.Enums
{
    public enum MousePos
    {
        NoWhere = 0,
        Right = 1,
        Bottom = 2,
        BottomRight = 3,
        Left = 4,
        Top = 5,
        TopLeft = 6,
        TopRight = 7,
        BottomLeft = 8
    }
}

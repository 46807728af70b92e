/*
 * Three shapes numbered implicitly: Rectangle is 0, Ellipse is 1 and Circle is 2.
 */
namespace TALRORO.Common.Enums
{
    public enum Webcamerasharp
    {
        Rectangle,
        Ellipse,
        Circle
    }
}

/*
 * Three media kinds, numbered implicitly from Image at 0 to Audio at 2.
 */
namespace TALRORO.Common.Enums
{
    public  enum EnumCameraType
    {
        Image,
        Video,
        Audio
    }
}

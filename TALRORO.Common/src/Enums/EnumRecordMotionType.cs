/*
 * Recording modes numbered 0 to 4, from VideoMotionDetect up to Always.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumRecordMotionType
    {
        VideoMotionDetect =0,
        AudioMotionDetect =1,
        VideoOrAudioMotion =2,
        ContinueWithMotion =3,
        Always =4
    }
}

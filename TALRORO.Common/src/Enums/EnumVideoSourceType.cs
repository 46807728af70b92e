/*
 * Source kinds: JPEG through VLC take 0 to 5, while UnCertain and NotCamera use negative values.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumVideoSourceType
    {
        JPEG,
        MJPEG,
        FFMPEG,
        WEBCAMERA,
        Screen,
        VLC,
        UnCertain = -1,
        NotCamera = -2,
        AUDIO,
        AUDIO_WAV,
        SECURESCREEN
    }
}

/*
 * Mirrors Win32 LASTINPUTINFO, whose cbSize must hold the struct size, 8 bytes, before use.
 */
namespace TALRORO.Common.Util
{
    struct LASTINPUTINFO
    {
        public uint cbSize;

        public uint dwTime;
    }
}

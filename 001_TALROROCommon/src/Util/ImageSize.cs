namespace TALRORO.Common.Util
{
    public enum ImageSize
    {
        Thumbnail,
        Preview,
        Original
    }
}

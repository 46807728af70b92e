namespace TALRORO.Common.Util
{
    public enum ImageSize
    {
        Thumbnail,
        Preview,
        Original,
        // names the pages use: list icon and detail preview
        IconMiddle = Thumbnail,
        MEDIUM_ICON = Preview
    }
}

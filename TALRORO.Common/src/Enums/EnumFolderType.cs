/*
 * Folder kinds in lower case, where all is 3 and image comes last at 4.
 */
namespace TALRORO.Common.Enums
{
    public enum EnumFolderType
    {
        audio,
        video,
        xml,
        all,
        image

    }
}

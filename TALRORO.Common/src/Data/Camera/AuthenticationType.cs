/*
 * Members are numbered from zero in order, so Basic is 0 and error is 4.
 */
namespace TALRORO.Common.Data.Camera
{
    public enum AuthenticationType
    {
        Basic,
        Digest,
        Url,
        None,
        error
    }
}

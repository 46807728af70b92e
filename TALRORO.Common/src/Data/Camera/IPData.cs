/*
 * Callback shape that hands over an IPCamera together with a message string.
 */
namespace TALRORO.Common.Data.Camera
{
    public delegate void NotifySearch(IPCamera ipCamera, string msg);
}

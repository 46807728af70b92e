/*
 * Six connectivity states, numbered implicitly from DisconnectedInternet at 0 to Online at 5.
 */
namespace TALRORO.Common.Util
{
    public enum NetworkStatus
    {
        DisconnectedInternet,
        ConnectedInternet,
        HostIsNotAvailable,
        HostIsAvailable,
        DNSIsNotAvailable,
        Online
    }
}

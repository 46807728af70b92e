// Stand-in for Windows Phone 8's Microsoft.Phone.Tasks launchers: WebBrowserTask and MediaPlayerLauncher
// (with MediaPlaybackControls, MediaLocationType). Show prints what the phone would open; the app is left and
// comes back as with a chooser.
using System;
using System.Windows;

namespace Microsoft.Phone.Tasks
{
    [Flags]
    public enum MediaPlaybackControls
    {
        None = 0,
        Pause = 1,
        Stop = 2,
        FastForward = 4,
        Rewind = 8,
        Skip = 16,
        All = 31
    }

    public enum MediaLocationType
    {
        None = 0,
        Install = 1,
        Data = 2
    }

    public sealed class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            HostIO.Print("[WebBrowser] " + URL);
            AppCover.Run();
        }
    }

    public sealed class MediaPlayerLauncher
    {
        public MediaPlaybackControls Controls { get; set; }
        public MediaLocationType Location { get; set; }
        public Uri Media { get; set; }

        public void Show()
        {
            HostIO.Print("[MediaPlayer] " + Media);
            AppCover.Run();
        }
    }
}

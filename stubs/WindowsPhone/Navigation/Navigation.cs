// Stand-in for Silverlight's System.Windows.Navigation (Windows Phone 8): NavigationService, NavigationContext,
// navigation event args and handlers. The journal itself is kept by PhoneApplicationFrame.
using System.Collections.Generic;
using Microsoft.Phone.Controls;

namespace System.Windows.Navigation
{
    public enum NavigationMode
    {
        New,
        Back,
        Forward,
        Refresh,
        Reset
    }

    /// <summary>
    /// Holds only CanGoBack, Navigate and GoBack, all handed to the frame; the phone's service also
    /// has the back stack, forward navigation and its own events.
    /// </summary>
    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool CanGoBack
        {
            get { return frame.CanGoBack; }
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(object content, Uri uri, NavigationMode mode)
        {
            Content = content;
            Uri = uri;
            NavigationMode = mode;
        }

        public object Content { get; private set; }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }
    }

    public sealed class NavigatingCancelEventArgs : EventArgs
    {
        internal NavigatingCancelEventArgs(Uri uri, NavigationMode mode)
        {
            Uri = uri;
            NavigationMode = mode;
        }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }

        public bool Cancel { get; set; }
    }

    public sealed class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }

        public Exception Exception { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}

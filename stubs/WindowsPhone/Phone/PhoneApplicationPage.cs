// Stand-in for Windows Phone 8's Microsoft.Phone.Controls.PhoneApplicationPage, OrientationChangedEventArgs,
// PageOrientation and SupportedPageOrientation.
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    [Flags]
    public enum PageOrientation
    {
        None = 0,
        Portrait = 1,
        Landscape = 2,
        PortraitUp = 5,
        PortraitDown = 9,
        LandscapeLeft = 18,
        LandscapeRight = 34
    }

    public enum SupportedPageOrientation
    {
        Portrait = 1,
        Landscape = 2,
        PortraitOrLandscape = 3
    }

    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(PageOrientation orientation)
        {
            Orientation = orientation;
        }

        public PageOrientation Orientation { get; private set; }
    }

    public class PhoneApplicationPage : Page
    {
        public PhoneApplicationPage()
        {
            Orientation = PageOrientation.Portrait;
        }

        public IApplicationBar ApplicationBar { get; set; }

        public NavigationService NavigationService { get; internal set; }

        public NavigationContext NavigationContext { get; internal set; }

        /// <summary>
        /// Left unset this is 0, which is no defined SupportedPageOrientation value and, for Turn,
        /// acts like Portrait; Windows Phone defaults it to Portrait.
        /// </summary>
        public SupportedPageOrientation SupportedOrientations { get; set; }

        public PageOrientation Orientation { get; set; }

        // the journal entry of this page
        internal Uri Uri;

        public event EventHandler<CancelEventArgs> BackKeyPress;

        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
            if (BackKeyPress != null)
                BackKeyPress(this, e);
        }

        protected virtual void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            if (OrientationChanged != null)
                OrientationChanged(this, e);
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }

        internal void NavigatedFrom(NavigationEventArgs e)
        {
            OnNavigatedFrom(e);
        }

        internal void NavigatingFrom(NavigatingCancelEventArgs e)
        {
            OnNavigatingFrom(e);
        }

        internal void PressBack(CancelEventArgs e)
        {
            OnBackKeyPress(e);
        }

        // the phone turns: a page that allows landscape follows it
        internal void Turn()
        {
            if (SupportedOrientations != SupportedPageOrientation.PortraitOrLandscape)
                return;
            // This stub only flips between Portrait and LandscapeLeft: Portrait (1) & 1 is
            // nonzero, giving LandscapeLeft (18); 18 & 1 is 0, giving Portrait. It never yields
            // LandscapeRight, PortraitDown or PortraitUp.
            Orientation = (Orientation & PageOrientation.Portrait) != 0 ? PageOrientation.LandscapeLeft : PageOrientation.Portrait;
            OnOrientationChanged(new OrientationChangedEventArgs(Orientation));
        }
    }
}

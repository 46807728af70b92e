// Stand-in for Windows Phone 8's Microsoft.Phone.Shell.IApplicationBar, ApplicationBar, ApplicationBarIconButton and
// ApplicationBarMenuItem. Plain objects; the host taps a button or menu item through Tap().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar : IApplicationBar
    {
        public ApplicationBar()
        {
            IsVisible = true;
            IsMenuEnabled = true;
            Buttons = new List<object>();
            MenuItems = new List<object>();
        }

        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }
    }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem()
        {
            IsEnabled = true;
        }

        public string Text { get; set; }
        public bool IsEnabled { get; set; }
        public event EventHandler Click;

        // host hook: the user taps it; a disabled item does nothing. Returns whether Click was raised.
        public bool Tap()
        {
            if (!IsEnabled)
            {
                return false;
            }
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }
}

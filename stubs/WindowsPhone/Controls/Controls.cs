// Stand-in for Silverlight's System.Windows.Controls leaf controls (Windows Phone 8): TextBlock, TextBox, PasswordBox,
// Button, HyperlinkButton, CheckBox, Image, ScrollViewer (+ ScrollBarVisibility), ProgressBar.
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    [ContentProperty("Text")]
    public sealed class TextBlock : FrameworkElement
    {
        public TextBlock()
        {
            Text = "";
        }

        public string Text { get; set; }

        public TextWrapping TextWrapping { get; set; }
    }

    public class TextBox : Control
    {
        private string text = "";

        // a TwoWay binding takes each change at once (the phone takes it when the box loses focus)
        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                BindingExpression.Push(this, "Text");
            }
        }

        public bool IsReadOnly { get; set; }

        public bool AcceptsReturn { get; set; }

        public TextWrapping TextWrapping { get; set; }

        public InputScope InputScope { get; set; }
    }

    public sealed class PasswordBox : Control
    {
        private string password = "";

        public string Password
        {
            get { return password; }
            set
            {
                password = value ?? "";
                BindingExpression.Push(this, "Password");
            }
        }
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }

        public string TargetName { get; set; }

        // a link opens the browser
        internal override void OnClick()
        {
            base.OnClick();
            // Any NavigateUri that is not null goes to the browser here and TargetName is ignored;
            // on the phone a relative one navigates the app's own frame instead.
            if (NavigateUri != null)
            {
                HostIO.Print("[WebBrowser] " + NavigateUri.OriginalString);
                Microsoft.Phone.Tasks.AppCover.Run();
            }
        }
    }

    public class CheckBox : ToggleButton
    {
    }

    public sealed class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }

        public Stretch Stretch { get; set; }
    }

    public enum ScrollBarVisibility
    {
        Disabled,
        Auto,
        Hidden,
        Visible
    }

    public sealed class ScrollViewer : ContentControl
    {
        public ScrollViewer()
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }

        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }

        public double HorizontalOffset { get; private set; }

        public double VerticalOffset { get; private set; }

        public void ScrollToHorizontalOffset(double offset)
        {
            HorizontalOffset = offset;
        }

        /// <summary>
        /// The offset is stored as given, with no clamp and no content moved, unlike Silverlight,
        /// which limits it to 0 through ScrollableHeight.
        /// </summary>
        public void ScrollToVerticalOffset(double offset)
        {
            VerticalOffset = offset;
        }
    }

    public sealed class ProgressBar : RangeBase
    {
        public bool IsIndeterminate { get; set; }
    }
}

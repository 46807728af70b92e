// Stand-in for Silverlight's System.Windows.UIElement (Windows Phone 8): visibility, opacity, transform and input events.
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public class UIElement : DependencyObject
    {
        public UIElement()
        {
            Opacity = 1;
        }

        public Visibility Visibility { get; set; }

        public double Opacity { get; set; }

        public Transform RenderTransform { get; set; }

        public event MouseButtonEventHandler MouseLeftButtonDown;

        public event MouseButtonEventHandler MouseLeftButtonUp;

        public event MouseEventHandler MouseMove;

        public event MouseEventHandler MouseLeave;

        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;

        // what a finger does (raised by the host)
        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Only this element's handlers run; Silverlight bubbles MouseLeftButtonDown and
            // MouseLeftButtonUp on to parent elements by itself.
            if (MouseLeftButtonDown != null)
                MouseLeftButtonDown(this, e);
        }

        internal void RaiseMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (MouseLeftButtonUp != null)
                MouseLeftButtonUp(this, e);
        }

        internal void RaiseMouseMove(MouseEventArgs e)
        {
            if (MouseMove != null)
                MouseMove(this, e);
        }

        internal void RaiseMouseLeave(MouseEventArgs e)
        {
            if (MouseLeave != null)
                MouseLeave(this, e);
        }

        internal void RaiseManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            if (ManipulationCompleted != null)
                ManipulationCompleted(this, e);
        }
    }
}

// Stand-in for the Windows Phone toolkit's GestureService, GestureListener, GestureEventArgs and
// DragDeltaGestureEventArgs: the host raises a gesture with the element the listener is attached to as sender.
using System;
using System.Windows;

namespace Microsoft.Phone.Controls
{
    public static class GestureService
    {
        public static GestureListener GetGestureListener(DependencyObject obj)
        {
            GestureListener l = obj.GetAttached("GestureService.GestureListener") as GestureListener;
            if (l == null)
                SetGestureListener(obj, l = new GestureListener());
            return l;
        }

        public static void SetGestureListener(DependencyObject obj, GestureListener value)
        {
            value.Element = obj;
            obj.SetAttached("GestureService.GestureListener", value);
        }

        // the listener an element has, without making one
        internal static GestureListener Find(DependencyObject obj)
        {
            return obj.GetAttached("GestureService.GestureListener") as GestureListener;
        }
    }

    public class GestureListener
    {
        internal DependencyObject Element;

        public event EventHandler<GestureEventArgs> Hold;

        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;

        internal void RaiseHold()
        {
            if (Hold != null)
                Hold(Element, new GestureEventArgs { OriginalSource = Element });
        }
    }

    public class GestureEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public class DragDeltaGestureEventArgs : GestureEventArgs
    {
        public double VerticalChange { get; internal set; }
    }
}

// Stand-in for Silverlight's System.Windows.DependencyObject (Windows Phone 8): a plain object bound to the app's UI dispatcher.
using System.Collections.Generic;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// Unlike Silverlight, this class has no GetValue, SetValue or CheckAccess.
    /// </summary>
    public class DependencyObject
    {
        private readonly Dispatcher dispatcher = Dispatcher.UI;
        internal Dictionary<string, object> attached;

        public Dispatcher Dispatcher
        {
            get { return dispatcher; }
        }

        // children as VisualTreeHelper sees them
        internal virtual void AddVisualChildren(List<DependencyObject> list)
        {
        }

        // attached property values (Grid.Row, ...)
        internal object GetAttached(string key)
        {
            object v = null;
            if (attached != null)
                attached.TryGetValue(key, out v);
            return v;
        }

        internal void SetAttached(string key, object value)
        {
            if (attached == null)
                attached = new Dictionary<string, object>();
            attached[key] = value;
        }
    }
}

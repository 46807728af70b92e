// Stand-in for Silverlight's System.Windows.FrameworkElement (Windows Phone 8): parent, inherited DataContext,
// resources, size/margin values, name and name scope.
using System.Collections.Generic;
using System.Windows.Data;

namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        private DependencyObject parent;
        private object dataContext;
        private bool hasDataContext;
        internal ResourceDictionary resources;
        internal List<BindingExpression> bindings;
        internal Dictionary<string, object> names;  // name scope of a XAML root

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
        }

        public DependencyObject Parent
        {
            get { return parent; }
            internal set
            {
                parent = value;
                if (!hasDataContext)
                    ContextChanged();
            }
        }

        public object DataContext
        {
            get
            {
                if (hasDataContext)
                    return dataContext;
                FrameworkElement p = parent as FrameworkElement;
                return p == null ? null : p.DataContext;
            }
            set
            {
                dataContext = value;
                hasDataContext = true;
                ContextChanged();
            }
        }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        public double Width { get; set; }

        public double Height { get; set; }

        public Thickness Margin { get; set; }

        /// <summary>
        /// This stub's Style holds only TargetType, so assigning one here changes nothing else on
        /// the element, whereas Silverlight applies the style's setters to it.
        /// </summary>
        public Style Style { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public string Name { get; set; }

        public object FindName(string name)
        {
            for (DependencyObject d = this; d != null; d = (d as FrameworkElement) == null ? null : ((FrameworkElement)d).parent)
            {
                FrameworkElement fe = d as FrameworkElement;
                if (fe != null && fe.names != null)
                {
                    object o;
                    return fe.names.TryGetValue(name, out o) ? o : null;
                }
            }
            return null;
        }

        // the inherited DataContext may have changed: refresh bindings here and below
        internal void ContextChanged()
        {
            if (BindingExpression.Suspended)
                return;
            if (bindings != null)
                foreach (BindingExpression b in bindings.ToArray())
                    b.Refresh();
            List<DependencyObject> children = new List<DependencyObject>();
            AddVisualChildren(children);
            foreach (DependencyObject c in children)
            {
                FrameworkElement fe = c as FrameworkElement;
                if (fe != null && !fe.hasDataContext && fe.parent == this)
                    fe.ContextChanged();
            }
        }

        // makes this the Parent of a child element (Panel children, Content, Child)
        internal void Adopt(object child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null)
                fe.Parent = this;
        }

        internal static void Orphan(object child)
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null)
                fe.parent = null;
        }
    }
}

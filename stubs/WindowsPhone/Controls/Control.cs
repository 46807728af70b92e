// Stand-in for Silverlight's System.Windows.Controls base controls (Windows Phone 8): Control, ContentControl,
// UserControl, Page, ChildWindow, Panel (+ UIElementCollection), Grid, RowDefinition, StackPanel, Orientation, Border.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Control()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// A plain property here: disabling a control does not disable the controls inside it,
        /// unlike Silverlight, where IsEnabled false on a parent control makes its child controls
        /// disabled too.
        /// </summary>
        public bool IsEnabled { get; set; }

        public FontFamily FontFamily { get; set; }

        public double FontSize { get; set; }

        public Brush Foreground { get; set; }

        public Thickness BorderThickness { get; set; }

        /// <summary>
        /// Always returns true and moves no focus, unlike Silverlight, which returns false when the
        /// control cannot take focus, for example when it is disabled or not visible.
        /// </summary>
        public bool Focus()
        {
            return true;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                Orphan(content);
                content = value;
                Adopt(value);
            }
        }

        internal override void AddVisualChildren(List<DependencyObject> list)
        {
            if (content is UIElement)
                list.Add((UIElement)content);
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                Orphan(content);
                content = value;
                Adopt(value);
            }
        }

        internal override void AddVisualChildren(List<DependencyObject> list)
        {
            if (content != null)
                list.Add(content);
        }
    }

    public class Page : UserControl
    {
    }

    // from the Silverlight SDK (not the phone); only a base class here
    public class ChildWindow : ContentControl
    {
    }

    // children whose Parent is the owning element
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            FrameworkElement.Orphan(this[index]);
            base.SetItem(index, item);
            owner.Adopt(item);
        }

        protected override void RemoveItem(int index)
        {
            FrameworkElement.Orphan(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement e in this)
                FrameworkElement.Orphan(e);
            base.ClearItems();
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        public Brush Background { get; set; }

        internal override void AddVisualChildren(List<DependencyObject> list)
        {
            list.AddRange(Children);
        }
    }

    public class Grid : Panel
    {
        public Grid()
        {
            RowDefinitions = new List<RowDefinition>();
        }

        public List<RowDefinition> RowDefinitions { get; private set; }

        public static int GetRow(FrameworkElement element)
        {
            object v = element.GetAttached("Grid.Row");
            return v == null ? 0 : (int)v;
        }

        public static void SetRow(FrameworkElement element, int value)
        {
            element.SetAttached("Grid.Row", value);
        }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public GridLength Height { get; set; }
    }

    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set
            {
                Orphan(child);
                child = value;
                Adopt(value);
            }
        }

        public Brush Background { get; set; }

        internal override void AddVisualChildren(List<DependencyObject> list)
        {
            if (child != null)
                list.Add(child);
        }
    }
}

// Stand-in for Silverlight's System.Windows.Controls.Primitives (Windows Phone 8): Popup, Selector,
// ButtonBase, ToggleButton, RangeBase.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;

namespace System.Windows.Controls.Primitives
{
    // never placed in a tree: an open popup is shown over the page (the host lists the open ones)
    [ContentProperty("Child")]
    public sealed class Popup : FrameworkElement
    {
        internal static readonly List<Popup> OpenPopups = new List<Popup>();
        private UIElement child;
        private bool isOpen;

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

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
                lock (OpenPopups)
                {
                    OpenPopups.Remove(this);
                    if (value)
                        OpenPopups.Add(this);
                }
            }
        }

        internal override void AddVisualChildren(List<DependencyObject> list)
        {
            if (child != null)
                list.Add(child);
        }
    }

    public class Selector : ItemsControl
    {
        private int selectedIndex = -1;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { Select(value); }
        }

        public object SelectedItem
        {
            get { return selectedIndex < 0 || selectedIndex >= Items.Count ? null : Items[selectedIndex]; }
            set { Select(Items.IndexOf(value)); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        // changes the selection and raises SelectionChanged when it changed
        internal void Select(int index, bool quiet = false)
        {
            if (index == selectedIndex)
                return;
            if (quiet)
            {
                selectedIndex = index;
                return;
            }
            selectedIndex = index;
            if (SelectionChanged != null)
                SelectionChanged(this, new SelectionChangedEventArgs());
        }

        // a new ItemsSource drops the selection
        internal override void SourceReplaced()
        {
            selectedIndex = -1;
        }

        internal override void ItemsChanged()
        {
            base.ItemsChanged();
            // Only an index past the end is dropped, and silently; Silverlight raises
            // SelectionChanged when the selected item is removed and moves the index when items
            // before it shift.
            if (selectedIndex >= Items.Count)
                selectedIndex = -1;
        }
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        // a tap (raised by the host)
        internal virtual void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class ToggleButton : ButtonBase
    {
        public ToggleButton()
        {
            IsChecked = false;
        }

        public bool? IsChecked { get; set; }

        internal override void OnClick()
        {
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }

    public class RangeBase : Control
    {
        public RangeBase()
        {
            Maximum = 1;
        }

        /// <summary>
        /// Kept as set, even outside Minimum to Maximum; Silverlight's RangeBase coerces Value into
        /// that range.
        /// </summary>
        public double Value { get; set; }

        public double Minimum { get; set; }

        public double Maximum { get; set; }
    }
}

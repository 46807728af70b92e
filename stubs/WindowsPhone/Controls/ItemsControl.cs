// Stand-in for Silverlight's System.Windows.Controls item controls (Windows Phone 8): ItemsControl, ItemCollection,
// ListBox, ListBoxItem, ContentPresenter, ItemsPresenter, SelectionChangedEventArgs; and ListBoxWithCheckBoxes.
// A ListBox's children are ScrollViewer → ItemsPresenter → StackPanel → ListBoxItem → template root, as on the phone.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    public sealed class ItemCollection : Collection<object>
    {
        private readonly ItemsControl owner;

        internal ItemCollection(ItemsControl owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            owner.ItemsChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.ItemsChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            owner.ItemsChanged();
        }

        internal void Fill(IEnumerable source)
        {
            Items.Clear();
            if (source != null)
                foreach (object o in source)
                    Items.Add(o);
            owner.ItemsChanged();
        }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        private IEnumerable itemsSource;
        private readonly List<UIElement> containers = new List<UIElement>();

        public ItemsControl()
        {
            Items = new ItemCollection(this);
        }

        public ItemCollection Items { get; private set; }

        // a plain list is taken as it is when set: the items are made again on each set
        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                SourceReplaced();
                // Fill copies the source once, so later changes to an ObservableCollection source
                // never reach Items here; Silverlight follows INotifyCollectionChanged.
                Items.Fill(value);
            }
        }

        public DataTemplate ItemTemplate { get; set; }

        // the element made for item i (the item itself when it is an element)
        internal UIElement ContainerAt(int i)
        {
            return containers[i];
        }

        internal virtual void ItemsChanged()
        {
            foreach (UIElement c in containers)
                Orphan(c);
            containers.Clear();
            foreach (object item in Items)
            {
                UIElement c = item as UIElement;
                if (c == null)
                {
                    ContentControl cc = NewContainer();
                    cc.DataContext = item;
                    // With an ItemTemplate the container's Content is the built tree, and the item
                    // reaches it only as DataContext; Silverlight puts the item itself in Content
                    // and the template in ContentTemplate.
                    cc.Content = ItemTemplate != null ? ItemTemplate.LoadContent() : item;
                    FrameworkElement root = cc.Content as FrameworkElement;
                    if (root != null)
                        root.DataContext = item;
                    c = cc;
                }
                containers.Add(c);
            }
            Host(containers);
        }

        internal virtual void SourceReplaced()
        {
        }

        internal virtual ContentControl NewContainer()
        {
            return new ContentPresenter();
        }

        // puts the containers where they are shown
        internal virtual void Host(List<UIElement> list)
        {
            foreach (UIElement c in list)
                Adopt(c);
        }

        internal override void AddVisualChildren(List<DependencyObject> list)
        {
            list.AddRange(containers);
        }
    }

    public class ContentPresenter : ContentControl
    {
    }

    public sealed class ItemsPresenter : FrameworkElement
    {
        internal readonly StackPanel Panel = new StackPanel();

        internal ItemsPresenter()
        {
            Adopt(Panel);
        }

        internal override void AddVisualChildren(List<DependencyObject> list)
        {
            list.Add(Panel);
        }
    }

    public class ListBoxItem : ContentControl
    {
    }

    public class ListBox : Selector
    {
        private ScrollViewer scroller;
        private ItemsPresenter presenter;

        internal override ContentControl NewContainer()
        {
            return new ListBoxItem();
        }

        internal override void Host(List<UIElement> list)
        {
            if (scroller == null)
            {
                presenter = new ItemsPresenter();
                scroller = new ScrollViewer { Content = presenter };
                Adopt(scroller);
            }
            presenter.Panel.Children.Clear();
            foreach (UIElement c in list)
                presenter.Panel.Children.Add(c);
        }

        internal override void AddVisualChildren(List<DependencyObject> list)
        {
            if (scroller == null)
                Host(new List<UIElement>());
            list.Add(scroller);
        }
    }

    // from the WindowsPhoneListBoxWithCheckBoxesControl library; its check-box mode is not used
    public class ListBoxWithCheckBoxes : ListBox
    {
    }

    /// <summary>
    /// Carries no AddedItems or RemovedItems, unlike Silverlight's SelectionChangedEventArgs, which
    /// lists the items entering and leaving the selection.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

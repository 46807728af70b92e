// Stand-in for the phone's screen (the host's part): what a person sees on the shown page as plain text —
// named elements with their text/state, list items, the app bar and open popups.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    internal static class Screen
    {
        internal static string Describe(Phone phone)
        {
            StringBuilder sb = new StringBuilder();
            PhoneApplicationPage page = phone.Page;
            if (page == null)
                return "page: (none)";
            sb.Append("page: ").Append(page.GetType().Name);
            if (phone.Frame.BackStack.Count > 0)
                sb.Append("  (back: ").Append(string.Join(" < ", phone.Frame.BackStack.Select(p => p.GetType().Name).Reverse())).Append(")");
            sb.AppendLine();
            Elements(page, sb, "  ");
            IApplicationBar bar = page.ApplicationBar;
            if (bar != null && bar.IsVisible)
            {
                sb.Append("appbar:").AppendLine(Items(bar.Buttons));
                if (bar.IsMenuEnabled && bar.MenuItems.Count > 0)
                    sb.Append("menu:").AppendLine(Items(bar.MenuItems));
            }
            List<Popup> popups;
            lock (Popup.OpenPopups)
                popups = new List<Popup>(Popup.OpenPopups);
            foreach (Popup p in popups)
            {
                sb.Append("popup: ").AppendLine(p.Child == null ? "(empty)" : p.Child.GetType().Name);
                if (p.Child != null)
                    Elements(p.Child, sb, "  ");
            }
            return sb.ToString().TrimEnd();
        }

        private static string Items(IList items)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                ApplicationBarMenuItem m = (ApplicationBarMenuItem)items[i];
                sb.Append("  [").Append(i).Append("] ").Append(m.Text).Append(m.IsEnabled ? "" : " (disabled)");
            }
            return sb.ToString();
        }

        // visible elements; named ones and texts get a line (a Pivot shows its selected item only)
        private static void Elements(DependencyObject d, StringBuilder sb, string indent)
        {
            UIElement u = d as UIElement;
            if (u != null && u.Visibility == Visibility.Collapsed)
                return;
            FrameworkElement fe = d as FrameworkElement;
            if (d is PanoramaItem || d is PivotItem)
            {
                object header = d is PanoramaItem ? ((PanoramaItem)d).Header : ((PivotItem)d).Header;
                if (header != null)
                    sb.Append(indent).Append("-- ").Append(header).AppendLine(" --");
            }
            // An element whose Name is null gets a line only if it is a TextBlock, so unnamed
            // buttons, boxes and images that the phone would show are left out here.
            string line = fe == null || (fe.Name == null && !(fe is TextBlock)) ? null : Line(fe);
            if (line != null)
                sb.Append(indent).Append(d.GetType().Name).Append(fe.Name == null ? "" : " " + fe.Name).Append(line).AppendLine();
            ListBox list = d as ListBox;
            if (list != null)
            {
                for (int i = 0; i < list.Items.Count; i++)
                    sb.Append(indent).Append("  ").Append(i == list.SelectedIndex ? "*" : "").Append('[').Append(i).Append("] ")
                        .AppendLine(string.Join(" | ", Texts(list.ContainerAt(i))));
                return;
            }
            Pivot pivot = d as Pivot;
            if (pivot != null)
            {
                if (pivot.SelectedIndex >= 0)
                    Elements(pivot.ContainerAt(pivot.SelectedIndex), sb, indent);
                return;
            }
            foreach (DependencyObject c in VisualTreeHelper.Children(d))
                Elements(c, sb, indent);
        }

        // ": state" for elements a person reads or uses; null for plain containers
        private static string Line(FrameworkElement e)
        {
            string off = e is Control && !((Control)e).IsEnabled ? " (disabled)" : "";
            if (e is TextBlock)
                return ": \"" + ((TextBlock)e).Text + "\"";
            if (e is TextBox)
                return ": \"" + ((TextBox)e).Text + "\"" + (((TextBox)e).IsReadOnly ? " (read-only)" : "") + off;
            if (e is PasswordBox)
                return ": \"" + new string('*', ((PasswordBox)e).Password.Length) + "\"" + off;
            if (e is ToggleButton)
                return ": [" + (((ToggleButton)e).IsChecked == true ? "x" : " ") + "] " + ((ToggleButton)e).Content + off;
            if (e is ButtonBase)
                return ": " + ((ButtonBase)e).Content + off;
            if (e is ListBox)
                return ": " + ((ListBox)e).Items.Count + " items";
            if (e is Selector)
                return ": item " + ((Selector)e).SelectedIndex + " of " + ((Selector)e).Items.Count;
            if (e is ProgressBar)
                return ": " + ((ProgressBar)e).Value + "/" + ((ProgressBar)e).Maximum;
            if (e is Image)
                return ((Image)e).Source == null ? ": (no image)" : ": (image)";
            if (e is ImageTools.Controls.AnimatedImage)
                return ((ImageTools.Controls.AnimatedImage)e).Source == null ? ": (no image)" : ": (image)";
            return null;
        }

        // the texts shown in a list item
        private static IEnumerable<string> Texts(DependencyObject d)
        {
            if (d is TextBlock)
                yield return ((TextBlock)d).Text;
            foreach (DependencyObject c in VisualTreeHelper.Children(d))
                foreach (string s in Texts(c))
                    yield return s;
        }
    }
}

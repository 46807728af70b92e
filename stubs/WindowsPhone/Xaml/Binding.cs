// Stand-in for Silverlight's System.Windows.Data.Binding (Windows Phone 8): {Binding Path[, Mode=TwoWay]} from the
// inherited DataContext, refreshed on INotifyPropertyChanged; TwoWay writes the target's changes back at once.
using System.ComponentModel;
using System.Reflection;
using System.Windows.Xaml;

namespace System.Windows.Data
{
    public enum BindingMode
    {
        OneWay,
        OneTime,
        TwoWay
    }

    public class Binding
    {
        public Binding()
        {
        }

        public Binding(string path)
        {
            Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }

        public BindingMode Mode { get; set; }
    }

    // one bound property of one element
    internal sealed class BindingExpression
    {
        [ThreadStatic]
        private static int suspended;
        private readonly FrameworkElement target;
        private readonly PropertyInfo property;
        private readonly Binding binding;
        private INotifyPropertyChanged watched;
        private bool writing;

        internal BindingExpression(FrameworkElement target, PropertyInfo property, Binding binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        // while a XAML tree is built, refreshes wait for the end
        internal static bool Suspended
        {
            get { return suspended > 0; }
            set { suspended += value ? 1 : -1; }
        }

        private string PathText
        {
            get { return binding.Path == null ? "" : binding.Path.Path; }
        }

        /// <summary>
        /// Mode is never read here, so a OneTime binding keeps following PropertyChanged like
        /// OneWay, unlike Silverlight, which reads a OneTime source once.
        /// </summary>
        internal void Refresh()
        {
            object context = target.DataContext;
            if (!ReferenceEquals(watched, context))
            {
                if (watched != null)
                    watched.PropertyChanged -= SourceChanged;
                watched = context as INotifyPropertyChanged;
                if (watched != null)
                    watched.PropertyChanged += SourceChanged;
            }
            if (context == null || writing)
                return;
            object value = context;
            foreach (string part in PathText.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (value == null)
                    break;
                PropertyInfo p = value.GetType().GetProperty(part);
                value = p == null ? null : p.GetValue(value, null);
            }
            property.SetValue(target, XamlContext.Coerce(value, property.PropertyType), null);
        }

        private void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            string first = PathText.Split('.')[0];
            // Only a change of the path's first segment on the DataContext refreshes; a change
            // raised by an object further along a dotted path is not seen, unlike Silverlight,
            // which watches each step.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == first)
                Refresh();
        }

        // the target changed: a TwoWay binding writes the value to its source
        internal static void Push(FrameworkElement element, string propertyName)
        {
            if (element.bindings == null)
                return;
            foreach (BindingExpression b in element.bindings)
                if (b.binding.Mode == BindingMode.TwoWay && b.property.Name == propertyName && !b.writing)
                    b.WriteBack();
        }

        private void WriteBack()
        {
            object context = target.DataContext;
            string[] parts = PathText.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (context == null || parts.Length == 0)
                return;
            for (int i = 0; i < parts.Length - 1 && context != null; i++)
                context = context.GetType().GetProperty(parts[i]).GetValue(context, null);
            PropertyInfo p = context == null ? null : context.GetType().GetProperty(parts[parts.Length - 1]);
            if (p == null)
                return;
            writing = true;
            try
            {
                p.SetValue(context, XamlContext.Coerce(property.GetValue(target, null), p.PropertyType), null);
            }
            finally
            {
                writing = false;
            }
        }
    }
}

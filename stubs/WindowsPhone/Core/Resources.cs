// Stand-in for Silverlight's System.Windows.ResourceDictionary, DataTemplate and Style (Windows Phone 8).
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Xaml;

namespace System.Windows
{
    public class ResourceDictionary : Dictionary<object, object>
    {
        // a missing key gives null
        public new object this[object key]
        {
            get
            {
                object v;
                return TryGetValue(key, out v) ? v : null;
            }
            set { base[key] = value; }
        }
    }

    // keeps its XAML and builds a fresh tree for each item (events go to the XAML's root component)
    public class DataTemplate : DependencyObject
    {
        internal XElement Xml;
        internal XamlContext Context;

        public DependencyObject LoadContent()
        {
            return Xml == null ? null : Context.LoadTemplate(Xml);
        }
    }

    // a theme style: a stand-in element draws nothing, so it is only kept
    public sealed class Style : DependencyObject
    {
        public Type TargetType { get; set; }
    }
}

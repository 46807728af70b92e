using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Resources;
using System.Xml.Linq;

namespace TALRORO.Common.Util
{
    /// <summary>
    /// Lookup in an XML resource of the app, e.g. Resource/IconDictionary.xml:
    /// &lt;Icon Name="Folder" Thumbnail="folder.png" Preview="folder.png"/&gt; (or &lt;Folder Thumbnail=".." .../&gt;).
    /// </summary>
    public class XMLUtil
    {
        /// <summary>
        /// The cache is keyed by the URI's OriginalString, so two spellings of the same resource
        /// are loaded separately. All access happens under a lock on this dictionary.
        /// </summary>
        private static readonly Dictionary<string, XMLUtil> loaded = new Dictionary<string, XMLUtil>();

        private XElement[] elements;

        /// <summary>Loads the resource once (it is asked for once per icon); a missing resource gives no entries.</summary>
        public static XMLUtil GetXMLUtil(Uri relativeResourceUri)
        {
            lock (loaded)
            {
                XMLUtil xml;
                if (!loaded.TryGetValue(relativeResourceUri.OriginalString, out xml))
                {
                    xml = new XMLUtil();
                    StreamResourceInfo info = Application.GetResourceStream(relativeResourceUri);
                    if (info == null)
                    {
                        xml.elements = new XElement[0];
                    }
                    else
                    {
                        using (info.Stream)
                        {
                            // Descendants() flattens elements of every depth, including the root,
                            // so lookups scan the whole document in document order.
                            xml.elements = XDocument.Load(info.Stream).Descendants().ToArray();
                        }
                    }
                    loaded[relativeResourceUri.OriginalString] = xml;
                }
                return xml;
            }
        }

        /// <summary>The attribute attributeName of the entry named key ("" if absent).</summary>
        public string GetValueByAttribute(string key, string attributeName)
        {
            foreach (XElement e in elements)
            {
                XAttribute name = e.Attribute("Name");
                // An element with a Name attribute matches only by that attribute, and one without
                // matches by its tag. The first match that has the requested attribute wins, and
                // later duplicates are ignored.
                if ((name != null ? name.Value == key : e.Name.LocalName == key) && e.Attribute(attributeName) != null)
                {
                    return e.Attribute(attributeName).Value;
                }
            }
            return "";
        }
    }
}

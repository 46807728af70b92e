// Stand-in for Silverlight's System.Windows.Media basics (Windows Phone 8): VisualTreeHelper, ImageSource,
// transforms, brushes, FontFamily and Stretch. Nothing is drawn; values are kept.
using System.Collections.Generic;

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            return Children(reference).Count;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return Children(reference)[childIndex];
        }

        internal static List<DependencyObject> Children(DependencyObject reference)
        {
            List<DependencyObject> list = new List<DependencyObject>();
            reference.AddVisualChildren(list);
            return list;
        }
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public abstract class Transform : DependencyObject
    {
    }

    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }

        public double Y { get; set; }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        // a named or #AARRGGBB colour, as XAML writes it
        public SolidColorBrush(string color)
        {
            Color = color;
        }

        /// <summary>
        /// The colour text is kept as given and never parsed; Silverlight's brush holds a Color
        /// value with A, R, G and B.
        /// </summary>
        public string Color { get; private set; }
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; private set; }
    }

    public enum Stretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill
    }
}

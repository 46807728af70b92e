// Stand-in for Silverlight's System.Windows.Shapes.Shape and Line (Windows Phone 8): plain values, nothing drawn.
using System;
using System.Windows.Media;

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public sealed class Line : Shape
    {
        public double X1 { get; set; }
        public double X2 { get; set; }
    }
}

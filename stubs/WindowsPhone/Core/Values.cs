// Stand-in for Silverlight's small System.Windows value types and enums (Windows Phone 8):
// Visibility, Thickness, Point, alignments, TextWrapping, GridLength, Duration, PropertyPath.
using System.Globalization;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }

    public enum TextWrapping
    {
        NoWrap,
        Wrap
    }

    public enum GridUnitType
    {
        Auto,
        Pixel,
        Star
    }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform)
        {
        }

        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }

        // XAML: "0", "0,4", "12,17,0,28"
        internal static Thickness Parse(string s)
        {
            string[] p = s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double[] v = Array.ConvertAll(p, x => double.Parse(x, CultureInfo.InvariantCulture));
            if (v.Length == 1)
                return new Thickness(v[0]);
            if (v.Length == 2)
                return new Thickness(v[0], v[1], v[0], v[1]);
            return new Thickness(v[0], v[1], v[2], v[3]);
        }
    }

    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type) : this()
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; private set; }

        public GridUnitType GridUnitType { get; private set; }

        public static GridLength Auto
        {
            get { return new GridLength(1, GridUnitType.Auto); }
        }

        // XAML: "Auto", "*", "2*", "100"
        internal static GridLength Parse(string s)
        {
            if (s == "Auto")
                return Auto;
            if (s.EndsWith("*"))
                return new GridLength(s == "*" ? 1 : double.Parse(s.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
            return new GridLength(double.Parse(s, CultureInfo.InvariantCulture), GridUnitType.Pixel);
        }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this()
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }

        // XAML: "0:0:0.2"
        internal static Duration Parse(string s)
        {
            // Only a time span is read: the XAML values "Automatic" and "Forever", which
            // Silverlight's Duration accepts, make TimeSpan.Parse throw a FormatException here.
            return new Duration(TimeSpan.Parse(s, CultureInfo.InvariantCulture));
        }
    }

    public sealed class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}

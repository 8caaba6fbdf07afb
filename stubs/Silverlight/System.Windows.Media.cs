// Stand-in for Silverlight's System.Windows.Media (colours, brushes, projections, geometry,
// transforms, bitmap sources): plain values that keep what is set, for the dock applications.
// Nothing is drawn. The Animation and Ink namespaces, which the applications name in their using
// lines but don't call, hold only a placeholder.
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class GradientStop
    {
        public Color Color { get; set; }
        public double Offset { get; set; }
    }

    public class GradientStopCollection : Collection<GradientStop> { }

    public class LinearGradientBrush : Brush
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public GradientStopCollection GradientStops { get; set; }
    }

    public class Projection { }

    public class PlaneProjection : Projection
    {
        public double RotationX { get; set; }
    }

    public class Geometry { }

    public class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
    }

    public class GeneralTransform
    {
        private readonly double offsetX, offsetY;
        internal GeneralTransform(double offsetX, double offsetY) { this.offsetX = offsetX; this.offsetY = offsetY; }
        public Point Transform(Point point) => new Point(point.X + offsetX, point.Y + offsetY);
    }

    public class ImageSource { }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    internal class Placeholder { }
}

namespace System.Windows.Ink
{
    internal class Placeholder { }
}

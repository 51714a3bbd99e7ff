// Stand-in for the ESRI ArcGIS Runtime for WPF geometry types: only the members this repository calls.
namespace ESRI.ArcGIS.Client.Geometry
{
    public abstract class Geometry
    {
        public abstract Envelope Extent { get; }
    }

    public class MapPoint : Geometry
    {
        public MapPoint() { }

        public MapPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public override Envelope Extent => new Envelope(X, Y, X, Y);
    }

    /// <summary>A map rectangle. Nothing is drawn, so nothing reads its corners.</summary>
    public class Envelope
    {
        public Envelope(double xmin, double ymin, double xmax, double ymax)
        {
        }
    }
}

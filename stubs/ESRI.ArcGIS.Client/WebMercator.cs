// Stand-in for the ESRI ArcGIS Runtime for WPF Web Mercator projection (spherical, WGS84 radius).
using System;
using ESRI.ArcGIS.Client.Geometry;

namespace ESRI.ArcGIS.Client.Projection
{
    public class WebMercator
    {
        const double EarthRadius = 6378137.0;

        public Geometry.Geometry FromGeographic(Geometry.Geometry geographic)
        {
            if (geographic is MapPoint point)
                return Project(point.X, point.Y);
            Envelope e = geographic.Extent;
            MapPoint min = Project(e.XMin, e.YMin), max = Project(e.XMax, e.YMax);
            return new Envelope(min.X, min.Y, max.X, max.Y);
        }

        static MapPoint Project(double longitude, double latitude)
        {
            double x = EarthRadius * longitude * Math.PI / 180;
            double y = EarthRadius * Math.Log(Math.Tan(Math.PI / 4 + latitude * Math.PI / 360));
            return new MapPoint(x, y);
        }
    }
}

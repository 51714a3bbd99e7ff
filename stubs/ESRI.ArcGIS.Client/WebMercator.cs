// Stand-in for the ESRI ArcGIS Runtime for WPF Web Mercator projection (spherical, WGS84 radius).
using System;
using ESRI.ArcGIS.Client.Geometry;

namespace ESRI.ArcGIS.Client.Projection
{
    public class WebMercator
    {
        const double EarthRadius = 6378137.0;

        /// <summary>Every caller passes a MapPoint of longitude and latitude in degrees.</summary>
        public Geometry.Geometry FromGeographic(Geometry.Geometry geographic)
        {
            MapPoint point = (MapPoint)geographic;
            double x = EarthRadius * point.X * Math.PI / 180;
            double y = EarthRadius * Math.Log(Math.Tan(Math.PI / 4 + point.Y * Math.PI / 360));
            return new MapPoint(x, y);
        }
    }
}

/*
 * Converts geographic coordinates. GeoHelper computes degree-per-metre factors, great-circle
 * distances in kilometres, a degrees-minutes-seconds label, and spherical Web Mercator coordinates
 * as a WPF Point or an ArcGIS MapPoint. LocationMultiValueCoverter lets WPF bindings show a
 * longitude/latitude pair through that label. The GeoLocation overloads only unpack Longitude and
 * Latitude and forward them to the double versions. Two Earth radii are in use: R in metres for
 * the perimeter factors and EARTH_RADIUS in kilometres for GetDistance.
 */
using System;
using System.Windows;
using System.Windows.Data;

using ESRI.ArcGIS.Client.Geometry;

namespace DaldaRen.Tools
{
    /// <summary>
    ///  关于经纬度的计算，Util
    /// </summary>
    public static class GeoHelper
    {
        /// <summary>
        /// Filled once by the static constructor from R; these are public and writable, and they
        /// are not recomputed if R changes later.
        /// </summary>
        public static double _earthPerimeter;
        public static double _anglePerMeter;
        public static double _unitCurve;

        public static double R = 6371393; // 单位M;
        private const double EARTH_RADIUS = 6378.137;//地球半径



        /// <summary>
        /// Runs after the field initializers, so R is already 6371393 here. The perimeter comes to
        /// about 40,032,643 m and AnglePerMeter to about 8.99e-6 degrees per metre.
        /// </summary>
        static GeoHelper()
        {
            _earthPerimeter = 2 * Math.PI * R;
            _anglePerMeter = 360 / EarthPerimeter;
            _unitCurve = Math.PI / 180.0;
        }

        public static double EarthPerimeter { get { return _earthPerimeter; } }
        public static double AnglePerMeter { get { return _anglePerMeter; } }

        /// <summary>
        /// Divides 360 by the length of the parallel at this latitude. At 60° the cosine is 0.5, so
        /// the result is about 1.8e-5 degrees per metre, twice the equator value. Near ±90° the
        /// cosine tends to 0 and the value grows without bound.
        /// </summary>
        public static double GetOneMeterPerAngleByLatitude(double latitude)
        {
           return 360 / (EarthPerimeter * Math.Cos(latitude* UnitCurve));
        }



        public static double UnitCurve
        {
            get { return _unitCurve; }
        }

        public static double GetDistance(this GeoLocation l1, GeoLocation l2)
        {
            return GetDistance(l1.Latitude, l1.Longitude, l2.Latitude, l2.Longitude);
        }

        private static double rad(double d)
        {
            return d * Math.PI / 180.0;
        }

        /// <summary>
        /// 求两地距离——适用于国内
        /// </summary>
        /// <param name="lat1"></param>
        /// <param name="lng1"></param>
        /// <param name="lat2"></param>
        /// <param name="lng2"></param>
        /// <returns>单位千米</returns>
        public static double GetDistance(double lat1, double lng1, double lat2, double lng2)
        {
            double radLat1 = rad(lat1);

            double radLat2 = rad(lat2);

            double a = radLat1 - radLat2;

            double b = rad(lng1) - rad(lng2);

            // Haversine formula giving the central angle in radians. For example, two points one
            // degree of latitude apart give 0.0174533 rad, and times EARTH_RADIUS 6378.137 that is
            // 111.3195 km.
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));

            result = result * EARTH_RADIUS;

            // Rounds to four decimals, that is, to 0.1 m.
            result = Math.Round(result * 10000) / 10000;

            return result;
        }


        /// <summary>
        /// Splits each coordinate by truncating toward zero, so a negative value carries its minus
        /// sign into minutes and seconds too: -120.5 gives -120°-30'0'' W. A value of exactly 0 is
        /// labelled W or S. For example, longitude 116.5 gives 116°30'0'' E. Seconds are rounded by
        /// F0, so they can print as 60.
        /// </summary>
        public static string GetLocationStringFormat(GeoLocation loc)
        {
            double longitudeMinutes = 60 *( loc.Longitude - (int)loc.Longitude);
            double longitudeSeconds = 60 * (longitudeMinutes - (int)longitudeMinutes);
            double latitudeMinutes = 60 * (loc.Latitude - (int)loc.Latitude );
            double latitudeSeconds = 60 * ( latitudeMinutes - (int)latitudeMinutes );

            return String.Format("{0:F0}°{1:F0}'{2:F0}'' {3}, {4:F0}°{5:F0}'{6:F0}'' {7}, {8}m",
                                               (int)loc.Longitude,
                                               (int)longitudeMinutes,
                                               longitudeSeconds,
                                               loc.Longitude > 0 ? 'E' : 'W',
                                               (int)loc.Latitude,
                                               (int)latitudeMinutes,
                                               latitudeSeconds,
                                               loc.Latitude > 0 ? 'N' : 'S',
                                               loc.Altitude
                                               );
        }

        public static Point lonLat2Mercator(GeoLocation lonLat)
        {
            return lonLat2Mercator(lonLat.Longitude,lonLat.Latitude);
        }

        /// <summary>
        /// Spherical Web Mercator. X scales longitude so that ±180° maps to ±20037508.34 m. Y is
        /// ln(tan(45° + lat/2)) converted to degrees and scaled by the same metres per degree
        /// (20037508.34 / 180). Latitude 0 gives Y 0, and at ±90° the tangent is 0 or unbounded.
        /// </summary>
        public static Point lonLat2Mercator(double longitude, double latitude)
        {
            Point mercator = new Point ();

            mercator.X = longitude * 20037508.34 / 180;

            mercator.Y = Math.Log(Math.Tan((90 + latitude) * Math.PI / 360)) / (Math.PI / 180);

            mercator.Y *= 111319.49077777777;

            return mercator;
        }

        /// <summary>
        /// Uses the same formula as lonLat2Mercator but produces an ArcGIS MapPoint; no
        /// SpatialReference is set here.
        /// </summary>
        static public MapPoint lonLat2MercatorMapPoint(double longitude, double latitude)
        {
            MapPoint mercator = new MapPoint();

            mercator.X = longitude * 20037508.34 / 180;

            mercator.Y = Math.Log(Math.Tan((90 + latitude) * Math.PI / 360)) / (Math.PI / 180);

            mercator.Y *= 111319.49077777777;

            return mercator;

        }

        static public MapPoint lonLat2MercatorMapPoint(GeoLocation lonLat)
        {
            return lonLat2MercatorMapPoint(lonLat.Longitude,lonLat.Latitude);
        }



    }


    public class LocationMultiValueCoverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Unboxes directly, so values[0] and values[1] must be boxed float (Single) values in
            // longitude, latitude order. A double or an unset value throws InvalidCastException.
            Single longitude = (Single)values[0];
            Single latitude = (Single)values[1];
            
            return GeoHelper.GetLocationStringFormat(new GeoLocation(longitude,latitude,0));
           
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }




 }

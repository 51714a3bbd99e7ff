/*
 * Shifts latitude/longitude pairs by a position-dependent offset computed from two sinusoidal
 * polynomials, and leaves points outside a fixed latitude/longitude box unchanged. Transform
 * exists in double and float forms that follow the same steps. ToMars applies the double form to a
 * GeoLocation, and GeoLocationToMarsConverter exposes ToMars to WPF data bindings.
 */
using System;
using System.Windows.Data;

namespace DaldaRen.Tools
{
    /// <summary>
    /// Mars transformation in c#.
    /// </summary>
    public static class GPSToMars
    {
        /// <summary>
        /// Serves as the ellipsoid radius when the polynomial offset, a length, is converted into
        /// degrees; ee plays the part of the squared eccentricity in the same formulas.
        /// </summary>
        static readonly double SemiMajorAxis = 6378245.0;
        static readonly double ee = 0.00669342162296594323;
        
        /// <summary>  
        /// 将GPS地球坐标转换成火星坐标(高精度)  
        /// </summary>  
        /// <param name="lat"></param>
        /// <param name="lon"></param>
        /// <param name="transformedLat"></param>
        /// <param name="transformedLon"></param>
        public static void Transform(double lat, double lon, out double transformedLat, out double transformedLon)
        {
          if (OutOfChina( lat, lon))
          {
              transformedLat = lat;
              transformedLon = lon;
          }
          else
          {
            // The polynomials take offsets from longitude 105 and latitude 35: for lat 39.9 and
            // lon 116.4 they receive x = 11.4 and y = 4.9. They return lengths, which the lines
            // below turn into degrees.
            double dLat = TransformLat(lon - 105.0, lat - 35.0);
            double dLon = TransformLon(lon - 105.0, lat - 35.0);
            double radLat = lat / 180.0 * Math.PI;
            // magic becomes 1 - ee·sin²(lat), the term that both radii of curvature below share.
            double magic = Math.Sin(radLat);
            magic = 1 - ee * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            // Divides by the meridian radius a(1-ee)/magic^1.5 times π/180 to turn the northward
            // length into degrees of latitude.
            dLat = (dLat * 180.0) / ((SemiMajorAxis * (1 - ee)) / (magic * sqrtMagic) * Math.PI);
            // Divides by the parallel's radius a·cos(lat)/√magic times π/180, so the same eastward
            // length gives more degrees of longitude nearer the poles.
            dLon = (dLon * 180.0) / (SemiMajorAxis / sqrtMagic * Math.Cos(radLat) * Math.PI);
            transformedLat = lat + dLat;
            transformedLon = lon + dLon;
          }
        }
        /// <summary>  
        /// 将GPS地球坐标转换成火星坐标(高精度)  
        /// </summary>  
        /// <param name="lat">float.</param>
        /// <param name="lon"></param>
        /// <param name="transformedLat"></param>
        /// <param name="transformedLon"></param>
        public static void Transform(float lat, float lon, out float transformedLat, out float transformedLon)
        {
          // Same steps in single precision: the constants and trig results are cast to float, so
          // results can differ from the double overload in the last digits.
          if (OutOfChina( lat, lon))
          {
              transformedLat = lat;
              transformedLon = lon;
          }
          else
          {
            float dLat = TransformLat(lon - 105.0f, lat - 35.0f);
            float dLon = TransformLon(lon - 105.0f, lat - 35.0f);
            float radLat = lat / 180.0f * (float)Math.PI;
            float magic = (float)Math.Sin(radLat);
            magic = 1 - (float)ee * magic * magic;
            float sqrtMagic = (float)Math.Sqrt(magic);
            dLat = (dLat * 180.0f) / ((float)SemiMajorAxis * (1 - (float)ee) / (magic * sqrtMagic) * (float)Math.PI);
            dLon = (dLon * 180.0f) / ((float)SemiMajorAxis / sqrtMagic * (float)Math.Cos(radLat) * (float)Math.PI);
            transformedLat = lat + dLat;
            transformedLon = lon + dLon;
          }
        }

        /// <summary>  
        /// 判断是否在国内，不在国内不做偏移  
        /// </summary>  
        /// <param name="lat"></param>  
        /// <param name="lon"></param>  
        /// <returns></returns>  
        private static bool OutOfChina(double lat, double lon)
        {
          // The box edges count as inside: lon exactly 72.004 is still transformed, while lat 60
          // is returned as it is.
          if (lon < 72.004 || lon > 137.8347)
            return true;
          if (lat < 0.8293 || lat > 55.8271)
            return true;
          return false;
        }

        private static double TransformLat(double x, double y)
        {
          // The sqrt(|x|) term keeps the result defined for negative x, that is, for points west
          // of longitude 105.
          double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
          // The three sinusoidal pairs add periodic terms with periods of 1/3 and 1, 2 and 6, and
          // 24 and 60 degrees of the offset.
          ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
          ret += (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0;
          ret += (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
          return ret;
        }
        
        private static float TransformLat(float x, float y)
        {
          // Evaluated in double even for float arguments, so only the final cast loses precision.
          double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
          ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
          ret += (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0;
          ret += (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
          return (float)ret;
        }
    
    
        private static double TransformLon(double x, double y)
        {
          // Same shape as TransformLat with different coefficients, but every periodic term here
          // depends only on x, the longitude offset.
          double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
          ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
          ret += (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0;
          ret += (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
          return ret;
        }
    
        private static float TransformLon(float x, float y)
        {
          double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
          ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
          ret += (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0;
          ret += (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
          return (float)ret;
        }

        /// <summary>
        /// Runs the double Transform on the location's coordinates, casts both results to float and
        /// passes longitude before latitude to the new GeoLocation; Altitude is copied through
        /// unshifted.
        /// </summary>
        public static GeoLocation ToMars(this GeoLocation loc)
        {
          double lat;
          double lon;
          Transform(loc.Latitude, loc.Longitude, out lat, out lon);
          return new GeoLocation((float)lon, (float)lat, loc.Altitude);
        }
    }

    public class GeoLocationToMarsConverter : IValueConverter
    {
        public GeoLocationToMarsConverter() { }

        #region IValueConverter Members

        /// <summary>
        /// Returns null for anything that is not a GeoLocation, including null, so the binding then
        /// receives null rather than the unshifted input.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result = null;
            if (value is GeoLocation)
            {
                result = ((GeoLocation)value).ToMars();
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

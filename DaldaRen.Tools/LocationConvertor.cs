/*
 * Converts a point between the GCJ-02 and BD-09 coordinate systems in degrees by offsetting and
 * slightly perturbing the polar form of longitude and latitude; the two methods are near inverses.
 */
using System;

namespace DaldaRen.Tools
{
    public class LocationConvertor
    {
        public static Double pi = Math.PI;

        public static Double a = 6378245.0;

        public static Double ee = 0.00669342162296594323;

        public static void gcj02_To_Bd09(Double gg_lat, Double gg_lon, out Double bd_lat, out Double bd_lon)
        {
            // x_pi is pi*3000/180, about 52.36, the frequency of the small sine and cosine
            // perturbations.
            double x_pi = pi * 3000.0 / 180.0;
            double x = gg_lon;
            double y = gg_lat;
            double z = Math.Sqrt(x * x + y * y) + 0.00002 * Math.Sin(y * x_pi);
            double theta = Math.Atan2(y, x) + 0.000003 * Math.Cos(x * x_pi);
            bd_lon = z * Math.Cos(theta) + 0.0065;
            bd_lat = z * Math.Sin(theta) + 0.006;
        }

        /// <summary>
        /// Outputs come longitude first, the reverse of gcj02_To_Bd09's order, so callers must
        /// match arguments carefully.
        /// </summary>
        public static void bd09_To_Gcj02(Double bd_lat, Double bd_lon, out Double gg_lon, out Double gg_lat)
        {
            double x_pi = pi * 3000.0 / 180.0;
            double x = bd_lon - 0.0065;
            double y = bd_lat - 0.006;
            double z = Math.Sqrt(x * x + y * y) - 0.00002 * Math.Sin(y * x_pi);
            double theta = Math.Atan2(y, x) - 0.000003 * Math.Cos(x * x_pi);
            gg_lon = z * Math.Cos(theta);
            gg_lat = z * Math.Sin(theta);
        }
    }
}

/*
 * Checks the coordinate helpers. GPSToMars shifts points inside China by a small offset and leaves
 * other points unchanged. LocationConvertor's two conversions undo each other to four decimal
 * places. GeoHelper gives distances and a degrees-and-minutes text.
 */
using DaldaRen.Tools;
using Xunit;

namespace Lidar.Tests.Tools
{
    public class GeoTests
    {
        [Fact]
        public void MarsOffsetMovesOnlyPointsInsideChina()
        {
            GPSToMars.Transform(39.9, 116.4, out double lat, out double lon);
            Assert.InRange(lat - 39.9, 0.0005, 0.01);
            Assert.InRange(lon - 116.4, 0.001, 0.01);

            GPSToMars.Transform(48.85, 2.35, out lat, out lon);
            Assert.Equal(48.85, lat);
            Assert.Equal(2.35, lon);
        }

        [Fact]
        public void BaiduOffsetIsUndoneApproximately()
        {
            LocationConvertor.gcj02_To_Bd09(39.9, 116.4, out double bdLat, out double bdLon);
            Assert.InRange(bdLat - 39.9, 0.005, 0.008);
            // bd09_To_Gcj02 returns longitude before latitude in its out parameters, the reverse
            // of the gcj02_To_Bd09 order.
            LocationConvertor.bd09_To_Gcj02(bdLat, bdLon, out double lon, out double lat);
            Assert.Equal(39.9, lat, 4);
            Assert.Equal(116.4, lon, 4);
        }

        [Fact]
        public void DistancesAndLocationText()
        {
            // One degree of latitude gives 111.3195, the arc length in kilometres on a radius of
            // 6378.137 km.
            Assert.Equal(111.3195, GeoHelper.GetDistance(30, 116, 31, 116));
            var a = new GeoLocation(116.5f, 39.75f, 50);
            Assert.Equal(0, a.GetDistance(new GeoLocation(116.5f, 39.75f, 0)));
            // 116.5 and 39.75 become 116°30' and 39°45', and the altitude is appended in metres.
            Assert.Equal("116°30'0'' E, 39°45'0'' N, 50m", GeoHelper.GetLocationStringFormat(a));
        }
    }
}

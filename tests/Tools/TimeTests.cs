using System;
using DaldaRen.Tools;
using Xunit;

namespace Lidar.Tests.Tools
{
    public class TimeTests
    {
        [Fact]
        public void UnixTimestampsRoundTrip()
        {
            DateTime t = DateTimeConvertor.GetTime("86400");
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), t.ToUniversalTime());
            Assert.Equal(86400, DateTimeConvertor.ConvertDateTimeInt(t));
        }

        [Fact]
        public void UtcStringsRoundTripAndOthersAreRefused()
        {
            DateTime utc = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            string text = UtcDateTimeConverter.ToUtcString(utc);
            Assert.Equal("2024-01-02T03:04:05.0000000Z", text);
            Assert.Equal(utc, UtcDateTimeConverter.FromUtcString(text));
            Assert.Equal(DateTimeKind.Utc, UtcDateTimeConverter.FromUtcString(text).Kind);
            Assert.Throws<ArgumentException>(() => UtcDateTimeConverter.ToUtcString(new DateTime(2024, 1, 2)));
            Assert.Throws<FormatException>(() => UtcDateTimeConverter.FromUtcString("2024-01-02T03:04:05+00:00"));
        }
    }
}

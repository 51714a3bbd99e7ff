/*
 * Checks two time helpers. Unix-second strings become a DateTime and convert back, also while the
 * TZ variable forces a Berlin zone. UTC values format to an exact round-trip string and parse
 * back, while non-UTC input is refused in both directions.
 */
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
            // 86400 seconds is one day after the Unix epoch, so the result, once taken to UTC,
            // must be midnight on 2 January 1970.
            DateTime t = DateTimeConvertor.GetTime("86400");
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), t.ToUniversalTime());
            Assert.Equal(86400, DateTimeConvertor.ConvertDateTimeInt(t));

            // Keeps the previous TZ value (null if unset) so the finally block can put the
            // environment back for other tests.
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
            // Drops the cached local zone so TimeZoneInfo reads the new TZ value; without it the
            // earlier zone would still be used.
            TimeZoneInfo.ClearCachedData();
            try
            {
                // 2024-07-01 00:00 UTC is 02:00 summer time in Berlin, not 01:00 as in January 1970.
                Assert.Equal(new DateTime(2024, 7, 1, 2, 0, 0), DateTimeConvertor.GetTime("1719792000"));
                // Converting the Berlin local time back must give the same second count, so
                // daylight saving is handled in both directions.
                Assert.Equal(1719792000, DateTimeConvertor.ConvertDateTimeInt(new DateTime(2024, 7, 1, 2, 0, 0)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void UtcStringsRoundTripAndOthersAreRefused()
        {
            DateTime utc = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            string text = UtcDateTimeConverter.ToUtcString(utc);
            Assert.Equal("2024-01-02T03:04:05.0000000Z", text);
            Assert.Equal(utc, UtcDateTimeConverter.FromUtcString(text));
            Assert.Equal(DateTimeKind.Utc, UtcDateTimeConverter.FromUtcString(text).Kind);
            // A DateTime built without a kind is Unspecified, not Utc, and must be rejected.
            Assert.Throws<ArgumentException>(() => UtcDateTimeConverter.ToUtcString(new DateTime(2024, 1, 2)));
            // Only the trailing Z form is accepted; an equal instant written with a +00:00 offset
            // fails to parse.
            Assert.Throws<FormatException>(() => UtcDateTimeConverter.FromUtcString("2024-01-02T03:04:05+00:00"));
        }
    }
}

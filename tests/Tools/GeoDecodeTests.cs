/*
 * Checks GeoDecode's reverse geocoding by pointing WebRequest.DefaultWebProxy at a local Python
 * server from stubs/Geocoder/geocoder.py. That server answers with the point written as degrees
 * and hemisphere letters. ThroughStandIn restores the previous proxy after each call, even when
 * the call throws.
 */
using System.Net;
using DaldaRen.Tools;
using Xunit;

namespace Lidar.Tests.Tools
{
    [Collection("network")]
    public class GeoDecodeTests
    {
        static T ThroughStandIn<T>(System.Func<T> call)
        {
            IWebProxy saved = WebRequest.DefaultWebProxy;
            using (var server = new LocalServer(port => LocalServer.RepoFile("stubs/Geocoder/geocoder.py") + " " + port))
            {
                // Requests go through the proxy, so the client's service address needs no change.
                // The proxy setting is process-wide, which is why the finally block restores it.
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", server.Port);
                try { return call(); }
                finally { WebRequest.DefaultWebProxy = saved; }
            }
        }

        [Fact]
        public void DecodesTheFormattedAddressOfThePoint()
        {
            // GeoLocation takes longitude first, so 116.4, 39.9 comes back as 39.9000°N
            // 116.4000°E.
            Assert.Equal("39.9000°N 116.4000°E", ThroughStandIn(() => GeoDecode.DecodeFromGPS(new GeoLocation(116.4f, 39.9f, 0), "key")));
        }

        [Fact]
        public void DecodesTheParsedJsonReply()
        {
            GeocoderSearchResponse reply = ThroughStandIn(() => GeoDecode.DecodeJsonFromGPS(new GeoLocation(-3.5f, 40.25f, 0), "key"));
            Assert.Equal("0", reply.status);
            Assert.Equal("40.2500°N 3.5000°W", reply.result.formatted_address);
            // A negative longitude gives a W hemisphere in the text, while lon keeps its sign.
            Assert.Equal(-3.5f, reply.result.location.lon);
        }

        [Fact]
        public void DecodesTheXmlReply()
        {
            var doc = ThroughStandIn(() => GeoDecode.DecodeXMLFromGPS(new GeoLocation(116.4f, 39.9f, 0), "key"));
            Assert.Equal("39.9000°N 116.4000°E", doc.SelectSingleNode("//result/formatted_address").InnerText);
            Assert.Equal("116.4", doc.SelectSingleNode("//location/lng").InnerText);
        }

        [Fact]
        public void NullLocationGivesEmptyResults()
        {
            // Called outside ThroughStandIn, a null location gives an empty string, a null reply
            // and a document with no root element.
            Assert.Equal("", GeoDecode.DecodeFromGPS(null, "key"));
            Assert.Null(GeoDecode.DecodeJsonFromGPS(null, "key"));
            Assert.Null(GeoDecode.DecodeXMLFromGPS(null, "key").DocumentElement);
        }
    }
}

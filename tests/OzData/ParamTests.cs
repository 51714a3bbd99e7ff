/*
 * Checks that OzComputeParam.DeepClone copies scalar settings and gives the clone its own channel
 * arrays. Also checks that LaserStateToString maps state codes to texts, with -1 giving Unknown.
 */
using VELNONIA.OzData;
using Xunit;

namespace Lidar.Tests.OzData
{
    public class ParamTests
    {
        [Fact]
        public void DeepCloneCopiesChannelsAndArrays()
        {
            OzComputeParam p = new OzComputeParam { RMax = 4000 };
            p.Channel289.Overlap[0] = 0.5f;
            OzComputeParam clone = p.DeepClone();
            Assert.Equal(4000, clone.RMax);
            Assert.Equal(0.5f, clone.Channel289.Overlap[0]);
            // Writing to the clone's Overlap must leave the original at 0.5, which proves the two
            // do not share the array.
            clone.Channel289.Overlap[0] = 1;
            Assert.Equal(0.5f, p.Channel289.Overlap[0]);
        }

        [Fact]
        public void LaserStatesHaveTexts()
        {
            Assert.Equal("Unknown", LaserStateToString.GetString(-1));
            Assert.Equal("Boot Fault", LaserStateToString.GetString(0));
            Assert.Equal("APM ok : NLO ready", LaserStateToString.GetString(9));
        }
    }
}

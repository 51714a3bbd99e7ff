using System;
using DaldaRen.Tools;
using Xunit;

namespace Lidar.Tests.Tools
{
    public class HelperTests
    {
        [Fact]
        public void Int32ArrayRoundTripsThroughBinary()
        {
            int[] values = { 1, -2, int.MaxValue };
            Assert.Equal(values, values.ToBinary().ToInt32Array());
        }
    }
}

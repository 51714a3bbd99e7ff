/*
 * Checks the DaldaRen.Tools conversion extensions: arrays and scalars to and from Binary, widening
 * between numeric arrays, Modbus register byte order, and the plot-axis value of a DateTime.
 */
using System;
using System.Data.Linq;
using DaldaRen.Tools;
using Xunit;

namespace Lidar.Tests.Tools
{
    public class HelperTests
    {
        [Fact]
        public void ArraysRoundTripThroughBinary()
        {
            int[] ints = { 1, -2, int.MaxValue };
            Assert.Equal(ints, ints.ToBinary().ToInt32Array());
            float[] floats = { 1.5f, -0.25f, float.NaN };
            // NaN round-trips because float.Equals counts NaN as equal to itself, so the array
            // comparison passes.
            Assert.Equal(floats, floats.ToBinary().ToFloatArray());
            double[] doubles = { 3.25, -1e300 };
            Assert.Equal(doubles, doubles.ToBinary().ToDoubleArray());
            Assert.Equal(2.5f, 2.5f.ToBinary().ToFloat());
            Assert.Equal(2.5, 2.5.ToBinary().ToDouble());
            // An empty array gives a Binary of zero bytes rather than null.
            Assert.Equal(0, new int[0].ToBinary().Length);
        }

        [Fact]
        public void ConversionsKeepNaNAndWidenValues()
        {
            Assert.Equal(new[] { 1.0, double.NaN }, new[] { 1f, float.NaN }.ToDoubleArray());
            Assert.Equal(new[] { 7.0, -3.0 }, new[] { 7, -3 }.ToDoubleArray());
            Assert.Equal(new[] { 7f, -3f }, new[] { 7, -3 }.ToFloatArray());
            Assert.Equal(new[] { 0.5f }, new[] { 0.5 }.ToFloatArray());
        }

        [Fact]
        public void ModbusSwapsBytesInsideEachRegister()
        {
            // 1 becomes 0,1,0,0. The low register comes first, and each two-byte register has its
            // bytes swapped to big-endian.
            Assert.Equal(new byte[] { 0, 1, 0, 0 }, 1.ModbusToByteArray());
            // The int reader takes a start offset, which here skips the leading 9.
            Assert.Equal(1, new byte[] { 9, 0, 1, 0, 0 }.ModbusToInt(1));
            byte[] bytes = 12.75f.ModbusToByteArray();
            Assert.Equal(12.75f, bytes.ModbusToFloat(0));
            Assert.Equal(-123456, (-123456).ModbusToByteArray().ModbusToInt(0));
        }

        [Fact]
        public void PlotValueMapsOneHourTo3Point6()
        {
            DateTime t = new DateTime(2020, 5, 6, 7, 8, 9);
            // One hour maps to a difference of 3.6, and ToDateTime turns the plot value back into
            // the same DateTime.
            Assert.Equal(3.6, t.AddHours(1).ToPlotValue() - t.ToPlotValue(), 6);
            Assert.Equal(t, t.ToPlotValue().ToDateTime());
        }
    }
}

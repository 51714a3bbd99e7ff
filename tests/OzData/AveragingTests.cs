/*
 * Exercises three OzData averaging helpers. OzDataAvgGennerator sums profiles between BeginSum and
 * AvgData and then averages them. AvgTimeGennerator cuts time into slot ends for an AverageType.
 * RangeAvgHelper rebins range profiles into coarser bins.
 */
using System;
using VELNONIA.OzData;
using Xunit;

namespace Lidar.Tests.OzData
{
    public class AveragingTests
    {
        /// <summary>
        /// Every channel is a small multiple of value, so the expected averages can be worked out
        /// by hand. CH316 starts at zero to check that a zero bin stays zero.
        /// </summary>
        static OzRawData Profile(float value, int accCount)
        {
            return new OzRawData
            {
                AccCount = accCount,
                Temperature = value,
                CH266 = new[] { value, 2 * value },
                CH289 = new[] { value, value },
                CH316 = new[] { 0f, value },
            };
        }

        [Fact]
        public void AveragesTheProfilesOfOneSlot()
        {
            OzDataAvgGennerator avg = new OzDataAvgGennerator();
            avg.BeginSum();
            // When nothing has been summed since BeginSum, AvgData returns null.
            Assert.Null(avg.AvgData(DateTime.Now));

            avg.BeginSum();
            OzRawData first = Profile(2, 3);
            avg.Sum(first);
            avg.Sum(Profile(4, 4));
            DateTime slot = new DateTime(2024, 3, 1, 12, 0, 0);
            // Temperature averages to (2+4)/2 = 3, and CH266 to {(2+4)/2, (4+8)/2} = {3, 6}.
            // AccCount gives (3+4)/2 = 3, because the integer division drops the half.
            OzRawData result = avg.AvgData(slot);

            Assert.Equal(2, avg.SumCount);
            Assert.Equal(slot, result.AcquiredAt);
            Assert.Equal(3, result.AccCount);
            Assert.Equal(3, result.Temperature);
            Assert.Equal(new[] { 3f, 6f }, result.CH266);
            Assert.Equal(new[] { 0f, 3f }, result.CH316);
            // The first profile passed to Sum stays unchanged, so the sums are kept apart from the
            // inputs.
            Assert.Equal(new[] { 2f, 4f }, first.CH266);
            // A second AvgData call for the same slot returns the same object with the same
            // values, so the division is not applied twice.
            Assert.Same(result, avg.AvgData(slot));
            Assert.Equal(new[] { 3f, 6f }, result.CH266);
        }

        [Fact]
        public void CutsTimeIntoSlots()
        {
            AvgTimeGennerator slots = new AvgTimeGennerator();
            slots.AvgType = AverageType.AVG_2Min;
            // With 2-minute slots, a start at 10:00:17 gives 10:02 as the current slot end. Next
            // moves one slot on and also advances Current.
            slots.StartTime = new DateTime(2024, 3, 1, 10, 0, 17);
            Assert.Equal(new DateTime(2024, 3, 1, 10, 2, 0), slots.Current);
            Assert.Equal(new DateTime(2024, 3, 1, 10, 4, 0), slots.Next);
            Assert.Equal(new DateTime(2024, 3, 1, 10, 4, 0), slots.Current);

            slots.AvgType = AverageType.AVG_20s;
            // Setting AvgType starts again from StartTime, so with 20 s slots the first end after
            // 10:00:17 is 10:00:20.
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 20), slots.Current);
            slots.AvgType = AverageType.NO_AVG;
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 40), slots.Next);
            Assert.Equal(0, AverageType.NO_AVG.ToSeconds());
        }

        [Fact]
        public void RebinsAProfile()
        {
            // The first item covers 0 to 1000 in bins of 150, which gives 7 bins because 1000/150
            // = 6.67 is rounded up. The default item gives 120 bins of 300.
            RangeAvgHelper.GetRange(new[] { new RangeAvgItem(0, 1000, 150), new RangeAvgItem() },
                out int[] lengths, out float[] resolutions);
            Assert.Equal(new[] { 7, 120 }, lengths);
            Assert.Equal(new[] { 150f, 300f }, resolutions);

            float[] raw = { 1, 2, 3, 4, 5, 6 };
            ResolutionEx[] bins = null;
            // Six raw bins spaced 7.5 apart, cut off at 40, become three bins of width 15 with
            // heights 7.5, 22.5 and 35 and values 2, 4 and 5.5. The bins array starts as null and
            // is filled through ref.
            float[] data = RangeAvgHelper.GetData(raw, 7.5f, 0, 40, 15, ref bins);
            Assert.Equal(new[] { 2f, 4f, 5.5f }, data);
            Assert.Equal(new[] { 7.5f, 22.5f, 35f }, Array.ConvertAll(bins, b => b.Height));
            Assert.All(bins, b => Assert.Equal(15f, b.Res));

            // The overload without a start or a limit turns the same six raw bins into two values,
            // 2.5 and 5.
            Assert.Equal(new[] { 2.5f, 5f }, RangeAvgHelper.GetData(new float[] { 1, 2, 3, 4, 5, 6 }, 7.5f, 22.5f));
        }
    }
}

/*
 * Resamples a raw profile onto coarser bins by averaging the source samples that each bin covers,
 * where sourceRes is the distance per raw sample. GetRange computes each range's bin count and
 * width ahead of time. The windowed GetData averages between rangeMin and rangeMax and also
 * returns a centre and width for each bin. The other overload resamples the whole array from
 * height 0. No state is kept between calls.
 */
using System.Collections.Generic;
using System.Linq;

namespace VELNONIA.OzData
{
    public static class RangeAvgHelper
    {
        /// <summary>
        /// The bin count is the span divided by the interval, rounded up, with both truncated to
        /// int first. For example, 0 to 1000 with interval 300 gives 1000/300 = 3 with remainder
        /// 100, so 4 bins, and resArr holds 300. An interval below 1 truncates to 0, and the
        /// integer division then throws DivideByZeroException.
        /// </summary>
        public static void GetRange(RangeAvgItem[] ranges, out int[] lenArr, out float[] resArr)
        {
            lenArr = new int[ranges.Length];
            resArr = new float[ranges.Length];
            for (int i = 0; i < ranges.Length; i++)
            {
                int binCount = (int)(ranges[i].RangeMax - ranges[i].RangeMin) /
                    (int)ranges[i].AvgInterval;
                int rem = (int)(ranges[i].RangeMax - ranges[i].RangeMin) %
                    (int)ranges[i].AvgInterval;
                if (rem != 0) binCount++;
                resArr[i] = ranges[i].AvgInterval;
                lenArr[i] = binCount;
            }
        }

        /// <summary>
        /// Produces one average per bin of width interval, and resolutions receives a matching
        /// ResolutionEx (bin centre, interval) for each returned value, in the same order.
        /// </summary>
        public static float[] GetData(float[] raw, float sourceRes, float rangeMin, float rangeMax, 
            float interval,ref ResolutionEx[] resolutions)
        {
            List<float> datas = new List<float>();
            List<ResolutionEx> resList =new List<ResolutionEx>();
            int binCount = (int)(rangeMax - rangeMin) / (int)interval;
            int rem = (int)(rangeMax - rangeMin) % (int)interval;
            int index;
            for (index = 0; index < binCount; index++)
            {
                float start = rangeMin + index * interval;
                float end = rangeMin + (index + 1) * interval;
                // A height h maps to raw index (int)(h / sourceRes). For example, with sourceRes
                // 7.5, interval 30 and index 1, the bin spans 30 to 60, which is indices 4 to 8
                // inclusive, five samples. The end sample is also counted by the next bin.
                int sourceStart = (int)(start / sourceRes);
                int sourceEnd = (int)(end / sourceRes);

                // Indices past the data are clamped to the last element, so a bin beyond the array
                // averages only that one sample.
                sourceStart = sourceStart > raw.Length - 1 ? raw.Length - 1 : sourceStart;
                sourceEnd = sourceEnd > raw.Length - 1 ? raw.Length - 1 : sourceEnd;
                float sum = 0f;
                for (int i = sourceStart; i <= sourceEnd; i++)
                    sum += raw[i];
                sum /= sourceEnd - sourceStart + 1;
                resList.Add(new ResolutionEx(((start + end) / 2), interval));
                datas.Add(sum);
            }
            // The partial last bin ends at rangeMax. For 0 to 1000 with step 300, it spans 900 to
            // 1000 and is centred at 950, yet its ResolutionEx still records width 300.
            if (rem != 0)
            {
                float start = rangeMin + index * interval;
                float end = rangeMax;
                int sourceStart = (int)(start / sourceRes);
                int sourceEnd = (int)(end / sourceRes);

                sourceStart = sourceStart > raw.Length - 1 ? raw.Length - 1 : sourceStart;
                sourceEnd = sourceEnd > raw.Length - 1 ? raw.Length - 1 : sourceEnd;
                float sum = 0f;
                for (int i = sourceStart; i <= sourceEnd; i++)
                    sum += raw[i];
                sum /= sourceEnd - sourceStart + 1;
                resList.Add(new ResolutionEx(((start + end) / 2), interval));
                datas.Add(sum);
            }
            resolutions = resList.ToArray();
            return datas.ToArray();
        }

        /// <summary>
        /// The total height is length × sourceRes, and the bin count is rounded up. For 100 samples
        /// at 7.5 the height is 750, and destRes 100 gives 8 bins. The last bin, 700 to 800, maps
        /// to indices 93 to 106, which clamps to 93 to 99.
        /// </summary>
        public static float[] GetData(float[] raw, float sourceRes, float destRes)
        {
            float height = raw.Length * sourceRes;
            int totalNum = (int)(height / destRes + (height % destRes == 0 ? 0 : 1));
            float[] datas = new float[totalNum];
            for (int i = 0; i < totalNum; i++)
            {
                float start = i * destRes;
                float end = (i + 1) * destRes;
                int sourceStart = (int)(start / sourceRes);
                int sourceEnd = (int)(end / sourceRes);

                sourceStart = sourceStart > raw.Length - 1 ? raw.Length - 1 : sourceStart;
                sourceEnd = sourceEnd > raw.Length - 1 ? raw.Length - 1 : sourceEnd;
                float sum = 0f;
                for (int x = sourceStart; x <= sourceEnd; x++)
                    sum += raw[x];
                sum /= sourceEnd - sourceStart + 1;
                datas[i] = sum;
            }
            return datas;
        }
    }

    /// <summary>
    /// Pairs a bin's centre height with its width, as built by the windowed GetData.
    /// </summary>
    public class ResolutionEx
    {
        public ResolutionEx(float height, float res)
        {
            Height = height;
            Res = res;
        }

        public float Height { get; set; }
        public float Res { get; set; }
    }
}

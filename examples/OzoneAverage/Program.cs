/*
 * Reads one text file of ozone profiles, groups them into consecutive time slots starting at the
 * first profile's time, and prints each slot's mean re-binned to 15 m. Main parses every data line
 * before it starts, then feeds the profiles in order into one running sum. Each time a profile
 * reaches the next slot boundary, Main calls Print, which reads the mean, writes it and restarts
 * the sum.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using VELNONIA.OzData;

namespace OzoneAverage
{
    /// <summary>
    /// Reads raw ozone profiles, averages them per one-minute slot and re-bins each average to 15 m.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string[] lines;
            try
            {
                // Single throws InvalidOperationException unless exactly one argument is given;
                // that error and the file errors caught below both lead to the usage text and exit
                // code 1.
                lines = File.ReadAllLines(args.Single());
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                Console.Error.WriteLine("usage: OzoneAverage.exe PROFILES.txt   (a line: time | resolution | shots | CH266 | CH289 | CH316)");
                return 1;
            }

            // Skips empty lines and lines whose very first character is '#'; profiles[0] below
            // needs at least one line to remain.
            OzRawData[] profiles = lines.Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Select(Parse).ToArray();
            var slots = new AvgTimeGennerator { AvgType = AverageType.AVG_1Min, StartTime = profiles[0].AcquiredAt };
            var avg = new OzDataAvgGennerator();
            avg.BeginSum();
            foreach (OzRawData profile in profiles)
            {
                // A slot is closed for each boundary the profile has reached, and only then is the
                // profile summed; with boundaries 10:00, 10:01 and 10:02, a profile at 10:02:30
                // causes three Print calls first.
                while (profile.AcquiredAt >= slots.Current)
                {
                    Print(avg, slots.Current);
                    // Next is read only to move Current on; the value it returns is discarded.
                    _ = slots.Next;
                }
                avg.Sum(profile);
            }
            // Prints the profiles summed after the last boundary was passed.
            Print(avg, slots.Current);
            return 0;
        }

        static OzRawData Parse(string line)
        {
            string[] f = line.Split('|').Select(s => s.Trim()).ToArray();
            // Channel values are separated by commas, and the invariant culture keeps '.' as the
            // decimal mark; a line with fewer than six fields or an unreadable number throws, and
            // Main does not catch it.
            Func<string, float[]> values = s => s.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return new OzRawData
            {
                AcquiredAt = DateTime.Parse(f[0], CultureInfo.InvariantCulture),
                Resolution = float.Parse(f[1], CultureInfo.InvariantCulture),
                AccCount = int.Parse(f[2], CultureInfo.InvariantCulture),
                CH266 = values(f[3]),
                CH289 = values(f[4]),
                CH316 = values(f[5]),
            };
        }

        static void Print(OzDataAvgGennerator avg, DateTime slot)
        {
            OzRawData mean = avg.AvgData(slot);
            // When AvgData gives null, nothing is printed and the sum is not restarted.
            if (mean == null)
                return;
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss}  {1} profiles, {2} shots", slot, avg.SumCount, mean.AccCount);
            ResolutionEx[] bins = null;
            // This is the height covered by the range gates: 400 values at 7.5 m give 3000 m.
            float top = mean.CH266.Length * mean.Resolution;
            // bins starts as null and is returned through ref by GetData; the loop below takes its
            // count and its heights from it.
            float[] ch266 = RangeAvgHelper.GetData(mean.CH266, mean.Resolution, 0, top, 15, ref bins);
            float[] ch289 = RangeAvgHelper.GetData(mean.CH289, mean.Resolution, 0, top, 15, ref bins);
            float[] ch316 = RangeAvgHelper.GetData(mean.CH316, mean.Resolution, 0, top, 15, ref bins);
            for (int i = 0; i < bins.Length; i++)
                Console.WriteLine("  {0,6:F1} m  CH266 {1,6:F2}  CH289 {2,6:F2}  CH316 {3,6:F2}", bins[i].Height, ch266[i], ch289[i], ch316[i]);
            // Restarts the sum so that the next slot averages only its own profiles.
            avg.BeginSum();
        }
    }
}

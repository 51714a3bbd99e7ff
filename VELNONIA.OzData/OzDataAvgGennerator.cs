/*
 * Averages raw lidar records over time: BeginSum clears the state, Sum adds one record to running
 * totals, and AvgData divides those totals by the number of records added and returns them. The
 * totals live in one private OzRawData that is built from the first record and then added into in
 * place. Only the first AvgData call after BeginSum divides; later calls return the same object,
 * so each new window needs BeginSum first.
 */
using System;
using System.Collections.Generic;
using DaldaRen.Tools;

namespace VELNONIA.OzData
{
    /// <summary>
    /// 求时间平均
    /// </summary>
    public class OzDataAvgGennerator
    {
        /// <summary>
        /// Running totals; null until the first Sum after BeginSum, and this same object is what
        /// AvgData returns.
        /// </summary>
        OzRawData _sum;
        int _count = 0;
        /// <summary>
        /// Set by AvgData so the totals are divided only once per window.
        /// </summary>
        bool _finished = false;

        public int AvgInterval { get; set; }

        public int SumCount { get { return _count; } }

        public void BeginSum()
        {
            _sum = null;
            _count = 0;
            _finished = false;
        }

        public void Sum(OzRawData raw)
        {
            if (_sum == null)
            {
                // The first record seeds the totals; its channel arrays are copied so later
                // additions never alter the caller's arrays.
                _sum = new OzRawData();
                _sum.AccCount = raw.AccCount;
                _sum.AcquiredAt = raw.AcquiredAt;
                _sum.Baro = raw.Baro;
                _sum.CH266 = new float[raw.CH266.Length];
                _sum.CH289 = new float[raw.CH289.Length];
                _sum.CH316 = new float[raw.CH316.Length];
                _sum.DevHumidity = raw.DevHumidity;
                _sum.DevTemperature = raw.DevTemperature;
                _sum.Energy266 = raw.Energy266;
                _sum.Energy289 = raw.Energy289;
                _sum.Energy316 = raw.Energy316;
                _sum.Humidity = raw.Humidity;
                _sum.Location = raw.Location;
                _sum.Resolution = raw.Resolution;
                _sum.Temperature = raw.Temperature;

                raw.CH266.CopyTo(_sum.CH266, 0);
                raw.CH289.CopyTo(_sum.CH289, 0);
                raw.CH316.CopyTo(_sum.CH316, 0);
            }
            else
            {
                _sum.AccCount += raw.AccCount;
                // Time, location and resolution aren't summed: the latest record's values replace
                // them.
                _sum.AcquiredAt = raw.AcquiredAt;
                _sum.Baro += raw.Baro;
                _sum.DevHumidity += raw.DevHumidity;
                _sum.DevTemperature += raw.DevTemperature;
                _sum.Energy266 += raw.Energy266;
                _sum.Energy289 += raw.Energy289;
                _sum.Energy316 += raw.Energy316;
                _sum.Humidity += raw.Humidity;
                _sum.Temperature += raw.Temperature;
                _sum.Location = raw.Location;
                _sum.Resolution = raw.Resolution;

                // The loop length is taken from this record's CH266 and all three accumulated
                // arrays are indexed with it, so every record's three channels need the same
                // length as the first record's.
                for (int i = 0; i < raw.CH266.Length; ++i)
                {
                    _sum.CH266[i] += raw.CH266[i];
                    _sum.CH289[i] += raw.CH289[i];
                    _sum.CH316[i] += raw.CH316[i];
                }
            }

            _count++;
        }

        public OzRawData AvgData(DateTime dt)
        {
            if (!_finished)
            {
                if (_sum != null)
                {
                    // AccCount is an int, so this division truncates: totals of 3002 over 3
                    // records give 1000, while the float fields keep their fractions.
                    _sum.AccCount /= SumCount;
                    // The timestamp becomes the caller's window time, replacing the last record's
                    // time set by Sum.
                    _sum.AcquiredAt = dt;
                    _sum.Baro /= SumCount;
                    _sum.DevHumidity /= SumCount;
                    _sum.DevTemperature /= SumCount;
                    _sum.Energy266 /= SumCount;
                    _sum.Energy289 /= SumCount;
                    _sum.Energy316 /= SumCount;
                    _sum.Humidity /= SumCount;
                    _sum.Temperature /= SumCount;

                    for (int i = 0; i < _sum.CH266.Length; ++i)
                    {
                        _sum.CH266[i] /= SumCount;
                        _sum.CH289[i] /= SumCount;
                        _sum.CH316[i] /= SumCount;
                    }
                }

                _finished = true;
            }

            // Null if Sum wasn't called since BeginSum.
            return _sum;
        }
    }
}

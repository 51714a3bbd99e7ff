/*
 * Supplies the time-averaging and range-averaging settings. AverageTypeHelper turns an AverageType
 * into a Chinese label and into a length in seconds; AvgTimeGennerator uses that length to produce
 * aligned window end times from a start time, advancing one interval on each read of Next.
 * OzRangeAvgParam holds distance bands as RangeAvgItem objects whose minimum, maximum and step
 * raise PropertyChanged when edited.
 */
using System;

namespace VELNONIA.OzData
{
    static public class AverageTypeHelper
    {
        /// <summary>
        /// As an extension named ToString it loses to the enum's own parameterless ToString, so
        /// avgType.ToString() gives the member name; this label is reached only as
        /// AverageTypeHelper.ToString(avgType). Unlisted values return an empty string.
        /// </summary>
        public static string ToString(this AverageType avgType)
        {
            string resStr = "";

            switch (avgType)
            {
                case AverageType.NO_AVG: resStr = "不使用"; break;
                case AverageType.AVG_20s: resStr = "20 秒"; break;
                case AverageType.AVG_30s: resStr = "30 秒"; break;
                case AverageType.AVG_40s: resStr = "40 秒"; break;
                case AverageType.AVG_50s: resStr = "50 秒"; break;
                case AverageType.AVG_1Min: resStr = "1 分钟"; break;
                case AverageType.AVG_2Min: resStr = "2 分钟"; break;
                case AverageType.AVG_3Min: resStr = "3 分钟"; break;
                case AverageType.AVG_4Min: resStr = "4 分钟"; break;
                case AverageType.AVG_5Min: resStr = "5 分钟"; break;
                case AverageType.AVG_10Min: resStr = "10 分钟"; break;
                case AverageType.AVG_15Min: resStr = "15 分钟"; break;
                case AverageType.AVG_30Min: resStr = "30 分钟"; break;
                case AverageType.AVG_1Hr: resStr = "1 小时"; break;
                default: break;
            }

            return resStr;
        }

        /// <summary>
        /// 获得当前枚举值所对应的秒数
        /// </summary>
        /// <param name="avgType"></param>
        /// <returns></returns>
        public static double ToSeconds(this AverageType avgType)
        {
            // NO_AVG and any unlisted value leave this at 0 seconds.
            double seconds = 0;

            switch (avgType)
            {
                case AverageType.AVG_20s: seconds = 20d; break;
                case AverageType.AVG_30s: seconds = 30d; break;
                case AverageType.AVG_40s: seconds = 40d; break;
                case AverageType.AVG_50s: seconds = 50d; break;
                case AverageType.AVG_1Min: seconds = 60d; break;
                case AverageType.AVG_2Min: seconds = 120d; break;
                case AverageType.AVG_3Min: seconds = 180d; break;
                case AverageType.AVG_4Min: seconds = 240d; break;
                case AverageType.AVG_5Min: seconds = 300d; break;
                case AverageType.AVG_10Min: seconds = 600d; break;
                case AverageType.AVG_15Min: seconds = 900d; break;
                case AverageType.AVG_30Min: seconds = 1800d; break;
                case AverageType.AVG_1Hr: seconds = 3600d; break;
                default: break;
            }

            return seconds;
        }
    }

    /// <summary>
    /// 臭氧平均时间片生成
    /// </summary>
    public class AvgTimeGennerator
    {
        AverageType _avgType;
        DateTime _startTime;
        DateTime _currTime;
        /// <summary>
        /// Window length, set from ToSeconds when the first window is computed; stays 0 until a
        /// type other than NO_AVG is set.
        /// </summary>
        double _interval;//in seconds

        public AverageType AvgType
        {
            get { return _avgType; }
            set
            {
                // Changing the type or the start recomputes the first window, so set both before
                // reading Current; assigning an equal value keeps the running sequence.
                if (_avgType != value)
                {
                    _avgType = value;
                    Update1stTime();
                }
            }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                if (_startTime != value)
                {
                    _startTime = value;
                    Update1stTime();
                }
            }
        }

        public DateTime Next
        {
            // Reading Next changes state: each read moves Current forward one interval and returns
            // it, so reading it twice skips a window.
            get { return UpdateNextTime(); }
        }

        public DateTime Current
        {
            get { return _currTime; }
        }

        /// <summary>
        /// 更新是第一个时间片的时间
        /// </summary>
        void Update1stTime()
        {
            // With NO_AVG the interval and current time keep whatever values they already had, so
            // Next keeps stepping by the old interval.
            if (_avgType == AverageType.NO_AVG)
            {
                return;
            }

            _interval = AverageTypeHelper.ToSeconds(_avgType);
            // Rounds down by the seconds field alone, then adds one interval: 10:00:45 with 20 s
            // becomes 10:00:40 and then 10:01:00. Minutes aren't used, so with intervals of a
            // minute or more the result is the start's minute plus one interval, e.g. 10:03:45
            // with 300 s gives 10:08:00; milliseconds of the start are kept.
            _currTime = _startTime.AddSeconds(-_startTime.Second % _interval).AddSeconds(_interval);
        }

        /// <summary>
        /// 获得下一时间片的时间
        /// </summary>
        /// <returns></returns>
        DateTime UpdateNextTime()
        {
            // Steps from the stored time rather than the clock, so window ends stay evenly spaced
            // however late Next is read.
            _currTime = _currTime.AddSeconds(_interval);
            return _currTime;
        }
    }

    public class OzRangeAvgParam
    {
        public OzRangeAvgParam()
        {
            // Default is a single band from 180 to 36000 with a 200 step.
            RangeAvgItems = new RangeAvgItem[] { new RangeAvgItem(180.0f, 36000.0f, 200.0f) };
        }

        /// <summary>
        /// 可变距离平均设置列表
        /// </summary>
        public RangeAvgItem[] RangeAvgItems { get; set; }
    }

    /// <summary>
    /// 距离平均的距离
    /// </summary>
    public class RangeAvgItem : System.ComponentModel.INotifyPropertyChanged
    {
        float _rangeMax;
        float _rangeMin;
        float _avgInterval;

        /// <summary>
        /// These parameterless defaults (0 to 36000, step 300) differ from the band OzRangeAvgParam
        /// creates.
        /// </summary>
        public RangeAvgItem()
        {
            _rangeMin = 0;
            _rangeMax = 36000;
            _avgInterval = 300;
        }

        /// <summary>
        /// Arguments are min, max, interval in that order; fields are set directly, so no change
        /// events fire.
        /// </summary>
        public RangeAvgItem(float min, float max, float interval)
        {
            _rangeMax = max;
            _rangeMin = min;
            _avgInterval = interval;
        }


        /// <summary>
        /// 平均的距离上限
        /// </summary>
        public float RangeMax
        {
            get { return _rangeMax; }
            set
            {
                if (_rangeMax != value)
                {
                    _rangeMax = value;
                    NotifyPropertyChanged("RangeMax");
                }
            }
        }

        /// <summary>
        /// 平均的距离下限
        /// </summary>
        public float RangeMin
        {
            get { return _rangeMin; }
            set
            {
                if (_rangeMin != value)
                {
                    _rangeMin = value;
                    NotifyPropertyChanged("RangeMin");
                }
            }
        }
        /// <summary>
        /// 平均的间隔距离
        /// </summary>
        public float AvgInterval
        {
            get { return _avgInterval; }
            set
            {
                if (_avgInterval != value)
                {
                    _avgInterval = value;
                    NotifyPropertyChanged("AvgInterval");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }

}

/*
 * Holds the settings of one scan operation as a data contract: mode, target points, heading and
 * pitch limits, scan interval, resolution, frequency and two durations. The constructor fills
 * defaults for five of them, and the rest start at zero or null.
 */
using System.Runtime.Serialization;
using System.Windows;

namespace DaldaRen.Tools
{
    [DataContract]
    public class OperationParameters
    {
        /// <summary>
        /// DataContractSerializer does not run this constructor when it deserializes, so members
        /// absent from the data stay zero or null instead of taking these defaults.
        /// </summary>
        public OperationParameters()
        {
            DetectMode = DetectMode.Fixed;
            Duration = 180;
            Resolution = 15;
            Frequency = 2500;
            TotalDuration = 60;
        }

        #region 公共属性.

        /// <summary>
        /// Defaults to 180, while TotalDuration defaults to 60. The code gives no unit for either.
        /// </summary>
        [DataMember]
        public int Duration { get; set; }

        /// <summary>
        /// 扫描模式.
        /// </summary>
        [DataMember]
        public DetectMode DetectMode { get; set; }

        /// <summary>
        /// 目标坐标.
        /// </summary>
        [DataMember]
        public Point[] Points { get; set; }

        /// <summary>
        /// 开始角度.
        /// </summary>
        [DataMember]
        public float StartHeading { get; set; }

        /// <summary>
        /// 结束角度.
        /// </summary>
        [DataMember]
        public float EndHeading { get; set; }

        /// <summary>
        /// 开始俯仰角.
        /// </summary>
        [DataMember]
        public float StartPitch { get; set; }

        /// <summary>
        /// 结束俯仰角.
        /// </summary>
        [DataMember]
        public float EndPitch { get; set; }

        /// <summary>
        /// 扫描间隔.
        /// </summary>
        [DataMember]
        public float ScanInterval { get; set; }

        /// <summary>
        /// 总时长.
        /// </summary>
        [DataMember]
        public int TotalDuration { get; set; }

        /// <summary>
        /// 扫描分辨率.
        /// </summary>
        [DataMember]
        public float Resolution { get; set; }

        /// <summary>
        /// 测量频率.
        /// </summary>
        [DataMember]
        public int Frequency { get; set; }

        #endregion
    }
}

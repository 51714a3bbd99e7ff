using System.Runtime.Serialization;

namespace DaldaRen.Tools
{
    /// <summary>
    /// 任务参数
    /// </summary>
    [DataContract]
    public class OperationParametersEx
    {
        /// <summary>
        /// Private constructor: instances come only from deserialization or from inside this class,
        /// and DataContractSerializer skips constructors, so these defaults do not reach
        /// deserialized objects.
        /// </summary>
        private OperationParametersEx()
        {
            DetectMode = DetectMode.Fixed;
            // Duration 180 per acquisition and TotalDuration 60 overall; TotalDuration is smaller
            // than one Duration by default.
            Duration = 180;
            Resolution = 15.0f;
            // Resolution 15.0 and Frequency 2500 are defaults only; nothing here checks their
            // range.
            Frequency = 2500;
            TotalDuration = 60;
        }

        /// <summary>
        /// 每次采集持续时间
        /// </summary>
        [DataMember]
        public int Duration { get; set; }

        /// <summary>
        /// 检测模式
        /// </summary>
        [DataMember]
        public DetectMode DetectMode { get; set; }

        /// <summary>
        /// 坐标点
        /// </summary>
        [DataMember]
        public string Points { get; set; }

        /// <summary>
        /// 开始方位
        /// </summary>
        [DataMember]
        public float StartHeading { get; set; }

        /// <summary>
        /// 结束方位
        /// </summary>
        [DataMember]
        public float EndHeading { get; set; }

        /// <summary>
        /// 开始俯仰
        /// </summary>
        [DataMember]
        public float StartPitch { get; set; }

        /// <summary>
        /// 结束俯仰
        /// </summary>
        [DataMember]
        public float EndPitch { get; set; }

        /// <summary>
        /// 垂直扫描间隔
        /// </summary>
        [DataMember]
        public float ScanInterval { get; set; }

        /// <summary>
        /// 总体持续时间
        /// </summary>
        [DataMember]
        public int TotalDuration { get; set; }

        /// <summary>
        /// 分辨率
        /// </summary>
        [DataMember]
        public float Resolution { get; set; }

        /// <summary>
        /// 频率
        /// </summary>
        [DataMember]
        public int Frequency { get; set; }
    }

    /// <summary>
    /// 任务参数
    /// </summary>
    public class OperationTask
    {
        /// <summary>
        /// 采集策略
        /// </summary>
        public OperationSubTask[] Tasks { get; set; }
    }

    /// <summary>
    /// 任务参数
    /// </summary>
    public class OperationSubTask
    {

        /// <summary>
        /// 采集次数(负数代表无限次)
        /// </summary>
        public int Cycles
        {
            // A negative count means the sub-task repeats without limit; zero is not given a
            // meaning here.
            get; set;
        }

        /// <summary>
        /// 立即转到采集位置
        /// </summary>
        public bool InitPosition
        {
            get; set;
        }

        /// <summary>
        /// 详细任务参数
        /// </summary>
        public OperationParameters SubTask
        {
            // Typed as OperationParameters, not OperationParametersEx, the DataContract class
            // defined above.
            get; set;
        }
    }
}

/*
 * Holds the line controller's settings as a data contract, with each property a data member and
 * its starting value set in the constructor. When read back with DataContractSerializer the
 * constructor does not run, so members missing from the data come back as zero or false rather
 * than these defaults.
 */
using System.Runtime.Serialization;

namespace DaldaRen.Tools
{
    /// <summary>
    /// 线控器参数
    /// </summary>
    [DataContract]
    public class ControlUnitSetting
    {
        /// <summary>
        /// FakeHeadingOnInitial and InvertedMounting are not assigned here, so they start at 0 and
        /// false.
        /// </summary>
        public ControlUnitSetting()
        {
            Mode = LidarMode.Normal;
            UseFakeHeading = true;
            EnableEnvCam = false;
            EnableAtomSensor = false;
            EnableRemoterCam = false;
            EnableAcqWatchDog = true;
            MonitorTemperature = true;
            // The over-temperature limit of 42 sits above the cooling temperature of 35; per the
            // property comment, any value below 0 turns the protection off.
            OverTemperatrue = 42;
            CoolingTemperature = 35;
            // 10 * 1024 gives 10240, read in megabytes per the property comment.
            TotalAvalibleDBSpace = 10 * 1024;
            // 20.0 lies inside the documented 0.1 to 1000.0 MHz range.
            DetectorFreqResolution = 20.0f;
            // 180000 * 360 is evaluated as an int constant giving 64,800,000, well below
            // int.MaxValue of 2,147,483,647, so it does not overflow.
            MaxLaserAge = 180000 * 360;
            ReuseTick = 0;
            // Both scan amplitudes start at the same 0.5.
            VerticalScanAccuraty = 0.5f;
            HorizontalScanAccuraty = 0.5f;
        }

        /// <summary>
        /// 使用假的航向角
        /// </summary>
        [DataMember]
        public bool UseFakeHeading { get; set; }

        /// <summary>
        /// 上电后假的航向角
        /// </summary>
        [DataMember]
        public float FakeHeadingOnInitial { get; set; }

        /// <summary>
        /// 使用环境相机
        /// </summary>
        [DataMember]
        public bool EnableEnvCam { get; set; }

        /// <summary>
        /// 使用调平遥控器
        /// </summary>
        [DataMember]
        public bool EnableRemoterCam { get; set; }

        /// <summary>
        /// 使用原子滤波器
        /// </summary>
        [DataMember]
        public bool EnableAtomSensor { get; set; }

        /// <summary>
        /// 采集卡额外看门狗
        /// </summary>
        [DataMember]
        public bool EnableAcqWatchDog { get; set; }

        /// <summary>
        /// 监控温度
        /// </summary>
        [DataMember]
        public bool MonitorTemperature { get; set; }

        /// <summary>
        /// 过温保护温度，小于0禁用
        /// </summary>
        [DataMember]
        public float OverTemperatrue { get; set; }

        /// <summary>
        /// 冷机制冷温度
        /// </summary>
        [DataMember]
        public float CoolingTemperature { get; set; }

        /// <summary>
        /// 总的可用数据库空间，单位为Mb
        /// </summary>
        [DataMember]
        public float TotalAvalibleDBSpace { get; set; }

        /// <summary>
        /// 镜像安装
        /// </summary>
        [DataMember]
        public bool InvertedMounting { get; set; }

        /// <summary>
        /// 检测器频率分辨率，单位为兆赫，限制范围0.1-1000.0
        /// </summary>
        [DataMember]
        public float DetectorFreqResolution { get; set; }

        /// <summary>
        /// 最大激光器累计工作时间
        /// </summary>
        [DataMember]
        public int MaxLaserAge { get; set; }

        /// <summary>
        /// 复用域
        /// </summary>
        [DataMember]
        public int ReuseTick { get; set; }

        /// <summary>
        /// 垂直扫描幅度
        /// </summary>
        [DataMember]
        public float VerticalScanAccuraty { get; set; }

        /// <summary>
        /// 水平扫描幅度
        /// </summary>
        [DataMember]
        public float HorizontalScanAccuraty { get; set; }

        /// <summary>
        /// 模式
        /// </summary>
        [DataMember]
        public LidarMode Mode { get; set; }
    }
}

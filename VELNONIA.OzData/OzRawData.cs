using System;
using DaldaRen.Tools;

namespace VELNONIA.OzData
{
    /// <summary>
    /// 一次激光雷达的原始数据
    /// </summary>
    public class OzRawData
    {
        /// <summary>
        /// 数据获取时间
        /// </summary>
        public DateTime AcquiredAt { get; set; }

        /// <summary>
        /// 数据分辨率
        /// </summary>
        public float Resolution { get; set; }

        /// <summary>
        /// 累计次数
        /// </summary>
        public int AccCount { get; set; }


        /// <summary>
        /// 266nm 无衰减的原始数据数组
        /// </summary>
        public float[] CH266 { get; set; }

        /// <summary>
        /// 289nm 无衰减的原始数据数组
        /// </summary>
        public float[] CH289 { get; set; }

        /// <summary>
        ///  316nm 无衰减的原始数据数组
        /// </summary>
        public float[] CH316
        {
            get;
            set;
        }

        /// <summary>
        /// 266nm 有衰减的原始数据
        /// </summary>
        public int[] Photon266 { get; set; }
 
 
        /// <summary>
        ///  289nm 有衰减的原始数据
        /// </summary>
        public int[] Photon289 { get; set; }

        /// <summary>
        /// 316nm 有衰减的原始数据
        /// </summary>
        public int[] Photon316 { get; set; }

        /// <summary>
        /// 266nm 激光器能量
        /// </summary>
        public float Energy266 { get; set; }

        /// <summary>
        /// 289nm 激光器能量
        /// </summary>
        public float Energy289 { get; set; }

        /// <summary>
        ///  316nm 激光器能量
        /// </summary>
        public float Energy316 { get; set; }

        /// <summary>
        /// 获得该激光雷达的地理位置
        /// </summary>
        public GeoLocation Location { get; set; }

        /// <summary>
        /// 获得的温度信息
        /// </summary>
        public float Temperature { get; set; }

        /// <summary>
        /// 获得的湿度信息
        /// </summary>
        public float Humidity { get; set; }

        /// <summary>
        /// 获得的气压信息
        /// </summary>
        public float Baro { get; set; }

        /// <summary>
        /// 风速信息
        /// </summary>
        public float WindSpeed { get; set; }

        /// <summary>
        /// 风方向信息
        /// </summary>
        public float WindDirection { get; set; }

        /// <summary>
        /// 装置温度
        /// </summary>
        public float DevTemperature { get; set; }

        /// <summary>
        ///  装置湿度
        /// </summary>
        public float DevHumidity { get; set; }

        /// <summary>
        /// Arrays start as null and must be set before a record is passed to the averager.
        /// </summary>
        public OzRawData()
        {
        }
    }

}

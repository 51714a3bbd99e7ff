using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace DaldaRen.Tools
{
    [DataContract]
    public class GeoLocation
    {
        public GeoLocation() { }
        /// <summary>
        /// Arguments run longitude, latitude, altitude. All three are floats, so swapping latitude
        /// and longitude compiles without warning.
        /// </summary>
        public GeoLocation(float longitude, float latitude, float altitude) 
        {
            Longitude = longitude;
            Latitude = latitude;
            Altitude = altitude;
        }
        
        [DataMember]
        public float Altitude{ get; set; }
        
        [DataMember]
        public float Latitude { get; set; }

        [DataMember]
        public float Longitude { get; set; }
    }
    public class LidarRawData
    {
        public LidarRawData()
        {
            // Set explicitly, so a new instance reports None whatever the enum's zero member is.
            Mode = DetectMode.None;
        }
        public DetectMode Mode { get; set; }
        /// <summary>
        /// Each channel has an int[] form and a Binary form. Nothing here keeps the two in step,
        /// and any of them may be null.
        /// </summary>
        public int[] A { get; set; }
        public int[] B { get; set; }
        public Binary ABin { get; set; }
        public Binary BBin { get; set; }
        public DateTime AcquiredAt { get; set; }
        /// <summary>
        /// Unlike Scan and Sailing, no GeoLocation is created here, so Location is null until
        /// assigned.
        /// </summary>
        public GeoLocation Location { get; set; }
        public float Heading { get; set; }
        public float Pitch { get; set; }
        public float Energy { get; set; }
        /// <summary>
        /// 集装箱温度
        /// </summary>
        public float Temperature { get; set; }
        /// <summary>
        /// 集装箱湿度
        /// </summary>
        public float Humidity { get; set; }

        /// <summary>
        /// 内环温度
        /// </summary>
        public float InnerTemperature { get; set; }
        /// <summary>
        /// 内环湿度
        /// </summary>
        public float InnerHumidity { get; set; }

        /// <summary>
        /// 激光器温度
        /// </summary>
        public float LaserTemperature { get; set; }
        /// <summary>
        /// 激光光子数
        /// </summary>
        public int NumberOfPhoton { get; set; }
        
        /// <summary>
        /// 大气压
        /// </summary>
        public float AtomPressure { get; set; }
        /// <summary>
        /// 风速
        /// </summary>
        public float WindSpeed { get; set; }
        /// <summary>
        /// 风向 
        /// </summary>
        public float WindDirection { get; set; }
        /// <summary>
        /// 露点温度
        /// </summary>
        public float DewPoint { get; set; }

        /// <summary>
        /// 降雨速率
        /// </summary>
        public float RainRate { get; set; }
        /// <summary>
        /// 米分辨率
        /// </summary>
        public float Resolution { get; set; }


    }

    public class Scan
    {
        public Scan() 
        {
            // Location starts as an all-zero GeoLocation and is never null on a new Scan. A zero
            // location cannot be told apart from one that was never set.
            Location = new GeoLocation();
        }
        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public GeoLocation Location { get; set; }
        /// <summary>
        /// Gets or sets the start at.
        /// </summary>
        /// <value>The start at.</value>
        public DateTime StartAt { get; set; }
        /// <summary>
        /// Gets or sets the end at.
        /// </summary>
        /// <value>The end at.</value>
        public DateTime EndAt { get; set; }
    }

    /// <summary>
    /// Nothing here checks that the Min values are below the Max values or that StartAt comes
    /// before EndAt.
    /// </summary>
    public class ScanDetail
    {
        public ScanDetail() { }
        /// <summary>
        /// Gets or sets the start at.
        /// </summary>
        /// <value>The start at.</value>
        public DateTime StartAt { get; set; }

        /// <summary>
        /// Gets or sets the end at.
        /// </summary>
        /// <value>The end at.</value>
        public DateTime EndAt { get; set; }

        /// <summary>
        /// Gets or sets the lat min.
        /// </summary>
        /// <value>The lat min.</value>
        public float LatMin { get; set; }
        /// <summary>
        /// Gets or sets the lng min.
        /// </summary>
        /// <value>The lng min.</value>
        public float LngMin { get; set; }
        /// <summary>
        /// Gets or sets the lat max.
        /// </summary>
        /// <value>The lat max.</value>
        public float LatMax { get; set; }
        /// <summary>
        /// Gets or sets the lng max.
        /// </summary>
        /// <value>The lng max.</value>
        public float LngMax { get; set; }
    }


    public class Sailing
    {
        public Sailing()
        {
            // As in Scan, Location starts non-null with zero coordinates.
            Location = new GeoLocation();
        }
        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public GeoLocation Location { get; set; }
        /// <summary>
        /// Gets or sets the start at.
        /// </summary>
        /// <value>The start at.</value>
        public DateTime StartAt { get; set; }
        /// <summary>
        /// Gets or sets the end at.
        /// </summary>
        /// <value>The end at.</value>
        public DateTime EndAt { get; set; }
    }


    public class HeatmapParam
    {
        public float Lat { get; set; }
        public float Lng { get; set; }
        public int MaxRange { get; set; }
        public float DataMin { get; set; }
        public float DataMax { get; set; }
        public int DataCount { get; set; }
    }
}

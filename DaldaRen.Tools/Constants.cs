/*
 * Holds the enumerations the tools library shares: four [Flags] product selectors for different
 * instrument families, and plain enums for states, modes and method choices. Each flag member owns
 * one bit, so a selection is the bitwise OR of members and is tested with & or HasFlag. Algrithm,
 * PMTAlgrithm and FluxAlgrithm give the same names to the same values up to PM2dot5 (2^20) and
 * then part ways. OzAlgrithm and PMDAlgrithm number their own members from 1.
 */
using System;

namespace DaldaRen.Tools
{
    /// <summary>
    /// 算法=氮气气溶胶校正系数(默认)+大气传输率+退偏+边界层高度+衰减/后向散射系数+能见度+光学厚度+PM10+PM2.5+归一化原始信号(回波强度)+归一化信噪比
    /// 1. 大气传输率
    /// 2. 退偏
    /// 3. 边界层高度
    /// 4. 衰减及后向散射系数
    /// 5. Alpha     
    /// 6. 能见度
    /// 7. 光学厚度    
    /// 8. PM10浓度
    /// 9. PM2.5
    /// 10.归一化原始信号(回波强度)
    /// 11.归一化信噪比
    /// </summary>
    [Flags]
    public enum Algrithm : long
    {
        /// <summary>
        /// A selection is built by OR-ing bits, for example ChAPR2 | ChBPR2 | PBL = 1 + 2 + 256 =
        /// 259, and PBL is present when (value &amp; PBL) != 0. None is zero, so HasFlag(None) is
        /// true for every value; test for an empty selection with == None.
        /// </summary>
        None = 0,                // 00000000 00000000 00000000(最后一位为1,倒数第二位为 1,倒数第三位为1)
        ChAPR2 = 1,              // 00000000 00000000 00000001 
        ChBPR2 = 2,              // 00000000 00000000 00000010 
        PM10 = 4,                // 00000000 00000000 00000100
        ExtinctionOfDust = 8,    // 00000000 00000000 00001000  
        ExtinctionOfSphere = 16, // 00000000 00000000 00010000 
        Bottomnb = 32,           // 00000000 00000000 00100000
        DepolariztionRatio = 64, // 00000000 00000000 01000000 
        AerosolOpdeth = 128, // 00000000 00000000 10000000
        PBL = 256,                 // 00000000 00000001 00000000 
        ExtCoeff = 512,                 // 00000000 00000010 00000000 
        AerosolExtCoeff = 1024,        // 00000000 00000100 00000000 
        BackScattering = 2048,          // 00000000 00001000 00000000 
        AerosolBackCoeff = 4096,       // 00000000 00010000 00000000 
        Visibility = 8192,            // 00000000 00100000 00000000 
        A = 16384,            // 00000000 01000000 00000000 
        B = 32768,     // 00000000 10000000 00000000 
        ChASNR = 65536,                // 00000001 00000000 00000000
        ChBSNR = 131072,                // 00000010 00000000 00000000
        TotalPRDerivative = 262144,     // 00000100 00000000 00000000
        RMax = 524288,                // 00001000 00000000 00000000
        PM2dot5 = 1048576,         // 00010000 00000000 00000000
        /// <summary>
        /// At 2^21 this enum and PMTAlgrithm stop matching FluxAlgrithm, which uses this bit for
        /// WindBarb, so a value cast between them keeps its meaning only for bits up to PM2dot5.
        /// </summary>
        LnPr2 = 2097152,         // 00100000 00000000 00000000
        HorExtCoeff = 4194304,    // 01000000 00000000 00000000
        HorExtCoeffParams = 8388608,    // 10000000 00000000 00000000
        /// <summary>
        /// From here on values keep doubling, 2^24 to 2^38, past an int: the enum is a long, and a
        /// new member needs the next free power of two, 549755813888.
        /// </summary>
        LnPr2Reverse = 16777216,
        AerosolExtCoeffParams = 33554432,
        AtmoTransmittance = 67108864,
        Temperature = 134217728,
        Geometry = 268435456,
        MaxCodeNum = 536870912,
        Reserved = 1073741824,
        /// <summary>
        /// FieldInfo is 2^31, the first value too large for a positive int; a cast to int keeps
        /// only the low 32 bits, so this bit becomes the sign bit and TestModeInfo and every bit
        /// above it are lost.
        /// </summary>
        FieldInfo = 2147483648,
        TestModeInfo = 4294967296,
        DistErrInfo = 8589934592,
        ExRawDataInfo = 17179869184,
        OutputMode = 34359738368,
        FreMode = 68719476736,
        Recieved = 137438953472,
        Trans = 274877906944,
    }

    /// <summary>
    /// Uses the default int base and bits 2^0 to 2^21. After Oz the members come in threes, channel
    /// 266, 289, 316 in that order, each product taking the next three bits; CH266PR2, CH289PR2 and
    /// CH316PR2 are 128, 256 and 512, so all three together are 896.
    /// </summary>
    [Flags]
    public enum OzAlgrithm
    {
        None = 0,                // 00000000 00000000 00000000
        Oz = 1,
        CH266Raw = 2,
        CH289Raw = 4,
        CH316Raw = 8,
        CH266RawNoNoise = 16,
        CH289RawNoNoise = 32,
        CH316RawNoNoise = 64,
        CH266PR2 = 128,
        CH289PR2 = 256,
        CH316PR2 = 512,
        CH266EXTAero = 1024,
        CH289EXTAero = 2048,
        CH316EXTAero = 4096,
        CH266EXTAtom = 8192,
        CH289EXTAtom = 16384,
        CH316EXTAtom = 32768,
        CH266BsMAtom = 65536,
        CH289BsMAtom = 131072,
        CH316BsMAtom = 262144,
        CH266SNR = 524288,
        CH289SNR = 1048576,
        CH316SNR = 2097152
    }

    /// <summary>
    /// Members pair the 532 and 1064 channels on consecutive bits, 532 first. Bottomnb (1024) and
    /// PBL (2048) do not share the values of the same names in Algrithm (32 and 256), so PMD
    /// selections cannot be cast to the other flag enums.
    /// </summary>
    [Flags]
    public enum PMDAlgrithm
    {
        None = 0,
        CH532Raw = 1,
        CH1064Raw = 2,
        CH532PR2 = 4,
        CH1064PR2 = 8,
        CH532EXTAero = 16,
        CH1064EXTAero = 32,
        CH532BackScattering = 64,
        CH1064BackScattering = 128,
        CH532SNR = 256,
        CH1064SNR = 512,
        Bottomnb = 1024,
        PBL = 2048,
        CH532AtmoTransmittance = 4096,
        CH1064AtmoTransmittance = 8192

    }

    /// <summary>
    /// 算法=氮气气溶胶校正系数(默认)+大气传输率+退偏+边界层高度+衰减/后向散射系数+能见度+光学厚度+PM10+PM2.5+归一化原始信号(回波强度)+归一化信噪比
    /// 1. 大气传输率
    /// 2. 退偏
    /// 3. 边界层高度
    /// 4. 衰减及后向散射系数
    /// 5. Alpha
    /// 6. 能见度
    /// 7. 光学厚度
    /// 8. PM10浓度
    /// 9. PM2.5
    /// 10. 归一化原始信号(回波强度)
    /// 11. 归一化信噪比
    /// </summary>
    [Flags]
    public enum PMTAlgrithm
    {
        /// <summary>
        /// Matches Algrithm member for member from None to AerosolExtCoeffParams (2^25) but on an
        /// int base, so an Algrithm value using only these bits casts here unchanged.
        /// </summary>
        None = 0,                // 00000000 00000000 00000000(最后一位为1,倒数第二位为 1,倒数第三位为1)
        ChAPR2 = 1,              // 00000000 00000000 00000001 
        ChBPR2 = 2,              // 00000000 00000000 00000010 
        PM10 = 4,                // 00000000 00000000 00000100
        ExtinctionOfDust = 8,    // 00000000 00000000 00001000  
        ExtinctionOfSphere = 16, // 00000000 00000000 00010000 
        Bottomnb = 32,           // 00000000 00000000 00100000
        DepolariztionRatio = 64, // 00000000 00000000 01000000 
        AerosolOpdeth = 128, // 00000000 00000000 10000000
        PBL = 256,                 // 00000000 00000001 00000000 
        ExtCoeff = 512,                 // 00000000 00000010 00000000 
        AerosolExtCoeff = 1024,        // 00000000 00000100 00000000 
        BackScattering = 2048,          // 00000000 00001000 00000000 
        AerosolBackCoeff = 4096,       // 00000000 00010000 00000000 
        Visibility = 8192,            // 00000000 00100000 00000000 
        A = 16384,            // 00000000 01000000 00000000 
        B = 32768,     // 00000000 10000000 00000000 
        ChASNR = 65536,                // 00000001 00000000 00000000
        ChBSNR = 131072,                // 00000010 00000000 00000000
        TotalPRDerivative = 262144,     // 00000100 00000000 00000000
        RMax = 524288,                // 00001000 00000000 00000000
        PM2dot5 = 1048576,         // 00010000 00000000 00000000
        LnPr2 = 2097152,         // 00100000 00000000 00000000
        HorExtCoeff = 4194304,    // 01000000 00000000 00000000
        HorExtCoeffParams = 8388608,    // 10000000 00000000 00000000
        LnPr2Reverse = 16777216,
        AerosolExtCoeffParams = 33554432,
    }

    /// <summary>
    /// 算法=氮气气溶胶校正系数(默认)+大气传输率+退偏比+边界层高度+风矢量+弗勒特浓度通量+风廓线
    /// 1. 大气传输率
    /// 2. 退偏比
    /// 3. 边界层高度
    /// 4. 风矢量
    /// 5. 弗勒特浓度通量
    /// 6. 风廓线
    /// </summary>
    [Flags]
    public enum FluxAlgrithm
    {
        None = 0,                   // 00000000 00000000 00000000(最后一位为1,倒数第二位为 1,倒数第三位为1)
        ChAPR2 = 1,                 // 00000000 00000000 00000001 
        ChBPR2 = 2,                 // 00000000 00000000 00000010 
        PM10 = 4,                   // 00000000 00000000 00000100
        ExtinctionOfDust = 8,       // 00000000 00000000 00001000  
        ExtinctionOfSphere = 16,    // 00000000 00000000 00010000 
        Bottomnb = 32,              // 00000000 00000000 00100000
        DepolariztionRatio = 64,    // 00000000 00000000 01000000 
        AerosolOpdeth = 128,        // 00000000 00000000 10000000
        PBL = 256,                  // 00000000 00000001 00000000 
        ExtCoeff = 512,             // 00000000 00000010 00000000 
        AerosolExtCoeff = 1024,     // 00000000 00000100 00000000 
        BackScattering = 2048,      // 00000000 00001000 00000000 
        AerosolBackCoeff = 4096,    // 00000000 00010000 00000000 
        Visibility = 8192,          // 00000000 00100000 00000000 
        A = 16384,                  // 00000000 01000000 00000000 
        B = 32768,                  // 00000000 10000000 00000000 
        ChASNR = 65536,             // 00000001 00000000 00000000
        ChBSNR = 131072,            // 00000010 00000000 00000000
        TotalPRDerivative = 262144, // 00000100 00000000 00000000
        RMax = 524288,              // 00001000 00000000 00000000
        PM2dot5 = 1048576,          // 00010000 00000000 00000000
        /// <summary>
        /// From here FluxAlgrithm names its own bits; 2^21 to 2^23 hold LnPr2, HorExtCoeff and
        /// HorExtCoeffParams in Algrithm and PMTAlgrithm.
        /// </summary>
        WindBarb = 2097152,         // 00100000 00000000 00000000
        WindSpeed = 4194304,        // 01000000 00000000 00000000
        WindDirection = 8388608,    // 10000000 00000000 00000000
        VerticalWindSpeed = 16777216,
        PM2dot5Flux = 33554432,
        PM10Flux = 67108864,
        PM2dot5FluxInout = 134217728,
        PM10FluxInout = 268435456,
        /// <summary>
        /// The highest bit used is 2^30, the last one an int enum has before the sign bit.
        /// </summary>
        PM10_Flux_Uncalibrate = 536870912,
        PM25_Flux_Uncalibrate = 1073741824,
    }

    /// <summary>
    /// Active is 0, so an unassigned field of this type reads as Active.
    /// </summary>
    public enum ActiveStates
    {
        Active = 0,
        NotActive = 1
    }

    public enum AtmoTransMode
    {
        Default = 0,
        Custom = 1
    }

    /// <summary>
    /// NotInstalled is 0 and the default. The numbers do not follow severity: Ok (6) comes after
    /// Error (4), so comparing statuses with &lt; or &gt; has no meaning.
    /// </summary>
    public enum ItemStatu
    {
        NotInstalled = 0,
        Idle = 1,
        Initializing = 2,
        Working = 3,
        Error = 4,
        Invalid = 5,
        Ok = 6,
        Busy = 7
    }

    /// <summary>
    /// SectorHeatmap takes 2 implicitly, and default(ImageType), 0, matches no member.
    /// </summary>
    public enum ImageType
    {
        Heatmap = 1,
        SectorHeatmap
    }

    public enum LidarMode
    {
        Normal = 0,    //普通模式，手动或定时启动，只监视，不控制
        OnBoard = 1    //车载模式，同时监视与控制远程站
    }

    /// <summary>
    /// States before a connection exists are negative, Ok is 0 and each failure outcome is
    /// positive; an unassigned field reads as Ok, not Idle.
    /// </summary>
    public enum CloudConnectStates
    {
        Idle = -2,
        Connecting = -1,
        Ok = 0,
        AccessDenied = 1,
        ServerNotReachable = 2,
        DeviceNotExists = 3
    }

    /// <summary>
    /// Members take 0 to 3 in declaration order, as in ExtMethod, LineshapeType, BoundType and
    /// GraphProjection, so inserting a member anywhere but the end renumbers those after it.
    /// </summary>
    public enum PMMethod
    {
        exp,
        linner,
        XiongMei,
        Tijm
    }

    public enum ExtMethod
    {
        Slope,
        FarEndIteration,
        MovingSlope,
        FromExtCoeff,
        FromBackCoeff
    }

    public enum LineshapeType
    {
        Lorentz,
        Doppler,
        Voigt
    }

    public enum BoundType
    {
        BothOpen,
        BothClosed,
        LeftOpenRightClosed,
        LeftClosedRightOpen
    }

    /// <summary>
    /// None is -1, so an unassigned DetectMode field reads as Fixed (0), not None.
    /// </summary>
    public enum DetectMode
    {
        None = -1,
        Fixed = 0,
        Scan = 1,
        PlanarScan = 2,
        Sailing = 3,
        Tracking = 4,
    }

    public enum GraphProjection
    {
        None,
        Vertical,
        Horizontal,
        Slope,
        DateTimeX
    }
}

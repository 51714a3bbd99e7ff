/*
 * Defines bit-valued enums for the ozone and particulate products, a combined 64-bit flag set
 * covering both kinds, and the smoothing methods. The combined enum keeps the ozone values at bits
 * 0 to 16 and moves each particulate value 17 bits up, so one long can carry products of both
 * kinds.
 */
using System;

namespace DaldaRen.Tools
{
    /// <summary>
    /// 臭氧反演算法
    /// </summary>
    public enum POZOzPartAlgrithm
    {
        /// <summary>
        /// Each non-zero value is a distinct power of two, so members can be combined with |, but
        /// without [Flags] a combined value such as CH280Raw | CH295Raw prints as 3 rather than as
        /// names.
        /// </summary>
        None = 0,
        CH280Raw = 1,
        CH295Raw = 2,
        CH280PR2 = 4,
        CH295PR2 = 8,
        CH280ExtAerosol = 16,
        CH295ExtAerosol = 32,
        CH280ExtAtmo = 64,
        CH295ExtAtmo = 128,
        CH280BsMAtmo = 256,
        CH295BsMAtmo = 512,
        CH280SNR = 1024,
        CH295SNR = 2048,
        CH280RMax = 4096,
        CH295RMax = 8192,
        AvgCH280ExtAerosol = 16384,
        AvgCH295ExtAerosol = 32768,        
        Oz = 65536,
        OzFilter = 131072
    }

    /// <summary>
    /// 颗粒物反演算法
    /// </summary>
    public enum POZPMPartAlgrithm
    {
        /// <summary>
        /// Values run from 2^0 to 2^22, each a single bit, with None as the empty set.
        /// </summary>
        None = 0,
        CH532ARaw = 1,
        CH532BRaw = 2,
        CH532APR2 = 4,
        CH532BPR2 = 8,
        CH532DPR = 16,
        CH532ExtAerosol = 32,
        CH532ExtDust = 64,
        CH532ExtSpherical = 128,
        CH532PM10 = 256,
        CH532PM2Dot5 = 512,
        CH532Visibility = 1024,
        CH532ExtAtmo = 2048,
        CH532BsMAtmo = 4096,
        CH532ASNR = 8192,
        CH532BSNR = 16384,
        CH532ARMax = 32768,
        CH532BRMax = 65536,
        CH532TotalPRDerivative = 131072,
        CH532BackScattering = 262144,
        CH532AtmoTransmittance = 524288,
        CloudBottom = 1048576,
        PBL = 2097152,
        AOD = 4194304
    }

    /// <summary>
    /// [Flags] makes ToString list the set members, and the long base type is needed because values
    /// run past int's range from CH532BSNR (2^31) up to AOD (2^39).
    /// </summary>
    [Flags]
    public enum PortableOzAlgrithm : long
    {
        None = 0,
        CH280Raw = 1,
        CH295Raw = 2,
        CH280PR2 = 4,
        CH295PR2 = 8,
        CH280ExtAerosol = 16,
        CH295ExtAerosol = 32,
        CH280ExtAtom = 64,
        CH295ExtAtom = 128,
        CH280BsMAtom = 256,
        CH295BsMAtom = 512,
        CH280SNR = 1024,
        CH295SNR = 2048,
        CH280RMax = 4096,
        CH295RMax = 8192,
        AvgCH280ExtAerosol = 16384,
        AvgCH295ExtAerosol = 32768,
        Oz = 65536,

        /// <summary>
        /// Particulate values equal the POZPMPartAlgrithm value times 131072; for example,
        /// CH532PM10 is 256 * 131072 = 33554432, and a mask such as CH280Raw | CH532ARaw is 1 +
        /// 131072 = 131073.
        /// </summary>
        CH532ARaw = 131072,
        CH532BRaw = 262144,
        CH532APR2 = 524288,
        CH532BPR2 = 1048576,
        CH532DPR = 2097152,
        CH532ExtAerosol = 4194304,
        CH532ExtDust = 8388608,
        CH532ExtSpherical = 16777216,
        CH532PM10 = 33554432,
        CH532PM2Dot5 = 67108864,
        CH532Visibility = 134217728,
        CH532ExtAtom = 268435456,
        CH532BsMAtom = 536870912,
        CH532ASNR = 1073741824,
        CH532BSNR = 2147483648,
        CH532ARMax = 4294967296,
        CH532BRMax = 8589934592,
        CH532TotalPRDerivative = 17179869184,
        CH532BackScattering = 34359738368,
        CH532AtmoTransmittance = 68719476736,
        CloudBottom = 137438953472,
        PBL = 274877906944,
        AOD = 549755813888
    }

    /// <summary>
    /// 平滑方法
    /// </summary>
    public enum SmoothMethod
    {
        /// <summary>
        /// 移动平均
        /// </summary>
        Movmean,

        /// <summary>
        /// 指数移动平滑
        /// </summary>
        EWMA,

        /// <summary>
        /// Savitzky-Golay平滑
        /// </summary>
        SavitzkyGolay
    }
}

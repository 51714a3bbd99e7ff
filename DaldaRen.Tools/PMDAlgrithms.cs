/*
 * Declares two [Flags] enums in which every non-zero member owns its own bit. One value can
 * therefore carry any set of channels and derived products, built with | and tested with & or
 * HasFlag.
 */
using System;

namespace DaldaRen.Tools
{
    [Flags]
    public enum RHAlgrithm
    {
        /// <summary>
        /// Zero means nothing is selected, and HasFlag(None) is always true for any value.
        /// </summary>
        None = 0,
        ChARaw = 1 << 0,
        ChBRaw = 1 << 1,
        ChAPR2 = 1 << 2,
        ChBPR2 = 1 << 3,
        ChASNR = 1 << 4,
        ChBSNR = 1 << 5,
        Humidity = 1 << 6,
        RMaxA = 1 << 7,
        RMaxB = 1 << 8,
        AvgAPR2 = 1 << 9,
        AvgBPR2 = 1 << 10
    }

    [Flags]
    public enum PortablePMDAlgrithm
    {
        None = 0,
        CH532ARaw = 1 << 0,                     // 532 原始数据
        CH532BRaw = 1 << 1,
        CH1064Raw = 1 << 2,
        /// <summary>
        /// Bits combine by addition, so CH532ARaw | CH532APR2 = 1 + 8 = 9.
        /// </summary>
        CH532APR2 = 1 << 3,                     // 532 PR2
        CH532BPR2 = 1 << 4,
        CH1064PR2 = 1 << 5,
        CH532EXTAero = 1 << 6,                  // 532 消光系数
        CH1064EXTAero = 1 << 7,
        CH532DepolarizationRatio = 1 << 8,      // 532 退偏振系数
        CH532BackScattering = 1 << 9,           // 532 后向散射系数
        CH1064BackScattering = 1 << 10,
        CH532ASNR = 1 << 11,                    // 532 SNR
        CH532BSNR = 1 << 12,
        CH1064SNR = 1 << 13,
        Bottomnb = 1 << 14,                     // 底层水汽
        PBL = 1 << 15,                          // 边界层高度
        CH532AtmoTransmittance = 1 << 16,       // 532 大气透射比
        /// <summary>
        /// Bits 0 through 17 are all used, so the full set is (1 &lt;&lt; 18) - 1 = 262143, which
        /// fits in an int.
        /// </summary>
        CH1064AtmoTransmittance = 1 << 17,      // 1064 大气透射比
    }
}

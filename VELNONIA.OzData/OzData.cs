/*
 * Declares the shared value types of the Oz data layer: bit masks for algorithms and data types,
 * plus choices of channel, laser, unit, detection mode, averaging window and load source. There
 * are no methods or state here, only enumerations.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace VELNONIA.OzData
{
    #region enums
    /// <summary>
    /// Every member except None has its own bit, from 0x01 up to 0x200000, so several algorithms
    /// can be OR-ed into one value and tested with AND.
    /// </summary>
    public enum OzAlgrithms
    {
        None = 0,
        Oz = 0x01, //00000001
        CH266Raw = 0x02,//00000010
        CH289Raw = 0x04,//00000100
        CH316Raw = 0x08,//00001000
        CH266RawNoNoise = 0x10,
        CH289RawNoNoise = 0x20,
        CH316RawNoNoise = 0x40,
        CH266PR2 = 0x80,//10000000
        CH289PR2 = 0x100,//100000000
        CH316PR2 = 0x200,//1000000000
        CH266EXTAero = 0x400,
        CH289EXTAero = 0x800,
        CH316EXTAero = 0x1000,
        CH266EXTAtom = 0x2000,
        CH289EXTAtom = 0x4000,
        CH316EXTAtom = 0x8000,
        CH266BsMAtom = 0x10000,//10000000000000000
        CH289BsMAtom = 0x20000,
        CH316BsMAtom = 0x40000,
        CH266SNR = 0x80000,
        CH289SNR = 0x100000,
        CH316SNR = 0x200000,
    }

    public enum LaserType
    {
        None = 0,
        Litron = 1,
        QSmart = 2,
    }
    /// <summary>
    /// Each channel has a distinct bit (1, 2, 4), the same pattern as the per-channel groups in the
    /// algorithm mask.
    /// </summary>
    public enum OzChannelType
    {
        CH266 = 0x01,
        CH289 = 0x02,
        CH316 = 0x04,
    }

    /// <summary>
    /// With [Flags], a combined value such as PR2 | SNR (3) formats as "PR2, SNR".
    /// </summary>
    [Flags()]
    public enum OzDataType
    {
        None = 0,
        PR2 = 1,
        SNR = 2,
        EXTAero = 4,
        Oz = 8,
        Raw = 16,
        RawNoNoise = 32,
        EXTAtom = 64,
        BsMAtom =128,
    }

    public enum OzDataUnit
    {
        None = 0,
        ppb = 1,
        ug_m3 = 2,
        mg_m3 = 3,
    }

    #region NoiseMonitor
    public enum OzDetectMode
    {
        /// <summary>
        /// None is -1, so the first real mode, FixedSustained, takes 0.
        /// </summary>
        None = -1,
        FixedSustained,
        FixedIntermittent,
        Sailing,
    }
    #endregion

    /// <summary>
    /// Values count from 0 in declaration order (AVG_1Min = 4, NO_AVG = 13), so inserting a member
    /// shifts every later value.
    /// </summary>
    public enum AverageType
    {
        AVG_20s = 0,
        AVG_30s,
        AVG_40s,
        AVG_50s,
        AVG_1Min,
        AVG_2Min,
        AVG_3Min,
        AVG_4Min,
        AVG_5Min,
        AVG_10Min,
        AVG_15Min,
        AVG_30Min,
        AVG_1Hr,
        NO_AVG,
    }
    #endregion
    public enum LoadDataMode
    {
        FromHost = 0,
        FromFile = 1,
        FromCloud = 2
    }
}

/*
 * Plain holder for a lidar device's identity, laser type, firmware, shot limit and the resolutions
 * and frequencies it offers, with no logic.
 */
using System;


namespace VELNONIA.OzData
{
    public class OzLidarBasicInfo
    {
        public Guid DevID{get;set;}

        public string DevName { get; set; }

        public LaserType DevType { get; set; }

        public string FirmwareVersion { get; set; }

        public ulong MaxShotCount { get; set; }

        public float[] AvaliableResolution { get; set; }

        public float[] AvaliableFreq { get; set; }
    }
}

/*
 * Holds tuning parameters for a signal algorithm in two shapes. AlgrithmParams is a data-contract
 * type with a lazily built shared default and a serializer-based deep copy. AlgrithmParamsEx is a
 * plain type whose default uses different range and threshold values and a per-index S1 array.
 * Both Default properties hand out one shared instance, so callers who need changed values should
 * copy first; only AlgrithmParams offers DeepClone for that.
 */
using System;
using System.IO;
using DaldaRen.Tools;
using System.Runtime.Serialization;

namespace DaldaRen.Tools
{
    [Serializable]
    [DataContract]
    public class AlgrithmParams
    {
        private static AlgrithmParams _default;
        /// <summary>
        /// The instance is built on first access and cached in _default, and every later read
        /// returns that same object. Changes made through Default are therefore seen by everyone
        /// who holds it.
        /// </summary>
        public static AlgrithmParams Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new AlgrithmParams();
                    _default.A = 243;
                    _default.B = 1.13f;
                    // Each of the four per-index arrays has 2000 entries. The loop below fills the
                    // AfterPulse arrays with 0 and the Overlap arrays with 1.
                    _default.AfterPulseA = new float[2000];
                    _default.AfterPulseB = new float[2000];
                    _default.ChannelRatio = 1;
                    _default.OverlapA = new float[2000];
                    _default.OverlapB = new float[2000];
                    _default.S1 = 50;
                    _default.Theta1 = 0.25f;
                    _default.Theta2 = 0.06f;
                    _default.ZMin = 60;
                    _default.ZMax = 1800;
                    _default.CNRHoldline = 15f;
                    _default.CNRHoldline1 = 15f;
                    _default.PBLholdline = -10f;
                    _default.CLholdline = 150f;
                    _default.Dec_factor = 0.1f;
                    _default.DPROffset = 0;
                    _default.Offset = 0;
                    _default.BlindArea = 45;

                    for (int i = 0; i < 2000; i++)
                    {
                        _default.AfterPulseA[i] = 0;
                        _default.AfterPulseB[i] = 0;
                        _default.OverlapA[i] = 1;
                        _default.OverlapB[i] = 1;
                    }
                }
                return _default;
            }
        }

        /// <summary>
        /// Every public property carries DataMember, so DeepClone copies all of them, the arrays
        /// included.
        /// </summary>
        [DataMember]
        public float ChannelRatio { get; set; }
        [DataMember]
        public float[] OverlapA { get; set; }
        [DataMember]
        public float[] OverlapB { get; set; }
        [DataMember]
        public float[] AfterPulseA { get; set; }
        [DataMember]
        public float[] AfterPulseB { get; set; }
        [DataMember]
        public float CNRHoldline { get; set; }
        [DataMember]
        public float CNRHoldline1 { get; set; }
        [DataMember]
        public float PBLholdline { get; set; }
        [DataMember]
        public float CLholdline { get; set; }
        [DataMember]
        public float S1 { get; set; }
        [DataMember]
        public float ZMax { get; set; }
        [DataMember]
        public float ZMin { get; set; }
        [DataMember]
        public float Theta1 { get; set; }
        [DataMember]
        public float Theta2 { get; set; }
        [DataMember]
        public float A { get; set; }
        [DataMember]
        public float B { get; set; }
        [DataMember]
        public float Dec_factor { get; set; }
        [DataMember]
        public float DPROffset { get; set; }
        [DataMember]
        public float Offset { get; set; }
        [DataMember]
        public float BlindArea { get; set; }
        /// <summary>
        /// Round-trips this object through DataContractSerializer in memory. WriteObject writes the
        /// members, the stream is rewound, and ReadObject builds a new instance with its own
        /// arrays. Editing the clone, for example a copy of Default, therefore leaves the source
        /// untouched.
        /// </summary>
        public AlgrithmParams DeepClone()
        {
            using (Stream objectStream = new MemoryStream())
            {
                var serializer = new DataContractSerializer(typeof(AlgrithmParams));
                serializer.WriteObject(objectStream, this);
                // Without rewinding, ReadObject would start at the end of the written data and
                // fail to read an object.
                objectStream.Seek(0, SeekOrigin.Begin);
                // The "as" cast yields null instead of throwing if the object read back is not an
                // AlgrithmParams.
                return serializer.ReadObject(objectStream) as AlgrithmParams;
            }
        }
    }

    /// <summary>
    /// Unlike AlgrithmParams, this type has no DataContract attributes and no DeepClone. It also
    /// has no Dec_factor, DPROffset, Offset or BlindArea.
    /// </summary>
    public class AlgrithmParamsEx
    {
        private static AlgrithmParamsEx _default;
        /// <summary>
        /// Lazily created and cached the same way as AlgrithmParams.Default, but with different
        /// values: ZMin 2500, ZMax 3500, CNRHoldline 3 and CNRHoldline1 2.7.
        /// </summary>
        public static AlgrithmParamsEx Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new AlgrithmParamsEx();
                    _default.A = 243;
                    _default.B = 1.13f;
                    _default.AfterPulseA = new float[2000];
                    _default.AfterPulseB = new float[2000];
                    _default.ChannelRatio = 1;
                    _default.OverlapA = new float[2000];
                    _default.OverlapB = new float[2000];
                    // Here S1 is a 2000-entry array that the loop sets to 50 at each index, where
                    // AlgrithmParams holds the single value 50.
                    _default.S1 = new float[2000];
                    _default.Theta1 = 0.25f;
                    _default.Theta2 = 0.06f;
                    _default.ZMin = 2500;
                    _default.ZMax = 3500;
                    _default.CNRHoldline = 3;
                    _default.CNRHoldline1 = 2.7f;
                    _default.PBLholdline = -10f;
                    _default.CLholdline = 150f;
                    
                    for (int i = 0; i < 2000; i++)
                    {
                        _default.AfterPulseA[i] = 0;
                        _default.AfterPulseB[i] = 0;
                        _default.OverlapA[i] = 1;
                        _default.OverlapB[i] = 1;
                        _default.S1[i] = 50;
                    }
                }
                return _default;
            }
        }


        public float ChannelRatio { get; set; }
        public float[] OverlapA { get; set; }
        public float[] OverlapB { get; set; }
        public float[] AfterPulseA { get; set; }
        public float[] AfterPulseB { get; set; }
        /// <summary>
        /// Per-index counterpart of the scalar S1 in AlgrithmParams, with one value for each of the
        /// 2000 positions used by the other arrays.
        /// </summary>
        public float[] S1 { get; set; }
        public float CNRHoldline { get; set; }
        public float CNRHoldline1 { get; set; }
        public float PBLholdline { get; set; }
        public float CLholdline { get; set; }
        public float ZMax { get; set; }
        public float ZMin { get; set; }
        public float Theta1 { get; set; }
        public float Theta2 { get; set; }
        public float A { get; set; }
        public float B { get; set; }
    }
}

/*
 * Computation parameters for the ozone retrieval, as data contracts: OzComputeParam holds the
 * range limits and global settings plus one OzChannelComputeParam per wavelength channel. Only
 * DataMember properties take part in serialization, which is what DeepClone uses to copy the whole
 * object tree.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using DaldaRen.Tools;

namespace VELNONIA.OzData
{
    [Serializable,  DataContract]
    public class OzComputeParam
    {
        /// <summary>
        /// Each channel gets its own default instance, so channels never share parameter objects or
        /// arrays.
        /// </summary>
        public OzComputeParam()
        {
            RMin = 150.0f;
            RMax = 5000.0f;
            DenoiseFactor = 0.5f;
            DecScale = 5;
            Offset = 0.0f;
            Channel316 = new OzChannelComputeParam();
            Channel289 = new OzChannelComputeParam();
            Channel266 = new OzChannelComputeParam();
        }

        [DataMember]
        public OzChannelComputeParam Channel316 { get; set; }

        [DataMember]
        public OzChannelComputeParam Channel289 { get; set; }

        [DataMember]
        public OzChannelComputeParam Channel266 { get; set; }

        [DataMember]
        public float RMin { get; set; }

        [DataMember]
        public float RMax { get; set; }

        /// <summary>
        /// 去噪参数
        /// </summary>
        [DataMember]
        public float DenoiseFactor { get; set; }

        /// <summary>
        /// 插值参数
        /// </summary>
        [DataMember]
        public int DecScale { get; set; }

        [DataMember]
        public float Offset { get; set; }

        /// <summary>
        /// 对象的深拷贝
        /// </summary>
        /// <returns></returns>
        public OzComputeParam DeepClone()
        {
            // Copies by writing to an in-memory stream with DataContractSerializer and reading
            // back, so the nested channel objects and their arrays return as new instances
            // independent of this one.
            using (Stream objectStream = new MemoryStream())
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(OzComputeParam));
                serializer.WriteObject(objectStream, this);
                // Rewind first; ReadObject would otherwise start at the end of what was just
                // written.
                objectStream.Seek(0, SeekOrigin.Begin);
                return serializer.ReadObject(objectStream) as OzComputeParam;
            }
        }
    }

    [Serializable, DataContract]
    public class OzChannelComputeParam
    {
        public OzChannelComputeParam()
        {
            RoNMin = 25000.0f;
            RoNMax = 30000.0f;
            SNRhd = 3.0f;
            Sa = 50.0f;

            // Both arrays hold 2000 entries; Helper.Init is given 1.0 for Overlap and 0.0 for
            // Afterpulse.
            Overlap = new float[2000];
            Afterpulse = new float[2000];
            Helper.Init(Overlap, 1.0f);
            Helper.Init(Afterpulse,0.0f);
        }

        /// <summary>
        /// 辨识度值
        /// </summary>
        [DataMember]
        public float SNRhd { get; set; }

        /// <summary>
        /// RON 相关参数
        /// </summary>
        [DataMember]
        public float RoNMin { get; set; }

        /// <summary>
        /// RON 相关参数
        /// </summary>
        [DataMember]
        public float RoNMax { get; set; }

        [DataMember]
        public float Sa { get; set; }

        /// <summary>
        /// 串音系数
        /// </summary>
        [DataMember]
        public float[] Overlap{get;set;}

        /// <summary>
        /// 附加脉冲系数
        /// </summary>
        [DataMember]
        public float[] Afterpulse{get;set;}
    }
}

/*
 * Static extension methods that convert between DateTime and a plot scale, pack numeric arrays and
 * scalars into LINQ to SQL Binary blobs and back, rebuild Modbus register byte order for 32-bit
 * ints and floats, and fill or clamp numeric buffers in place. Writers and readers pair by element
 * type. ToBinary(int[]) and ToBinary(float[]) write 4 bytes per element and ToBinary(double[])
 * writes 8, all in BinaryWriter's little-endian layout. The matching reader divides the blob
 * length by that element size. No state is shared, and each call works only on its arguments.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.Linq;
using System.IO;

namespace DaldaRen.Tools
{
    public static class Helper
    {
        /// <summary>
        /// Ticks are 100 ns each, so dividing by 1E10 makes one plot unit equal 1000 seconds; one
        /// day, 864,000,000,000 ticks, becomes 86.4, and DateTime.MinValue becomes 0.
        /// </summary>
        public static double ToPlotValue(this DateTime dt)
        {
            return dt.Ticks / 1E10;
        }

        /// <summary>
        /// Inverse of ToPlotValue: multiplies back by 1E10 and truncates toward zero into ticks, so
        /// 86.4 gives one day after DateTime.MinValue; a tick count outside DateTime's range makes
        /// the constructor throw.
        /// </summary>
        public static DateTime ToDateTime(this double dValue)
        {
            return new DateTime((long)(dValue * 1E10));
        }

        /// <summary>
        /// Each int becomes 4 little-endian bytes, so a 3-element array gives 12 bytes and an empty
        /// array gives an empty blob; the byte[] from ms.ToArray becomes a Binary through its
        /// implicit conversion.
        /// </summary>
        public static Binary ToBinary(this int[] array)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    foreach (int i in array)
                        bw.Write(i);
                    return ms.ToArray();
                }
            }
        }

        public static int[] ToInt32Array(this Binary bin)
        {
            // Integer division sets the count, so a 10-byte blob yields 2 ints and its last 2
            // bytes are never read.
            int[] array = new int[bin.Length / 4];
            byte[] bytes = bin.ToArray();
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    for (int i = 0; i < array.Length;i++ )
                    {
                        array[i] = br.ReadInt32();
                    }
                }
            }
            return array;
        }

        public static double[] ToDoubleArray(this int[] array)
        {
            double[] newArray = new double[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                newArray[i] = array[i];
            }
            return newArray;
        }

        /// <summary>
        /// Each int converts to the nearest float, exact only up to 2^24 in magnitude: 16777217
        /// becomes 16777216.
        /// </summary>
        public static float[] ToFloatArray(this int[] array)
        {
            float[] newArray = new float[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                newArray[i] = array[i];
            }
            return newArray;
        }

        public static Binary ToBinary(this double[] array)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    foreach (double d in array)
                        bw.Write(d);
                    return ms.ToArray();
                }
            }
        }

        public static double[] ToDoubleArray(this Binary bin)
        {
            // Leftover bytes beyond a multiple of 8 are ignored, as in ToInt32Array.
            double[] array = new double[bin.Length / 8];
            byte[] bytes = bin.ToArray();
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    for (int i = 0; i < array.Length; i++)
                        array[i] = br.ReadDouble();
                }
            }
            return array;
        }

        public static float[] ToFloatArray(this double[] array)
        {
            float[] newArray = new float[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                // NaN stays NaN; other values round to the nearest float, and magnitudes beyond
                // float range become infinity.
                newArray[i] = double.IsNaN(array[i])?float.NaN:(float)array[i];
            }
            return newArray;
        }

        public static Binary ToBinary(this double value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(value);
                    return ms.ToArray();
                }
            }
        }
        /// <summary>
        /// Reads only the first 8 bytes, so extra bytes are ignored; a blob shorter than 8 bytes
        /// makes ReadDouble throw EndOfStreamException.
        /// </summary>
        public static double ToDouble(this Binary bin)
        {
            double value = double.NaN;
            byte[] bytes = bin.ToArray();
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    value = br.ReadDouble();
                }
            }
            return value;
        }

        public static Binary ToBinary(this float value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(value);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Writes 4 bytes per element, the layout ToFloatArray(Binary) expects.
        /// </summary>
        public static Binary ToBinary(this float[] array)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    foreach (float d in array)
                        bw.Write(d);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Reads the first 4 bytes as a float, pairing with ToBinary(float); a shorter blob makes
        /// ReadSingle throw.
        /// </summary>
        public static float ToFloat(this Binary bin)
        {
            float value = float.NaN;
            byte[] bytes = bin.ToArray();
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    value = br.ReadSingle();
                }
            }
            return value;
        }

        public static float[] ToFloatArray(this Binary bin)
        {
            float[] array = new float[bin.Length / 4];
            byte[] bytes = bin.ToArray();
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    for (int i = 0; i < array.Length; i++)
                        array[i] = br.ReadSingle();
                }
            }
            return array;
        }

        public static double[] ToDoubleArray(this float[] array)
        {
            double[] newArray = new double[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                // Widening float to double is exact, and NaN maps to NaN.
                newArray[i] = float.IsNaN(array[i])?double.NaN:array[i];
            }
            return newArray;
        }

        /// <summary>
        /// Reads two 16-bit registers at offset, each big-endian, with the first register as the
        /// low word: bytes A B C D are reordered to B A D C for BitConverter, so 00 01 00 00 gives
        /// 1; offset+3 must be inside the array.
        /// </summary>
        public static int ModbusToInt(this byte[] array, int offset)
        {
            byte[] data = new byte[4];
            data[0] = array[1 + offset];
            data[1] = array[0 + offset];
            data[2] = array[3 + offset];
            data[3] = array[2 + offset];

            return BitConverter.ToInt32(data, 0);
        }

        /// <summary>
        /// Inverse of ModbusToInt using BitConverter's host byte order: 1 gives 01 00 00 00,
        /// reordered to 00 01 00 00.
        /// </summary>
        public static byte[] ModbusToByteArray(this int value)
        {
            byte[] temp = BitConverter.GetBytes(value);
            byte[] data = new byte[4];
            data[0] = temp[1];
            data[1] = temp[0];
            data[2] = temp[3];
            data[3] = temp[2];
            return data;
        }

        /// <summary>
        /// Same register reordering as ModbusToInt, with the 4 bytes read as an IEEE single.
        /// </summary>
        public static float ModbusToFloat(this byte[] array, int offset)
        {
            byte[] data = new byte[4];
            data[0] = array[1 + offset];
            data[1] = array[0 + offset];
            data[2] = array[3 + offset];
            data[3] = array[2 + offset];

            return BitConverter.ToSingle(data, 0);
        }

        public static byte[] ModbusToByteArray(this float value)
        {
            byte[] temp = BitConverter.GetBytes(value);
            byte[] data = new byte[4];
            data[0] = temp[1];
            data[1] = temp[0];
            data[2] = temp[3];
            data[3] = temp[2];
            return data;
        }

        /// <summary>
        /// These fill methods overwrite the caller's array in place and return nothing.
        /// </summary>
        public static void ZeroMe(this float[] buf)
        {
            for (int i = 0; i < buf.Length; i++)
                buf[i] = 0;
        }

        public static void ZeroMe(this int[] buf)
        {
            for (int i = 0; i < buf.Length; i++)
                buf[i] = 0;
        }

        public static void ZeroMe(this double[] buf)
        {
            for (int i = 0; i < buf.Length; i++)
                buf[i] = 0;
        }

        public static void Init(this float[] buf, float v)
        {
            for (int i = 0; i < buf.Length; i++)
                buf[i] = v;
        }

        public static void EaseNegtiveValue(this float[] buf)
        {
            for (int i = 0; i < buf.Length; i++)
            {
                // NaN compares false, so NaN entries stay as they are, and so does negative zero.
                if (buf[i] < 0)
                    buf[i] = 0;
            }
        }
    }
}

using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml.Serialization;

namespace DaldaRen.Tools
{
    /// <summary>
    /// 序列化与反序列化
    /// 用于：对象和字符串(Xml格式)，XML文件 和 对象的转换
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// 对象T的XML字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToXmlString<T>(T obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(stream, obj);
               // XmlSerializer writes UTF-8 to a stream by default, so the bytes are decoded as
               // UTF-8; any other encoding here would garble non-ASCII text.
               return Encoding.UTF8.GetString(stream.ToArray());
                
            }
        }

        /// <summary>
        /// XML字符串反序列化为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="serializerString"></param>
        /// <returns></returns>
        public static T FromXmlString<T>(string serializerString)
        {
            // The text is encoded back to UTF-8 bytes, so output from ToXmlString round-trips; the
            // root element must match T or Deserialize throws InvalidOperationException.
            using (Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(serializerString)))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// XML文件内容反序列化为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filePath">xml文件</param>
        /// <returns></returns>
        public static T FromXMLFile<T>(string filePath)
        {
            // FileMode.Open throws if the file is missing; the file is only read, so a read-only
            // file loads too, and sharing ReadWrite lets other handles stay open on the file.
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// 把一个对象T序列化为XML文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="filePath"></param>
        public static void ToXMLFile<T>(T obj, string filePath)
        {
            // FileMode.Create truncates an existing file first, so a serialization error leaves it
            // empty or partial.
            using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(stream, obj);
            }
        }
    }
}

using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Sharp.Domain.Models
{
    /// <summary>
    /// Reads and writes a cpu (or its backup) as UTF-8 XML, to a .shp file or to the bytes that the
    /// USB cpu keeps.
    /// </summary>
    public static class CpuFile
    {
        public const string Extension = ".shp";

        public static byte[] ToBytes<T>(T data)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                    new XmlSerializer(typeof(T)).Serialize(writer, data);
                return stream.ToArray();
            }
        }

        public static T FromBytes<T>(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public static void Save<T>(T data, string path)
        {
            File.WriteAllBytes(path, ToBytes(data));
        }

        public static T Load<T>(string path)
        {
            return FromBytes<T>(File.ReadAllBytes(path));
        }
    }

    /// <summary>
    /// The cpu being edited and its file name, kept when the program crashes.
    /// </summary>
    public class CpuBackup
    {
        public string FileName { get; set; }
        public Cpu Cpu { get; set; }
    }
}

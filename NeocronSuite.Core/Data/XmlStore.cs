using System.IO;
using System.Xml.Serialization;

namespace NeocronSuite.Core.Data
{
    /// <summary>
    /// Keeps an object as an XML file.
    /// </summary>
    public static class XmlStore
    {
        public static T Load<T>(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes <paramref name="value"/> to the file, creating its folder when missing.
        /// </summary>
        public static void Save(string fileName, object value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (var stream = File.Create(fileName))
            {
                new XmlSerializer(value.GetType()).Serialize(stream, value);
            }
        }
    }
}

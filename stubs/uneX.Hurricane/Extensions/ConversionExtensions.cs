// Stand-in for the maker's general library uneX.Hurricane (not to be had): conversions between text, XML, structures and bytes.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;

namespace uneX.Hurricane.Extensions
{
    public static class ConversionExtensions
    {
        public static byte[] ToBytes(this string text, Encoding encoding) => encoding.GetBytes(text);

        public static string ToEncodedString(this byte[] bytes, Encoding encoding) => encoding.GetString(bytes);

        /// <summary>
        /// Serializes the object with <see cref="XmlSerializer"/> into UTF-8 XML bytes.
        /// </summary>
        public static byte[] SerializeToXml<T>(this T value)
        {
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(value.GetType()).Serialize(stream, value);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads an object of type <typeparamref name="T"/> back from the bytes that <see cref="SerializeToXml{T}"/> wrote.
        /// </summary>
        public static T DeSerializeFromXml<T>(this byte[] xml)
        {
            using (var stream = new MemoryStream(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Copies the structure into newly allocated unmanaged memory (never freed by this call) and returns its address.
        /// </summary>
        public static IntPtr ToStructurePointer<T>(this T structure)
        {
            var pointer = Marshal.AllocHGlobal(Marshal.SizeOf(structure));
            Marshal.StructureToPtr(structure, pointer, false);
            return pointer;
        }
    }
}

/*
 * Generic static wrapper around System.Xml.Serialization.XmlSerializer for type T. One serializer
 * per T is built when the class is first used, and it is shared by every Serialize call and by
 * Deserialize calls without a namespace. The string, byte and StorageFile helpers wrap the data in
 * a reader or stream, route it through these core methods and dispose of it afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Windows.Storage;

namespace Common
{
    public static class XmlSerializer<T> where T : new()
    {
        /// <summary>
        /// A static field of a generic class exists once per T, so each T gets its own serializer.
        /// </summary>
        static System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

        public static void Serialize(Stream stream, T obj)
        {
            xmlSerializer.Serialize(stream, obj);
        }

        public static void Serialize(TextWriter textWriter, T obj)
        {
            xmlSerializer.Serialize(textWriter, obj);
        }

        public static void Serialize(XmlWriter xmlWriter, T obj)
        {
            xmlSerializer.Serialize(xmlWriter, obj);
        }

        public static String SerializeToString(T obj)
        {
            // The invariant culture keeps the writer's formatting independent of the current
            // culture; the result is the XML text with its declaration, which a StringWriter
            // labels utf-16.
            using (StringWriter textWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                XmlSerializer<T>.Serialize(textWriter, obj);
                return textWriter.ToString();
            }
        }

        public static byte[] SerializeToBytes(T obj)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                XmlSerializer<T>.Serialize(memoryStream, obj);
                // ToArray copies out only the bytes written, and it runs before the stream is
                // disposed.
                return memoryStream.ToArray();
            }
        }

        public static T Deserialize(Stream stream, String ns = null)
        {
            // A namespace gets a serializer of its own for this call, so the shared one keeps no
            // namespace for later calls on T.
            var serializer = xmlSerializer;
            if (!String.IsNullOrEmpty(ns))
            {
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(T), ns);
            }

            return (T)serializer.Deserialize(stream);
        }

        public static T Deserialize(TextReader textReader, String ns = null)
        {
            var serializer = xmlSerializer;
            if (!String.IsNullOrEmpty(ns))
            {
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(T), ns);
            }

            return (T)serializer.Deserialize(textReader);
        }

        public static T Deserialize(XmlReader xmlReader)
        {
            return (T)xmlSerializer.Deserialize(xmlReader);
        }

        public static T DeserializeFromString(String str, String ns = null)
        {
            using (StringReader textReader = new StringReader(str))
            {
                return XmlSerializer<T>.Deserialize(textReader, ns);
            }
        }

        public static T DeserializeFromBytes(byte[] buffer)
        {
            using (MemoryStream memoryStream = new MemoryStream(buffer))
            {
                // Byte input has no namespace option, so it always uses the shared serializer.
                return XmlSerializer<T>.Deserialize(memoryStream);
            }
        }

        public static async Task<T> DeserializeAsync(StorageFile file, String ns = null)
        {
            // AsStreamForRead adapts the WinRT stream to a .NET Stream, and disposing it closes
            // the file after reading.
            using (var stream = (await file.OpenReadAsync()).AsStreamForRead())
            {
                return XmlSerializer<T>.Deserialize(stream, ns);
            }
        }
    }
}

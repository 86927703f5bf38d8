/*
 * Converts objects to and from XML with XmlSerializer, covering strings, byte arrays, files and
 * deep copies. The static constructor prepares a shared namespace set with an empty prefix, which
 * the string and byte writers use to omit the default xsi and xsd declarations. It also prepares
 * default UTF-8 writer settings for callers that pass none. A new XmlSerializer is built on every
 * call. File writing and reading with custom settings go through OpenXmlWriter and OpenXmlReader,
 * which own the stream and the XmlWriter or XmlReader for the duration of the callback.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace WCATSWPF.Common
{
    /// <summary>
    /// XLM序列化助手
    /// </summary>
    public static class XmlSerializerHelper
    {
        private static readonly XmlSerializerNamespaces EmptyNamespaces = new XmlSerializerNamespaces();
        private static readonly XmlWriterSettings Settings;

        static XmlSerializerHelper()
        {
            // Mapping the empty prefix to the empty namespace is what suppresses the xmlns:xsi and
            // xmlns:xsd attributes.
            EmptyNamespaces.Add(string.Empty, string.Empty);
            Settings = new XmlWriterSettings()
            {
                Encoding = Encoding.UTF8
            };
        }

        /// <summary>
        /// 把对象序列化为XML,一般用于Web远程调用
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToXml(this object obj, XmlWriterSettings? settings = null)
        {
            if (obj == null)
            {
                // A null object yields a null string rather than an exception.
                return null;
            }

            string xml = null;
            // Uses the runtime type, so a derived object passed as its base type is written with
            // its own members and root name.
            XmlSerializer serializer = new XmlSerializer(obj.GetType());

            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter xw = System.Xml.XmlWriter.Create(sw, (settings != null ? settings : Settings)))
                {
                    serializer.Serialize(xw, obj, EmptyNamespaces);

                    xml = sw.GetStringBuilder().ToString();
                }
            }

            return xml;
        }

        /// <summary>
        /// XML转为CLR对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static T XmlToObject<T>(this string xml)
        {
            // Null, empty or whitespace input returns default(T), for example null for reference
            // types.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return default(T);
            }

            // Uses typeof(T), so the XML root must match T; a mismatch throws
            // InvalidOperationException.
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (TextReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public static T CloneByXmlSerializer<T>(this T data)
        {
            return CloneByXmlSerializerObj<T>(data);
        }

        /// <summary>
        /// 利用XML序列化实现深复制
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T CloneByXmlSerializerObj<T>(this object data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The runtime type of data drives both directions. Null data throws
                // NullReferenceException here, and the cast throws InvalidCastException if the
                // result is not a T.
                var serializer = new XmlSerializer(data.GetType());
                serializer.Serialize(stream, data);
                // Rewinds so that Deserialize reads from the start of what was just written.
                stream.Position = 0;

                return (T)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// 序列化对象保存到本地文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="fileName"></param>
        public static void SaveAs<T>(this T obj, string fileName)
        {
            // Serializes as T rather than the runtime type, and without EmptyNamespaces, so the
            // default namespace declarations are written. FileMode.Create overwrites an existing
            // file.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                serializer.Serialize(stream, obj);
            }
        }

        /// <summary>
        /// 序列化对象保存到本地文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="fileName"></param>
        public static void SaveAs<T>(T obj, string fileName, XmlWriterSettings settings)
        {
            Type type = typeof(T);
            var serializer = new XmlSerializer(type);

            OpenXmlWriter(fileName, settings, p =>
            {
                serializer.Serialize(p, obj);
            });
        }

        public static void OpenXmlWriter(string fileName, XmlWriterSettings settings, Action<XmlWriter> action)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                if (settings == null)
                {
                    // Null settings fall back to framework defaults, not to the shared UTF-8
                    // Settings.
                    settings = new XmlWriterSettings();
                }

                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    // Disposing the writer after the callback flushes it before the stream closes.
                    action(writer);
                }
            }
        }

        public static byte[] ToBytes<T>(T obj, XmlWriterSettings settings = null)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (MemoryStream memStream = new MemoryStream())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(memStream, settings ?? Settings))
                {
                    serializer.Serialize(xmlWriter, obj, EmptyNamespaces);
                    // Flushing first is needed because ToArray sees only what the writer has
                    // already pushed into the stream.
                    xmlWriter.Flush();
                    return memStream.ToArray();
                }
            }
        }


        
        /// <summary>
        /// 从字节数组反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="buf"></param>
        /// <returns></returns>
        public static T Deserialize<T>(byte[] buf)
        {
            var serializer = new XmlSerializer(typeof(T));
            // A null buffer makes the MemoryStream constructor throw ArgumentNullException.
            using (MemoryStream memStream = new MemoryStream(buf))
            {
                return (T)serializer.Deserialize(memStream);
            }
        }


        /// <summary>
        /// 从本地文件反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static T Deserialize<T>(this string fileName)
        {
            var serializer = new XmlSerializer(typeof(T));
            // FileShare.Read lets other readers open the file at the same time, and a missing file
            // throws FileNotFoundException. As a string extension it treats the string as a path,
            // whereas XmlToObject treats it as XML text.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return (T)serializer.Deserialize(stream);
            }
        }


        /// <summary>
        /// 从本地文件反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static T Deserialize<T>(string fileName, XmlReaderSettings settings)
        {
            Type type = typeof(T);
            var serializer = new XmlSerializer(type);

            return OpenXmlReader(fileName, settings, p =>
            {
                return (T)serializer.Deserialize(p);
            });
        }

        public static T OpenXmlReader<T>(string fileName, XmlReaderSettings settings, Func<XmlReader, T> func)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                if (settings == null)
                {
                    settings = new XmlReaderSettings();
                }

                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    // The result is computed before the reader and the stream are disposed, so the
                    // callback must not return anything that reads lazily from the reader.
                    return func(reader);
                }
            }
        }
    }
}

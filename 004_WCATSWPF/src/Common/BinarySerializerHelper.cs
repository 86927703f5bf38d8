/*
 * Saves, loads, converts and deep-copies objects as JSON text. File save and load and
 * byte-to-object conversion use System.Text.Json. Byte output and cloning use Newtonsoft.Json, so
 * which library's member and naming rules apply depends on the method called.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace WCATSWPF.Common
{
    public static class BinarySerializerHelper
    {
        /// <summary>
        /// 序列化对象保存到本地文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="fileName"></param>
        public static void Serialize<T>(string fileName, T data)
        {
            // FileMode.Create replaces any existing file of that name.
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                JsonSerializer.Serialize(stream, data);
            }
        }

        public static T Deserialize<T>(string fileName)
        {
            // FileMode.Open throws FileNotFoundException when the file is missing.
            using (FileStream stream = new FileStream(fileName, FileMode.Open))
            {
                return JsonSerializer.Deserialize<T>(stream);
            }
        }

        public static T ToObjBinarySerializer<T>(this byte[] data)
        {
            return JsonSerializer.Deserialize<T>(data);
        }

        public static T CloneByBinarySerializer<T>(this T data)
        {
            try
            {
                // The copy is a new object graph that holds only what survives a JSON round trip
                // through Newtonsoft.Json.
                return JsonConvert.DeserializeObject<T>(
                    JsonConvert.SerializeObject(data));
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static byte[] ToBinarySerializerBytes<T>(this T data)
        {
            var json = JsonConvert.SerializeObject(data);
            return Encoding.UTF8.GetBytes(json);
        }
    }
}

using Newtonsoft.Json;

namespace WCATSWPF.Helper
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// A deep copy made by a JSON round trip of the public fields and properties, so a cached
        /// list or map can be handed out while the original goes on changing; null gives null.
        /// </summary>
        public static T Copy<T>(this T obj)
        {
            if (obj == null)
            {
                return default(T);
            }
            var settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj, settings), settings);
        }
    }
}

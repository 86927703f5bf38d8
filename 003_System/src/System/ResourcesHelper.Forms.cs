using System.Globalization;
using System.Linq;

namespace System {
    // The other forms under which WCATSWPF asks for a localized string; each gives the text of the
    // key in the current language, else the key itself, as GetResource does.
    public static partial class ResourcesHelper {
        // Plain (not extension) forms, for the files that import the class with "using static":
        // extension methods are not callable there without a receiver.
        public static string GetResource(string resourceName) => resourceName.GetResource(null);
        public static string GetResource(string resourceName, WordsType type) => resourceName.GetResource(type, null);

        public static T GetResource<T>(this string resourceName) => (T)(object)resourceName.GetResource(null);

        public static string TryGetResource(this string resourceName) => resourceName.GetResource(null);

        /// <summary>
        /// The format filled with the texts of the keys: "{0}".ResourceStr("Res_Remind").
        /// </summary>
        public static string ResourceStr(this string format, params string[] resourceNames) =>
            string.Format(format, resourceNames.Select(p => (object)p.GetResource(null)).ToArray());
    }
}

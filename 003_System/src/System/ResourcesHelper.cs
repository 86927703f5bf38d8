/*
 * Extension helpers for WPF dispatching and for localized text. CommonHelpers wraps Dispatcher
 * calls and runs the action directly when the caller is already on the owning thread.
 * ResourcesHelper looks up resource strings through LocalizationHelper.Singleton and falls back to
 * the key itself. It then reshapes the text with WordsType flags: the low byte can pick a suffix
 * resource to append, other flags change the case, and for English only they add spaces. It also
 * sets thread and default cultures, and binds dependency properties to the localization proxy view
 * model.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace System {
    public static class CommonHelpers {
        public static HashSet<T>
                ToHashSet<T>(this IEnumerable<T> obj) {
                // Duplicates in the sequence collapse to one entry.
                return new(obj);
            }

        /// <summary>
        /// Always queues the action asynchronously, even when called on the dispatcher thread, so
        /// it never runs inline.
        /// </summary>
        public static void
                BeginInvokeEx(this DependencyObject obj, Action action) {
                obj.Dispatcher.
                    BeginInvoke(action);
            }

        public static void
                BeginInvokeEx(this Windows.Threading.Dispatcher obj,
                              Action                            action) {
                obj.
                    BeginInvoke(action);
            }

        /// <summary>
        /// Runs the action at once on the owning thread, otherwise queues it; if Dispatcher is null
        /// the action is not run at all.
        /// </summary>
        public static void TryBeginInvoke(this Windows.Threading.DispatcherObject obj,
                                          Action                                  action) {
            if(action == null)
                throw new
                    ArgumentNullException(nameof(action));
            if(obj.CheckAccess())
                action();
            else
                obj.
                    Dispatcher?.
                        BeginInvoke(action);
        }

        /// <summary>
        /// Like TryBeginInvoke, but Invoke blocks the caller until the action has finished on the
        /// dispatcher thread.
        /// </summary>
        public static void TryInvoke(this Windows.Threading.DispatcherObject obj,
                                     Action                                  action) {
            if(action == null)
                throw new
                    ArgumentNullException(nameof(action));
            if(obj.CheckAccess())
                action();
            else
                obj.
                    Dispatcher?.
                        Invoke(action);
        }
    }

    public static partial class ResourcesHelper {
        static ResourcesHelper() {
            // Suffix holds every nonzero WordsType value up to 128, so only values that fit in the
            // low byte SuffixMask keeps can act as suffixes.
            Suffix  =
                Enum.
                    GetValues(typeof(WordsType)).
                    Cast<WordsType>().
                    Where((p) =>
                              p != 0).
                    Where((p) =>
                              (ulong)p <= 128ul).
                    ToHashSet();
            SuffixMask = 255ul;
        }

        private static readonly UInt64                  SuffixMask;
        public static readonly  HashSet<WordsType>      Suffix;

        public static string GetWords(this string v, WordsType type) {
            bool isStringEmpty = false;
            if(string.IsNullOrEmpty(v))
                isStringEmpty = true;
            // Masking keeps the low eight bits, so a combined value of 258 (256 + 2) gives suffix
            // 2, which is used only if 2 is in Suffix.
            var suffix = (WordsType)(SuffixMask & (UInt64)type);
            if(Suffix.Contains(suffix)) {
                // The suffix resource is looked up by the enum member's name in UiExtended's
                // culture and appended, even to null or empty input.
                v += UiExtended.
                     ResourceManager.
                     GetString(suffix.
                                   ToString(
                                             ),
                               UiExtended.
                                   Culture);
                // A type that is only the suffix, with no other flags, skips all case and spacing
                // work.
                if(type == suffix)
                    return v;
            }

            // Null or empty input yields null here, even when a suffix was just appended.
            if(isStringEmpty)
                return null;
            var lh = LocalizationHelper.
                Singleton;

            // Casing follows the localization language's TextInfo, not the thread culture.
            TextInfo ti = lh.
                Lang.
                TextInfo;

            if(type.HasFlag(WordsType.FirstWord))
                v = ti.
                    ToTitleCase(v);
            // Shorter strings are lowered whole. Longer ones lose only their first capital, and
            // only if one of the first two characters is already lower-case, so "Hello" becomes
            // "hello" but "USB" stays.
            if(type.HasFlag(WordsType.LowerFirst)) {
                if(v.Length < 2)
                    v = ti.
                        ToLower(
                                v);
                else if(char.IsLower(v, 0) ||
                        char.IsLower(v, 1)) {
                    char ch =
                      ti.
                          ToLower(v[0]);
                    v = $"{ch}{v[1..]}";
                }
            }

            if(type.HasFlag(WordsType.Upper))
                v = ti.
                    ToUpper(v);
            // This uses the same first-two-characters test, so after Upper it changes only
            // one-character strings; with both flags the text stays upper-case.
            if(type.HasFlag(WordsType.Lower)) {
                if(v.Length < 2)
                    v = ti.
                        ToLower(
                                v);
                else if(char.IsLower(v, 0) ||
                        char.IsLower(v, 1))
                    v = ti.
                        ToLower(v);
            }

            // Spaces are added only for English. The capacity of Length + 2 fits both optional
            // spaces.
            if(lh.IsEn) {
                var sb = new
                    Text.
                    StringBuilder(v.
                                      Length +
                                  2);
                if(type.HasFlag(WordsType.LeftSpace))
                    sb.
                        Append(' ');
                sb.
                    Append(v);
                if(type.HasFlag(WordsType.RightSpace))
                    sb.
                        Append(' ');
                return
                    sb.
                        ToString();
            }

            return v;
        }

        public static void SetCultureInfo
            (this CultureInfo cultureInfo) {
            // Affects the calling thread and the defaults for threads created later; threads
            // already running keep their culture.
            CultureInfo.
                    DefaultThreadCurrentCulture =
                cultureInfo;

            cultureInfo.
                CurrentThreadCulture();
            CultureInfo.
                    DefaultThreadCurrentCulture =
                cultureInfo;

            CultureInfo.
                    DefaultThreadCurrentUICulture =
                cultureInfo;
        }

        public static void CurrentThreadCulture
            (this CultureInfo cultureInfo) {
            Threading.
                    Thread.
                        CurrentThread.
                            CurrentCulture =
                cultureInfo;
            Threading.
                    Thread.
                        CurrentThread.
                            CurrentUICulture =
                cultureInfo;
        }

        public static string GetResource(
            this   string         resourceName,
            CultureInfo           c = null) {
            // Returns the name itself when the lookup gives null.
            return LocalizationHelper.
                       Singleton.
                       GetString(
                                 resourceName,
                                 c) ??
                   resourceName;
        }

        public static string GetResource(
            this   string         resourceName,
            WordsType             type,
            CultureInfo           c = null) {
            // The lookup runs first, so shaping acts on the localized text, or on the key when
            // nothing was found.
            return resourceName.
                   GetResource(
                               c).
                   GetWords(
                            type);
        }

        public static string Concat(params object[] args) {
            // English joins the parts with single spaces and other languages join them with no
            // separator: ("Open", "file") gives "Open file" or "Openfile".
            if(LocalizationHelper.
                   Singleton.
                   IsEn)
                return string.
                    Join(" ",
                         args);

            return string.
                Concat(args);
        }

        public static object GetResource(this object resourceName) {
            // Null and non-string values pass through unchanged; only strings are looked up.
            if(resourceName == null)
                return resourceName;
            if(resourceName is not string resourceNameAsString)
                return resourceName;
            return resourceNameAsString.
                GetResource();
        }

        internal static void ResourcesBinding(
            this FrameworkElement elem,
            DependencyProperty    dp,
            string                name) {
            // Binds dp one-way to the property named by name on the proxy view model, passing the
            // value through ResourceNameConverter.
            var b =
                new Binding {
                                Path = new(name),
                                Converter =
                                new XamlNamespace.
                                    ResourceNameConverter(),
                                Source = LocalizationHelper.
                                    Singleton.
                                    UiResModel.
                                    ProxyVm,
                                Mode = BindingMode.
                                    OneWay
                            };
            elem.
                SetBinding(dp,
                           b);
        }
    }
}
